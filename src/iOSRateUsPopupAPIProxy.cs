using System.Collections.Generic;

/// <summary>
/// The store's own rate-us prompt on iOS builds. No store review service is linked in, so the
/// prompt is answered as done straight away.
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
                Singleton<APIManager>.Instance.CompleteAPIAction(APIActionList.RATEUS_POPUP, this, string.Empty);
                break;
        }
    }
}
