// Stand-in for the Unity engine (not Unity itself): UnityEngine.iOS notifications (registering does nothing).
using System;

namespace UnityEngine.iOS
{
	[Flags] public enum NotificationType { Badge = 1, Sound = 2, Alert = 4 }

	public static class NotificationServices
	{
		public static void RegisterForNotifications(NotificationType notificationTypes, bool registerForRemote = true) { }
	}
}
