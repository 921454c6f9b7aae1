/*
 * Read-only access to level and item configuration for battle code. Level lookups use the
 * controller's CurrentLvId, read at each call, so they follow the current level; item, dart and
 * obstacle lookups go to static tables or the data table by the id given.
 */
using BralaVik;
using static BralaVik.Logic;
using BralaVik.GameBattleXmlData;

public class LevelDataService : ILevelDataService
{
    private GameController controller;

    /// <summary>
    /// The controller is held rather than its level id, so a later level change is picked up.
    /// </summary>
    public LevelDataService(GameController controller)
    {
        this.controller = controller;
    }

    /// <summary>
    /// 获取关卡布局数据
    /// </summary>
    public LevelSharpData GetLevelSharpesData()
    {
        return Sharpes.GetLevelMapData(controller.CurrentLvId);
    }

    /// <summary>
    /// 获取关卡各项战果数据
    /// </summary>
    public GameLevelXmlData GetLevelXmlData()
    {
        return Common.GetLevelXmlData(controller.CurrentLvId);
    }

    /// <summary>
    /// 获取道具中的信息
    /// </summary>
    public DRItems[] GetItems()
    {
        return Items.GetDrItems();
    }

    public DRItems GetItemByID(int id)
    {
        return Items.GetDrItems(id);
    }

    public string GetItemName(int id)
    {
        return Items.GetItemName(id);
    }

    public int GetItemTime(int id)
    {
        return Items.GetTime(id);
    }

    /// <summary>
    /// The effect name is the item row's Animation field.
    /// </summary>
    public string GetItemEffect(int id)
    {
        return Items.GetDrItems(id).Animation;
    }

    public string GetItemParam(int id, string key)
    {
        return Items.GetDrItems(id).Params[key]; 
    }

    public bool GetDartCanSlash(int id)
    {
        return Dart.GetDart(id).CanSlash;
    }

    public bool GetDartIgnoreObstacle(int id)
    {
        return Dart.GetDart(id).IgnoreObstacle;
    }

    public string GetDartParam(int id, string key)
    {
        return Dart.GetDart(id).GetStringParam(key);
    }

    public DRObstacle GetObstacle(int tableId)
    {
        // Row of the DRObstacle data table for the given table id.
        return BralaVik.GameEntry.DataTable.GetDataTable<DRObstacle>().GetDataRow(tableId);
    }
}
