/*
 * Produces a shareable referral link for the player's referral code through the Firebase Dynamic
 * Links short-link service. When ReferralManager already holds a link, it is answered straight
 * away. Otherwise a code is taken or randomly generated, a long link embedding it is posted, and
 * the shortLink from the JSON reply is returned. Answers go straight to APIManager's static
 * complete and fail delegates, with the code as the extra argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CreateLinkApiProxy : IAPIProxy
{
    private int _instanceId;
    
    private List<string> _interestedActions = new List<string>() { APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK};
    
    public List<string> interestedActions { get { return _interestedActions;} }
    
    public int instanceId
    {
        get { return _instanceId; }
        set { _instanceId = value; }
    }
    
    private string _myCode;
    
    public void ReportAction(string actionName, BuildPlatform platform, params object[] args)
    {
        Debug.Log("SendReferralInviteApiProxy "+actionName);

        _myCode = Singleton<ReferralManager>.Instance.ReferralCode;
        
        // args are ignored; the decision rests only on ReferralManager's stored link and code.
        if (string.IsNullOrEmpty(Singleton<ReferralManager>.Instance.ReferralLink))
        {
            //if I dont have any link
            if (string.IsNullOrEmpty(_myCode))
            {
                //and no code
                _myCode = GetRandomReferralCode();
            }
            
            CreateLink();
        }
        else
        {        
            //I have a link     
            if (APIManager.OnAPIActionComplete != null)
            {
                APIManager.OnAPIActionComplete(APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK, this,  Singleton<ReferralManager>.Instance.ReferralLink, _myCode);    
            }
        }
    }

    public void Start()
    {
    }

    private void CreateLink()
    {
        var longDynamicLink = "https://links.example/?link=http://game-site.example/?referral="+_myCode+"&apn=com.youdagames.pokerworld&ibi=com.youdagames.pokerworld&isi=YOUR_APP_STORE_ID";
        var jsonString = "{\"longDynamicLink\": \""+longDynamicLink+"\"}";


        Debug.Log("CreateLink longDynamicLink= " + longDynamicLink);
        Debug.Log("CreateLink jsonString= " + jsonString);
        
        // DYNAMIC_LINKS_URL (e.g. "http://127.0.0.1:8080") names another server for the same path.
        string url = "https://firebasedynamiclinks.googleapis.com/v1/shortLinks?key=YOUR_FIREBASE_API_KEY";
        string server = Environment.GetEnvironmentVariable("DYNAMIC_LINKS_URL");
        if (!string.IsNullOrEmpty(server))
        {
            url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }
        Request request = Request.Make(url, jsonString,true);
        request.OnComplete += OnComplete;
        request.OnError += OnError;        
    }
    
    private static System.Random random = new System.Random();

    private string GetRandomReferralCode()
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz";
        // Eight characters drawn from 62 letters and digits give 62^8, about 2.2e14, possible
        // codes. Letters and digits need no escaping in the link or the JSON body.
        return new string(Enumerable.Repeat(chars, 8)
            .Select(s => s[random.Next(s.Length)]).ToArray());
    }
    
    private void OnError(Request obj)
    {
        if (APIManager.OnAPIActionFail != null)
        {
            APIManager.OnAPIActionFail(APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK, this, obj.www.error);
        }
    }

    private void OnComplete(Request obj)
    {
        // JsonUtility fills the public fields whose names match the reply's keys; previewLink is
        // only logged.
        CreateLinkResponse res = JsonUtility.FromJson<CreateLinkResponse>(obj.www.text);
        
        Debug.Log("Link Complete: "+res.shortLink+" "+res.previewLink);
        if (APIManager.OnAPIActionComplete != null)
        {
            APIManager.OnAPIActionComplete(APIActionList.REFER_FRIEND_CREATE_REFERRAL_LINK, this, res.shortLink, _myCode);
        }
    }
}

/// <summary>
/// Field names must match the JSON keys of the short-link reply for JsonUtility to fill them.
/// </summary>
public class CreateLinkResponse
{
    public string shortLink;
    public string previewLink;
}
