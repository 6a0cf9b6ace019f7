/*
 * Redeems coupon codes typed by the player and grants their rewards. RedeemCoupon screens the code
 * for length and reuse and checks connectivity. GetPromoCodes then fetches the promo definition
 * once, and HandleCouponCode posts the code and device id to the coupon server. ValidateResponse
 * recomputes an HMAC-SHA256 over the request and the returned reward; on a match, ProcessReward
 * applies the reward, records the code and saves. Init must run first, since every path reads the
 * CouponData it loads.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

public class CouponManager : Singleton<CouponManager> {

    #region Class_Elements
    /// <summary>
    /// Redeemed-coupon state shared by every step; it stays null until Init runs Load.
    /// </summary>
    private CouponData data;

	/// <summary>
	/// Promo type recorded once a code longer than the base length is redeemed; while it is
	/// recorded, every further long code is refused.
	/// </summary>
	private const string PROMO_WEBGLDEMO = "PROMO_WEBGLDEMO";
	/// <summary>
	/// Cached promo definition from the first successful fetch; it stays null after a failed fetch,
	/// and then every long code is rejected.
	/// </summary>
	private PromoData _promoData;

	/// <summary>
	/// Raised after a promo code is redeemed, with the code and the promo type.
	/// </summary>
	public static Action<string, string> OnPromoCodeUsed;
	/// <summary>
	/// Holds the code across the asynchronous promo fetch, because the request callbacks receive no
	/// code argument.
	/// </summary>
	private string _codeToRedeem;

	/// <summary>
	/// HMAC key for response signatures; it must equal the server's key, or no signature ever
	/// matches.
	/// </summary>
	private string _sharedSecret = "YOUR_SHARED_SECRET";
	/// <summary>
	/// 64 hex characters of an HMAC-SHA256 digest (32 bytes × 2) plus one trailing promo-active
	/// flag character.
	/// </summary>
	private int _hashLength = 65;
	/// <summary>
	/// Minimum code length. Codes of exactly this length skip the promo check; longer codes must
	/// pass it.
	/// </summary>
	private int _couponLength = 10;
    #endregion

    #region UnityCalls
    // Use this for initialization
    public void Init () {
        Load();
	}
	
	void Start () {
	}

    void Update()
    {

    }	//Unity Update
    #endregion

	#region PrivateMethods

	/// <summary>
	/// Fetches the promo definition only while none is cached; otherwise the pending code is
	/// handled at once. Both request outcomes continue to HandleCouponCode.
	/// </summary>
	public void GetPromoCodes() {
		if(_promoData == null) {
			SteamRequest promoRequest = SteamRequest.Make(GameServerUrl(GameConfig.PROMO_URL), string.Empty);
			promoRequest.OnComplete += PromoRequest_OnComplete;
			promoRequest.OnError += PromoRequest_OnError;
		} else {
			HandleCouponCode(_codeToRedeem);
		}
	}

	/// <summary>
	/// The game's own server is the host of the GameConfig address unless the environment variable
	/// GAME_SERVER_URL (e.g. "http://127.0.0.1:8080") names another; its path is kept.
	/// </summary>
	private static string GameServerUrl(string url) {
		string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(server)) {
			return url;
		}
		// TrimEnd avoids a double slash, because PathAndQuery always starts with "/".
		return server.TrimEnd('/') + new Uri(url).PathAndQuery;
	}

	private void PromoRequest_OnError(string obj)
	{
		// A failed fetch still proceeds: base-length codes need no promo data, while longer codes
		// are then rejected.
		HandleCouponCode(_codeToRedeem);
	}

	private void PromoRequest_OnComplete(string response) {
		// Cached so that later redemptions skip the request.
		_promoData = JsonUtility.FromJson<PromoData>(response);
		HandleCouponCode(_codeToRedeem);
	}

	public void RedeemCoupon(string code) {
		// verificar que tiene el minimo de caracteres sino devolver fail
		//          verificar que no se hay usado la misma antes
		// mandar la consulta al server para verificarla SEC001
		// verificar que el hash es = al que tengo
		if (code.Length < _couponLength || data.usedCoupons.IndexOf(code) != -1) {
			ShowRedeemResult(false);
			return;
		}

		_codeToRedeem = code;

		// first check that the user has an active internet connection
		Singleton<InternetConnection>.Instance.CheckConnection(
			() => {
				// show no internet connection
				Singleton<InternetConnection>.Instance.ShowNoInternetConnectionMessage();
			}, 
			() => {
				// Reached only when the connectivity check succeeds.
				GetPromoCodes();
			});
	}

	private void HandleCouponCode(string code) {
		// Longer codes are promo codes. They are rejected if a promo was already redeemed, if no
		// promo data is available, or if the code differs from the fetched one; with length 10, an
		// 11-character code must equal promoCode exactly.
		if(code.Length > _couponLength) {
			if(data.usedPromoTypes.IndexOf(PROMO_WEBGLDEMO) != -1) {
				ShowRedeemResult(false);
				return;
			}

			// verify local promo codes
			if(_promoData == null) {
				ShowRedeemResult(false);
				return;
			}

			if(_promoData.promoCode != code) {
				ShowRedeemResult(false);
				return;
			}
		}

		// launch the connection to the server
		string deviceids = SystemInfo.deviceUniqueIdentifier;

		// Sets the process-wide validation callback before the request, so this HTTPS handshake
		// and any later WebRequest use MyRemoteCertificateValidationCallback.
		ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
		WebRequest webRequest = WebRequest.Create(GameServerUrl(GameConfig.COUPON_URL));
		webRequest.Method = "POST";
		// The same code and device id are hashed again in ValidateResponse, so they must reach it
		// unchanged.
		string postData = "coupon=" + code + "&deviceId=" + deviceids;
		byte[] byteArray = Encoding.UTF8.GetBytes (postData);
		webRequest.ContentType = "application/x-www-form-urlencoded";
		webRequest.ContentLength = byteArray.Length;

		Stream dataStream;
		WebResponse response;

		// GetRequestStream and GetResponse block the calling thread until the server answers or
		// the request fails.
		try {
			dataStream = webRequest.GetRequestStream ();
			dataStream.Write (byteArray, 0, byteArray.Length);
			dataStream.Close ();

			response = webRequest.GetResponse ();
		} catch (WebException e) {
			// HTTP error statuses arrive as WebException; any error body is disposed, and the
			// redemption fails.
			response = e.Response;
			if (response != null) {
				using (response.GetResponseStream()) {
				}
			}

			ShowRedeemResult(false);
			return;
		}

		// Any status other than 200 fails, even when a body came back.
		if  (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK){
			ShowRedeemResult(false);
			return;
		}
					

		dataStream = response.GetResponseStream ();

		StreamReader reader = new StreamReader (dataStream);
		string responseText = reader.ReadToEnd ();

		reader.Close ();
		dataStream.Close ();
		response.Close ();

		ValidateResponse(code, deviceids, responseText);
	}

	/// <summary>
	/// Accepts the reply only if its 65-character result splits into a 64-character signature and
	/// an active flag of "1", and that signature equals the locally computed hash. Only then is the
	/// reward passed on to ProcessReward.
	/// </summary>
	private void ValidateResponse(string code, string deviceId, string response) {
		CouponServerResponse serme = JsonUtility.FromJson<CouponServerResponse>(response);
		// A null parse or a result of any other length is rejected before it is indexed.
		if(serme == null || serme.result.Length != _hashLength) {
			ShowRedeemResult(false);
			return;
		}

		// Validate Server response
		string serverResult = serme.result.Substring(0, serme.result.Length-1);
		string promoActive = serme.result.Substring(serme.result.Length-1, 1);
		if(promoActive != "1") {
			ShowRedeemResult(false);
			return;
		}

		CouponReward configRequest = null;
		byte[] keyBytes = Encoding.UTF8.GetBytes(_sharedSecret);

		// Signed text is code + deviceId + type + "_" + value. For example, code ABCDEFGHIJ,
		// device dev and reward chips/500 give "ABCDEFGHIJdevchips_500".
		byte[] source = Encoding.UTF8.GetBytes(code + deviceId + serme.config.type + "_" + serme.config.value);
		HMACSHA256 hashm = new HMACSHA256(keyBytes);
		hashm.Key = keyBytes;
		byte[] output = hashm.ComputeHash(source);

		StringBuilder hashResult = new StringBuilder (output.Length * 2);

		foreach (byte b in output) {
			// Each byte becomes two lowercase hex digits, so the exact string comparison below
			// matches only a lowercase server signature.
			hashResult.AppendFormat("{0:x2}", b);
		}

		var myHash = hashResult.ToString();
		if(serverResult == myHash) {
			configRequest = serme.config;
		}

		if(configRequest != null) {
			ProcessReward(code, configRequest);
		}
	}

	/// <summary>
	/// Applies one reward by its type, then records the code and saves. An unknown type shows
	/// failure and returns before the code is recorded, so that code can be redeemed again later.
	/// </summary>
	private void ProcessReward(string code, CouponReward reward) {
		// turn code into product and process rewards

		switch(reward.type) {
		case "chips":
			// Chips take the full long value; the event report receives it cast to int.
			PlayerManager.Instance.UserChips += reward.value;
			GameEvents.Source(SourceType.COUPON, ShopProductCurrencyType.CHIPS, (int)reward.value);
			MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Chips, reward.value, 0.5f, null, true);
			break;
		case "tickets":
			PlayerManager.Instance.UserTickets += (int)reward.value;
			GameEvents.Source(SourceType.COUPON, ShopProductCurrencyType.TICKET, (int)reward.value);
			MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Tickets, reward.value, 0.5f, null, true);
			break;
		case "reputation":
			PlayerManager.Instance.UserReputation += (long)reward.value;
			MenuParticleManager.Instance.SpawnParticles(Vector2.zero, ParticleTarget.Reputation, reward.value, 0.5f, LevelUI.LevelParticlesID, true);
			// Notifies listeners, if any are subscribed, that queued reputation animations may
			// play.
			if (LevelUI.OnCanPlayQueuedReputationAnimations != null)
			{
				LevelUI.OnCanPlayQueuedReputationAnimations();
			}
			break;
		case "remove_ads":
			data.removeAdsUsed = true;
			break;
		// The three spin-token types go into the inventory with their type string as the item id.
		case "superSpinToken":
		case "megaSpinToken":
		case "ultraSpinToken":
			Singleton<Inventory>.Instance.AddItem(reward.type,
				IxdeTo.PokerWorld.Items.Category.SPINTOKEN,
				(int)reward.value);
			break;
		default:
			ShowRedeemResult(false);
			return;
		}

		// Only a code equal to the fetched promo marks the promo type used and raises
		// OnPromoCodeUsed; after that, every long code fails in HandleCouponCode.
		if(_promoData != null && _promoData.promoCode == code) {
			data.usedPromoTypes.Add(PROMO_WEBGLDEMO);

			// executes the coupon used event
			if(OnPromoCodeUsed != null) {
				OnPromoCodeUsed(code, PROMO_WEBGLDEMO);
			}

		}

		// Recorded before Save, so RedeemCoupon refuses this code again, even after a restart.
		data.usedCoupons.Add(code);

        Save();
		ShowRedeemResult(true, reward);
	}

	/// <summary>
	/// Builds the message from language keys, and success requires a non-null reward. Spin tokens
	/// use the plural key when the value exceeds 1. Other types use their upper-cased type as the
	/// key ("chips" becomes CHIPS), lower-cased within the sentence.
	/// </summary>
	private void ShowRedeemResult(bool success, CouponReward reward = null) {
		string title = "REDEEM_TITLE";
		string errorText = LanguageManager.GetText("REDEEM_FAILED_MESSAGE");

		if(success) {
			if (reward.type == "remove_ads") {
				errorText = LanguageManager.GetText ("REMOVED_ADS_COUPON");
			} else if (reward.type == "superSpinToken" || reward.type == "megaSpinToken" || reward.type == "ultraSpinToken") {
				if(reward.value > 1) {
					errorText = LanguageManager.GetText ("REDEEM_SUCCESS_MESSAGE", new string[]{reward.value.ToString(), LanguageManager.GetText("SPINTOKENS")});
				} else {
					errorText = LanguageManager.GetText ("REDEEM_SUCCESS_MESSAGE", new string[]{reward.value.ToString(), LanguageManager.GetText("SPINTOKEN")});
				}
			} else {
				errorText = LanguageManager.GetText ("REDEEM_SUCCESS_MESSAGE", new string[]{reward.value.ToString(), LanguageManager.GetText(reward.type.ToUpper()).ToLower()});
			}	
		}

		MenuManager.Instance.Show<MessageMenu>(LanguageManager.GetText(title).ToUpper(), errorText);
	}

	/// <summary>
	/// Rejects a name mismatch or a missing certificate outright. For other policy errors, each
	/// chain status other than revocation-unknown triggers a rebuild with online revocation checks
	/// over the whole chain and a one-minute timeout, and any failed rebuild rejects. When every
	/// status is revocation-unknown, the result stays true.
	/// </summary>
	public bool MyRemoteCertificateValidationCallback(System.Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		bool isOk = true;
		// A wrong host name or a missing certificate cannot be repaired by rebuilding the chain.
		if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None) {
			return false;
		}
		// If there are errors in the certificate chain, look at each error to determine the cause.
		if (sslPolicyErrors != SslPolicyErrors.None) {
			for (int i=0; i<chain.ChainStatus.Length; i++) {
				if (chain.ChainStatus [i].Status != X509ChainStatusFlags.RevocationStatusUnknown) {
					chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
					chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
					chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan (0, 1, 0);
					chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
					bool chainIsValid = chain.Build ((X509Certificate2)certificate);
					if (!chainIsValid) {
						isOk = false;
					}
				}
			}
		}
		return isOk;
	}

	#endregion

	#region PublicMethods

	/// <summary>
	/// Gets a value indicating whether <see cref="CouponManager"/> is removeAdsUsed.
	/// </summary>
	/// <value><c>true</c> if removeAdsUsed; otherwise, <c>false</c>.</value>
	public bool RemoveAdsCouponUsed {
		get {
			return data.removeAdsUsed;
		}
	}

	#endregion

	#region SavingLoading

	//Save
    private void Save() {
        // Writes the whole CouponData as JSON under the key that Load reads.
        Singleton<SaveAndLoadProxy>.Instance.Save("CouponData", JsonUtility.ToJson(data));
    }

    //Load
    private void Load() {
        string jsonData = Singleton<SaveAndLoadProxy>.Instance.Load("CouponData");
        // A missing or empty save starts a fresh, empty history.
        if (string.IsNullOrEmpty(jsonData)) {
            data = new CouponData();
        } else {
            data = JsonUtility.FromJson<CouponData>(jsonData);
        }
    }

    #endregion
}
