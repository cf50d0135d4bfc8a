using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The battle: a 60 s match of the player against 3 AI rivals and 2 NPCs (the start program's stage). Hits and
// pickups come from the engine's trigger contacts; the world fights by itself, so each match is seeded.
public class BattleTests
{
	static GamePlayManager Play { get { return MonoBehaviourSingleton<GamePlayManager>.instance; } }

	static PlayCharacter Rival { get { return Play.GetCharacterListLive.First(c => c.GetTeamSide == PlayerID.red); } }

	static GameResultInfo Result
	{
		get { return (GameResultInfo)typeof(GamePlayManager).GetField("gameResultInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Play); }
	}

	// From the lobby (first-run popups closed) through the character popup to the start of play.
	static void StartMatch(GameRun run)
	{
		UnityEngine.Random.InitState(5);
		run.Run("UIPopup_GetCharacter.OnClose", "wait 1", "UIPopup_LevelUpCharacter.OnClose", "wait 1",
			"UIManager.OnGameStart", "UIPopupCharacterSelect.OnSelect", "wait 8");
		Assert.Equal(GamePlayState.play, Play.GetCurrentState);
	}

	// The player drags and releases the right stick upwards; the target is held 1.5 units up the screen until the
	// weapon has flown.
	static void Hit(GameRun run, PlayCharacter target)
	{
		run.Run("wait 2", "press MobileInputController[1] 1000 200", "drag MobileInputController[1] 1000 240",
			"release MobileInputController[1] 1000 240");
		for (int i = 0; i < 20; i++)
		{
			target.transform.position = Play.GetMyCharacter.transform.position + new Vector3(0f, 0f, 1.5f);
			EngineHost.Frame();
		}
	}

	// A rival's weapon with the given damage flies at the target from 2 units below it, until it hits.
	static void RivalHit(PlayCharacter rival, PlayCharacter target, float damage)
	{
		GameObject prefab = rival.GetComponentsInChildren<PlayCharacterAttribute>()[0].WeaponProjectile;
		WeaponThrow weapon = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem(prefab).GetComponent<WeaponThrow>();
		weapon.transform.position = target.transform.position - new Vector3(0f, 0f, 2f);
		weapon.Throw(rival.GetPlayerIndex, Vector3.forward, damage);
		for (int i = 0; i < 20 && weapon.gameObject.activeSelf; i++)
			EngineHost.Frame();
	}

	// Takes the character's own AI away, stops it and puts it at the given spot.
	static void Place(PlayCharacter character, Vector3 position)
	{
		foreach (AICharacter ai in character.GetComponentsInChildren<AICharacter>())
			Object.DestroyImmediate(ai.gameObject);
		character.OnStand();
		character.transform.position = position;
	}

	// How closely the way the character goes in 0.2 s, while the action updates each frame, follows the direction
	// (1: straight along it); NaN when it hardly moves.
	static float Going(PlayCharacter character, AIActionBase action, Vector3 direction)
	{
		Vector3 from = character.transform.position;
		for (int i = 0; i < 12; i++)
		{
			action.Update();
			EngineHost.Frame();
		}
		Vector3 way = character.transform.position - from;
		return way.magnitude < 0.3f ? float.NaN : Vector3.Dot(way.normalized, direction.normalized);
	}

	[Fact]
	public void AMatchFromSelectToTheLobbyPaysTheRankRewardsAndCountsTheBattle()
	{
		using (GameRun run = new GameRun())
		{
			StartMatch(run);
			run.Run("wait 72");
			GameResultInfo result = Result;
			GamePlayConfig config = MonoBehaviourSingleton<GamePlayConfig>.instance;
			int gemRank = result.characterRankGem.Single(c => c.isMe).rank, killRank = result.characterRankKill.Single(c => c.isMe).rank;
			int gold = config.GetRankPoint(gemRank).rewardGold + config.GetRankPoint(killRank).rewardGold;
			int exp = config.GetRankPoint(gemRank).rewardExp + config.GetRankPoint(killRank).rewardExp;
			string screen = run.Screen;
			Assert.Equal(4, result.characterRankGem.Length);
			Assert.Contains("Pop_GameResult/getGold: +" + gold, screen);
			Assert.Contains("Pop_GameResult/getExp: +" + exp, screen);
			Assert.Contains("Pop_GameResult/gemAmount: 1/5", screen);
			Assert.EndsWith("popups: Pop_GameResult", screen.Trim());

			run.Run("UIPopupGameResult.OnSkipAds", "wait 1");
			screen = run.Screen;
			Assert.Contains("UI_GoldGem/Gold/Text_Gold: " + gold, screen);
			Assert.Contains("chestBox/gemAmount: 1/5", screen);
			Assert.EndsWith("popups: (none)", screen.Trim());
			Assert.Equal(gold, GameRun.User.GetGold());
			Assert.Equal(exp, GameRun.User.GetExp());
			Assert.Equal(1, GameRun.User.GetBattleCount());
		}
	}

	[Fact]
	public void SticksMoveAndThrowAndAKillingHitDropsTheGemsCountsTheKillAndTheRivalRespawns()
	{
		using (GameRun run = new GameRun())
		{
			StartMatch(run);
			PlayCharacter me = Play.GetMyCharacter, rival = Rival;
			float x = me.transform.position.x;
			run.Run("press MobileInputController[0] 200 200", "drag MobileInputController[0] 240 200", "wait 1",
				"release MobileInputController[0] 240 200");
			Assert.True(me.transform.position.x > x + 4f);

			float hp = rival.GetHP();
			Hit(run, rival);
			Assert.True(rival.GetHP() <= hp - 19f);
			for (int i = 0; i < 10 && rival.GetCurrentState != PlayCharacter.CharacterState.die; i++)
				Hit(run, rival);
			Assert.Equal(PlayCharacter.CharacterState.die, rival.GetCurrentState);
			Assert.Equal(1, me.GetKillCount);
			Assert.Equal(0, rival.GetCurrentGemItemCount);
			Assert.Single(Commands.Find("DropItem"));
			string screen = run.Screen;
			Assert.Contains("killMessage: " + rival.GetCharacterInfo.nickName + " 被 " + me.GetCharacterInfo.nickName + "击败", screen);
			Assert.Contains("killedUserName: " + rival.GetCharacterInfo.nickName, screen);
			Assert.Contains("KillCountText: 1", screen);

			run.Run("wait 3.5");
			Assert.Equal(PlayCharacter.CharacterState.none, rival.GetCurrentState);
			Assert.Contains(rival, Play.GetCharacterListLive);
		}
	}

	[Fact]
	public void AKilledNPCIsRemovedAndTheGemsItDropsArePickedUp()
	{
		using (GameRun run = new GameRun())
		{
			StartMatch(run);
			PlayCharacter me = Play.GetMyCharacter;
			PlayCharacter npc = Play.GetCharacterListLive.First(c => c.GetTeamSide == PlayerID.npc);
			for (int i = 0; i < 5 && npc.GetCurrentState != PlayCharacter.CharacterState.die; i++)
				Hit(run, npc);
			run.Run("wait 1.1");
			Assert.True(npc == null);
			Assert.DoesNotContain(Play.GetCharacterListLive, c => c == npc);

			// The dropped gems' colliders wake after 1 s; the player steps onto them.
			me.transform.position = Commands.Find("DropItem").First().transform.position;
			run.Run("wait 1.1");
			Assert.Equal(1 + 3, me.GetCurrentGemItemCount);
			Assert.Empty(Commands.Find("DropItem"));
		}
	}

	[Fact]
	public void AKilledPlayerPicksAnotherCharacterAfter3sAndIsRedeployedWithIt()
	{
		using (GameRun run = new GameRun())
		{
			StartMatch(run);
			PlayCharacter me = Play.GetMyCharacter, rival = Rival;
			int dead = me.GetCharacterNo;
			RivalHit(rival, me, 500f);
			Assert.Equal(PlayCharacter.CharacterState.die, me.GetCurrentState);
			Assert.Contains("killedMessage: 您被 " + rival.GetCharacterInfo.nickName + "击败", run.Screen);
			run.Run("wait 2.9");
			Assert.DoesNotContain("Pop_CharacterSelect", run.Screen);

			run.Run("wait 0.2");
			UIPopupCharacterSelect popup = (UIPopupCharacterSelect)Commands.Find("UIPopupCharacterSelect").Single();
			Assert.Equal(2, popup.GetPopupType);
			Assert.False(Commands.Find("UIScrollItem_Character").Cast<UIScrollItem_Character>().Single(i => i.GetCharacterNo() == dead).IsSelectable());
			int chosen = popup.GetSelectCharacterNo();
			Assert.NotEqual(dead, chosen);

			run.Run("UIPopupCharacterSelect.OnSelect");
			Assert.Equal(chosen, me.GetCharacterNo);
			Assert.Equal(PlayCharacter.CharacterState.none, me.GetCurrentState);
			Assert.Equal(100f, me.GetHP());
			Assert.True(me.Immortal);
			Assert.Contains(me, Play.GetCharacterListLive);
			Assert.DoesNotContain("Pop_CharacterSelect", run.Screen);
		}
	}

	[Fact]
	public void EnoughExpRaisesTheGradeAndTheResultOpensTheLevelUpAndGrantsItsCharacters()
	{
		using (GameRun run = new GameRun())
		{
			GameRun.User.AddExp(90);
			StartMatch(run);
			run.Run("wait 72");
			Assert.Equal(2, GameRun.User.GetGrade());
			Assert.NotNull(GameRun.User.GetCharacterInfo(3));
			string screen = run.Screen;
			Assert.Contains("Pop_LevelUp/gradeText: 2", screen);
			Assert.EndsWith("popups: Pop_GameResult, Pop_LevelUp", screen.Trim());

			run.Run("UIPopup_LevelUp.OnClose", "wait 1");
			screen = run.Screen;
			Assert.Contains("Popup_GetCharacter/characterName: Mage", screen);
			run.Run("UIPopup_GetCharacter.OnClose", "wait 8");
			Assert.Contains("Pop_GameResult/gemAmount: 1/5", run.Screen);
		}
	}

	[Fact]
	public void TheGemPayoutStopsAtTheChestsNeedAndAPlayerEndingWithoutGemsMayRestoreThem()
	{
		// Battle 3 multiplies the player's gem by 3, but the chest (4 of 5 gems) takes only 1 more.
		using (GameRun run = new GameRun())
		{
			GameRun.User.AddGem(4);
			GameRun.User.UpdateBattleCount();
			GameRun.User.UpdateBattleCount();
			StartMatch(run);
			run.Run("wait 72");
			Assert.Equal(3, Result.gemMultiply);
			Assert.Equal(1, Result.gem);
			Assert.Equal(5, GameRun.User.GetGem());
			Assert.Contains("Pop_GameResult/gemAmount: 5/5", run.Screen);
		}

		// Killed and never redeployed, the player ends with no gems: the one it lost is offered back.
		using (GameRun run = new GameRun())
		{
			StartMatch(run);
			RivalHit(Rival, Play.GetMyCharacter, 500f);
			run.Run("wait 72");
			Assert.Equal(0, Result.gem);
			Assert.Equal(1, Result.restoreGem);
			Assert.Contains("Popup_GemRestore/gemAmount: 1", run.Screen);
			run.Run("UIPopup_GemRestore.OnOK", "wait 8");
			Assert.Equal(1, GameRun.User.GetGem());
			Assert.Contains("Pop_GameResult/gemAmount: 1/5", run.Screen);
		}
	}

	[Fact]
	public void AIMovesHeadForPointsAroundTheCharacterWhereverItStands()
	{
		using (GameRun run = new GameRun())
		{
			StartMatch(run);
			PlayCharacter me = Play.GetMyCharacter, rival = Rival;
			PlayCharacter npc = Play.GetCharacterListLive.First(c => c.GetTeamSide == PlayerID.npc);
			Vector3 spot = new Vector3(500f, 0f, 500f), far = new Vector3(10f, 0f, 0f), near = new Vector3(-3f, 0f, -3f);

			// 10 units off, the attack and the move while attacking walk straight at the target (the player).
			Place(npc, spot + new Vector3(0f, 0f, 50f));
			Place(me, spot + far);
			AIActionBase attack = new AIActionPlayerAttack(rival), attackMove = new AIActionPlayerAttackMove(rival);
			Place(rival, spot);
			attack.SetTarget(null, me);
			attack.Run();
			Assert.True(Going(rival, attack, far) > 0.99f);
			Place(rival, spot);
			attackMove.SetTarget(me.gameObject, me);
			attackMove.Run();
			Assert.True(Going(rival, attackMove, far) > 0.99f);

			// 4.2 units off (towards the world's origin), the attack and the move runner step at least 45 degrees aside.
			Place(me, spot + near);
			Place(rival, spot);
			attack.Run();
			Assert.True(Going(rival, attack, near) < 0.72f);
			AIActionBase move = new AIActionPlayerMove(rival);
			Place(rival, spot);
			move.SetTarget(me.gameObject, me);
			move.Run();
			for (int i = 0; i < 120 && rival.transform.position == spot; i++)
			{
				move.Update();
				EngineHost.Frame();
			}
			Assert.True(Going(rival, move, near) < 0.72f);

			// An NPC runs away from the player.
			AIActionBase runaway = new AIActionNPCRunaway(npc);
			Place(npc, spot);
			runaway.SetTarget(me.gameObject, null);
			Assert.True(runaway.Run());
			Assert.True(Going(npc, runaway, -near) > 0.99f);
		}
	}

	[Fact]
	public void ARivalWeighingRivalsAroundItGoesForTheOneItJudgedWeaker()
	{
		using (GameRun run = new GameRun())
		{
			// Around the first rival, only the player, 15 units off and made far stronger, and a second rival, 25 units
			// off and nearly dead.
			StartMatch(run);
			PlayCharacter[] rivals = Play.GetCharacterListLive.Where(c => c.GetTeamSide == PlayerID.red).ToArray();
			PlayCharacter strong = Play.GetMyCharacter, weak = rivals[1];
			foreach (PlayCharacter character in Play.GetCharacterListLive)
				character.transform.position = new Vector3(-500f, 0f, -500f);
			rivals[0].transform.position = new Vector3(500f, 0f, 500f);
			strong.transform.position = new Vector3(515f, 0f, 500f);
			weak.transform.position = new Vector3(525f, 0f, 500f);
			FieldInfo hp = typeof(PlayCharacter).GetField("currentHP", BindingFlags.Instance | BindingFlags.NonPublic);
			hp.SetValue(strong, 1000f);
			hp.SetValue(weak, 5f);

			AICharacterPlayer ai = rivals[0].GetComponentsInChildren<AICharacterPlayer>()[0];
			typeof(AICharacterPlayer).GetMethod("CollectEnemyInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ai, null);
			AICharacterPlayer.SelectTargetInfo target = (AICharacterPlayer.SelectTargetInfo)typeof(AICharacterPlayer)
				.GetMethod("GetFindTarget", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ai, null);
			Assert.Same(weak.gameObject, target.moveTarget);
			Assert.Equal(AITargetStateType.Attack, target.targetState);
		}
	}
}
