/*
 * Drives whole games through the Play helper with key presses, frame steps and menu picks, then
 * checks the state in play.Data: the map cursor, build, road and demolish modes, funds, held
 * copies of unique models, building info, renaming, combinations, passing months and the final
 * score. Each test begins with its own NewGame, so expected funds count from the 10,000 a new game
 * holds. Messages are matched with Shown. The text layout stub prints a line break as " / ", which
 * is why some expected strings contain it.
 */
using System;
using System.IO;
using data;
using form;
using game;
using main;
using UnityEngine;
using Xunit;

public class GameTest
{
    /// <summary>
    /// Starts a new game, picks entry 0 of the main menu, runs through its talk and steps three
    /// frames, leaving the build grid open on its first cell. F8 there enters road mode, as the
    /// road test shows.
    /// </summary>
    static Play BuildMenu() => new Play().NewGame().Menu(0).Talks().Frames(3);

    static GameForm Game(Play play) => play.Data.frmGame_;

    [Fact]
    public void CursorMovesAndF8OnABuildingOpensItsInfo() {
        // Right and Down take the map cursor to (1, 1), where the room stands. F8 on a built chip
        // opens its info, and Assert.Same checks that the info holds that very map chip.
        Play play = new Play().NewGame().Keys(KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.F8);
        Assert.Equal(1, Game(play).cursorX_);
        Assert.Equal(SubForm.TYPE_BUILD_INFO, play.TypeOfTop);
        Assert.Equal(AppData.CHIP_ROOM, play.Sub.chipModel_.id_);
        Assert.Same(play.Data.map_.GetChip(1, 1), play.Sub.mapchip_);
    }

    [Fact]
    public void BuildGridMovesWrapAndChangeCategory() {
        // The test reads the cell under the grid cursor by pressing F1 and looking at
        // Sub.chipModel_, then presses F2 to close that view before it moves again. Down from the
        // first cell lands on the azalea.
        Play play = BuildMenu().Keys(KeyCode.DownArrow, KeyCode.F1);
        Assert.Equal(AppData.CHIP_AZALEA, play.Sub.chipModel_.id_);
        // From the right column: up to 1, up wraps to 5, up to 3.
        play.Keys(KeyCode.F2, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.F1);
        Assert.Equal(AppData.CHIP_LANTERN, play.Sub.chipModel_.id_);
        // Left past the left column goes to the last category, right column.
        play.Keys(KeyCode.F2, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.F1);
        Assert.Equal(AppData.CHIP_PINGPONG, play.Sub.chipModel_.id_);
        // Right past the right column goes to the next category (wrapping), left column.
        play.Keys(KeyCode.F2, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.F1);
        Assert.Equal(AppData.CHIP_ROOM, play.Sub.chipModel_.id_);
    }

    [Fact]
    public void BuildChecksMoneyAndUniqueModels() {
        Play play = BuildMenu();
        // With only 50 in funds, the third cell of the first row is refused with the shortage
        // message. F8 closes the message and F2 leaves the grid.
        play.Money = 50;
        play.Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.F8);
        Assert.True(play.Shown("資金が足りません"));
        play.Keys(KeyCode.F8, KeyCode.F2);

        play.Money = 100000;
        // Marking the male large bath as found and holding one copy makes it buildable from the
        // fourth cell of the second row, reached with three Rights and a Down.
        play.Data.chipModels_[AppData.CHIP_LBATH_MALE].state_ = ChipModel.STATE_FINDED;
        play.Data.haveChipModels_[AppData.CHIP_LBATH_MALE] = 1;
        play.Menu(0).Frames(3).Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow).Keys(KeyCode.F8).Talks();
        Assert.Equal(GameForm.STATE_BUILD, Game(play).state_);
        // After five frames, F8 builds it at the cursor. The held copy is used up and 8,000 is
        // still charged.
        play.Frames(5).Keys(KeyCode.F8);
        Assert.Equal(0, play.Data.haveChipModels_[AppData.CHIP_LBATH_MALE]);
        Assert.Equal(100000 - 8000, play.Money);
        // With no copy left, the same cell is refused with the message that no more can be built.
        play.Menu(0).Frames(3).Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow).Keys(KeyCode.F8);
        Assert.True(play.Shown("これ以上建てられません"));
    }

    [Fact]
    public void BuildModePlacesOnAFreeFittingGroundOnce() {
        // Down and F8 pick the azalea, and build mode starts once its talk is over.
        Play play = BuildMenu().Keys(KeyCode.DownArrow, KeyCode.F8).Talks();
        Assert.IsType<GameForm>(play.Top);
        Assert.Equal(GameForm.STATE_BUILD, Game(play).state_);
        Assert.True(play.Shown("画面をスクロールしながら建てる場所を選びます"));
        // Taken chip, then stone ground: nothing is built.
        play.Keys(KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.F8);
        play.Down(4).Keys(KeyCode.F8);
        Assert.Equal(GameForm.STATE_BUILD, Game(play).state_);
        // Down(4) left the cursor on stone at (1, 5). Up reaches (1, 4), which takes the azalea.
        // Building there ends the mode and costs 100.
        play.Keys(KeyCode.UpArrow, KeyCode.F8);
        Assert.Equal(GameForm.STATE_NORMAL, Game(play).state_);
        Assert.Equal(AppData.CHIP_AZALEA, play.Data.map_.GetChip(1, 4).GetStructBuilding().modelId_);
        Assert.Equal(10000 - 100, play.Money);
    }

    [Fact]
    public void RoadModeLaysChipByChipAndItsExplanationShowsOnce() {
        Play play = BuildMenu().Keys(KeyCode.F8).Talks();
        Assert.Equal(GameForm.STATE_BUILD_ROAD, Game(play).state_);
        // Down(5) puts the cursor five rows down. F8 lays a road there, Right and F8 lay one
        // beside it, and road mode stays on until F2.
        play.Frames(5).Down(5).Keys(KeyCode.F8, KeyCode.RightArrow, KeyCode.F8);
        Assert.Equal(GameForm.STATE_BUILD_ROAD, Game(play).state_);
        Assert.Equal(2, play.Data.map_.modelTable_[AppData.CHIP_ROAD].Size() - 1);
        // Two chips cost 20 in all, 10 per road chip.
        Assert.Equal(10000 - 20, play.Money);
        play.Keys(KeyCode.F2);
        Assert.Equal(GameForm.STATE_NORMAL, Game(play).state_);
        // Clearing the captured output lets the next Shown see only text printed after this point,
        // so road mode must start a second time without its explanation.
        play.Out.GetStringBuilder().Clear();
        play.Menu(0).Frames(3).Keys(KeyCode.F8);
        Assert.False(play.Shown("これから廊下を敷きます"));
    }

    [Fact]
    public void FirstBathShowsItsExplanationOnce() {
        // The bath is the third cell of the second row. Its first build shows an explanation talk
        // before anything else.
        Play play = BuildMenu().Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.F8);
        Assert.True(play.Shown("温泉は効能が決め手です。"));
        Assert.Equal(SubForm.TYPE_TALK, play.TypeOfTop);
        play.Talks().Keys(KeyCode.F2);
        play.Out.GetStringBuilder().Clear();
        play.Menu(0).Frames(3).Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.F8);
        Assert.False(play.Shown("温泉は効能が決め手です。"));
    }

    [Fact]
    public void DemolishRemovesTheBuildingAndGivesAUniqueOneBack() {
        Play play = new Play().NewGame();
        // The lake is built straight on the map at (0, 0). Right and F8 on the menu grid then pick
        // demolition.
        Building lake = play.Data.map_.Build(AppData.CHIP_LAKE, 0, 0);
        play.Menu(0).Talks().Frames(3).Keys(KeyCode.RightArrow, KeyCode.F8);
        Assert.Equal(GameForm.STATE_DESTRUCT, Game(play).state_);
        // F8 demolishes the chip under the cursor. The chip loses its building, the lake's model
        // table empties, and one copy of the unique lake is held again.
        play.Frames(5).Keys(KeyCode.F8);
        Assert.Null(play.Data.map_.GetChip(0, 0).GetStructBuilding());
        Assert.Equal(0, play.Data.map_.modelTable_[AppData.CHIP_LAKE].Size());
        Assert.Equal(1, play.Data.haveChipModels_[AppData.CHIP_LAKE]);
    }

    /// <summary>The info of the male bath at (3, 1).</summary>
    static Play BathInfo() => new Play().NewGame().Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.F8);

    [Fact]
    public void BuildingInfoWithNoItemsAndItsEfficacyTalk() {
        // A new game holds no items, so the bath info's item entry shows the empty message.
        Play play = BathInfo().Keys(KeyCode.F8);
        Assert.True(play.Shown("ｱｲﾃﾑを持っていません"));
        // F8 closes the message, Right moves to the next entry, and F8 there opens the talk on the
        // bath's efficacy.
        play.Keys(KeyCode.F8, KeyCode.RightArrow, KeyCode.F8);
        Assert.Equal(SubForm.TYPE_TALK, play.TypeOfTop);
        Assert.True(play.Shown("疲労回復の効能です。"));
    }

    [Fact]
    public void RenameTakesTheBestRecordsAlong() {
        Play play = BathInfo();
        // The text-entry panel stub reads the new name with Console.In.ReadLine, so standard input
        // is swapped for one line. The finally block puts it back for the tests that run after
        // this one.
        TextReader stdin = Console.In;
        Console.SetIn(new StringReader("名湯\n"));
        try {
            play.Keys(KeyCode.F1);
        } finally {
            Console.SetIn(stdin);
        }
        Building bath = play.Data.map_.GetChip(3, 1).GetStructBuilding();
        Assert.Equal("名湯", bath.name_);
        Assert.True(bath.isNameChange_);
        // Both best-record names in the save now carry the new name, and the best efficacy value
        // stays 1.
        Assert.Equal(1, play.Data.save_.ints[AppData.SAVEI_BEST_EFFICACY]);
        Assert.Equal("名湯", play.Data.save_.strs[AppData.SAVES_BEST_EFFICACY]);
        Assert.Equal("名湯", play.Data.save_.strs[AppData.SAVES_BEST_MOOD]);
    }

    [Fact]
    public void DictionaryOfABuildingsCombinations() {
        // Two Rights and F1 on the bath info open its dictionary, which lists the single
        // combination 1.
        Play play = BathInfo().Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.F1);
        Assert.Equal(SubForm.TYPE_DICTIONARY, play.TypeOfTop);
        Assert.Equal(new int[]{ 1 }, play.Sub.list1_);
        // The room at (1, 1) has no combination found, so the message says none has been found.
        play = new Play().NewGame().Keys(KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.F8, KeyCode.RightArrow, KeyCode.F1);
        Assert.True(play.Shown("この施設の組み合わせは / 一つも見つかっていません"));
    }

    [Fact]
    public void MonthsPassNewsAndInvestmentsComplete() {
        Play play = new Play().NewGame();
        // One investment is set running and character 4's group is lodged before a full month of
        // frames passes.
        play.Data.investData_[0].state_ = InvestData.STATE_EXECUTE;
        play.Data.LodgeGroup(play.Data.characters_[4]);
        play.Frames(GameForm.MONTH_FRAMES);
        Assert.Equal(1, play.Data.save_.ints[AppData.SAVEI_MONTH]);
        // The sum is 46,790, and the upkeep of 210 is its only deduction.
        Assert.Equal(10000 + 4 * 8000 + 2000 + 1500 * 2 - 210, play.Money);
        // Right, Down and F8 open the info of the room at (1, 1), and two Lefts move to the page
        // whose ary1_ holds the arrays checked next.
        play.Keys(KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.F8, KeyCode.LeftArrow, KeyCode.LeftArrow);
        Assert.Equal(new int[]{ 0 }, (int[]) play.Sub.ary1_.ElementAt(0));
        Assert.Equal(new int[]{ 4, 4 }, (int[]) play.Sub.ary1_.ElementAt(1));
        play.Keys(KeyCode.F2);
        // One month moved the investment from running to developing. Two more months complete it,
        // mark the bamboo as found and bring up the new-building notice.
        Assert.Equal(InvestData.STATE_DEVELOP, play.Data.investData_[0].state_);
        Game(play).PassMonth();
        Game(play).PassMonth();
        Assert.Equal(InvestData.STATE_COMPLETE, play.Data.investData_[0].state_);
        Assert.Equal(ChipModel.STATE_FINDED, play.Data.chipModels_[AppData.CHIP_BAMBOO].state_);
        Assert.Equal(SubForm.TYPE_NEW_BUILD, play.TypeOfTop);
    }

    [Fact]
    public void ClearPointCountsTotalsStoresRecordsAndReturnsToTheTitle() {
        Play play = new Play().NewGame();
        AppData data = play.Data;
        // The last month's upkeep of 210 is paid before the count.
        play.Money = 1000210;
        // The state is set just short of the end: the last month reached, one investment complete,
        // ten lodging customers, and best records of 2 for efficacy and 10 for mood.
        data.investData_[0].state_ = InvestData.STATE_COMPLETE;
        data.save_.ints[AppData.SAVEI_TOTAL_LODGING_CUSTOMERS] = 10;
        data.save_.ints[AppData.SAVEI_BEST_EFFICACY] = 2;
        data.save_.ints[AppData.SAVEI_BEST_MOOD] = 10;
        data.save_.ints[AppData.SAVEI_MONTH] = GameForm.LAST_MONTH;
        // Passing that month opens the final score.
        Game(play).PassMonth();
        Assert.Equal(SubForm.TYPE_CLEARPOINT, play.TypeOfTop);
        // The frames give each score page time to run before each F8.
        play.Frames(100).Keys(KeyCode.F8).Frames(100).Keys(KeyCode.F8);
        // Money 2,000 + combinations 1,600 + investments 300 + customer types 1,400 + guests
        // 100 = 5,400; + popularity 2,700 + spring 6,000 + mood 900.
        Assert.True(play.Shown("湯けむり荘の最終得点は15,000点!!"));
        // The score and the hotel name go to sysSave_, apart from the game's save_, and that
        // system save is written as system.sav in the save folder.
        Assert.Equal(15000, data.GetHighScore());
        Assert.Equal("湯けむり荘", data.sysSave_.strs[AppData.SYSSAVES_HIGHSCORE_NAME]);
        Assert.Equal(30, data.sysSave_.bins[AppData.SYSSAVEB_POPULARITY][3]);
        Assert.Equal(1, data.sysSave_.ints[AppData.SYSSAVEI_AZALEA]);
        Assert.Equal(0, data.sysSave_.ints[AppData.SYSSAVEI_LAKE]);
        Assert.True(File.Exists(Path.Combine(AppData.saveFolder_, "system.sav")));
        // After the closing talk, two frames bring up the save menu.
        play.Talks().Frames(2);
        Assert.Equal(SubForm.TYPE_SAVE_MENU, play.TypeOfTop);
    }
}
