/*
 * Runs the main play screen. Each frame it moves a cursor over the map with the arrow keys, prints
 * a status line, and acts on F8 according to the mode in state_: opening building info, placing a
 * model, or demolishing. BuildMode and DestructMode enter a mode. BuildHere and Destruct change
 * money, the map and the unique-model counts, then recompute combinations. Frames in which Update
 * reaches its end feed PassMonth, which settles income and upkeep, ages guests and investments,
 * and pushes notices. After the last month, gameOver_ sends the next Update to the title form.
 */
using bririlin.unity.ui;
using data;
using game;
using main;

namespace form
{
  /// <summary>
  /// The game screen: a cursor over the map, the build, road and demolish modes, and the months
  /// that pass while it is on top. After the last month comes the clear point, then the title.
  /// </summary>
  public class GameForm : MyFormBase
  {
    public static int STATE_NORMAL = 0;
    public static int STATE_BUILD = 1;
    public static int STATE_BUILD_ROAD = 2;
    public static int STATE_DESTRUCT = 3;

    /// <summary>
    /// With months numbered 0 to LAST_MONTH, a game runs twelve months, and the month index also
    /// picks the visitorRecord_ and newsTexts_ slots.
    /// </summary>
    public static int MONTH_FRAMES = 300;
    public static int LAST_MONTH = 11;
    /// <summary>Frames after entering a mode before F8 places anything.</summary>
    static int BUILD_EFFECT_FRAMES = 3;

    public int state_;
    public int buildEffectWait_;
    public int cursorX_;
    public int cursorY_;
    /// <summary>
    /// Index into chipModels_ of the model being placed; it is only read in the two build states.
    /// </summary>
    int buildModel_;
    /// <summary>
    /// Frames counted towards the next PassMonth; Start clears it.
    /// </summary>
    int frame_;
    /// <summary>
    /// Set by PassMonth after the last month; the next Update that runs goes straight to the title
    /// form.
    /// </summary>
    bool gameOver_;

    public GameForm() : base(AppData.FORMID_GAME) {
    }

    /// <summary>Readies the screen for a game just begun or loaded.</summary>
    public void Start() {
      // Only the screen's own cursor and mode state are reset; money, month and the map live in
      // apdat_ and are left as they are.
      state_ = STATE_NORMAL;
      cursorX_ = 0;
      cursorY_ = 0;
      frame_ = 0;
      gameOver_ = false;
    }

    public override bool Init() {
      base.Init();
      ShowSoftLabel();
      return true;
    }

    void ShowSoftLabel() {
      // Normal mode offers the menu label; every other mode offers the back label instead, which
      // Update checks to leave the mode.
      if (state_ == STATE_NORMAL) {
        SetSoftLabel(AppData.softLabels_[AppData.SOFT_MENU], AppData.softLabels_[AppData.SOFT_NONE], null, null);
      } else {
        SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
      }
    }

    public bool BuildMode(int modelIndex) {
      buildModel_ = modelIndex;
      state_ = apdat_.chipModels_[modelIndex].type_ == ChipModel.TYPE_ROAD ? STATE_BUILD_ROAD : STATE_BUILD;
      ShowSoftLabel();
      return true;
    }

    public bool DestructMode() {
      state_ = STATE_DESTRUCT;
      buildEffectWait_ = 0;
      ShowSoftLabel();
      return true;
    }

    public override bool Update() {
      base.Update();
      if (gameOver_) {
        return formMan_.ChangeCurrentForm(apdat_.frmTitle_);
      }
      GameMap map = apdat_.map_;
      // Clamping keeps the cursor on the map, so GetChip below never returns null.
      if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_UP)) cursorY_ = AppData.Clamp(cursorY_ - 1, 0, map.height_ - 1);
      if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_DOWN)) cursorY_ = AppData.Clamp(cursorY_ + 1, 0, map.height_ - 1);
      if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_LEFT)) cursorX_ = AppData.Clamp(cursorX_ - 1, 0, map.width_ - 1);
      if (canvas_.CheckKeyRepeat(LibGLGraphics.KEY_RIGHT)) cursorX_ = AppData.Clamp(cursorX_ + 1, 0, map.width_ - 1);
      MapChip chip = map.GetChip(cursorX_, cursorY_);
      string mode = state_ == STATE_DESTRUCT ? "解体 " : state_ == STATE_NORMAL ? "" : apdat_.chipModels_[buildModel_].name_ + " ";
      Building here = chip.GetStructBuilding();
      // The month is stored from 0, so index 0 prints as the first month; ShowLine re-renders only
      // when the text changes.
      ShowLine((apdat_.save_.ints[AppData.SAVEI_MONTH] + 1) + "か月目 " + YEN("円", apdat_.save_.lngs[AppData.SAVEL_MONEY]) + " " + mode + (here == null ? chip.GetModel().name_ : here.name_) + " (" + cursorX_ + "," + cursorY_ + ")");
      buildEffectWait_++;

      if (state_ == STATE_NORMAL) {
        if (apdat_.IsPushSoftLabel(AppData.SOFT_MENU)) {
          return Push(new SubForm(SubForm.TYPE_MAIN_MENU));
        }
        // F8 opens building info whenever anything, a road included, stands under the cursor.
        if (canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8) && chip.GetStructBuilding() != null) {
          SubForm info = new SubForm(SubForm.TYPE_BUILD_INFO);
          info.mapchip_ = chip;
          return Push(info);
        }
      } else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
        state_ = STATE_NORMAL;
        ShowSoftLabel();
      } else if (buildEffectWait_ > BUILD_EFFECT_FRAMES && canvas_.CheckKeyPulse(LibGLGraphics.KEY_F8)) {
        if (state_ == STATE_DESTRUCT) {
          Destruct(chip);
        } else {
          return BuildHere();
        }
      }

      // The returns above skip this counter, so frames that open a form or place a model do not
      // advance the month.
      frame_++;
      if (frame_ >= MONTH_FRAMES) {
        frame_ = 0;
        PassMonth();
      }
      return true;
    }

    /// <summary>Places the chosen model under the cursor; a building (not a road) ends the mode.</summary>
    bool BuildHere() {
      ChipModel model = apdat_.chipModels_[buildModel_];
      if (!apdat_.map_.CanBuild(model, cursorX_, cursorY_)) {
        return true;
      }
      // A unique model may only be built while its count in haveChipModels_ is above zero;
      // building uses up one count and Destruct gives it back.
      if (model.Check(ChipModel.FLAG_UNIQUE) && apdat_.haveChipModels_[model.id_] <= 0) {
        return Push(SubForm.MakeDialog("これ以上建てられません\n既存の建物を撤去してください"));
      }
      // The checks run ground, then uniqueness, then money, and nothing is spent until all of them
      // pass.
      if (model.price_ > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
        return Push(SubForm.MakeDialog("資金が足りません"));
      }
      apdat_.save_.lngs[AppData.SAVEL_MONEY] -= model.price_;
      if (model.Check(ChipModel.FLAG_UNIQUE)) apdat_.haveChipModels_[model.id_]--;
      apdat_.map_.Build(model.id_, cursorX_, cursorY_);
      // Recomputed after every change, because a new building can complete combinations for its
      // neighbours as well as for itself.
      apdat_.map_.UpdateCombinations();
      buildEffectWait_ = 0;
      // A road build keeps the mode on, so roads can be laid one after another without choosing
      // the model again.
      if (state_ == STATE_BUILD) {
        state_ = STATE_NORMAL;
        ShowSoftLabel();
      }
      return true;
    }

    void Destruct(MapChip chip) {
      Building building = chip.GetStructBuilding();
      if (building == null) return;
      apdat_.map_.Destruct(building);
      if (building.Check(ChipModel.FLAG_UNIQUE)) apdat_.haveChipModels_[building.modelId_]++;
      apdat_.map_.UpdateCombinations();
    }

    /// <summary>
    /// The month's guests pay and visit, upkeep is paid, stays and investments move on, and the
    /// new month's news shows. After LAST_MONTH the clear point opens.
    /// </summary>
    public void PassMonth() {
      // month is the month that is ending; each building's record for it is cleared before it is
      // refilled below.
      int month = apdat_.save_.ints[AppData.SAVEI_MONTH];
      GameMap map = apdat_.map_;
      long income = 0;
      long upkeep = 0;
      for (int i = 0; i < map.buildings_.Size(); i++) {
        Building building = (Building) map.buildings_.ElementAt(i);
        building.visitorRecord_[month].RemoveAllElements();
        upkeep += building.GetModel(true).upkeep_;
      }
      // Each stay grows here, before income, so a guest whose count reaches lodgingDaysMax_ still
      // pays this month and is removed only in the next loop.
      for (int i = apdat_.humans_.Size() - 1; i >= 0; i--) {
        Human human = (Human) apdat_.humans_.ElementAt(i);
        human.lodgingDays_++;
        // Only group leaders pay, and guests counts the leader plus every human pointing at it: a
        // leader with two followers and money_ 500 adds 1500.
        if (human.type_ != Human.TYPE_CUSTOMER || human.groupParent_ != null) continue;
        int guests = 1;
        for (int j = 0; j < apdat_.humans_.Size(); j++) {
          if (((Human) apdat_.humans_.ElementAt(j)).groupParent_ == human) guests++;
        }
        income += apdat_.characters_[human.characterIndex_].money_ * guests;
        // Every FLAG_VISIT building is visited by every group; it records one {character index,
        // guests} row and adds its earnings plus bonus once per group, whatever the group's size.
        for (int j = 0; j < map.buildings_.Size(); j++) {
          Building building = (Building) map.buildings_.ElementAt(j);
          if (!building.Check(ChipModel.FLAG_VISIT)) continue;
          building.visitorRecord_[month].AddElement(new int[]{ human.characterIndex_, guests });
          income += building.GetModel(true).earnings_ + building.GetBonusEarnings();
        }
      }
      // Walking backwards lets RemoveAt drop a human without shifting those not yet checked;
      // followers leave by their own counts, not with their leader.
      for (int i = apdat_.humans_.Size() - 1; i >= 0; i--) {
        Human human = (Human) apdat_.humans_.ElementAt(i);
        if (human.lodgingDays_ >= human.lodgingDaysMax_) apdat_.humans_.RemoveAt(i);
      }
      apdat_.save_.lngs[AppData.SAVEL_INCOME] = income;
      apdat_.save_.lngs[AppData.SAVEL_UPKEEP] = upkeep;
      apdat_.save_.lngs[AppData.SAVEL_MONEY] += income - upkeep;

      // At the last month the month is not advanced; the clear point form is pushed instead.
      if (month >= LAST_MONTH) {
        gameOver_ = true;
        Push(new SubForm(SubForm.TYPE_CLEARPOINT));
      } else {
        month++;
        apdat_.save_.ints[AppData.SAVEI_MONTH] = month;
      }
      // An investment paid this month moves to STATE_DEVELOP with monthsLeft_ set to months_, and
      // each later pass counts down. With months_ 2, the first pass makes it DEVELOP(2), the
      // second leaves 1, and the third completes it.
      foreach (InvestData invest in apdat_.investData_) {
        if (invest.state_ == InvestData.STATE_EXECUTE) {
          invest.state_ = InvestData.STATE_DEVELOP;
          invest.monthsLeft_ = invest.months_;
        } else if (invest.state_ == InvestData.STATE_DEVELOP && --invest.monthsLeft_ <= 0) {
          invest.state_ = InvestData.STATE_COMPLETE;
          ChipModel model = apdat_.chipModels_[invest.modelId_];
          model.state_ = ChipModel.STATE_FINDED;
          // Sets the count that BuildHere checks for unique models, so a unique model from an
          // investment can be built once.
          apdat_.haveChipModels_[model.id_] = 1;
          SubForm notice = new SubForm(SubForm.TYPE_NEW_BUILD);
          notice.chipModel_ = model;
          Push(notice);
        }
      }
      // month is now the new month; in the final month news is skipped and the clear point takes
      // its place.
      if (!gameOver_ && apdat_.newsTexts_[month] != null) {
        Push(SubForm.MakeNews(month, null));
      }
    }
  }
}
