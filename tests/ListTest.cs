/*
 * Works through the list screens reached from the main menus with the same Play driver: the
 * customer target, purchases, investments, item use and its decay, customer affinity, the hotel
 * info pages, facility sorting, the guide book and the dictionary. Each test starts a new game. It
 * then moves through screens with Menu, Keys and Choose, or sets AppData fields directly to set up
 * a case, and reads the open screen's lists through play.Sub. UseItem reaches a building's item
 * list by setting the cursor in code instead of pressing arrows.
 */
using data;
using form;
using game;
using main;
using UnityEngine;
using Xunit;

public class ListTest
{
    /// <summary>On the building at (x, y): its info, F8, then the item in row itemRow.</summary>
    static Play UseItem(Play play, int x, int y, int itemRow) {
        // The cursor is placed directly. The first F8 opens the building's info and the second its
        // item list.
        play.Data.frmGame_.cursorX_ = x;
        play.Data.frmGame_.cursorY_ = y;
        return play.Keys(KeyCode.F8, KeyCode.F8).Choose(itemRow);
    }

    [Fact]
    public void TargetCustomerIsInvitedAndLodgesThenTheTargetClears() {
        // Menu 1's F8 lists the candidate characters 3, 4, 6 and 5. Choose(1) picks the second
        // row, so character 4 becomes the target.
        Play play = new Play().NewGame().Menu(1).Talks().Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_CUSTOMER_TARGET, play.TypeOfTop);
        Assert.Equal(new int[]{ 3, 4, 6, 5 }, play.Sub.list1_);
        play.Choose(1);
        Assert.Equal(4, play.Data.save_.ints[AppData.SAVEI_TARGET_CUSTOMER]);
        Assert.Equal(SubForm.TYPE_COME_INVITE_CUSTOMER, play.TypeOfTop);
        // Twenty frames later, F8 reaches the customer list. Four guests lodge, and the lodging
        // total counts them.
        play.Frames(20).Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_CUSTOMER_LIST, play.TypeOfTop);
        Assert.Equal(4, play.Data.humans_.Size());
        Assert.Equal(4, play.Data.save_.ints[AppData.SAVEI_TOTAL_LODGING_CUSTOMERS]);

        play.Keys(KeyCode.F8);
        // The list now starts with a -1 row, and choosing that row clears the target.
        Assert.Equal(new int[]{ -1, 3, 4, 6, 5 }, play.Sub.list1_);
        play.Down(3).Keys(KeyCode.F8);
        Assert.Equal(-1, play.Data.save_.ints[AppData.SAVEI_TARGET_CUSTOMER]);
        Assert.Equal(SubForm.TYPE_CUSTOMER_LIST, play.TypeOfTop);

        // With no target the first character is sorted too.
        play.Data.characters_[3].money_ = 9000;
        play.Keys(KeyCode.F8);
        Assert.Equal(new int[]{ 4, 3, 6, 5 }, play.Sub.list1_);
    }

    [Fact]
    public void PurchaseBuysOneOrLacksTheMoney() {
        // Menu 2's first F8 buys one of item 0: stock goes to 1, the sale count to 9, and 500
        // leaves the funds.
        Play play = new Play().NewGame().Menu(2).Talks().Keys(KeyCode.F8);
        Assert.Equal(1, play.Data.stock_[0]);
        Assert.Equal(9, play.Data.itemData_[0].saleNum_);
        Assert.Equal(9500, play.Money);
        Assert.Equal(1, play.Sub.list2_[0]);
        // At 100 in funds the next purchase is refused, and the stock stays 1.
        play.Money = 100;
        play.Keys(KeyCode.F8);
        Assert.True(play.Shown("資金が足りません"));
        Assert.Equal(1, play.Data.stock_[0]);
    }

    [Fact]
    public void InvestInfoPagesFoundOnesAndStartsOne() {
        // Menu 3, F8 and Right show the info of investment 1. F8 starts it, and the funds drop to
        // 0.
        Play play = new Play().NewGame().Menu(3).Keys(KeyCode.F8, KeyCode.RightArrow);
        Assert.Equal(SubForm.TYPE_INVEST_INFO, play.TypeOfTop);
        Assert.Same(play.Data.investData_[1], play.Sub.invest_);
        play.Keys(KeyCode.F8);
        Assert.Equal(InvestData.STATE_EXECUTE, play.Data.investData_[1].state_);
        Assert.Equal(0, play.Money);
        play.Data.frmGame_.PassMonth();
        play.Keys(KeyCode.F2).Menu(3);
        // After a month the started investment 1 leads the list, ahead of 0, 2, 3, 4 and 5.
        Assert.Equal(new int[]{ 1, 0, 2, 3, 4, 5 }, play.Sub.list1_);
    }

    [Fact]
    public void ItemOnAFacilityAppliesAndAFoundEfficacyIsAnnounced() {
        Play play = new Play().NewGame();
        play.Data.stock_[0] = 2;
        // Item 0 on the male bath at (3, 1) gives the pair 300 and 50. One item leaves stock, and
        // the bath model records one use.
        UseItem(play, 3, 1, 0);
        Assert.Equal(SubForm.TYPE_USE_FACILITY, play.TypeOfTop);
        Assert.Equal(new int[]{ 300, 50 }, play.Sub.list1_);
        Assert.Equal(1, play.Data.stock_[0]);
        Assert.Equal(1, play.Data.chipModels_[AppData.CHIP_BATH_MALE].itemUseNum_[0]);
        play.Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_BUILD_INFO, play.TypeOfTop);
        Assert.Equal(2, play.Data.map_.GetChip(3, 1).GetStructBuilding().efficacies_[0]);
        play.Keys(KeyCode.F2);
        // The same item on the female bath at (3, 2) finds efficacy 2 and opens its announcement.
        UseItem(play, 3, 2, 0).Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_NEW_EFFICACY, play.TypeOfTop);
        Assert.Equal(EfficacyData.STATE_FINDED, play.Data.efficacyData_[2].state_);
    }

    [Fact]
    public void ItemUseDecaysRoundsToTensAndCapsPastTheMaximum() {
        Play play = new Play().NewGame();
        play.Data.stock_[0] = 3;
        // The first use gives 300 and 50, as in the test above. F8 and F2 close the screens before
        // the next use.
        UseItem(play, 3, 1, 0).Keys(KeyCode.F8, KeyCode.F2);
        // The second use gives 75%: 225, down to 220; satisfaction 37.
        UseItem(play, 3, 1, 0);
        Assert.Equal(new int[]{ 220, 37 }, play.Sub.list1_);
        play.Keys(KeyCode.F8, KeyCode.F2);
        // 3,900 of 4,000: 100 to the maximum and a fifth of the rest of the third use's 160.
        play.Data.chipModels_[AppData.CHIP_BATH_MALE].bonusEarnings_ = 2400;
        UseItem(play, 3, 1, 0);
        // So 100 fills the gap to the maximum, and a fifth of the remaining 60 adds 12, giving
        // 112.
        Assert.Equal(100 + 60 / 5, play.Sub.list1_[0]);
    }

    [Fact]
    public void AffinityGainInsideItsBandIsAppliedAndOneCrossingItIsListed() {
        Play play = new Play().NewGame();
        play.Data.stock_[2] = 1;
        ChipModel room = play.Data.chipModels_[AppData.CHIP_ROOM];
        // Item 2 on the room at (1, 1) sets the room model's affinity for zone index 2 to 50. F8
        // then shows the room's mood at 5, which also becomes the best-mood record.
        UseItem(play, 1, 1, 0);
        Assert.Equal(50, room.customerZoneAffinity_[2]);
        play.Keys(KeyCode.F8);
        Assert.Equal(5, play.Data.map_.GetChip(1, 1).GetStructBuilding().mood_);
        Assert.Equal(5, play.Data.save_.ints[AppData.SAVEI_BEST_MOOD]);

        play = new Play().NewGame();
        play.Data.stock_[2] = 1;
        room = play.Data.chipModels_[AppData.CHIP_ROOM];
        // With the affinity starting at 35, the item leaves it unchanged. Instead, the info opens
        // on its affinity page, whose list holds the pair 2 and 10.
        room.customerZoneAffinity_[2] = 35;
        UseItem(play, 1, 1, 0);
        Assert.Equal(35, room.customerZoneAffinity_[2]);
        Assert.Equal(SubForm.BUILDINFOPAGE_AFFINITY, ((java.lang.JInteger) play.Sub.ary1_.ElementAt(0)).IntValue());
        Assert.Equal(new int[]{ 2, 10 }, ((int[][]) play.Sub.ary1_.ElementAt(1))[0]);
    }

    [Fact]
    public void HotelInfoPagesOpenLodgingUpkeepAndMood() {
        Play play = new Play().NewGame();
        play.Data.LodgeGroup(play.Data.characters_[5]);
        // With character 5's group lodged, entry 1 of menu 4 lists that one group with a count of
        // 1. F8 then lists its lodging, entry 0.
        play.Menu(4, 1).Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_LODGING_GROUP_LIST, play.TypeOfTop);
        Assert.Equal(new int[]{ 5 }, play.Sub.list1_);
        Assert.Equal(new int[]{ 1 }, play.Sub.list2_);
        play.Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_LODGING_LIST, play.TypeOfTop);
        Assert.Equal(new int[]{ 0 }, play.Sub.list1_);
        // Two F2 presses return to the hotel info. Right and F8 open the upkeep page, which shows
        // the same 210 taken each month in GameTest.
        play.Keys(KeyCode.F2, KeyCode.F2, KeyCode.RightArrow, KeyCode.F8);
        Assert.Equal(SubForm.TYPE_UPKEEP, play.TypeOfTop);
        Assert.Equal(210, play.Sub.value2_);
        play.Keys(KeyCode.F2, KeyCode.RightArrow, KeyCode.F8);
        Assert.Equal(SubForm.TYPE_MOOD_TOP10, play.TypeOfTop);
        // The mood top 10 lists three entries, one for each building a new game has: the room and
        // both baths.
        Assert.Equal(3, play.Sub.list1_.Length);
    }

    [Fact]
    public void FacilityListSortsByTheChosenKeyAndOpensABuilding() {
        Play play = new Play().NewGame();
        // Raising the female bath's mood to 9 puts it first under the default key. F1 and
        // Choose(2) switch the key, and the room comes first.
        play.Data.map_.GetChip(3, 2).GetStructBuilding().mood_ = 9;
        play.Menu(4, 0);
        Assert.Equal(new int[]{ -1, AppData.CHIP_ROOM, AppData.CHIP_BATH_MALE, AppData.CHIP_BATH_FEMALE }, play.Sub.list1_);
        play.Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_FACILITY_LIST, play.TypeOfTop);
        Assert.Equal(AppData.CHIP_BATH_FEMALE, ((Building) play.Sub.ary1_.ElementAt(0)).modelId_);
        play.Keys(KeyCode.F1).Choose(2);
        Assert.Equal(AppData.CHIP_ROOM, ((Building) play.Sub.ary1_.ElementAt(0)).modelId_);
        // F8 on the first row opens the room's info at (1, 1).
        play.Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_BUILD_INFO, play.TypeOfTop);
        Assert.Same(play.Data.map_.GetChip(1, 1), play.Sub.mapchip_);
    }

    [Fact]
    public void GuideBookAwardsAFirstPlaceOnce() {
        // Entry 3 of menu 4 opens the guide book. Its first row holds 0 and 10000, and its second
        // holds -1 and 5000.
        Play play = new Play().NewGame().Menu(4, 3).Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_GUIDE_BOOK, play.TypeOfTop);
        Assert.Equal(new int[]{ 0, 10000 }, play.Sub.qlist1_[0]);
        Assert.Equal(new int[]{ -1, 5000 }, play.Sub.qlist1_[1]);
        play.Keys(KeyCode.F8);
        Assert.Equal(SubForm.TYPE_GUIDEBOOK_LIST, play.TypeOfTop);
        // Setting every character's popularity to 40 wins first place. The funds go from 10,000 to
        // 20,000, and the trophy is marked.
        foreach (Character chara in play.Data.characters_) chara.popularity_ = 40;
        play.Keys(KeyCode.F8, KeyCode.F8);
        Assert.Equal(SubForm.TYPE_PRIZE, play.TypeOfTop);
        Assert.True(play.Data.guideBookData_[0].acquiredTrophy_);
        Assert.Equal(20000, play.Money);
        play.Frames(20);
        Assert.True(play.Shown("町内ガイドで / 1位を獲得しました!!"));
        play.Keys(KeyCode.F8, KeyCode.F8);
        Assert.Equal(SubForm.TYPE_GUIDEBOOK_LIST, play.TypeOfTop);
        // Trying again leaves the funds at 20,000, so the prize is paid only once.
        play.Keys(KeyCode.F8, KeyCode.F8);
        Assert.Equal(SubForm.TYPE_GUIDEBOOK_LIST, play.TypeOfTop);
        Assert.Equal(20000, play.Money);
    }

    [Fact]
    public void DictionaryPagesThroughTheFoundCombinations() {
        Play play = new Play().NewGame().Menu(4, 2);
        Assert.Equal(new int[]{ 0, 1 }, play.Sub.list1_);
        // The dictionary holds the found combinations 0 and 1. Right pages forward and wraps from
        // the last page back to 0, and Left from 0 wraps to 1.
        play.Keys(KeyCode.RightArrow);
        Assert.Equal(1, play.Sub.value2_);
        play.Keys(KeyCode.RightArrow);
        Assert.Equal(0, play.Sub.value2_);
        play.Keys(KeyCode.LeftArrow);
        Assert.Equal(1, play.Sub.value2_);
    }
}
