/*
 * UI form logic for the battle loading screen, whose open handling only runs the base
 * UGuiFormLogic behavior and adds nothing of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using GameFramework;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using Game.GameFramework.Extensions;
using Game.GameFramework.Extensions.Event;
using Game.GameFramework.Extensions.UI;
using Game.GameFramework.Extensions.Resource;

public class BattleLoadingUIForm : UGuiFormLogic
{
    public BattleLoadingUIForm()
	{
	}

    protected internal override void OnOpen(object userData)
    {
        base.OnOpen(userData);
    }
}
