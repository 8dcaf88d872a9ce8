/*
 * Wraps local notifications: a check for Android and iOS, a permission request, and scheduling a
 * titled text for a given time.
 */
using System;
using Unity.Notifications;
using UnityEngine;

namespace Assets.Scripts
{
	public static class Notifications
	{
		public static bool NotificationsAvailableOnPlatform()
		{
			return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public static void AskNotificationPermission()
		{
			LocalNotificationCenter.RequestPermission();
		}

		public static void CreateLocalNotification(string title, string text, DateTime fireTime)
		{
			LocalNotificationCenter.Schedule(title, text, fireTime);
		}
	}
}
