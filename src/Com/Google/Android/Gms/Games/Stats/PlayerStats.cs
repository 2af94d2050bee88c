/*
 * Declares read-only Play Games statistics for a player: sessions, days since last play,
 * purchases, and churn and spending estimates.
 */
using sly = System;

// ReSharper disable once InconsistentNaming
namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
}
