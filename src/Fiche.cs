using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chip image in a row of a chip stack.
/// </summary>
public class Fiche : MonoBehaviour
{
    [SerializeField] private Image m_Image;

    public void SetFicheSprite(Sprite sprite)
    {
        m_Image.sprite = sprite;
        m_Image.enabled = true;
    }

    public void ClearFiche()
    {
        m_Image.sprite = null;
        m_Image.enabled = false;
    }

    /// <summary>
    /// Chips of a row sit on top of each other, each offset higher than the one below.
    /// </summary>
    public void SetHeightOffset(float offset)
    {
        RectTransform rect = transform as RectTransform;
        if (rect != null)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, offset);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, offset, transform.localPosition.z);
        }
    }
}
