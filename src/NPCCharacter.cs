/*
 * Sets up a non-player character from inspector values: it fills a team, AI and index record for
 * the base class, creates a level-1 model through the base, then replaces the combat stats with
 * the serialized ones. The gem count starts at the drop amount.
 */
using UnityEngine;

public class NPCCharacter : PlayCharacter {

    [SerializeField] int CharacterNo;
    [SerializeField] Transform characterBaseNPC;

    // npc ai number
    [SerializeField] int AINo;

	[SerializeField] float NPC_hp;
	[SerializeField] float NPC_damage;
	[SerializeField] float NPC_speed;
	[SerializeField] int NPC_dieDropAmount;
	[SerializeField] int NPC_dieHPBonus;
	[SerializeField] int NPC_dieDamageBonus;

	// Use this for initialization
	protected void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	protected void Update () {
		base.Update ();
	}

	#region Character Create

	public void SetNPCCharacterInfo (int playerIndex) {
		GamePlayCharacterInfo gamePlayCharacterInfo = new GamePlayCharacterInfo ();
		characterBase = characterBaseNPC;

		gamePlayCharacterInfo.team = PlayerID.npc;
		gamePlayCharacterInfo.grade = 1;
		gamePlayCharacterInfo.nickName = "";
		gamePlayCharacterInfo.aiNo = AINo;
		gamePlayCharacterInfo.playerIndex = playerIndex;
		SetCharacterInfo (gamePlayCharacterInfo);

		moveType = CharacterMoveType.characterController;
		CharacterInfo charInfo = new CharacterInfo ();
		charInfo.characterNo = CharacterNo;
		charInfo.lv = 1;

		CreateCharacter(charInfo, true);

		// These are assigned after CreateCharacter, so the inspector values take the place of
		// whatever stats that call leaves on the base fields.
		hp = NPC_hp;
		damage = NPC_damage;
		speed = NPC_speed;
		dieDropAmount = NPC_dieDropAmount;
		dieHPBonus = NPC_dieHPBonus;
		dieDamageBonus = NPC_dieDamageBonus;

		currentGemItemCount = dieDropAmount;
	}

	#endregion

}
