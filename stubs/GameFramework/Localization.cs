// Stands in for the framework's LocalizationComponent (UnityGameFramework.Runtime): a dictionary of
// strings by key. The game loads nothing into it (its texts come from I2.Loc), so a key with no
// entry reads as itself.
using System.Collections.Generic;

namespace UnityGameFramework.Runtime
{
    public sealed class LocalizationComponent : GameFrameworkComponent
    {
        readonly Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();

        /// <summary>The value for the key, formatted with args; the key itself when there is none.</summary>
        public string GetString(string key, params object[] args)
        {
            if (key == null || !m_Dictionary.TryGetValue(key, out var value)) return key;
            return args == null || args.Length == 0 ? value : string.Format(value, args);
        }
    }
}
