/*
 * Empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetSlider : MonoBehaviour
{
}
