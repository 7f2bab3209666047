/// <summary>
/// Holds the string ID constant for the world scores leaderboard.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_world_scores = "YOUR_LEADERBOARD_ID";
}
