using main;

namespace data
{
  /// <summary>
  /// An item: bought from the merchant into the stock and used on a facility. useEffect_[i] lists
  /// the {kind, value} effects on facilities_[i]: -1 earnings, -2 satisfaction, 0..999 a customer
  /// zone's affinity, 1000..1999 an efficacy, 2000..2999 mood.
  /// </summary>
  public class ItemData
  {
    public static int STATE_UNFINDED = 0;
    public static int STATE_FINDED = 1;

    public static int FLAG_INFINITY = 0x1;

    public int id_;
    public string name_;
    public int category_;
    public int flags_;
    public int state_;
    public int price_;
    /// <summary>How many the merchant still has.</summary>
    public int saleNum_;
    public int useNum_;
    public int[] facilities_;
    public int[][][] useEffect_;

    public ItemData(int id, string name, int category, int flags, int state, int price, int saleNum, int[] facilities, int[][][] useEffect) {
      id_ = id;
      name_ = name;
      category_ = category;
      flags_ = flags;
      state_ = state;
      price_ = price;
      saleNum_ = saleNum;
      facilities_ = facilities;
      useEffect_ = useEffect;
    }

    public bool Check(int flag) {
      return (flags_ & flag) != 0;
    }

    public bool CheckCategory(int flag) {
      return AppData.GetInstance().categoryData_[category_].Check(flag);
    }

    /// <summary>The index into useEffect_ for that facility model, or -1.</summary>
    public int SearchFacility(int modelId) {
      return AppData.SearchInteger(facilities_, modelId);
    }
  }
}
