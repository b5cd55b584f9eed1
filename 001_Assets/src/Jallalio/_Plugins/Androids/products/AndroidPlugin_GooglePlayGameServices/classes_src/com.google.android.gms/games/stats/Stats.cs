/*
 * Stats loads player stats through a GoogleApiClient and a Boolean flag as a pending result; the
 * result type exposes getPlayerStats.
 */
using System;

using Com.Google.Android.Gms.Common.Api;


namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject>
            loadPlayerStats
            (GoogleApiClient arg_GoogleApiClient_1
            , Boolean        arg_bool_2
            );
    }

    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}
