/*
 * Stores sound and music switches and the UI language in save data. Open writes 1 and Close writes
 * 0 under each switch's key, and any stored value above zero reads as on. The language is a plain
 * string, and "English" is returned until one has been saved.
 */
using GameFramework;

namespace BralaVik
{
    public static partial class Logic
    {
        /// <summary>
        /// 设置辅助器
        /// </summary>
        public static class Setting
        {
            public static bool IsSoundOn()
            {
                // Only a stored value above zero counts as on; the switch depends on whatever Load
                // returns for the key.
                return Utility.SaveData.instance.Load<int>("Setting.SoundMuted") > 0;
            }

            public static void OpenSound()
            {
                Utility.SaveData.instance.Save<int>("Setting.SoundMuted", 1);
            }

            public static void CloseSound()
            {
                Utility.SaveData.instance.Save<int>("Setting.SoundMuted", 0);
            }

            public static bool IsMusicOn()
            {
                return Utility.SaveData.instance.Load<int>("Setting.MusicMuted") > 0;
            }

            public static void OpenMusic()
            {
                Utility.SaveData.instance.Save<int>("Setting.MusicMuted", 1);
            }

            public static void CloseMusic()
            {
                Utility.SaveData.instance.Save<int>("Setting.MusicMuted", 0);
            }

            public static string GetLanguage()
            {
                if (Utility.SaveData.instance.KeyExists("Setting.Language"))
                {
                    return Utility.SaveData.instance.Load<string>("Setting.Language");
                }

                // The fallback is returned without being saved, so the key stays absent until
                // SaveLanguage runs.
                return "English";
            }

            public static void SaveLanguage(string language)
            {
                Utility.SaveData.instance.Save<string>("Setting.Language", language);
            }
        }
    }
}
