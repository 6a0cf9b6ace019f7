/*
 * Exposes a Clicked handler that starts sign-in through the shared GameServicesManager instance.
 */
using UnityEngine;

public class SignInGameServicesButton : MonoBehaviour {


    void Awake() {
        if (GameServicesManager.instance != null) {
            this.gameObject.SetActive(true);
        }
    }

    public void Clicked() {
        GameServicesManager.instance.SignIn();
    }

}
