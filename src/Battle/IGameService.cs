/// <summary>
/// Contract for battle code to save and load keyed data, send notifications, check bonuses and
/// revival, and look up localized text.
/// </summary>
public interface IGameService
{
    void Save<T>(string key, object _object);
    T Load<T>(string key);
    bool KeyExists(string key);
    void SliceObstacle();
    bool CanReLive();
    void NotifyUpdateUI();
    int CheckCreateBonus(float removePolyArea);
    string GetLanguage(string key);
    void NotifyViewMessage(GameToViewInfo info);
}
