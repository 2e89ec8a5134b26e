using UnityEngine.iOS;

public static class LocalPush
{
	/// <summary>
	/// Asks the system for leave to show local notifications (alert, badge and sound).
	/// </summary>
	public static void RegisterLocalNotification()
	{
		NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
	}
}
