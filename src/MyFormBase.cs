using System;
using bririlin.unity;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
  /// <summary>
  /// The base of the game's forms: what every screen holds of the game and the framework.
  /// </summary>
  public class MyFormBase : Form
  {
    public AppData apdat_;
    public Canvas canvas_;
    public FormManager formMan_;
    public View view_;
    public App app_;
    /// <summary>What the form reports to its opener; a form closed by back leaves it at -1.</summary>
    public int result_ = -1;
    /// <summary>What ShowLine last printed.</summary>
    string shownLine_;

    public MyFormBase(int formId) : base(formId) {
      apdat_ = AppData.GetInstance();
      canvas_ = Canvas.GetInstance();
      formMan_ = FormManager.GetInstance();
      view_ = View.GetInstance();
      app_ = App.GetInstance();
    }

    /// <summary>Shows a screen's line as the renderer would, through TextLayout, whenever it changes.</summary>
    public void ShowLine(string line) {
      if (line != null && line != shownLine_) {
        shownLine_ = line;
        new TextLayout().SetText(line);
      }
    }

    public bool Push(Form form) {
      return formMan_.Push(form);
    }

    /// <summary>Takes this form off the stack, wherever it stands.</summary>
    public bool Pop() {
      return formMan_.Remove(this);
    }

    /// <summary>The left and right labels; the last two are the labels' icons, which this build has none of.</summary>
    public void SetSoftLabel(string l, string r, string iconL, string iconR) {
      SetSoftLabel(l, r);
    }

    public string LT(string text) {
      return text;
    }

    public string LT(string text, string arg) {
      return StringUtil.Replace(LT(text), arg);
    }

    /// <summary>Money in the currency the settings name: the unit given, or dollars.</summary>
    public string YEN(string unit, long value) {
      int currency = GetTouchValue(SubForm.CONFIG_VALUES[SubForm.CONFIG_CURRENCY], 0);
      return AppData.CommaSeparate(value) + (currency == 0 ? unit : SubForm.CONFIG_VALUE_NAMES[SubForm.CONFIG_CURRENCY][1]);
    }

    public bool Jp() {
      return Language.GetLanguageCode() == "ja-JP";
    }

    /// <summary>A TYPE_CONFIG setting from the system save; def for an id that is none.</summary>
    public int GetTouchValue(int id, int def) {
      int slot = Array.IndexOf(SubForm.CONFIG_VALUES, id);
      return slot < 0 ? def : apdat_.sysSave_.ints[AppData.SYSSAVEI_CONFIG + slot];
    }

    public void SetTouchValue(int id, int value) {
      apdat_.sysSave_.ints[AppData.SYSSAVEI_CONFIG + Array.IndexOf(SubForm.CONFIG_VALUES, id)] = value;
    }
  }
}
