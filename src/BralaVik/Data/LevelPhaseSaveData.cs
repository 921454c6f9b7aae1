/*
 * Saved per-phase state keyed by phase id: the IsUnlock and IsReward flags and a star count.
 */
using System.Collections.Generic;

namespace BralaVik
{
    /// <summary>
    /// 阶段存档，以阶段 id 为键
    /// </summary>
    public class LevelPhaseSaveData
    {
        public Dictionary<int, PhaseSaveData> phaseData;
    }

    public class PhaseSaveData
    {
        public bool IsUnlock;
        public bool IsReward;
        public int Stars;
    }
}
