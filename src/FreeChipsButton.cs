/*
 * Shows an alert badge on the free chips button when the daily challenge manager reports a change.
 * For cooldown-completed, available or almost-expired notifications with notifications enabled, it
 * also shows the message popup. Changes are ignored while the button is inactive or before any
 * match has been played. Enabling the button clears the badge and asks the manager to check
 * availability; clicking opens the free chips menu and clears the badge.
 */
using UnityEngine;


public class FreeChipsButton : MonoBehaviour
{
    public GameObject alert;

    public FreeChipsMessage message;

    private void Awake()
    {
        DailyChallengeManager.OnChallengeChanged += OnNotification;
        alert.SetActive(false);
    }

    void OnDestroy()
    {
        DailyChallengeManager.OnChallengeChanged -= OnNotification;
    }

    private void OnNotification(DailyChallengeNotificationType dailyNotificationType, DailyChallengeData challengeData)
    {
        if(gameObject.activeInHierarchy && Statistics.Instance.data.totalMatchesPlayed > 0)
        {
            alert.SetActive(true);
            if (challengeData.showNotifications)
            {
                switch (dailyNotificationType)
                {
                    case DailyChallengeNotificationType.COOLDOWN_COMPLETED:
                    case DailyChallengeNotificationType.AVAILABLE:
                    case DailyChallengeNotificationType.AVAILABILITY_ALMOST_EXPIRED:
                        message.Show(dailyNotificationType, challengeData);
                        break;
                }
            }
        }
        else
        {
            return;
        }
    }

    void OnEnable()
    {
       alert.SetActive(false);

       DailyChallengeManager.Instance.DailyChallengeButtonIsAvailable();
    }

    public void OnClick()
    {
        MenuManager.Instance.Show<FreeChipsMenu>();
        alert.SetActive(false);
    }
}
