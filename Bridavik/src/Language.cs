/*
 * Keeps one static, shared table of translations keyed by text key. LoadLang fills it from JSON
 * text, and GetString reads from it for the chosen language. Until LoadLang has run, GetString
 * returns an empty string for every key.
 */
using UnityEngine;
using System.Collections.Generic;

public class Language : MonoBehaviour {

    /// <summary>
    /// Path of languages.json under the streaming assets folder; LoadLang takes the JSON text
    /// itself rather than this path.
    /// </summary>
    public static string FileName = Application.streamingAssetsPath + "/languages.json";
    /// <summary>
    /// Stays null until LoadLang runs, and GetString checks for that.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, BRIDAVIK_LANGUAGE> lang_dict =  null;
    public static string GetString(string key, LanguageEnum.Languages lang)
    {
        if (lang_dict != null)
        {
            switch (lang)
            {
                case LanguageEnum.Languages.EN:
                    // Once the table is loaded, the dictionary indexer throws KeyNotFoundException
                    // for a key that is not in it, in every case here.
                    return lang_dict[key].EN;
                case LanguageEnum.Languages.FR:
                    return lang_dict[key].FR;
                case LanguageEnum.Languages.DE:
                    return lang_dict[key].DE;
                case LanguageEnum.Languages.IT:
                    return lang_dict[key].IT;
                case LanguageEnum.Languages.SP:
                    return lang_dict[key].SP;
                case LanguageEnum.Languages.PO:
                    return lang_dict[key].PO;
                case LanguageEnum.Languages.PR:
                    return lang_dict[key].PR;
                case LanguageEnum.Languages.BPR:
                    return lang_dict[key].BPR;
                case LanguageEnum.Languages.RU:
                    return lang_dict[key].RU;
                case LanguageEnum.Languages.JA:
                    return lang_dict[key].JA;
                case LanguageEnum.Languages.CH:
                    return lang_dict[key].CH;
            }
        }
        // Returned when no table has been loaded, or when the language value matches no case.
        return string.Empty;
    }

    public static void LoadLang(string json)
    {
        // Replaces the whole table, so entries from an earlier load are dropped.
        lang_dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, BRIDAVIK_LANGUAGE>>(json);
    }
}
