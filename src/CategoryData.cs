namespace data
{
  /// <summary>
  /// An item category; its flags tell where the items of it are offered.
  /// </summary>
  public class CategoryData
  {
    public static int ID_ITEM = 0;
    public static int ID_SOUVENIR = 1;

    public static int FLAG_SALE = 0x1;

    public int id_;
    public string name_;
    public int flags_;

    public CategoryData(int id, string name, int flags) {
      id_ = id;
      name_ = name;
      flags_ = flags;
    }

    public bool Check(int flag) {
      return (flags_ & flag) != 0;
    }
  }
}
