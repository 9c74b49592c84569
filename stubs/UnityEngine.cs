// Stand-in for the Unity engine: base classes, key codes and a settable keyboard.
using System.Collections.Generic;

namespace UnityEngine {
    public class MonoBehaviour {
    }

    public class GameObject {
    }

    // F1 = left soft key, F2 = right soft key.
    public enum KeyCode { UpArrow, DownArrow, LeftArrow, RightArrow, F1, F2, F5, F6, F8, Z }

    public static class Input {
        private static readonly HashSet<KeyCode> held_ = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode k) {
            return held_.Contains(k);
        }

        public static void SetKey(KeyCode k, bool down) {
            if (down) {
                held_.Add(k);
            } else {
                held_.Remove(k);
            }
        }

        public static void ReleaseAll() {
            held_.Clear();
        }
    }
}
