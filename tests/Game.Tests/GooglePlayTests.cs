/*
 * Each test starts a fresh game in a new save folder, closes the first-run popup and opens the
 * settings popup. It then drives the Google Play sign-in, save and load buttons through host
 * commands, and checks the notices, gold and characters that follow. The "wait 1.5" after a
 * sign-in step gives the sign-in time to finish before the next button is pressed.
 */
using Xunit;

public class GooglePlayTests
{
	[Fact]
	public void SavedGameRestoresTheProfileAfterGoldIsSpent()
	{
		using (GameRun run = new GameRun())
		{
			run.Run("UIPopup_GetCharacter.OnClose", "wait 1", "UIManager.OnSetting", "wait 1",
				"UIPopup_Setting.inputCoupon = GOLD-COUPON-0001", "UIPopup_Setting.OnCouponEnter",
				"UIPopup_Setting.OnGooglePlay", "wait 1.5", "UIPopup_Setting.OnSave");
			Assert.Contains("Pop_Notice/notice: Game saved.", run.Screen);

			run.Run("UIPopup_Notice.OnOK", "UIPopup_Setting.OnClose", "wait 1", "UIManager.OnCharacterList", "wait 1",
				"UIScrollItem_Character[3].OnSelect", "UIPopupCharacterSelect.OnBuy", "wait 1");
			// The purchase takes 500 of the 5000 gold that was saved above, and adds character 4,
			// which the save does not hold.
			Assert.Equal(4500, GameRun.User.GetGold());
			Assert.NotNull(GameRun.User.GetCharacterInfo(4));

			run.Run("UIPopup_GetCharacter.OnClose", "key Escape", "wait 1", "UIManager.OnSetting", "wait 1",
				"UIPopup_Setting.OnLoad", "UIPopup_Notice.OnOK");
			Assert.Contains("Pop_Notice/notice: Saved game loaded. The game will restart.", run.Screen);
			run.Run("UIPopup_Notice.OnOK", "wait 1");
			// The load brings back the saved profile: 5000 gold again and no character 4.
			Assert.Contains("UI_GoldGem/Gold/Text_Gold: 5000", run.Screen);
			Assert.Null(GameRun.User.GetCharacterInfo(4));
		}
	}

	[Fact]
	public void LoadWithNothingSavedAnswersTheFailureNotice()
	{
		using (GameRun run = new GameRun())
		{
			run.Run("UIPopup_GetCharacter.OnClose", "wait 1", "UIManager.OnSetting", "wait 1",
				"UIPopup_Setting.OnGooglePlay", "wait 1.5", "UIPopup_Setting.OnLoad", "UIPopup_Notice.OnOK");
			// With no save on record, loading ends in the failure notice rather than a restart.
			Assert.Contains("Pop_Notice/notice: Save or load failed.", run.Screen);
		}
	}

	[Fact]
	public void SignedOutSaveAndLoadStartTheSignInInstead()
	{
		using (GameRun run = new GameRun())
		{
			// Save is pressed while signed out, so it signs in and shows no notice.
			run.Run("UIPopup_GetCharacter.OnClose", "wait 1", "UIManager.OnSetting", "wait 1", "UIPopup_Setting.OnSave", "wait 1.5");
			string screen = run.Screen;
			Assert.Contains("GooglePlay: Google Play: ON", screen);
			Assert.DoesNotContain("Pop_Notice", screen);

			// The Google Play button signs out again; then Load signs in instead of loading.
			run.Run("UIPopup_Setting.OnGooglePlay");
			Assert.Contains("GooglePlay: Google Play: OFF", run.Screen);
			run.Run("UIPopup_Setting.OnLoad", "wait 1.5");
			screen = run.Screen;
			Assert.Contains("GooglePlay: Google Play: ON", screen);
			Assert.DoesNotContain("Pop_Notice", screen);
		}
	}
}
