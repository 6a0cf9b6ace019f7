/*
 * Forwards a mouse click on this label to the assigned boat spot's click handler.
 */
using UnityEngine;

public class BoatLabel : MonoBehaviour
{
    [SerializeField]
    private BoatSpot boatSpot;


    private void OnMouseDown()
    {
        boatSpot.OnMouseDown();
    }
}
