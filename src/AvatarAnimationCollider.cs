/*
 * Forwards a mouse press on this collider to its Spot, unless input is locked or the pointer is
 * over UI.
 */
using UnityEngine;
using Facebook.Unity;

public class AvatarAnimationCollider : MonoBehaviour {
    public Spot mySpot;

    void OnMouseDown() {
        if (WorldManager.UserInputLocked || GameManager.Instance.IsPointerOverUIObject())
            return;
    
        mySpot.ClickedSpot();
    }   
}
