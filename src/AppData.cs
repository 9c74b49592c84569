/*
 * Keeps one shared game state. instance_ holds the single AppData that GetInstance hands out, and
 * the constructor registers itself there before NewGame builds the tables and the starter map.
 * NewGame rebuilds every table from the static New* factories, so each new or loaded game starts
 * from their defaults. SaveGame packs each changing part into its own byte bin of save_ and writes
 * the file. LoadGame first calls NewGame, then reads those bins back field by field in the same
 * order, so the two methods must change together. sysSave_ is a separate file that holds the high
 * score and the other system slots.
 */
using System;
using System.IO;
using java.lang;
using java.util;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using form;
using game;

namespace main
{
  /// <summary>
  /// The game's data and state: the tables, the game save (save_) and the system save (sysSave_).
  /// </summary>
  public class AppData
  {
    /// <summary>
    /// The one shared AppData. The constructor sets it, so NewInstance or any new AppData()
    /// replaces it.
    /// </summary>
    static AppData instance_;

    /// <summary>
    /// Builds an AppData only on first use. The constructor stores itself in instance_ before
    /// NewGame runs. This matters because Building's constructor calls GetInstance, and if
    /// instance_ were still null there, it would start another AppData and recurse without end.
    /// </summary>
    public static AppData GetInstance() {
      if (instance_ == null) instance_ = new AppData();
      return instance_;
    }

    /// <summary>A fresh AppData with the system save read in, for the start of the game.</summary>
    public static AppData NewInstance() {
      // The constructor has already stored itself in instance_, so this line only repeats that.
      // LoadSystem fills the sysSave_ that the constructor made with its defaults, so it has to
      // come after construction.
      instance_ = new AppData();
      instance_.LoadSystem();
      return instance_;
    }

    /// <summary>The folder of the save files; the GAME_SAVE_DIR setting names another.</summary>
    public static string saveFolder_ = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save";

    public static int FORMID_GAME = 1;
    public static int FORMID_TITLE = 2;
    public static int FORMID_RANK = 3;
    public static int FORMID_SUB = 4;

    /// <summary>
    /// Indexes into characters_. They match the first three rows that NewCharacters builds, the
    /// ones flagged Character.FLAG_STAFF.
    /// </summary>
    public static int CHARA_OKAMI = 0;
    public static int CHARA_MINAKO = 1;
    public static int CHARA_NAKAI = 2;

    /// <summary>
    /// Chip ids. Each equals the position of its row in NewChipModels, and Building looks its model
    /// up as chipModels_[modelId_], so a new chip must go at the index its constant names. For
    /// example, CHIP_STONE is 17, the last row.
    /// </summary>
    public static int CHIP_GRASS = 0;
    public static int CHIP_ROAD = 1;
    public static int CHIP_ROOM = 2;
    public static int CHIP_BATH_MALE = 3;
    public static int CHIP_BATH_FEMALE = 4;
    public static int CHIP_BATH_MALE_H = 5;
    public static int CHIP_BATH_FEMALE_H = 6;
    public static int CHIP_LBATH_MALE = 7;
    public static int CHIP_LBATH_FEMALE = 8;
    public static int CHIP_AZALEA = 9;
    public static int CHIP_LANTERN = 10;
    public static int CHIP_BAMBOO = 11;
    public static int CHIP_MAPLE = 12;
    public static int CHIP_UME = 13;
    public static int CHIP_LAKE = 14;
    public static int CHIP_SHOP = 15;
    public static int CHIP_PINGPONG = 16;
    public static int CHIP_STONE = 17;

    /// <summary>
    /// Indexes into eventScripts_ and into the SAVEB_EVENTS byte bin, which NewGame sizes to
    /// eventScripts_.Length. A new event needs a script row at the same index.
    /// </summary>
    public static int EVENT_EXPL_BUILD = 0;
    public static int EVENT_EXPL_TARGET_CUSTOMER = 1;
    public static int EVENT_MERCHANT_IN = 2;
    public static int EVENT_EXPL_BATH = 3;
    public static int EVENT_ED_HIGHSCORE = 4;
    public static int EVENT_ED_LOWSCORE = 5;

    /// <summary>
    /// Bits of save_.ints[SAVEI_FLAG]. Each is a distinct power of two, so they combine with |.
    /// NewGame starts with the first three set: 0x1|0x2|0x4 = 0x7.
    /// </summary>
    public static int FLAG_MERCHANT = 0x1;
    public static int FLAG_INVEST = 0x2;
    public static int FLAG_GUIDEBOOK = 0x4;
    public static int FLAG_EXPL_BUILD = 0x8;
    public static int FLAG_EXPL_BUILD_ROAD = 0x10;

    public static int RESCOM_SEB_FINGER_L = 0;
    public static int RESCOM_SEB_FINGER_R = 1;
    public static int RESCOM_SEB_PUSH = 2;

    /// <summary>
    /// Slots of save_.ints. Each *_END value in these groups is the slot count that NewGame passes
    /// to Property, so it must stay one past the group's last slot.
    /// </summary>
    public static int SAVEI_FLAG = 0;
    public static int SAVEI_MONTH = 1;
    public static int SAVEI_RIDE_TALK_CHARA = 2;
    public static int SAVEI_TOTAL_LODGING_CUSTOMERS = 3;
    public static int SAVEI_BEST_EFFICACY = 4;
    public static int SAVEI_BEST_MOOD = 5;
    public static int SAVEI_TARGET_CUSTOMER = 6;
    static int SAVEI_END = 7;

    public static int SAVEL_MONEY = 0;
    public static int SAVEL_INCOME = 1;
    public static int SAVEL_UPKEEP = 2;
    static int SAVEL_END = 3;

    public static int SAVES_NAME = 0;
    public static int SAVES_BEST_EFFICACY = 1;
    public static int SAVES_BEST_MOOD = 2;
    static int SAVES_END = 3;

    /// <summary>
    /// Bin slots of save_. Each holds one packed part of the game, except SAVEB_EVENTS, which holds
    /// one byte per event (0 until ExecEvent writes 1 there directly).
    /// </summary>
    static int SAVEB_EVENTS = 0;
    static int SAVEB_MODELS = 1;
    static int SAVEB_ITEMS = 2;
    static int SAVEB_INVESTS = 3;
    static int SAVEB_GUIDEBOOKS = 4;
    static int SAVEB_COMBINATIONS = 5;
    static int SAVEB_EFFICACIES = 6;
    static int SAVEB_CHARACTERS = 7;
    static int SAVEB_MAP = 8;
    static int SAVEB_HUMANS = 9;
    static int SAVEB_END = 10;

    /// <summary>
    /// Slots of sysSave_.ints. SYSSAVEI_CONFIG starts a run of six slots, 7 through 12, which is
    /// why SYSSAVEI_END is 13 and not 8.
    /// </summary>
    public static int SYSSAVEI_OPEN_HIGHSPEED = 0;
    public static int SYSSAVEI_AZALEA = 1;
    public static int SYSSAVEI_LANTERN = 2;
    public static int SYSSAVEI_BAMBOO = 3;
    public static int SYSSAVEI_MAPLE = 4;
    public static int SYSSAVEI_UME = 5;
    public static int SYSSAVEI_LAKE = 6;
    /// <summary>Six slots, one a TYPE_CONFIG setting.</summary>
    public static int SYSSAVEI_CONFIG = 7;
    static int SYSSAVEI_END = 13;

    /// <summary>
    /// NewSystemSave gives sysSave_ one long, one string and three bins, and these constants index
    /// them.
    /// </summary>
    public static int SYSSAVEL_HIGHSCORE = 0;

    public static int SYSSAVES_HIGHSCORE_NAME = 0;

    public static int SYSSAVEB_POPULARITY = 0;
    public static int SYSSAVEB_EFFICACIES_MALE = 1;
    public static int SYSSAVEB_EFFICACIES_FEMALE = 2;

    /// <summary>
    /// Indexes into softLabels_. SOFT_NONE maps to the empty label, which IsPushSoftLabel treats as
    /// never pressed.
    /// </summary>
    public static int SOFT_NONE = 0;
    public static int SOFT_MODORU = 1;
    public static int SOFT_SAVE = 2;
    public static int SOFT_SITE = 3;
    public static int SOFT_HINT = 4;
    public static int SOFT_SORT = 5;
    public static int SOFT_KAIMEI = 6;
    public static int SOFT_DICTIONARY = 7;
    public static int SOFT_SYOUSAI = 8;
    public static int SOFT_MENU = 9;

    /// <summary>
    /// Row order must follow the SOFT_* values, because IsPushSoftLabel indexes this array with
    /// them and compares the text with the labels the canvas shows.
    /// </summary>
    public static string[] softLabels_ = {
      /* 00 */ "",
      /* 01 */ "戻る",
      /* 02 */ "セーブ",
      /* 03 */ "サイト",
      /* 04 */ "ヒント",
      /* 05 */ "並替",
      /* 06 */ "改名",
      /* 07 */ "辞典",
      /* 08 */ "詳細",
      /* 09 */ "メニュー",
    };

    /// <summary>
    /// Each talk is "character \t next talk (-1 ends) \t page \t page ...". Character -1 is the
    /// saved ride-talk character.
    /// </summary>
    public static string[] talks_ = {
      /* 00 */ "1\t1\t建築メニューです。<br>左右でカテゴリを切り替えます。\t建てたい施設を選ぶと<br>建てる場所を選べます。",
      /* 01 */ "0\t-1\t環境の二番目は解体です。<br>いらない建物を取り壊せます。",
      /* 02 */ "1\t-1\t呼び込みたい客層を選ぶと、<br>その客層の団体がやって来ます。",
      /* 03 */ "2\t-1\t行商人さんが来ています。\tアイテムを買って<br>施設に使ってみましょう。",
      /* 04 */ "-1\t-1\t温泉は効能が決め手です。<br>アイテムで効能を高めましょう。",
      /* 05 */ "1\t-1\t疲労回復の効能です。<br>どんなお客様にも喜ばれます。",
      /* 06 */ "1\t-1\t肩こりの効能です。<br>年配のお客様に人気です。",
      /* 07 */ "1\t-1\t美肌の効能です。<br>若いお客様に人気です。",
      /* 08 */ "1\t-1\t冷え性の効能です。",
      /* 09 */ "1\t-1\t神経痛の効能です。",
    };

    /// <summary>
    /// The script of each EVENT_*: a talk number, or "id&amp;text" steps of an event.
    /// </summary>
    static string[] eventScripts_ = {
      /* 00 */ "0",
      /* 01 */ "2",
      /* 02 */ "3",
      /* 03 */ "4",
      /* 04 */ "4&<0>の最終得点は<1>点!!\t0&ハイスコア更新です!!",
      /* 05 */ "4&<0>の最終得点は<1>点。\t1&ハイスコアには届きませんでした。",
    };

    /// <summary>
    /// Rows may be null, so whoever reads a row must allow for that.
    /// </summary>
    public string[] newsTexts_ = {
      /* 00 */ "温泉街に春が来ました。<br>桜を見に来るお客様が増えそうです。",
      /* 01 */ null,
      /* 02 */ "町内ガイドの取材が始まりました。<br>人気を上げて一位を目指しましょう。",
      /* 03 */ null,
      /* 04 */ "梅雨入りしました。<br>雨の日は屋内の施設が喜ばれます。",
      /* 05 */ null,
      /* 06 */ "夏休みです。<br>家族連れのお客様が増えています。",
      /* 07 */ null,
      /* 08 */ "紅葉の季節です。<br>景色の良い宿が話題になっています。",
      /* 09 */ null,
      /* 10 */ "初雪が降りました。<br>雪見風呂が人気です。<br>露天風呂のある宿に<br>予約が集まっています。<br>寒い日には<br>効能の高い温泉が一番です。<br>年末年始の予約も<br>始まりました。",
      /* 11 */ "一年の締めくくりです。<br>来年の温泉番付が発表されます。",
    };

    public string[] manualTexts_ = {
      /* 00 */ "旅館を経営して<br>一年で多くの得点を<br>目指すゲームです。",
      /* 01 */ "左ソフトキーでメニューを開きます。<br>建築で施設を建てましょう。",
      /* 02 */ "客層で呼び込むお客様を選べます。<br>泊まったお客様で人気が上がります。",
      /* 03 */ "購入したアイテムは<br>施設の詳細から使えます。",
    };

    /// <summary>The notes of a screen type: {title, text}, or null.</summary>
    static string[][] notes_ = {
      /* 00 */ null, null,
      /* 02 */ new string[]{ "メニュー", "建築、客層、購入、投資、情報、システムを選べます。" },
      /* 03 */ null, null, null, null, null, null, null, null, null, null, null, null,
      /* 15 */ new string[]{ "建築", "左右でカテゴリ、上下で施設を選びます。" },
      /* 16 */ null, null, null, null,
      /* 20 */ new string[]{ "客層", "選んだ客層の団体が泊まりに来ます。" },
      /* 21 */ null,
      /* 22 */ new string[]{ "購入", "アイテムを一つずつ買えます。" },
      /* 23 */ null, null, null, null, null,
      /* 28 */ null,
      /* 29 */ new string[]{ "投資", "投資すると数か月で新しい施設が建てられます。" },
    };

    //---------------

    public Property save_;
    /// <summary>
    /// NewSystemSave builds it in the constructor. It is kept apart from save_, so NewGame and
    /// LoadGame, which replace save_, leave it alone.
    /// </summary>
    public Property sysSave_;
    /// <summary>
    /// SaveGame sets it to the bin it is packing, and to SAVEB_END once all bins are packed. If a
    /// pack throws, it is left naming the bin that failed.
    /// </summary>
    public int saveLine_;

    /// <summary>
    /// These tables are rebuilt from scratch by each NewGame. Values that change in play, such as
    /// state_ and popularity_, are carried across by the save bins.
    /// </summary>
    public Character[] characters_;
    public ChipModel[] chipModels_;
    public CategoryData[] categoryData_;
    public ItemData[] itemData_;
    public InvestData[] investData_;
    public GuideBookData[] guideBookData_;
    public EfficacyData[] efficacyData_;
    public CombinationData[] combinationData_;

    /// <summary>
    /// LoadGame replaces it with an empty map of the same size before it rebuilds the saved
    /// buildings.
    /// </summary>
    public GameMap map_;
    /// <summary>
    /// Humans are kept in the order they were added. The saved group-parent indexes point into this
    /// list, so they depend on that order.
    /// </summary>
    public Vector humans_;
    /// <summary>
    /// One count per row of itemData_, at the same index.
    /// </summary>
    public int[] stock_;
    /// <summary>
    /// One entry per chip model. NewGame sets an entry to 1 when the model's state_ is
    /// STATE_FINDED, and LoadGame overwrites it from the save.
    /// </summary>
    public int[] haveChipModels_;
    public ResourceManager resCom_ = new ResourceManager("common", 3);

    public GameForm frmGame_;
    public TitleForm frmTitle_;

    /// <summary>
    /// The order matters. instance_ is set first (see GetInstance), then NewGame runs, then
    /// NewSystemSave, which reads efficacyData_.Length and so needs the tables NewGame builds.
    /// </summary>
    public AppData() {
      instance_ = this;
      NewGame();
      sysSave_ = NewSystemSave();
    }

    //--------------- tables

    static Character[] NewCharacters() {
      // Every call makes new objects, so a new game drops the last game's popularity_ and state_
      // changes. LoadGame then writes the saved values over them.
      return new Character[]{
        /* 00 */ new Character(0, "女将", Character.FLAG_STAFF, Character.STATE_FINDED, 1, 40, 0, 1, 0),
        /* 01 */ new Character(1, "美奈子", Character.FLAG_STAFF, Character.STATE_FINDED, 1, 20, 0, 1, 0),
        /* 02 */ new Character(2, "仲居", Character.FLAG_STAFF, Character.STATE_FINDED, 1, 30, 0, 1, 0),
        /* 03 */ new Character(3, "学生", 0, Character.STATE_FINDED, 0, 20, 3000, 4, 30),
        /* 04 */ new Character(4, "家族連れ", 0, Character.STATE_FINDED, 0, 35, 8000, 4, 25),
        /* 05 */ new Character(5, "老夫婦", 0, Character.STATE_FINDED, 0, 70, 12000, 2, 20),
        /* 06 */ new Character(6, "OL", 0, Character.STATE_FINDED, 1, 25, 10000, 3, 35),
        /* 07 */ new Character(7, "外国人観光客", 0, Character.STATE_UNFINDED, 0, 30, 15000, 3, 10),
        /* 08 */ new Character(8, "作家", Character.FLAG_SPECIAL, Character.STATE_FINDED, 0, 50, 30000, 1, 0),
      };
    }

    /// <summary>
    /// The single-letter locals are ChipModel flags and states, combined with |. For example, rows
    /// 7, 8 and 14 carry V|B|S|U. Row order equals the CHIP_* ids.
    /// </summary>
    static ChipModel[] NewChipModels() {
      int V = ChipModel.FLAG_VISIT, B = ChipModel.FLAG_BUILD_ENABLE, S = ChipModel.FLAG_SELECT, U = ChipModel.FLAG_UNIQUE;
      int F = ChipModel.STATE_FINDED, N = ChipModel.STATE_UNFINDED;
      int[] grass = { CHIP_GRASS };
      int[] paths = { CHIP_GRASS, CHIP_STONE };
      int[] none = { };
      return new ChipModel[]{
        /* 00 */ new ChipModel(0, "草地", ChipModel.TYPE_GROUND, -1, 0, 0, F, 0, 0, 0, 0, 0, none, 1, new int[4], new int[5]),
        /* 01 */ new ChipModel(1, "廊下", ChipModel.TYPE_ROAD, 0, 0, 0, F, 10, 0, 0, 0, 0, paths, 1, new int[4], new int[5]),
        /* 02 */ new ChipModel(2, "客室", ChipModel.TYPE_ROOM, 1, 10, V|B|S, F, 800, 50, 2000, 5000, 100, grass, 4, new int[]{ 20, 30, 40, 10 }, new int[5]),
        /* 03 */ new ChipModel(3, "男湯", ChipModel.TYPE_BATH, 1, 20, V|B|S, F, 1000, 80, 1500, 4000, 200, grass, 6, new int[]{ 30, 30, 50, 10 }, new int[]{ 1, 0, 0, 0, 0 }),
        /* 04 */ new ChipModel(4, "女湯", ChipModel.TYPE_BATH, 1, 21, V|B|S, F, 1000, 80, 1500, 4000, 200, grass, 6, new int[]{ 30, 30, 50, 10 }, new int[]{ 1, 0, 0, 0, 0 }),
        /* 05 */ new ChipModel(5, "檜の男湯", ChipModel.TYPE_BATH, 1, 22, V|B|S, N, 3000, 150, 3000, 8000, 400, none, 6, new int[]{ 40, 40, 60, 20 }, new int[]{ 2, 1, 0, 0, 0 }),
        /* 06 */ new ChipModel(6, "檜の女湯", ChipModel.TYPE_BATH, 1, 23, V|B|S, N, 3000, 150, 3000, 8000, 400, none, 6, new int[]{ 40, 40, 60, 20 }, new int[]{ 2, 0, 1, 0, 0 }),
        /* 07 */ new ChipModel(7, "大露天風呂(男)", ChipModel.TYPE_BATH, 1, 24, V|B|S|U, N, 8000, 300, 5000, 12000, 600, grass, 8, new int[]{ 50, 50, 70, 40 }, new int[]{ 3, 2, 0, 1, 1 }),
        /* 08 */ new ChipModel(8, "大露天風呂(女)", ChipModel.TYPE_BATH, 1, 25, V|B|S|U, N, 8000, 300, 5000, 12000, 600, grass, 8, new int[]{ 50, 50, 70, 40 }, new int[]{ 3, 0, 2, 1, 0 }),
        /* 09 */ new ChipModel(9, "つつじ", ChipModel.TYPE_FACILITY, 0, 30, B|S, F, 100, 0, 0, 0, 20, grass, 2, new int[4], new int[5]),
        /* 10 */ new ChipModel(10, "灯籠", ChipModel.TYPE_FACILITY, 0, 31, B|S, F, 200, 0, 0, 0, 30, grass, 2, new int[4], new int[5]),
        /* 11 */ new ChipModel(11, "竹林", ChipModel.TYPE_FACILITY, 0, 32, B|S, N, 300, 0, 0, 0, 40, grass, 2, new int[4], new int[5]),
        /* 12 */ new ChipModel(12, "紅葉", ChipModel.TYPE_FACILITY, 0, 33, B|S, N, 400, 0, 0, 0, 50, grass, 2, new int[4], new int[5]),
        /* 13 */ new ChipModel(13, "梅", ChipModel.TYPE_FACILITY, 0, 34, B|S, N, 400, 0, 0, 0, 50, grass, 2, new int[4], new int[5]),
        /* 14 */ new ChipModel(14, "池", ChipModel.TYPE_FACILITY, 2, 40, V|B|S|U, N, 5000, 100, 1000, 3000, 300, grass, 4, new int[]{ 20, 40, 60, 50 }, new int[5]),
        /* 15 */ new ChipModel(15, "売店", ChipModel.TYPE_FACILITY, 2, 41, V|B|S, F, 600, 40, 1200, 3000, 100, grass, 4, new int[]{ 40, 50, 20, 60 }, new int[5]),
        /* 16 */ new ChipModel(16, "卓球場", ChipModel.TYPE_FACILITY, 2, 42, V|B|S, F, 700, 40, 1000, 2500, 150, grass, 4, new int[]{ 60, 50, 10, 20 }, new int[5]),
        /* 17 */ new ChipModel(17, "石畳", ChipModel.TYPE_GROUND, -1, 0, 0, F, 0, 0, 0, 0, 0, none, 1, new int[4], new int[5]),
      };
    }

    static CategoryData[] NewCategoryData() {
      return new CategoryData[]{
        /* 00 */ new CategoryData(0, "アイテム", CategoryData.FLAG_SALE),
        /* 01 */ new CategoryData(1, "記念品", 0),
      };
    }

    static ItemData[] NewItemData() {
      int F = ItemData.STATE_FINDED;
      int[] baths = { CHIP_BATH_MALE, CHIP_BATH_FEMALE, CHIP_LBATH_MALE, CHIP_LBATH_FEMALE };
      // The last argument holds one inner table per chip id in the list before it. The two items
      // built on baths have four tables each, the single-chip items have one each, and row 5 has
      // none.
      return new ItemData[]{
        /* 00 */ new ItemData(0, "入浴剤", CategoryData.ID_ITEM, 0, F, 500, 10, baths,
                   new int[][][]{ new int[][]{ new int[]{ -1, 300 }, new int[]{ -2, 50 }, new int[]{ 1000, 1 } }, new int[][]{ new int[]{ -1, 300 }, new int[]{ 1002, 1 } },
                                  new int[][]{ new int[]{ -1, 400 }, new int[]{ 1003, 1 } }, new int[][]{ new int[]{ -1, 400 }, new int[]{ 1002, 1 } } }),
        /* 01 */ new ItemData(1, "檜の桶", CategoryData.ID_ITEM, 0, F, 1200, 5, baths,
                   new int[][][]{ new int[][]{ new int[]{ -2, 80 }, new int[]{ 1001, 1 }, new int[]{ 2000, 10 } }, new int[][]{ new int[]{ -2, 80 }, new int[]{ 2000, 10 } },
                                  new int[][]{ new int[]{ 1004, 1 }, new int[]{ 2000, 20 } }, new int[][]{ new int[]{ 1004, 1 }, new int[]{ 2000, 20 } } }),
        /* 02 */ new ItemData(2, "座布団", CategoryData.ID_ITEM, 0, F, 300, 20, new int[]{ CHIP_ROOM },
                   new int[][][]{ new int[][]{ new int[]{ -1, 200 }, new int[]{ 2, 10 }, new int[]{ 2000, 5 } } }),
        /* 03 */ new ItemData(3, "ラケット", CategoryData.ID_ITEM, 0, F, 400, 8, new int[]{ CHIP_PINGPONG },
                   new int[][][]{ new int[][]{ new int[]{ -1, 150 }, new int[]{ 0, 15 } } }),
        /* 04 */ new ItemData(4, "招き猫", CategoryData.ID_ITEM, ItemData.FLAG_INFINITY, F, 2000, 2, new int[]{ CHIP_SHOP },
                   new int[][][]{ new int[][]{ new int[]{ -1, 100 } } }),
        /* 05 */ new ItemData(5, "記念の盾", CategoryData.ID_SOUVENIR, 0, F, 0, 0, new int[0], new int[0][][]),
      };
    }

    static InvestData[] NewInvestData() {
      int F = InvestData.STATE_FINDED;
      return new InvestData[]{
        /* 00 */ new InvestData(0, "竹林の植樹", F, 2000, 2, CHIP_BAMBOO),
        /* 01 */ new InvestData(1, "源泉の掘削(男)", F, 10000, 3, CHIP_LBATH_MALE),
        /* 02 */ new InvestData(2, "源泉の掘削(女)", F, 10000, 3, CHIP_LBATH_FEMALE),
        /* 03 */ new InvestData(3, "池の造成", F, 6000, 2, CHIP_LAKE),
        /* 04 */ new InvestData(4, "紅葉の植樹", F, 3000, 2, CHIP_MAPLE),
        /* 05 */ new InvestData(5, "梅の植樹", F, 3000, 2, CHIP_UME),
      };
    }

    static GuideBookData[] NewGuideBookData() {
      return new GuideBookData[]{
        /* 00 */ new GuideBookData(0, "町内ガイド", new string[]{ "松の湯", "竹の屋" }, new int[]{ 30, 15 }, new int[]{ 10000, 5000, 1000 }),
        /* 01 */ new GuideBookData(1, "全国温泉ガイド", new string[]{ "天空の宿", "雪見荘", "川辺館" }, new int[]{ 90, 70, 50 }, new int[]{ 100000, 30000, 10000 }),
      };
    }

    static EfficacyData[] NewEfficacyData() {
      return new EfficacyData[]{
        /* 00 */ new EfficacyData(0, "疲労回復", EfficacyData.STATE_FINDED, "5"),
        /* 01 */ new EfficacyData(1, "肩こり", EfficacyData.STATE_UNFINDED, "6"),
        /* 02 */ new EfficacyData(2, "美肌", EfficacyData.STATE_UNFINDED, "7"),
        /* 03 */ new EfficacyData(3, "冷え性", EfficacyData.STATE_UNFINDED, "8"),
        /* 04 */ new EfficacyData(4, "神経痛", EfficacyData.STATE_UNFINDED, "9"),
      };
    }

    static CombinationData[] NewCombinationData() {
      int F = CombinationData.STATE_FINDED, N = CombinationData.STATE_UNFINDED;
      return new CombinationData[]{
        /* 00 */ new CombinationData(0, "風流な庭", CombinationData.FLAG_MUTUAL, F, new int[]{ CHIP_AZALEA }, new int[]{ CHIP_LANTERN }),
        /* 01 */ new CombinationData(1, "湯上りの一杯", 0, F, new int[]{ CHIP_BATH_MALE, CHIP_BATH_FEMALE }, new int[]{ CHIP_SHOP }),
        /* 02 */ new CombinationData(2, "竹あかり", CombinationData.FLAG_MUTUAL, N, new int[]{ CHIP_BAMBOO }, new int[]{ CHIP_LANTERN }),
        /* 03 */ new CombinationData(3, "湯けむり卓球", 0, N, new int[]{ CHIP_PINGPONG }, new int[]{ CHIP_BATH_MALE, CHIP_BATH_FEMALE }),
        /* 04 */ new CombinationData(4, "梅見の湯", 0, N, new int[]{ CHIP_LBATH_MALE, CHIP_LBATH_FEMALE }, new int[]{ CHIP_UME }),
      };
    }

    //--------------- games

    /// <summary>A new game from the tables: a small map with the inn already standing.</summary>
    public void NewGame() {
      // The tables must all exist before map_.Build below, because each Building sizes its
      // combinations_ array from combinationData_.
      characters_ = NewCharacters();
      chipModels_ = NewChipModels();
      categoryData_ = NewCategoryData();
      itemData_ = NewItemData();
      investData_ = NewInvestData();
      guideBookData_ = NewGuideBookData();
      efficacyData_ = NewEfficacyData();
      combinationData_ = NewCombinationData();
      // itemUseNum_ gets one sbyte per item. LoadGame reads exactly that many per model, so adding
      // an item changes the save layout.
      for (int i = 0; i < chipModels_.Length; i++) {
        chipModels_[i].itemUseNum_ = new sbyte[itemData_.Length];
      }
      stock_ = new int[itemData_.Length];
      haveChipModels_ = new int[chipModels_.Length];
      for (int i = 0; i < chipModels_.Length; i++) {
        if (chipModels_[i].state_ == ChipModel.STATE_FINDED) haveChipModels_[i] = 1;
      }
      humans_ = new Vector();
      // save_ is replaced here, so a new game forgets the previous game's saved values.
      save_ = new Property(SAVEI_END, SAVEL_END, SAVES_END, SAVEB_END);
      save_.bins[SAVEB_EVENTS] = new byte[eventScripts_.Length];
      save_.ints[SAVEI_FLAG] = FLAG_MERCHANT | FLAG_INVEST | FLAG_GUIDEBOOK;
      // 0 would name the first character row, so these two slots start at -1.
      save_.ints[SAVEI_RIDE_TALK_CHARA] = -1;
      save_.ints[SAVEI_TARGET_CUSTOMER] = -1;
      save_.lngs[SAVEL_MONEY] = 10000;
      save_.strs[SAVES_NAME] = "湯けむり荘";
      // The map is 8 wide and 6 high. The loop sets the bottom row (y = 5, x = 0 through 7) to
      // stone ground.
      map_ = new GameMap(8, 6);
      for (int x = 0; x < map_.width_; x++) {
        map_.GetChip(x, map_.height_ - 1).ground_ = CHIP_STONE;
      }
      // The four starter buildings go at (1,1), (2,1), (3,1) and (3,2). UpdateCombinations is
      // called once after all of them are placed, as LoadGame also does after it rebuilds the map.
      map_.Build(CHIP_ROOM, 1, 1).name_ = "本館";
      map_.Build(CHIP_ROAD, 2, 1);
      map_.Build(CHIP_BATH_MALE, 3, 1);
      map_.Build(CHIP_BATH_FEMALE, 3, 2);
      map_.UpdateCombinations();
    }

    string SavePath() {
      return Path.Combine(saveFolder_, "game.sav");
    }

    string SystemPath() {
      return Path.Combine(saveFolder_, "system.sav");
    }

    /// <summary>
    /// Deletes only the game save. The system file, with the high score, stays.
    /// </summary>
    public void DeleteSave() {
      Property.Delete(SavePath());
    }

    /// <summary>Writes the whole game state into save_ and save_ to its file.</summary>
    public void SaveGame() {
      // Bins are packed one at a time. SAVEB_EVENTS is not packed here because ExecEvent writes
      // its bytes straight into save_.bins. The write order inside each lambda is the read order
      // that LoadGame expects.
      saveLine_ = SAVEB_MODELS;
      save_.bins[SAVEB_MODELS] = Pack(w => {
        for (int i = 0; i < chipModels_.Length; i++) {
          ChipModel m = chipModels_[i];
          // Each model takes four ints, two length-prefixed arrays and one sbyte per item. For
          // example, 4 affinities, 5 efficacies and 6 items take 16 + 20 + 24 + 6 = 66 bytes.
          w.Write(m.state_); w.Write(m.bonusEarnings_); w.Write(m.bonusSatisfaction_); w.Write(haveChipModels_[i]);
          WriteInts(w, m.customerZoneAffinity_);
          WriteInts(w, m.efficacies_);
          foreach (sbyte n in m.itemUseNum_) w.Write(n);
        }
      });
      saveLine_ = SAVEB_ITEMS;
      save_.bins[SAVEB_ITEMS] = Pack(w => {
        for (int i = 0; i < itemData_.Length; i++) {
          w.Write(itemData_[i].state_); w.Write(itemData_[i].saleNum_); w.Write(itemData_[i].useNum_); w.Write(stock_[i]);
        }
      });
      saveLine_ = SAVEB_INVESTS;
      save_.bins[SAVEB_INVESTS] = Pack(w => {
        foreach (InvestData d in investData_) { w.Write(d.state_); w.Write(d.monthsLeft_); }
      });
      saveLine_ = SAVEB_GUIDEBOOKS;
      save_.bins[SAVEB_GUIDEBOOKS] = Pack(w => {
        foreach (GuideBookData d in guideBookData_) w.Write(d.acquiredTrophy_);
      });
      saveLine_ = SAVEB_COMBINATIONS;
      save_.bins[SAVEB_COMBINATIONS] = Pack(w => {
        foreach (CombinationData d in combinationData_) w.Write(d.state_);
      });
      saveLine_ = SAVEB_EFFICACIES;
      save_.bins[SAVEB_EFFICACIES] = Pack(w => {
        foreach (EfficacyData d in efficacyData_) w.Write(d.state_);
      });
      saveLine_ = SAVEB_CHARACTERS;
      save_.bins[SAVEB_CHARACTERS] = Pack(w => {
        foreach (Character d in characters_) { w.Write(d.state_); w.Write(d.popularity_); }
      });
      saveLine_ = SAVEB_MAP;
      save_.bins[SAVEB_MAP] = Pack(w => {
        // Every chip's ground is written with no count first. LoadGame must therefore build a map
        // of the same size before it reads them back.
        foreach (MapChip chip in map_.chips_) w.Write(chip.ground_);
        w.Write(map_.buildings_.Size());
        for (int i = 0; i < map_.buildings_.Size(); i++) {
          Building b = (Building) map_.buildings_.ElementAt(i);
          // BinaryWriter writes the name as a length-prefixed string, and LoadGame reads it back
          // with ReadString.
          w.Write(b.modelId_); w.Write(b.x_); w.Write(b.y_); w.Write(b.name_); w.Write(b.isNameChange_); w.Write(b.mood_);
          WriteInts(w, b.efficacies_);
          // All 12 monthly records follow each building. Each record is a row count, then its rows
          // as length-prefixed int arrays.
          foreach (Vector record in b.visitorRecord_) {
            w.Write(record.Size());
            for (int j = 0; j < record.Size(); j++) WriteInts(w, (int[]) record.ElementAt(j));
          }
        }
      });
      saveLine_ = SAVEB_HUMANS;
      save_.bins[SAVEB_HUMANS] = Pack(w => {
        w.Write(humans_.Size());
        for (int i = 0; i < humans_.Size(); i++) {
          Human h = (Human) humans_.ElementAt(i);
          // The group parent is stored as its index in humans_, and IndexOf gives -1 for a human
          // with no parent. The home is stored the same way, as an index into map_.buildings_.
          w.Write(h.type_); w.Write(h.characterIndex_); w.Write(humans_.IndexOf(h.groupParent_));
          w.Write(h.lodgingDaysMax_); w.Write(h.lodgingDays_); w.Write(map_.buildings_.IndexOf(h.home_));
        }
      });
      saveLine_ = SAVEB_END;
      // The file is written only after every bin has packed, so an exception while packing never
      // reaches Save.
      save_.Save(SavePath());
    }

    /// <summary>Reads the saved game back; false when there is none.</summary>
    public bool LoadGame() {
      // NewGame runs first, so a missing save leaves a fresh game, and any field that the bins do
      // not carry keeps its table default.
      NewGame();
      if (!save_.Load(SavePath())) return false;
      Unpack(SAVEB_MODELS, r => {
        for (int i = 0; i < chipModels_.Length; i++) {
          ChipModel m = chipModels_[i];
          m.state_ = r.ReadInt32(); m.bonusEarnings_ = r.ReadInt32(); m.bonusSatisfaction_ = r.ReadInt32(); haveChipModels_[i] = r.ReadInt32();
          m.customerZoneAffinity_ = ReadInts(r);
          m.efficacies_ = ReadInts(r);
          // The count read here comes from the current item table. A save made with a different
          // number of items misaligns every read after this one.
          for (int j = 0; j < m.itemUseNum_.Length; j++) m.itemUseNum_[j] = r.ReadSByte();
        }
      });
      Unpack(SAVEB_ITEMS, r => {
        for (int i = 0; i < itemData_.Length; i++) {
          itemData_[i].state_ = r.ReadInt32(); itemData_[i].saleNum_ = r.ReadInt32(); itemData_[i].useNum_ = r.ReadInt32(); stock_[i] = r.ReadInt32();
        }
      });
      Unpack(SAVEB_INVESTS, r => {
        foreach (InvestData d in investData_) { d.state_ = r.ReadInt32(); d.monthsLeft_ = r.ReadInt32(); }
      });
      Unpack(SAVEB_GUIDEBOOKS, r => {
        foreach (GuideBookData d in guideBookData_) d.acquiredTrophy_ = r.ReadBoolean();
      });
      Unpack(SAVEB_COMBINATIONS, r => {
        foreach (CombinationData d in combinationData_) d.state_ = r.ReadInt32();
      });
      Unpack(SAVEB_EFFICACIES, r => {
        foreach (EfficacyData d in efficacyData_) d.state_ = r.ReadInt32();
      });
      Unpack(SAVEB_CHARACTERS, r => {
        foreach (Character d in characters_) { d.state_ = r.ReadInt32(); d.popularity_ = r.ReadInt32(); }
      });
      // A new empty map of the same size drops the four starter buildings that NewGame placed.
      // Without this, the saved buildings would be added on top of them.
      map_ = new GameMap(map_.width_, map_.height_);
      Unpack(SAVEB_MAP, r => {
        foreach (MapChip chip in map_.chips_) chip.ground_ = r.ReadInt32();
        int count = r.ReadInt32();
        for (int i = 0; i < count; i++) {
          // C# evaluates arguments left to right, so this reads the model id, then x, then y, in
          // the order they were written.
          Building b = map_.Build(r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
          b.name_ = r.ReadString(); b.isNameChange_ = r.ReadBoolean(); b.mood_ = r.ReadInt32();
          b.efficacies_ = ReadInts(r);
          foreach (Vector record in b.visitorRecord_) {
            int rows = r.ReadInt32();
            for (int j = 0; j < rows; j++) record.AddElement(ReadInts(r));
          }
        }
      });
      // This runs after the buildings are rebuilt and before the humans, matching the order
      // NewGame follows.
      map_.UpdateCombinations();
      Unpack(SAVEB_HUMANS, r => {
        int count = r.ReadInt32();
        for (int i = 0; i < count; i++) {
          // The human is built with placeholder values, then filled in from the fields that
          // follow.
          Human h = new Human(r.ReadInt32(), r.ReadInt32(), null, 0, null);
          int parent = r.ReadInt32();
          // The parent index must point to an earlier human. LodgeGroup always adds a leader
          // before its members, and humans are saved in list order, so the leader is already in
          // humans_ here.
          if (parent >= 0) h.groupParent_ = (Human) humans_.ElementAt(parent);
          h.lodgingDaysMax_ = r.ReadInt32(); h.lodgingDays_ = r.ReadInt32();
          int home = r.ReadInt32();
          // The buildings were rebuilt in saved order, so the saved index finds the same building
          // again.
          if (home >= 0) h.home_ = (Building) map_.buildings_.ElementAt(home);
          humans_.AddElement(h);
        }
      });
      return true;
    }

    /// <summary>
    /// Disposing the writer also closes the MemoryStream, but ToArray still works on a closed
    /// MemoryStream, so the bytes are taken after the using block.
    /// </summary>
    static byte[] Pack(Action<BinaryWriter> write) {
      MemoryStream stream = new MemoryStream();
      using (BinaryWriter w = new BinaryWriter(stream)) write(w);
      return stream.ToArray();
    }

    /// <summary>
    /// If the bin holds fewer bytes than the lambda reads, BinaryReader throws
    /// EndOfStreamException.
    /// </summary>
    void Unpack(int bin, Action<BinaryReader> read) {
      using (BinaryReader r = new BinaryReader(new MemoryStream(save_.bins[bin]))) read(r);
    }

    /// <summary>
    /// The length comes first, then the values. For example, {20, 30, 40, 10} takes 4 + 16 = 20
    /// bytes.
    /// </summary>
    static void WriteInts(BinaryWriter w, int[] values) {
      w.Write(values.Length);
      foreach (int v in values) w.Write(v);
    }

    /// <summary>
    /// The count is read first and that many ints are allocated, so an empty array round-trips as a
    /// single 0.
    /// </summary>
    static int[] ReadInts(BinaryReader r) {
      int[] values = new int[r.ReadInt32()];
      for (int i = 0; i < values.Length; i++) values[i] = r.ReadInt32();
      return values;
    }

    /// <summary>
    /// The save has 13 ints, 1 long, 1 string and 3 bins. The two efficacy bins get one byte per
    /// efficacy row. Config slots 9 and 10 start at 3, and slot 12 starts at -1.
    /// </summary>
    Property NewSystemSave() {
      Property p = new Property(SYSSAVEI_END, 1, 1, 3);
      p.bins[SYSSAVEB_EFFICACIES_MALE] = new byte[efficacyData_.Length];
      p.bins[SYSSAVEB_EFFICACIES_FEMALE] = new byte[efficacyData_.Length];
      p.ints[SYSSAVEI_CONFIG + 2] = 3;
      p.ints[SYSSAVEI_CONFIG + 3] = 3;
      p.ints[SYSSAVEI_CONFIG + 5] = -1;
      return p;
    }

    /// <summary>
    /// Unlike in LoadGame, the result of Load is not checked here.
    /// </summary>
    public void LoadSystem() {
      sysSave_.Load(SystemPath());
    }

    public void SaveSystem() {
      sysSave_.Save(SystemPath());
    }

    /// <summary>
    /// The high score lives in the system save, so it outlives DeleteSave and NewGame.
    /// </summary>
    public long GetHighScore() {
      return sysSave_.lngs[SYSSAVEL_HIGHSCORE];
    }

    public void SetHighScore(long score) {
      sysSave_.lngs[SYSSAVEL_HIGHSCORE] = score;
    }

    /// <summary>The inn's popularity: the mean popularity of the customer types found.</summary>
    public int GetHotelPopularity() {
      // Only found normal customers count, and the mean is integer. For example, 30 and 45 give 75
      // / 2 = 37. With none found, the result is 0 instead of a division by zero.
      int total = 0;
      int count = 0;
      foreach (Character chara in characters_) {
        if (!chara.CheckNormalCustomer() || chara.state_ != Character.STATE_FINDED) continue;
        total += chara.popularity_;
        count++;
      }
      return count == 0 ? 0 : total / count;
    }

    /// <summary>
    /// A group of that customer lodges in a room for a few months; each stay makes the type more
    /// popular.
    /// </summary>
    public void LodgeGroup(Character chara) {
      // Rooms are picked in turn by human count. For example, 5 humans and 2 rooms give 5 % 2 = 1,
      // the second room. With no rooms, the method returns before anything is counted.
      Vector rooms = map_.modelTable_[CHIP_ROOM];
      if (rooms.Size() == 0) return;
      Building home = (Building) rooms.ElementAt(humans_.Size() % rooms.Size());
      Human leader = null;
      // The first human is made with a null leader and becomes the leader, and the rest get it as
      // their group parent. A groupNum_ of 0 adds no one, but the popularity still rises.
      for (int i = 0; i < chara.groupNum_; i++) {
        Human human = new Human(Human.TYPE_CUSTOMER, chara.id_, leader, 2, home);
        if (leader == null) leader = human;
        humans_.AddElement(human);
      }
      save_.ints[SAVEI_TOTAL_LODGING_CUSTOMERS] += chara.groupNum_;
      // Popularity rises by 5 and is capped at 100. For example, 98 becomes 100.
      chara.popularity_ = Clamp(chara.popularity_ + 5, 0, 100);
    }

    //--------------- events

    public bool CheckAlreadyEvent(int id) {
      // id must be below eventScripts_.Length, the size NewGame gave this bin.
      return save_.bins[SAVEB_EVENTS][id] != 0;
    }

    /// <summary>Marks the event done and runs its script.</summary>
    public SubForm ExecEvent(int id, string arg, SubForm parent) {
      // The event is marked done before its script runs, so CheckAlreadyEvent is already true
      // while the event is showing.
      save_.bins[SAVEB_EVENTS][id] = 1;
      return ExecuteScript(eventScripts_[id], true, arg, parent, 0);
    }

    /// <summary>
    /// A script that is a number opens that talk; any other is an event of "id&amp;text" steps.
    /// The form waits wait frames before it takes input, and parent, when given, gets it as its
    /// dialog_.
    /// </summary>
    public SubForm ExecuteScript(string script, bool push, string arg, SubForm parent, int wait) {
      int talk;
      // "4" parses as talk 4, while "4&<0>..." fails to parse and becomes an event. TryParse also
      // accepts a sign and surrounding whitespace.
      SubForm form = int.TryParse(script, out talk) ? SubForm.MakeTalkForm(talk, arg) : SubForm.MakeEvent(script, arg);
      form.wait_ = wait;
      // parent.dialog_ is set even when push is false, so the caller can show the form itself.
      if (parent != null) parent.dialog_ = form;
      if (push) FormManager.GetInstance().Push(form);
      return form;
    }

    public void PlayJingle(int id) {
      Main.jingle_ = id;
      SoundPlayer.GetInstance().PlayJingle(id);
    }

    /// <summary>The notes {title, text} of a screen type, or null.</summary>
    public static string[] GetNotesData(int type) {
      // notes_ has 30 entries, types 0 through 29. A type of 30 or more gives null, the same as a
      // null row.
      return type < notes_.Length ? notes_[type] : null;
    }

    //--------------- forms

    /// <summary>The soft key under that label was pressed this frame.</summary>
    public bool IsPushSoftLabel(int soft) {
      // The label is matched against both sides: the left label with KEY_SOFT1 and the right label
      // with KEY_SOFT2. A label shown on neither side gives false.
      Canvas canvas = Canvas.GetInstance();
      string label = softLabels_[soft];
      if (label.Length == 0) return false;
      if (label == canvas.GetSoftLabelL() && canvas.CheckKeyPulse(LibGLGraphics.KEY_SOFT1)) return true;
      return label == canvas.GetSoftLabelR() && canvas.CheckKeyPulse(LibGLGraphics.KEY_SOFT2);
    }

    /// <summary>
    /// Also true when the given key pulses, so a screen accepts either the soft key or a direct
    /// key.
    /// </summary>
    public bool IsPushSoftLabel(int soft, int key) {
      return IsPushSoftLabel(soft) || Canvas.GetInstance().CheckKeyPulse(key);
    }

    /// <summary>Takes every menu off the stack, leaving the screens they opened.</summary>
    public bool RemoveAllMenuForms() {
      FormManager formMan = FormManager.GetInstance();
      // The loop runs backwards so that removing an entry does not shift the entries still to be
      // visited. Forms that are not SubForms, and SubForms that are not menus, stay. The method
      // always returns true.
      for (int i = formMan.forms_.Count - 1; i >= 0; i--) {
        SubForm sub = formMan.forms_[i] as SubForm;
        if (sub != null && sub.IsMenu()) formMan.Remove(sub);
      }
      return true;
    }

    //--------------- helpers

    /// <summary>value within min..max; when max is below min, min wins.</summary>
    public static int Clamp(int value, int min, int max) {
      // For example, Clamp(150, 0, 100) gives 100, and Clamp(5, 10, 3) gives Min(5, 3) = 3, then
      // Max(10, 3) = 10.
      return System.Math.Max(min, System.Math.Min(value, max));
    }

    public static long Clamp(long value, long min, long max) {
      return System.Math.Max(min, System.Math.Min(value, max));
    }

    public static int ClampMax(int value, int max) {
      return System.Math.Min(value, max);
    }

    public static long ClampMax(long value, long max) {
      return System.Math.Min(value, max);
    }

    public static int ClampMin(int value, int min) {
      return System.Math.Max(value, min);
    }

    /// <summary>
    /// With the invariant culture, 1234567 becomes "1,234,567" on any machine. The 0 in "#,0" makes
    /// zero print as "0", not as an empty string.
    /// </summary>
    public static string CommaSeparate(long value) {
      return value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int SearchInteger(int[] values, int value) {
      // Returns the first match's index, or -1 when the value is absent.
      return Array.IndexOf(values, value);
    }

    public int[] IntegerVectorToIntAry(Vector v) {
      int[] r = new int[v.Size()];
      // Every element must be a JInteger, or the cast throws.
      for (int i = 0; i < r.Length; i++) r[i] = ((JInteger) v.ElementAt(i)).IntValue();
      return r;
    }
  }
}
