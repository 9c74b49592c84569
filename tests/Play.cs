using System;
using System.IO;
using bririlin.unity.form;
using form;
using main;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example does: Main.Start(), then a frame a key, with the saves in a
/// folder of the test's own. What the stand-ins print is kept in Out.
/// </summary>
public class Play
{
    public Main game_ = new Main();
    public StringWriter Out = new StringWriter();

    public Play(string folder = null) {
        Console.SetOut(Out);
        AppData.saveFolder_ = folder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        game_.Start();
        Frames(1);
    }

    public AppData Data => AppData.GetInstance();
    public Form Top => FormManager.GetInstance().GetCurrentForm();
    public SubForm Sub => Top as SubForm;
    public int TypeOfTop => Sub == null ? -1 : Sub.type_;
    public long Money {
        get => Data.save_.lngs[AppData.SAVEL_MONEY];
        set => Data.save_.lngs[AppData.SAVEL_MONEY] = value;
    }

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

    public Play Down(int n) {
        for (int i = 0; i < n; i++) Keys(KeyCode.DownArrow);
        return this;
    }

    /// <summary>Goes down n rows and chooses.</summary>
    public Play Choose(int n) {
        return Down(n).Keys(KeyCode.F8).Frames(1);
    }

    /// <summary>From the title: 最初から, はい, on to the game screen.</summary>
    public Play NewGame() {
        return Choose(1).Keys(KeyCode.LeftArrow, KeyCode.F8).Frames(1);
    }

    /// <summary>From the game screen, the main menu and then these rows of it and its submenus.</summary>
    public Play Menu(params int[] rows) {
        Keys(KeyCode.F1);
        foreach (int row in rows) Choose(row);
        return this;
    }

    /// <summary>Reads every talk and event on top to its end.</summary>
    public Play Talks() {
        while (TypeOfTop == SubForm.TYPE_TALK || TypeOfTop == SubForm.TYPE_EVENT) Frames(30).Keys(KeyCode.F8);
        return this;
    }

    public bool Shown(string text) => Out.ToString().Contains(text);
}
