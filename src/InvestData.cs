namespace data
{
  /// <summary>
  /// An investment: once paid it is under way (STATE_EXECUTE), develops for months_ months
  /// (STATE_DEVELOP) and then completes, making its model buildable.
  /// </summary>
  public class InvestData
  {
    public static int STATE_UNFINDED = 0;
    public static int STATE_FINDED = 1;
    public static int STATE_EXECUTE = 2;
    public static int STATE_DEVELOP = 3;
    public static int STATE_COMPLETE = 4;

    public int id_;
    public string name_;
    public int state_;
    public int price_;
    public int months_;
    public int monthsLeft_;
    public int modelId_;

    public InvestData(int id, string name, int state, int price, int months, int modelId) {
      id_ = id;
      name_ = name;
      state_ = state;
      price_ = price;
      months_ = months;
      modelId_ = modelId;
    }
  }
}
