using bririlin.unity.form;
using bririlin.unity.ui;
using UnityEngine;
using form;

namespace main
{
  /// <summary>
  /// The start: the engine calls Start() once and Update() once a frame.
  /// </summary>
  public class Main : MonoBehaviour
  {
    /// <summary>The jingle now playing.</summary>
    public static object jingle_;

    FormManager formMan_;

    public void Start() {
      Canvas.Reset();
      FormManager.Reset();
      AppData apdat = AppData.NewInstance();
      formMan_ = FormManager.GetInstance();
      apdat.frmGame_ = new GameForm();
      apdat.frmTitle_ = new TitleForm();
      formMan_.ChangeCurrentForm(apdat.frmTitle_);
    }

    public void Update() {
      Canvas.GetInstance().ReadKeys();
      formMan_.Update();
    }
  }
}
