namespace game
{
  /// <summary>
  /// A person on the map. Customers come in groups: the leader has no groupParent_, the others
  /// point at it. A lodging guest stays lodgingDaysMax_ months in the room home_.
  /// </summary>
  public class Human
  {
    public static int TYPE_STAFF = 0;
    public static int TYPE_CUSTOMER = 1;

    public int type_;
    public int characterIndex_;
    public Human groupParent_;
    public int lodgingDaysMax_;
    public int lodgingDays_;
    public Building home_;

    public Human(int type, int characterIndex, Human groupParent, int lodgingDaysMax, Building home) {
      type_ = type;
      characterIndex_ = characterIndex;
      groupParent_ = groupParent;
      lodgingDaysMax_ = lodgingDaysMax;
      home_ = home;
    }
  }
}
