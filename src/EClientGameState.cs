/// <summary>
/// What GameManager tells SteamStatsAndAchievements.OnGameStateChange: a round starts, a round ends,
/// money is spent.
/// </summary>
public enum EClientGameState
{
	k_EClientGameActive,
	k_EClientGameOver,
	k_EClientSpendMoney
}
