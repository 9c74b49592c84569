// Replacement for the framework's utilities: string helpers, bit test, log, language, save file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace bririlin.unity.util {
    public static class StringUtil {
        // Fills <0>, <1>, ... in text with the tab-separated args.
        public static string Replace(string text, string args) {
            if (text == null || args == null) {
                return text;
            }
            string[] values = args.Split('\t');
            for (int i = 0; i < values.Length; i++) {
                text = text.Replace("<" + i + ">", values[i]);
            }
            return text;
        }

        public static string Replace(string text, string from, string to) {
            if (text == null || string.IsNullOrEmpty(from)) {
                return text;
            }
            return text.Replace(from, to ?? "");
        }

        public static string[] Split(string text, string sep) {
            if (text == null) {
                return new string[0];
            }
            if (string.IsNullOrEmpty(sep)) {
                return new string[] { text };
            }
            return text.Split(sep, StringSplitOptions.None);
        }

        // trim: trims each field; skipEmpty: drops empty fields; the third flag is ignored.
        public static string[] Split(string text, string sep, bool trim, bool skipEmpty, bool unused) {
            string[] fields = Split(text, sep);
            if (!trim && !skipEmpty) {
                return fields;
            }
            List<string> result = new List<string>();
            foreach (string field in fields) {
                string f = trim ? field.Trim() : field;
                if (skipEmpty && f.Length == 0) {
                    continue;
                }
                result.Add(f);
            }
            return result.ToArray();
        }
    }

    public static class BitUtil {
        public static bool Check(int value, int flag) {
            return (value & flag) != 0;
        }
    }

    public static class Log {
        public static void Info(object o) {
            Console.Error.WriteLine("[log] " + o);
        }
    }

    public static class Language {
        public static string GetLanguageCode() {
            string code = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
            return string.IsNullOrEmpty(code) ? "ja-JP" : code;
        }
    }

    // The save container: four arrays written to and read from one file.
    public class Property {
        public int[] ints;
        public long[] lngs;
        public string[] strs;
        public byte[][] bins;

        public Property(int ints, int lngs, int strs, int bins) {
            this.ints = new int[ints];
            this.lngs = new long[lngs];
            this.strs = new string[strs];
            this.bins = new byte[bins][];
            for (int i = 0; i < strs; i++) {
                this.strs[i] = "";
            }
            for (int i = 0; i < bins; i++) {
                this.bins[i] = new byte[0];
            }
        }

        public void Save(string path) {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) {
                Directory.CreateDirectory(dir);
            }
            string tmp = path + ".tmp";
            using (BinaryWriter w = new BinaryWriter(File.Create(tmp), Encoding.UTF8)) {
                w.Write(ints.Length);
                w.Write(lngs.Length);
                w.Write(strs.Length);
                w.Write(bins.Length);
                foreach (int v in ints) {
                    w.Write(v);
                }
                foreach (long v in lngs) {
                    w.Write(v);
                }
                foreach (string v in strs) {
                    w.Write(v ?? "");
                }
                foreach (byte[] v in bins) {
                    byte[] b = v ?? new byte[0];
                    w.Write(b.Length);
                    w.Write(b);
                }
            }
            File.Move(tmp, path, true);
        }

        // Reads into copies first, so a damaged file leaves the arrays as they were.
        public bool Load(string path) {
            if (!File.Exists(path)) {
                return false;
            }
            int[] newInts = (int[])ints.Clone();
            long[] newLngs = (long[])lngs.Clone();
            string[] newStrs = (string[])strs.Clone();
            byte[][] newBins = (byte[][])bins.Clone();
            try {
                using (BinaryReader r = new BinaryReader(File.OpenRead(path), Encoding.UTF8)) {
                    int nInts = r.ReadInt32();
                    int nLngs = r.ReadInt32();
                    int nStrs = r.ReadInt32();
                    int nBins = r.ReadInt32();
                    if (nInts < 0 || nLngs < 0 || nStrs < 0 || nBins < 0) {
                        return false;
                    }
                    for (int i = 0; i < nInts; i++) {
                        int v = r.ReadInt32();
                        if (i < newInts.Length) {
                            newInts[i] = v;
                        }
                    }
                    for (int i = 0; i < nLngs; i++) {
                        long v = r.ReadInt64();
                        if (i < newLngs.Length) {
                            newLngs[i] = v;
                        }
                    }
                    for (int i = 0; i < nStrs; i++) {
                        string v = r.ReadString();
                        if (i < newStrs.Length) {
                            newStrs[i] = v;
                        }
                    }
                    for (int i = 0; i < nBins; i++) {
                        int len = r.ReadInt32();
                        if (len < 0) {
                            return false;
                        }
                        byte[] v = r.ReadBytes(len);
                        if (v.Length != len) {
                            return false;
                        }
                        if (i < newBins.Length) {
                            newBins[i] = v;
                        }
                    }
                }
            } catch (EndOfStreamException) {
                return false;
            }
            Array.Copy(newInts, ints, ints.Length);
            Array.Copy(newLngs, lngs, lngs.Length);
            Array.Copy(newStrs, strs, strs.Length);
            Array.Copy(newBins, bins, bins.Length);
            return true;
        }

        public static void Delete(string path) {
            if (File.Exists(path)) {
                File.Delete(path);
            }
        }
    }
}
