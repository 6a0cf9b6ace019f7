using UnityEngine;

/// <summary>
/// The avatar picker panel of the profile menus; the menus only open and close it through their
/// animator.
/// </summary>
public class ProfileMenuAvatarSelector : MonoBehaviour
{
}
