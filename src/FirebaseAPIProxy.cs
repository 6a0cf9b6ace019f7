/*
 * Connects a referral feature to Firebase. It answers named actions passed to ReportAction by
 * signing in with an email and password, then reading or writing inviter and invitee records under
 * referralCodes in the Realtime Database. Start must run first, because until dependencies are
 * marked available every action stops after being logged. Actions that need a signed-in user wait
 * in a pair of queues and are replayed by CompleteAuthenticate once sign-in finishes, or reported
 * as failed if it does not. Inviters also listen for new invitee records and pass matches to
 * ReferralManager, and results return through APIManager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity.Editor;
using Firebase.Invites;

public class FirebaseAPIProxy : IAPIProxy {
	
	/// <summary>
	/// Receives the whole accumulated log text on each update, not just the newest line.
	/// </summary>
	public static Action<string> OnDebugUpdate;
	
	/// <summary>
	/// Action names this proxy registers for; ReportAction dispatches only the ones that have a
	/// case in its switch.
	/// </summary>
	private List<string> _interestedActions = new List<string> {
		"referFriendSaveProcessedInviteesToDB",
		"referFriendGetReferralCode",
		"referFriendUpdateDebugLog",
		"referFriendAddInviteeListener",
		"referFriendCheckInviteUsedAlready",
		"initDB",
		"referFriendSaveInviterToDB",
		"referFriendSaveInviteeToDB"
	};
	
	private const string DB_URL = "https://YOUR_FIREBASE_PROJECT_ID.firebaseio.com/";
	/// <summary>
	/// Inviter records sit at this path plus "/" plus the signed-in user's id, and so do invitee
	/// records under DB_REF_INVITEES.
	/// </summary>
	private const string DB_REF_INVITERS = "referralCodes/inviters";
	private const string DB_REF_INVITEES = "referralCodes/invitees";
	
	/// <summary>
	/// Persisted so that later runs sign in with the same credentials instead of creating a new
	/// account.
	/// </summary>
	private const string SAVE_KEY_AUTH_USER = "FirebaseAuthUser";
	private const string SAVE_KEY_AUTH_PASSWORD = "FirebaseAuthPassword";
	
	/// <summary>
	/// Rebuilt on every ChildAdded event, so it holds at most one invitee id at a time.
	/// </summary>
	private List<string> _inviteesInstalled;
	private string _installedWithCode;
	
	private string _authUser = null;
	private string _authPassword = null;
	/// <summary>
	/// With the two failure flags below, this drives the alternation between SignUp and SignIn;
	/// once both failure flags are set, neither method starts another network call.
	/// </summary>
	private bool _authenticated = false;
	private bool _signUpFailed = false;
	private bool _signInFailed = false;
	
	private bool _inviter;
	private FirebaseUser _user;
	private string _referralCode;
	/// <summary>
	/// Runs in step with _authActionQueue; both are created in DependenciesAvailable, before any
	/// action can reach the methods that enqueue.
	/// </summary>
	private Queue<Action> _authCompleteQueue;
	// The action name of each entry in _authCompleteQueue (null for the invitees listener), so a
	// failed sign-in fails that action.
	private Queue<string> _authActionQueue;
	
	private bool _depedenciesAvailable;
	
	private int _instanceId;
	
	/// <summary>
	/// Grows without limit for the life of the instance; ShowDebugLog appends one line per call.
	/// </summary>
	private string _logString;
	
	public List<string> interestedActions{
		get{ return _interestedActions; }
	}
	
	public int instanceId{
		get{ return _instanceId; }
		set{ _instanceId = value; }
	}
	
	private void ShowDebugLog( string message ){
		_logString += message + "\n";
		if( OnDebugUpdate != null ){
			OnDebugUpdate( _logString );
		}
	}
	
	/// <summary>
	/// Logs every call first; actions arriving before dependencies are available, or with no
	/// matching case, end after logging.
	/// </summary>
	public void ReportAction(string actionName, BuildPlatform platform, params object[] args){
		ShowDebugLog("FirebaseAPIProxy; ReportAction; " + actionName );
		Debug.Log("FirebaseAPIProxy; ReportAction; " + actionName );
		if( _depedenciesAvailable == false ){ return; }
		switch( actionName ){
			case "initDB":						Init( actionName, args );				break;
			case "referFriendSaveInviterToDB":	AddInviter( actionName, args );			break;
			case "referFriendSaveInviteeToDB":	AddInvitee( actionName, args );			break;
			case "referFriendCheckInviteUsedAlready": 	CheckInvite( actionName, args );break;
			case "referFriendGetReferralCode":	GetReferralCode( actionName, args );	break;
			case "referFriendUpdateDebugLog":{
				if( OnDebugUpdate != null ){
					OnDebugUpdate( _logString );
				}
			}break;
			case "referFriendSaveProcessedInviteesToDB":{
				SavedProcessedInvitees( actionName, args );
			}break;
		}
	}
	
    /// <summary>
    /// CheckDependencies is tested first; only when it is not Available does FixDependenciesAsync
    /// run, and the status is checked again in its continuation.
    /// </summary>
    void IAPIProxy.Start(){
		var dependencyStatus = FirebaseApp.CheckDependencies();
		if( dependencyStatus != DependencyStatus.Available ){
			FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
				dependencyStatus = FirebaseApp.CheckDependencies();
				if( dependencyStatus == DependencyStatus.Available) {
					DependenciesAvailable();
				} else {
					Debug.LogError( "Could not resolve all Firebase dependencies: " + dependencyStatus );
					DependenciesNotAvailable();
				}
			});
		} else {
			// All dependencies are available.
			DependenciesAvailable();
		}
	}
	
	private void DependenciesNotAvailable(){
		_depedenciesAvailable = false;
		Singleton<ReferralManager>.Instance.IsFeatureAvailable = false;
	}
	
	/// <summary>
	/// The queues are built before _depedenciesAvailable is set, so no action can enqueue into a
	/// null queue. Any exception here leaves the feature marked unavailable.
	/// </summary>
	private void DependenciesAvailable(){
		try{
			_authCompleteQueue = new Queue<Action>();
			_authActionQueue = new Queue<string>();
			
			FirebaseInvites.InviteReceived += OnInviteReceived;
			FirebaseInvites.InviteNotReceived += OnInviteNotReceived;
			FirebaseInvites.ErrorReceived += OnErrorReceived;
			
			_depedenciesAvailable = true;
			Singleton<ReferralManager>.Instance.IsFeatureAvailable = true;
			Singleton<APIManager>.Instance.APIReady( this, true, string.Empty );
		}
		catch(System.Exception e) {
			Debug.LogError( "FireBase DependenciesAvailable try catch " + e.Message );
			_depedenciesAvailable = false;
			Singleton<ReferralManager>.Instance.IsFeatureAvailable = false;
		}
	}

	/// <summary>
	/// Whole seconds since the Unix epoch in UTC, truncated by the int cast; a moment 90.7 seconds
	/// after the epoch yields 90.
	/// </summary>
	private int GetTimeStamp(){
		return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
	}
	
	/// <summary>
	/// args[0] must be a bool saying whether this player is an inviter; only inviters subscribe to
	/// new invitee records.
	/// </summary>
	private void Init( string actionName, params object[] args ){
		_inviter = (bool)args[0];
		ShowDebugLog("FirebaseAPIProxy; Init; inviter:" + _inviter );
		FirebaseApp app = FirebaseApp.DefaultInstance;
		// The constant URL is set first and then replaced by the app options' URL whenever that is
		// not null.
		app.SetEditorDatabaseUrl(DB_URL);
		if (app.Options.DatabaseUrl != null) app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
		if( _inviter ){
			AddInviteesListener();
		}
		
		// Lets a later return to the game retry authentication for an inviter whose sign-up and
		// sign-in both failed.
		GameEvents.OnGameActivated += OnGameActivated;
		
		Singleton<APIManager>.Instance.CompleteAPIAction(actionName, this, "db init complete");
	}
	
	private void OnGameActivated( int duroationInactive ){
		// Retries only when both sign-up and sign-in failed and no sign-in has succeeded.
		if( _inviter && _signInFailed && _signUpFailed && _authenticated == false ){
			Singleton<InternetConnection>.Instance.CheckConnection( delegate() {
				Debug.Log("FirebaseAPIProxy; OnGameActivated; NO INTERNET!");
			}, delegate() {
				// Clearing both flags lets SignUp and SignIn make real network calls again instead
				// of failing at once.
				_signUpFailed = false;
				_signInFailed = false;
				ShowDebugLog("FirebaseAPIProxy; OnGameActivated; Internet connection; Add invitees listener!");
				AddInviteesListener();
			});
		}
	}

	private void AddInviteesListener(){
		if( _user == null ){
			// Queued with a null action name, because the listener belongs to no API action and a
			// failure must not be reported through APIManager.
			_authCompleteQueue.Enqueue( delegate () {
				AddInviteesListener();
			});
			_authActionQueue.Enqueue( null );
			Authenticate();
			return;
		}
		FirebaseDatabase.DefaultInstance.GetReference(DB_REF_INVITEES).ChildAdded += OnChildAdded;
	}
	
	void OnInviteReceived(object sender, InviteReceivedEventArgs e){
		if( e.DeepLink.ToString() != string.Empty ){
			Debug.Log("Invite received: Deep Link: " + e.DeepLink);
			// Splitting on "referral=" keeps everything after the last marker; a link ending in
			// "referral=ABC" yields "ABC". A link with no marker yields the whole URI.
			string[] str = e.DeepLink.AbsoluteUri.Split(new string[]{"referral="}, StringSplitOptions.None);
			string referral = str[str.Length - 1];
			for( int i=0; i<str.Length; ++i ){
				Debug.Log( i + " str = " + str[i] );
			}
			
			Singleton<ReferralManager>.Instance.InstalledWithReferralCode( referral );
		}
	}
	
	void OnInviteNotReceived(object sender, EventArgs e){
		Debug.Log("No Invite or Deep Link received on start up");
	}
	
	void OnErrorReceived(object sender, InviteErrorReceivedEventArgs e){
		Debug.LogError("Error occurred received the invite: " + e.ErrorMessage);
	}
	
	/// <summary>
	/// Saved credentials mean an earlier sign-up or sign-in succeeded, so SignIn is tried first;
	/// otherwise an account is created from the referral identifier.
	/// </summary>
	private void Authenticate(){
		if( Singleton<SaveAndLoadProxy>.Instance.HasKey( SAVE_KEY_AUTH_USER ) ){
			_authUser = Singleton<SaveAndLoadProxy>.Instance.Load( SAVE_KEY_AUTH_USER );
			_authPassword = Singleton<SaveAndLoadProxy>.Instance.Load( SAVE_KEY_AUTH_PASSWORD );
			SignIn();
		} else {
			string code = Singleton<ReferralManager>.Instance.ReferralIdentifier;
			_authUser = code + "@players.example";
			_authPassword = code.Substring( code.Length - 7 );
			SignUp();
		}
	}
	
	private void SignUp(){
		Debug.Log("SignUp");
		FirebaseAuth auth = FirebaseAuth.DefaultInstance;
		if( _authenticated && auth.CurrentUser != null ){
			CompleteAuthenticate( true, auth.CurrentUser );
			return;
		}
		// The SignUp and SignIn fallbacks call each other. With no saved key, a failed SignUp sets
		// its flag and calls SignIn; a failed SignIn sets its flag and calls SignUp, which stops
		// here with a failure.
		if( _signUpFailed ){
			CompleteAuthenticate( false, null, "FirebaseAPIProxy; SignUp; Already tried sign up" );
			return;
		}
		auth.CreateUserWithEmailAndPasswordAsync( _authUser, _authPassword ).ContinueWith( HandleSignUpResult );
	}
	
	private void SignIn(){
		Debug.Log("SignIn");
		FirebaseAuth auth = FirebaseAuth.DefaultInstance;
		if( _authenticated && auth.CurrentUser != null ){
			CompleteAuthenticate( true, auth.CurrentUser );
			return;
		}
		if( _signInFailed ){
			CompleteAuthenticate( false, null, "FirebaseAPIProxy; SignIn; Already tried sign in" );
			return;
		}
		auth.SignInWithEmailAndPasswordAsync( _authUser, _authPassword ).ContinueWith( HandleSignInResult );
	}
	
	void HandleSignUpResult(Task<FirebaseUser> task){
		Debug.Log("HandleSignUpResult");
		if( IsTaskCompleted( task, "HandleSignUpResult" ) == true ){
			// Saving the credentials before completion means the next Authenticate on this device
			// goes straight to SignIn.
			Singleton<SaveAndLoadProxy>.Instance.Save( SAVE_KEY_AUTH_USER, _authUser );
			Singleton<SaveAndLoadProxy>.Instance.Save( SAVE_KEY_AUTH_PASSWORD, _authPassword );
			CompleteAuthenticate( true, task.Result );
		} else {
			Debug.Log("HandleSignUpResult; SignUp Failed");
			_signUpFailed = true;
			SignIn();
		}
	}

	void HandleSignInResult(Task<FirebaseUser> task){
		Debug.Log("HandleSignInResult");
		if( IsTaskCompleted( task, "HandleSignInResult" ) == true ){
			Singleton<SaveAndLoadProxy>.Instance.Save( SAVE_KEY_AUTH_USER, _authUser );
			Singleton<SaveAndLoadProxy>.Instance.Save( SAVE_KEY_AUTH_PASSWORD, _authPassword );
			CompleteAuthenticate( true, task.Result );
		} else {
			Debug.Log("HandleSignInResult; SignIn Failed");
			_signInFailed = true;
			SignUp();
		}
	}
	
	/// <summary>
	/// Cancelled and faulted tasks both count as not completed; only faults are logged.
	/// </summary>
	bool IsTaskCompleted( Task task, string operation ){
		bool taskCompleted = false;
		if (task.IsCanceled) {
		} else if (task.IsFaulted) {
			Debug.Log( task.Exception.ToString() );
		} else if (task.IsCompleted) {
			taskCompleted = true;
		}
		return taskCompleted;
	}
	
	/// <summary>
	/// Each call consumes at most one entry from each queue, keeping the action names aligned with
	/// their callbacks. On success the head callback runs again with _user set, so it now skips
	/// authentication.
	/// </summary>
	private void CompleteAuthenticate( bool authenticated, FirebaseUser user, string message = "" ){
		_user = user;
		_authenticated = authenticated;
		ShowDebugLog("CompleteAuthenticate; authenticated:" + authenticated + ( _user == null ? string.Empty : ", userId:" + _user.UserId ) + ( message != string.Empty ? ", message:" + message : string.Empty ) );
		if( _authenticated && _authCompleteQueue.Count > 0 ){
			_authActionQueue.Dequeue();
			_authCompleteQueue.Dequeue().Invoke();
		} else if( _authenticated == false ) {
			Debug.LogError( message );
			if( _authCompleteQueue.Count > 0 ){
				_authCompleteQueue.Dequeue();
				string actionName = _authActionQueue.Dequeue();
				if( actionName != null ){
					Singleton<APIManager>.Instance.FailAPIAction( actionName, this, message );
				}
			}
		}
	}
	
	/// <summary>
	/// args[0] is the player's referral code, and it is stored in a field because the transaction
	/// callback reads it from there.
	/// </summary>
	private void AddInviter(string actionName, params object[] args){
		_referralCode = (string)args[0];
		Debug.Log("FirebaseAPIProxy; AddInviter; _referralCode:" + _referralCode );
		if( _user == null ){
			_authCompleteQueue.Enqueue( delegate () {
				AddInviter( actionName, args );
			});
			_authActionQueue.Enqueue( actionName );
			Authenticate();
			return;
		}
		ShowDebugLog("Add inviter code " + _referralCode + " to database");
		DatabaseReference base_reference = FirebaseDatabase.DefaultInstance.GetReference(DB_REF_INVITERS + "/" + _user.UserId);
		base_reference.RunTransaction(AddInviterTransaction)
		.ContinueWith(IsAddInviterCompleted);
	}
	
	/// <summary>
	/// Four cases. With no record, a new one is written. With a matching code, only the timestamp
	/// is refreshed. With a record that has no code, the code is added. With a different code, the
	/// transaction aborts and the stored code is kept.
	/// </summary>
	Firebase.Database.TransactionResult AddInviterTransaction(MutableData mutableData){
		Dictionary<string, object> inviter = mutableData.Value as Dictionary<string, object>;
		if (inviter == null) {
			inviter = new Dictionary<string, object>();
			inviter["code"] = _referralCode;
			inviter["timeStamp"] = GetTimeStamp();
			mutableData.Value = inviter;
			return Firebase.Database.TransactionResult.Success(mutableData);
		} else {
			if( inviter.ContainsKey("code") ){
				if( (string)inviter["code"] == _referralCode ){
					inviter["timeStamp"] = GetTimeStamp();
					mutableData.Value = inviter;
					return Firebase.Database.TransactionResult.Success(mutableData);
				}
			} else {
				inviter["timeStamp"] = GetTimeStamp();
				inviter["code"] = _referralCode;
				mutableData.Value = inviter;
				return Firebase.Database.TransactionResult.Success(mutableData);
			}
		}
		Debug.LogError("FirebaseAPIProxy; AddInviterTransaction; database has a different referralCode; db:" + inviter["code"] + ", game:" + _referralCode );
		return Firebase.Database.TransactionResult.Abort();
	}
	
	void IsAddInviterCompleted(Task<DataSnapshot> task){
		if (task.Exception != null){
			ShowDebugLog("Add inviter code " + _referralCode + " failed\n" + task.Exception.ToString() );
			Singleton<APIManager>.Instance.FailAPIAction("referFriendSaveInviterToDB", this, task.Exception.ToString() );
		} else if (task.IsCompleted) {
			ShowDebugLog("Add inviter code " + _referralCode + " complete");
			// Only after the inviter record is saved does the inviter also start listening for
			// invitee records.
			AddInviteesListener();
			Singleton<APIManager>.Instance.CompleteAPIAction("referFriendSaveInviterToDB", this);
		}
	}

	private void AddInvitee(string actionName, params object[] args){
		_referralCode = (string)args[0];
		Debug.Log("FirebaseAPIProxy; AddInvitee; _referralCode:" + _referralCode );
		if( _user == null ){
			_authCompleteQueue.Enqueue( delegate () {
				AddInvitee( actionName, args );
			});
			_authActionQueue.Enqueue( actionName );
			Authenticate();
			return;
		}
		ShowDebugLog("Add invitee code " + _referralCode + " to database");
		DatabaseReference base_reference = FirebaseDatabase.DefaultInstance.GetReference(DB_REF_INVITEES + "/" + _user.UserId);
		base_reference.RunTransaction(AddInviteeTransaction)
		.ContinueWith(IsAddInviteeCompleted);
	}
	
	/// <summary>
	/// Writes only when this user has no invitee record, so the first code used is kept and any
	/// later code aborts.
	/// </summary>
	Firebase.Database.TransactionResult AddInviteeTransaction(MutableData mutableData){
		Dictionary<string, object> invitee = mutableData.Value as Dictionary<string, object>;
		if (invitee == null) {
			invitee = new Dictionary<string, object>();
			invitee["installedWith"] = _referralCode;
			invitee["timeStamp"] = GetTimeStamp();
			mutableData.Value = invitee;
			return Firebase.Database.TransactionResult.Success(mutableData);
		}
		Debug.LogError("FirebaseAPIProxy; AddInviteeTransaction; this user already used code:" + _referralCode );
		return Firebase.Database.TransactionResult.Abort();
	}
	
	void IsAddInviteeCompleted(Task<DataSnapshot> task){
		if (task.Exception != null){
			ShowDebugLog("Add invitee code " + _referralCode + " failed\n" + task.Exception.ToString() );
			Singleton<APIManager>.Instance.FailAPIAction("referFriendSaveInviteeToDB", this, task.Exception.ToString() );
		} else if (task.IsCompleted) {
			ShowDebugLog("Add invitee code " + _referralCode + " complete");
			Singleton<APIManager>.Instance.CompleteAPIAction("referFriendSaveInviteeToDB", this);
		}
	}
	
	/// <summary>
	/// The listener reports each child under the invitees path. A child counts only when its
	/// installedWith value equals this player's ReferralCode.
	/// </summary>
	void OnChildAdded(object sender, ChildChangedEventArgs args){
		if (args.DatabaseError != null) {
			Debug.LogError(args.DatabaseError.Message);
			return;
		}
		Firebase.Database.DataSnapshot invitee = args.Snapshot;
		string referralCode = Singleton<ReferralManager>.Instance.ReferralCode;
		_inviteesInstalled = new List<string> ();
		if( invitee != null && referralCode == (string)invitee.Child("installedWith").Value ){
			_inviteesInstalled.Add( invitee.Key );
		}
		Debug.Log("FirebaseAPIProxy; OnChildAdded; invitees installed:" + _inviteesInstalled.Count );
		ShowDebugLog("OnChildAdded; invitees installed: " + _inviteesInstalled.Count + ", ids:" + string.Join( ",", _inviteesInstalled.ToArray() ) );
		if( _inviteesInstalled.Count > 0 ){
			Singleton<ReferralManager>.Instance.OnReferralCodeUsed( _inviteesInstalled );
		}
	}
	
	/// <summary>
	/// _user must already be set, because this method does not queue for authentication.
	/// </summary>
	private void SavedProcessedInvitees(string actionName, params object[] args){
		_referralCode = Singleton<ReferralManager>.Instance.ReferralCode;
		ShowDebugLog("SavedProcessedInvitees _user.UserId:" + _user.UserId + ", _referralCode:" + _referralCode );
		DatabaseReference base_reference = FirebaseDatabase.DefaultInstance.GetReference(DB_REF_INVITERS + "/" + _user.UserId);
		base_reference.RunTransaction(UpdateInviterTransaction)
		.ContinueWith(IsUpdateInviterCompleted);
	}
	
	/// <summary>
	/// Code and timestamp are always overwritten, while invitee ids are merged into the stored map.
	/// An existing {a:true} plus the installed id b gives {a:true, b:true}.
	/// </summary>
	Firebase.Database.TransactionResult UpdateInviterTransaction(MutableData mutableData){
		Dictionary<string, object> inviter = new Dictionary<string, object>();
		inviter["code"] = _referralCode;
		inviter["timeStamp"] = GetTimeStamp();
		// The invitees processed before stay: _inviteesInstalled holds only the latest database change.
		Dictionary<string, object> current = mutableData.Value as Dictionary<string, object>;
		Dictionary<string, object> invitees = current != null && current.ContainsKey("invitees") ? current["invitees"] as Dictionary<string, object> : null;
		if( invitees == null ){
			invitees = new Dictionary<string, object>();
		}
		for( int i=0; i<_inviteesInstalled.Count; ++i ){
			Debug.Log("FirebaseAPIProxy; UpdateInviterTransaction; Add " + _inviteesInstalled[i] + " to inviter.invitees" );
			invitees[_inviteesInstalled[i]] = true;
		}
		inviter["invitees"] = invitees;
		mutableData.Value = inviter;
		return Firebase.Database.TransactionResult.Success(mutableData);
	}
	
	void IsUpdateInviterCompleted(Task<DataSnapshot> task){
		if (task.Exception != null){
			ShowDebugLog("UpdateInviteInstalls failed\n" + task.Exception.ToString() );
			Debug.Log( task.Exception.ToString() );
		} else if (task.IsCompleted) {
			ShowDebugLog("UpdateInviteInstalls completed");
			Debug.Log("Added invitees to inviter");
		}
	}

	/// <summary>
	/// Reads the whole invitees node and checks whether the current user already has an entry. The
	/// code in args[0] is passed on only when no entry exists.
	/// </summary>
	private void CheckInvite(string actionName, params object[] args){
		Debug.Log("CHECK INVITE!!");
		_installedWithCode = (string)args[0];
		if( _user == null ){
			_authCompleteQueue.Enqueue( delegate () {
				CheckInvite( actionName, args );
			});
			_authActionQueue.Enqueue( actionName );
			Authenticate();
			return;
		}
		DatabaseReference base_reference = FirebaseDatabase.DefaultInstance.GetReference(DB_REF_INVITEES);
		base_reference.GetValueAsync().ContinueWith(task => {
			if( task.IsFaulted ){
				Debug.Log("CHECK INVITE!! IsFaulted");
			} else if( task.IsCompleted ){
				DataSnapshot result = task.Result;
				Debug.Log("CHECK INVITE!! IsCompleted " + _user.UserId );
				if( result.Child( _user.UserId ).Exists ){
					Singleton<ReferralManager>.Instance.InstallCodeAlreadyUsed();
				} else {
					Singleton<ReferralManager>.Instance.InstallCodeNotUsedBefore( (string)args[0] );
				}
			}
		});
	}
	
	/// <summary>
	/// Reads the whole inviters node and picks this user's child. On success it completes with the
	/// stored code and the processed invitee ids, or an empty list when there are none.
	/// </summary>
	private void GetReferralCode(string actionName, params object[] args){
		Debug.Log("GetReferralCode!!");
		if( _user == null ){
			_authCompleteQueue.Enqueue( delegate () {
				GetReferralCode( actionName, args );
			});
			_authActionQueue.Enqueue( actionName );
			Authenticate();
			return;
		}
		DatabaseReference base_reference = FirebaseDatabase.DefaultInstance.GetReference(DB_REF_INVITERS);
		base_reference.GetValueAsync().ContinueWith(task => {
			if( task.IsFaulted ){
				Debug.Log("GetReferralCode!! IsFaulted" + task.Exception.ToString() );
				ShowDebugLog("FirebaseAPIProxy; GetReferralCode IsFaulted; " + task.Exception.ToString() );
				Singleton<APIManager>.Instance.FailAPIAction( "referFriendGetReferralCode", this, task.Exception == null ? "getValueAsync task isFaulted" : task.Exception.ToString() );
			} else if( task.IsCompleted ){
				DataSnapshot result = task.Result;
				Debug.Log("GetReferralCode!! IsCompleted " + _user.UserId );
				// A missing node, a missing child, or a child without a code all fail the action
				// with the same message.
				if( result.Exists && result.Child( _user.UserId ).Exists ){
					Dictionary<string, object> inviter = result.Child(_user.UserId).Value as Dictionary<string, object>;
					if( inviter != null && inviter.ContainsKey("code") ){
						ShowDebugLog( "FirebaseAPIProxy; GetReferralCode code: " + inviter["code"] );
						Dictionary<string, object> processed = inviter.ContainsKey("invitees") ? inviter["invitees"] as Dictionary<string, object> : null;
						Singleton<APIManager>.Instance.CompleteAPIAction( "referFriendGetReferralCode", this, string.Empty, inviter["code"], processed == null ? new List<string>() : new List<string>( processed.Keys ) );
					} else {
						ShowDebugLog("FirebaseAPIProxy; GetReferralCode referral code doesn't exist for user " + _user.UserId );
						Singleton<APIManager>.Instance.FailAPIAction( "referFriendGetReferralCode", this, "referral code doesn't exist for user " + _user.UserId );
					}
				} else {
					ShowDebugLog("FirebaseAPIProxy; GetReferralCode referral code doesn't exist for user " + _user.UserId );
					Singleton<APIManager>.Instance.FailAPIAction( "referFriendGetReferralCode", this, "referral code doesn't exist for user " + _user.UserId );
				}
			}
		});
	}
}
