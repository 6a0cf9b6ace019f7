/*
 * Opens the help URL from GameConfig through Application.OpenURL whenever OnClick is invoked.
 */
using UnityEngine;

public class FAQButton : MonoBehaviour
{
    public void OnClick ()
    {
        Application.OpenURL(GameConfig.HELPSHIFT_URL);
    }
}
