/*
 * Keeps the game's key-value save data as one JSON object in SaveData.json under Unity's
 * persistentDataPath, shared through the single instance. The Data property reads the file on
 * first use. It reads it again when the path changes, or when a non-empty cache finds the file
 * gone. KeyExists and Load read from the cache; Save updates one key and rewrites the whole file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace BralaVik.Utility
{
    /// <summary>
    /// 存档：一个 JSON 文件，首次使用时读取，每次保存时写入。
    /// </summary>
    public class SaveData
    {
        public static readonly SaveData instance = new SaveData();

        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        private Dictionary<string, JsonElement> m_Data;
        private string m_FilePath;

        private SaveData()
        {
        }

        private Dictionary<string, JsonElement> Data
        {
            get
            {
                // The file is read again when persistentDataPath points somewhere else or the file
                // has been deleted.
                string path = Path.Combine(UnityEngine.Application.persistentDataPath, "SaveData.json");
                // With an empty cache the existence check short-circuits, so the file is only read
                // again after a change of path.
                if (m_Data == null || m_FilePath != path || (m_Data.Count > 0 && !File.Exists(path)))
                {
                    m_FilePath = path;
                    m_Data = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }

                return m_Data;
            }
        }

        public bool KeyExists(string key)
        {
            return Data.ContainsKey(key);
        }

        /// <summary>
        /// A missing key gives default(T).
        /// </summary>
        public T Load<T>(string key)
        {
            JsonElement value;
            if (!Data.TryGetValue(key, out value))
            {
                return default(T);
            }

            return value.Deserialize<T>(s_Options);
        }

        public void Save<T>(string key, object value)
        {
            // Reading Data first also sets m_FilePath, which the write below needs. The value is
            // stored as a JsonElement typed by T, so Load with the same T reads it back.
            Data[key] = JsonSerializer.SerializeToElement(value, typeof(T), s_Options);
            Directory.CreateDirectory(Path.GetDirectoryName(m_FilePath));
            // The whole dictionary is written every time, not only the key that changed.
            File.WriteAllText(m_FilePath, JsonSerializer.Serialize(m_Data));
        }
    }
}
