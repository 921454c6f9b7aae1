/*
 * Shows the win screen. It keeps the open data, plays the "start" tween, and rewinds the tweens on
 * close so the next win starts from the beginning. ShowBattleOver closes the form through
 * GameUIManager.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.UI;
using Game.GameFramework.Extensions.UI;
using BralaVik;
using GameFramework.DataTable;
using DG.Tweening;

/// <summary>
/// 实现游戏胜利
/// </summary>
public class WinUIForm : UGuiFormLogic
{
    private object paramData;

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        paramData = userData;
        DoPlay("start");
    }

    public void ShowBattleOver()
    {
        GameUIManager.Instance.CloseUI(this);
 
    }

    protected internal override void OnClose(object userData)
    {
        base.OnClose(userData);
        RewindAnimation();
    }
}
