using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AI 행동 - 이동
/// </summary>
public class AIActionNPCMove : AIActionBase
{
    /// <summary>
    /// 이동 활성화 여부
    /// </summary>
    bool moveEnable = false;

    /// <summary>
    /// 이동 방향
    /// </summary>
    Vector3 moveDir;

    /// <summary>
    /// 생성자
    /// </summary>
    public AIActionNPCMove() 
	{
	}

	/// <summary>
	/// 생성자
	/// </summary>
	public AIActionNPCMove(PlayCharacter character):base(character)
	{
	}

	// Use this for initialization
	void Start() 
	{
	}
	
	// Update is called once per frame
	public override void Update() 
	{
        // 이동 활성화 상태일 경우 이동 업데이트 함
        if (moveEnable)            
        {
            // With no target this action is a wander; with a target it chases and throws once in
            // range.
            if (moveTarget == null)
            {
                // 벽에 부딪혔는지 체크
                CheckWall();
                
            }
            else
            {
                UpdateAttack();
            }            
        }
    }

    /// <summary>
	/// 행동 실행
	/// </summary>
	public override bool Run()
    {
        moveEnable = true;

        // 이동 대상이 있을 경우
        if (moveTarget != null)
        {
            // 이동 대상의 좌표로 이동 시도
            character.OnMoveTarget(moveTarget.transform.position);
        }
        // 이동 대상이 없을 경우
        else
        {
            // Random.Range with ints excludes the maximum, so each axis gets -6 to 5 and the
            // offset can be zero, leaving the character in place.
            moveDir.Set(Random.Range(-6, 6), 0f, Random.Range(-6, 6));
            character.OnMoveTarget(character.transform.position + moveDir);
        }

        return true;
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
    /// 벽에 부딪혔는지 체크
    /// </summary>
    public void CheckWall()
    {
    }


    /// <summary>
    /// 공격 업데이트
    /// </summary>
    void UpdateAttack()
    {
        // Idle is rechecked each frame so an attack is not issued while one is already in
        // progress.
        if(moveTarget != null)
        {
            if (character.GetCurrentState == PlayCharacter.CharacterState.none)
            {
                Vector3 distVec = moveTarget.transform.position - character.transform.position;
                distVec.y = 0f;

                if (distVec.magnitude < character.GetThrowDistance())
                {
                    character.OnAttack(distVec);
                }
            }
        }
    }
}
