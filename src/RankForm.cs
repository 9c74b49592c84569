/*
 * Shows the stored high score and its holder's name once, in Init, and on any later Update pops
 * itself when the back label is pressed.
 */
using bririlin.unity.ui;
using main;

namespace form
{
  /// <summary>
  /// The high score and the name of its holder; back returns.
  /// </summary>
  public class RankForm : MyFormBase
  {
    public RankForm() : base(AppData.FORMID_RANK) {
    }

    public override bool Init() {
      base.Init();
      SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
      // The comma-formatted score and the name, joined by a tab, form the single argument that LT
      // receives.
      new TextLayout().SetText(LT("ハイスコア <0>P<br><1>", AppData.CommaSeparate(apdat_.GetHighScore()) + "\t" + apdat_.sysSave_.strs[AppData.SYSSAVES_HIGHSCORE_NAME]));
      return true;
    }

    public override bool Update() {
      base.Update();
      if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
        return Pop();
      }
      return true;
    }
  }
}
