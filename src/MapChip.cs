using data;
using main;

namespace game
{
  /// <summary>
  /// One square of the map: its ground model and the building standing on it, if any.
  /// </summary>
  public class MapChip
  {
    public int ground_;
    public Building building_;

    public MapChip(int ground) {
      ground_ = ground;
    }

    /// <summary>The ground model.</summary>
    public ChipModel GetModel() {
      return AppData.GetInstance().chipModels_[ground_];
    }

    public Building GetStructBuilding() {
      return building_;
    }

    /// <summary>The building here; with withRoad false a road counts as none.</summary>
    public Building GetBuilding(bool withRoad) {
      if (building_ != null && !withRoad && building_.GetModel(true).type_ == ChipModel.TYPE_ROAD) {
        return null;
      }
      return building_;
    }
  }
}
