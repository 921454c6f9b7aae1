/*
 * Fills the star resource bar: it clears the language text, shows the player's gold, and shows the
 * total stars over all levels.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.GameFramework.Extensions.UI;

namespace BralaVik
{
    /// <summary>
    /// 资源
    /// </summary>
    public class StarResourceBar : AbsResourceBarUIForm
    {
        [SerializeField]
        private Text mStarNumText;

        protected override void InitUI()
        {
            int num = 0;
            // UserData, when set and not empty, is parsed with int.Parse, which throws on
            // non-numeric text.
            if (mResourceBarParam.UserData != null && !string.IsNullOrEmpty(mResourceBarParam.UserData.ToString()))
            {
                num = int.Parse(mResourceBarParam.UserData.ToString());
            }
            mLanguageText.text = string.Empty;
            mGoldNumText.text = Logic.Common.Gold.ToString();
            mStarNumText.text = Logic.Level.GetAllLevelStars().ToString();
        }
    }
}
