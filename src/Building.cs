using java.util;
using data;
using main;

namespace game
{
  /// <summary>
  /// A model built on the map at (x_, y_). Its earnings and satisfaction bonuses are its model's.
  /// visitorRecord_[month] holds {character index, guests} rows of who came that month.
  /// </summary>
  public class Building
  {
    public int modelId_;
    public int x_;
    public int y_;
    public string name_;
    public bool isNameChange_;
    public int mood_;
    public int[] efficacies_;
    public int[] combinations_;
    public Vector[] visitorRecord_ = new Vector[12];

    public Building(ChipModel model, int x, int y) {
      modelId_ = model.id_;
      x_ = x;
      y_ = y;
      name_ = model.name_;
      efficacies_ = (int[]) model.efficacies_.Clone();
      combinations_ = new int[AppData.GetInstance().combinationData_.Length];
      for (int i = 0; i < visitorRecord_.Length; i++) {
        visitorRecord_[i] = new Vector();
      }
    }

    /// <summary>The model this building stands for, looked up in the current game data.</summary>
    public ChipModel GetModel(bool current) {
      return AppData.GetInstance().chipModels_[modelId_];
    }

    public bool Check(int flag) {
      return GetModel(true).Check(flag);
    }

    public int GetBonusEarnings() {
      return GetModel(true).bonusEarnings_;
    }

    public int GetBonusSatisfaction() {
      return GetModel(true).bonusSatisfaction_;
    }
  }
}
