/*
 * Runs a computer-controlled player. SetEnable(true) starts the StartAI coroutine, which calls
 * CheckAIAction after a random delay between DecisionTimeMin and DecisionTimeMax; OnAttackEnd and
 * OnAttackCancel also call it. Each decision first sorts live rivals into strike, alert and
 * surrounding distance bands and rates each one's strength. GetFindTarget then picks a move target
 * and an attack target from those bands. Each action gets a score from its base value plus bonuses
 * for the target's rating and for this character's HP; the winner's runner in actionRunList is
 * stopped, given its targets and run. Update ticks that runner every frame, and InitInfo has to
 * run before enabling, because CheckAIAction looks up the Stand, Move and RunAway runners that
 * InitInfo adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector data pairing an AIDecisionType with a weight.
/// </summary>
[System.Serializable]
public class AIDecisionAction
{
	public AIDecisionType type;
	//相対的に大きい小さい関係で判断される。
	public int score;
}

/// <summary>
/// Weight for this character's own condition; CheckAIAction indexes stateList by (int)AIStateType,
/// so entries must follow that enum's order (Normal and Die are read).
/// </summary>
[System.Serializable]
public class AIStateAction
{
	public AIStateType type;
	//相対的に大きい小さい関係で判断される。
	public int score;
}

/// <summary>
/// Inspector data combining an action type, its base score and lists of target and state weights.
/// </summary>
[System.Serializable]
public class AIAction
{
	public AIActionType type;
	public int defalutScore;
	//ターゲットに対する判断状態
	public AIDecisionAction[] decisionList;
	//動作環境に対する判断
	public AIStateAction[] stateList;
}

[System.Serializable]
public class AITargetDecision
{
	public AIActionType type;
	//相対的に大きい小さい関係で判断される。
	public int score;
}

/// <summary>
/// One row of actionList; its index i, not its type field, decides which AIActionType it scores,
/// because CheckAIAction casts the slot index to AIActionType when sorting.
/// </summary>
[System.Serializable]
public class AIActionPlayer
{
	public AIActionType type;
	/// <summary>
	/// Starting score for each decision, before the target and HP bonuses are added.
	/// </summary>
	public int defalutScore;
	//動作環境に対する判断
	public AIStateAction[] stateList;
}

public class AICharacterPlayer : AICharacter
{
	[HideInInspector]
	public AIActionPlayer[] actionList;
	/// <summary>
	/// Indexed by the chosen target's (int)AITargetStateType; scoreList[i] of that entry is added
	/// to action i, and a state beyond the array's length adds nothing.
	/// </summary>
	[HideInInspector]
	public AITargetAction[] targetState;
	/// <summary>
	/// Thresholds on EnemyCollectInfo.point: below Min a rival is rated RunAway, above Max it is
	/// rated Attack, and in between it is rated Warning.
	/// </summary>
	[HideInInspector]
	public float TargetJudgeMin;
	[HideInInspector]
	public float TargetJudgeMax;
	/// <summary>
	/// Passed to GetHP(RunAwayHP) to get the low-HP threshold; at or below it the Die weights are
	/// used, and when there is no target the character stands still.
	/// </summary>
	[HideInInspector]
	public float RunAwayHP;
	/// <summary>
	/// Range, in scaled game seconds, of the random delay between timed decisions; a new delay is
	/// drawn after each decision.
	/// </summary>
	[HideInInspector]
	//判断時間
	public float DecisionTimeMin;
	[HideInInspector]
	public float DecisionTimeMax;

	[HideInInspector]
	public bool showActionList;
	[HideInInspector]
	public bool[] showPosition;
	[HideInInspector]
	public bool showStateList;
	[HideInInspector]
	public bool[] showPosition2;

	//各アクションの判断結果を保持しておくリスト(データ置き場)
	private int[] actionScore = new int[4];

	//action判断をソートする為の器
	private List<SelectActionInfo> selectActionScore = new List<SelectActionInfo>();

	/// <summary>
	/// Kept so SetEnable can stop the running StartAI coroutine before starting another, or when
	/// disabling.
	/// </summary>
	private Coroutine runAI;
	/// <summary>
	/// Checked by StartAI on each tick; while it is false the timer neither advances nor triggers
	/// decisions.
	/// </summary>
	private bool enable;
	//結果が出た直後にAttack状態なら不要な更新を止めるフラグ
	private bool attackNow = false;

	//debug
	public int lastTargetNo;
	/// <summary>
	/// Debug copies of the score that last won for each action type; each one keeps its value until
	/// that type wins again.
	/// </summary>
	public int standScore;
	public int moveScore;
	public int attackScore;
	public int runawayScore;
	/// <summary>
	/// Rebuilt on each decision with one slot per live character, at the same index as in
	/// GetCharacterListLive; only rivals in the surrounding band are written, so the other slots
	/// stay null.
	/// </summary>
	public EnemyCollectInfo[] emeyInfoDebug;
	public string test = "===========================================";
	public string lastState = "";
	public string test2 = "===========================================";

	/// <summary>
	/// Targets from the last decision that found a target; Update draws a blue line to the move
	/// target and a red line to the attack target.
	/// </summary>
	private GameObject setMoveTarget;
	private GameObject setAttackTarget;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Only the runner chosen by the last decision is ticked; None skips this step.
		if (selectAction != AIActionRunType.None)
		{
			actionRunList[selectAction].Update();
		}

		//moveTarget
		if (setMoveTarget != null)
		{
			// The end point is pushed two units beyond the target along the direction from this
			// character, so the line runs through the target.
			Debug.DrawLine(myCharacter.transform.position,
				setMoveTarget.transform.position + (setMoveTarget.transform.position - myCharacter.transform.position).normalized * 2,
				Color.blue);
		}
		//attackTarget
		if (setAttackTarget != null)
		{
			Debug.DrawLine(myCharacter.transform.position,
				setAttackTarget.transform.position + (setAttackTarget.transform.position - myCharacter.transform.position).normalized * 2,
				Color.red);
		}
	}

	//初期化
	override public void InitInfo(PlayCharacter my)
	{
		// Only the Stand, Move and RunAway runners are registered; CheckAIAction sends the Attack
		// action to the Move runner.
		base.InitInfo(my);

		//行動判断リスト作成
		AIActionPlayerStand stand = new AIActionPlayerStand();
		stand.SetCharacter(myCharacter);

		AIActionPlayerMove move = new AIActionPlayerMove();
		move.SetCharacter(myCharacter);

		AIActionPlayerRunaway runaway = new AIActionPlayerRunaway();
		runaway.SetCharacter(myCharacter);

		actionRunList.Add(AIActionRunType.Stand, stand);
		actionRunList.Add(AIActionRunType.Move, move);
		actionRunList.Add(AIActionRunType.RunAway, runaway);
	}

	/// <summary>
	/// Disabling stops every runner and the decision coroutine. Enabling clears attackNow and
	/// restarts the coroutine, so its timer and first random delay start over.
	/// </summary>
	override public void SetEnable(bool flag)
	{
		enable = flag;
		if (enable == false)
		{
			//関連する動作を終了

			//actionRunListの中身を走査
			foreach (KeyValuePair<AIActionRunType, AIActionBase> r in actionRunList)
			{
				r.Value.Stop();
			}
			if(runAI != null)
			{
				StopCoroutine(runAI);
			}
		}
		else
		{
			attackNow = false;
			//動作再開
			if (runAI != null)
			{
				// Stopping the old coroutine first means calling SetEnable(true) twice still
				// leaves only one decision loop running.
				StopCoroutine(runAI);
			}
			//ここでコルーチンスタート
			runAI = StartCoroutine(StartAI());
		}
	}

	/// <summary>
	/// Ticks about sixty times per second in Unity time, but measures elapsed time on TimeManager's
	/// scaled game clock, so decisions slow down or pause along with that clock.
	/// </summary>
	IEnumerator StartAI()
	{
		float waitAttackTime = 0;
		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();

		//行動終了までの間隔
		float actionWaitTime = UnityEngine.Random.Range(DecisionTimeMin, DecisionTimeMax);
		while (true)
		{
			yield return new WaitForSeconds(0.016666f);
			float timeDelta = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
			if (enable == true)
			{
				waitAttackTime += timeDelta;
				if (waitAttackTime >= actionWaitTime)
				{
					// Subtracting instead of zeroing carries any overshoot into the next interval:
					// with a 1.0 s delay and 1.02 s accumulated, 0.02 s already counts toward the
					// next delay.
					waitAttackTime -= actionWaitTime;
					//行動する
					actionWaitTime = UnityEngine.Random.Range(DecisionTimeMin, DecisionTimeMax);
					CheckAIAction();
				}
			}
		}
	}

	/// <summary>
	/// Orders by descending score, so index 0 holds the highest-scoring action after the sort.
	/// </summary>
	private int CompareScore(SelectActionInfo a, SelectActionInfo b)
	{
		if (a.score < b.score)
		{
			return 1;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Stops the attack on the character and takes a new decision right away instead of waiting for
	/// the timer; a cancel takes the same path.
	/// </summary>
	override public void OnAttackEnd()
	{
		myCharacter.OnAttackStop();
		//抜けた後の次の行動判断
		CheckAIAction();
	}

	override public void OnAttackCancel()
	{
		OnAttackEnd();
	}

	/// <summary>
	/// Takes one decision. With a target, it may replace the move target during the end phases,
	/// then scores each action, picks one and runs its runner. Without a target, it falls back to
	/// standing, a nearby gem, or a random choice.
	/// </summary>
	private void CheckAIAction()
	{
		CollectEnemyInfo();

		SelectTargetInfo targetJudge = GetFindTarget();

		//動作決めれない時は先に進まない
		if (targetJudge != null && targetJudge.moveTarget != null)
		{
			// In the late end phase the move target becomes the nearest gem at almost any range,
			// or, if there is none, the character from GetMaxGemCharacter. In the earlier
			// end-ready phase only that character is chased. The attack target is left as chosen.
			if (MonoBehaviourSingleton<GamePlayManager>.instance.IsGameEndAlmost == true)
			{
				//ゲーム終了間近の処理
				GameObject nearestGem = MonoBehaviourSingleton<GamePlayManager>.instance.GetNearestGem(myCharacter.transform.position, 100000);
				if (nearestGem != null)
				{
					targetJudge.moveTarget = nearestGem;
				}
				else
				{
					PlayCharacter maxGemCharacter = MonoBehaviourSingleton<GamePlayManager>.instance.GetMaxGemCharacter(myCharacter);
					if (maxGemCharacter != null)
					{
						targetJudge.moveTarget = maxGemCharacter.gameObject;
					}
				}
			}
			else if (MonoBehaviourSingleton<GamePlayManager>.instance.IsGameEndReady == true)
			{
				//ゲーム終了準備
				PlayCharacter maxGemCharacter = MonoBehaviourSingleton<GamePlayManager>.instance.GetMaxGemCharacter(myCharacter);
				if (maxGemCharacter != null)
				{
					targetJudge.moveTarget = maxGemCharacter.gameObject;
				}
			}

			//デバッグ用
			setMoveTarget = targetJudge.moveTarget;
			if (targetJudge.attackTarget != null)
			{
				setAttackTarget = targetJudge.attackTarget.gameObject;
			}
			else
			{
				setAttackTarget = null;
			}

			//スコアの判断登録
			for (int i = 0; i < actionList.Length; i++)
			{
				//通常状態のスコア
				actionScore[i] = actionList[i].defalutScore;

				//プレイヤーに対する状態によるスコア加算
				int targetStateNo = (int)targetJudge.targetState;
				if (targetStateNo < targetState.Length)
				{
					// Example: defalutScore 10, a scoreList entry of 5 for this action, and HP
					// above the threshold with a Normal weight of 3 give a score of 18.
					actionScore[i] += targetState[targetStateNo].scoreList[i];
				}
				//当人の状態によるスコア加算
				if (myCharacter.GetHP() <= myCharacter.GetHP(RunAwayHP))
				{
					//死ぬ寸前時
					actionScore[i] += actionList[i].stateList[(int)AIStateType.Die].score;
				}
				else
				{
					//通常時
					actionScore[i] += actionList[i].stateList[(int)AIStateType.Normal].score;
				}
			}

			//ソート処理
			selectActionScore.Clear();
			// Slot order in actionScore must match AIActionType, since each slot index is cast to
			// that enum.
			for (int i = 0; i < actionScore.Length; i++)
			{
				SelectActionInfo info = new SelectActionInfo();
				info.type = (AIActionType)i;
				info.score = actionScore[i];
				selectActionScore.Add(info);
			}
			//動作状態の中から最も高い物を動作として取り出す。
			selectActionScore.Sort(CompareScore);

			//ランダム値
			int randomNo = 0;
			// Example: top scores of 20 and 16 lead to a coin toss between them, while 20 and 14
			// always take the first.
			if (selectActionScore[0].score - selectActionScore[1].score <= 5)
			{
				//5以内はランダムで！
				randomNo = UnityEngine.Random.Range(0, 2);
			}

			// Every runner is stopped before the new one starts, so the previous action does not
			// keep running alongside it.
			foreach (KeyValuePair<AIActionRunType, AIActionBase> r in actionRunList)
			{
				r.Value.Stop();
			}
			selectAction = AIActionRunType.None;
			//ターゲットで結果を分岐

			if (selectActionScore[randomNo].type == AIActionType.Attack)
			{
				//攻撃準備
				PlayCharacter attackTarget = null;
				// Attack reuses the Move runner and passes the move target as the attack target
				// only if it has a PlayCharacter, so a gem target gives a null attack target.
				// attackNow stores the value Run returns.
				if(targetJudge.moveTarget.GetComponent<PlayCharacter>()!= null)
				{
					attackTarget = targetJudge.moveTarget.GetComponent<PlayCharacter>();
				}
				actionRunList[AIActionRunType.Move].SetTarget(targetJudge.moveTarget, attackTarget);
				attackNow = actionRunList[AIActionRunType.Move].Run();
				selectAction = AIActionRunType.Move;

				//debug
				lastState = "Attack";
				attackScore = selectActionScore[randomNo].score;
			}
			else if (selectActionScore[randomNo].type == AIActionType.Stand)
			{
				//立っている(何もしない)
				actionRunList[AIActionRunType.Stand].Run();
				selectAction = AIActionRunType.Stand;

				//debug
				lastState = "Stand";
				standScore = selectActionScore[randomNo].score;
			}
			else if (selectActionScore[randomNo].type == AIActionType.Move)
			{
				//移動
				actionRunList[AIActionRunType.Move].SetTarget(targetJudge.moveTarget, targetJudge.attackTarget);
				actionRunList[AIActionRunType.Move].Run();
				selectAction = AIActionRunType.Move;

				//debug
				lastState = "Move";
				moveScore = selectActionScore[randomNo].score;
			}
			else if (selectActionScore[randomNo].type == AIActionType.RunAway)
			{
				//逃げる
				//こっちは逃げる方向を決めるための物
				actionRunList[AIActionRunType.RunAway].SetTarget(targetJudge.moveTarget, targetJudge.attackTarget);
				actionRunList[AIActionRunType.RunAway].Run();
				selectAction = AIActionRunType.RunAway;

				//debug
				lastState = "RunAway";
				runawayScore = selectActionScore[randomNo].score;
			}
		}
		else
		{
			// With no usable target: at low HP the character stands still; otherwise it heads for
			// the nearest gem within the alert radius, or, if there is none, it stands or moves
			// toward GetAttackTarget's choice with equal chance.
			if (myCharacter.GetHP() <= myCharacter.GetHP(RunAwayHP))
			{
				actionRunList[AIActionRunType.Stand].Run();
				selectAction = AIActionRunType.Stand;
			}
			else
			{
				GameObject gem = FindGem(MonoBehaviourSingleton<AIConfig>.instance.GetAlertArea);
				if (gem != null)
				{
					actionRunList[AIActionRunType.Move].SetTarget(gem, null);
					actionRunList[AIActionRunType.Move].Run();
					selectAction = AIActionRunType.Move;
				}
				else
				{
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						actionRunList[AIActionRunType.Stand].Run();
						selectAction = AIActionRunType.Stand;
					}
					else
					{
						actionRunList[AIActionRunType.Move].SetTarget(null, GetAttackTarget());
						actionRunList[AIActionRunType.Move].Run();
						selectAction = AIActionRunType.Move;
					}
				}
			}
		}
	}

	/// <summary>
	/// A single instance reused by GetFindTarget; each call overwrites it, so a returned reference
	/// changes on the next decision.
	/// </summary>
	private SelectTargetInfo targetInfo = new SelectTargetInfo();
	/// <summary>
	/// Rivals grouped by ground distance, each list sorted nearest first by CollectEnemyInfo.
	/// </summary>
	private List<EnemyCollectInfo> enemyListStrikeArea = new List<EnemyCollectInfo>();
	private List<EnemyCollectInfo> enemyListAlertArea = new List<EnemyCollectInfo>();
	private List<EnemyCollectInfo> enemyListSurroundingArea = new List<EnemyCollectInfo>();

	//敵情報の収集
	private void CollectEnemyInfo()
	{
		enemyListStrikeArea.Clear();
		enemyListAlertArea.Clear();
		enemyListSurroundingArea.Clear();

		// Band radii come from AIConfig. Each rival goes into the first band that covers it,
		// checked strike, then alert, then surrounding; rivals beyond the surrounding radius are
		// dropped.
		float strikeArea = MonoBehaviourSingleton<AIConfig>.instance.GetStrikeArea;
		float alertArea = MonoBehaviourSingleton<AIConfig>.instance.GetAlertArea;
		float surroundingArea = MonoBehaviourSingleton<AIConfig>.instance.GetSurroundingArea;

		List<PlayCharacter> charaList = MonoBehaviourSingleton<GamePlayManager>.instance.GetCharacterListLive;
		emeyInfoDebug = new EnemyCollectInfo[charaList.Count];
		for (int i = 0; i < charaList.Count; i++)
		{
			//敵の生存を考慮
			if (charaList[i] != myCharacter)
			{
				//当人以外
				//距離、敵のHP、敵の攻撃力、当人のHP、当人の攻撃力の判定
				EnemyCollectInfo info = new EnemyCollectInfo();

				Vector3 dist = (charaList[i].transform.position - myCharacter.transform.position);
				// Height is ignored, so distance is measured on the ground plane.
				dist.y = 0;
				info.distance = dist.magnitude;

				info.target = charaList[i];

				// Example: my damage 10, rival damage 8, rival HP 100 and my HP 50 give 10 - 8 * 2
				// = -6, which is then compared with TargetJudgeMin and TargetJudgeMax.
				info.point = myCharacter.GetDamageAI() - (charaList[i].GetDamageAI() * (charaList[i].GetHPAI() / myCharacter.GetHPAI()));
				//0:有利 1:不利 2:通常
				if (info.point < TargetJudgeMin)
				{
					info.targetState = AITargetStateType.RunAway;
				}
				else if (info.point > TargetJudgeMax)
				{
					info.targetState = AITargetStateType.Attack;
				}
				else
				{
					info.targetState = AITargetStateType.Warning;
				}

				//距離に応じてリストに登録
				if (info.distance <= strikeArea)
				{
					enemyListStrikeArea.Add(info);
				}
				else if (info.distance <= alertArea)
				{
					enemyListAlertArea.Add(info);
				}
				else if (info.distance <= surroundingArea)
				{
					//周辺のみリスト
					enemyListSurroundingArea.Add(info);
					// Only rivals in the surrounding band are copied into the debug array, at
					// their index in the live list.
					emeyInfoDebug[i] = info;
				}
			}
		}

		enemyListStrikeArea.Sort(CompareDistance);
		enemyListAlertArea.Sort(CompareDistance);
		enemyListSurroundingArea.Sort(CompareDistance);
	}

	/// <summary>
	/// Returns 1 when a is farther, so the sort puts the nearest rival first. It never returns 0.
	/// </summary>
	private int CompareDistance(EnemyCollectInfo a, EnemyCollectInfo b)
	{
		if (a.distance > b.distance)
		{
			return 1;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Checks the bands from nearest to farthest and returns on the first match. In the strike band
	/// the nearest rated rival decides; in the alert and surrounding bands an Attack-rated rival
	/// comes first, then a Warning one, then the nearest. A gem is searched for within the rival's
	/// distance and replaces the rival as move target when found, except for strike-band RunAway
	/// and Attack. Only the strike and alert bands make an Attack-rated rival the attack target;
	/// otherwise GetAttackTarget chooses it.
	/// </summary>
	private SelectTargetInfo GetFindTarget()
	{
		//ターゲットを決める
		//危険度の判定順

		targetInfo.attackTarget = null;
		// Cleared first because targetInfo is reused from the previous call.
		targetInfo.moveTarget = null;

		GameObject gem = null;

		//危険半径キャラクター
		for (int i = 0; i < enemyListStrikeArea.Count; i++)
		{
			if (enemyListStrikeArea[i].targetState == AITargetStateType.RunAway)
			{
				targetInfo.attackTarget = GetAttackTarget();
				targetInfo.moveTarget = enemyListStrikeArea[i].target.gameObject;
				targetInfo.targetState = enemyListStrikeArea[i].targetState;
				return targetInfo;
			}
			else if (enemyListStrikeArea[i].targetState == AITargetStateType.Attack)
			{
				targetInfo.attackTarget = enemyListStrikeArea[i].target;
				targetInfo.moveTarget = enemyListStrikeArea[i].target.gameObject;
				targetInfo.targetState = enemyListStrikeArea[i].targetState;
				return targetInfo;
			}
			else if (enemyListStrikeArea[i].targetState == AITargetStateType.Warning)
			{
				targetInfo.attackTarget = GetAttackTarget();
				gem = FindGem(enemyListStrikeArea[i].distance);
				if (gem != null)
				{
					targetInfo.moveTarget = gem;
				}
				else
				{
					targetInfo.moveTarget = enemyListStrikeArea[i].target.gameObject;
				}
				targetInfo.targetState = enemyListStrikeArea[i].targetState;
				return targetInfo;
			}
		}

		//警戒半径キャラクター
		if (enemyListAlertArea.Count > 0)
		{
			for (int i = 0; i < enemyListAlertArea.Count; i++)
			{
				if (enemyListAlertArea[i].targetState == AITargetStateType.Attack)
				{
					targetInfo.attackTarget = enemyListAlertArea[i].target;
					gem = FindGem(enemyListAlertArea[i].distance);
					if (gem != null)
					{
						targetInfo.moveTarget = gem;
					}
					else
					{
						targetInfo.moveTarget = enemyListAlertArea[i].target.gameObject;
					}
					targetInfo.targetState = enemyListAlertArea[i].targetState;
					return targetInfo;
				}
			}
			for (int i = 0; i < enemyListAlertArea.Count; i++)
			{
				if (enemyListAlertArea[i].targetState == AITargetStateType.Warning)
				{
					targetInfo.attackTarget = GetAttackTarget();
					gem = FindGem(enemyListAlertArea[i].distance);
					if (gem != null)
					{
						targetInfo.moveTarget = gem;
					}
					else
					{
						targetInfo.moveTarget = enemyListAlertArea[i].target.gameObject;
					}
					targetInfo.targetState = enemyListAlertArea[i].targetState;
					return targetInfo;
				}
			}
			targetInfo.attackTarget = GetAttackTarget();
			// No alert-band rival is rated Attack or Warning, so the nearest one is used.
			gem = FindGem(enemyListAlertArea[0].distance);
			if (gem != null)
			{
				targetInfo.moveTarget = gem;
			}
			else
			{
				targetInfo.moveTarget = enemyListAlertArea[0].target.gameObject;
			}
			targetInfo.targetState = enemyListAlertArea[0].targetState;
			return targetInfo;
		}

		//Surrounding
		if (enemyListSurroundingArea.Count > 0)
		{
			for (int i = 0; i < enemyListSurroundingArea.Count; i++)
			{
				if (enemyListSurroundingArea[i].targetState == AITargetStateType.Attack)
				{
					targetInfo.attackTarget = GetAttackTarget();
					gem = FindGem(enemyListSurroundingArea[i].distance);
					if (gem != null)
					{
						targetInfo.moveTarget = gem;
					}
					else
					{
						targetInfo.moveTarget = enemyListSurroundingArea[i].target.gameObject;
					}
					targetInfo.targetState = enemyListSurroundingArea[i].targetState;
					return targetInfo;
				}
			}
			for (int i = 0; i < enemyListSurroundingArea.Count; i++)
			{
				if (enemyListSurroundingArea[i].targetState == AITargetStateType.Warning)
				{
					targetInfo.attackTarget = GetAttackTarget();
					gem = FindGem(enemyListSurroundingArea[i].distance);
					if (gem != null)
					{
						targetInfo.moveTarget = gem;
					}
					else
					{
						targetInfo.moveTarget = enemyListSurroundingArea[i].target.gameObject;
					}
					targetInfo.targetState = enemyListSurroundingArea[i].targetState;
					return targetInfo;
				}
			}
			targetInfo.attackTarget = GetAttackTarget();
			gem = FindGem(enemyListSurroundingArea[0].distance);
			if (gem != null)
			{
				targetInfo.moveTarget = gem;
			}
			else
			{
				targetInfo.moveTarget = enemyListSurroundingArea[0].target.gameObject;
			}
			targetInfo.targetState = enemyListSurroundingArea[0].targetState;
			return targetInfo;
		}

		// No rival is in any band: both targets stay null, which sends CheckAIAction to its
		// no-target branch, while targetState keeps its previous value.
		return targetInfo;
	}

	//攻撃対象者の選択
	private PlayCharacter GetAttackTarget()
	{
		//スローに当たるエリア(今はプレイヤーの投げ範囲1.5倍固定。)
		PlayCharacter target = MonoBehaviourSingleton<GamePlayManager>.instance.GetNearestCharacter(myCharacter, myCharacter.GetThrowDistance() * 1.5f);
		return target;
	}

	private GameObject FindGem(float distance)
	{
		GameObject gem = MonoBehaviourSingleton<GamePlayManager>.instance.GetNearestGem(myCharacter.transform.position, distance);
		return gem;
	}

	/// <summary>
	/// Snapshot of one rival built by CollectEnemyInfo: ground distance, strength point and the
	/// rating derived from it.
	/// </summary>
	[System.Serializable]
	public class EnemyCollectInfo
	{
		public PlayCharacter target;
		public float distance;
		public float point;
		public AITargetStateType targetState;
	}

	/// <summary>
	/// Result of GetFindTarget; moveTarget may be a gem or a character, and attackTarget may be
	/// null.
	/// </summary>
	public class SelectTargetInfo
	{
		//移動するターゲット
		public GameObject moveTarget;
		//攻撃するターゲット
		public PlayCharacter attackTarget;

		//ターゲットの状態
		public AITargetStateType targetState;
	}


	/// <summary>
	/// Value type holding one action's score for sorting; rebuilt on each decision.
	/// </summary>
	private struct SelectActionInfo
	{
		public AIActionType type;
		public int score;
	}

	/// <summary>
	/// Formatted as lastTargetNo/lastState, for example 2/Move.
	/// </summary>
	override public string GetDebugInfo()
	{
		return lastTargetNo.ToString() + "/" + lastState;
	}
}
