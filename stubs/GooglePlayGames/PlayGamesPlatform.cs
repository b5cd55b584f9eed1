// Stands in for the Google Play Games plug-in's PlayGamesPlatform: activating it makes it Social's active platform.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		/// <summary>
		/// Instance stays null here until Activate runs, while the plug-in's getter creates an
		/// instance with the default configuration when none exists.
		/// </summary>
		public static PlayGamesPlatform Instance { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			Instance = Instance ?? new PlayGamesPlatform();
			Social.Active = Instance;
			return Instance;
		}
	}
}
