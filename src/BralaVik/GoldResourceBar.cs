/*
 * Resource bar whose InitUI, run by the base form on open and on every refresh event, writes the
 * current gold total and clears the title text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BralaVik
{
    public class GoldResourceBar : AbsResourceBarUIForm
    {
        protected internal override void OnInit(object data)
        {
            base.OnInit(data);
        }

        protected override void InitUI()
        {
            if (mGoldNumText != null)
            {
                mGoldNumText.text = Logic.Common.Gold.ToString();
            }

            mLanguageText.text = string.Empty;
        }
    }
}
