using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forces the text component to rebuild when the scene changes or a menu is closed,
/// so text using font fallback is not left rendered at size 0
/// </summary>
public class CrumbleTextFixer : MonoBehaviour
{
    private Text m_TextComponent;

	private void Start ()
    {
        GetOrAddTextComponent();
        AddListeners(true);
    }

    private void OnDestroy()
    {
        AddListeners(false);
    }

    private void GetOrAddTextComponent()
    {
        m_TextComponent = GetComponent<Text>();
        if (m_TextComponent == null) 
        {
            m_TextComponent = gameObject.AddComponent<Text>();
        }
    }

    private void AddListeners(bool add)
    {
        if (add)
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            MenuManager.OnMenuHide += OnMenuHide;
        }
        else
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            MenuManager.OnMenuHide -= OnMenuHide;
        }
    }

    private void OnMenuHide(string menuName)
    {
        UpdateTextString();
    }

    private void OnSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        UpdateTextString();
    }

    /// <summary>
    /// Assigning an empty string and then the old value forces the Text to rebuild even though its
    /// value ends unchanged.
    /// </summary>
    private void UpdateTextString()
    {
        var originalText = m_TextComponent.text;
        m_TextComponent.text = string.Empty;
        m_TextComponent.text = originalText;
    }
}
