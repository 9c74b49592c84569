// Replacement for the framework's UI pieces: key ids, colours, blank animations, sound and the debug dialog.
using System;

namespace bririlin.unity.ui {
    public static class LibGLGraphics {
        public const int KEY_UP = 0;
        public const int KEY_DOWN = 1;
        public const int KEY_LEFT = 2;
        public const int KEY_RIGHT = 3;
        public const int KEY_SOFT1 = 4;
        public const int KEY_SOFT2 = 5;
        public const int KEY_F5 = 6;
        public const int KEY_F6 = 7;
        public const int KEY_F8 = 8;
        public const int KEY_Z = 9;
    }

    public static class Graphics {
        public static int GetColorOfRGB(int r, int g, int b) {
            return (r << 16) | (g << 8) | b;
        }
    }

    // An animation; missing art is blank, so it draws nothing.
    public class Seb {
        public int frame_;

        public void Frame() {
            frame_++;
        }
    }

    public class ResourceManager {
        public Seb[] seb;
        public string name_;

        public ResourceManager(string name, int count) {
            name_ = name;
            seb = new Seb[count];
            for (int i = 0; i < count; i++) {
                seb[i] = new Seb();
            }
        }
    }

    public class SoundPlayer {
        private static SoundPlayer instance_;

        public static SoundPlayer GetInstance() {
            if (instance_ == null) {
                instance_ = new SoundPlayer();
            }
            return instance_;
        }

        public void SetVolume(int bgm, int se) {
            Console.Out.WriteLine("[sound] volume bgm=" + bgm + " se=" + se);
        }

        public void PlayJingle(int id) {
            Console.Out.WriteLine("[jingle] " + id);
        }
    }

    // The debug print window.
    public class Dialog {
        private readonly int kind_;
        private readonly string title_;
        private string text_ = "";

        public Dialog(int kind, string title) {
            kind_ = kind;
            title_ = title;
        }

        public void SetText(string text) {
            text_ = text;
        }

        public void Show() {
            Console.Out.WriteLine("[dialog] " + title_ + ": " + text_);
        }
    }
}
