// Stands in for the I2 Localization plug-in (I2.Loc): languages and terms read from the tab-separated
// file Assets/GameMain/Localization/I2Languages.txt (header "Key<TAB>English<TAB>Chinese...", then one
// term a line; "\n" in a cell stands for a line break).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSourceData
    {
        internal readonly List<string> languages = new List<string>();
        internal readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
    }

    public static class LocalizationManager
    {
        static List<LanguageSourceData> sources;
        static string current;

        internal static string SourcePath => Application.dataPath + "/GameMain/Localization/I2Languages.txt";

        public static List<LanguageSourceData> Sources { get { Init(); return sources; } }

        public static string CurrentLanguage
        {
            get { Init(); return current; }
            set { if (value != null && GetAllLanguages().Contains(value)) current = value; }
        }

        public static void UpdateSources()
        {
            sources = new List<LanguageSourceData>();
            if (!File.Exists(SourcePath)) return;
            var source = new LanguageSourceData();
            var lines = File.ReadAllLines(SourcePath);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length == 0) continue;
                var cells = lines[i].Split('\t');
                if (source.languages.Count == 0)
                {
                    for (int c = 1; c < cells.Length; c++) source.languages.Add(cells[c].Trim());
                    continue;
                }
                var texts = new string[source.languages.Count];
                for (int c = 1; c < cells.Length && c <= texts.Length; c++) texts[c - 1] = cells[c].Replace("\\n", "\n");
                source.terms[cells[0]] = texts;
            }
            sources.Add(source);
            if (current == null || !source.languages.Contains(current))
                current = source.languages.Count > 0 ? source.languages[0] : null;
        }

        /// <summary>
        /// skipDisabled is ignored because this stub has no disabled languages, while I2 leaves
        /// disabled languages out when it is true.
        /// </summary>
        public static List<string> GetAllLanguages(bool skipDisabled = true)
        {
            var list = new List<string>();
            foreach (var s in Sources)
                foreach (var l in s.languages)
                    if (!list.Contains(l)) list.Add(l);
            return list;
        }

        // Missing term gives null; an empty cell falls back to the first non-empty language.
        public static string GetTranslation(string Term)
        {
            if (Term == null) return null;
            foreach (var s in Sources)
            {
                if (!s.terms.TryGetValue(Term, out var texts)) continue;
                int i = s.languages.IndexOf(current);
                if (i >= 0 && !string.IsNullOrEmpty(texts[i])) return texts[i];
                return Array.Find(texts, t => !string.IsNullOrEmpty(t)) ?? "";
            }
            return null;
        }

        static void Init()
        {
            if (sources == null) UpdateSources();
        }
    }
}
