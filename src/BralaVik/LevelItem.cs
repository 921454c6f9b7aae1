/*
 * Shows one level cell in the level grid. Init takes a level row, gathers the cell's star images
 * and label once, and decides whether the cell is locked from the highest cleared level id. It
 * then picks an icon state and shows the earned stars and the level number. The icon sprite is
 * applied later, when the CommonUI atlas finishes loading; that callback reads the state field
 * SetIcon stored. A click is passed to the parent LevelItemGroup unless the cell is locked.
 */
using Game.UI.Extensions;
using GameFramework.Resource;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BralaVik {
    public class LevelItem : MonoBehaviour {
        [SerializeField]
        private Image IconImage;

        private Text levelText;
        /// <summary>
        /// A child Image counts as a star when its GameObject name contains this text. Stars light
        /// up in GetComponentsInChildren order.
        /// </summary>
        private string StarName = "Image_Star";
        /// <summary>
        /// None and FullStar use the same sprite name, so those two states differ only in the alpha
        /// the atlas callback sets.
        /// </summary>
        private Dictionary<LevelState, string> LevelIconDict;
        private List<GameObject> starObjs;


        private DRLevels level;
        private DRShapes shapes;
        private LevelItemGroup levelItemGroup;

        /// <summary>
        /// Set by LockLevel and read by SetIcon, SetLevelText and OnLevelButtonClick.
        /// </summary>
        bool isLock = false;
        /// <summary>
        /// Written by SetIcon and read later by loadAssetSuccess, so the sprite matches the state
        /// at the time the callback runs.
        /// </summary>
        LevelState state;
        public LevelItem() {
            starObjs = new List<GameObject>();
            LevelIconDict = new Dictionary<LevelState, string>();
            LevelIconDict.Add(LevelState.None, "U_guanqiabeijingkuang");
            LevelIconDict.Add(LevelState.Battle, "U_GuanqiaLvseBGkuang");
            LevelIconDict.Add(LevelState.Lock, "U_locking");
            LevelIconDict.Add(LevelState.FullStar, "U_guanqiabeijingkuang");
        }

        /// <summary>
        /// The parent group is looked up only while unset. A non-empty starObjs means the children
        /// were already scanned, so a reused cell skips the scan.
        /// </summary>
        private void InitComponent() {
            if (levelItemGroup == null) {
                levelItemGroup = transform.GetComponentInParent<LevelItemGroup>();
            }

            // The early return also skips the levelText lookup, so the label found on the first
            // scan is kept.
            if (starObjs.Count > 0) {
                return;
            }
            Image[] transList = gameObject.GetComponentsInChildren<Image>();
            for (int i = 0; i < transList.Length; i++) {
                GameObject obj = transList[i].gameObject;
                if (obj.name.Contains(StarName)) {
                    starObjs.Add(obj);
                }
            }
            levelText = GetComponentInChildren<Text>();
        }

        /// <summary>
        /// LockLevel must run before SetIcon and SetLevelText, because both read isLock.
        /// </summary>
        public void Init(DRLevels level) {
            this.level = level;
            InitComponent();

            LockLevel();
            SetIcon();
            UpdateStar();
            SetLevelText();
        }

        private void SetIcon() {
            if (isLock) {
                state = LevelState.Lock;
            } else {
                var data = Logic.Level.GetLevelData(level.Id);
                if (data == null) {
                    state = LevelState.Battle;
                } else {
                    // More than two stars gives FullStar, otherwise None, which the atlas
                    // callback draws at 30% alpha.
                    state = data.maxStars > 2 ? LevelState.FullStar : LevelState.None;
                }
            }
            // The load is asynchronous. If Init runs again before the callback fires, the callback
            // uses the newer state.
            GameEntry.Resource.LoadAsset(Utility.Asset.GetAtlasAsset("CommonUI"), new LoadAssetCallbacks(loadAssetSuccess));
        }
        private void loadAssetSuccess(string assetName, object asset, float duration, object userData) {
            var mAtlas = (Game.GameFramework.Extensions.Resource.SpriteSheetPack)asset;
            IconImage.sprite = mAtlas.GetSpriteByName(LevelIconDict[state]);
            if (state == LevelState.None) {
                IconImage.color = new Color(1f, 1f, 1f, 0.3f);
            } else {
                IconImage.color = new Color(1f, 1f, 1f, 1f);
            }
        }

        private void SetLevelText() {
            // Pads single-digit ids, so id 7 shows "07" and id 12 shows "12".
            if (level.Id < 10) {
                levelText.text = string.Format("0{0}", level.Id);
            } else {
                levelText.text = level.Id.ToString();
            }
            // A locked cell hides its number.
            levelText.gameObject.SetActive(!isLock);
        }
        private void LockLevel() {
            int maxLevel = Logic.Level.GetMaxId();
            // Only the level right after the highest cleared one is also playable. With GetMaxId
            // 12, level 13 is open and level 14 is locked.
            if (level.Id > maxLevel + 1) {
                isLock = true;
            } else {
                isLock = false;
            }
        }
        /// <summary>
        /// Star i is shown when i &lt; maxStars. With maxStars 2 and three stars, indices 0 and 1
        /// are on and index 2 is off. With no saved data, all stars are off.
        /// </summary>
        private void UpdateStar() {
            var data = Logic.Level.GetLevelData(level.Id);
            int maxStar = 0;
            if (data == null) {
                maxStar = 0;
            } else {
                maxStar = data.maxStars;
            }

            for (int i = 0; i < starObjs.Count; i++) {
                if (maxStar - 1 >= i) {
                    starObjs[i].SetActive(true);
                } else {
                    starObjs[i].SetActive(false);
                }
            }
        }

        public void OnLevelButtonClick() {
            if (isLock) {
                return;
            }
            // If no LevelItemGroup was found among the parents, the click does nothing.
            if (levelItemGroup != null) {
                levelItemGroup.OnLevelItemClick(level);
            }
        }
    }
}
