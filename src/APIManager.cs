/*
 * Creates API connectors for the current build platform and routes named actions to them. Callers
 * first register connector type names with AddAPIProxy, then call Init, which creates and starts
 * each connector whose platform list contains platform. Each connector reports startup through
 * APIReady, and OnAPIManagerReady fires once every connector in the list has reported, whether it
 * succeeded or failed. ReportAPIAction counts and dispatches to interested connectors, and each
 * CompleteAPIAction or FailAPIAction lowers that count until OnEventActionFinished fires for the
 * action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class APIManager:Singleton<APIManager>
{
    private BuildPlatform _platform;
    public BuildPlatform platform
    {
        get { return _platform; }
        set { _platform = value; }
    }

    public delegate void ApiActionCompleteDelegate(string actionName, IAPIProxy apiProxy, string message, params object[] args);
    public delegate void ApiActionFailDelegate(string actionName, IAPIProxy apiProxy, string message, params object[] args);

    public static System.Action OnAPIManagerReady;

    public static System.Action OnAPIReady;

    public static System.Action OnAPIFailed;

    public static ApiActionCompleteDelegate OnAPIActionComplete;
    public static ApiActionFailDelegate OnAPIActionFail;

    private Dictionary<string, List<BuildPlatform>> _apisToInit = new Dictionary<string, List<BuildPlatform>>();

    private List<IAPIProxy> _apiList = new List<IAPIProxy>();
    public List<IAPIProxy> apiList { get { return _apiList;}}

    /// <summary>
    /// For each action name, how many connector answers are still outstanding; it is raised in
    /// ReportAPIAction and lowered in FinishActionControl.
    /// </summary>
    private Dictionary<string,int> _waitingActionDic = new Dictionary<string, int>();

    public static System.Action<string> OnEventActionFinished;

    private Dictionary<IAPIProxy, bool> _readyAPIDic = new Dictionary<IAPIProxy, bool>();
    
    
    public void Init()
    {
        var idCounter = 0;
        // Connectors already in the list from an earlier Init call are not started again, because
        // the start loop begins at this index.
        var firstNewIndex = _apiList.Count;

        //Create API classes

        foreach (var apiItem in _apisToInit)
        {
            var platformList = apiItem.Value;
            for (var i = 0; i < platformList.Count; i++)
            {
                if (platformList[i] == _platform)
                {
                    idCounter++;
                    // The registered string is resolved with Type.GetType, so it must name a type
                    // that lookup can find. Instance ids count from 1 in each Init call.
                    var iInstance = Activator.CreateInstance(Type.GetType(apiItem.Key)) as IAPIProxy;
                    iInstance.instanceId = idCounter;
                    _apiList.Add(iInstance);
                    Debug.Log("APIManager; Init; Started API: "+iInstance+", instanceId:"+iInstance.instanceId);
                    break;   
                }
            }
        }

        // Start only after every connector exists, so a synchronous APIReady sees the full count.
        for (var i = firstNewIndex; i < _apiList.Count; i++)
        {
            _apiList[i].Start();
        }

        // With no connectors, APIReady is never called, so readiness is forwarded here instead.
        if (_apiList.Count == 0)
        {
            //no API was started for this platform, so forward ready.

            if (OnAPIManagerReady != null)
            {
                OnAPIManagerReady();
            }
        }
    }

    public void AddAPIProxy(string apiName, List<BuildPlatform> platforms)
    {
        if (_apisToInit.ContainsKey(apiName))
        {
            Debug.LogError("APIManager; AddAPIProxy; already added "+apiName+" to _apisToInit");
            return;
        }
        
        _apisToInit.Add(apiName, platforms);
    }

    public void APIReady(IAPIProxy api, bool complete = true, string message = "", params object[] args)
    {
        if (_readyAPIDic.ContainsKey(api))
        {
            Debug.LogError("APIManager; Already called APIReady for "+api);
            return;
        }
        
        // A failed start is stored too, so failed connectors still count toward the total below.
        _readyAPIDic[api] = complete;

        if (complete)
        {
            if (OnAPIReady != null)
            {
                OnAPIReady();
            }
        }
        else
        {
            if (OnAPIFailed != null)
            {
                OnAPIFailed();    
            }
        }


        // Counts every entry, whatever its success flag. Example: with three connectors, two ready
        // and one failed, the third APIReady call brings the count to 3 and fires
        // OnAPIManagerReady.
        var readyApiCount = 0;
        foreach (var kvp in _readyAPIDic)
        {
            readyApiCount++;
        }

        if (readyApiCount == _apiList.Count)
        {
            //means all APIs has informed us that they are ready, so call the ready callback.
            if (OnAPIManagerReady != null)
            {
                OnAPIManagerReady();
            }
        }

    }

    public void ReportAPIAction(string actionName, params object[] args)
    {
        // Counts add up across repeated reports of the same action. If no connector is interested,
        // nothing is dispatched and this call raises no finished event.
        if (!_waitingActionDic.ContainsKey(actionName))
        {
            _waitingActionDic[actionName] = 0;
        }

        // Counting every interested connector before any ReportAction runs keeps a synchronous
        // answer from dropping the count to zero early. With two interested connectors the count
        // goes 2, 1, 0 instead of 1, 0.
        List<IAPIProxy> interestedAPIs = new List<IAPIProxy>();
        //First loop is to count interestedAPI.
        for (int i = 0; i < _apiList.Count; i++)
        {
            var iAPIProxy = _apiList[i];
            if (iAPIProxy.interestedActions.IndexOf(actionName) != -1)
            {
                _waitingActionDic[actionName] += 1;
                interestedAPIs.Add(iAPIProxy);
            }
        }

        for (int i = 0; i < interestedAPIs.Count; i++)
        {
            interestedAPIs[i].ReportAction(actionName, _platform, args);
        }
    }
    
    public void CompleteAPIAction(string actionName, IAPIProxy senderAPI, string message = "", params object[] args)
    {
        if (OnAPIActionComplete != null)
        {
            OnAPIActionComplete(actionName, senderAPI, message, args);    
        }
        
        FinishActionControl(actionName);
    }

    public void FailAPIAction(string actionName, IAPIProxy senderAPI, string message, params object[] args)
    {
        if (OnAPIActionFail != null)
        {
            OnAPIActionFail(actionName, senderAPI, message, args);    
        }
        
        FinishActionControl(actionName);
    }

    private void FinishActionControl(string actionName)
    {
        // The indexer throws KeyNotFoundException if the action was never reported through
        // ReportAPIAction. Because the test is <= 0, answers beyond the expected count still raise
        // the finished event.
        _waitingActionDic[actionName] -= 1;

        if (_waitingActionDic[actionName] <= 0)
        {
            if (OnEventActionFinished != null)
            {
                OnEventActionFinished(actionName);
            }
        }
        
    }
}
