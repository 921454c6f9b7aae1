/*
 * Holds the names the UI code passes to GameUIManager to open and close forms, resource bars, the
 * video coin popup and the tip message form. Each value is the key the manager receives, so
 * editing a string changes which form a call refers to even if the field name stays the same. The
 * spellings are used as they stand.
 */
using Game.GameFramework.Extensions.UI;

namespace BralaVik
{
    /// <summary>
    /// 界面名称
    /// </summary>
    public class UINameConst
    {
        public static readonly string StartUI = "U_StartUI";
        public static readonly string LevelUI = "U_CheckpointUI";
        public static readonly string BattleUI = "U_BattleUI";
        public static readonly string EndUI = "U_EndUI";
        public static readonly string LoadUI = "U_LoadUI";
        public static readonly string OpenRewardUI = "U_OpenRewardUI";
        public static readonly string ReadyUI = "U_ReadyUI";
        public static readonly string ReviewRewardUI = "U_ReviewRewadUI";
        public static readonly string SettingUI = "U_SettingUI";
        public static readonly string ShopUI = "U_ShoplUI";
        public static readonly string WinUI = "U_WinUI";
        public static readonly string BuyItemUI = "U_BuyItemsUI";
        public static readonly string LifeItemsUI = "U_LifeItemsUI";

        /// <summary>
        /// These two are closed through CloseResourceBar rather than CloseUI.
        /// </summary>
        public static readonly string GoldResourceBarUI = "U_TitleGoldBartUI";
        public static readonly string StarResourceBarUI = "U_TitleStartBartUI";
        public static readonly string VideoCoinUI = "U_VideoCoinUI";
        public static readonly string TipMessageUI = "U_TipMessageUI";
    }
}
