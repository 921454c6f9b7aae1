/*
 * Runs picked-up items through a life cycle checked every frame. On the first frame an item
 * starts: its asset is set and its effect applied. While its duration lasts nothing more happens.
 * Once the duration has passed in real time, its effect is undone where needed and the entity is
 * marked destroyed. The effects act on shared state: dart entities, the shield entity in gameInfo,
 * the time service speed and the power-blade flag on the game context.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Entitas;
using BralaVik;

public class ItemHandleSystem : IExecuteSystem, IInitializeSystem
{
    private Contexts _contexts;
    private IGroup<GameEntity> _itemGroup;

    private ILevelDataService _dataService;
    private IRandomService _rndService;
    private ITimeService _timeService;
    private ILogService _logService;
    private ISoundService _soundService;
    private IGameService _gameService;

    public ItemHandleSystem(Contexts contexts, ILevelDataService dataService, IRandomService rndService,
        ITimeService timeService, ILogService logServiceService, ISoundService soundService ,IGameService gameService)
    {
        _contexts = contexts;
        _dataService = dataService;
        _rndService = rndService;
        _timeService = timeService;
        _logService = logServiceService;
        _soundService = soundService;
        _gameService = gameService;
    }

    public void Initialize()
    {
        _itemGroup = _contexts.game.GetGroup(GameMatcher.ItemInfo);
    }

    public void Execute()
    {
        foreach (GameEntity item in _itemGroup.GetEntities())
        {
            HandleItem(item);
        }
    }

    private void HandleItem(GameEntity item)
    {
        // State, start time and duration live in ItemInfo; this copy is updated below and stored
        // back at the end.
        ItemInfo info = item.itemInfo.Info;
        if (info.State == ItemState.ItemNotRun)
        {
            info.State = ItemState.ItemRun;
            info.StartTime = _timeService.RealtimeSinceStartup();
            info.Duration = _dataService.GetItemTime(info.ID);
            ActionBegin(item);
        }
        else if (info.State == ItemState.ItemRun)
        {
            // Example: an item started at 5.0 with a duration of 3 runs while elapsed time is
            // under 3, and ends on the first frame at or after 8.0.
            if (_timeService.RealtimeSinceStartup() - info.StartTime<info.Duration)
            {
                ActionRun(item);
            }
            else
            {
                // Later frames ignore ItemDestroy items, so ActionEnd runs once.
                info.State = ItemState.ItemDestroy;
                ActionEnd(item);
            }
        }
        item.itemInfo.Info = info;
    }

    private void ActionBegin(GameEntity entity)
    {
        ItemInfo info = entity.itemInfo.Info;
        // Adding the asset triggers asset loading for the item's effect.
        entity.AddAsset( _dataService.GetItemEffect(info.ID));
        if (info.ID == 2)//炸弹
        {
            _soundService.PlaySound("Effect_Battle_Item_Use_Bomb");
            DestroyDart(int.Parse(_dataService.GetItemParam(entity.itemInfo.Info.ID, "count")));
        }
        else if (info.ID == 5)//时间减慢
        {
            _soundService.PlaySound("Effect_Battle_Item_Use_Slow");
            SlowDown(float.Parse(_dataService.GetItemParam(entity.itemInfo.Info.ID, "timeSpeed"), CultureInfo.InvariantCulture));
        }
        else if (info.ID == 1)//盾牌
        {
            _soundService.PlaySound("Effect_Battle_Item_Use_Guard");
            AddShield(1);
        }
        else if (info.ID == 4)//冻结暗器
        {
            _soundService.PlaySound("Effect_Battle_Item_Use_Transform");
            ToBambooDart(int.Parse(_dataService.GetItemParam(entity.itemInfo.Info.ID, "count")), int.Parse(_dataService.GetItemParam(entity.itemInfo.Info.ID, "ItemID")));
        }
        else if (info.ID == 3)//火焰刀,伤害加强
        {
            _soundService.PlaySound("Effect_Battle_Item_Use_FireSlade");
            SetPowerBlade(true);
        }
        else if (info.ID==6)//金币
        {
            _soundService.PlaySound("Effect_Battle_Item_Get_Coin");
        }
    }

    private void ActionRun(GameEntity entity)
    {
    }

    private void ActionEnd(GameEntity entity)
    {
        // Only the slow-down and power-blade items are undone; other effects remain after the item
        // ends.
        ItemInfo info = entity.itemInfo.Info;

        if (info.ID == 5)
        {
            SlowResum();
        }
        else if (info.ID == 3)
        {
            SetPowerBlade(false);
        }
        entity.AddDestroyed(DestroyType.NormalDestroy);
    }

    private void AddShield(int num)
    {
        // One gameInfo entity holds the shield; each later shield adds to its count instead of
        // creating another entity.
        if (!_contexts.gameInfo.hasItemShield)
        {
            _contexts.gameInfo.CreateEntity().AddItemShield(true,num);
        }
        else
        {
            _contexts.gameInfo.itemShield.Count += num;
        }
    }
    //炸飞暗器道具
    private void DestroyDart(int num)
    {
        // An empty filter lets any dart be chosen, and the camera shakes once for each destroyed
        // dart.
        foreach (GameEntity dart in GetLastDart(num, new int[0]))
        {
            _contexts.game.mainContrller.Controller.Shake(0.375f, 0.4f,true);
            dart.AddDestroyed(DestroyType.BombDestroy);
        }
    }

    /// <summary>
    /// 冻结道具
    /// </summary>
    /// <param name="num">未被冻结暗器个数</param>
    private void ToBambooDart(int num,int toDartID)
    {
        // Darts that already have the target table ID are filtered out, so they are never picked.
        foreach (GameEntity dart in GetLastDart(num, new int[] {toDartID}))
        {
            dart.AddDardToBamboo(toDartID);
        }
    }

    /// <summary>
    /// Picks up to num darts, deepest hierarchy first. Each pass finds the highest hierarchy among
    /// unpicked, unfiltered darts, then takes the first dart with that hierarchy. Example:
    /// hierarchies [1, 3, 2] with num 2 pick the 3, then the 2. When no dart is left, a pass adds
    /// nothing, so the list can be shorter than num.
    /// </summary>
    private List<GameEntity> GetLastDart(int num, int[] filterTableIDs)
    {
        List<GameEntity> rList = new List<GameEntity>();
        GameEntity[] darts = _contexts.game.GetGroup(GameMatcher.DartInfo).GetEntities();
        for (int i = 0; i < num; i++)
        {
            int curHierarchy = 1;
            foreach (var item in darts)
            {
                if (curHierarchy <= item.dartInfo.Hierarchy && !rList.Contains(item)
                    && !filterTableIDs.Contains(item.dartInfo.TableID))
                {
                    curHierarchy = item.dartInfo.Hierarchy;
                }
            }
            foreach (var item in darts)
            {
                if (item.dartInfo.Hierarchy == curHierarchy && !rList.Contains(item)
                    && !filterTableIDs.Contains(item.dartInfo.TableID))
                {
                    rList.Add(item);
                    break;
                }
            }
        }

        return rList;
    }

    private void SlowDown(float para)
    {
        _timeService.SetTimeSpeed(para);
    }

    private void SlowResum()
    {
        // A speed of 1 restores normal time after a slow-down.
        _timeService.SetTimeSpeed(1);
    }

    //设置火焰攻击模式
    private void SetPowerBlade(bool setting)
    {
        // The flag lives on the game context, and the view is notified of each change.
        _contexts.game.isItemPowerBlade = setting;
        if (setting)
        {
            _gameService.NotifyViewMessage(GameToViewInfo.PowerOn);
        }
        else
        {
            _gameService.NotifyViewMessage(GameToViewInfo.PowerOff);
        }
    }
}
