// Stands in for the Google Play services Java bindings (Com.Google.Android.Gms) that the first commit's binding files name and lack.
// Only named by those files; nothing calls into them.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }

	public class GoogleApiClient { }

	public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }

	public class Stats_LoadPlayerStatsResultObject { }
}
