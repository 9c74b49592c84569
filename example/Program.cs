// The engine's part: starts main.Main, then runs one frame a line of standard input.
// A key name (a UnityEngine.KeyCode: UpArrow, DownArrow, LeftArrow, RightArrow, F1, F2, F5, F6,
// F8, Z) is held for one frame and let go the next; a number runs that many frames with no key.
// It stops at the end of its input or when no form is left.
using System;
using bririlin.unity.form;
using UnityEngine;

static class Program
{
    static void Main() {
        main.Main game = new main.Main();
        game.Start();
        string line;
        while (FormManager.GetInstance().Count() > 0 && (line = Console.In.ReadLine()) != null) {
            line = line.Trim();
            int frames;
            if (int.TryParse(line, out frames)) {
                for (int i = 0; i < frames && FormManager.GetInstance().Count() > 0; i++) {
                    game.Update();
                }
            } else if (line.Length > 0) {
                KeyCode key = (KeyCode) Enum.Parse(typeof(KeyCode), line, true);
                Input.SetKey(key, true);
                game.Update();
                Input.ReleaseAll();
                game.Update();
            }
        }
    }
}
