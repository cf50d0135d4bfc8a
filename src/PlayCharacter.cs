/*
 * Runs one character in a match, either the local player (playerIndex 0, which drives camera, aim
 * UI and pad locks) or an AI or NPC with an attached AICharacter. SetCharacterInfo must come
 * first: it sets the model parent, the move type, the AI, the NavMesh agent and the heal effect.
 * CreateCharacter then builds the model for the current slot and loads its stats, and Ready sets
 * isReady so that Update starts calling UpdatePlay. Input handlers (OnMove, OnMoveTarget,
 * OnAttack, OnAim) write moveDir, attackTargetPoint and the two state enums, which UpdatePlay and
 * the animation callbacks OnAnimEnd and OnAnimThrow consume. Damage enters through Attacked, which
 * may call Die (gem scatter, colliders off) and the killer's Killed; WaitRespawn rebuilds from the
 * next slot. Gem pickups in AbsorbItem rescale the model and set HPAdd and damageAdd while keeping
 * currentHP at the same fraction of max HP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// プレイキャラクター
/// </summary>
public class PlayCharacter : MonoBehaviour
{
	/// <summary>
	/// プレイキャラ情報
	/// </summary>
	protected GamePlayCharacterInfo characterInfo;

	/// <summary>
	/// プレイキャラ情報
	/// </summary>
	public GamePlayCharacterInfo GetCharacterInfo { get { return characterInfo; } }

	/// <summary>
	/// 現在選択しているキャラの位置
	/// </summary>
	private int currentSelectCharacterSlot = 0;

	/// <summary>
	/// キャラクターNoを取得
	/// </summary>
	public int GetCharacterNo { get { return currentCharacterNo; } }

	/// <summary>
	/// Set by CreateCharacter from the chosen CharacterInfo. Values below 100 pick CharacterList
	/// entry No-1 and the rest pick NPCList entry No-101, so 3 selects CharacterList[2] and 105
	/// selects NPCList[4].
	/// </summary>
	private int currentCharacterNo;

	/// <summary>
	/// キャラオブジェクトの親
	/// </summary>
	protected Transform characterBase;

	/// <summary>
	/// 現在のキャラ情報
	/// </summary>
	public CharacterInfo GetCurrentCharacterInfo { get { return characterInfo.characterList[currentSelectCharacterSlot]; } }

	/// <summary>
	/// キャラの動いている最大距離(PCのみ使用)
	/// </summary>
	protected float moveMaxDistance = 3.0f;

	/// <summary>
	/// 移動方法
	/// </summary>
	protected CharacterMoveType moveType;

	/// <summary>
	/// 力
	/// </summary>
	private float force = 100.0f;

	/// <summary>
	/// 停止速度
	/// </summary>
	private float stopVelocity = 1.0f;

	/// <summary>
	/// 移動時に使うRigitbody
	/// </summary>
	protected Rigidbody rigidbody;

	/// <summary>
	/// 移動時に使うCharacterController
	/// </summary>
	protected CharacterController controller;

	/// <summary>
	/// 攻撃されたモーションを使うか
	/// </summary>
	private bool AttackedMotion = true;

	/// <summary>
	/// 攻撃コンボ可能かどうか
	/// </summary>
	private bool attackComboEnable = true;

	/// <summary>
	/// キャラクターの動き状態
	/// </summary>
	public enum CharacterMoveState
	{
		/// <summary>
		/// OnMove and OnMoveTarget set move and OnStand sets stand. UpdatePlay advances the
		/// CharacterController only in move, and RefillHP regenerates only in stand.
		/// </summary>
		stand,
		move,
	}

	/// <summary>
	/// 現在のキャラの動き状態
	/// </summary>
	private CharacterMoveState currentMoveState = CharacterMoveState.stand;

	/// <summary>
	/// キャラクターの状態
	/// </summary>
	public enum CharacterState
	{
		/// <summary>
		/// attack is entered by Attack. In CharacterController mode OnAnimEnd returns it to none.
		/// die is set by Die and makes Attacked, SetSlow and GetItem ignore the character until a
		/// reset writes none again.
		/// </summary>
		none,
		attack,
		attacked,
		die,
	}

	/// <summary>
	/// 現在のキャラの状態
	/// </summary>
	private CharacterState currentState = CharacterState.none;

	/// <summary>
	/// 現在のキャラの状態
	/// </summary>
	public CharacterMoveState GetCurrentMoveState { get { return currentMoveState; } }

	/// <summary>
	/// 現在のキャラの状態
	/// </summary>
	public CharacterState GetCurrentState { get { return currentState; } }

	/// <summary>
	/// キャラオブジェクト
	/// </summary>
	private GameObject CharacterIns;

	/// <summary>
	/// AIキャラオブジェクト
	/// </summary>
	private AICharacter AICharacterIns;

	/// <summary>
	/// パーティクルオブジェクト
	/// </summary>
	private GameObject WeaponIns;

	/// <summary>
	/// NavMeshAgent
	/// </summary>
	private NavMeshAgent agent;
	/// <summary>
	/// Reused path buffer that CalculatePath fills in UpdateMoveTarget; it exists only when
	/// SetCharacterInfo created an agent.
	/// </summary>
	private NavMeshPath findPath;
	/// <summary>
	/// Corners of the last calculated path. UpdateMove discards corners closer than 0.3 and steers
	/// toward the first remaining one.
	/// </summary>
	private List<Vector3> moveTargetList = new List<Vector3>();

	/// <summary>
	/// キャラの初期位置
	/// </summary>
	private Vector3 initPos;

	/// <summary>
	/// キャラの初期サイズ
	/// </summary>
	private Vector3 initScale;

	/// <summary>
	/// チームID
	/// </summary>
	private PlayerID team;

	/// <summary>
	/// プレイヤー種別
	/// </summary>
	private int playerIndex;

	/// <summary>
	/// チームID
	/// </summary>
	public PlayerID GetTeamSide { get { return team; } }

	/// <summary>
	/// チームID
	/// </summary>
	public void SetTeamSide(PlayerID team)
	{
		this.team = team;
	}

	/// <summary>
	/// プレイヤー種別
	/// </summary>
	public int GetPlayerIndex { get { return playerIndex; } }

	/// <summary>
	/// 現在のジェム所持数
	/// </summary>
	protected int currentGemItemCount;

	/// <summary>
	/// 前回のジェム所持数
	/// </summary>
	protected int prevGemItemCount;

	/// <summary>
	/// 前回のジェム所持数
	/// </summary>
	public int GetCurrentGemItemCount { get { return currentGemItemCount; } }

	/// <summary>
	/// 前回のジェム所持数
	/// </summary>
	public int GetPrevGemItemCount { get { return prevGemItemCount; } }

	/// <summary>
	/// 無敵状態
	/// </summary>
	private bool immortal = false;
	/// <summary>
	/// True during the three seconds of StartImmortal; Attacked returns 0 for the whole period.
	/// </summary>
	public bool Immortal { get { return immortal; } }

	/// <summary>
	/// キルカウント
	/// </summary>
	private int killCount;
	/// <summary>
	/// キルカウント
	/// </summary>
	public int GetKillCount { get { return killCount; } }

	/// <summary>
	/// HP
	/// </summary>
	protected float hp;

	/// <summary>
	/// 通常攻撃ダメージ
	/// </summary>
	protected float damage;

	/// <summary>
	/// 移動速度
	/// </summary>
	protected float speed;

	/// <summary>
	/// 討伐時獲得ジェム数
	/// </summary>
	protected int dieDropAmount;

	/// <summary>
	/// キル時ジェム取得によるHP増加値割合
	/// </summary>
	protected float dieHPBonus;
	/// <summary>
	/// Read by the killer's Killed and added directly to its currentHP.
	/// </summary>
	public float GetDieHPBonus { get { return dieHPBonus; } }

	/// <summary>
	/// キル時ジェム取得によるダメージ増加値割合
	/// </summary>
	protected float dieDamageBonus;
	/// <summary>
	/// Read by the killer's Killed and added to its damageAdd.
	/// </summary>
	public float GetDieDamageBonus { get { return dieDamageBonus; } }

	/// <summary>
	/// ゲーム開始できるかどうか
	/// </summary>
	private bool isReady = false;

	/// <summary>
	/// 攻撃中かどうか
	/// </summary>
	private bool attackNow = false;

	/// <summary>
	/// 攻撃できるかどうか
	/// </summary>
	private bool attackTry = false;

	/// <summary>
	/// 現在のHP
	/// </summary>
	[SerializeField]
	private float currentHP;	// LevelBalanceで表示のためSerializeField指定

	/// <summary>
	/// HP上昇分
	/// </summary>
	private float HPAdd = 0.0f;

	/// <summary>
	/// 現在の通常攻撃ダメージ
	/// </summary>
	private float currentDamage;

	/// <summary>
	/// ダメージ上昇分
	/// </summary>
	private float damageAdd = 0.0f;

	/// <summary>
	/// 現在の移動速度
	/// </summary>
	private float currentSpeed;

	/// <summary>
	/// 現在の力
	/// </summary>
	private float currentForce;

	/// <summary>
	/// 攻撃した位置
	/// </summary>
	private Vector3 attackTargetPoint;

	/// <summary>
	/// キャラクターの方向
	/// </summary>
	private Vector3 frontRotate;

	/// <summary>
	/// UIのHPを表示する位置
	/// </summary>
	private Vector3 hpPos = new Vector3();

	/// <summary>
	/// 攻撃コンボ可能かどうか
	/// </summary>
	private bool attackComboReserve;

	/// <summary>
	/// 攻撃タイミング
	/// </summary>
	private int attackCount;

	/// <summary>
	/// 波動の発射タイミング
	/// </summary>
	private int attackThrowCount;

	/// <summary>
	/// 攻撃開始までの時間
	/// </summary>
	private float attackStartTime;

	/// <summary>
	/// 移動攻撃に入ってからの経過時間
	/// </summary>
	private float moveTimeElapsed;

	/// <summary>
	/// 移動方向
	/// </summary>
	private Vector3 moveDir;

	/// <summary>
	/// 向いている方向
	/// </summary>
	private Vector3 frontDir;

	/// <summary>
	/// 移動目的地
	/// </summary>
	private GameObject moveTarget;

	/// <summary>
	/// 移動目的地を更新した経過時間
	/// </summary>
	private float moveTargetUpdateTime;

	/// <summary>
	/// 移動目標更新の時間間隔
	/// </summary>
	private float moveTargetUpdateTimeTerm = 0.2f;

	/// <summary>
	/// HP消費エフェクト
	/// </summary>
	private GameObject EffectHeal;

	/// <summary>
	/// 減速エフェクト
	/// </summary>
	private GameObject EffectSlow;

	/// <summary>
	/// 減速中メソッド
	/// </summary>
	private Coroutine slowCo;

	/// <summary>
	/// 落下物ガイド
	/// </summary>
	private GameObject WeaponBoundaryGuide;

	/// <summary>
	/// 放った直後の武器
	/// </summary>
	private List<GameObject> throwWeaponList = new List<GameObject>();

	/// <summary>
	/// 位置ずれチェック（デバッグ用）
	/// </summary>
	public List<GameObject> debugCubeList = new List<GameObject>();

	/// <summary>
	/// AIデバッグ情報表示
	/// </summary>
	public TextMesh debugPrint;

	/// <summary>
	/// 衝撃の要素
	/// </summary>
	private float mass = 1.0f;
	/// <summary>
	/// Knockback velocity. UpdatePlay applies it through controller.Move while its magnitude
	/// exceeds 0.2 and decays it toward zero every frame; AddImpact divides by mass, which is 1, so
	/// it adds the vector unchanged.
	/// </summary>
	private Vector3 impact = Vector3.zero;

	/// <summary>
	/// 現在のHPを取得
	/// </summary>
	public float GetHP() { return currentHP; }

	/// <summary>
	/// 現在のHPを取得(AI用)
	/// </summary>
	public float GetHPAI() { return currentHP / (hp + HPAdd) * hp; }

	/// <summary>
	/// 現在のダメージを取得
	/// </summary>
	public float GetDamage() { return currentDamage + damageAdd; }

	/// <summary>
	/// 現在のダメージを取得(AI用)
	/// </summary>
	public float GetDamageAI() { return currentDamage; }

	/// <summary>
	/// Records the spawn height that LateUpdate uses as a ceiling.
	/// </summary>
	protected void Start()
	{
		initPos = transform.position;
	}

	/// <summary>
	/// Nothing per-frame happens until Ready or WaitRespawn sets isReady; Stop clears it again.
	/// </summary>
	protected void Update()
	{
		if (isReady) UpdatePlay();
	}

	/// <summary>
	/// Runs after all Update calls, so the corrections here see the frame's final movement.
	/// </summary>
	private void LateUpdate()
	{
		// Only upward drift is removed: a position above the start height is pushed back to it,
		// while lower positions are left alone.
		if (transform.position.y > initPos.y)
		{
			var tmp = transform.position;
			tmp.y = initPos.y;
			transform.position = tmp;
		}

		// The agent has updatePosition off and does not move the transform, so its internal
		// position is fed the real position each frame; paths then start from where the character
		// actually is.
		if (agent != null)
			agent.nextPosition = transform.position;
	}

	/// <summary>
	/// Must run before CreateCharacter, because that method parents the model under characterBase
	/// and switches on moveType. moveType is set here to characterController, so this path selects
	/// the CharacterController branches of CreateCharacter and UpdatePlay.
	/// </summary>
	public void SetCharacterInfo(GamePlayCharacterInfo info)
	{
		this.characterInfo = info;
		characterBase = transform;
		moveType = CharacterMoveType.characterController;
		team = info.team;
		playerIndex = info.playerIndex;

		immortal = false;
		// Puts the character on the CharacterNormal layer and clears invulnerability, so every
		// setup starts vulnerable.
		gameObject.layer = LayerMask.NameToLayer("CharacterNormal");

		// プレイヤー以外がAIを持つ
		if (info.playerIndex > 0)
		{
			// Only indices above 0 get an AI. The prefab comes from AIConfig by aiNo and is
			// parented under the character, so it moves with it.
			var aiIns = Instantiate(MonoBehaviourSingleton<AIConfig>.instance.GetAIInfo(info.aiNo));
			if (aiIns != null)
			{
				aiIns.transform.parent = this.transform;
				AICharacterIns = aiIns.GetComponent<AICharacter>();

				// NavMesh使用設定
				if (MonoBehaviourSingleton<GamePlayManager>.instance.IsNavMesh)
				{
					// Reuses an existing agent instead of adding a second component when setup
					// runs again.
					if (GetComponent<NavMeshAgent>() == null) agent = gameObject.AddComponent<NavMeshAgent>();
					else agent = gameObject.GetComponent<NavMeshAgent>();

					// With autoBraking off the agent does not slow near the goal; its
					// stoppingDistance of 0.3 matches the corner-reached radius in UpdateMove.
					agent.autoBraking = false;
					agent.stoppingDistance = 0.3f;

					// The agent only plans: it neither rotates nor moves the transform. The
					// CharacterController moves the character, and LateUpdate writes the result
					// back through nextPosition.
					agent.updateRotation = false;
					agent.updatePosition = false;

					findPath = new NavMeshPath();
				}

				// 目的地用ターゲットオブジェクト作成
				moveTarget = new GameObject();
				// Empty child object. OnMoveTarget sets its world position, and UpdateMoveTarget
				// reads that position as the path goal.
				moveTarget.transform.parent = this.transform;
			}
		}

		// キルカウントリセット
		killCount = 0;

		// エフェクト作成
		EffectHeal = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.Heal);
		// The heal effect is parented at the character's origin and hidden; RefillHP switches it
		// on and off. RefillHP uses it without a null check, so it must exist before UpdatePlay
		// runs.
		EffectHeal.transform.parent = this.transform;
		EffectHeal.transform.localPosition = Vector3.zero;
		EffectHeal.gameObject.SetActive(false);
	}

	/// <summary>
	/// Pass init true only when first building the character; WaitRespawn passes false so the gem
	/// count is not overwritten. Each call destroys the previous model, so this method also serves
	/// to switch characters.
	/// </summary>
	public void CreateCharacter(CharacterInfo selectCharacterInfo, bool init)
	{
		currentCharacterNo = selectCharacterInfo.characterNo;

		if (CharacterIns != null) Destroy(CharacterIns);

		// キャラデータ取得
		GameObject chara = null;
		// The list index comes from the character number. Numbers from 1 to 99 index CharacterList
		// and numbers from 101 up index NPCList, each zero-based.
		if (currentCharacterNo < 100) chara = MonoBehaviourSingleton<CharacterList>.instance.GetList[currentCharacterNo - 1];
		else chara = MonoBehaviourSingleton<NPCList>.instance.GetList[currentCharacterNo - 101];

		// The new model stays hidden until Ready, Show or WaitRespawn activates it.
		CharacterIns = Instantiate(chara);
		CharacterIns.transform.parent = characterBase;
		CharacterIns.transform.localPosition = Vector3.zero;
		CharacterIns.transform.localRotation = Quaternion.Euler(Vector3.zero);
		CharacterIns.SetActive(false);
		// サイズ調整
		initScale = chara.transform.localScale;

		// Gives the model's attribute component a back-reference and reads whether damage
		// reactions are used; Attacked checks that flag.
		CharacterIns.GetComponent<PlayCharacterAttribute>().SetPlayCharacter(this);
		AttackedMotion = CharacterIns.GetComponent<PlayCharacterAttribute>().GetAttackedMotionUse;

		// 移動方式変更
		switch (moveType)
		{
			// Copies mass and drag from the model's Rigidbody and force values from its attribute
			// onto the root. Freezing rotation and Y keeps AddForce dashes on the ground plane.
			case CharacterMoveType.rigitboay:
				if (rigidbody == null) rigidbody = gameObject.AddComponent<Rigidbody>();
				rigidbody.mass = CharacterIns.GetComponent<Rigidbody>().mass;
				rigidbody.drag = CharacterIns.GetComponent<Rigidbody>().drag;
				force = CharacterIns.GetComponent<PlayCharacterAttribute>().GetForce;
				stopVelocity = CharacterIns.GetComponent<PlayCharacterAttribute>().GetStopVelocity;
				rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

				// The root gets a capsule matching the model's, because the root is the body that
				// collides.
				var col = gameObject.GetComponent<CapsuleCollider>();
				if (col == null) col = gameObject.AddComponent<CapsuleCollider>();
				col.center = CharacterIns.GetComponent<CapsuleCollider>().center;
				col.radius = CharacterIns.GetComponent<CapsuleCollider>().radius;
				col.height = CharacterIns.GetComponent<CapsuleCollider>().height;

				currentForce = force;
				break;
			// Sizes the root CharacterController from the model's CapsuleCollider. Every model
			// prefab used in this mode must carry one.
			case CharacterMoveType.characterController:
				if (controller == null) controller = gameObject.AddComponent<CharacterController>();
				else controller = gameObject.GetComponent<CharacterController>();

				controller.center = CharacterIns.GetComponent<CapsuleCollider>().center;
				controller.radius = CharacterIns.GetComponent<CapsuleCollider>().radius;
				controller.height = CharacterIns.GetComponent<CapsuleCollider>().height;

				break;
		}

		// プレイヤー用落下物ガイド作成
		if (playerIndex == 0)
		{
			// Guide for the local player only. An old guide is destroyed before a new one is made,
			// and one is removed if the new model has none, so a stale guide never outlives a
			// character switch.
			if (CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponBoundaryGuide != null)
			{
				if (WeaponBoundaryGuide != null) Destroy(WeaponBoundaryGuide);
				WeaponBoundaryGuide = Instantiate(CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponBoundaryGuide);
				// The guide is not parented, so localPosition is its world position; the 0.1 lift
				// keeps it just above the ground.
				WeaponBoundaryGuide.transform.localPosition = new Vector3(0, 0.1f, 0);
				WeaponBoundaryGuide.SetActive(false);
			}
			else if (WeaponBoundaryGuide != null)
			{
				Destroy(WeaponBoundaryGuide);
				WeaponBoundaryGuide = null;
			}
		}

		// Plays idle on the new model and syncs frontRotate to the current yaw.
		Stand();

		// Stats change only when both table lookups succeed. If either returns null, hp, damage
		// and speed keep the values of the previous character, or zero on a first build.
		var charaInfo = Singleton<TableManager>.instance.GetCharacterInfo(currentCharacterNo);
		if (charaInfo != null)
		{
			var info = Singleton<TableManager>.instance.GetCharacterAbilityInfo(selectCharacterInfo.characterNo, selectCharacterInfo.lv);

			if (info != null)
			{
				hp = info.hp;
				damage = info.damage;
				speed = info.moveSpeed;
				// The gem amount comes from the game config, not from the character's ability row.
				dieDropAmount = MonoBehaviourSingleton<GamePlayConfig>.instance.GetPlayerGemAmount;
				dieHPBonus = info.dieHPBonus;
				dieDamageBonus = info.dieDamageBonus;

				// init時だけ設定
				if (init) currentGemItemCount = dieDropAmount;

				// Aim UI parameters come from the character table row, so switching characters
				// also updates the aim graphic.
				if (playerIndex == 0)
				{
					// プレイヤーだけ照準補助を行う
					MonoBehaviourSingleton<UIManager>.instance.SetAimGuideUI(charaInfo.AimUI, charaInfo.AimUIScale);
				}
			}
		}
	}

	public void SetCamera()
	{
		MonoBehaviourSingleton<PlayCameraController>.instance.SetCharacter(this.gameObject);
	}

	/// <summary>
	/// Brings the character back to its base stats without rebuilding the model. The gem count is
	/// kept and pushed to the UI, and only the local player gets the invulnerability blink.
	/// </summary>
	public void Reset()
	{
		currentHP = hp;
		currentDamage = damage;
		currentSpeed = speed;
		attackCount = 0;

		damageAdd = 0;
		HPAdd = 0;

		currentState = CharacterState.none;
		currentMoveState = CharacterMoveState.stand;
		Stand();
		attackNow = false;

		// Refreshes the gem display with the kept count.
		MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);

		if (playerIndex == 0)
		{
			MonoBehaviourSingleton<UIManager>.instance.SetAimGuideEnable(false);
			if (WeaponBoundaryGuide != null)
				WeaponBoundaryGuide.SetActive(false);

			StartCoroutine(StartImmortal());
		}

		// Distance is measured from the local player's character, so the revive sound plays only
		// for characters within 20 units of it.
		var dir = transform.position - MonoBehaviourSingleton<GamePlayManager>.instance.GetMyCharacter.transform.position;
		if (dir.magnitude < 20.0f)
		{
			MonoBehaviourSingleton<SoundManager>.instance.PlayPlayerRevive(playerIndex);
		}

		// Re-enables the colliders that Die turned off.
		if (gameObject.GetComponent<CapsuleCollider> () != null)
		{
			gameObject.GetComponent<CapsuleCollider>().enabled = true;
		}
		if (gameObject.GetComponent<CharacterController>() != null)
		{
			gameObject.GetComponent<CharacterController>().enabled = true;
		}
	}

	/// <summary>
	/// Returns pooled objects held by this character: the slow timer, both effects and any
	/// rigidbody weapons still in flight. EffectHeal is set to null here and only SetCharacterInfo
	/// creates it again.
	/// </summary>
	public void Clear()
	{
		// コルーチンを止める
		if (slowCo != null)
			StopCoroutine(slowCo);

		// エフェクトを終了
		if (EffectSlow != null)
		{
			MonoBehaviourSingleton<EffectManager>.instance.ReturnEffect(EffectSlow);
			EffectSlow = null;
		}
		// エフェクトを終了
		if (EffectHeal != null)
		{
			MonoBehaviourSingleton<EffectManager>.instance.ReturnEffect(EffectHeal);
			EffectHeal = null;
		}
		// 重力で下に落ちた武器を破棄
		for (int i = 0; i < throwWeaponList.Count; i++)
		{
			MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(throwWeaponList[i]);
		}
		throwWeaponList.Clear();
	}

	/// <summary>
	/// Needs a built model (CreateCharacter) and characterInfo (SetCharacterInfo). It starts
	/// updates, shows the model, starts the AI and loads base stats.
	/// </summary>
	public void Ready()
	{
		MonoBehaviourSingleton<UIManager>.instance.InitHP(team, playerIndex, characterInfo.nickName);
		MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);

		// From this point Update calls UpdatePlay every frame and the input handlers stop
		// returning early.
		isReady = true;
		CharacterIns.SetActive(true);
		if (AICharacterIns != null)
		{
			AICharacterIns.InitInfo(this);
			AICharacterIns.SetEnable(true);
		}

		currentHP = hp;
		currentDamage = damage;
		currentSpeed = speed;
		attackNow = false;

		damageAdd = 0;
		HPAdd = 0;

		currentState = CharacterState.none;
		currentMoveState = CharacterMoveState.stand;
		Stand();

		if (gameObject.GetComponent<CapsuleCollider>() != null)
		{
			gameObject.GetComponent<CapsuleCollider>().enabled = true;
		}
		if (gameObject.GetComponent<CharacterController>() != null)
		{
			gameObject.GetComponent<CharacterController>().enabled = true;
		}
	}

	/// <summary>
	/// Clearing isReady halts UpdatePlay and makes OnStand, OnMove, OnMoveTarget and Attack return
	/// early. OnAttack still updates attackTry and attackTargetPoint, but Attack refuses to start.
	/// </summary>
	public void Stop()
	{
		currentState = CharacterState.none;
		currentMoveState = CharacterMoveState.stand;
		Stand();

		isReady = false;
	}

	/// <summary>
	/// Plays the spawn cloud at the character and reveals the model; it does not touch isReady or
	/// stats.
	/// </summary>
	public void Show()
	{

		var eff = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.SpawnCloud);
		eff.transform.position = transform.position;
		eff.GetComponent<Effect>().StartPlay(true);
		CharacterIns.SetActive(true);
	}

	/// <summary>
	/// Calls callback after time seconds of WaitForSeconds, which follows Time.timeScale.
	/// </summary>
	private IEnumerator ShowWait(float time, System.Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}
	/// <summary>
	/// Calls callback once the current frame has finished rendering.
	/// </summary>
	private IEnumerator ShowWaitFrame(System.Action callback)
	{
		yield return new WaitForEndOfFrame();
		callback();
	}

	public void Respawn()
	{
		StartCoroutine(WaitRespawn());
	}

	/// <summary>
	/// Waits the stage's respawn time and gives up if the match has left the play state, so no
	/// character reappears after the game ends.
	/// </summary>
	private IEnumerator WaitRespawn()
	{
		yield return new WaitForSeconds(MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetRespawnWaitTime);
		if (MonoBehaviourSingleton<GamePlayManager>.instance.GetCurrentState != GamePlayState.play) yield break;

		// Cycles through the team's character slots, wrapping around: with three entries, slot 2
		// goes back to 0.
		currentSelectCharacterSlot++;
		if (currentSelectCharacterSlot >= characterInfo.characterList.Count) currentSelectCharacterSlot = 0;
		// init is false, so currentGemItemCount keeps its current value; Die has already set it to
		// 0 when drops are enabled.
		CreateCharacter(characterInfo.characterList[currentSelectCharacterSlot], false);
		// One tenth of a second passes between rebuilding the model and showing it.
		yield return new WaitForSeconds(0.1f);
		CharacterIns.SetActive(true);

		MonoBehaviourSingleton<UIManager>.instance.InitHP(team, playerIndex, characterInfo.nickName);
		MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);

		// Moves to the stage spawn point before stats and UI are refreshed, so the HP bar below is
		// placed at the new position.
		transform.position = MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetPlayerSpawnPosition();
		currentHP = hp;
		currentDamage = damage;
		currentSpeed = speed;
		damageAdd = 0;
		HPAdd = 0;
		currentState = CharacterState.none;
		currentMoveState = CharacterMoveState.stand;
		Stand();

		if (AICharacterIns != null)
		{
			AICharacterIns.SetEnable(true);
		}

		attackNow = false;

		MonoBehaviourSingleton<GamePlayManager>.instance.Respawned(this);

		var dir = transform.position - MonoBehaviourSingleton<GamePlayManager>.instance.GetMyCharacter.transform.position;
		if (dir.magnitude < 20.0f)
		{
			MonoBehaviourSingleton<SoundManager>.instance.PlayPlayerRevive(playerIndex);
		}

		if (gameObject.GetComponent<CapsuleCollider>() != null)
		{
			gameObject.GetComponent<CapsuleCollider>().enabled = true;
		}
		if (gameObject.GetComponent<CharacterController>() != null)
		{
			gameObject.GetComponent<CharacterController>().enabled = true;
		}
		hpPos = gameObject.transform.position;
		hpPos.y += 2.0f;
		// HPAdd was just zeroed and currentHP equals hp, so this shows 100 percent.
		MonoBehaviourSingleton<UIManager>.instance.SetHP(team, playerIndex, currentHP / (hp + HPAdd) * 100, hpPos);

		// Every respawned character blinks invulnerable, not only the local player.
		StartCoroutine(StartImmortal());
	}

	/// <summary>
	/// 無敵設定
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartImmortal()
	{
		// The duration is three seconds of TimeManager game time, summed from differences between
		// polls rather than counted in frames, so a slowed game clock lengthens it in real time.
		immortal = true;

		float time = 3.0f;
		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
		float term = 0.0f;
		int count = 0;
		var renderer = CharacterIns.GetComponent<CharacterRenderer>();
		while (true)
		{
			// Polls at roughly 60 Hz; the real elapsed time is measured on the next lines.
			yield return new WaitForSeconds(0.016666f);
			var frameTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
			time -= frameTime;
			term += frameTime;
			// The renderer toggles every 0.1 s, alternating on and off with count. For example,
			// with 0.05 s polls term reaches 0.15 after three polls, one toggle happens, and 0.05
			// carries over.
			if (term > 0.1f)
			{
				// 点滅
				if (count % 2 == 0)
				{
					renderer.SetImmortal(true);
				}
				else
				{
					renderer.SetImmortal(false);
				}

				// Subtracting rather than zeroing keeps the blink rate steady when polls overshoot
				// 0.1.
				term -= 0.1f;
				count++;
			}

			if (time <= 0.0f){ break; }
		}

		// Always ends in the non-blinking state and clears invulnerability, whatever phase the
		// blink was in.
		renderer.SetImmortal(false);
		immortal = false;
	}

	/// <summary>
	/// 最大HPに割合をかけた値を取得
	/// </summary>
	public float GetHP(float ratio) { return (hp + HPAdd) * ratio; }

	/// <summary>
	/// Regenerates only while the character is idle (state none and standing) and not on the npc
	/// team. The rate per second is max HP times the config ratio: max 100 with a ratio of 0.05
	/// gives 5 HP a second.
	/// </summary>
	private void RefillHP()
    {
		if(currentState == CharacterState.none && currentMoveState == CharacterMoveState.stand && team != PlayerID.npc)
        {
			// HP回復
			if (currentHP < hp + HPAdd)
			{
				// Max HP includes HPAdd from gem scaling, so larger characters also heal faster.
				currentHP += Time.deltaTime * (hp + HPAdd) * MonoBehaviourSingleton<GamePlayConfig>.instance.GetHPRecoveryRatio;
				// HP回復エフェクト
				if (EffectHeal.gameObject.activeSelf == false)
					EffectHeal.gameObject.SetActive(true);
			}
			else
			{
				// HP回復エフェクト
				if (EffectHeal.gameObject.activeSelf == true)
					EffectHeal.gameObject.SetActive(false);
			}
		}
        else
        {
			// 回復していないのでエフェクトオフ
			if (EffectHeal.gameObject.activeSelf == true)
				EffectHeal.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 管理から落下物を破棄し管理対象から除外
	/// </summary>
	/// <param name="weapon"></param>
	public void RemoveThrowWeapon(GameObject weapon)
	{
		// Removes a weapon from throwWeaponList, so Clear and Die no longer return it to the pool.
		throwWeaponList.Remove(weapon);
	}

	/// <summary>
	/// Per-frame work while ready: HP bar, movement or dash timing, regeneration, AI debug text and
	/// the attack cooldown.
	/// </summary>
	private void UpdatePlay()
	{
		// The HP bar is placed 2 units above the character and shows currentHP as a percentage of
		// hp plus HPAdd.
		hpPos = gameObject.transform.position;
		hpPos.y += 2.0f;
		MonoBehaviourSingleton<UIManager>.instance.SetHP(team, playerIndex, currentHP / (hp + HPAdd) * 100, hpPos);

		if (playerIndex == 0)
		{
			// hpPos is reused as scratch space for the joystick guide, this time at ground height.
			hpPos = gameObject.transform.position;
			MonoBehaviourSingleton<UIManager>.instance.SetJoystickGuide(hpPos);
		}

		switch (moveType)
		{
			case CharacterMoveType.characterController:
				// In CharacterController mode, walking happens here every frame, but only in the
				// move state; the path is refreshed first so UpdateMove steers with current
				// corners.
				if (currentMoveState == CharacterMoveState.move) 
				{
					UpdateMoveTarget();
					UpdateMove(moveDir);
				}

				// 落下要素(ノックバック)
				if (impact.magnitude > 0.2)
				{
					// Knockback is applied on top of walking in the same frame.
					controller.Move(impact * Time.deltaTime);
				}
				// At 60 fps the lerp factor is 5/60, about 0.083, so impact loses about 8 percent
				// per frame. A magnitude of 2 drops below the 0.2 cutoff after about 27 frames.
				impact = Vector3.Lerp(impact, Vector3.zero, 5 * Time.deltaTime);

				break;
			case CharacterMoveType.rigitboay:
				// 攻撃中
				if (currentState == CharacterState.attack)
				{
					// 攻撃動き完了
					moveTimeElapsed -= Time.deltaTime;
					// Attack sets moveTimeElapsed to 0.5, so a rigidbody dash attack lasts half a
					// second before attackNow is released.
					if (moveTimeElapsed < 0)
					{
						attackNow = false;
						Stand();
						if (AICharacterIns != null)
						{
							AICharacterIns.OnAttackEnd();
						}

						// プレイヤーなら再度攻撃を確認
						if (playerIndex == 0)
						{
							// After a dash, the local player attacks again at once if the attack
							// input is still held (attackTry).
							UpdateAttack();
						}
					}
				}

				// Speeds below stopVelocity are zeroed, so drag does not leave the body creeping.
				if (rigidbody.velocity.magnitude < stopVelocity)
				{
					rigidbody.velocity = Vector3.zero;
				}
				break;
		}

		// HP回復
		RefillHP();

		// デバッグ情報更新
		if (AICharacterIns != null)
		{
			// Only AI characters report debug info.
			var info = AICharacterIns.GetDebugInfo();
			MonoBehaviourSingleton<UIManager>.instance.SetDebugInfo(team, playerIndex, info);
		}

		// 攻撃遅延
		if (attackStartTime > 0)
		{
			// attackStartTime is the throw cooldown that OnAttack sets from WeaponThrowTerm. While
			// it is above zero OnAttack ignores input, and the local player's right pad is
			// re-enabled when it runs out; with a term of 0.8 the pad stays locked for 0.8 s.
			attackStartTime -= Time.deltaTime;
			// 攻撃開始
			if (attackStartTime <= 0 && playerIndex == 0)
			{
				MonoBehaviourSingleton<PlayController>.instance.RightPadState(true);
			}
		}
	}

	/// <summary>
	/// Without an agent this does nothing. With one, it re-plans toward moveTarget every 0.2 s, and
	/// subtracting the term keeps that cadence steady.
	/// </summary>
	public void UpdateMoveTarget()
	{
		if (agent != null)
		{
			// 目的地更新
			moveTargetUpdateTime += Time.deltaTime;
			if (moveTargetUpdateTime >= moveTargetUpdateTimeTerm)
			{
				moveTargetUpdateTime -= moveTargetUpdateTimeTerm;
				// Stale corners are dropped before re-planning. If CalculatePath fails the list
				// stays empty and UpdateMove falls back to moveDir.
				moveTargetList.Clear();
				agent.destination = moveTarget.transform.position;
				// 目的地までの経路を取得
				if (agent.CalculatePath(moveTarget.transform.position, findPath))
				{
					// The corner list starts at the path origin. UpdateMove removes that first
					// corner as soon as the character is within 0.3 of it.
					moveTargetList.AddRange(findPath.corners);
				}
			}
		}
	}

	/// <summary>
	/// dir is the fallback direction, normally moveDir. With an agent, the loop stops one corner
	/// short of the end, so the final corner is never steered toward. For corners [start, A, goal],
	/// start is removed and the character heads for A. Once A is reached and removed only goal
	/// remains, the loop does not run, and dir stays the passed moveDir.
	/// </summary>
	public void UpdateMove(Vector3 dir)
	{
		if (agent != null)
		{
			// 到達地点を見つける
			for (int i = 0; i < moveTargetList.Count - 1; i++)
			{
				var toCorner = moveTargetList[i] - transform.position;
				if (toCorner.magnitude < 0.3f)
				{
					moveTargetList.RemoveAt(i);
					// Stepping the index back re-examines the corner that slid into the removed
					// slot.
					i--;
				}
				else
				{
					dir = toCorner.normalized;
					// During an attack, the path still sets the direction but the facing is left
					// alone, so the attack keeps its aim.
					if (currentState != CharacterState.none) break;
					// 移動方向を向かせる
					frontRotate.y = CommonFunc.GetDegree(dir);
					transform.eulerAngles = frontRotate;
					break;
				}
			}

			// Die disables the controller; checking enabled avoids moving a dead character.
			if(gameObject.GetComponent<CharacterController>() != null && 
					 gameObject.GetComponent<CharacterController>().enabled == true) {
	              // Moves currentSpeed units per second along dir. With a speed of 4 under a 50
	              // percent slow, currentSpeed is 2.
	              gameObject.GetComponent<CharacterController>().Move(dir* Time.deltaTime * currentSpeed);

			}
		}
		else
		{
			if (gameObject.GetComponent<CharacterController>() != null &&
				gameObject.GetComponent<CharacterController>().enabled == true)
			{
				gameObject.GetComponent<CharacterController>().Move(dir * Time.deltaTime * currentSpeed);
			}
		}

    }

	/// <summary>
	/// 攻撃対象への方向を向く
	/// </summary>
	/// <param name="target"></param>
	public void RotateToAttackTarget(Vector3 target)
	{
		// Only yaw changes: frontRotate keeps its x and z, and its y comes from
		// CommonFunc.GetDegree of the offset to the target.
		var dir = target - transform.position;
		// 向きをターゲット方向へ
		frontRotate.y = CommonFunc.GetDegree(dir);
		transform.eulerAngles = frontRotate;
	}

	/// <summary>
	/// 衝撃の要素
	/// </summary>
	/// <param name="dir"></param>
	private void AddImpact(Vector3 dir)
	{
		impact += dir / mass;
	}

	/// <summary>
	/// 移動方向とランダムな時間から移動先取得
	/// </summary>
	/// <param name="time"></param>
	/// <returns></returns>
	public Vector3 GetMoveDestination(float time)
	{
		// 急に止まる
		if (Random.Range(0, 10) < 3) return transform.position;

		// Random.Range(0, 10) on ints returns 0 to 9, so 3 in 10 calls return the current
		// position. Otherwise it projects moveDir ahead: a speed of 4 and a time of 0.5 give a
		// point 2 units away. A zero moveDir also returns the current position.
		return transform.position + moveDir.normalized * time * currentSpeed;
	}

	/// <summary>
	/// 遠距離武器の投擲距離を返す
	/// </summary>
	public float GetThrowDistance()
	{
		return CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance;
	}

	/// <summary>
	/// Clears moveDir and the path and stops the agent even when already standing. It switches to
	/// idle only when not attacking; OnAnimEnd handles the idle pose after an attack.
	/// </summary>
	public void OnStand()
	{
		if (isReady == false) return;
		moveDir = Vector3.zero;
		if (agent != null)
		{
			agent.isStopped = true;
		}
		moveTargetList.Clear();
		// The state change happens only once, so repeated calls do not restart the idle animation.
		if (currentMoveState == CharacterMoveState.stand) return;
		currentMoveState = CharacterMoveState.stand;

		if (currentState == CharacterState.none) Stand();
	}

	/// <summary>
	/// Stick-style input. Direction and facing update on every call, but only the first call after
	/// standing starts the move animation or the dash.
	/// </summary>
	public void OnMove(Vector3 dir)
	{
		if (isReady == false) return;
		// Normalize turns a near-zero vector into zero, so moveDir can be zero here.
		dir.Normalize();
		moveDir = dir;
		frontDir = dir;
		moveTarget = null;

		// 攻撃中でないなら方向を合わせる
		if (currentState == CharacterState.none)
		{
			frontRotate.y = CommonFunc.GetDegree(moveDir);
			transform.eulerAngles = frontRotate;
		}

		if (currentMoveState == CharacterMoveState.move) return;
		currentMoveState = CharacterMoveState.move;

		switch (moveType)
		{
			case CharacterMoveType.characterController:
				// 攻撃中なら動きを変えない
				if (currentState == CharacterState.none)
				{
					Move();
				}
				break;
			case CharacterMoveType.rigitboay:
				// In rigidbody mode, moving is a dash attack toward a point moveMaxDistance (3)
				// ahead.
				Attack(gameObject.transform.position + dir * moveMaxDistance);
				break;
		}
	}

	/// <summary>
	/// 移動先指定
	/// </summary>
	public void OnMoveTarget(Vector3 targetPos)
	{
		// Point-style input used with the NavMesh path. moveDir is set to the straight-line
		// direction, which UpdateMove uses when no usable corner remains.
		if (isReady == false) return;
		moveTarget.transform.position = targetPos;
		moveTargetUpdateTime = moveTargetUpdateTimeTerm;	// 更新時間リセットしてすぐ移動を更新させる
		moveDir = (targetPos - transform.position).normalized;
		frontDir = moveDir;
		if (agent != null)
		{
			// Resumes an agent that OnStand stopped and discards old corners; UpdateMoveTarget
			// re-plans on the next frame because of the timer reset above.
			agent.isStopped = false;

			moveTargetList.Clear();
		}

		// 向きを合わせる
		if (currentState == CharacterState.none)
		{
			frontRotate.y = CommonFunc.GetDegree(moveDir);
			transform.eulerAngles = frontRotate;
		}

		if (currentMoveState == CharacterMoveState.move) return;
		currentMoveState = CharacterMoveState.move;

		switch (moveType)
		{
			case CharacterMoveType.characterController:
				// 攻撃中なら動きを変えない
				if (currentState == CharacterState.none)
				{
					Move();
				}
				break;
		}
	}

	/// <summary>
	/// attackTry is set before the cooldown check, so input held during the cooldown still triggers
	/// a rigidbody re-attack through UpdateAttack. The rest computes attackTargetPoint, which
	/// OnAnimThrow later rotates and passes to WeaponThrow.
	/// </summary>
	public void OnAttack(Vector3 dir)
	{
		// 攻撃の意思
		attackTry = true;

		// 攻撃開始遅延中は操作を受け付けない
		if (attackStartTime > 0)
		{
			return;
		}

		// プレイヤーは落下地点指定
		if (playerIndex == 0)
		{
			// A stick tilt under 0.3 means auto-aim at the character returned by
			// GetNearestCharacter. If none is found the attack is dropped entirely.
			if (dir.magnitude < 0.3)
			{
				var target = MonoBehaviourSingleton<GamePlayManager>.instance.GetNearestCharacter(this, 100.0f);
				// 最も近くてnullなら攻撃禁止
				if (target != null)
				{
					if (WeaponBoundaryGuide != null)
					{
						attackTargetPoint = target.transform.position;
						// 距離制御有効
						if ((attackTargetPoint - transform.position).magnitude > CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance)
						{
							// Clamps to throw range along the same line: a target 10 away with a
							// throw distance of 6 yields the point 6 units toward it.
							attackTargetPoint = transform.position + (attackTargetPoint - transform.position).normalized * CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance;
						}
					}
					else
					{
						// Without a guide, the point is an offset of length WeaponThrowDistance
						// and is not added to the character position, unlike the guide branch.
						attackTargetPoint = (target.transform.position - transform.position).normalized * CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance;
					}

					// dir becomes a unit vector toward the target, so Attack turns to face it.
					dir = target.transform.position - transform.position;
					dir.Normalize();
				}
				else return;
			}
			// 指定攻撃可能範囲内なら指定距離で
			else if (WeaponBoundaryGuide != null)
			{
				// The guide's position was placed by OnAim at the stick direction times throw
				// distance.
				attackTargetPoint = WeaponBoundaryGuide.transform.position;
			}
			// 指定攻撃可能範囲外
			else
			{
				attackTargetPoint = dir * CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance;
			}
		}
		// NPC、AI
		else
		{
			// ディレイ発の横方向投擲ありなら指定位置に投げる
			if (CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectile != null &&
				CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectile.GetComponent<WeaponThrow>().GetThrowType == WeaponThrowType.throw_rigidbody)
			{
				// For AI, dir is a full offset to the target. An offset of length 9 with a throw
				// distance of 6 gives the point 6 units along it.
				attackTargetPoint = transform.position + dir;
				// 投擲位置を距離限界値以上に修正
				if (dir.magnitude > CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance)
				{
					attackTargetPoint = transform.position + dir.normalized * CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance;
				}
			}
			// それ以外なら最大距離にいる敵へ向けて落下
			else
			{
				// Every other weapon type aims a full throw distance in the given direction, again
				// as an offset from the origin.
				dir.Normalize();
				attackTargetPoint = dir * CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance;
			}
		}

		// A new attack starts only when none is running; otherwise only attackTargetPoint changes,
		// and a throw in progress reads the new point.
		if (!attackNow)
		{
			Attack(transform.position + dir);
			// Starts the cooldown that UpdatePlay counts down and OnAttack checks.
			attackStartTime = CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowTerm;

			// ボタンを押した時点で有効化
			if (playerIndex == 0)
			{
				MonoBehaviourSingleton<UIManager>.instance.SetAimGuideEnable(false);
				if (WeaponBoundaryGuide != null) 
					WeaponBoundaryGuide.SetActive(false);

				// 操作を受け付けないタイミングまで
				if (attackStartTime > 0)
				{
					// Locks the local player's right pad until UpdatePlay sees the cooldown
					// expire.
					MonoBehaviourSingleton<PlayController>.instance.RightPadState(false);
				}
			}
		}
	}

	public void OnAttackStop()
	{
		// 攻撃の意思を停止
		attackTry = false;
	}

	/// <summary>
	/// Local player only. The guide colour shows whether an attack would be accepted now. Tilts
	/// under 0.05 hide the aim; tilts above 0.3 show it. Between those values the previous
	/// visibility is kept.
	/// </summary>
	public void OnAim(Vector3 dir)
	{
		if (playerIndex == 0)
		{
			// エイム時操作禁止タイミング
			if (attackStartTime > 0)
			{
				MonoBehaviourSingleton<UIManager>.instance.SetAimGuideColor(false);
				if (WeaponBoundaryGuide != null)
				{
					WeaponBoundaryGuide.GetComponent<SpriteRenderer>().color = CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponBoundaryDisableColor;
				}
			}
			else
			{
				MonoBehaviourSingleton<UIManager>.instance.SetAimGuideColor(true);
				if (WeaponBoundaryGuide != null)
				{
					WeaponBoundaryGuide.GetComponent<SpriteRenderer>().color = CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponBoundaryEnableColor;
				}
			}

			// エイムの入力がない
			if (dir.magnitude < 0.05f)
			{
				// 消す
				MonoBehaviourSingleton<UIManager>.instance.SetAimGuideEnable(false);
				if (WeaponBoundaryGuide != null)
				{
					WeaponBoundaryGuide.SetActive(false);
				}
			}
			else
			{
				// 右パッドをどの程度傾けたらエイム補助があるかを指定
				if (dir.magnitude > 0.3f)
				{
					// 照準
					MonoBehaviourSingleton<UIManager>.instance.SetAimGuideEnable(true);
					MonoBehaviourSingleton<UIManager>.instance.SetAimGuidePos(gameObject.transform.position, CommonFunc.GetDegree(dir) * -1);

					// 照準指定エリア
					if (!attackNow)
					{
						if (WeaponBoundaryGuide != null)
						{
							WeaponBoundaryGuide.SetActive(true);
							// The guide is unparented, so this local position is a world position
							// at throw distance along the stick. It is not moved during an attack,
							// so it stays on the current throw's target.
							WeaponBoundaryGuide.transform.localPosition = transform.position + dir * CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowDistance;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays idle and takes the current yaw into frontRotate, so later rotations start from the
	/// real facing.
	/// </summary>
	private void Stand()
	{
		CharacterIns.GetComponent<CharacterAnimation>().Play((int)CharacterAnimation.Anim.Idle);
		frontRotate.y = transform.rotation.eulerAngles.y;
	}
	private void Jump()
	{
	}
	/// <summary>
	/// Only the CharacterController mode has a walk animation; rigidbody mode moves by dashes
	/// instead.
	/// </summary>
	private void Move()
	{
		switch (moveType)
		{
			case CharacterMoveType.rigitboay:
				break;
			case CharacterMoveType.characterController:
				CharacterIns.GetComponent<CharacterAnimation>().Play((int)CharacterAnimation.Anim.Move);
				break;
		}
	}

	/// <summary>
	/// Refuses while not ready and while an attack is running, so attacks never overlap.
	/// </summary>
	private void Attack(Vector3 target)
	{
		if (isReady == false) return;
		// 攻撃の意思
		attackTry = true;

		// 攻撃中の新規攻撃はない（武器攻撃の時の移動はあり）
		if (attackNow) return;

		attackNow = true;
		// Resetting the throw counter makes the attack's first OnAnimThrow use the first angle in
		// WeaponProjectileThrowDegree.
		attackThrowCount = 0;

		switch (moveType)
		{
			case CharacterMoveType.characterController:
				RotateToAttackTarget(target);
				currentState = CharacterState.attack;
				CharacterIns.GetComponent<CharacterAnimation>().Play((int)CharacterAnimation.Anim.Attack1);
				break;
			case CharacterMoveType.rigitboay:
				// 水平状態に修正
				target.y = 0;

				// 移動最大距離以上なら距離を修正
				if ((target - transform.position).magnitude > moveMaxDistance)
				{
					// Dash targets are clamped to moveMaxDistance: a target 5 away becomes the
					// point 3 units toward it.
					target = transform.position + (target - transform.position).normalized * moveMaxDistance;
				}
				currentState = CharacterState.attack;
				CharacterIns.GetComponent<CharacterAnimation>().Play((int)CharacterAnimation.Anim.Attack1);
				// UpdatePlay counts this down and ends the dash when it passes zero.
				moveTimeElapsed = 0.5f;
				RotateToAttackTarget(target);
				// 攻撃方向へ
				rigidbody.velocity = Vector3.zero;
				// Velocity was zeroed first, so every dash gets the same push from currentForce;
				// slowing reduces currentForce as well.
				rigidbody.AddForce((target - transform.position).normalized * currentForce);
				break;
		}
	}

	private void UpdateAttack()
	{
		// 攻撃中の場合、攻撃終了後に攻撃の意思があれば再度攻撃する
		if (attackTry)
		{
			Attack(attackTargetPoint);
		}
	}

	/// <summary>
	/// attackCount picks the hit effect: 0 or 1 play PlayerHit01, 2 or 3 play PlayerHit02, and
	/// other values play none. The hit itself always goes through Attacked.
	/// </summary>
	public void AttackEnemy(PlayCharacter enemy)
    {
		if (enemy == null) return;

		switch (attackCount)
		{
			case 0:
			case 1:
				// 攻撃エフェクト
				{
					var eff = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit01);
					eff.transform.position = enemy.transform.position;
					eff.GetComponent<Effect>().StartPlay();
				}
				break;
			case 2:
				// 攻撃エフェクト
				{
					var eff = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit02);
					eff.transform.position = enemy.transform.position;
					eff.GetComponent<Effect>().StartPlay();
				}
				break;
			case 3:
				// 攻撃エフェクト
				{
					var eff = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit02);
					eff.transform.position = enemy.transform.position;
					eff.GetComponent<Effect>().StartPlay();
				}
				break;
		}

		// The camera shakes only when the local player lands a hit that counted, meaning Attacked
		// returned 1 or 2 rather than 0.
		if (enemy.Attacked(playerIndex, currentDamage + damageAdd, CharacterIns.GetComponent<PlayCharacterAttribute>().IsUseDamageMotion) > 0)
		{
			// プレイヤーの攻撃なら画面を揺らす
			if (playerIndex == 0) MonoBehaviourSingleton<PlayCameraController>.instance.Shake();
		}
	}

	/// <summary>
	/// ダメージを食らった
	/// </summary>
	/// <param name="enemyIndex">敵の識別ID</param>
	/// <param name="damage">ダメージ量</param>
	/// <param name="damageMotion">アニメーションを使うか</param>
	/// <returns></returns>
	public int Attacked(int enemyIndex, float damage, bool damageMotion = true)
	{
		// 死亡中は食らわない
		if (this.currentState == CharacterState.die) return 0;

		// 攻撃中に攻撃を受けた場合は攻撃をキャンセルさせる
		if (currentState == CharacterState.attack && AICharacterIns != null)
		{
			// The AI's attack is cancelled before the invulnerability check, so an invulnerable AI
			// still loses its current attack when hit.
			AICharacterIns.OnAttackCancel();
		}

		// 無敵はダメージを受けない
		if (immortal) return 0;

		// The return value is 0 when nothing happened, 1 for a hit and 2 for a kill; callers such
		// as AttackEnemy and OnHitWeapon test it against 0.
		var result = 1; // 通常ダメージ

		// 攻撃アニメーションが中断するかの設定を考慮
		if (AttackedMotion && damageMotion)
		{
			// プレイヤーなら画面を揺らす
			if (playerIndex == 0) MonoBehaviourSingleton<PlayCameraController>.instance.Shake();
		}

		// ジェム所持に応じた被ダメージ量軽減
		if (playerIndex == 0)
		{
			// 現在のグレードに応じた被ダメージ量を計算
			var dm = Mathf.Floor(Immortal<UserDataManager>.instance.GetGrade() * MonoBehaviourSingleton<GamePlayConfig>.instance.GetPlayerDamageReduce * damage);
			// Damage to the local player becomes floor(grade × reduce × damage). With grade 2,
			// reduce 0.4 and damage 30 that is 24. A result of 0 or one above the incoming damage
			// falls back to the full 30, so this step never raises damage.
			if (dm <= 0 || dm > damage)
				dm = damage;
			damage = dm;
		}

		// HP計算
		currentHP -= damage;
		// For example, with 20 HP left, damage 25 clamps HP to 0 and starts death.
		if (currentHP <= 0)
		{
			currentHP = 0;

			// 死亡
			Die(enemyIndex);
			result = 2;

			// キル
			var character = MonoBehaviourSingleton<GamePlayManager>.instance.GetPlayCharacter(enemyIndex);
			if (character != null)
			{
				// The killer is looked up by its index and credited through Killed. If no
				// character is found, the death still happens.
				character.Killed(this);
			}
		}

		// ダメージ表示
		{
			// A random offset keeps repeated damage numbers from stacking on top of each other.
			var pos = this.gameObject.transform.position;
			pos.y += 3.0f + Random.Range(0, 0.5f);
			pos.x += Random.Range(-0.5f, 0.5f);

			// プレイヤーの場合
			if (playerIndex == 0)
			{
				// HPアラート表示
				MonoBehaviourSingleton<UIManager>.instance.SetHPAlert();

				// The damage shown is the reduced value truncated to an int. Red marks damage the
				// local player took, and blue marks damage the local player dealt; other exchanges
				// show no number.
				MonoBehaviourSingleton<UIManager>.instance.SetDamageUI(
					PlayerID.red,
					(int)damage,
					pos);
			}
			else
			{
				if (enemyIndex == 0)
				{
					MonoBehaviourSingleton<UIManager>.instance.SetDamageUI(
						PlayerID.blue,
						(int)damage,
						pos);
				}
			}
		}

		// Being hit resets the attack count, so the next AttackEnemy from this character plays
		// PlayerHit01.
		attackCount = 0;

		return result;
	}

	/// <summary>
	/// 倒した時の処理
	/// </summary>
	/// <param name="enemy"></param>
	public void Killed(PlayCharacter enemy)
	{
		// キル時のHP、ダメージ上昇
		currentHP += enemy.GetDieHPBonus;
		// The victim's bonuses are added as absolute amounts. Reset, Ready and WaitRespawn zero
		// damageAdd, and AbsorbItem overwrites it when gem scaling applies.
		damageAdd += enemy.GetDieDamageBonus;

		// キルカウント
		killCount++;
		// Only the local player's kill count reaches the UI.
		if (playerIndex == 0)
		{
			MonoBehaviourSingleton<UIManager>.instance.SetKillCount(killCount);
		}

	}
    /// <summary>
    /// 死亡
    /// </summary>
    /// <param name="enemyIndex"></param>
    public void Die(int enemyIndex)
	{
		// The die state is set first, so further Attacked, SetSlow and GetItem calls are ignored
		// for the rest of this method and afterwards.
		currentState = CharacterState.die;
		if (AICharacterIns != null)
		{
			AICharacterIns.SetEnable(false);
		}

		currentHP = 0;

		// Size-based HP growth is lost on death; the model scale itself is restored only when
		// WaitRespawn rebuilds the model.
		HPAdd = 0;

		// 死亡エフェクト
		var eff = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerDieCloud);
		eff.transform.position = transform.position;
		eff.GetComponent<Effect>().StartPlay();

		// 所持しているジェム分、撒く
		if (MonoBehaviourSingleton<GamePlayManager>.instance.DropItem != null)
		{
			// 取得処理で取れるように保持しておく
			if (currentGemItemCount > 0)
				prevGemItemCount = currentGemItemCount;

			// Scatters one pooled drop per gem held, then zeroes the count. prevGemItemCount keeps
			// the last non-zero amount for code that reads it later.
			for (int i = 0; i < currentGemItemCount; i++)
			{
				var item = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem(MonoBehaviourSingleton<GamePlayManager>.instance.DropItem);
				// Each drop spawns one unit closer to the world origin than the character: at
				// (10,0,0) it appears at (9,0,0).
				item.transform.position = transform.position - transform.position.normalized;
				item.GetComponent<DropItem>().CreateItem();
				MonoBehaviourSingleton<GamePlayManager>.instance.AddDropItem(item);
			}
			currentGemItemCount = 0;
		}

		CharacterIns.SetActive(false);

		// Removes this character's HP bar; InitHP in Ready or WaitRespawn creates it again.
		MonoBehaviourSingleton<UIManager>.instance.RemoveHP(team, playerIndex);

		var dir = transform.position - MonoBehaviourSingleton<GamePlayManager>.instance.GetMyCharacter.transform.position;
		if (dir.magnitude < 20.0f)
		{
			MonoBehaviourSingleton<SoundManager>.instance.PlayPlayerDie(playerIndex);
		}

		// With colliders off, the dead body stops blocking and being hit. Reset, Ready and
		// WaitRespawn turn them back on.
		if (gameObject.GetComponent<CapsuleCollider>() != null)
		{
			gameObject.GetComponent<CapsuleCollider>().enabled = false;
		}
		if (gameObject.GetComponent<CharacterController>() != null)
		{
			gameObject.GetComponent<CharacterController>().enabled = false;
		}

		// 重力で下に落ちた武器を破棄
		for (int i = 0; i < throwWeaponList.Count; i++)
		{
			// Rigidbody weapons still in flight go back to the pool when their thrower dies.
			MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(throwWeaponList[i]);
		}
		throwWeaponList.Clear();

		// コルーチンを止める
		if (slowCo != null)
			StopCoroutine(slowCo);

		// エフェクトを終了
		if (EffectSlow != null)
		{
			MonoBehaviourSingleton<EffectManager>.instance.ReturnEffect(EffectSlow);
			EffectSlow = null;
		}

		// ゲーム全体の死亡処理
		MonoBehaviourSingleton<GamePlayManager>.instance.Die(this, enemyIndex);

		// The local player's controller and aim guides are reset so no input carries into the
		// respawn.
		if (playerIndex == 0)
		{
			// コントローラーリセット
			MonoBehaviourSingleton<PlayController>.instance.Stop();
			MonoBehaviourSingleton<UIManager>.instance.SetAimGuideEnable(false);
			if (WeaponBoundaryGuide != null)
				WeaponBoundaryGuide.SetActive(false);
		}
	}

	/// <summary>
	/// アニメーション終了で呼ばれる
	/// </summary>
	public void OnAnimEnd()
	{
		// Only the CharacterController mode ends attacks on animation end; rigidbody mode uses the
		// moveTimeElapsed timer in UpdatePlay.
		if (moveType == CharacterMoveType.characterController)
		{
			if (currentState == CharacterState.attack)
			{
				attackCount = 0;
				attackNow = false;
				currentState = CharacterState.none;
				// 攻撃終了
				if (currentMoveState == CharacterMoveState.move)
				{
					// Returns to the walk or idle animation that matches the movement state kept
					// during the attack.
					Move();
				}
				else if (currentMoveState == CharacterMoveState.stand)
				{
					Stand();
				}

				if (AICharacterIns != null)
				{
					AICharacterIns.OnAttackEnd();
				}
			}
		}
	}

	/// <summary>
	/// アニメーションイベント：攻撃コンボチェック開始
	/// </summary>
	public void OnAnimAttackComboCheckStart()
	{
		attackComboEnable = true;
	}

	/// <summary>
	/// アニメーションイベント：攻撃コンボチェック終了
	/// </summary>
	public void OnAnimAttackComboCheckEnd()
	{
		attackComboEnable = false;
	}

	/// <summary>
	/// アニメーションイベント：攻撃終了
	/// </summary>
	public void OnAnimAttackComboEnd()
	{
	}

	/// <summary>
	/// アニメーションイベント：投擲タイミング
	/// </summary>
	public void OnAnimThrow()
	{
		// Animation event that spawns a pooled projectile. It starts at WeaponIns when that is
		// set, otherwise at the model's capsule raised by WeaponThrowHeight.
		if (CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectile != null)
		{
			var item = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem(CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectile);

			// 投げる武器の位置
			if (WeaponIns != null)
			{
				item.transform.position = WeaponIns.transform.position;
			}
			else
			{
				var pos = CharacterIns.GetComponent<CapsuleCollider>().transform.position;
				pos.y += CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponThrowHeight;
				item.transform.position = pos;
			}

			float degree = 0;
			// Each throw event in one attack takes the next angle from
			// WeaponProjectileThrowDegree, and throws beyond the array's length use 0. For
			// example, an array of -15, 0 and 15 with three events gives a spread of three throws.
			if (attackThrowCount < CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectileThrowDegree.Length)
			{
				degree = CharacterIns.GetComponent<PlayCharacterAttribute>().WeaponProjectileThrowDegree[attackThrowCount];
			}
			attackThrowCount++;
			// Quaternion times vector rotates attackTargetPoint about the world Y axis by that
			// angle.
			var target = Quaternion.Euler(0, degree, 0) * attackTargetPoint;
			// Projectile damage is base damage plus damageAdd. It does not use currentDamage.
			item.GetComponent<WeaponThrow>().Throw(playerIndex, target, damage + damageAdd);
			// ディレイ弾道管理
			if (item.GetComponent<WeaponThrow>().GetThrowType == WeaponThrowType.throw_rigidbody)
			{
				// Only rigidbody-type throws are tracked, so Clear and Die can return them to the
				// pool.
				throwWeaponList.Add(item);
			}
		}
	}

	private void OnTriggerEnter(Collider collision)
	{
	}

	/// <summary>
	/// 衝突イベント
	/// </summary>
	public void OnCollisionEvent(Collider collision)
	{
	}

	/// <summary>
	/// 落下武器に当たった
	/// </summary>
	public int OnHitWeapon(int enemyIndex, float damage)
	{
		// Weapon hits always request the damage motion and add a hit effect when Attacked reports
		// a hit or a kill.
		var dmgResult = Attacked(enemyIndex, damage);
		// HIT演出(ダメージ数値表示色、その他演出)
		if (dmgResult > 0)
		{
			var pos = this.gameObject.transform.position;
			var eff = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.PlayerHit01);
			eff.transform.position = pos;
			eff.GetComponent<Effect>().StartPlay();
		}
		return dmgResult;
	}

	/// <summary>
	/// ジェムを取得する
	/// </summary>
	/// <param name="callback">取得できた場合は1、できなかった場合は0を返却する</param>
	public void GetItem(DropItem item, System.Action<int> callback)
    {
		// A pickup is refused for null items, npc-team characters and dead characters. Otherwise
		// the item is removed from the manager's drop list at once, before the pull animation, and
		// the callback receives 1.
		if (item != null && team != PlayerID.npc && currentState != CharacterState.die)
		{
			MonoBehaviourSingleton<GamePlayManager>.instance.RemoveDropItem(item.gameObject);

			StartCoroutine(AbsorbItem(item));
			callback(1);
		}
		else
        {
			callback(0);
		}
	}

	/// <summary>
	/// The lerp factor is the elapsed time itself, so each poll moves the item a growing share of
	/// the remaining gap; after 0.25 s it covers 25 percent. The item is collected once it is
	/// within 0.3 horizontally or after 1 s.
	/// </summary>
	private IEnumerator AbsorbItem(DropItem item)
    {
		var time = 0.0f;
		var checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
		while (true)
		{
			yield return new WaitForSeconds(0.016666f);
			var frameTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
			time += frameTime;
			item.transform.position = Vector3.Lerp(item.transform.position, transform.position, time);
			var distance = item.transform.position - transform.position;
			distance.y = 0;
			if (distance.magnitude < 0.3f || time >= 1.0f)
            {
				break;
			}
		}

		{
			// ジェムなら所持数を増やす
			if (item.GetItemType == PlayItemType.gem)
			{
				// 所持数
				currentGemItemCount++;

				// UI
				MonoBehaviourSingleton<UIManager>.instance.SetGemAmount(team, playerIndex, currentGemItemCount);
			}

			// 現在の所持ジェム数からサイズ制御
			if (MonoBehaviourSingleton<StageList>.instance.GetCurrentStage().GetUseCharacterScale && currentGemItemCount >= MonoBehaviourSingleton<GamePlayConfig>.instance.GetCharacterScaleGemMin)
			{
				// With hp 100, damage 10 and a scale entry of 1.2 / 0.1 / 0.2, the model grows to
				// 1.2 times its size, damageAdd becomes 1 and HPAdd becomes 20. currentHP 50 of
				// 100 becomes 50/100 × 120 = 60, so the HP fraction is unchanged.
				var scale = MonoBehaviourSingleton<GamePlayConfig>.instance.GetCharacterScale(currentGemItemCount);
				CharacterIns.transform.localScale = initScale * scale.scale;
				// damageAdd is assigned, not added, so this replaces any kill bonus from Killed.
				damageAdd = damage * scale.damage;
				var prevHPAdd = HPAdd;
				HPAdd = hp * scale.hp;
				currentHP = currentHP / (hp + prevHPAdd) * (hp + HPAdd);

				hpPos = gameObject.transform.position;
				hpPos.y += 2.0f;
				MonoBehaviourSingleton<UIManager>.instance.SetHP(team, playerIndex, currentHP / (hp + HPAdd) * 100, hpPos);
			}

			{
				// The pickup sound plays only within 20 units of the local player's character.
				var dir = transform.position - MonoBehaviourSingleton<GamePlayManager>.instance.GetMyCharacter.transform.position;
				if (dir.magnitude < 20.0f)
				{
					MonoBehaviourSingleton<SoundManager>.instance.PlayPlayerGetGem(playerIndex);
				}
			}
		}

		// アイテム破棄
		MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(item.gameObject);
	}

	public bool IsDetectable()
	{
		return CharacterIns.GetComponent<PlayCharacterAttribute>().IsTrapCollision;
	}

	/// <summary>
	/// スロー効果
	/// </summary>
	/// <param name="time"></param>
	/// <param name="slow"></param>
	public void SetSlow(float time, float slow)
	{
		// 死亡中は受けない
		if (currentState == CharacterState.die) return;

		// A new slow replaces the running one instead of stacking. The old timer and effect are
		// released, and speed is recomputed from base values, so the latest slow decides both
		// strength and duration.
		if (slowCo != null)
			StopCoroutine(slowCo);

		// エフェクトを終了
		if(EffectSlow != null)
        {
			MonoBehaviourSingleton<EffectManager>.instance.ReturnEffect(EffectSlow);
			EffectSlow = null;
		}

		slowCo = StartCoroutine(StartSlow(time, slow));
	}

	private IEnumerator StartSlow(float time, float slow)
	{
		var waitTime = 0.0f;
		var checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
		// slow is a percentage of base values: 40 leaves 40 percent of speed and of dash force.
		currentSpeed = speed * slow * 0.01f;
		currentForce = force * slow * 0.01f;

		// エフェクト開始
		EffectSlow = MonoBehaviourSingleton<EffectManager>.instance.GetEffect(EffectManager.EffectType.IceSlow);
		EffectSlow.transform.parent = this.transform;
		EffectSlow.transform.position = this.transform.position;
		EffectSlow.GetComponent<Effect>().StartPlay(false);

		// Duration is counted in TimeManager game time, polled at roughly 60 Hz.
		while (true)
		{
			yield return new WaitForSeconds(0.016666f);
			var frameTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
			waitTime += frameTime;
			if (waitTime >= time) { break; }
		}

		// 効果終了
		MonoBehaviourSingleton<EffectManager>.instance.ReturnEffect(EffectSlow);
		EffectSlow = null;

		// Restores base speed and force. Any speed change made while the slow ran is overwritten
		// here.
		currentSpeed = speed;
		currentForce = force;
	}

	/// <summary>
	/// debugPrint is a public field and must be assigned before AI debug text is written.
	/// </summary>
	public void DebugAIInfo(string info)
    {
		debugPrint.text = info;
	}

	public void AddDebugAIInfo(string info)
	{
		// Appends to the existing debug text instead of replacing it.
		debugPrint.text += info;
	}
}
