/// <summary>
/// The stage being played, counted from 1; -1 when no numbered stage is played.
/// </summary>
public static class StageData {
	public static int stageNumber = -1;
}
