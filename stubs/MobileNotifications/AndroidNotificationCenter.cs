// Stands in for Unity Mobile Notifications (Unity.Notifications.Android): keeps the channels registered and the notifications shown.
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
	public enum Importance { None, Low, Default, High }

	public struct AndroidNotificationChannel
	{
		public AndroidNotificationChannel(string id, string name, string description, Importance importance)
		{
			Id = id; Name = name; Description = description; Importance = importance;
		}
		public string Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public Importance Importance { get; set; }
	}

	public static class AndroidNotificationCenter
	{
		public static readonly Dictionary<string, AndroidNotificationChannel> Channels = new Dictionary<string, AndroidNotificationChannel>();
		public static readonly List<string> Displayed = new List<string>();

		/// <summary>
		/// Only stores the channel under its Id, replacing any with the same Id; Unity's registers
		/// it with Android.
		/// </summary>
		public static void RegisterNotificationChannel(AndroidNotificationChannel channel) { Channels[channel.Id] = channel; }
		public static void CancelAllDisplayedNotifications() { Displayed.Clear(); }
	}
}
