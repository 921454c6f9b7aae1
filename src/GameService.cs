/*
 * Facade for game-wide operations used by battle code. Save, Load and KeyExists pass straight to
 * the SaveData singleton; the revive and bonus rules read level progress from the Statistics
 * singleton; UI refresh and view messages are fired through GameEntry.Event; text keys go to the
 * I2 localization manager.
 */
using Entitas;
using BralaVik;
using static BralaVik.Logic;
using BralaVik.GameBattleXmlData;
using BralaVik.Utility;

public class GameService : IGameService
{
    #region Save

    public void Save<T>(string key, object _object)
    {
        SaveData.instance.Save<T>(key, _object);
    }

    public T Load<T>(string key) 
    {
        return SaveData.instance.Load<T>(key);
    }

    public bool KeyExists(string key)
    {
        return SaveData.instance.KeyExists(key);
    }
    #endregion

    #region 业务

    public void SliceObstacle()
    {
        Statistics.instance.SliceObstacleCount++;
    }
    /// <summary>
    /// 能否复活
    /// </summary>
    public bool CanReLive()
    {
        Statistics mS = Statistics.instance;
        // Removed area as a whole percent, truncated.
        int remove = (int)((mS.LevelRemovePolyArea / mS.LevelTotalPolyArea) * 100);
        // Revive needs the gap to the level target within Revive_Ratio and no relive used yet;
        // e.g. target 80 and 72.9% removed give 72, a gap of 8, which passes when Revive_Ratio is
        // 8 or more.
        return (mS.LevelStaticData.Percent - remove) <= DRParam.GetFloatParam("Revive_Ratio") && mS.ReliveCount == 0;
    }

    public void NotifyUpdateUI()
    {
        GameEntry.Event.Fire(this, new BattleUIRefreshEventArgs(null));
    }

    #endregion

    public int CheckCreateBonus(float removePolyArea) 
    {
        Statistics mStatistics = Statistics.instance;

        float ratio = removePolyArea / mStatistics.LevelTotalPolyArea;
        // Fraction left after this cut; once the removed share reaches the level target no item
        // drops, e.g. 30 of 100 left and a cut of 10 leave 0.2, so 80% removed meets a target of
        // 80 and -1 is returned.
        float remainArea = (mStatistics.LevelRemainPolyArea - removePolyArea) / mStatistics.LevelTotalPolyArea;
        if ((1 - remainArea) * 100 >= Statistics.instance.LevelStaticData.Percent)
        {
            return -1;
        }
        DRItems item = mStatistics.checkFallDownItem(ratio);
        if (item == null)
        {
            return -1;
        }

        // 可以掉落
        Statistics.instance.AddDropItem(item.Id);
        return item.Id;
    }

    public string GetLanguage(string key)
    {
        return I2.Loc.LocalizationManager.GetTranslation(key);
    }

    public void NotifyViewMessage(GameToViewInfo info)
    {
        GameEntry.Event.Fire(this, new GameToViewEvent(info));
    }
}
