// Replacement for the framework's canvas: key states read from the Unity stand-in, soft labels, browser.
using System;
using UnityEngine;

namespace bririlin.unity.ui {
    public class Canvas {
        private const int KEY_COUNT = 10;
        private const int REPEAT_DELAY = 12;
        private const int REPEAT_INTERVAL = 4;

        // Indexed by the LibGLGraphics key ids.
        private static readonly KeyCode[] keyCodes_ = {
            KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
            KeyCode.F1, KeyCode.F2, KeyCode.F5, KeyCode.F6, KeyCode.F8, KeyCode.Z
        };

        private static Canvas instance_;

        private readonly bool[] held_ = new bool[KEY_COUNT];
        private readonly int[] heldFrames_ = new int[KEY_COUNT];
        private readonly bool[] pulse_ = new bool[KEY_COUNT];
        private readonly bool[] repeat_ = new bool[KEY_COUNT];
        private string softLabelL_;
        private string softLabelR_;

        public static Canvas GetInstance() {
            if (instance_ == null) {
                instance_ = new Canvas();
            }
            return instance_;
        }

        public static void Reset() {
            instance_ = new Canvas();
        }

        // Called once a frame.
        public void ReadKeys() {
            for (int k = 0; k < KEY_COUNT; k++) {
                bool down = Input.GetKey(keyCodes_[k]);
                pulse_[k] = down && !held_[k];
                heldFrames_[k] = down ? heldFrames_[k] + 1 : 0;
                held_[k] = down;
                int after = heldFrames_[k] - 1 - REPEAT_DELAY;
                repeat_[k] = pulse_[k] || (down && after >= 0 && after % REPEAT_INTERVAL == 0);
            }
        }

        public bool CheckKeyState(int key) {
            return IsKey(key) && held_[key];
        }

        // The pulse is reported once a frame.
        public bool CheckKeyPulse(int key) {
            if (!IsKey(key) || !pulse_[key]) {
                return false;
            }
            pulse_[key] = false;
            return true;
        }

        public bool CheckKeyRepeat(int key) {
            return IsKey(key) && repeat_[key];
        }

        public void ClearKeyBuffer() {
            for (int k = 0; k < KEY_COUNT; k++) {
                pulse_[k] = false;
                repeat_[k] = false;
            }
        }

        public void SetSoftLabel(string l, string r) {
            string newL = l ?? "";
            string newR = r ?? "";
            bool changed = newL != (softLabelL_ ?? "") || newR != (softLabelR_ ?? "");
            softLabelL_ = l;
            softLabelR_ = r;
            if (changed) {
                Console.Out.WriteLine("[soft] " + newL + " | " + newR);
            }
        }

        public string GetSoftLabelL() {
            return softLabelL_;
        }

        public string GetSoftLabelR() {
            return softLabelR_;
        }

        public static void OpenBrowser(string url) {
            Console.Out.WriteLine("[browser] " + url);
        }

        private static bool IsKey(int key) {
            return key >= 0 && key < KEY_COUNT;
        }
    }
}
