/*
 * Drives the running game through the Play helper to test the menus, talks, events, news, manual,
 * dialogs and notes screens. It presses keys frame by frame, then checks the console output and
 * the form on top of FormManager. Each test makes a Play of its own, so it starts on the save menu
 * with a fresh save folder. Most tests then reach the game screen with NewGame and open menus by
 * row index with Menu or Choose. Shown searches everything printed since the Play was made, so
 * text printed earlier still matches.
 */
using System.IO;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using form;
using main;
using UnityEngine;
using Xunit;

public class MenuTest
{
    [Fact]
    public void MainMenuShowsItsRowsByTheFlagsAndTheSiteLabelInTheTrial() {
        Play play = new Play().NewGame().Menu();
        // Brackets mark the chosen row: with a new game's flags, all six rows show and the first
        // is chosen.
        Assert.True(play.Shown("【建築】 客層  購入  投資  情報  ｼｽﾃﾑ "));
        Assert.Equal("サイト", Canvas.GetInstance().GetSoftLabelL());
        play.Keys(KeyCode.F2);
        // Zeroing the flags before the menu opens again hides the rows they unlock, which leaves
        // four.
        play.Data.save_.ints[AppData.SAVEI_FLAG] = 0;
        // UpArrow from row 0 wraps to the last row.
        play.Menu().Keys(KeyCode.UpArrow);
        Assert.True(play.Shown(" 建築  客層  情報 【ｼｽﾃﾑ】"));
    }

    [Fact]
    public void InfoSubmenuLeavesTheChosenScreenOnTopAndTheMenusGone() {
        Play play = new Play().NewGame().Menu(4);
        Assert.True(play.Shown("【施設一覧】 旅館情報  相性辞典  ｶﾞｲﾄﾞﾌﾞｯｸ "));
        play.Choose(1);
        Assert.Equal(SubForm.TYPE_HOTEL_INFO, play.TypeOfTop);
        // Only the game screen and the hotel info screen remain, because choosing the row closed
        // both menus.
        Assert.Equal(2, FormManager.GetInstance().Count());
    }

    [Fact]
    public void SystemMenuHighScoreTalkAndSite() {
        Play play = new Play().NewGame().Menu(5, 3);
        Assert.Equal(SubForm.TYPE_TALK, play.TypeOfTop);
        Assert.True(play.Shown("ハイスコアは / 正式版でご利用頂けます!!"));
        // Talks reads the talk to its end, and F1 then prints a browser line with the site
        // address.
        play.Talks().Keys(KeyCode.F1);
        Assert.True(play.Shown("[browser] " + bririlin.common.cfg.Config.URL_SITE));
    }

    [Fact]
    public void ToTitleAsksAndReturnsWithoutSaving() {
        Play play = new Play().NewGame().Menu(5, 4);
        Assert.Equal(SubForm.TYPE_DIALOG, play.TypeOfTop);
        // Back gives -1: the system menu stays.
        play.Keys(KeyCode.F2);
        Assert.Equal(SubForm.TYPE_SYSTEM_MENU, play.TypeOfTop);
        // The choice wraps: right from いいえ is はい.
        play.Keys(KeyCode.F8, KeyCode.RightArrow);
        Assert.True(play.Shown("【はい】 いいえ "));
        // F8 accepts, and the extra frame lets the switch to the save menu take place.
        play.Keys(KeyCode.F8).Frames(1);
        Assert.Equal(SubForm.TYPE_SAVE_MENU, play.TypeOfTop);
        // Nothing was saved on the way, so the fresh save folder still has no game.sav.
        Assert.False(File.Exists(Path.Combine(AppData.saveFolder_, "game.sav")));
    }

    [Fact]
    public void TalksPageAndChainToTheNextTalk() {
        Play play = new Play().NewGame().Menu(0);
        Assert.Equal(SubForm.TYPE_TALK, play.TypeOfTop);
        Assert.Equal(1, play.Sub.humanCharaIndex_);
        // The first press finishes the page at once, the next moves on.
        play.Keys(KeyCode.F8);
        // After the first press, the next page's text is not printed yet.
        Assert.False(play.Shown("建てる場所を選べます"));
        play.Keys(KeyCode.F8);
        Assert.True(play.Shown("建てたい施設を選ぶと / 建てる場所を選べます。"));
        // Waiting 30 frames lets the page finish, so one press moves on, as Talks does.
        play.Frames(30).Keys(KeyCode.F8);
        Assert.True(play.Shown("環境の二番目は解体です。"));
        Assert.Equal(0, play.Sub.humanCharaIndex_);
        play.Frames(30).Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_BUILD, play.TypeOfTop);
    }

    [Fact]
    public void TalkCharacterMinusOneFallsBackToTheRideTalkCharacterThenZero() {
        Play play = new Play().NewGame();
        // The result is character 0 while the ride talk character is unset, and the saved value
        // once it is set.
        Assert.Equal(0, SubForm.MakeTalkForm(4, null).humanCharaIndex_);
        play.Data.save_.ints[AppData.SAVEI_RIDE_TALK_CHARA] = 2;
        Assert.Equal(2, SubForm.MakeTalkForm(4, null).humanCharaIndex_);
    }

    [Fact]
    public void EventPagesAfterItsOpeningFrames() {
        Play play = new Play().NewGame();
        // The second argument holds tab-separated values, and both the name and the score appear
        // in the printed text.
        play.Data.ExecEvent(AppData.EVENT_ED_HIGHSCORE, "湯けむり荘\t1,234", null);
        Assert.True(play.Data.CheckAlreadyEvent(AppData.EVENT_ED_HIGHSCORE));
        Assert.True(play.Shown("湯けむり荘の最終得点は1,234点!!"));
        // A press right after the event opens does not reach the next page, while one after 20
        // frames does.
        play.Keys(KeyCode.F8);
        Assert.False(play.Shown("ハイスコア更新です!!"));
        play.Frames(20).Keys(KeyCode.F8);
        Assert.True(play.Shown("ハイスコア更新です!!"));
        Assert.True(play.Shown("[jingle] " + SubForm.EVENT_HAPPY));
        play.Frames(20).Keys(KeyCode.F8);
        Assert.IsType<GameForm>(play.Top);
    }

    [Fact]
    public void MonthNewsPagesWrapAndClosesAfterTheLast() {
        Play play = new Play().NewGame();
        play.Data.save_.ints[AppData.SAVEI_MONTH] = 9;
        play.Data.frmGame_.PassMonth();
        Assert.Equal(SubForm.TYPE_NEWS, play.TypeOfTop);
        Assert.True(play.Shown("初雪が降りました。"));
        // LeftArrow from page 0 wraps to the last page, 1, so the news has two pages.
        play.Keys(KeyCode.LeftArrow);
        Assert.Equal(1, play.Sub.page_);
        play.Keys(KeyCode.RightArrow);
        Assert.Equal(0, play.Sub.page_);
        play.Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_NEWS, play.TypeOfTop);
        play.Keys(KeyCode.F8);
        Assert.IsType<GameForm>(play.Top);
    }

    [Fact]
    public void ManualPagesWrapAndBackCloses() {
        Play play = new Play().NewGame().Menu(5, 2);
        Assert.Equal(SubForm.TYPE_MANUAL, play.TypeOfTop);
        play.Keys(KeyCode.F8, KeyCode.RightArrow);
        Assert.Equal(2, play.Sub.page_);
        // Three left presses from page 2 go to 1, then 0, then wrap to 3, the last of four pages.
        play.Keys(KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow);
        Assert.Equal(3, play.Sub.page_);
        play.Keys(KeyCode.RightArrow);
        Assert.Equal(0, play.Sub.page_);
        play.Keys(KeyCode.F2);
        Assert.IsType<GameForm>(play.Top);
    }

    [Fact]
    public void BrokenSaveDialogOpensTheDebugPrintWindow() {
        Play play = new Play();
        // This writes a save whose second binary block is a single byte, which fails when it is
        // loaded.
        Property broken = new Property(7, 3, 3, 10);
        broken.bins[1] = new byte[1];
        broken.Save(Path.Combine(AppData.saveFolder_, "game.sav"));
        play.Choose(0);
        Assert.Equal(SubForm.TYPE_DIALOG, play.TypeOfTop);
        Assert.Equal(".", Canvas.GetInstance().GetSoftLabelL());
        // F6 prints the dialog's error, which names EndOfStreamException.
        play.Keys(KeyCode.F6);
        Assert.True(play.Shown("[dialog] error: System.IO.EndOfStreamException"));
        play.Keys(KeyCode.F8).Frames(1);
        Assert.Equal(SubForm.TYPE_SAVE_MENU, play.TypeOfTop);
    }

    [Fact]
    public void F5OpensTheNotesOfAScreenThatHasThem() {
        Play play = new Play().NewGame().Menu().Keys(KeyCode.F5);
        Assert.Equal(SubForm.TYPE_NOTES, play.TypeOfTop);
        Assert.Equal(SubForm.TYPE_MAIN_MENU, play.Sub.arg1_);
        Assert.True(play.Shown("メニュー / 建築、客層"));
        play.Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_MAIN_MENU, play.TypeOfTop);
        // The info menu has no notes, so F5 leaves it on top.
        play.Choose(4).Keys(KeyCode.F5);
        Assert.Equal(SubForm.TYPE_INFO_MENU, play.TypeOfTop);
    }
}
