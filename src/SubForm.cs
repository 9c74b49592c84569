/*
 * Defines the shared state, constant tables and factory methods of a general-purpose popup form,
 * where type_ (one of the TYPE_ codes) selects which kind of talk, dialog, menu, event, news or
 * info screen an instance represents. The static Make methods create an instance, set type_ and
 * fill only the fields that kind uses, such as split button labels, talk pages with a TextLayout,
 * parsed event directives or a paged news text. Text inputs are tab-separated, and most pass
 * through StringUtil.Replace with an argument before they are split. Every constructor passes
 * AppData.FORMID_SUB to MyFormBase and sets untilActiveHide_ to true.
 */
using System;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using java.util;
using game;
using data;
using main;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using GameObject = UnityEngine.GameObject;

namespace form
{
  public partial class SubForm : MyFormBase
  {
    /// <summary>
    /// Rows are labelled 00 to 44, the same range as the TYPE_ codes TYPE_TALK through TYPE_NOTES.
    /// Each row holds two AppData soft-key values followed by a third number. That number is 13 in
    /// most rows and 0, 3 or 12 in the rest. Row 43 is the only row with SOFT_MODORU in both
    /// soft-key slots.
    /// </summary>
    static int[][] configData_ =
    {
      /* 00 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 01 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 02 */ new int[]{ AppData.SOFT_SAVE, AppData.SOFT_MODORU,  3 },
      /* 03 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU,  3 },
      /* 04 */ new int[]{ AppData.SOFT_SITE, AppData.SOFT_MODORU,  3 },
      /* 05 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 06 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 12 },
      /* 07 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 08 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 09 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 10 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 11 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU,  0 },
      /* 12 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE,  0 },
      /* 13 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 14 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU,  0 },
      /* 15 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU,  0 },
      /* 16 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 17 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 18 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 19 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 20 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 21 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 22 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 23 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 24 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 25 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 26 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 27 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 28 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 29 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 30 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 31 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 32 */ new int[]{ AppData.SOFT_HINT, AppData.SOFT_MODORU, 13 },
      /* 33 */ new int[]{ AppData.SOFT_HINT, AppData.SOFT_NONE, 13 },
      /* 34 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 35 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 36 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 37 */ new int[]{ AppData.SOFT_SORT, AppData.SOFT_MODORU, 13 },
      /* 38 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 39 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 40 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 41 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_NONE, 13 },
      /* 42 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
      /* 43 */ new int[]{ AppData.SOFT_MODORU, AppData.SOFT_MODORU, 0 },
      /* 44 */ new int[]{ AppData.SOFT_NONE, AppData.SOFT_MODORU, 13 },
    };

    //---------------

    static int MENU_SYSTEM   = 0;
    /// <summary>
    /// Together with MENU_SYSTEM above, these codes run from 0 to 26 and index MENU_STR, whose
    /// entries carry the same numbers.
    /// </summary>
    static int MENU_SAVE   = 1;
    static int MENU_CONFIG   = 2;
    static int MENU_TUTORIAL = 3;
    static int MENU_RANKING  = 4;
    static int MENU_EXIT     = 5;
    static int MENU_CONTINUE = 6;
    static int MENU_NEWGAME  = 7;
    static int MENU_DELETE  = 8;
    static int MENU_BUILD = 9;
    static int MENU_INFO = 10;
    static int MENU_HOTEL_INFO = 11;
    static int MENU_REPORT = 12;
    static int MENU_CUSTOMER = 13;
    static int MENU_PURCHASE = 14;
    static int MENU_INVEST = 15;
    static int MENU_ITEM = 16;
    static int MENU_TITLE = 17;
    static int MENU_GUIDEBOOK = 18;
    static int MENU_FACILITY_LIST = 19;
    static int MENU_CUSTOMER_LIST = 20;
    static int MENU_DICTIONARY = 21;
    static int MENU_SORT_POPULARITY = 22;
    static int MENU_SORT_MOOD = 23;
    static int MENU_SORT_CHARGE = 24;
    static int MENU_SORT_VISITOR = 25;
    static int MENU_SORT_PROFIT = 26;

    /// <summary>
    /// One label per MENU_ code, in the same order, so a new code needs its label appended at the
    /// matching position.
    /// </summary>
    static string[] MENU_STR = {
        /* 00 */ "ｼｽﾃﾑ",
        /* 01 */ "セーブ",
        /* 02 */ "設定変更",
        /* 03 */ "遊び方",
        /* 04 */ "ハイスコア",
        /* 05 */ "ｹﾞｰﾑ終了",
        /* 06 */ "続きから",
        /* 07 */ "最初から",
        /* 08 */ "削除する",
        /* 09 */ "建築",
        /* 10 */ "情報",
        /* 11 */ "旅館情報",
        /* 12 */ "収支報告",
        /* 13 */ "客層",
        /* 14 */ "購入",
        /* 15 */ "投資",
        /* 16 */ "ｱｲﾃﾑ",
        /* 17 */ "ﾀｲﾄﾙへ",
        /* 18 */ "ｶﾞｲﾄﾞﾌﾞｯｸ",
        /* 19 */ "施設一覧",
        /* 20 */ "宿泊一覧",
        /* 21 */ "相性辞典",
        /* 22 */ "人気",
        /* 23 */ "景色",
        /* 24 */ "料金",
        /* 25 */ "利用",
        /* 26 */ "利益"
    };

    //---------------

    static int MENUSTATE_DISABLE = 0;
    /// <summary>
    /// Pairs with MENUSTATE_DISABLE above as the two values 0 and 1.
    /// </summary>
    static int MENUSTATE_ENABLE  = 1;

    //---------------

    public int dialogId_ = -1;

    // Dialog
    public static string BUTTONSTR_HAI_IIE = "はい\tいいえ";

    /// <summary>
    /// Kind of form, one of the TYPE_ codes. The parameterless constructor leaves it at 0, which is
    /// TYPE_TALK, until a factory overwrites it.
    /// </summary>
    public int type_;

    static int MENUHEIGHT_L = 26;
    static int MENUHEIGHT_M = 24;

    /// <summary>
    /// Starts at the larger height, 26; MENUHEIGHT_M is the alternative of 24.
    /// </summary>
    int menuHeight_ = MENUHEIGHT_L;
    int scrollMaximum_;
    int scrollValue_;

    //---------------

    public long touchInvalidTime_;

    //---------------

    public bool untilActiveHide_;

    // Menu
    int select_;
    int[] selectPosition_;
    int x_;
    int y_;
    int loopCounter_;

    int frame_;
    int frame2_;

    // Submenu
    string name_;
    TextLayout textLay_;
    int[][] menus_;
    /// <summary>
    /// Dialog button labels, filled by InitDialog from a tab-separated string.
    /// </summary>
    string[] selectButtons_;

    public int value1_;
    public int value2_;
    public int value3_;
    public string error_;

    //---------------

    // Talk
    string text_;
    /// <summary>
    /// Talk pages, one per tab-separated field after the header fields. textIdx_ marks the page
    /// currently loaded into textLay_.
    /// </summary>
    string[] textAry_;
    int textIdx_;
    /// <summary>
    /// Number of news pages, computed in MakeNews from the laid-out text height.
    /// </summary>
    int pagesNum_;
    public int page_;

    /// <summary>
    /// Index into AppData.characters_ for the speaking character, resolved in MakeTalkForm.
    /// </summary>
    public int humanCharaIndex_;
    /// <summary>
    /// Argument kept from the factory call; it is null when the caller passed none.
    /// </summary>
    string talkArg_;

    /// <summary>
    /// Type codes run 0 to 44 without gaps. Each value is also the row label of configData_.
    /// </summary>
    public static int TYPE_TALK = 0;
    public static int TYPE_DIALOG = 1;
    public static int TYPE_MAIN_MENU = 2;
    public static int TYPE_INFO_MENU = 3;
    public static int TYPE_SYSTEM_MENU = 4;
    public static int TYPE_EVENT = 5;
    public static int TYPE_CONFIG = 6;
    public static int TYPE_MANUAL = 7;
    public static int TYPE_SAVE = 8;
    public static int TYPE_NEWS = 9;
    public static int TYPE_WAIT = 10;
    public static int TYPE_CLEARPOINT = 11;
    public static int TYPE_ENDING = 12;
    public static int TYPE_NO_MYMENU = 13;
    public static int TYPE_SAVE_MENU = 14;
    public static int TYPE_BUILD = 15;
    public static int TYPE_BUILD_INFO = 16;
    public static int TYPE_NEW_BUILD = 17;
    public static int TYPE_HOTEL_INFO = 18;
    public static int TYPE_REPORT = 19;
    public static int TYPE_CUSTOMER_LIST = 20;
    public static int TYPE_CUSTOMER = 21;
    public static int TYPE_PURCHASE = 22;
    public static int TYPE_CUSTOMER_TARGET = 23;
    public static int TYPE_GUIDE_BOOK = 24;
    public static int TYPE_USE_FACILITY = 25;
    public static int TYPE_COME_INVITE_CUSTOMER = 26;
    public static int TYPE_ITEM = 27;
    public static int TYPE_USE_ITEM = 28;
    public static int TYPE_INVEST_LIST = 29;
    public static int TYPE_INVEST_INFO = 30;
    public static int TYPE_UPKEEP = 31;
    public static int TYPE_GUIDEBOOK_LIST = 32;
    public static int TYPE_GUIDEBOOK_ENTRY = 33;
    public static int TYPE_PRIZE = 34;
    public static int TYPE_NEW_CUSTOMER = 35;
    public static int TYPE_FACILITY_GROUP_LIST = 36;
    public static int TYPE_FACILITY_LIST = 37;
    public static int TYPE_LODGING_GROUP_LIST = 38;
    public static int TYPE_LODGING_LIST = 39;
    public static int TYPE_MOOD_TOP10 = 40;
    public static int TYPE_NEW_EFFICACY = 41;
    public static int TYPE_DICTIONARY = 42;
    public static int TYPE_SORT_MENU = 43;
    public static int TYPE_NOTES = 44;

    static int DICTIONARY_SPEED = 30;

    static int SHOW_UPKEEP_H = 7;
    static int SHOW_TRADE_H = 5;
    static int SHOW_INVEST_H = 6;
    static int SHOW_BUILD_RECORD_H = 6;
    static int SHOW_CUSTOMER_TARGET_H = 5;
    static int SHOW_BUILD_ITEM_H = 7;
    static int SHOW_ITEM_H = 5;
    static int SHOW_ACTREC_H = 7;
    static int SHOW_FACILITY_H = 7;
    static int SHOW_LODGING_H = 7;
    static int SHOW_MOOD10_H = 7;
    static int SHOW_COMBINATION_H = 7;
    static int SHOW_LOG_H = 7;

    //---------------

    public int humanIndex_;
    public Human human_;
    public MapChip mapchip_;
    public ItemData item_;
    public Character chara_;
    public ChipModel chipModel_;
    public InvestData invest_;
    public GuideBookData guideBook_;
    public EfficacyData efficacy_;

    // BUILDING
    bool     guideBookExplain_;
    int      guideBookExplainFrame_;

    public int     buildFrame_;
    public int     workerFrame_;
    public int[]   list1_;
    public int[]   list2_;
    public int[]   list3_;
    public int[][] qlist1_;
    public Vector  ary1_;
    public Vector  ary2_;
    public bool[]  selectList_;

    // EVENT
    public DelayEvent delayEvent_;

    /// <summary>
    /// Event codes 0 to 6, with EVENT_END as the last value.
    /// </summary>
    public static int EVENT_HAPPY = 0;
    public static int EVENT_UNHAPPY = 1;
    public static int EVENT_SPECIAL = 2;
    public static int EVENT_REPORT_START = 3;
    public static int EVENT_REPORT_RESULT = 4;
    public static int EVENT_PRIZE = 5;
    public static int EVENT_END = 6;

    /// <summary>
    /// Parallel to eventTexts_: entry i of each comes from the i-th tab-separated directive given
    /// to MakeEvent.
    /// </summary>
    private int[]    eventIds_;
    /// <summary>
    /// MakeEvent allocates four zeroed slots here.
    /// </summary>
    private int[]    eventAnim_;
    private string[] eventTexts_;
    private int jingle_;
    private ResourceManager[] resEvents_;

    /// <summary>
    /// Slot numbers count from their own start within each resource group. The same number, such as
    /// 1, therefore names different slots in the happy, special, result and prize groups.
    /// </summary>
    static int RESHAPPY_SEB_BG          = 0;
    static int RESHAPPY_SEB_CHARA       = 1;
    static int RESSPECIAL_SEB_BOX       = 1;
    static int RESSPECIAL_SEB_MINIHAPPY = 2;
    static int RESRESULT_SEB_TV         = 1;
    static int RESPRIZE_SEB_BG          = 0;
    static int RESPRIZE_SEB_CONFETTI    = 1;
    static int RESPRIZE_SEB_TROPHY_PLINTH = 2;
    static int RESPRIZE_SEB_HOLE        = 3;
    static int RESPRIZE_SEB_PLAYER_STAND = 4;
    static int RESPRIZE_SEB_PLAYER_JUMP = 5;
    static int RESPRIZE_SEB_CHARA       = 6;

    /// <summary>
    /// Prize character codes 0 to 13.
    /// </summary>
    static int PRIZECHARA_MASTER = 0;
    static int PRIZECHARA_MASTER_PAPER = 1;
    static int PRIZECHARA_DESK_DARK = 2;
    static int PRIZECHARA_DESK = 3;
    static int PRIZECHARA_DESK_GLASSES = 4;
    static int PRIZECHARA_MINAKO_DARK = 5;
    static int PRIZECHARA_MINAKO_HAPPY1 = 6;
    static int PRIZECHARA_MINAKO_HAPPY2 = 7;
    static int PRIZECHARA_NAKAI_DARK = 8;
    static int PRIZECHARA_NAKAI_HAPPY1 = 9;
    static int PRIZECHARA_NAKAI_HAPPY2 = 10;
    static int PRIZECHARA_WRITER_DARK = 11;
    static int PRIZECHARA_WRITER_HAPPY1 = 12;
    static int PRIZECHARA_WRITER_HAPPY2 = 13;

    static int PRIZESTATE_TROPHY = 0;
    static int PRIZESTATE_GET = 1;

    int    prizeState_;
    int    prizeFrame_;

    // ENDINGTEST
    int    saveState_;
    string[] edItems_;
    long[] edPoints_;
    long[] edEffectPoints_;

    // News
    static int NEWS_LINES = 6;

    /// <summary>
    /// Creates a TYPE_DIALOG form. InitDialog then turns buttons into selectButtons_ and resets
    /// select_ to 0.
    /// </summary>
    public static SubForm MakeDialog(string text, string buttons) {
        SubForm r = new SubForm();
        r.type_ = TYPE_DIALOG;
        r.InitDialog(text, buttons);

        return r;
    }

    /// <summary>
    /// An empty buttons string makes InitDialog fall back to its single default label.
    /// </summary>
    public static SubForm MakeDialog(string text) {
        return MakeDialog(text, string.Empty);
    }

    public static SubForm MakeDialog(string text, string buttons, int defaultSelect) {
        SubForm r = MakeDialog(text, buttons);
        // Assigned after MakeDialog returns, because InitDialog resets select_ to 0 and would
        // overwrite an earlier value.
        r.select_ = defaultSelect;

        return r;
    }

    /// <summary>
    /// Builds a two-button dialog with the same tab-separated label pair as BUTTONSTR_HAI_IIE, then
    /// retags it as TYPE_NO_MYMENU. The dialog fields that InitDialog set stay unchanged.
    /// </summary>
    public static SubForm MakeNoMymenu(string text) {
        SubForm r;

        r = MakeDialog(text, "はい\tいいえ");
        r.type_ = TYPE_NO_MYMENU;

        return r;
    }

    /// <summary>
    /// The object initializer runs after the SubForm(int) constructor. wait_ is therefore set on a
    /// form whose type_ is already TYPE_WAIT and whose select_ is already 0.
    /// </summary>
    public static SubForm MakeWait(int wait) {
        return new SubForm(TYPE_WAIT) { wait_ = wait };
    }

    /// <summary>
    /// Looks up the raw talk record in AppData.talks_ and parses it with the string overload.
    /// </summary>
    public static SubForm MakeTalkForm(int msgId, string arg) {
        return MakeTalkForm(AppData.talks_[msgId], arg);
    }

    /// <summary>
    /// Parses a tab-separated talk record: field 0 is a character index, field 1 goes to
    /// nextIndex_, and every later field is one page. For example, "2\t5\tHi\tBye" gives character
    /// 2, nextIndex_ 5 and pages {"Hi", "Bye"}. The record needs at least three fields, because the
    /// first page is loaded into the layout before the method returns.
    /// </summary>
    public static SubForm MakeTalkForm(string text, string arg) {
        AppData appData = AppData.GetInstance();
        // A null arg skips replacement and leaves the text as given.
        if (arg != null) text = StringUtil.Replace(text, arg);
        string[] tokens = StringUtil.Split(text, "\t");

        int chara = JInteger.ParseInt(tokens[0]);
        // A character field of -1 falls back to the character stored in save slot
        // SAVEI_RIDE_TALK_CHARA. If that is also -1, character 0 is used.
        if (chara == -1) chara = appData.save_.ints[AppData.SAVEI_RIDE_TALK_CHARA];
        if (chara == -1) chara = 0;

        Character characterData = appData.characters_[chara];

        SubForm form = new SubForm();
        form.talkArg_ = arg;
        form.type_ = TYPE_TALK;
        form.x_ = 0;
        form.y_ = 0;
        form.select_ = 0;

        form.humanCharaIndex_ = chara;
        form.nextIndex_ = JInteger.ParseInt(tokens[1]);
        form.textAry_ = new string[tokens.Length - 2];
        // Copies fields 2 onward, so a four-field record yields two pages.
        JSystem.Arraycopy(tokens, 2, form.textAry_, 0, tokens.Length - 2);
        form.textIdx_ = 0;

        form.textLay_ = new TextLayout();
        form.textLay_.SetSize(172, 60);
        form.textLay_.SetSpeed(3000);
        form.textLay_.SetColor(Graphics.GetColorOfRGB(0x25, 0x23, 0x36));
        form.textLay_.SetLineSpace(4);
        // Only the first page goes into the layout here; textIdx_ 0 points at it.
        form.textLay_.SetText(form.textAry_[form.textIdx_]);
        form.textLay_.SetTextCheckSize(-1);

        return form;
    }

    /// <summary>
    /// Holds field 1 of a talk record, or -1 when the three-argument overload supplies the
    /// character directly.
    /// </summary>
    int nextIndex_;

    /// <summary>
    /// Variant for callers that already know the character: every tab-separated field of text is a
    /// page, and nextIndex_ is -1. The layout settings match the record-parsing overload.
    /// </summary>
    public static SubForm MakeTalkForm(int characterIndex, string text, string arg) {
        if (arg != null) text = StringUtil.Replace(text, arg);

        SubForm form = new SubForm();
        form.talkArg_ = arg;
        form.type_ = TYPE_TALK;
        form.x_ = 0;
        form.y_ = 0;
        form.select_ = 0;

        form.humanCharaIndex_ = characterIndex;
        form.nextIndex_ = -1;
        form.textAry_ = StringUtil.Split(text, "\t");
        form.textIdx_ = 0;

        form.textLay_ = new TextLayout();
        form.textLay_.SetSize(172, 60);
        form.textLay_.SetSpeed(3000);
        form.textLay_.SetColor(Graphics.GetColorOfRGB(0x25, 0x23, 0x36));
        form.textLay_.SetLineSpace(4);
        form.textLay_.SetText(form.textAry_[form.textIdx_]);
        form.textLay_.SetTextCheckSize(-1);

        return form;
    }

    /// <summary>
    /// Parses tab-separated directives of the form id&amp;text. For example, "3&amp;A\t4&amp;B"
    /// gives eventIds_ {3, 4} and eventTexts_ {"A", "B"}. Each directive needs an ampersand, since
    /// directive[1] is read for every token.
    /// </summary>
    public static SubForm MakeEvent(string evt, string arg) {
        evt = StringUtil.Replace(evt, arg);
        string[] tokens = StringUtil.Split(evt, "\t");

        SubForm form = new SubForm();
        form.eventIds_ = new int[tokens.Length];
        form.eventTexts_ = new string[tokens.Length];
        for (int i = 0; i < tokens.Length; i++) {
            string[] directive = StringUtil.Split(tokens[i], "&", false, false, false);
            form.eventIds_[i] = JInteger.ParseInt(directive[0]);
            form.eventTexts_[i] = directive[1];
        }
        form.type_ = TYPE_EVENT;
        form.x_ = 0;
        form.y_ = 0;
        form.select_ = 0;
        form.eventAnim_ = new int[4];

        return form;
    }

    /// <summary>
    /// Builds a paged news form from AppData.newsTexts_[id] after placeholder replacement. Unlike
    /// the talk form, it sets no layout speed.
    /// </summary>
    public static SubForm MakeNews(int id, string arg) {
        AppData appData = AppData.GetInstance();

        string text = StringUtil.Replace(appData.newsTexts_[id], arg);

        SubForm form = new SubForm();
        form.type_ = TYPE_NEWS;
        form.x_ = 0;
        form.y_ = 0;
        form.select_ = 0;

        form.text_ = text;

        form.textLay_ = new TextLayout(false, true);
        form.textLay_.SetSize(146, 106);
        form.textLay_.SetColor(Graphics.GetColorOfRGB(0x25, 0x23, 0x36));
        form.textLay_.SetLineSpace(6);
        form.textLay_.SetText(text);
        // Flush is called before GetHeight, which the page count below depends on.
        form.textLay_.Flush();
        form.page_ = 0;
        // Turns the layout height into a line count at 18 pixels per line, then rounds up to whole
        // pages of NEWS_LINES (6). For a height of 174: (174 + 6) / 18 = 10 lines, and (10 + 5) /
        // 6 = 2 pages. A height of 102 gives 6 lines and 1 page.
        form.pagesNum_ = ((form.textLay_.GetHeight() + 6) / 18 + (NEWS_LINES - 1)) / NEWS_LINES;

        return form;
    }

    /// <summary>
    /// Shows the numeric type code, for example SubForm:1 for a dialog.
    /// </summary>
    public override string ToString() {
        return "SubForm:" + type_;
    }

    /// <summary>
    /// Leaves type_ and select_ at 0; the factories set type_ afterwards.
    /// </summary>
    public SubForm() : base(AppData.FORMID_SUB) {
        this.untilActiveHide_ = true;
    }

    public SubForm(int type) : base(AppData.FORMID_SUB) {
        this.type_ = type;
        this.select_ = 0;
        this.untilActiveHide_ = true;
    }

    /// <summary>
    /// Same as SubForm(int), but also sets the x_ and y_ position.
    /// </summary>
    public SubForm(int type, int x, int y) : base(AppData.FORMID_SUB) {
        this.type_ = type;
        this.x_ = x;
        this.y_ = y;
        this.select_ = 0;
        this.untilActiveHide_ = true;
    }

    //----------------

    public int[] buildInfoPages_;
    int buildCategory_;
    int[][][] buildList_;

    // BUILDUP
    public int arg1_;
    public int arg2_;

    public int wait_;

    /// <summary>
    /// Build categories 0 to 2. BCATEGORY_END, 3, equals their count.
    /// </summary>
    static int BCATEGORY_ENVIRONMENT = 0;
    static int BCATEGORY_WORKSHOP = 1;
    static int BCATEGORY_SIGHTSEEING = 2;
    static int BCATEGORY_END = 3;

    /// <summary>
    /// Info page codes 0 to 5. BUILDINFOPAGE_END, 6, equals their count.
    /// </summary>
    public static int BUILDINFOPAGE_DEFAULT = 0;
    public static int BUILDINFOPAGE_EFFICACY = 1;
    public static int BUILDINFOPAGE_AFFINITY = 2;
    public static int BUILDINFOPAGE_RECORD = 3;
    public static int BUILDINFOPAGE_ITEM = 4;
    public static int BUILDINFOPAGE_MOOD = 5;
    public static int BUILDINFOPAGE_END = 6;

    public static int BUILDUPMODE_SELECT = 0;
    public static int BUILDUPMODE_POWERUP = 1;

    //---------------

    bool inputMode_;
    int inputFig_;

    public int buildupMode_;
    public int buildupValue_;

    //---------------

    // HOTELINFO

    public static int HOTELINFOPAGE_MAIN = 0;
    public static int HOTELINFOPAGE_REPORT = 1;
    public static int HOTELINFOPAGE_LOG = 2;
    /// <summary>
    /// Equals the count of hotel info pages, 0 to 2.
    /// </summary>
    public static int HOTELINFOPAGE_END = 3;

    //---------------

    internal static int CONFIG_QUALITY = 0;
    /// <summary>
    /// With CONFIG_QUALITY above, these option indexes 0 to 5 select entries in CONFIG_NAMES,
    /// CONFIG_VALUE_NAMES, CONFIG_VALUES, CONFIG_VALUE_REVERSE and CONFIG_VALUE_MAX, which each
    /// have six entries in this order.
    /// </summary>
    internal static int CONFIG_SPEED = 1;
    internal static int CONFIG_BGM = 2;
    internal static int CONFIG_SE = 3;
    internal static int CONFIG_CURRENCY = 4;
    internal static int CONFIG_ORIENTATION = 5;

    /// <summary>
    /// Score line formats with a &lt;0&gt; placeholder, one per POINT_ code. Rows 05 and 10 are the
    /// subtotal and total lines.
    /// </summary>
    static string[] POINT_STR = {
        /* 00 */ "最終資金  <0>",
        /* 01 */ "相性辞典  <0>個",
        /* 02 */ "投資      <0>種",
        /* 03 */ "客層      <0>種",
        /* 04 */ "来客      <0>人",
        /* 05 */ "小計 <0>P",
        /* 06 */ "旅館人気  <0>  ",
        /* 07 */ "ﾄﾛﾌｨｰ     <0>個",
        /* 08 */ "最高温泉  効能<0>個",
        /* 09 */ "最高景色  <0>  ",
        /* 10 */ "合計 <0>P !!",
    };

    static int POINT_MONEY        = 0;
    static int POINT_COMBINATION  = 1;
    static int POINT_INVESTS      = 2;
    static int POINT_CUSTOMERTYPE = 3;
    static int POINT_CUSTOMERS    = 4;
    static int POINT_TOTAL1       = 5;
    static int POINT_POPULARITY   = 6;
    static int POINT_TROPHY       = 7;
    static int POINT_SPRING       = 8;
    static int POINT_MOOD         = 9;
    static int POINT_TOTAL2       = 10;
    /// <summary>
    /// Equals the number of POINT_ rows, 11.
    /// </summary>
    static int POINT_END          = 11;

    /// <summary>
    /// One entry per POINT_ code. The subtotal rows 5 and 10 hold 1000000 here and a multiplier of
    /// 1 in POINT_MUL.
    /// </summary>
    static int[] POINT_ADD = {
        400, 400, 400, 400, 400, 1000000, 400, 400, 400, 400, 1000000
    };
    static int[] POINT_MUL = {
        1, 800, 300, 350, 10, 1, 100, 5000, 3000, 90, 1
    };
    /// <summary>
    /// Holds POINT_POPULARITY (6) and POINT_END (11). POINT_TOTAL1 (5) and POINT_TOTAL2 (10) each
    /// sit just before one of these values.
    /// </summary>
    static int[] POINT_PAGE = {
        POINT_POPULARITY, POINT_END
    };
    /// <summary>
    /// Per-row line counts: rows 0, 8 and 9 use 2, and every other row uses 1.
    /// </summary>
    static int[] POINT_LINES = {
        2, 1, 1, 1, 1, 1, 1, 1, 2, 2, 1
    };

    internal static string[] CONFIG_NAMES = {
        "画面",
        "ｽﾋﾟｰﾄﾞ",
        "BGM",
        "効果音",
        "通貨単位",
        "画面回転",
    };

    /// <summary>
    /// The BGM and SE rows are empty, while their CONFIG_VALUE_MAX is 6. Each of the other options
    /// has two names and a maximum of 2.
    /// </summary>
    internal static string[][] CONFIG_VALUE_NAMES = {
        new string[]{ "描画優先", "速度優先" },
        new string[]{ "高速", "普通" },
        new string[]{},
        new string[]{},
        new string[]{"円","ドル"},
        new string[]{"自動","固定"},
    };
    internal static int[] CONFIG_VALUES = {
        0x60000, 0x70000, 0x80000, 0x90000, 0xa0000, 0xb0000
    };
    /// <summary>
    /// True only for the first two options, CONFIG_QUALITY and CONFIG_SPEED.
    /// </summary>
    internal static bool[] CONFIG_VALUE_REVERSE = {
        true, true, false, false, false, false
    };
    internal static int[] CONFIG_VALUE_MAX = {
        2, 2, 6, 6, 2, 2,
    };
    

    //---------------

    public void InitDialog(string text, string buttons) {
        // Resets position and selection before storing the text, so select_ is 0 unless a caller
        // sets it afterwards.
        x_ = 0;
        y_ = 0;
        select_ = 0;
        text_ = text;

        // An empty button string becomes one default label, so the split yields a single button.
        if (StringEx.Length(buttons) == 0) buttons = "了解";

        selectButtons_ = StringUtil.Split(buttons, "\t");
    }

    public object notes_;

    /// <summary>
    /// Static, so one three-element array is shared by every SubForm instance.
    /// </summary>
    static object[] getNotes_result = new object[3];

    //---------------

    SubForm submenuParent_;
    int submenuIndex_;
  }
}
