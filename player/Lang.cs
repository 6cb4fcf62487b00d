using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The message texts of LangSystem, LangHelp and LangHistory, from Lang/Texts.txt: one line a field,
/// "Script.Field|English|Simplified Chinese|...", 13 languages with the missing ones in English.
/// </summary>
public static class Lang
{
    static Dictionary<string, string[]> texts;

    public static Dictionary<string, string[]> Texts => texts ?? (texts = File.ReadAllLines(Path.Combine(Application.dataPath, "Lang/Texts.txt"))
        .Select(l => l.Split('|')).ToDictionary(p => p[0], p => Enumerable.Range(1, 13).Select(i => p[i < p.Length ? i : 1]).ToArray()));
}
