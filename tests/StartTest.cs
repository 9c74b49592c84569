/*
 * Starts on the save menu, then NewGame reaches the game screen, where F1 opens the main menu.
 */
using form;
using UnityEngine;
using Xunit;

public class StartTest
{
    [Fact]
    public void NewGameReachesTheGameScreenAndOpensTheMainMenu() {
        Play play = new Play();
        Assert.Equal(SubForm.TYPE_SAVE_MENU, play.TypeOfTop);
        play.NewGame();
        Assert.IsType<GameForm>(play.Top);
        play.Keys(KeyCode.F1);
        Assert.Equal(SubForm.TYPE_MAIN_MENU, play.TypeOfTop);
    }
}
