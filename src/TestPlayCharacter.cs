/*
 * PlayCharacter set up from inspector values rather than game data. SetPlayerCharacterInfo builds
 * info holding one character entry, the red team, grade 1, a fixed nickname and the given player
 * index. It then creates the character from it and applies the TEST_ stats.
 */
using UnityEngine;

public class TestPlayCharacter : PlayCharacter {
    [SerializeField]
    private int CharacterNo;
    [SerializeField]
    private int CharacterLv;

    [SerializeField]
    private float TEST_hp;
    [SerializeField]
    private float TEST_damage;
    [SerializeField]
    private float TEST_speed;

    [SerializeField]
    private int TEST_dieDropAmount;
    [SerializeField]
    private int TEST_dieHPBonus;
    [SerializeField]
    private int TEST_dieDamageBonus;

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetPlayerCharacterInfo(int playerIndex) {
        var characterInfo = new GamePlayCharacterInfo();
        characterBase = transform;

        // 캐릭터 외형 설정
        characterInfo.characterList = new System.Collections.Generic.List<CharacterInfo>();
        CharacterInfo charInfo = new CharacterInfo();
        charInfo.characterNo = CharacterNo; // 성별, 임시로 할당
        charInfo.lv = CharacterLv;
        characterInfo.characterList.Add(charInfo);

        // 그외 정보
        characterInfo.team = PlayerID.red;
        characterInfo.grade = 1;
        characterInfo.nickName = "Player";
        characterInfo.playerIndex = playerIndex;

        // 클래스에 셋팅하고, 생성
        this.characterInfo = characterInfo;
        CreateCharacter(charInfo, true);

        // Assigned after CreateCharacter, so these inspector values replace anything that call set
        // on the same fields.
        hp = TEST_hp;
        damage = TEST_damage;
        speed = TEST_speed;

        dieDropAmount = TEST_dieDropAmount;
        dieHPBonus = TEST_dieHPBonus;
        dieDamageBonus = TEST_dieDamageBonus;
    }
}
