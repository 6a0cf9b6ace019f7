/*
 * Supplies the TextMeshPro font for the selected language. The first instance to wake becomes the
 * static instance, and any later one destroys its own GameObject.
 */
using TMPro;
using UnityEngine;

public class TMPFontManager : MonoBehaviour
{
    public static TMPFontManager instance;

    public TMP_FontAsset defaultLanguage;
    public TMP_FontAsset russianLanguage;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Russian gets russianLanguage. English and every other language fall back to defaultLanguage.
    /// </summary>
    public TMP_FontAsset GetCurrentFont()
    {
        SystemLanguage currentLanguage = LanguageManager.SelectedLanguage;

        TMP_FontAsset currentFont = defaultLanguage;

        switch (currentLanguage)
        {
            case SystemLanguage.English:
                currentFont = defaultLanguage;
                break;

            case SystemLanguage.Russian:
                currentFont = russianLanguage;
                break;
        }

        return currentFont;
    }
}
