// Replacement for the framework's build configuration.
namespace bririlin.common.cfg {
    public static class Config {
        // This is a trial build: the flag stays in force and no setting turns it off.
        public const bool TRIAL_VERSION = true;
        public static bool DEBUG_CMD = false;
        // Log caught exceptions.
        public static bool PRINT = true;
        public static string URL_SITE = "http://www.studio.example/android/";
    }
}
