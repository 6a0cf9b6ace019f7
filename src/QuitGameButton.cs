/*
 * Forwards a press of the hamburger menu's quit entry to the same escape event as the escape key.
 */
using UnityEngine;

public class QuitGameButton : MonoBehaviour {
    public void HamburgerQuitPressed () {
        GameEvents.EscapeClicked ();
    }
}
