/// <summary>
/// Holds two constant leaderboard identifier strings, one per board kind.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_1010s_best_scores = "YOUR_LEADERBOARD_ID_SQUARE";
    public const string leaderboard_hexs_best_scores = "YOUR_LEADERBOARD_ID_HEX";
}
