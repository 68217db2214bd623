using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Strings from Resources/Language/{data.customLanguage}.txt, one key=value a line; English when no
/// language is set.
/// </summary>
public class Language : MonoBehaviour
{
    public static Language instance;

    Dictionary<string, string> strings = new Dictionary<string, string>();

    void Awake()
    {
        instance = this;
        string language = string.IsNullOrEmpty(Service.instance.data.customLanguage) ? "en" : Service.instance.data.customLanguage;
        TextAsset file = Resources.Load<TextAsset>("Language/" + language);
        foreach (string line in file.text.Split('\n'))
        {
            string[] pair = line.Split('=', 2);
            if (pair.Length == 2)
            {
                strings[pair[0].Trim()] = pair[1].Trim();
            }
        }
    }

    /// <summary>
    /// An unknown key gives the key back.
    /// </summary>
    public string GetString(string key)
    {
        return strings.TryGetValue(key, out string value) ? value : key;
    }
}
