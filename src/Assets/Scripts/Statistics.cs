/// <summary>
/// Static counters that the tank code increments for the local player, plus two derived
/// percentages. KillToDeathRate is kills per death times 100, or kills times 100 when there are no
/// deaths. Accuracy is hits per shot times 100, or 0 before any shot. Both truncate toward zero, so
/// 2 kills and 3 deaths give 66.
/// </summary>
public static class Statistics {
	
	public static uint totalKills = 0;
    public static uint killsInARow = 0;
	public static uint totalSuicides = 0;
    public static uint totalDeaths = 0;
    public static uint killsWithGuidedMissile = 0;
    public static uint killsWithRocket = 0;
    public static uint killsWithMine = 0;
    public static uint usedBoost = 0;
    public static uint usedRepair = 0;
    public static uint usedSwitchWall = 0;
    public static uint usedSpecialItem = 0;
    public static uint playedLightTank = 0;
    public static uint playedMediumTank = 0;
    public static uint playedHeavyTank = 0;
    public static uint shotsFired = 0;
    public static uint shotsHit = 0;
    public static uint totalGamesWon = 0;
    public static uint totalGamesLost = 0;
    public static uint gamesWonInARow = 0;
	
	public static uint KillToDeathRate{
		get {
			float killToDeathRate_dec = totalDeaths > 0 ? (float)totalKills/totalDeaths : totalKills;
			
			return (uint)(killToDeathRate_dec * 100);
		}
	}
	
	public static uint Accuracy{
		get {
			float accuracy_dec = shotsFired > 0 ? (float)shotsHit/shotsFired : 0;
			
			return (uint)(accuracy_dec * 100);
		}
	}
}
