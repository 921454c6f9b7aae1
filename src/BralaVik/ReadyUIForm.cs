/*
 * Start prompt. Opening plays the "guid" animation and the game-start sound; OnStartGame fires a
 * UIStart bridge event to the game side and closes the form; closing rewinds the animation.
 */
using UnityEngine;

namespace BralaVik
{
    public class ReadyUIForm : Game.GameFramework.Extensions.UI.UGuiFormLogic
    {
        protected internal override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            DoPlay("guid");
            GameSoundManager.Instance.PlayUISound("Effect_UI_GameStart", false);
        }

        public void OnStartGame()
        {
            GameEntry.Event.Fire(this, new UItoGameEvent(BridgeState.UIStart));
            GameUIManager.Instance.CloseUI(this);
        }

        protected internal override void OnClose(object userData)
        {
            base.OnClose(userData);
            RewindAnimation();
        }
    }
}
