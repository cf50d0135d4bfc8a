/*
 * Starts the game twice on one data directory and checks that the first start saves a profile and
 * the second start loads it unchanged.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartWritesASaveThatTheSecondStartLoads()
	{
		string dir;
		using (GameRun first = new GameRun())
		{
			dir = first.DataDir;
			Assert.NotEqual("", UnityEngine.PlayerPrefs.GetString("GemFighter", ""));
			Assert.NotNull(GameRun.User.GetCharacterInfo(6));
		}
		using (new GameRun(dir))
		{
			Assert.Equal(0, GameRun.User.GetGold());
			Assert.Equal(0, GameRun.User.GetGem());
			Assert.Equal(1, GameRun.User.GetGrade());
			Assert.NotNull(GameRun.User.GetCharacterInfo(6));
		}
	}
}
