/*
 * Sends one blocking form-encoded POST and reports the reply through OnComplete or OnError. Make
 * builds a GameObject with this component and sets url and postString. Start runs later, so
 * callers can subscribe to the events after Make returns. After the request, the GameObject
 * destroys itself, and OnDestroy clears both events.
 */
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System;
using UnityEngine;

public class SteamRequest : MonoBehaviour
{
	public event Action<string> OnComplete;
	public event Action<string> OnError;

	void Start()
	{
		// This sets a process-wide callback, so it also judges certificates for every other
		// request made through ServicePointManager.
		ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);
		WebRequest webRequest = WebRequest.Create(url);
		string s;
		webRequest.Method = "POST";
		s = postString;
		byte[] byte_Array;
		byte_Array = Encoding.UTF8.GetBytes(s);
		webRequest.ContentType = "application/x-www-form-urlencoded";
		webRequest.ContentLength = byte_Array.Length;
		try
		{
			Stream stream = webRequest.GetRequestStream();
			stream.Write(byte_Array, 0, byte_Array.Length);
			stream.Close();

			WebResponse webResponse = webRequest.GetResponse();
			// A response that is not 200 reports an empty error string, not the body.
			if(((HttpWebResponse)webResponse).StatusCode != HttpStatusCode.OK)
			{
				//StatusCode 200: HTTP OK

				OnError?.Invoke(String.Empty);
			}
			else
			{
				stream = webResponse.GetResponseStream();
				StreamReader streamReader = new StreamReader(stream);
				string buffer = streamReader.ReadToEnd();
				streamReader.Close();
				stream.Close();
				webResponse.Close();
				OnComplete?.Invoke(buffer);
			}
		}
		catch (WebException WebEx)
		{
			// When the server sent an error response, its body is passed to OnError; otherwise the
			// exception message is.
			WebResponse Response = WebEx.Response;
			if (Response == null)
			{
				Debug.Log($"SteamRequest; {WebEx.Message}");
				OnError?.Invoke(WebEx.Message);
			}
			else
			{
				using (Stream Stream = Response.GetResponseStream())
				{
					StreamReader Reader = new StreamReader(Stream);
					String error = Reader.ReadToEnd();
					Debug.Log($"SteamRequest; {error}");
					OnError?.Invoke(error);
				}
			}
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Rejects a certificate outright on a name mismatch or a missing certificate. For other policy
	/// errors, each chain status other than RevocationStatusUnknown triggers a rebuild of the chain
	/// with online revocation checks over the whole chain, a one-minute timeout and all
	/// verification flags. Any failed rebuild rejects the certificate. With no errors, or only
	/// unknown-revocation statuses, it accepts.
	/// </summary>
	public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
	{
		bool isOk = true;
		if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
		{
			return false;
		}
		if (sslPolicyErrors != SslPolicyErrors.None)
		{
			for (int i = 0; i < chain.ChainStatus.Length; i++)
			{
				if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
				{
					chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
					chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
					chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
					chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
					bool chainIsValid = chain.Build((X509Certificate2)certificate);
					if (!chainIsValid)
					{
						isOk = false;
					}
				}
			}
		}
		return isOk;
	}

	void OnDestroy()
	{
		OnError = null;
		OnComplete = null;
	}

	public static SteamRequest Make(string url, string parameters)
	{
		GameObject obj = new GameObject("SteamRequest");
		SteamRequest stw = obj.AddComponent<SteamRequest>();
		stw.url = url;
		stw.postString = parameters;
		return stw;
	}

	internal string postString;

	internal WWW www;

	internal string url;

	public string method;
}
