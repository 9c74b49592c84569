using main;

namespace form
{
  /// <summary>
  /// The title: opens the save menu and acts on its choice (0 continue, 1 new game, 2 delete).
  /// </summary>
  public class TitleForm : MyFormBase
  {
    SubForm menu_;

    public TitleForm() : base(AppData.FORMID_TITLE) {
    }

    public override bool Init() {
      base.Init();
      menu_ = null;
      SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_NONE], null, null);
      return true;
    }

    public override bool Update() {
      base.Update();
      if (menu_ == null) {
        menu_ = new SubForm(SubForm.TYPE_SAVE_MENU);
        return Push(menu_);
      }
      int result = menu_.result_;
      menu_ = null;
      if (result == 0) {
        try {
          if (!apdat_.LoadGame()) apdat_.NewGame();
        } catch (System.Exception e) {
          // A broken save: the dialog's "." label opens the debug print window with the error.
          apdat_.NewGame();
          SubForm dialog = SubForm.MakeDialog("セーブデータを読み込めませんでした");
          dialog.value1_ = 1;
          dialog.error_ = e.ToString();
          return Push(dialog);
        }
      } else if (result == 1) {
        apdat_.NewGame();
      } else {
        if (result == 2) apdat_.DeleteSave();
        return true;
      }
      apdat_.frmGame_.Start();
      return formMan_.ChangeCurrentForm(apdat_.frmGame_);
    }
  }
}
