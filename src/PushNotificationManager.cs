/*
 * Persists one LocalNotificationData entry per LocalNotificationType and asks APIManager to
 * schedule or clear the matching local notifications. State loads in Start, which also adds
 * entries for any enum values missing from saved data, so a lookup by type finds an entry after
 * that. To unschedule one type, every notification is cleared. When the lnClearNotification action
 * then completes, all entries still marked active are scheduled again. Each change is saved
 * immediately under one key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class PushNotificationSaveData
{
	public List<LocalNotificationData> notificationList = new List<LocalNotificationData>();
}

public class PushNotificationManager : Singleton<PushNotificationManager>
{
	private const string SAVE_KEY = "PushNotificationSaveData";
	private PushNotificationSaveData _data;

	public void Init()
	{

	}

	void Start()
    {
        Load();

        APIManager.OnAPIActionComplete += OnAPIActionComplete;
    }


	/// <summary>
	/// Completing lnClearNotification reschedules every active entry, which restores the types that
	/// were not being turned off.
	/// </summary>
	void OnAPIActionComplete( string actionName, IAPIProxy apiProxy, string message, params System.Object[] args )
	{
		switch( actionName )
		{
			case "lnClearNotification":
                ResendAllActiveNotifications();
				break;
		}
	}

	/// <summary>
	/// The entry is marked inactive and saved before the clear, so the resend that follows the
	/// clear skips it.
	/// </summary>
	public void UnScheduleNotification( LocalNotificationType type )
	{
		LocalNotificationData localNotificationData = GetPushNotificationData( type );
		
		localNotificationData.active = false;

		Save();

        ClearAllLocalNotifications();
	}

	/// <summary>
	/// The message and notifyTime are stored on the entry, so a later resend after a clear reuses
	/// them.
	/// </summary>
	public void ScheduleLocalNotification( LocalNotificationType type, string message, int notifyTime )
	{
		LocalNotificationData localNotificationData = GetPushNotificationData( type );
		localNotificationData.active = true;
		localNotificationData.message = message;
		localNotificationData.notifyTime = notifyTime;

		Save();

		ScheduleLocalNoticication( localNotificationData );
	}

	public bool IsNotificationActive( LocalNotificationType type )
    {
        LocalNotificationData localNotificationData = GetPushNotificationData( type );

        return localNotificationData.active;
    }

	void ResendAllActiveNotifications()
    {
        for ( int i = 0; i < _data.notificationList.Count; i++ )
        {
            if ( _data.notificationList[ i ].active == true )
            {
                ScheduleLocalNoticication( _data.notificationList[ i ] );
            }
        }
    }

    void ClearAllLocalNotifications()
	{
        APIManager.Instance.ReportAPIAction( "lnClearNotification", _data.notificationList );
	}

    void ScheduleLocalNoticication( LocalNotificationData localNotificationData )
	{
		APIManager.Instance.ReportAPIAction( "lnScheduleNotification", localNotificationData );
	}

	LocalNotificationData GetPushNotificationData( LocalNotificationType type )
	{
		return _data.notificationList.Find( p => p.type == type );
	}

	private void Load()
    {
        string currentSaveData = SaveAndLoadProxy.Instance.Load( SAVE_KEY );

        // Empty data, or data of two characters or fewer such as an empty JSON object, starts from
        // fresh data.
        if ( string.IsNullOrEmpty( currentSaveData ) || currentSaveData.Length <= 2 )
		{
            _data = new PushNotificationSaveData();
			
            TryToAddNewNotificationTypes();

			Save();
        }
        else
        {
            _data = JsonUtility.FromJson<PushNotificationSaveData>( currentSaveData );

            if ( _data == null )
            {
                _data = new PushNotificationSaveData();
            }

			TryToAddNewNotificationTypes();

			Save();
        }
    }

	/// <summary>
	/// A new entry starts active with only its type set; message and notifyTime keep their defaults
	/// until ScheduleLocalNotification fills them.
	/// </summary>
	void TryToAddNewNotificationTypes()
	{
		LocalNotificationType[] types = (LocalNotificationType[])Enum.GetValues( typeof( LocalNotificationType ) );
		
		for ( int i = 0; i < types.Length; i++ )
		{
			if( _data.notificationList.Find( x => x.type == types[ i ] ) == null )
			{
				LocalNotificationData newData = new LocalNotificationData();
				newData.type = types[ i ];
				newData.active = true;
				_data.notificationList.Add( newData );
			}
		}
	}

    void Save()
    {
        string saveString = JsonUtility.ToJson( _data );
        SaveAndLoadProxy.Instance.Save( SAVE_KEY, saveString );
    }
}
