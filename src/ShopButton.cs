using UnityEngine;

/// <summary>
/// Sits on a HUD shop button (chips or tickets) and holds the message bubble that pops up from it.
/// </summary>
public class ShopButton : MonoBehaviour
{
    public ShopButtonMessage shopButtonMessage;
}
