/*
 * Implements the pointer-up handler with empty bodies, so releasing a pointer here has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class RaiseBarPresetScript : MonoBehaviour, IPointerUpHandler {
    public void OnPointerUp(PointerEventData eventData) {}

    private void Start() {}

    private void Update() {}
}
