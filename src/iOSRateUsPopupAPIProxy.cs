using System.Collections.Generic;
using UnityEngine.iOS;

/// <summary>
/// The store's own rate-us prompt on iOS builds, through the engine's store review request. iOS
/// decides whether the prompt is shown, so the action is answered as done once it is asked.
/// </summary>
public class iOSRateUsPopupAPIProxy : IAPIProxy
{
    private int _instanceId;

    private List<string> _interestedActions = new List<string>() {APIActionList.RATEUS_POPUP};

    public int instanceId
    {
        get { return _instanceId; }
        set { _instanceId = value; }
    }

    public List<string> interestedActions { get { return _interestedActions; } }

    public void Start()
    {
        Singleton<APIManager>.Instance.APIReady(this, true, string.Empty);
    }

    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        switch (actionName)
        {
            case APIActionList.RATEUS_POPUP:
                Device.RequestStoreReview();
                Singleton<APIManager>.Instance.CompleteAPIAction(APIActionList.RATEUS_POPUP, this, string.Empty);
                break;
        }
    }
}
