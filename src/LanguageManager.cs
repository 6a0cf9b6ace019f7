/*
 * Loads each assigned JSON TextAsset as a language table, keyed by the asset's name, and serves
 * localized strings for the selected language. Awake builds the static tables, then selects the
 * saved language or else the system language. It falls back to the default when that language has
 * no table. Setting SelectedLanguage swaps the active table, saves the choice and raises
 * OnLanguageChanged, which listeners such as LanguageText use to redraw. GetText falls back to the
 * default language's entry and then to the key itself.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public delegate void LanguageChangedDelegate();

    /// <summary>
    /// This is static, so subscribers stay attached across scene loads until they remove
    /// themselves.
    /// </summary>
    public static LanguageChangedDelegate OnLanguageChanged;

    private static bool _initialized;
    public List<TextAsset> languages;
    public SystemLanguage defaultLanguage = SystemLanguage.English;
    /// <summary>
    /// Static copy of the default so the static members can use it. Awake copies the inspector
    /// value in through Init.
    /// </summary>
    private static SystemLanguage _defaultLanguage = SystemLanguage.English;

    private static SystemLanguage _selectedLanguage;
    private static JSONObject _currentLanguageData;
    private static Dictionary<string, JSONObject> _availableLanguages;

    private void Awake()
    {
        _availableLanguages = new Dictionary<string, JSONObject>();

        for (int i = 0; i < languages.Count; i++)
        {
            var language = languages[i];
            // Asset names must be unique, because Dictionary.Add throws on a duplicate key. Each
            // name must also match a SystemLanguage member for the Enum.Parse calls below.
            _availableLanguages.Add(language.name, JSONObject.Create(language.text));
        }
        Init(defaultLanguage);
    }

    private void Update()
    {
    }

    public static void ToggleLanguage()
    {
        // Picks the first table whose name differs from the current language, so with two
        // languages it alternates. With one language it does nothing; with more, the pick follows
        // the dictionary's enumeration order.
        foreach (KeyValuePair<string, JSONObject> element in _availableLanguages)
        {
            if (element.Key != _selectedLanguage.ToString())
            {
                SelectedLanguage =
                    (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), element.Key);
                break;
            }
        }
    }

    public static string GetText(object key)
    {
        return GetText(key.ToString());
    }

    public static string GetText(string key, params string[] replaceStrings)
    {
        string text = GetText(key);

        if (replaceStrings != null)
        {
            // Placeholders such as {0} in the looked-up text are filled from replaceStrings in
            // order.
            text = string.Format(text, replaceStrings);
        }
        return text;
    }

    public static string GetText(string key)
    {
        // Before Awake has selected a language, the key itself is returned.
        if (_currentLanguageData == null)
        {
            Debug.LogError("_currentLanguageData = null: _selectedLanguage: " + _selectedLanguage + " System Language is: " + Application.systemLanguage + " key= " + key);
            return key;
        }

        if (!_currentLanguageData.HasField(key))
        {
            Debug.LogError("key not found: _selectedLanguage: " + _selectedLanguage + " Default Language is: " + DefaultLanguage + " key= " + key);
            if (_availableLanguages[DefaultLanguage.ToString()].HasField(key))
            {
                // The "{lb}" marker in stored text becomes a line break here and in the other two
                // lookups.
                key = _availableLanguages[DefaultLanguage.ToString()][key].str.Replace("{lb}", "\n");
            }

            return key;
        }

        string returnValue = _currentLanguageData[key].str.Replace("{lb}", "\n");
        // An empty translation also falls back to the default language's entry, and then to the
        // key.
        if (returnValue != string.Empty && !string.IsNullOrEmpty(returnValue))
        {
            return returnValue;
        }
        if (_availableLanguages[DefaultLanguage.ToString()].HasField(key))
        {
            key = _availableLanguages[DefaultLanguage.ToString()][key].str.Replace("{lb}", "\n");
            return key;
        }
        return key;
    }

    public static SystemLanguage DefaultLanguage
    {
        get
        {
            return _defaultLanguage;
        }
        private set
        {
            _defaultLanguage = value;
        }
    }

    private static void Init(SystemLanguage defaultLanguage)
    {
        DefaultLanguage = defaultLanguage;

        // The choice persists under "systemLanguage". A saved name that is not a SystemLanguage
        // member makes Enum.Parse throw.
        string lastLanguage = Singleton<SaveAndLoadProxy>.Instance.Load("systemLanguage");

        if (string.IsNullOrEmpty(lastLanguage) == false)
        {
            SystemLanguage lastSelectedlanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), lastLanguage);
            SelectedLanguage = lastSelectedlanguage;
        }
        else
        {
            SelectedLanguage = Application.systemLanguage;
        }
    }

    public static System.Globalization.CultureInfo CultureInfoByCurrentLanguage
    {
        get
        {
            // Any language without a case here formats as en-US.
            switch (_selectedLanguage)
            {
                case SystemLanguage.English:
                    return new System.Globalization.CultureInfo("en-US");
                case SystemLanguage.Spanish:
                    return new System.Globalization.CultureInfo("es-ES");
                case SystemLanguage.Italian:
                    return new System.Globalization.CultureInfo("it-IT");
                case SystemLanguage.German:
                    return new System.Globalization.CultureInfo("de-DE");
                case SystemLanguage.French:
                    return new System.Globalization.CultureInfo("fr-FR");
                case SystemLanguage.Portuguese:
                    return new System.Globalization.CultureInfo("pt-PT");
                case SystemLanguage.Russian:
                    return new System.Globalization.CultureInfo("ru-RU");
                default:
                    return new System.Globalization.CultureInfo("en-US");
            }
        }
    }

    public static List<SystemLanguage> AvailableLanguages
    {
        get
        {
            List<SystemLanguage> list = new List<SystemLanguage>();
            foreach (KeyValuePair<string, JSONObject> element in _availableLanguages)
            {
                list.Add((SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), element.Key));
            }
            return list;
        }
    }

    public static SystemLanguage SelectedLanguage
    {
        get
        {
            return _selectedLanguage;
        }
        set
        {
            // An unknown language falls back to DefaultLanguage, whose table must exist or the
            // lookup below throws KeyNotFoundException.
            if (_availableLanguages.ContainsKey(value.ToString()))
            {
                _selectedLanguage = value;
            }
            else
            {
                _selectedLanguage = DefaultLanguage;
            }

            var selectedLanguage = _selectedLanguage.ToString();
            _currentLanguageData = _availableLanguages[selectedLanguage];

            // Every assignment saves, including Init's. When the system language has no table, the
            // default is what gets saved and restored next time.
            Singleton<SaveAndLoadProxy>.Instance.Save("systemLanguage", selectedLanguage);

            if (OnLanguageChanged != null)
            {
                OnLanguageChanged();
            }
        }
    }
}

public class LanguageObject
{
    public bool upperCase;
    public string replacePattern;
    public string replaceString;

    public LanguageObject(bool _upperCase = false, string _replacePattern = "", string _replaceString = "")
    {
        upperCase = _upperCase;
        replacePattern = _replacePattern;
        replaceString = _replaceString;
    }
}
