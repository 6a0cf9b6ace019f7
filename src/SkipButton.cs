/*
 * When clicked, skips the poker round only if this object's CanvasGroup is fully opaque, then
 * deactivates the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
     
    }
    
    void Update()
    {
        
    }

    public void ButtonClicked()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg.alpha != 1)
            return;

        PokerEventHandler.SkipRound();
        gameObject.SetActive(false);
    }
}
