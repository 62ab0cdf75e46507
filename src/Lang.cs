using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public partial class Lang
{
    /// <summary>
    /// Loads Language/localization.json, shipped beside the game, as key -> language -> text.
    /// English is the language until SetLanguage changes it.
    /// </summary>
    public static void Initialize()
    {
        string path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Language", "localization.json");
        Translations = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path));
        if (language == null)
        {
            SetLanguage(LANGUAGE.ENGLISH);
        }
        initialized = true;
    }
}
