using UnityEngine;

/// <summary>
/// AI 행동 - 공격중 이동
/// </summary>
public class AIActionNPCAttackMove : AIActionBase
{
    /// <summary>
    /// 이동 활성화 여부
    /// </summary>
    bool moveEnable = false;

    /// <summary>
    /// 생성자
    /// </summary>
    public AIActionNPCAttackMove() 
	{
	}

	/// <summary>
	/// 생성자
	/// </summary>
	public AIActionNPCAttackMove(PlayCharacter character):base(character)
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
        if (moveEnable == true)
        {
            // Move is empty, so this update currently has no effect beyond the flag check.
            Move();
        }
    }

    /// <summary>
	/// 행동 실행
	/// </summary>
	public override bool Run()
    {
        // Run always returns true, even when there is no move target and nothing was ordered.
        moveEnable = true;

        // 이동 대상이 있을 경우
        if (moveTarget != null)
        {
            // 이동 대상의 좌표로 이동 시도
            character.OnMoveTarget(moveTarget.transform.position);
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
}
