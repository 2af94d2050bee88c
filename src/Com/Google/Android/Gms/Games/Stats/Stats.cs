/*
 * Declares an asynchronous player-statistics load returning a PendingResult, and a Result subtype
 * carrying the loaded PlayerStats.
 */
using Com.Google.Android.Gms.Common.Api;

using sly = System;


// ReSharper disable InconsistentNaming
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }

    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}
