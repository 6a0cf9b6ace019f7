/*
 * Fills the inherited dropdown with translated names of the available languages and writes the
 * chosen one back to LanguageManager. Start builds the list, adds the change handler and selects
 * the current language. While the dropdown is enabled, a language change rebuilds the names in the
 * new language.
 */
using System.Collections.Generic;

public class LanguageSelector : DropdownSettings
{
    void OnEnable()
    {
        LanguageManager.OnLanguageChanged += UpdateLanguages;
    }

    void OnDisable()
    {
        LanguageManager.OnLanguageChanged -= UpdateLanguages;
    }

    void Start()
    {
        AddLanguages();
        dropdown.onValueChanged.AddListener(OnSetLanguage);
        dropdown.value = LanguageManager.AvailableLanguages.IndexOf(LanguageManager.SelectedLanguage);
    }

    void UpdateLanguages()
    {
        AddLanguages();
    }

    void AddLanguages()
    {
        List<string> items = new List<string>();
        ClearItems();
        for (int i = 0; i < LanguageManager.AvailableLanguages.Count; i++)
        {
            // Each language's upper-cased name is used as a localization key, so the entries
            // appear in the current language.
            items.Add(LanguageManager.GetText(LanguageManager.AvailableLanguages[i].ToString().ToUpper()));
        }
        AddItemsToDropdown(items);
    }

    void OnSetLanguage(int index)
    {
        LanguageManager.SelectedLanguage = LanguageManager.AvailableLanguages[index];
        dropdown.RefreshShownValue();
    }
}
