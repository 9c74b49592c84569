namespace data
{
  /// <summary>
  /// A combination: a building of one of facilities_ with every model of aroundFacility_ next to
  /// it. A mutual one counts for the facilities around it as well.
  /// </summary>
  public class CombinationData
  {
    public static int STATE_UNFINDED = 0;
    public static int STATE_FINDED = 1;

    public static int FLAG_MUTUAL = 0x1;

    public int id_;
    public string name_;
    public int flags_;
    public int state_;
    public int[] facilities_;
    public int[] aroundFacility_;

    public CombinationData(int id, string name, int flags, int state, int[] facilities, int[] aroundFacility) {
      id_ = id;
      name_ = name;
      flags_ = flags;
      state_ = state;
      facilities_ = facilities;
      aroundFacility_ = aroundFacility;
    }

    public bool Check(int flag) {
      return (flags_ & flag) != 0;
    }
  }
}
