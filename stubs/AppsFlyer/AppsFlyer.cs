// Stands in for the AppsFlyer SDK's AppsFlyer: keeps the settings it was given and the events it was asked to track.
using System.Collections.Generic;

public class AppsFlyer
{
	public static string AppsFlyerKey { get; private set; }
	public static bool IsDebug { get; private set; }
	public static string AppID { get; private set; }
	public static string CallbackObjectName { get; private set; }
	public static List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents { get; } = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void setAppsFlyerKey(string key) => AppsFlyerKey = key;
	public static void setIsDebug(bool shouldEnable) => IsDebug = shouldEnable;
	public static void setAppID(string appleAppId) => AppID = appleAppId;

	public static void init(string devKey, string callbackObject)
	{
		AppsFlyerKey = devKey;
		CallbackObjectName = callbackObject;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
	}
}
