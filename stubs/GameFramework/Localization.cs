// Stands in for the framework's LocalizationComponent (UnityGameFramework.Runtime): a dictionary
// read from text with one "key<TAB>value" a line (blank lines and lines starting with '#' skipped,
// "\n" in a value is a line break).
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class LoadDictionarySuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(LoadDictionarySuccessEventArgs).GetHashCode();
        public override int Id => EventId;
        public string DictionaryAssetName { get; internal set; }
        public object UserData { get; internal set; }
        public override void Clear() { DictionaryAssetName = null; UserData = null; }
    }

    public sealed class LocalizationComponent : GameFrameworkComponent
    {
        readonly Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();

        /// <summary>The value for the key, formatted with args; the key itself when there is none.</summary>
        public string GetString(string key, params object[] args)
        {
            if (key == null || !m_Dictionary.TryGetValue(key, out var value)) return key;
            return args == null || args.Length == 0 ? value : string.Format(value, args);
        }

        public void ParseDictionary(string text)
        {
            foreach (var raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                int tab = line.IndexOf('\t');
                if (tab < 0) throw new GameFrameworkException("Dictionary line '" + line + "' has no tab.");
                m_Dictionary[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
            }
        }

        /// <summary>Loads the text asset through the ResourceComponent, then fires LoadDictionarySuccessEventArgs.</summary>
        public void LoadDictionary(string dictionaryAssetName, object userData = null)
        {
            GameEntry.GetComponent<ResourceComponent>().LoadAsset(dictionaryAssetName, null, new LoadAssetCallbacks((name, asset, duration, data) =>
            {
                ParseDictionary(((TextAsset)asset).text);
                GameEntry.GetComponent<EventComponent>().Fire(this, new LoadDictionarySuccessEventArgs { DictionaryAssetName = name, UserData = data });
            }), userData);
        }
    }
}
