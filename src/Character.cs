namespace data
{
  /// <summary>
  /// A person of the game: staff or a customer type. state_ and popularity_ change in play.
  /// </summary>
  public class Character
  {
    public static int STATE_UNFINDED = 0;
    public static int STATE_FINDED = 1;

    public static int FLAG_STAFF = 0x1;
    public static int FLAG_SPECIAL = 0x2;

    public int id_;
    public string name_;
    public int flags_;
    public int state_;
    public int gender_;
    public int age_;
    /// <summary>What one guest of this type spends on a stay.</summary>
    public int money_;
    /// <summary>How many guests come in one group.</summary>
    public int groupNum_;
    public int popularity_;

    public Character(int id, string name, int flags, int state, int gender, int age, int money, int groupNum, int popularity) {
      id_ = id;
      name_ = name;
      flags_ = flags;
      state_ = state;
      gender_ = gender;
      age_ = age;
      money_ = money;
      groupNum_ = groupNum;
      popularity_ = popularity;
    }

    public bool Check(int flag) {
      return (flags_ & flag) != 0;
    }

    /// <summary>A customer that can be invited: neither staff nor special.</summary>
    public bool CheckNormalCustomer() {
      return !Check(FLAG_STAFF) && !Check(FLAG_SPECIAL);
    }
  }
}
