using java.util;
using data;
using main;

namespace game
{
  /// <summary>
  /// The inn's ground: width_ x height_ chips, the buildings on them, and modelTable_[model id],
  /// the buildings of each model.
  /// </summary>
  public class GameMap
  {
    public int width_;
    public int height_;
    public MapChip[] chips_;
    public Vector buildings_ = new Vector();
    public Vector[] modelTable_;

    public GameMap(int width, int height) {
      width_ = width;
      height_ = height;
      chips_ = new MapChip[width * height];
      for (int i = 0; i < chips_.Length; i++) {
        chips_[i] = new MapChip(AppData.CHIP_GRASS);
      }
      modelTable_ = new Vector[AppData.GetInstance().chipModels_.Length];
      for (int i = 0; i < modelTable_.Length; i++) {
        modelTable_[i] = new Vector();
      }
    }

    /// <summary>The chip at (x, y), or null off the map.</summary>
    public MapChip GetChip(int x, int y) {
      if (x < 0 || y < 0 || x >= width_ || y >= height_) return null;
      return chips_[y * width_ + x];
    }

    /// <summary>The model fits: the chip is free and its ground is one the model is built on.</summary>
    public bool CanBuild(ChipModel model, int x, int y) {
      MapChip chip = GetChip(x, y);
      return chip != null && chip.building_ == null && AppData.SearchInteger(model.buildGrounds_, chip.ground_) != -1;
    }

    public Building Build(int modelId, int x, int y) {
      Building building = new Building(AppData.GetInstance().chipModels_[modelId], x, y);
      GetChip(x, y).building_ = building;
      buildings_.AddElement(building);
      modelTable_[modelId].AddElement(building);
      return building;
    }

    public void Destruct(Building building) {
      GetChip(building.x_, building.y_).building_ = null;
      buildings_.RemoveElement(building);
      modelTable_[building.modelId_].RemoveElement(building);
    }

    /// <summary>
    /// Marks on each building the combinations it takes part in: it is one of the facilities and
    /// every surrounding model stands next to it (for a mutual one, those neighbours take part
    /// too). A combination seen for the first time is found.
    /// </summary>
    public void UpdateCombinations() {
      CombinationData[] combinations = AppData.GetInstance().combinationData_;
      for (int i = 0; i < buildings_.Size(); i++) {
        ((Building) buildings_.ElementAt(i)).combinations_ = new int[combinations.Length];
      }
      for (int i = 0; i < buildings_.Size(); i++) {
        Building building = (Building) buildings_.ElementAt(i);
        for (int c = 0; c < combinations.Length; c++) {
          CombinationData combi = combinations[c];
          if (AppData.SearchInteger(combi.facilities_, building.modelId_) == -1) continue;
          Vector around = new Vector();
          foreach (int model in combi.aroundFacility_) {
            Building neighbour = FindNeighbour(building, model);
            if (neighbour == null) break;
            around.AddElement(neighbour);
          }
          if (around.Size() < combi.aroundFacility_.Length) continue;
          building.combinations_[c] = 1;
          combi.state_ = CombinationData.STATE_FINDED;
          if (!combi.Check(CombinationData.FLAG_MUTUAL)) continue;
          for (int j = 0; j < around.Size(); j++) {
            ((Building) around.ElementAt(j)).combinations_[c] = 1;
          }
        }
      }
    }

    Building FindNeighbour(Building building, int model) {
      for (int dy = -1; dy <= 1; dy++) {
        for (int dx = -1; dx <= 1; dx++) {
          MapChip chip = GetChip(building.x_ + dx, building.y_ + dy);
          if ((dx != 0 || dy != 0) && chip != null && chip.building_ != null && chip.building_.modelId_ == model) {
            return chip.building_;
          }
        }
      }
      return null;
    }
  }
}
