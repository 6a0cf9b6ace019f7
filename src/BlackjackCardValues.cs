/*
 * Declares a MonoBehaviour component with no members.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlackjackCardValues : MonoBehaviour
{
}
