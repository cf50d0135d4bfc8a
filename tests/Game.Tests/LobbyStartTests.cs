/*
 * Starts the game through GameRun and checks what the tables produce on the first start: the owned
 * characters, the lobby counters and the opening popups. It then checks a later start's login-day
 * grant, and the chest, ability and grade rules. The second test edits the saved EtcUserInfo
 * between two runs that share one data directory, so the next start loads that changed save.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyStartTests
{
	[Fact]
	public void FirstStartShowsTheLobbyBuiltFromTheTables()
	{
		using (GameRun run = new GameRun())
		{
			Assert.Equal(new List<int> { 1, 2, 6 }, GameRun.User.GetUserCharacterNoList());
			string screen = run.Screen;
			Assert.Contains("UI_GoldGem/Gold/Text_Gold: 0", screen);
			Assert.Contains("LvExp/gradeText: 1", screen);
			Assert.Contains("LvExp/expText: 0/100", screen);
			Assert.Contains("chestBox/gemAmount: 0/5", screen);
			Assert.Contains("GemBonusMultiplyText2: x3", screen);
			Assert.Contains("Popup_GetCharacter/characterName: Viking", screen);
			Assert.Contains("popups: Popup_GetCharacter", screen);

			// The day-login character's popup closes into the lobby's level-unlock hint.
			run.Run("UIPopup_GetCharacter.OnClose", "wait 1");
			screen = run.Screen;
			// Each of the three owned characters (1, 2 and 6) shows up in the lobby list at level
			// 1.
			Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("lobbyCharacterList") && l.EndsWith("characterLv: 1")));
			Assert.Contains("popups: Popup_CharacterLvUpInfo", screen);
		}
	}

	[Fact]
	public void LaterStartGrantsTheCharactersItsLoginDaysUnlock()
	{
		string dir;
		using (GameRun first = new GameRun())
		{
			dir = first.DataDir;
			UserEtcInfo etc = JsonUtility.FromJson<UserEtcInfo>(PlayerPrefs.GetString("EtcUserInfo", ""));
			// Moving the last login day back two days makes the next start count login day 3,
			// which unlocks character 7 as asserted below.
			etc.lastLoginDay -= 2;
			PlayerPrefs.SetString("EtcUserInfo", JsonUtility.ToJson(etc));
		}
		using (GameRun later = new GameRun(dir))
		{
			Assert.Equal(3, GameRun.User.GetLoginDay());
			Assert.NotNull(GameRun.User.GetCharacterInfo(7));
			Assert.Contains("Popup_GetCharacter/characterName: Samurai", later.Screen);
			later.Run("UIPopup_GetCharacter.OnClose", "wait 1");
			Assert.Contains("popups: Popup_CharacterLvUpInfo", later.Screen);
		}
	}

	[Fact]
	public void TableRulesForChestsAbilitiesAndGrades()
	{
		using (new GameRun())
		{
			TableManager tables = Singleton<TableManager>.instance;
			// Each drawn reward leaves the pool: asking for more than it holds gives every entry once,
			// the card row split over the owned characters 1, 2 and 6.
			List<FindChestInfo> rewards = tables.OpenChest(1, 10);
			Assert.Equal(new[] { "character 1", "character 2", "character 6", "gold 0" },
				rewards.Select(r => r.ItemType + " " + r.Item).OrderBy(s => s));
			// Asking three from the four-entry pool gives exactly three, so the count is capped by
			// the pool and not fixed at its size.
			Assert.Equal(3, tables.OpenChest(1, 3).Count);

			Assert.Equal(120f, tables.GetCharacterAbilityInfo(4, 2).hp);
			Assert.Null(tables.GetCharacterAbilityInfo(4, 0));
			Assert.Null(tables.GetCharacterAbilityInfo(4, 4));
			Assert.Null(tables.GetCharacterAbilityInfo(99, 1));

			UserDataManager user = GameRun.User;
			// The bar starts at 0/100, so 99 exp is one short and the next 1 reaches grade 2; 5000
			// more climbs three grades in a single UpgradeGrade call, ending at 5.
			user.AddExp(99);
			user.UpgradeGrade();
			Assert.Equal(1, user.GetGrade());
			user.AddExp(1);
			user.UpgradeGrade();
			Assert.Equal(2, user.GetGrade());
			user.AddExp(5000);
			user.UpgradeGrade();
			Assert.Equal(5, user.GetGrade());
		}
	}
}
