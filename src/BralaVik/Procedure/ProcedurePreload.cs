/*
 * Loads everything the game needs before the main procedure and checks each frame whether it has
 * finished. OnEnter starts eight data table loads and refreshes the localization sources. Each
 * load is tracked in m_LoadedFlag by asset path and is marked done by the success handler. Once no
 * flag is false, OnUpdate initialises the player, asks for the level layout asset and waits for
 * that asset's callback. On a later frame it rebuilds the saved item data, unloads the levels,
 * fills the shop, applies the settings and switches to ProcedureMain.
 */
using System.Collections.Generic;
using GameFramework.Event;
using GameFramework.Resource;
using I2.Loc;
using UnityGameFramework.Runtime;
using ProcedureOwner = GameFramework.Fsm.IFsm<GameFramework.Procedure.IProcedureManager>;

namespace BralaVik
{
    /// <summary>
    /// 预加载流程：数据表、本地化、玩家存档、关卡布局和设置，全部完成后进入主流程。
    /// </summary>
    public class ProcedurePreload : GameFramework.Procedure.ProcedureBase
    {
        /// <summary>
        /// Keyed by full data table asset path; the value is false while that load is outstanding.
        /// A repeated name keeps only one entry.
        /// </summary>
        private readonly Dictionary<string, bool> m_LoadedFlag = new Dictionary<string, bool>();
        /// <summary>
        /// Makes the player init and the layout request run only once per entry; m_LevelDataLoaded
        /// below is set only by that request's callback.
        /// </summary>
        private bool m_PlayerInited;
        private bool m_LevelDataLoaded;

        protected internal override void OnEnter(ProcedureOwner procedureOwner)
        {
            base.OnEnter(procedureOwner);

            GameEntry.Event.Subscribe(LoadDataTableSuccessEventArgs.EventId, OnLoadDataTableSuccess);
            // Reset so that re-entering the procedure runs the whole sequence again from the
            // start.
            m_LoadedFlag.Clear();
            m_PlayerInited = false;
            m_LevelDataLoaded = false;

            LoadDataTable<DRParam>("Param");
            LoadDataTable<DRLevels>("Levels");
            LoadDataTable<DRPhaseUnlock>("PhaseUnlock");
            LoadDataTable<DRItems>("Items");
            LoadDataTable<DRDarts>("Darts");
            LoadDataTable<DRObstacle>("Obstacle");
            LoadDataTable<DRShapes>("Shapes");
            LoadDataTable<DRShop>("Shop");

            LocalizationManager.UpdateSources();
        }

        protected internal override void OnLeave(ProcedureOwner procedureOwner, bool isShutdown)
        {
            // The event component may be gone already when the framework shuts down.
            if (GameEntry.Event != null)
            {
                GameEntry.Event.Unsubscribe(LoadDataTableSuccessEventArgs.EventId, OnLoadDataTableSuccess);
            }

            base.OnLeave(procedureOwner, isShutdown);
        }

        protected internal override void OnUpdate(ProcedureOwner procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);

            // True while any table is still loading. An empty dictionary would pass straight
            // through.
            if (m_LoadedFlag.ContainsValue(false))
            {
                return;
            }

            if (!m_PlayerInited)
            {
                m_PlayerInited = true;
                Logic.Common.InitPlayer();
                // Loads answer in the order asked, so once this one answers the level layouts
                // InitPlayer asked for are in.
                GameEntry.Resource.LoadAsset(Utility.Asset.GetBattleLevelDataAsset("Levels"),
                    new LoadAssetCallbacks((assetName, asset, duration, userData) => m_LevelDataLoaded = true));
                // Returns, so the wait for the layout begins on the next frame at the earliest.
                return;
            }

            if (!m_LevelDataLoaded)
            {
                return;
            }

            Logic.Items.mSaveItemData.Clear();
            Logic.Items.InitSaveItemData();
            GameBattleResource.BattleResource.UnloadAllLevel();
            InitShop();
            ApplySetting();

            ChangeState<ProcedureMain>(procedureOwner);
        }

        private void LoadDataTable<T>(string dataTableName) where T : GameFramework.DataTable.DataRowBase, new()
        {
            string assetName = Utility.Asset.GetDataTableAsset(dataTableName);
            // Set to false before the load is requested, so a success that arrives during the call
            // still finds the key and flips it.
            m_LoadedFlag[assetName] = false;
            // Passes this as user data so that OnLoadDataTableSuccess can pick out its own loads.
            GameEntry.DataTable.LoadDataTable<T>(assetName, this);
        }

        private void InitShop()
        {
            Logic.Shop.ClearShopData();
            foreach (DRShop shop in Logic.Shop.RollingShops)
            {
                Logic.Shop.AddShopData(new ShopData(shop, shop.Price));
            }
        }

        /// <summary>
        /// Sound and music are on until the player turns them off.
        /// </summary>
        private void ApplySetting()
        {
            // A missing key means the player never chose; a saved choice is left as it is.
            if (!Utility.SaveData.instance.KeyExists("Setting.SoundMuted"))
            {
                Logic.Setting.OpenSound();
            }

            if (!Utility.SaveData.instance.KeyExists("Setting.MusicMuted"))
            {
                Logic.Setting.OpenMusic();
            }

            // Runs after the defaults above, so the mute state follows the final setting.
            GameEntry.Sound.Mute("UISound", !Logic.Setting.IsSoundOn());
            GameEntry.Sound.Mute("Music", !Logic.Setting.IsMusicOn());
            LocalizationManager.CurrentLanguage = Logic.Setting.GetLanguage();
        }

        private void OnLoadDataTableSuccess(object sender, GameEventArgs e)
        {
            LoadDataTableSuccessEventArgs ne = (LoadDataTableSuccessEventArgs)e;
            // The success event is global, so loads started by other callers are ignored here.
            if (ne.UserData != this)
            {
                return;
            }

            m_LoadedFlag[ne.DataTableAssetName] = true;
        }
    }
}
