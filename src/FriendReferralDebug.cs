/*
 * Debug panel that copies referral debug text from FirebaseAPIProxy into a UI Text while active,
 * and reports the referFriendUpdateDebugLog action each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendReferralDebug : MonoBehaviour
{
    public Text output;

    private string _output;

    void Awake()
    {
        Debug.Log("FriendReferralDebug; Awake");

        // The subscription lasts from Awake to OnDestroy, so updates also arrive while the panel
        // is disabled; the handler drops those.
        FirebaseAPIProxy.OnDebugUpdate += OnDebugUpdate;
    }

    void OnDestroy()
    {
        FirebaseAPIProxy.OnDebugUpdate -= OnDebugUpdate;
    }

    void OnDebugUpdate( string text )
    {
        if( gameObject.activeInHierarchy )
            output.text = text;
    }

    void OnEnable()
    {
            Debug.Log("FriendReferralDebug; OnEnable");
        APIManager.Instance.ReportAPIAction("referFriendUpdateDebugLog");
    }
}
