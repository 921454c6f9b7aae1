/*
 * Gives static shortcuts to the framework components. Each property hands its cached field to Get,
 * which asks UnityGameFramework.Runtime.GameEntry for the component when the field is null and
 * stores the answer. All callers share the same cached fields.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace BralaVik
{
    /// <summary>
    /// 游戏入口，挂在启动场景的 GameFramework 物体上。
    /// Components are looked up on first use, and again once the one held has been destroyed.
    /// </summary>
    public class GameEntry : MonoBehaviour
    {
        private static BaseComponent s_Base;
        private static EventComponent s_Event;
        private static ResourceComponent s_Resource;
        private static UIComponent s_UI;
        private static DataTableComponent s_DataTable;
        private static SoundComponent s_Sound;
        private static LocalizationComponent s_Localization;
        /// <summary>
        /// LocalizeComponent is this game's own component, held alongside the framework's
        /// LocalizationComponent.
        /// </summary>
        private static LocalizeComponent s_LocalizeComponent;
        private static SdkComponent s_Sdk;

        public static BaseComponent Base => Get(ref s_Base);

        public static EventComponent Event => Get(ref s_Event);

        public static ResourceComponent Resource => Get(ref s_Resource);

        public static UIComponent UI => Get(ref s_UI);

        public static DataTableComponent DataTable => Get(ref s_DataTable);

        public static SoundComponent Sound => Get(ref s_Sound);

        public static LocalizationComponent Localization => Get(ref s_Localization);

        public static LocalizeComponent LocalizeComponent => Get(ref s_LocalizeComponent);

        public static SdkComponent Sdk => Get(ref s_Sdk);

        /// <summary>
        /// Takes the field by ref, so the lookup result is written back into the static field and
        /// later calls skip the search.
        /// </summary>
        private static T Get<T>(ref T component) where T : GameFrameworkComponent
        {
            if (component == null)
            {
                component = UnityGameFramework.Runtime.GameEntry.GetComponent<T>();
            }

            return component;
        }
    }
}
