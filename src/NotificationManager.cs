using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A notification is a menu that will "interrupt" the player and force it open
/// </summary>
public class Notification {
	public readonly object[] menuArgs;
	public readonly System.Type notificationMenu;

	public Notification(System.Type notificationMenu, params object[] menuArgs) {
		this.notificationMenu = notificationMenu;
		this.menuArgs = menuArgs;
	}
}

/// <summary>
/// Queued notifications open one at a time, and only when no lock is held and no notification menu
/// is open.
/// </summary>
public class NotificationManager : Singleton<NotificationManager> {
	/// <summary>
	/// Cleared only by NotificationClosed, so each notification menu must call it on close or the
	/// queue stops advancing.
	/// </summary>
	private Notification _pendingNotification;
	private List<Notification> _notificationQueue = new List<Notification>();
	
	[SerializeField]
	private List<string> _locks = new List<string>();

	public void AddNotification(Notification notification) {
		this._notificationQueue.Add(notification);
		base.StopCoroutine("DelayedProcessQueue");
		// ProcessQueue rechecks locks and the open menu itself, so an extra run after the delay is
		// harmless.
		base.StartCoroutine(DelayedProcessQueue(0.33f));
	}
	
	private void ProcessQueue() {
		// Dont process notifications when we have locks
		if (this._locks.Count > 0) {
			return;
		}

		// Dont process notifications when one of the notification menus is open
		if (this._pendingNotification != null) {
			return;
		}

		// Dont process when empty queue
		if (this._notificationQueue.Count == 0) {
			return;
		}

		// Process next item
		this._pendingNotification = this._notificationQueue[0];
		this._notificationQueue.RemoveAt(0);
		// The menu is looked up by the type's full name, namespace included.
		MenuManager.Instance.Show(this._pendingNotification.notificationMenu.ToString(), _pendingNotification.menuArgs);
	}

	private System.Collections.IEnumerator DelayedProcessQueue(float delay = 0.33f) {
		yield return new WaitForSeconds(delay);
		ProcessQueue();
	}

	public void NotificationClosed() {
		this._pendingNotification = null;
		
		// Wait for the other menu to finish its closing animation, then open the next notification (if any)
		base.StopCoroutine("DelayedProcessQueue");
		base.StartCoroutine(DelayedProcessQueue(0.33f));
	}

	public int GetNotificationAmount() {
		// Counts the open notification as well, e.g. 2 queued plus 1 open gives 3.
		int pendingNotification = this._pendingNotification == null ? 0 : 1;
		return (this._notificationQueue.Count + pendingNotification);
	}

	/// <summary>
	/// Removes all notifications with the given menu type in their queue.
	/// </summary>
	public void RemoveNotifications(System.Type menuType) {
		// Walks backwards so RemoveAt never shifts an unchecked item; the open notification is
		// kept.
		for (int i = this._notificationQueue.Count - 1; i >= 0; i--) {
			if (this._notificationQueue[i].notificationMenu == menuType) {
				this._notificationQueue.RemoveAt(i);
			}
		}
	}

	public void RemoveAllNotifications() {
		for (int i = this._notificationQueue.Count - 1; i >= 0; i--) {
			this._notificationQueue.RemoveAt(i);
		}
	}

	/// <summary>
	/// This will keep notifications from being shown; several locks can be held at once.
	/// </summary>
	public void AddLock(string lockName) {
		// Locks act as a set: adding a name twice still needs one RemoveLock.
		if (!this._locks.Contains(lockName)) {
			this._locks.Add(lockName);
		}
	}

	/// <summary>
	/// Releases the lock and continues processing the notification queue
	/// </summary>
	public void RemoveLock(string lockName) {
		if (this._locks.Contains(lockName)) {
			this._locks.Remove(lockName);
		}
		base.StopCoroutine("DelayedProcessQueue");
		base.StartCoroutine(DelayedProcessQueue(1.5f));
	}
}
