// Stand-in for the I2 Localization package's LocalizationManager: it holds the game's language list
// (Lang/Languages.txt in the data folder) and the current language.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static readonly List<List<string>> Sources = new List<List<string>>();
        public static string CurrentLanguage { get; set; }

        public static void UpdateSources()
        {
            Sources.Clear();
            Sources.Add(File.ReadAllLines(Path.Combine(Application.dataPath, "Lang/Languages.txt")).Where(l => l != "").ToList());
        }

        public static List<string> GetAllLanguages()
        {
            if (Sources.Count == 0) UpdateSources();
            return Sources.SelectMany(s => s).Distinct().ToList();
        }

        public static bool HasLanguage(string language) => GetAllLanguages().Contains(language);
    }
}
