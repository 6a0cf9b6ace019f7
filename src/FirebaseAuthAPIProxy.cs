/*
 * Authenticates the player with Firebase by email and password when an action is reported, signing
 * in if credentials were saved earlier and signing up otherwise. Sign-up builds an address and
 * password from the referral identifier and, on success, saves both so later runs take the sign-in
 * path. Each failure sets a flag and falls back to the other path. Success sets _authenticated,
 * which makes later reports return early, and completes the action with APIManager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.Auth;

public class FirebaseAuthAPIProxy : IAPIProxy {
	
	private List<string> _interestedActions = new List<string> {
		"referFriendAuthenticateUser"
	};
	
	private const string SAVE_KEY_AUTH_USER = "FirebaseAuthUser";
	private const string SAVE_KEY_AUTH_PASSWORD = "FirebaseAuthPassword";

	private string _authUser = null;
	private string _authPassword = null;
	/// <summary>
	/// These flags are never cleared, so after one failed sign-up and one failed sign-in no further
	/// attempt is made by this instance.
	/// </summary>
	private bool _authenticated = false;
	private bool _signUpFailed = false;
	private bool _signInFailed = false;
	
	private int _instanceId;
	
	public List<string> interestedActions{
		get{ return _interestedActions; }
	}
	
	public int instanceId{
		get{ return _instanceId; }
		set{ _instanceId = value; }
	}

    void IAPIProxy.Start(){
		Singleton<APIManager>.Instance.APIReady( this, true, string.Empty );
	}
	
	public void ReportAction(string actionName, BuildPlatform platform, params object[] args){
		// The saved user key picks the path; only a successful sign-up writes it.
		if( Singleton<SaveAndLoadProxy>.Instance.HasKey( SAVE_KEY_AUTH_USER ) ){
			SignIn();
		} else {
			SignUp();
		}
	}
	
	private void SignUp(){
		Debug.Log("SignUp");
		if( _authenticated ){
			Debug.Log("FirebaseAuthAPIProxy; SignUp; Already authenticated user " + _authUser );
			return;
		}
		if( _signUpFailed ){
			Debug.Log("FirebaseAuthAPIProxy; SignUp; Already tried sign up" );
			return;
		}
		FirebaseAuth auth = FirebaseAuth.DefaultInstance;
		string code = Singleton<ReferralManager>.Instance.ReferralIdentifier;
		_authUser = code + "@players.example";
		// Password is the last seven characters of the identifier, e.g. "abcdefghij" gives
		// "defghij"; an identifier shorter than seven characters makes Substring throw.
		_authPassword = code.Substring( code.Length - 7 );
		auth.CreateUserWithEmailAndPasswordAsync( _authUser, _authPassword ).ContinueWith( HandleSignUpResult );
	}
	
	private void SignIn(){
		Debug.Log("SignIn");
		if( _authenticated ){
			Debug.Log("FirebaseAuthAPIProxy; SignIn; Already authenticated user " + _authUser );
			return;
		}
		if( _signInFailed ){
			Debug.Log("FirebaseAuthAPIProxy; SignIn; Already tried sign in" );
			return;
		}
		FirebaseAuth auth = FirebaseAuth.DefaultInstance;
		_authUser = Singleton<SaveAndLoadProxy>.Instance.Load( SAVE_KEY_AUTH_USER );
		_authPassword = Singleton<SaveAndLoadProxy>.Instance.Load( SAVE_KEY_AUTH_PASSWORD );
		auth.SignInWithEmailAndPasswordAsync( _authUser, _authPassword ).ContinueWith( HandleSignInResult );
	}
	
	void HandleSignUpResult(Task<FirebaseUser> task){
		Debug.Log("HandleSignUpResult");
		if( IsTaskCompleted( task, "HandleSignUpResult" ) == true ){
			Singleton<SaveAndLoadProxy>.Instance.Save( SAVE_KEY_AUTH_USER, _authUser );
			Singleton<SaveAndLoadProxy>.Instance.Save( SAVE_KEY_AUTH_PASSWORD, _authPassword );
			_authenticated = true;
			Singleton<APIManager>.Instance.CompleteAPIAction( "referFriendAuthenticateUser", this, "SignUp success " + _authUser );
		} else {
			Debug.Log("HandleSignUpResult; SignUn Failed");
			_signUpFailed = true;
			// Sign-up fails when the account already exists, so sign-in is tried next with the
			// saved credentials.
			SignIn();
		}
	}

	void HandleSignInResult(Task<FirebaseUser> task){
		Debug.Log("HandleSignInResult");
		if( IsTaskCompleted( task, "HandleSignInResult" ) == true ){
			_authenticated = true;
			Singleton<APIManager>.Instance.CompleteAPIAction( "referFriendAuthenticateUser", this, "SignIn success " + _authUser );
		} else {
			Debug.Log("HandleSignInResult; SignIn Failed");
			_signInFailed = true;
			// SignUp returns at once if sign-up already failed, which stops the two paths from
			// calling each other endlessly.
			SignUp();
		}
	}
	
	bool IsTaskCompleted( Task task, string operation ){
		bool taskCompleted = false;
		// A cancelled task counts as a failure and logs nothing.
		if (task.IsCanceled) {
		} else if (task.IsFaulted) {
			Debug.Log( task.Exception.ToString() );
		} else if (task.IsCompleted) {
			taskCompleted = true;
		}
		return taskCompleted;
	}
}
