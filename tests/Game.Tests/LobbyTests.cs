/*
 * Drives the lobby through GameRun with scripted lines, each naming a handler to call, a field to
 * set, a wait or a key. It then checks the user data, the screen dump and what the game writes to
 * the console. The shared scripts and helpers put the user where a test needs it, such as past the
 * opening popups, holding coupon gold, or holding gems from a battle or time that has passed.
 * Every test builds a new GameRun and reads its user through the static GameRun.User.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The lobby's jobs (character popup, supply chest, card shop, gold shop, settings, notifications, back key),
// each tapped as a user would, then the rules they rest on.
public class LobbyTests
{
	// The first start's popups (the day-login character, then the level-unlock hint), closed by their buttons.
	static readonly string[] ToLobby = { "UIPopup_GetCharacter.OnClose", "UIPopup_LevelUpCharacter.OnClose" };

	/// <summary>
	/// Redeems one gold coupon through the settings popup and closes it; the tests below show it
	/// adds 5000 gold, and a second gold coupon adds nothing.
	/// </summary>
	static readonly string[] GoldCoupon = { "UIManager.OnSetting", "UIPopup_Setting.inputCoupon = GOLD-COUPON-0001",
		"UIPopup_Setting.OnCouponEnter", "UIPopup_Setting.OnClose" };

	/// <summary>
	/// Resolved on each use, so it always points at the user of the GameRun that is running now.
	/// </summary>
	static UserDataManager User { get { return GameRun.User; } }

	static string Popups(GameRun run)
	{
		// Single throws unless the dump has exactly one popup-stack line, so a malformed screen
		// fails the test here.
		return run.Screen.Split('\n').Single(l => l.StartsWith("popups: "));
	}

	// What the game printed (toasts, notifications, links, exit) while the lines ran.
	static string Output(GameRun run, params string[] lines)
	{
		// The writer is swapped only for the scripted lines and put back in finally, so a throwing
		// line does not leave later tests writing into this buffer.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			run.Run(lines);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// Gems as a battle leaves them, then the lobby refresh the return from a battle runs.
	static void WinGems(int gems)
	{
		// Adding gems alone does not redraw the lobby; SetMain refreshes the gauge and guide that
		// the chest checks read.
		User.AddGem(gems);
		MonoBehaviourSingleton<UIManager>.instance.SetMain();
	}

	// Moves the saved card-shop and chest times back, as if that many seconds of real time had passed.
	static void Age(int seconds)
	{
		// The times sit in a private field, so reflection reaches them. Subtracting shifts both
		// saved times earlier by the same amount. Save writes the change so that code reading the
		// stored data sees it.
		UserData data = (UserData)typeof(UserDataManager).GetField("userData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(User);
		data.shopCardRefreshTime -= seconds;
		data.chestOpenRemainTime -= seconds;
		User.Save();
	}

	static int Cards()
	{
		// Total cards held over all owned characters, so any card gain from a chest or shop shows
		// as a rise here.
		return User.GetUserCharacterNoList().Sum(no => User.GetCharacterInfo(no).amount);
	}

	[Fact]
	public void CharacterPopupBuysAGoldCharacterAndLevelsOneUpWithCards()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run(GoldCoupon);
			run.Run("UIManager.OnCharacterList", "UIScrollItem_Character[3].OnSelect", "UIPopupCharacterSelect.OnBuy", "wait 1");
			// The coupon's 5000 gold less the character's price of 500 (the disabled buy button
			// shows 500) leaves 4500.
			Assert.Equal(4500, User.GetGold());
			Assert.NotNull(User.GetCharacterInfo(4));
			Assert.Contains("Popup_GetCharacter/characterName: Ninja", run.Screen);
			Assert.Equal("popups: Pop_CharacterSelect, Popup_GetCharacter", Popups(run));

			// Cards from the card shop, then the level up of the character they are for.
			run.Run("UIPopup_GetCharacter.OnClose", "UIPopupCharacterSelect.OnClosePopup", "UIManager.OnCardShop", "UIScrollItem_CardShopItem[1].OnBuyCard", "UIPopup_ShopCard.OnClose");
			// The shop sells cards for a character it chooses, so the test finds that character as
			// the only one holding exactly 5 cards.
			int no = User.GetUserCharacterNoList().Single(n => User.GetCharacterInfo(n).amount == 5);
			// The list slot for character n is taken as index n - 1, matching how slot 3 selects
			// character 4 above.
			run.Run("UIManager.OnCharacterList", "UIScrollItem_Character[" + (no - 1) + "].OnSelect", "UIPopupCharacterSelect.OnUpgrade", "wait 1");
			// From 4500, the card costs 100 and the level up 100, leaving 4300; the level up also
			// spends 2 of the 5 cards, leaving 3.
			Assert.Equal(2, User.GetCharacterInfo(no).lv);
			Assert.Equal(3, User.GetCharacterInfo(no).amount);
			Assert.Equal(4300, User.GetGold());
			Assert.Contains("Pop_CharacterSelect/UpgradeInfo/currentLv: 2", run.Screen);
		}
	}

	[Fact]
	public void SupplyChestOpensForOnePickAndMovesToTheNextStep()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			WinGems(5);
			// Gold plus cards is the combined measure of a chest reward, since a pick may give
			// either.
			int before = User.GetGold() + Cards();
			run.Run("UIMainChestBox.OnOpenBox", "wait 1");
			Assert.Equal("popups: Popup_ChestOpen", Popups(run));
			Assert.Equal(0, User.GetGem());
			// Opening spends the 5 gems that step 1 needs and moves the chest to step 2.
			Assert.Equal(2, User.GetChestStep());

			// One pick (chest 1 allows one): its gold or cards are saved; a second pick is not taken.
			run.Run("UIItem_ChestReward[0].OnSelect", "wait 1");
			int after = User.GetGold() + Cards();
			Assert.True(after > before);
			run.Run("UIItem_ChestReward[1].OnSelect", "wait 1");
			Assert.Equal(after, User.GetGold() + Cards());

			// The extra pick by ad is refused by the ad stand-in.
			Assert.Contains("[toast] 暂无广告", Output(run, "UIPopup_ChestOpen.OnShowAds"));
			run.Run("UIItem_ChestReward[1].OnSelect", "wait 2");
			Assert.Equal(after, User.GetGold() + Cards());
			Assert.Equal("popups: Popup_ChestOpen", Popups(run));

			run.Run("UIPopup_ChestOpen.OnClose", "wait 1");
			Assert.Equal("popups: (none)", Popups(run));
			// Closing starts the next step's countdown, shown as roughly a minute.
			Assert.Contains("chestBox/remainTime: 00:00:5", run.Screen);

			// Once the next step's wait is over, its gauge shows the gems it needs.
			Age(61);
			// Age moves the saved time past the countdown; the wait lets the lobby's timer notice
			// it and redraw the gauge for step 2, which needs 10 gems.
			run.Run("wait 60");
			Assert.Contains("chestBox/gemAmount: 0/10", run.Screen);
		}
	}

	[Fact]
	public void CardShopSellsCardsForGoldAndRefusesTheAdCard()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run("UIManager.OnCardShop", "wait 1");
			// The shop lists three cards; slot 0 is the ad card and slot 1 is a gold card.
			Assert.Equal(3, User.GetShopCardList().Count);
			Assert.Contains("cardRefreshRemainTime: New cards in 00:00:2", run.Screen);

			Assert.Contains("[toast] 暂无广告", Output(run, "UIScrollItem_CardShopItem[0].OnOpenAdsCard"));
			Assert.Equal(0, Cards());

			// Too little gold opens the gold shop instead.
			run.Run("UIScrollItem_CardShopItem[1].OnBuyCard");
			Assert.Equal("popups: Popup_ShopCard, Popup_Shop", Popups(run));
			Assert.Equal(0, Cards());

			run.Run("UIPopup_Shop.OnClosePopup", "UIPopup_ShopCard.OnClose");
			run.Run(GoldCoupon);
			run.Run("UIManager.OnCardShop", "UIScrollItem_CardShopItem[1].OnBuyCard", "wait 1");
			// One gold card costs 100 of the 5000 and gives 5 cards.
			Assert.Equal(4900, User.GetGold());
			Assert.Equal(5, Cards());
			// A bought card's state becomes 1.
			Assert.Equal(1, User.GetShopCardState(User.GetShopCardList()[1].cardNo));
			// Exactly one visible price of 100 remains, so the bought card's buy button is no
			// longer shown.
			Assert.Single(run.Screen.Split('\n'), l => l.EndsWith("buttonBuy/buyPrice: 100"));
		}
	}

	[Fact]
	public void GoldShopCreditsAGoldPackOnlyWhenPaid()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run("UIGoldGem.OnOpenGoldPopup", "wait 1");
			Assert.Equal("popups: Popup_Shop", Popups(run));
			Assert.Contains("Popup_Shop/contentsParent/item(Clone)/ItemName: Gold pack", run.Screen);
			Assert.Contains("[toast] 暂无广告", Output(run, "UIScrollItem_ShopItem.OnBuyItem"));
			Assert.Equal(0, User.GetGold());

			// Setting this answer to 1 makes the purchase go through. Removing it in finally keeps
			// later tests on the refused path.
			AndroidJavaClass.Answers["com.xss.qmyd.vivo.a.b"] = 1;
			try
			{
				run.Run("UIScrollItem_ShopItem.OnBuyItem");
			}
			finally
			{
				AndroidJavaClass.Answers.Remove("com.xss.qmyd.vivo.a.b");
			}
			// The gold pack credits 1100 gold only once the payment answer succeeds; the refused
			// attempt above left gold at 0.
			Assert.Equal(1100, User.GetGold());

			run.Run("UIPopup_Shop.OnClosePopup", "UIManager.OnSetting", "UIPopup_Setting.OnInAppRestore");
			Assert.Contains("Pop_Notice/notice: Restore purchases finished.", run.Screen);
			Assert.Equal("popups: Popup_Setting, Pop_Notice", Popups(run));
		}
	}

	[Fact]
	public void SettingsSaveSoundNotificationsAndLanguageAndOpenTheRateLink()
	{
		string dir;
		LanguageType language;
		using (GameRun run = new GameRun())
		{
			dir = run.DataDir;
			run.Run(ToLobby);
			run.Run("UIManager.OnSetting", "UIPopup_Setting.OnSound", "UIPopup_Setting.OnNotification");
			// The language expected after one tap is the next value, wrapping to the first after
			// 11 values.
			language = (LanguageType)(((int)User.GetLanguageType() + 1) % 11);
			run.Run("UIPopup_Setting.OnLanguage");
			Assert.Contains("Popup_Setting/Sound: Sound: 关", run.Screen);
			Assert.Contains("Popup_Setting/Notification: Notifications: OFF", run.Screen);
			Assert.Contains("[open url] https://play.google.com/store/apps/details?id=", Output(run, "UIPopup_Setting.OnReview"));
			Assert.Equal(language, User.GetLanguageType());
		}
		// The next start (a new process, sound not yet paused) loads the settings.
		AudioListener.pause = false;
		using (GameRun run = new GameRun(dir))
		{
			// One tap of each toggle saves state 1, which the screen above shows as off.
			Assert.Equal(1, User.GetSoundState());
			Assert.Equal(1, User.GetNotificationState());
			Assert.True(AudioListener.pause);
			Assert.Equal(language, User.GetLanguageType());
			run.Run("UIManager.OnSetting", "UIPopup_Setting.OnSound");
			Assert.False(AudioListener.pause);

			// Reset clears the save: the next start is a first start again.
			run.Run("UIPopup_Setting.OnReset");
		}
		using (GameRun run = new GameRun(dir))
		{
			// After the reset, the notification state is back to 0 and the first-start popup
			// appears again.
			Assert.Equal(0, User.GetNotificationState());
			Assert.Contains("popups: Popup_GetCharacter", run.Screen);

			// A Load after a reset in the same session starts a new profile, not the old one changed.
			run.Run(ToLobby);
			run.Run(GoldCoupon);
			run.Run("UIManager.OnSetting", "UIPopup_Setting.OnReset");
			// Load after the reset builds a fresh profile, so the coupon's gold and its used mark
			// are both gone.
			User.Load();
			Assert.Equal(0, User.GetGold());
			Assert.Equal(0, User.GetGoldCoupon());
		}
	}

	[Fact]
	public void PauseSchedulesTheRemindersAndResumeCancelsThem()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			WinGems(5);
			// Opening the chest starts its countdown and opening the card shop its refresh time,
			// which gives the pause step something to remind about.
			run.Run("UIMainChestBox.OnOpenBox", "UIPopup_ChestOpen.OnClose", "UIManager.OnCardShop", "UIPopup_ShopCard.OnClose");
			string paused = Output(run, "pause");
			Assert.Contains(": 宝石战士 - Your supply chest is ready to open.", paused);
			Assert.Contains(": 宝石战士 - New cards in the card shop!", paused);
			Assert.Contains(": 宝石战士 - A new character is unlocked today!", paused);
			Assert.Contains("[Notification] cancelled all", Output(run, "resume"));
		}
	}

	[Fact]
	public void BackKeyClosesTheTopPopupAndWithNoneLeavesTheApp()
	{
		using (GameRun run = new GameRun())
		{
			// Only the first opening popup is closed, leaving the level-up hint under the settings
			// popup; Escape closes the top one, settings.
			run.Run(ToLobby[0], "UIManager.OnSetting", "key Escape");
			Assert.Equal("popups: Popup_CharacterLvUpInfo", Popups(run));
			run.Run("key Escape");
			Assert.Equal("popups: (none)", Popups(run));
			// With no popup open, Escape prints the exit marker and asks the application to quit.
			Assert.Contains("[exit]", Output(run, "key Escape"));
			Assert.True(Application.isQuitRequested);
		}
	}

	// ---- The rules the jobs rest on.

	[Fact]
	public void GoldAndGemUseIsRefusedWhenShort()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			// A gold character with no gold.
			run.Run("UIManager.OnCharacterList", "UIScrollItem_Character[3].OnSelect", "UIPopupCharacterSelect.OnBuy");
			Assert.Contains("Pop_CharacterSelect/buttonBuyDisable/buttonBuyDisableText: 500", run.Screen);
			Assert.Null(User.GetCharacterInfo(4));
			Assert.Equal("popups: Pop_CharacterSelect", Popups(run));

			// A level up with cards but no gold, then with gold but too few cards.
			User.AddCharacterCardAmount(1, 2);
			run.Run("UIScrollItem_Character[0].OnSelect", "UIPopupCharacterSelect.OnUpgrade");
			Assert.Equal(1, User.GetCharacterInfo(1).lv);
			User.AddGold(100);
			// Character 2 has no cards, so even with 100 gold the level up is refused and the gold
			// is kept.
			run.Run("UIScrollItem_Character[1].OnSelect", "UIPopupCharacterSelect.OnUpgrade");
			Assert.Equal(1, User.GetCharacterInfo(2).lv);
			Assert.Equal(100, User.GetGold());
			run.Run("UIPopupCharacterSelect.OnClosePopup");

			// A chest with too few gems keeps them.
			WinGems(4);
			run.Run("UIMainChestBox.OnOpenBox");
			Assert.Equal(4, User.GetGem());
			Assert.Equal("popups: (none)", Popups(run));
		}
	}

	[Fact]
	public void CharacterAdsUnlockIsRefusedWithoutAnAd()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run("UIManager.OnCharacterList", "UIScrollItem_Character[4].OnSelect");
			// The ad unlock needs 3 ads and none have been watched.
			Assert.Contains("Pop_CharacterSelect/buttonBuyAds/buyAdsCount: 0/3", run.Screen);
			Assert.Contains("[toast] 暂无广告", Output(run, "UIPopupCharacterSelect.OnShowAds"));
			Assert.Equal(0, User.GetCharacterShowAdsCount(5));
			Assert.Null(User.GetCharacterInfo(5));
			Assert.Equal("popups: Pop_CharacterSelect", Popups(run));
		}
	}

	[Fact]
	public void ChestGuideTellsNotReadyApartFromNotEnoughGems()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run("UIMainChestBox.OnOpenBox");
			Assert.Contains("chestBox/guide/guideText: Collect gems in battle to open the chest.", run.Screen);

			WinGems(5);
			// Once enough gems are held, the guide text is hidden.
			Assert.DoesNotContain("guideText", run.Screen);
			run.Run("UIMainChestBox.OnOpenBox", "UIPopup_ChestOpen.OnClose");
			WinGems(10);
			// Ten gems cover step 2, but four seconds is well inside the countdown, so the guide
			// says to wait and the gems are kept.
			run.Run("wait 4", "UIMainChestBox.OnOpenBox");
			Assert.Contains("chestBox/guide/guideText: The chest is not ready yet. Wait for the timer.", run.Screen);
			Assert.Equal(10, User.GetGem());
			Assert.Equal("popups: (none)", Popups(run));

			Age(61);
			run.Run("wait 60", "UIMainChestBox.OnOpenBox");
			Assert.Equal("popups: Popup_ChestOpen", Popups(run));
			// With the countdown aged past, the chest opens and moves on to step 3.
			Assert.Equal(3, User.GetChestStep());
		}
	}

	[Fact]
	public void CardShopRefreshesOnlyAfterTheRefreshTime()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run(GoldCoupon);
			run.Run("UIManager.OnCardShop", "UIScrollItem_CardShopItem[1].OnBuyCard", "UIPopup_ShopCard.OnClose");
			// The refresh time noted right after the first visit must not move when the shop is
			// reopened before it runs out.
			int refreshed = User.GetShopCardRefreshTime;
			run.Run("UIManager.OnCardShop", "UIPopup_ShopCard.OnClose");
			Assert.Equal(refreshed, User.GetShopCardRefreshTime);
			Assert.Equal(1, User.GetShopCardList()[1].state);

			// Ageing by exactly the configured refresh time makes the next visit roll a new set of
			// cards.
			Age(MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime);
			run.Run("UIManager.OnCardShop");
			// The new refresh time is later than the aged one, and every card's state is back to
			// 0.
			Assert.True(User.GetShopCardRefreshTime > refreshed - MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime);
			Assert.All(User.GetShopCardList(), card => Assert.Equal(0, card.state));
		}
	}

	[Fact]
	public void CouponNeedsFifteenToTwentyCharactersAndEachKindGivesOnce()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run("UIManager.OnSetting");
			// 14 and 22 characters fall outside the 15 to 20 range, so neither code gives gold.
			foreach (string code in new[] { "GOLD-COUPON-01", "GOLD-COUPON-0000000001" })
				run.Run("UIPopup_Setting.inputCoupon = " + code, "UIPopup_Setting.OnCouponEnter");
			Assert.Equal(0, User.GetGold());

			// Both codes are 16 characters, but only the first gold coupon pays, giving 5000 in
			// total.
			run.Run("UIPopup_Setting.inputCoupon = GOLD-COUPON-0001", "UIPopup_Setting.OnCouponEnter",
				"UIPopup_Setting.inputCoupon = GOLD-COUPON-0002", "UIPopup_Setting.OnCouponEnter");
			Assert.Equal(5000, User.GetGold());

			run.Run("UIPopup_Setting.inputCoupon = HERO-COUPON-00001", "UIPopup_Setting.OnCouponEnter");
			// A hero coupon grants character 8 and opens its popup over settings; a second hero
			// coupon opens nothing.
			Assert.NotNull(User.GetCharacterInfo(8));
			Assert.Equal("popups: Popup_Setting, Popup_GetCharacter", Popups(run));
			run.Run("UIPopup_GetCharacter.OnClose", "UIPopup_Setting.inputCoupon = HERO-COUPON-00002", "UIPopup_Setting.OnCouponEnter");
			Assert.Equal("popups: Popup_Setting", Popups(run));
		}
	}

	[Fact]
	public void BackKeyLeavesTheRewardChestAndRedeployPopupsOpen()
	{
		using (GameRun run = new GameRun())
		{
			// On a first start, Escape does not close the character-grant popup.
			run.Run("key Escape");
			Assert.Equal("popups: Popup_GetCharacter", Popups(run));

			run.Run(ToLobby);
			WinGems(5);
			run.Run("UIMainChestBox.OnOpenBox", "key Escape");
			Assert.Equal("popups: Popup_ChestOpen", Popups(run));
			run.Run("UIPopup_ChestOpen.OnClose");

			// Opened directly and not from the lobby list, this character popup also stays open
			// when Escape is pressed.
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterSelect(2);
			run.Run("key Escape");
			Assert.Equal("popups: Pop_CharacterSelect", Popups(run));
		}
	}

	[Fact]
	public void ChestAdPickTakesOneMoreRewardOnly()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			WinGems(5);
			run.Run("UIMainChestBox.OnOpenBox", "UIItem_ChestReward[0].OnSelect");
			// This answer lets the ad play, which allows one extra pick on top of the one already
			// taken.
			AndroidJavaClass.Answers["com.dradatia.pribenia.vivo.a.b"] = 1;
			try
			{
				run.Run("UIPopup_ChestOpen.OnShowAds");
			}
			finally
			{
				AndroidJavaClass.Answers.Remove("com.dradatia.pribenia.vivo.a.b");
			}
			// A second slot tapped within the closing delay gives nothing.
			run.Run("UIItem_ChestReward[1].OnSelect");
			int taken = User.GetGold() + Cards();
			// The third slot, tapped after the extra pick, adds nothing, and the chest popup
			// closes by itself within the wait.
			run.Run("UIItem_ChestReward[2].OnSelect", "wait 2");
			Assert.Equal(taken, User.GetGold() + Cards());
			Assert.Equal("popups: (none)", Popups(run));
		}
	}

	[Fact]
	public void CardShopHidesTheBuyButtonOfABoughtCardAtOnce()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run(GoldCoupon);
			run.Run("UIManager.OnCardShop", "UIScrollItem_CardShopItem[1].OnBuyCard");
			// Checked with no wait after the buy, so the hidden button must already be gone in the
			// same step.
			Assert.Single(run.Screen.Split('\n'), l => l.EndsWith("buttonBuy/buyPrice: 100"));
		}
	}

	[Fact]
	public void APopupOpenedAgainClosesWithOneTap()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			// The gold bar stays up over the gold shop, and its tap opens the shop again.
			run.Run("UIGoldGem.OnOpenGoldPopup", "UIGoldGem.OnOpenGoldPopup", "UIPopup_Shop.OnClosePopup");
			Assert.Equal("popups: (none)", Popups(run));
		}
	}

	[Fact]
	public void NotificationsOffScheduleNothing()
	{
		using (GameRun run = new GameRun())
		{
			run.Run(ToLobby);
			run.Run("UIManager.OnSetting", "UIPopup_Setting.OnNotification", "UIPopup_Setting.OnClose", "UIManager.OnCardShop", "UIPopup_ShopCard.OnClose");
			// With notifications turned off, pausing prints no schedule lines even though the
			// chest and shop have times set.
			Assert.DoesNotContain("scheduled", Output(run, "pause"));
		}
	}
}
