/*
 * Shows a localized string from LanguageManager on the sibling Text component and redraws it
 * whenever the language changes. ShowText stores its arguments in the public fields, so a redraw
 * repeats the same key, formatting, capitalisation and suffix. An empty key leaves the text as it
 * is.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageText : MonoBehaviour
{
    public string key;
    public bool useCaps;
    public string[] replaceStrings;
    public string textToAppend;

    [Space(40)]
    public bool fixCrumbleText;

    internal Text _textField;

    private void Start()
    {
        if (fixCrumbleText)
        {
            gameObject.AddComponent<CrumbleTextFixer>();
        }

        // Subscribing in Start means a language change before Start is not seen. TryToShowText
        // right after covers that case.
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        TryToShowText();
    }

    private void OnDestroy()
    {
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
    }


    private void OnLanguageChanged()
    {
        TryToShowText();
    }

    private void TryToShowText()
    {
        if (string.IsNullOrEmpty(key) == false)
        {
            ShowText(key, useCaps, textToAppend, replaceStrings);
        }
    }

    public void ClearText()
    {
        // Clearing the key stops later language changes from refilling the field.
        key = string.Empty;
        replaceStrings = null;
        if (_textField == null)
        {
            _textField = GetComponent<Text>();
        }
        _textField.text = string.Empty;
    }

    public void ShowText(string key, bool useCaps = false, string textToAppend = "", params string[] replaceStrings)
    {
        this.key = key;
        this.useCaps = useCaps;
        this.textToAppend = textToAppend;
        this.replaceStrings = replaceStrings;

        if (_textField == null)
        {
            _textField = GetComponent<Text>();
        }
        if (_textField != null)
        {
            string text = LanguageManager.GetText(key);

            if (replaceStrings != null)
            {
                // Formatting runs before upper-casing, so inserted strings are capitalised too.
                // The suffix is added afterwards and keeps its case.
                text = string.Format(text, replaceStrings);
            }

            if (useCaps)
            {
                text = text.ToUpper();
            }

            if (textToAppend != string.Empty)
            {
                text = text + textToAppend;
            }
            _textField.text = text;
        }
        else
        {
            Debug.LogErrorFormat("LanguageText: textfield could not be found!");
        }
    }
}
