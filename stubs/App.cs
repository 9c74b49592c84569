// Replacement for the framework's app and view: orientation and game screen size.
namespace bririlin.unity {
    public class App {
        private static App instance_;

        public static App GetInstance() {
            if (instance_ == null) {
                instance_ = new App();
            }
            return instance_;
        }

        // 1 = portrait.
        public int GetOrientation() {
            return 1;
        }
    }

    public class View {
        private static View instance_;

        public static View GetInstance() {
            if (instance_ == null) {
                instance_ = new View();
            }
            return instance_;
        }

        public int GetGameHeight() {
            return 320;
        }
    }
}
