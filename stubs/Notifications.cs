// Stand-in for the device's local notifications (a device, not rebuilt): permission is granted, and
// each scheduled notification is kept and printed, never shown.
using System;
using System.Collections.Generic;

namespace Unity.Notifications
{
	public class LocalNotification
	{
		public string Title;
		public string Text;
		public DateTime FireTime;
	}

	public static class LocalNotificationCenter
	{
		public static readonly List<LocalNotification> Scheduled = new List<LocalNotification>();
		public static bool PermissionAsked;

		public static bool RequestPermission()
		{
			PermissionAsked = true;
			return true;
		}

		public static void Schedule(string title, string text, DateTime fireTime)
		{
			Scheduled.Add(new LocalNotification { Title = title, Text = text, FireTime = fireTime });
			Console.WriteLine("Notification at " + fireTime.ToString("HH:mm:ss") + ": " + title + " - " + text);
		}
	}
}
