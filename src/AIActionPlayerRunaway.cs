using UnityEngine;

/// <summary>
/// AI 행동 - 도망가기
/// </summary>
public class AIActionPlayerRunaway : AIActionBase
{
    /// <summary>
    /// 이동 활성화 여부
    /// </summary>
    bool moveEnable = false;

    /// <summary>
    /// 이동 방향
    /// </summary>
    Vector3 moveDir;

    GameObject moveTargetEmpty;

    /// <summary>
    /// 생성자
    /// </summary>
    public AIActionPlayerRunaway()
	{
	}

	/// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerRunaway(PlayCharacter character):base(character)
	{
	}

	// Use this for initialization
	void Start() 
	{
	}
	
	// Update is called once per frame
	public override void Update() 
	{
    }

    /// <summary>
	/// 행동 실행
	/// </summary>
	public override bool Run()
    {
        // Returns false without acting unless the character is Idle.
        if (character.GetCurrentState == PlayCharacter.CharacterState.none)
        {
            // 이동 대상이 있을 경우
            if (moveTarget != null)
            {
                // 캐릭터로 도망갈 때
                if (moveTarget.GetComponent<PlayCharacter>() != null)
                {
                    // 적 방향 반대방향
                    moveDir = character.transform.position - moveTarget.transform.position;
                    moveDir.Normalize();
                    // Adds up to 45 degrees of jitter either way so fleeing paths vary.
                    moveDir = Quaternion.Euler(0f, Random.Range(-45f, 45f), 0f) * moveDir;
                    moveDir = CheckWall(moveDir);
                }
                // 오브젝트 쪽으로 도망갈 때
                else
                {
                    // 적 방향으로
                    moveDir = moveTarget.transform.position - character.transform.position;
                    // A non-character target is something to run toward, such as cover, so the
                    // direction points at it.
                    moveDir.Normalize();
                    moveDir = CheckWall(moveDir);
                }

                // 다음 이동 방향으로 이동 시도
                character.OnMoveTarget(character.transform.position + moveDir);
            }            

            // 공격 대상이 있을 경우
            if (attackTarget != null)
            {
                // 공격은 계속 시도
                Vector3 attackDir = attackTarget.GetComponent<PlayCharacter>().GetMoveDestination(0.5f) - character.transform.position;
                character.OnAttack(attackDir);
            }

            return true;
        }

        return false;
    }

    /// <summary>
	/// 행동 정지
	/// </summary>
	public override void Stop()
    {
        moveEnable = false;
    }

    /// <summary>
    /// 이동 업데이트
    /// </summary>
    void Move()
    {
    }

    /// <summary>
    /// Steers only when the facing ray hits something on the Wall layer; hits on the Obstacle layer
    /// are ignored here.
    /// </summary>
    Vector3 CheckWall(Vector3 moveDir)
    {
        // 현재 캐릭터 방향
        float characterDir = CommonFunc.GetDegreeAbs(character.transform.rotation.eulerAngles.y);
        Vector3 characterDirVec = CommonFunc.GetVectorFromDegree(characterDir);

        float hitAngle = 0f;

        GameObject hitObj = RaycastObstacle(characterDirVec, out hitAngle);
        if (hitObj != null && hitObj.layer == LayerMask.NameToLayer("Wall"))
        {
            float hitPlus90 = CommonFunc.GetDegreeAbs(hitAngle + 90f);
            float hitMinus90 = CommonFunc.GetDegreeAbs(hitAngle - 90f);

            hitPlus90 = CommonFunc.GetDegreeAbs(hitPlus90 - characterDir);
            hitMinus90 = CommonFunc.GetDegreeAbs(hitMinus90 - characterDir);

            if (Mathf.Abs(hitPlus90) < Mathf.Abs(hitMinus90))
            {
                // Here the jitter of 10 to 45 degrees is turned back toward the wall normal, the
                // reverse of the NPC version.
                moveDir = Quaternion.Euler(0f, hitPlus90 - Random.Range(10f, 45f), 0f) * CommonFunc.GetVectorFromDegree(characterDir);
            }
            else
            {
                moveDir = Quaternion.Euler(0f, hitMinus90 + Random.Range(10f, 45f), 0f) * CommonFunc.GetVectorFromDegree(characterDir);
            }

            return moveDir;
        }

        return moveDir;
    }

    GameObject RaycastObstacle(Vector3 dir, out float normalDegree)
    {
        normalDegree = 0f;

        // 벽, 장애물 레이어 가져옴
        int wallLayer = 1 << LayerMask.NameToLayer("Wall");
        int obstLayer = 1 << LayerMask.NameToLayer("Obstacle");
        // Adding the two masks works only while the layers differ; if both names resolve to the
        // same layer, the sum is a different bit.
        int layerMask = wallLayer + obstLayer;

        RaycastHit hit;
        // The probe reaches 5 units, further than the 3 units used by the NPC version.
        if (Physics.Raycast(character.transform.position, dir, out hit, 5f, layerMask))
        {
            normalDegree = CommonFunc.GetDegree(hit.normal);
            return hit.collider.gameObject;
        }

        return null;
    }
}
