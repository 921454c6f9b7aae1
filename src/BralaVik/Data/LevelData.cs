namespace BralaVik
{
    /// <summary>
    /// 关卡存档
    /// </summary>
    public class LevelData
    {
        public int id;
        public int maxStars;
        public int maxScore;
        public float maxSlashPercent;
        public int dropdownCoinCount;
        // Best time and fewest cuts start at the maximum, so the first win sets them.
        public int bestTime = int.MaxValue;
        public int minSlashNum = int.MaxValue;
    }
}
