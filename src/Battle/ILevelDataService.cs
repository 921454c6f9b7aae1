/*
 * Gives battle code read access to the level's shape and layout data and to item, dart and
 * obstacle table rows, each looked up by id.
 */
using BralaVik;
using static BralaVik.Logic;
using BralaVik.GameBattleXmlData;

public interface ILevelDataService
{
    LevelSharpData GetLevelSharpesData();
    GameLevelXmlData GetLevelXmlData();
    DRItems[] GetItems();
    DRItems GetItemByID(int id);
    string GetItemName(int id);
    int GetItemTime(int id);
    string GetItemEffect(int id);
    string GetItemParam(int id, string key);
    bool GetDartCanSlash(int id);
    bool GetDartIgnoreObstacle(int id);
    string GetDartParam(int id, string key);
    DRObstacle GetObstacle(int tableId);
}
