namespace data
{
  /// <summary>
  /// A kind of map chip: a ground, or a model that can be built on the grounds buildGrounds_
  /// names. The bonuses, affinities, efficacies and item use counts grow in play.
  /// </summary>
  public class ChipModel
  {
    public static int STATE_UNFINDED = 0;
    public static int STATE_FINDED = 1;

    public static int TYPE_GROUND = 0;
    public static int TYPE_ROAD = 1;
    public static int TYPE_ROOM = 2;
    public static int TYPE_BATH = 3;
    public static int TYPE_FACILITY = 4;

    /// <summary>Guests visit it.</summary>
    public static int FLAG_VISIT = 0x1;
    /// <summary>It is one of the facilities the player builds and lists.</summary>
    public static int FLAG_BUILD_ENABLE = 0x2;
    /// <summary>Its details can be opened from the build list.</summary>
    public static int FLAG_SELECT = 0x4;
    /// <summary>Only one may stand at a time.</summary>
    public static int FLAG_UNIQUE = 0x8;

    public static int AFFINITY_MAX = 100;
    public static int AFFINITY_UNIT = 20;

    public int id_;
    public string name_;
    public int type_;
    public int category_;
    public int sort_;
    public int flags_;
    public int state_;
    public int price_;
    public int upkeep_;
    public int earnings_;
    public int earningsMax_;
    public int satisfaction_;
    public int bonusEarnings_;
    public int bonusSatisfaction_;
    public int[] buildGrounds_;
    public int frame_;
    public int[] customerZoneAffinity_;
    public int[] efficacies_;
    public sbyte[] itemUseNum_;

    public ChipModel(int id, string name, int type, int category, int sort, int flags, int state, int price, int upkeep,
                     int earnings, int earningsMax, int satisfaction, int[] buildGrounds, int frame, int[] affinity, int[] efficacies) {
      id_ = id;
      name_ = name;
      type_ = type;
      category_ = category;
      sort_ = sort;
      flags_ = flags;
      state_ = state;
      price_ = price;
      upkeep_ = upkeep;
      earnings_ = earnings;
      earningsMax_ = earningsMax;
      satisfaction_ = satisfaction;
      buildGrounds_ = buildGrounds;
      frame_ = frame;
      customerZoneAffinity_ = affinity;
      efficacies_ = efficacies;
    }

    public bool Check(int flag) {
      return (flags_ & flag) != 0;
    }
  }
}
