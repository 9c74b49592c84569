// Replacement for the framework's text-entry panel: reads the new text from standard input.
using System;
using bririlin.unity.ui;

namespace kfw.panel {
    public class MainPanel {
        public delegate void OnFinishMethod(string text);

        private readonly string title_;
        private readonly string text_;
        private readonly int maxLength_;

        public MainPanel(string title, string text, int maxLength) {
            title_ = title;
            text_ = text;
            maxLength_ = maxLength;
        }

        public void Show(Canvas canvas, OnFinishMethod onFinish) {
            Console.Out.WriteLine("[panel] " + title_ + ": " + text_);
            string line = Console.In.ReadLine();
            if (line != null && maxLength_ >= 0 && line.Length > maxLength_) {
                line = line.Substring(0, maxLength_);
            }
            if (onFinish != null) {
                onFinish(line);
            }
        }
    }
}
