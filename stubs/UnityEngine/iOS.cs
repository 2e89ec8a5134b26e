// Stand-in for the Unity engine (not Unity itself): UnityEngine.iOS notifications (records the registration only).
using System;

namespace UnityEngine.iOS
{
	[Flags] public enum NotificationType { Badge = 1, Sound = 2, Alert = 4 }

	public static class NotificationServices
	{
		/// <summary>Stand-in only: what was last registered for.</summary>
		public static NotificationType registered;
		public static void RegisterForNotifications(NotificationType notificationTypes, bool registerForRemote = true) => registered = notificationTypes;
	}
}
