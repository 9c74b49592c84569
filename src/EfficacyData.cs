namespace data
{
  /// <summary>
  /// A bath's efficacy. selectScript_ is the script run when a found one is chosen.
  /// </summary>
  public class EfficacyData
  {
    public static int STATE_UNFINDED = 0;
    public static int STATE_FINDED = 1;

    public static int RANK_MAX = 5;

    public int id_;
    public string name_;
    public int state_;
    public string selectScript_;

    public EfficacyData(int id, string name, int state, string selectScript) {
      id_ = id;
      name_ = name;
      state_ = state;
      selectScript_ = selectScript;
    }
  }
}
