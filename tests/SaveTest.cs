/*
 * Tests saving, loading and deleting games, the settings screen and two AppData helpers, driving
 * the game through Play. Tests that restart pass the same Folder path to each new Play, so the
 * later Play starts on the save menu over the files the earlier one wrote. Settings live in the
 * system save and are read back with Config right after a restart. The game itself is in game.sav
 * and is loaded by choosing row 0 of the save menu. Environment changes are undone in a finally
 * block, since the assembly runs its tests one at a time.
 */
using System;
using System.IO;
using data;
using form;
using game;
using main;
using UnityEngine;
using Xunit;

public class SaveTest
{
    /// <summary>
    /// This is a unique temp path that is not created here, so tests can restart the game over one
    /// save folder.
    /// </summary>
    static string Folder() => Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

    /// <summary>
    /// Settings sit in the system save ints from SYSSAVEI_CONFIG onward, one per setting index.
    /// </summary>
    int Config(Play play, int setting) => play.Data.sysSave_.ints[AppData.SYSSAVEI_CONFIG + setting];

    [Fact]
    public void SaveMenuContinuesStartsOverAndDeletes() {
        string folder = Folder();
        Play play = new Play(folder).NewGame();
        play.Money = 1234;
        // System row 0 saves, and the three frames let the save finish and print its message.
        play.Menu(5, 0).Frames(3);
        Assert.True(play.Shown("ゲームセーブ完了"));

        // A new Play on the same folder continues the save from row 0, with the money it had.
        play = new Play(folder).Choose(0);
        Assert.IsType<GameForm>(play.Top);
        Assert.Equal(1234, play.Money);

        // Starting over ignores the saved money and begins with 10000.
        play = new Play(folder).NewGame();
        Assert.Equal(10000, play.Money);

        // Row 2 deletes once LeftArrow and F8 confirm, and the save menu stays on top.
        play = new Play(folder).Choose(2).Keys(KeyCode.LeftArrow, KeyCode.F8).Frames(3);
        Assert.False(File.Exists(Path.Combine(folder, "game.sav")));
        Assert.Equal(SubForm.TYPE_SAVE_MENU, play.TypeOfTop);
        // Row 0 still reaches the game screen when there is no save.
        play.Choose(0);
        Assert.IsType<GameForm>(play.Top);
    }

    [Fact]
    public void SaveThatCannotBeWrittenShowsTheFailureAndTheLine() {
        // GetTempFileName creates a file, so a folder under that path cannot be made and the save
        // fails.
        string file = Path.GetTempFileName();
        Play play = new Play(Path.Combine(file, "sub")).NewGame();
        play.Menu(5, 0).Frames(3);
        Assert.True(play.Shown("セーブに失敗しました【10】"));
    }

    [Fact]
    public void SettingsChangeAndStayAfterARestart() {
        string folder = Folder();
        Play play = new Play(folder).NewGame().Menu(5, 1);
        Assert.Equal(SubForm.TYPE_CONFIG, play.TypeOfTop);
        // One RightArrow per row goes through quality, speed and BGM. Down(2) then passes a row
        // untouched to reach currency, and then orientation.
        play.Keys(KeyCode.RightArrow);
        play.Down(1).Keys(KeyCode.RightArrow);
        play.Down(1).Keys(KeyCode.RightArrow);
        play.Down(2).Keys(KeyCode.RightArrow);
        play.Down(1).Keys(KeyCode.RightArrow);
        // With currency 1, 1000 is formatted with ドル in place of 円.
        Assert.Equal("1,000ドル", play.Sub.YEN("円", 1000));
        play.Keys(KeyCode.F2);
        Assert.IsType<GameForm>(play.Top);

        // A restart reads the settings back from the system save without starting a game.
        play = new Play(folder);
        Assert.Equal(1, Config(play, SubForm.CONFIG_QUALITY));
        // Speed stayed 0 because high speed was not unlocked here, unlike in ConfigRules.
        Assert.Equal(0, Config(play, SubForm.CONFIG_SPEED));
        Assert.Equal(4, Config(play, SubForm.CONFIG_BGM));
        Assert.Equal(1, Config(play, SubForm.CONFIG_CURRENCY));
        Assert.Equal(1, Config(play, SubForm.CONFIG_ORIENTATION));
    }

    [Fact]
    public void ConfigRules() {
        Play play = new Play().NewGame();
        // Unlocks high speed before the settings screen opens.
        play.Data.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] = 1;
        play.Menu(5, 1);
        // Reversed: shown 1 for stored 0; each step flips the stored value.
        play.Keys(KeyCode.RightArrow);
        Assert.Equal(1, Config(play, SubForm.CONFIG_QUALITY));
        play.Keys(KeyCode.LeftArrow);
        Assert.Equal(0, Config(play, SubForm.CONFIG_QUALITY));
        // Unlocked speed changes.
        play.Down(1).Keys(KeyCode.RightArrow);
        Assert.Equal(1, Config(play, SubForm.CONFIG_SPEED));
        // Orientation: fixed takes the device's, automatic is -1; up from row 0 wraps to it.
        play.Keys(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow);
        // The fixed setting stores the app's current orientation.
        Assert.Equal(play.Sub.app_.GetOrientation(), Config(play, SubForm.CONFIG_ORIENTATION));
        play.Keys(KeyCode.RightArrow);
        Assert.Equal(-1, Config(play, SubForm.CONFIG_ORIENTATION));
    }

    [Fact]
    public void CurrencyRowIsSkippedForOtherLanguages() {
        // With another language the currency row is skipped, so Down(4) from row 0 lands on
        // orientation.
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "fr-FR");
        try {
            Play play = new Play().NewGame().Menu(5, 1);
            play.Down(4).Keys(KeyCode.RightArrow);
            Assert.Equal(0, Config(play, SubForm.CONFIG_CURRENCY));
            Assert.Equal(1, Config(play, SubForm.CONFIG_ORIENTATION));
        } finally {
            // Clears the variable so later tests read the default language.
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
        }
    }

    [Fact]
    public void SaveRoundTripKeepsTheWholeGame() {
        string folder = Folder();
        Play play = new Play(folder).NewGame();
        AppData data = play.Data;
        data.save_.ints[AppData.SAVEI_MONTH] = 7;
        data.save_.strs[AppData.SAVES_NAME] = "月見荘";
        // Build places a lantern at chip 0,0 and returns the building, whose fields are set below.
        Building bath = data.map_.Build(AppData.CHIP_LANTERN, 0, 0);
        bath.name_ = "石灯籠";
        bath.mood_ = 12;
        bath.visitorRecord_[3].AddElement(new int[]{ 4, 2 });
        // Lodging character 4's group adds guests, whose group parent and home are checked after
        // loading.
        data.LodgeGroup(data.characters_[4]);
        data.stock_[2] = 3;
        data.itemData_[2].saleNum_ = 17;
        data.chipModels_[AppData.CHIP_ROOM].bonusEarnings_ = 250;
        data.chipModels_[AppData.CHIP_ROOM].itemUseNum_[2] = 4;
        data.chipModels_[AppData.CHIP_BAMBOO].state_ = ChipModel.STATE_FINDED;
        data.investData_[1].state_ = InvestData.STATE_DEVELOP;
        data.investData_[1].monthsLeft_ = 2;
        data.guideBookData_[0].acquiredTrophy_ = true;
        data.efficacyData_[3].state_ = EfficacyData.STATE_FINDED;
        data.combinationData_[3].state_ = CombinationData.STATE_FINDED;
        // A nonzero byte at an event's index in bins[0] marks that event as seen.
        data.save_.bins[0][AppData.EVENT_EXPL_BATH] = 1;
        data.SaveGame();

        play = new Play(folder).Choose(0);
        data = play.Data;
        Assert.Equal(7, data.save_.ints[AppData.SAVEI_MONTH]);
        Assert.Equal("月見荘", data.save_.strs[AppData.SAVES_NAME]);
        Assert.Equal(5, data.map_.buildings_.Size());
        Building loaded = data.map_.GetChip(0, 0).GetStructBuilding();
        Assert.Equal("石灯籠", loaded.name_);
        Assert.Equal(12, loaded.mood_);
        Assert.Equal(new int[]{ 4, 2 }, (int[]) loaded.visitorRecord_[3].ElementAt(0));
        Assert.Equal(1, data.map_.modelTable_[AppData.CHIP_LANTERN].Size());
        Assert.Equal(4, data.humans_.Size());
        Human member = (Human) data.humans_.ElementAt(3);
        // Links between objects point back to the same loaded objects after the reload.
        Assert.Same(data.humans_.ElementAt(0), member.groupParent_);
        Assert.Same(data.map_.modelTable_[AppData.CHIP_ROOM].ElementAt(0), member.home_);
        Assert.Equal(3, data.stock_[2]);
        Assert.Equal(17, data.itemData_[2].saleNum_);
        Assert.Equal(250, data.chipModels_[AppData.CHIP_ROOM].bonusEarnings_);
        Assert.Equal(4, data.chipModels_[AppData.CHIP_ROOM].itemUseNum_[2]);
        Assert.Equal(ChipModel.STATE_FINDED, data.chipModels_[AppData.CHIP_BAMBOO].state_);
        Assert.Equal(InvestData.STATE_DEVELOP, data.investData_[1].state_);
        Assert.Equal(2, data.investData_[1].monthsLeft_);
        Assert.True(data.guideBookData_[0].acquiredTrophy_);
        Assert.Equal(EfficacyData.STATE_FINDED, data.efficacyData_[3].state_);
        Assert.Equal(CombinationData.STATE_FINDED, data.combinationData_[3].state_);
        Assert.Equal(30, data.characters_[4].popularity_);
        Assert.True(data.CheckAlreadyEvent(AppData.EVENT_EXPL_BATH));
    }

    [Fact]
    public void ClampLetsTheLowerBoundWin() {
        // When the bounds cross, as with 9 against low 5 and high 2, the low bound 5 results; an
        // in-range 3 stays 3.
        Assert.Equal(5, AppData.Clamp(9, 5, 2));
        Assert.Equal(5L, AppData.Clamp(9L, 5L, 2L));
        Assert.Equal(3, AppData.Clamp(3, 0, 7));
        // Groups digits in threes with commas.
        Assert.Equal("1,234,567", AppData.CommaSeparate(1234567));
    }
}
