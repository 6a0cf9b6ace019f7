/*
 * Click handler that opens LastHandMenu through MenuManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LastHandMenuButton : MonoBehaviour
{
    public void OnClick()
    {
        MenuManager.Instance.Show<LastHandMenu>();
    }
}
