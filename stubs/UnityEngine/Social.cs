// Stands in for UnityEngine.Social and UnityEngine.SocialPlatforms: the active platform (Unity's Local one unless a plug-in
// activates its own) signs the local user in and keeps the achievement progress reported and the times its UI was shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public class Local : ISocialPlatform, ILocalUser
	{
		public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
		public int AchievementsUIShown { get; private set; }
		public bool authenticated { get; private set; }
		public ILocalUser localUser { get { return this; } }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (authenticated) Progress[achievementID] = Math.Max(progress, Progress.TryGetValue(achievementID, out var p) ? p : 0);
			callback(authenticated);
		}
		public void ShowAchievementsUI() { AchievementsUIShown++; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
