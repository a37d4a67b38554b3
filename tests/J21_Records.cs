using Xunit;

public class J21_Records : GameTest
{
	[Fact]
	public void RoundEnds_keeps_the_maps_records_and_Stats_shows_them()
	{
		var map = new Map(1, "coastdrive");
		map.MoneyBagCount(3);
		map.RoundEnds(95.5f, 2, false, 1200, 40, 1);
		map.RoundEnds(83.456f, 3, true, 900, 55, 0);
		map.Mileage(1500);

		Assert.Equal(1200, map.moneyRecord);
		Assert.Equal(55, map.ratioRecord);
		Assert.Equal(1, map.deathCount);
		Assert.Equal(1, map.escapeCount);
		Assert.True(map.cleared);
		Assert.Equal(5, map.totalRobberies);
		string stats = map.Stats();
		Assert.Contains("Most robberies in one run: 3/3", stats);
		Assert.Contains("Fastest clear time: 01:23.46", stats);
		Assert.Contains("Longest run: 01:35.50", stats);
		Assert.Contains("Distance travelled: 1.5 km", stats);
	}

	[Fact]
	public void A_round_short_of_the_targets_is_no_clear_and_Stats_shows_no_time()
	{
		var other = new Map(3, "hills");
		other.MoneyBagCount(4);
		other.RoundEnds(30f, 1, true, 100, 3, 0);
		Assert.False(other.cleared);
		Assert.Equal(1, other.robberyRecord);
		Assert.DoesNotContain("Fastest clear time", other.Stats());
		Assert.Contains("/4", other.Stats());
	}
}
