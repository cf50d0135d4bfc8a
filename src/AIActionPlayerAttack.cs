using UnityEngine;

public class AIActionPlayerAttack : AIActionBase
{
    Coroutine attackCo;
    bool attackStart = false;
    float attackMoveTime = 0f;

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerAttack()
	{
	}

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerAttack(PlayCharacter character):base(character)
	{
	}

    // Use this for initialization
    void Start ()
    {		
	}
	
	// Update is called once per frame
	public override void Update ()
    {
        // Runs every frame; UpdateAttack itself exits unless the character is Idle and has a
        // target.
        UpdateAttack();
    }

    /// <summary>
	/// 행동 실행
	/// </summary>
	public override bool Run()
    {
        // Run only resets the attack flags; the actual approach and attack happen in Update.
        if (character.GetCurrentState == PlayCharacter.CharacterState.none)
        {
            attackStart = false;
            attackMoveTime = 0f;

            return true;
        }

        return false;
    }

    /// <summary>
	/// 행동 정지
	/// </summary>
	public override void Stop()
    {
        attackStart = false;
    }

    /// <summary>
	/// 행동 업데이트
    /// (코루틴화 했더니 문제가 너무 많아서 그냥 업데이트에 넣음)
	/// </summary>
    void UpdateAttack()
    {
        // 공격 가능한 상태가 아니면 종료
        if (character.GetCurrentState != PlayCharacter.CharacterState.none)
        {
            return;
        }

        // 공격 대상이 없을 시 종료
        if (attackTarget == null)
        {
            return;
        }

        // 공격 대상과의 거리 체크
        Vector3 distVec = attackTarget.transform.position - character.transform.position;

        // 처음 공격대상을 잡았을 때
        if (attackStart == false)
        {
            // 공격 대상까지 이동
            if (distVec.magnitude < 5f)
            {
                // 20%확률은 서있을지 이동합지 선택
                int standRoll = Random.Range(0, 10);
                // Random.Range(0, 10) gives 0 to 9, so values 0 and 1 mean standing about 20% of
                // the time.
                if (standRoll < 2)
                {
                    // 서있기
                    character.OnStand();
                }
                else
                {
                    // -90~-45 or 45~90 or -145~-180 or 145~180 중에 선택
                    int angle1 = Random.Range(-90, -45);
                    // Random.Range with reversed bounds is not the same as 45 to 90; the order of
                    // the arguments matters here.
                    int angle2 = Random.Range(90, 45);
                    int angle3 = Random.Range(-145, -180);
                    int angle4 = Random.Range(145, 180);
                    int angleChoice = Random.Range(0, 4);

                    int moveAngle = 0;
                    if(angleChoice == 0) moveAngle = angle1;
                    if (angleChoice == 1) moveAngle = angle2;
                    if (angleChoice == 2) moveAngle = angle3;
                    if (angleChoice == 3) moveAngle = angle4;

                    // 계산한 방향에서 5만큼 이동하도록 함
                    Vector3 moveOffset = CommonFunc.GetVectorFromDegree(CommonFunc.GetDegree(distVec) + moveAngle);
                    moveOffset = moveOffset.normalized * 5f;
                    character.OnMoveTarget(character.transform.position + moveOffset);
                }

                // 공격은 플레이어 가슴 근처를 향해서 함
                Vector3 attackDistVec = attackTarget.GetComponent<PlayCharacter>().GetMoveDestination(0.5f) - character.transform.position;
                character.OnAttack(attackDistVec);
                // Once set, this branch is skipped until Run or Stop clears the flag, so each run
                // makes only one decision.
                attackStart = true;
            }
            else
            {
                character.OnMoveTarget(character.transform.position + distVec);
            }
        }
    }
}
