/*
 * Level selection screen. OnInit reads every DRLevels row and turns off pixel snapping for its
 * canvas. OnOpen opens the titled resource bar, whose go-back returns to the start screen, and
 * fills the phase scroll view. Choosing a level logs an SDK event and opens the loading form with
 * a preload request; when loading finishes, its callback opens the battle form with that level
 * row. Both exits close the bar and this form through OnClosePreviewUI, given as the open-success
 * callback.
 */
using Game.GameFramework.Extensions.UI;
using GameFramework.DataTable;
using UnityEngine;
using BralaVik;

public class LevelUIForm : UGuiFormLogic
{
    private enum LevelDepthEnum
    {
        Phase,
        Level
    }

    private DRLevels[] mLevels;
    private LevelPhaseUIScrollview phaseScrollview;

    protected internal override void OnInit(object userData)
    {
        base.OnInit(userData);
        var canvas = GetComponent<Canvas>();
        // Overriding lets this canvas ignore the parent canvas's pixel-perfect setting and render
        // without pixel snapping.
        canvas.overridePixelPerfect = true;
        canvas.pixelPerfect = false;
        IDataTable<DRLevels> dtLevels = GameEntry.DataTable.GetDataTable<DRLevels>();
        mLevels = dtLevels.GetAllDataRows();
    }

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        GameUIManager.Instance.OpenResourceBar(
            "U_TitleStartBartUI",
            new ResourceBarParam("Title_Stages",
                string.Empty,
                OnCloseButtonClick), null);
        // The true argument lets the search find an inactive scroll view.
        phaseScrollview = transform.GetComponentInChildren<LevelPhaseUIScrollview>(true);
        ShowLevels();
    }

    public void ShowLevels()
    {
        phaseScrollview.InitLevels();
    }

    private void ShowGameObject(GameObject obj)
    {
        obj.SetActive(true);
    }

    private void HideGameObject(GameObject obj)
    {
        obj.SetActive(false);
    }

    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);
    }

    public void OnLevelClick(DRLevels l)
    {
        // Arguments after the event name are alternating key and value pairs; isEnter marks entry
        // from the list screen.
        GameEntry.Sdk.SendEvent("level_enter",
            "level", l.Id.ToString(),
            "isPass", Logic.Level.GetLevelDataStar(l.Id),
            "isEnter", "list");

        GameUIManager.Instance.OpenLoadingUIForm("U_LoadUI", new LoadingParam(LoadingType.LevelPreload, l, OpenBattleUI), new OpenUISuccessCallback(OnClosePreviewUI));
    }

    private void OpenBattleUI(object userData)
    {
        GameUIManager.Instance.OpenUIForm("U_BattleUI", userData);
    }

    public void OnCloseButtonClick()
    {
        GameUIManager.Instance.OpenUIForm("U_StartUI", "ui", null, new OpenUISuccessCallback(OnClosePreviewUI));
    }

    /// <summary>
    /// The default isReplace of true swaps the bar's whole settings, title and payload included,
    /// while keeping the same go-back handler.
    /// </summary>
    private void RefreshResourceBar(string title, object phase)
    {
        GameEntry.Event.Fire(ResourceBarRefreshEventArgs.EventId, new ResourceBarRefreshEventArgs(
            new ResourceBarParam(title, phase, OnCloseButtonClick)));
    }

    protected internal override void OnClosePreviewUI(object data)
    {
        base.OnClosePreviewUI(data);
        GameUIManager.Instance.CloseResourceBar("U_TitleStartBartUI");
        GameUIManager.Instance.CloseUI(this);
    }
}
