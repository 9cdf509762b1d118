/*
 * Loads localized strings from JSON text assets under Resources/Languages into one shared table
 * and serves them by key. The first GetInstance call creates the singleton, loads English, then
 * overlays the system language, so keys that language lacks keep their English text. Each
 * successful load overwrites matching keys, records the language name and fires onLoadLanguage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class TextManager
{

    public delegate void OnLoadLanguage(string language);
    public static OnLoadLanguage onLoadLanguage = null;

    private static TextManager instance = null;

    /// <summary>
    /// File names under Resources/Languages, listed in the same order as the display names in
    /// languageNames.
    /// </summary>
    public static string[] languages = new string[]
    {
        "English",              // English              Formal
        "ChineseSimplified",    // 官话/國語            Formal
        "ChineseTraditional",   // 國語/官話            Formal
    };
    public static string[] languageNames = new string[]
    {
        "English",   // English              Formal
        "简体中文",  // 官话/國語            Formal
        "繁體中文",  // 國語/官話            Formal
    };

    private string _language;

    private TextManager() { }

    public string language
    {
        get
        {
            return _language;
        }
    }

    private static Hashtable textTable = null;

    public static TextManager GetInstance()
    {
        if (instance == null)
        {
            instance = new TextManager();
            textTable = new Hashtable();

            instance.LoadLanguage("English");
            // The enum name, such as "ChineseSimplified", is used as the file name; if no such
            // file exists, LoadLanguage returns false and English stays loaded.
            string language = Application.systemLanguage.ToString();
            Debug.Log("Attempting to load system language: " + Application.systemLanguage.ToString());
            instance.LoadLanguage(language); 
        }
        return instance;
    }
    
    public bool LoadLanguage(string filename)
    {
        var path = "Languages/" + filename;
        TextAsset targetFile = (TextAsset)Resources.Load(path, typeof(TextAsset));

        if (targetFile == null)
        {
            Debug.Log(path + " file not found.");
            return false;
        }

        string text = Encoding.UTF8.GetString(targetFile.bytes);
        Dictionary<string, object> root = MiniJsonExtensions.dictionaryFromJson(targetFile.text);
        // The JSON root must hold an object named after the file, so Languages/English needs
        // {"English": {...}}.
        Dictionary<string, object> langTexts = root.ContainsKey(filename) ? (Dictionary<string, object>)root[filename] : null;
        if (langTexts == null)
        {
            Debug.Log("Can't find language " + filename + " in file: " + filename);
            return false;
        }

        foreach (KeyValuePair<string, object> keyValuePair in langTexts)
        {
            string key = keyValuePair.Key;
            // Values must be strings, since this cast throws on any other type.
            string value = (string)keyValuePair.Value;
            
            if (key == null || value == null)
            {
                continue;
            }

            // Turns escape sequences written in the JSON text, such as \n, into real characters.
            value = Regex.Unescape(value);

            // Keys absent from this file keep the text from an earlier load.
            if (textTable.ContainsKey(key))
            {
                textTable[key] = value;
            }
            else
            {
                textTable.Add(key, value);
            }
        }

        Resources.UnloadAsset(targetFile);

        _language = filename;

        if (onLoadLanguage != null)
        {
            onLoadLanguage(_language);
        }

        return true;
    }

    public string GetText(string key)
    {
        if (textTable.ContainsKey(key))
        {
            return (string)textTable[key];
        }
        Debug.Log("UNKNOWN_TEXT_KEY: " + key);
        // A missing key yields this fixed marker instead of null.
        return "UNKNOWN_TEXT_KEY";
    }
}
