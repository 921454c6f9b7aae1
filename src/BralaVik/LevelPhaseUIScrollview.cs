/*
 * Builds the scrolling level list as a flat tree of chapter header rows and level rows that hold
 * up to five levels each. SplitLevelDataTable builds mLevelTreeDatas first. GetShowItemSize then
 * maps visible row numbers to tree indices in QueryItemShowIndex: every header is kept, and level
 * rows are kept only for unlocked chapters. LoopListView2 asks OnGetItemByIndex for each visible
 * row through that map. On the first InitLevels the content is tweened to the header of the
 * chapter that holds the target level. Later calls only update the row count and jump to that row.
 */
using DG.Tweening;
using SuperScrollView;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BralaVik {
    public class LevelPhaseUIScrollview : MonoBehaviour {
        [SerializeField]
        private float mDelayAnimation;
        [SerializeField]
        private Ease mEaseType;

        /// <summary>
        /// Set to OnListviewComplete in InitLevels and not read in this class.
        /// </summary>
        private Action onInitComplete;
        //存放实际显示的数据在整个数据集中的索引  
        private Dictionary<int, int> QueryItemShowIndex = new Dictionary<int, int>();

        private LoopListView2 loopListView;
        /// <summary>
        /// Header count plus level-row count, which is the length of mLevelTreeDatas.
        /// </summary>
        private int treeDataCount;
        private int phaseIdIndex;
        private int rowCount;
        private LevelTreeData[] mLevelTreeDatas = null;

        /// <summary>
        /// ResetMovePosition fills these. endMovePosition is the summed height of the rows above
        /// the target header, maxScrollContentHeight is the height of all visible rows, and
        /// moveIndex is the number of rows above the target header.
        /// </summary>
        private float endMovePosition;
        private float maxScrollContentHeight;
        private int moveIndex;
        private bool beginMoveScroll;



        /// <summary>
        /// Targets the level after the highest cleared one when that level is unlocked, otherwise
        /// the highest cleared level. With GetMaxId 12 and level 13 unlocked, the target is 13.
        /// </summary>
        public void InitLevels() {
            var maxLevel = Logic.Level.GetMaxId() + 1;
            if (!Logic.Level.IsUnlockLevel(maxLevel)) {
                maxLevel = Logic.Level.GetMaxId();
            }
            SplitLevelDataTable();

            rowCount = GetShowItemSize();
            ResetMovePosition(maxLevel);
            onInitComplete = OnListviewComplete;
            // Only the first call finds the list view, initializes it and plays the scroll
            // animation.
            if (loopListView == null) {
                loopListView = this.GetComponentInChildren<LoopListView2>();
                InitScrollview();
                MoveScrollViewToItemIndex();
            } else {
                // Chapters unlocked since the last call change the row count.
                loopListView.SetListItemCount(rowCount, false);
                loopListView.RefreshAllShownItem();
                loopListView.MovePanelToItemIndex(moveIndex, 0);
            }
        }

        private void InitScrollview() {
            if (loopListView == null) {
                return;
            }
            phaseIdIndex = -1;
            // Registers OnGetItemByIndex as the row factory for rowCount visible rows.
            loopListView.InitListView(rowCount, OnGetItemByIndex);
        }


        /// <summary>
        /// Example: chapter A is unlocked with two level rows and chapter B is locked with one,
        /// giving the tree [A, a1, a2, B, b1]. Keys 0 to 3 map to tree indices 0 to 3, b1 is
        /// dropped, and the method returns 4.
        /// </summary>
        private int GetShowItemSize() {
            QueryItemShowIndex.Clear();

            int curShowIndex = 0;
            for (int i = 0; i < mLevelTreeDatas.Length; ++i) {
                var levelData = mLevelTreeDatas[i];

                if (Logic.Level.IsUnlockPhase(levelData.PhaseId)) {
                    QueryItemShowIndex.Add(curShowIndex, levelData.RowIndex);
                    ++curShowIndex;
                } else {
                    if (!levelData.IsChild) {
                        QueryItemShowIndex.Add(curShowIndex, levelData.RowIndex);
                        ++curShowIndex;
                    }
                }
            }
            return curShowIndex;
        }
        private void ResetMovePosition(int levelId) {
            moveIndex = 0;
            endMovePosition = 0;
            maxScrollContentHeight = 0;
            // Takes the chapter of the target level from the level data table.
            var phase = GameEntry.DataTable.GetDataTable<DRLevels>().GetDataRow(levelId).Phase;
            bool isFind = false;
            // Rows are summed in the dictionary's enumeration order. With header A unlocked (130)
            // and rows a1 and a2 (140 each) above header B, moveIndex becomes 3 and
            // endMovePosition becomes 410.
            foreach (var index in QueryItemShowIndex.Keys) {
                var treeData = mLevelTreeDatas[QueryItemShowIndex[index]];

                if (!isFind) {
                    if (treeData.IsChild == false && treeData.PhaseId == phase) {
                        isFind = true;
                    } else {
                        moveIndex++;
                        endMovePosition += GetItemSize(treeData);
                    }
                }
                maxScrollContentHeight += GetItemSize(treeData);
            }
        }
        private void MoveScrollViewToItemIndex() {
            if (QueryItemShowIndex.Count < 2) {
                return;
            }
            if (moveIndex > 1) {
                // This changes DOTween's global default ease, so tweens created afterwards also
                // use it.
                DOTween.defaultEaseType = mEaseType;
                float viewHeight = loopListView.ScrollRect.GetComponent<RectTransform>().rect.height;
                // Clamps the offset so the view does not run past the end of the content. With end
                // 410, view 800 and total 1000, the offset becomes 200.
                if (endMovePosition + viewHeight > maxScrollContentHeight) {
                    endMovePosition = maxScrollContentHeight - viewHeight;
                }

                GameFramework.Log.Info("endMovePosition:{0}", endMovePosition);

                loopListView.ScrollRect.elasticity = 0;
                // Elasticity is turned off and the content height is set to endMovePosition plus
                // 100 before the list is moved to row 0 and the tween starts.
                loopListView.ScrollRect.content.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, endMovePosition + 100.0f);
                loopListView.MovePanelToItemIndex(0, 0);

                var targetPos = loopListView.ScrollRect.content.localPosition;
                // The ScrollRect stays disabled for mDelayAnimation seconds, so it does not move
                // the content during the tween. RecoverScrollRect then re-enables it and sets
                // elasticity back to 0.1.
                loopListView.ScrollRect.enabled = false;
                StartCoroutine(RecoverScrollRect());
                // Tweens the content's local position to y = endMovePosition over mDelayAnimation
                // seconds and keeps x.
                DOTween.To(() => {
                    return loopListView.ScrollRect.content.localPosition;
                }, y => {
                    loopListView.ScrollRect.content.localPosition = y;
                }, new Vector3(targetPos.x, endMovePosition), mDelayAnimation);
            }
        }

        private IEnumerator RecoverScrollRect() {
            yield return new WaitForSeconds(mDelayAnimation);
            loopListView.ScrollRect.enabled = true;
            loopListView.ScrollRect.elasticity = 0.1f;
        }

        /// <summary>
        /// Heights used only for the scroll offset. A level row is 140 when its chapter is unlocked
        /// and 0 otherwise. A header is 415 when locked and 130 when unlocked.
        /// </summary>
        private float GetItemSize(LevelTreeData treeData) {
            if (treeData.IsChild) {
                return treeData.IsLock ? 0 : 140;
            }
            return treeData.IsLock ? 415 : 130;
        }
        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 view, int rowIndex) {
            if (rowIndex < 0) {
                return null;
            }
            // Despite its name, this holds the index into mLevelTreeDatas that the visible row
            // maps to.
            int curShowIndex = QueryItemShowIndex[rowIndex];
            var treeData = mLevelTreeDatas[curShowIndex];
            LoopListViewItem2 item = null;
            if (!treeData.IsChild) {
                item = NewLoopViewPhaseItem(treeData);
            } else {
                // A level row is built only for an unlocked chapter. Otherwise the method returns
                // null.
                if (Logic.Level.IsUnlockPhase(treeData.PhaseId)) {
                    item = NewLoopViewLevelItem(treeData);
                }
            }
            return item;
        }

        private LoopListViewItem2 NewLoopViewPhaseItem(LevelTreeData treeData) {
            LoopListViewItem2 item = loopListView.NewListViewItem("LevelPhaseItems");
            var phaseItem = item.GetComponent<LevelPhaseItem>();
            phaseItem.InitPhase(treeData.PhaseId);
            // Unlocking a chapter from its header calls OnUnlockPhaseClicked, which rebuilds the
            // visible rows so the chapter's level rows appear.
            phaseItem.SetUnlockPhaseHandler(OnUnlockPhaseClicked);
            return item;
        }
        private LoopListViewItem2 NewLoopViewLevelItem(LevelTreeData treeData) {
            LoopListViewItem2 item = loopListView.NewListViewItem("LevelItems");
            var viewGroup = item.GetComponent<LevelItemGroup>();
            // A recycled row may have cells that Refresh hid for a shorter chapter, so all cells
            // are re-activated before Init.
            viewGroup.ResetItemState();
            viewGroup.Init(treeData.PhaseId, treeData.Data);
            return item;
        }

        private void OnListviewComplete() {
        }

        public void OnUnlockPhaseClicked() {
            // Only the visible-row map is rebuilt; mLevelTreeDatas is kept as it is.
            loopListView.SetListItemCount(GetShowItemSize(), false);
            loopListView.RefreshAllShownItem();
        }

        //--------拆分成章节List 和 关卡List
        private void SplitLevelDataTable() {
            var phases = Logic.Level.GetPhaseIds();
            var phaseCount = phases.Count;
            var needAddRow = 0;
            var dict = Logic.Level.GetAllLevels();
            foreach (var item in dict.Keys) {
                var count = dict[item].Count;
                var row = count / 5;
                if (count % 5 > 0) {
                    row += 1;
                }
                needAddRow += row;
            }

            this.treeDataCount = phaseCount + needAddRow;

            mLevelTreeDatas = new LevelTreeData[this.treeDataCount];
            int index = 0;

            for (int i = 0; i < phaseCount; i++) {
                int phaseId = phases[i];
                List<DRLevels> v = Logic.Level.GetPhaseLevels(phaseId);
                mLevelTreeDatas[index] = new LevelTreeData(phaseId, index);
                index++;

                int count = v.Count / 5;
                if (v.Count % 5 > 0) {
                    count += 1;
                }
                for (int j = 0; j < count; j++) {
                    List<DRLevels> list = new List<DRLevels>();
                    for (int m = 0; m < 5; m++) {
                        int t = j * 5 + m;
                        if (t < v.Count) {
                            list.Add(v[t]);
                        } else {
                            break;
                        }
                    }
                    // A row is created only when at least one level remains, so list[0] exists.
                    // RowIndex is the row's own position in the tree.
                    mLevelTreeDatas[index] = new LevelTreeData(phaseId, index, list[0].Id, list[list.Count - 1].Id, list);
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// One tree row: a chapter header when IsChild is false, or a row of up to five levels when it
    /// is true. IsLock records the chapter's unlock state when the row is built.
    /// </summary>
    public class LevelTreeData {
        public int PhaseId;
        public bool IsLock;
        public int RowIndex;
        public int BeginLevelId;
        public int EndLevelId;
        public bool IsChild;

        public List<DRLevels> Data;

        public LevelTreeData(int id, int rowIndex, bool isChild, int beginLevel, int endLevel, List<DRLevels> data) {
            PhaseId = id;
            IsLock = !Logic.Level.IsUnlockPhase(id);
            RowIndex = rowIndex;
            IsChild = isChild;
            BeginLevelId = beginLevel;
            EndLevelId = endLevel;
            Data = data;
        }

        public LevelTreeData(int phaseId, int rowIndex) :
            this(phaseId, rowIndex, false, 0, 0, null) {
        }

        public LevelTreeData(int phaseId, int rowIndex, int beginLevel, int endLevel, List<DRLevels> data) :
            this(phaseId, rowIndex, true, beginLevel, endLevel, data) {
        }

    }
}
