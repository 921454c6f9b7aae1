/*
 * Holds one row of LevelItem cells. Init collects the cells and either fills them from the given
 * levels or hides the whole row when the chapter is locked. Cell clicks are passed on to the
 * LevelUIForm found among the parents in Start.
 */
using BralaVik;
using System.Collections.Generic;
using UnityEngine;

public class LevelItemGroup : MonoBehaviour {
    public LevelItem[] items { get; private set; }
    private ProcedureMain procedureOwner;
    private LevelUIForm mLevelUIForm;
    private List<DRLevels> levels;

    private void Start() {
        mLevelUIForm = transform.GetComponentInParent<LevelUIForm>();
    }

    public void Init(int phase, List<DRLevels> levels) {
        items = GetComponentsInChildren<LevelItem>();

        if (items == null) {
            return;
        }
        this.levels = levels;
        if (Logic.Level.IsUnlockPhase(phase)) {
            Refresh();
        } else {
            gameObject.SetActive(false);
        }
    }

    public void ResetItemState() {
        if (items != null) {
            for (int i = 0; i < items.Length; i++) {
                items[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Cells past the level count are hidden. With five cells and two levels, cells 2 to 4 are
    /// hidden, and ResetItemState shows them again when the row is reused.
    /// </summary>
    public void Refresh() {
        for (int i = 0; i < items.Length; i++) {
            if (i > levels.Count - 1) {
                items[i].gameObject.SetActive(false);
                continue;
            }
            items[i].Init(levels[i]);
        }
    }

    public void OnLevelItemClick(DRLevels l) {


        // Clicks that arrive before Start, or with no LevelUIForm among the parents, are dropped.
        if (mLevelUIForm) {
            mLevelUIForm.OnLevelClick(l);
        }
    }
}
