using main;

namespace data
{
  /// <summary>
  /// A guidebook that ranks the inns of its area. Rivals have fixed scores; this inn is scored by
  /// its popularity. entrantScores_ go best first; prizes_[r] is the prize money for rank r.
  /// </summary>
  public class GuideBookData
  {
    public static int ID_CHOUNAI = 0;
    public static int ID_ZENKOKU = 1;

    public int id_;
    public string name_;
    public string[] entrantNames_;
    public int[] entrantScores_;
    public int[] prizes_;
    public bool acquiredTrophy_;

    public GuideBookData(int id, string name, string[] entrantNames, int[] entrantScores, int[] prizes) {
      id_ = id;
      name_ = name;
      entrantNames_ = entrantNames;
      entrantScores_ = entrantScores;
      prizes_ = prizes;
    }

    /// <summary>
    /// The ranking, best first: rows of {entrant (-1 = this inn), prize}. On a tie this inn goes
    /// below the rival.
    /// </summary>
    public int[][] Publish() {
      int score = AppData.GetInstance().GetHotelPopularity();
      int[][] rows = new int[entrantScores_.Length + 1][];
      int rank = 0;
      bool placed = false;
      for (int i = 0; i <= entrantScores_.Length; i++) {
        if (!placed && (i == entrantScores_.Length || entrantScores_[i] < score)) {
          rows[rank] = new int[]{ -1, 0 };
          rank++;
          placed = true;
        }
        if (i < entrantScores_.Length) {
          rows[rank] = new int[]{ i, 0 };
          rank++;
        }
      }
      for (int r = 0; r < rows.Length; r++) {
        rows[r][1] = r < prizes_.Length ? prizes_[r] : 0;
      }
      return rows;
    }
  }
}
