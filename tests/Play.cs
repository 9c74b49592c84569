using System;
using System.IO;
using bririlin.unity.form;
using form;
using main;
using UnityEngine;

/// <summary>
/// Runs the game as the example does: Main.Start(), then a frame a key, with the saves in a
/// folder of the test's own.
/// </summary>
public class Play
{
    public Main game_ = new Main();

    public Play() {
        AppData.saveFolder_ = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        game_.Start();
        Frames(1);
    }

    public AppData Data => AppData.GetInstance();
    public Form Top => FormManager.GetInstance().GetCurrentForm();
    public SubForm Sub => Top as SubForm;

    public Play Frames(int n) {
        for (int i = 0; i < n; i++) game_.Update();
        return this;
    }

    /// <summary>Each key held for a frame and let go the next.</summary>
    public Play Keys(params KeyCode[] keys) {
        foreach (KeyCode key in keys) {
            Input.SetKey(key, true);
            game_.Update();
            Input.ReleaseAll();
            game_.Update();
        }
        return this;
    }

    /// <summary>From the title: 最初から, はい, on to the game screen.</summary>
    public Play NewGame() {
        return Keys(KeyCode.DownArrow, KeyCode.F8, KeyCode.LeftArrow, KeyCode.F8).Frames(1);
    }

    public int TypeOfTop => Sub == null ? -1 : Sub.type_;
}
