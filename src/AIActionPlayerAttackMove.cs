using UnityEngine;

/// <summary>
/// AI 행동 - 공격중 이동
/// </summary>
public class AIActionPlayerAttackMove : AIActionBase
{
    /// <summary>
    /// 이동 활성화 여부
    /// </summary>
    bool moveEnable = false;

    /// <summary>
    /// 생성자
    /// </summary>
    public AIActionPlayerAttackMove() 
	{
	}

	/// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerAttackMove(PlayCharacter character):base(character)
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
            // Move is empty, so the flag currently has no visible effect.
            Move();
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
            // 이동 대상과 현재 위치의 거리 체크
            Vector3 distVec = moveTarget.transform.position - character.transform.position;

            // 이동 대상 쪽으로 이동 시도
            character.OnMoveTarget(character.transform.position + distVec);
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
