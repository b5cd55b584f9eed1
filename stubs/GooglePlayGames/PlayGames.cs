// Stands in for the parts of the Google Play Games plug-in (1.26) that its first-commit files name and the first commit lacks.
// The game only names these types (the plug-in's client interface); nothing calls into them.
namespace GooglePlayGames
{
	public interface TokenClient { }
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration { }

	public enum CommonStatusCodes { }

	public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}
