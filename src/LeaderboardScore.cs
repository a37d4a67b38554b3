/// <summary>
/// One downloaded leaderboard row. Data() is the line shown in the local board: rank, name and the
/// score, where time boards hold milliseconds and reward boards dollars.
/// </summary>
public class LeaderboardScore
{
	public string m_Name;
	public int m_Rank;
	public int m_Score;
	public string boardName;

	public string Data()
	{
		string value = "$" + m_Score;
		if(boardName != null && boardName.StartsWith("time_"))
		{
			value = (m_Score / 1000f).ToString("F2") + " s";
		}
		else if(boardName == "robbery_total")
		{
			value = string.Empty + m_Score;
		}
		else if(boardName == "ratio_max")
		{
			value += "/sec";
		}
		return m_Rank + ". " + m_Name + "  " + value;
	}
}
