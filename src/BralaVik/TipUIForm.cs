/*
 * Shows a short tip. The text passed as userData is written to the label, then used as that
 * label's localization key, and the "move" tween plays. OnHideTip closes the form, and OnClose
 * rewinds the tween so the next tip starts from the beginning.
 */
using Game.GameFramework.Extensions.UI;
using BralaVik;
using UnityEngine;
using UnityEngine.UI;

namespace BralaVik
{
    public class TipUIForm : UGuiFormLogic
    {
        [SerializeField]
        private Text mTipText;

        protected internal override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            mTipText.text = userData.ToString();
            GameEntry.LocalizeComponent.InitLocalizeTxt(mTipText, userData.ToString());
            DoPlay("move");
        }

        protected internal override void OnClose(object userData)
        {
            base.OnClose(userData);

            RewindAnimation();
        }

        public void OnHideTip()
        {
            GameUIManager.Instance.CloseUI(this);
        }
    }
}
