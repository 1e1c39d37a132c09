/// <summary>
/// The ranking: the stage select sets the flag when the player goes to the ranking from there.
/// </summary>
public static class RankingManager {

	public static bool stageSelectToRankingFlag;
}
