/*
 * Keeps a registry of UI Text elements with their localization key and format arguments, and
 * rewrites them all when the current language changes. SetParam both records an entry and renders
 * it at once. Update compares the cached language every frame and, on a change, replays SetParam
 * for each live entry.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace BralaVik
{
    /// <summary>
    /// 文本本地化：Text 显示词条在当前语言下的译文（带参数），切换语言时重新显示。
    /// </summary>
    public class LocalizeComponent : GameFrameworkComponent
    {
        /// <summary>
        /// Keyed by Text, so registering the same Text again replaces its key and arguments.
        /// </summary>
        private readonly Dictionary<Text, KeyValuePair<string, object[]>> m_Texts = new Dictionary<Text, KeyValuePair<string, object[]>>();
        private string m_Language;

        public void InitLocalizeTxt(Text text, string key)
        {
            SetParam(text, key);
        }

        /// <summary>
        /// A key with no term is shown as it is.
        /// </summary>
        public void SetParam(Text text, string key, params object[] param)
        {
            m_Texts[text] = new KeyValuePair<string, object[]>(key, param);
            string translation = LocalizationManager.GetTranslation(key) ?? key;
            // Formats only when arguments were passed, so a translation containing braces is shown
            // unchanged when there are none.
            text.text = param.Length > 0 ? string.Format(translation, param) : translation;
        }

        private void Update()
        {
            if (m_Language == LocalizationManager.CurrentLanguage)
            {
                return;
            }

            m_Language = LocalizationManager.CurrentLanguage;
            // Iterates over a copy because SetParam writes back into m_Texts and null entries are
            // removed inside the loop.
            foreach (KeyValuePair<Text, KeyValuePair<string, object[]>> pair in new List<KeyValuePair<Text, KeyValuePair<string, object[]>>>(m_Texts))
            {
                if (pair.Key == null)
                {
                    m_Texts.Remove(pair.Key);
                    continue;
                }

                SetParam(pair.Key, pair.Value.Key, pair.Value.Value);
            }
        }
    }
}
