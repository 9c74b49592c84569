// Replacement for the framework's text layout: line wrapping, height and glyph-by-glyph reveal.
using System;
using System.Collections.Generic;
using System.Text;

namespace bririlin.unity.ui {
    public class TextLayout {
        private readonly bool flagA_;
        private readonly bool flagB_;
        private int width_;
        private int height_;
        private int speed_ = 1000;
        private int color_;
        private int lineSpace_ = 2;
        private int fontSize_ = 12;
        private int textCheckSize_;
        private string text_ = "";
        // The text of each laid-out line, glyphs only.
        private readonly List<string> lines_ = new List<string>();
        private int glyphCount_;
        private int shown_;

        public TextLayout() : this(false, false) {
        }

        public TextLayout(bool a, bool b) {
            flagA_ = a;
            flagB_ = b;
        }

        public void SetSize(int w, int h) {
            width_ = w;
            height_ = h;
            Layout();
        }

        public void SetSpeed(int s) {
            speed_ = s;
        }

        public void SetColor(int color) {
            color_ = color;
        }

        public void SetLineSpace(int space) {
            lineSpace_ = space;
        }

        public void SetFontSize(int size) {
            fontSize_ = size;
            Layout();
        }

        public void SetTextCheckSize(int size) {
            textCheckSize_ = size;
        }

        public void SetText(string text) {
            text_ = text ?? "";
            Layout();
            shown_ = 0;
            Console.Out.WriteLine("[text] " + Plain(text_));
        }

        public int GetHeight() {
            if (lines_.Count == 0) {
                return 0;
            }
            return lines_.Count * (fontSize_ + lineSpace_) - lineSpace_;
        }

        public void Frame() {
            int step = Math.Max(1, speed_ / 1000);
            shown_ = Math.Min(glyphCount_, shown_ + step);
        }

        public void Flush() {
            shown_ = glyphCount_;
        }

        public bool IsEnd() {
            return shown_ >= glyphCount_;
        }

        // Wraps the text at the width (no wrapping when the width is not set).
        private void Layout() {
            lines_.Clear();
            glyphCount_ = 0;
            if (text_.Length == 0) {
                return;
            }
            StringBuilder line = new StringBuilder();
            int lineWidth = 0;
            int i = 0;
            while (i < text_.Length) {
                int tag = TagLength(text_, i);
                if (tag > 0) {
                    if (IsBreak(text_, i)) {
                        lines_.Add(line.ToString());
                        line.Clear();
                        lineWidth = 0;
                    }
                    i += tag;
                    continue;
                }
                char c = text_[i];
                i++;
                if (c == '\r') {
                    continue;
                }
                int w = GlyphWidth(c);
                if (width_ > 0 && line.Length > 0 && lineWidth + w > width_) {
                    lines_.Add(line.ToString());
                    line.Clear();
                    lineWidth = 0;
                }
                line.Append(c);
                lineWidth += w;
                glyphCount_++;
            }
            lines_.Add(line.ToString());
        }

        private int GlyphWidth(char c) {
            bool full = c > 0xFF && !(c >= '\uFF61' && c <= '\uFF9F');
            return full ? fontSize_ : fontSize_ / 2;
        }

        // Length of a line break or colour tag starting at i, or 0.
        private static int TagLength(string s, int i) {
            if (s[i] == '\n') {
                return 1;
            }
            if (string.CompareOrdinal(s, i, "<br>", 0, 4) == 0) {
                return 4;
            }
            if (string.CompareOrdinal(s, i, "</co>", 0, 5) == 0) {
                return 5;
            }
            if (string.CompareOrdinal(s, i, "<co=", 0, 4) == 0) {
                int end = s.IndexOf('>', i);
                if (end > 0) {
                    return end - i + 1;
                }
            }
            return 0;
        }

        private static bool IsBreak(string s, int i) {
            return s[i] == '\n' || s[i] == '<' && s[i + 1] == 'b';
        }

        // The text as printed: breaks shown as " / ", colour tags removed.
        private static string Plain(string s) {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < s.Length) {
                int tag = TagLength(s, i);
                if (tag > 0) {
                    if (IsBreak(s, i)) {
                        sb.Append(" / ");
                    }
                    i += tag;
                    continue;
                }
                if (s[i] != '\r') {
                    sb.Append(s[i]);
                }
                i++;
            }
            return sb.ToString();
        }
    }
}
