/*
 * Loading screen driven by a LoadingParam. OnOpen stores it, initialises the mesh and shape
 * helpers and plays the "loading" animation; OnUpdate then counts animationTime down from 1
 * second. When the count first falls to 0.3, the requested job runs once: it either queues and
 * starts a level preload or unloads all level assets. The type is then reset to None, so later
 * frames skip the job. Completion needs both the success flag and a countdown below zero; it then
 * hands userData to loadingComplete and closes the form.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BralaVik
{
    /// <summary>
    /// Request passed to the loading form as userData: which job to run, the payload for it, and
    /// the callback invoked with that payload when loading ends.
    /// </summary>
    public class LoadingParam
    {
        public LoadingType type;
        public object userData;
        public System.Action<object> loadingComplete;

        public LoadingParam(LoadingType loadType, object userData, System.Action<object> loadingComp)
        {
            type = loadType;
            this.userData = userData;
            loadingComplete = loadingComp;
        }
    }

    public class LoadingUIForm : Game.GameFramework.Extensions.UI.UGuiFormLogic
    {
        [SerializeField] private Slider mProgressSlider;

        /// <summary>
        /// Fixed names queued as common assets on every level preload; this list and each one below
        /// goes through its own Utility.Asset path helper.
        /// </summary>
        private readonly string[] LevelPrefabAsset = new string[]
        {
            "GameInfoManager", "Node_Game", "MainShape1", "P_RemoveShape", "P_Electric", "P_ElectricPod",  "P_ClickEdgeEffect",
            "P_DeathDart", "P_MoveEffect", "P_MoveEffect_Fire",
            "P_DartSplitEffect", "P_SlashRay", "P_SlashRay_Fire",
            "P_Trail", "P_Obstacle", "P_ObstacleWithAnchor", "P_DropItem",
            "P_Cleavable_Dart", "P_SplitDart_Brust",
            "P_Transform", "P_GoldNum"
        };

        private readonly string[] LevelBattleItemEffectAsset = new string[]
        {
            "Bomb", "Deformation", "Hourglass", "Power_Blade", "Shield", "Coin"
        };

        private readonly string[] LevelCommonMaterialAsset = new string[]
        {
            "M_Background", "M_Shape", "M_ShapeInside", "M_DotLine", "M_RedLine", "M_WhiteLine",
            "M_Iron", "M_OutIron", "M_Electric"
        };

        private readonly string[] LevelTutorialAsset = new string[]
        {
            "TutorialHand", "TutorialRedLineHand"
        };

        private readonly string[] LevelItemEffects = new string[]
        {
            "Item_Shield", "Item_Hourglass", "Item_Shield_Effect", "Item_Power_Blade"
        };

        /// <summary>
        /// At 60 frames per second the job starts around the 42nd frame (1 - 42 × 0.0167 ≈ 0.3).
        /// Completion can fire only once the count drops below zero, so the screen stays up for at
        /// least a second even when loading finishes at once.
        /// </summary>
        private float animationTime = 1f;
        private bool isLoadingComplete;

        private LoadingParam mloadingParam;

        protected internal override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            animationTime = 1f;
            mloadingParam = (LoadingParam)userData;
            MeshCreatorHelper.Init();
            iSlash.ShapeUtils.Init();
            DoPlay("loading");
        }

        protected internal override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            // Nothing runs before the first OnOpen stores a request.
            if (mloadingParam == null)
            {
                return;
            }

            animationTime -= elapseSeconds;
            if (animationTime > 0.3f)
            {
                return;
            }

            if (mloadingParam.type == LoadingType.LevelPreload)
            {
                PreloadLevel();
            }
            else if (mloadingParam.type == LoadingType.LevelUnPreload)
            {
                UnloadAsset();
            }

            if (isLoadingComplete && animationTime < 0f)
            {
                LoadingComplete();
            }

            // Runs every frame past the threshold, so the job above starts only on the first such
            // frame.
            mloadingParam.type = LoadingType.None;
        }

        private void PreloadLevel()
        {
            // Darts this level uses are added as current-level assets, kept apart from the common
            // lists queued below.
            var level = (DRLevels)mloadingParam.userData;
            var levelInfo = Logic.Common.GetLevelXmlData(level.Id);

            for (int i = 0; i < levelInfo.Darts.Count; i++)
            {
                var dartInfo = levelInfo.Darts[i];
                var dart = GameEntry.DataTable.GetDataTable<DRDarts>().GetDataRow(dartInfo.Id);
                GameBattleResource.BattleResource.AddCurrentLevelPreloadAsset(Utility.Asset.GetBattlePrefabAsset(dart.Image));
            }

            // All dart types above Path are queued for every level, whether this level uses them
            // or not.
            var darts = GameEntry.DataTable.GetDataTable<DRDarts>().GetAllDataRows();
            for (int i = 0; i < darts.Length; i++)
            {
                if (darts[i].Type <= (int)DartType.Path)
                {
                    continue;
                }

                GameBattleResource.BattleResource.AddCurrentLevelPreloadAsset(
                    Utility.Asset.GetBattlePrefabAsset(darts[i].Image));
            }

            for (var i = 0; i < LevelPrefabAsset.Length; i++)
            {
                GameBattleResource.BattleResource.AddLevelCommonPreloadAsset(
                    Utility.Asset.GetBattlePrefabAsset(LevelPrefabAsset[i]));
            }

            for (var i = 0; i < LevelBattleItemEffectAsset.Length; i++)
            {
                GameBattleResource.BattleResource.AddLevelCommonPreloadAsset(
                    Utility.Asset.GetBattleItemEffectsAsset(LevelBattleItemEffectAsset[i]));
            }

            for (var i = 0; i < LevelCommonMaterialAsset.Length; i++)
            {
                GameBattleResource.BattleResource.AddLevelCommonPreloadAsset(
                    Utility.Asset.GetBattleMaterialAsset(LevelCommonMaterialAsset[i]));
            }

            for (var i = 0; i < LevelTutorialAsset.Length; i++)
            {
                GameBattleResource.BattleResource.AddLevelCommonPreloadAsset(
                    Utility.Asset.GetBattleTutorialAsset(LevelTutorialAsset[i]));
            }

            for (var i = 0; i < LevelItemEffects.Length; i++)
            {
                GameBattleResource.BattleResource.AddLevelCommonPreloadAsset(
                    Utility.Asset.GetItemEffectsAsset(LevelItemEffects[i]));
            }

            // Progress reports drive the slider, and the success callback sets the flag OnUpdate
            // waits for; the current level is recorded right after the preload starts.
            GameBattleResource.BattleResource.StartPreLoadAsset(LoadingProgress, LoadingSuccess);
            Logic.Common.RefreshCurrentLevel(level.Id);
        }

        private void UnloadAsset()
        {
            GameBattleResource.BattleResource.UnloadAllLevel();
            // Unloading reports success straight away, so completion waits only on the countdown.
            LoadingSuccess();
        }

        private void LoadingProgress(float progress)
        {
            mProgressSlider.value = progress;
        }

        private void LoadingSuccess()
        {
            mProgressSlider.value = 1f;
            isLoadingComplete = true;
        }

        private IEnumerator ShowLoading()
        {
            for (var i = 0; i < 60; i++)
            {
                yield return new WaitForEndOfFrame();
                mProgressSlider.value = (float)(i + 1) / 60;
            }

            isLoadingComplete = true;
        }

        private void LoadingComplete()
        {
            if (mloadingParam.loadingComplete != null)
            {
                // For a preload started from LevelUIForm, the payload is the DRLevels row, which
                // the callback passes on to open the battle form.
                mloadingParam.loadingComplete.Invoke(mloadingParam.userData);
            }

            OnClosePreviewUI(null);
        }

        protected internal override void OnClose(object userData)
        {
            base.OnClose(userData);
            animationTime = 0.6f;
            mProgressSlider.value = 0;
            // Clearing the flag stops a reused form from finishing as soon as its next countdown
            // ends, before its new job has succeeded.
            isLoadingComplete = false;
            RewindAnimation();
        }

        protected internal override void OnClosePreviewUI(object data)
        {
            base.OnClosePreviewUI(data);
            GameUIManager.Instance.CloseUI(this);
        }
    }
}
