// Replacement for the framework's java.lang helpers: boxed int, array copy, string length.
using System.Globalization;

namespace java.lang {
    public class JInteger {
        private readonly int value_;

        public JInteger(int value) {
            value_ = value;
        }

        public int IntValue() {
            return value_;
        }

        public static int ParseInt(string s) {
            if (s == null) {
                throw new System.FormatException("null");
            }
            try {
                return int.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
            } catch (System.OverflowException) {
                throw new System.FormatException("For input string: \"" + s + "\"");
            }
        }
    }

    public static class JSystem {
        public static void Arraycopy(System.Array src, int srcPos, System.Array dst, int dstPos, int len) {
            System.Array.Copy(src, srcPos, dst, dstPos, len);
        }
    }

    public static class StringEx {
        public static int Length(string s) {
            // A null string gives length 0 here, whereas Java's String.length() on a null
            // reference throws NullPointerException.
            return s == null ? 0 : s.Length;
        }
    }
}
