/*
 * Drives a player-side AI character toward a move target or a random nearby point, and keeps
 * attacking its attack target. Run picks the destination once per call. Update calls UpdateAttack
 * every frame, which acts only while the character's state is none and an attack target is set.
 * While the move target is the attack target itself, UpdateAttack also may make the character
 * stand, or step five units off the line to the target, every 0.3 seconds.
 */
using UnityEngine;

public class AIActionPlayerMove : AIActionBase
{
    Coroutine attackCo;
    bool attackStart = false;
    /// <summary>
    /// Seconds accumulated toward the 0.3 s repositioning check; Run resets it to zero.
    /// </summary>
    float attackMoveTime = 0f;

    /// <summary>
    /// 이동 방향
    /// </summary>
    Vector3 moveDir;

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerMove()
	{
	}

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerMove(PlayCharacter character) : base(character)
	{
	}

    // Use this for initialization
    void Start()
    {        
    }

    // Update is called once per frame
    public override void Update()
    {
        UpdateAttack();
    }

    /// <summary>
	/// 행동 실행
	/// </summary>
	public override bool Run()
    {
        if (character.GetCurrentState == PlayCharacter.CharacterState.none)
        {
            attackStart = false;
            attackMoveTime = 0f;

            // 이동 대상이 없을 경우
            if (moveTarget == null)
            {
                // Integer Random.Range excludes its max, so each axis offset is a whole number
                // from -6 to 5; a (0,0,0) roll targets the character's own position.
                moveDir.Set(Random.Range(-6, 6), 0f, Random.Range(-6, 6));
                character.OnMoveTarget(character.transform.position + moveDir);
            }
            else
            {
                // This is the arrival radius for non-character targets. Against a character, the
                // AI stops at 80% of its throw distance; for example, a throw distance of 10 gives
                // 8.
                float dist = 0.2f;
                if(moveTarget.GetComponent<PlayCharacter>() != null)
                {
                    dist = character.GetThrowDistance() * 0.8f;
                }

                // The character moves only while farther than that radius and otherwise stands, so
                // a Run inside the radius halts it.
                if ((moveTarget.transform.position - character.transform.position).magnitude > dist)
                {
                    character.OnMoveTarget(moveTarget.transform.position);
                }
                else
                {
                    character.OnStand();
                }                
            }            

            return true;
        }

        // Also returns true when the state is not none, even though nothing was done.
        return true;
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
	/// </summary>
    void Move()
    {

    }

    public void CheckWall()
    {

    }

    /// <summary>
    /// 공격 실행
    /// </summary>
    void UpdateAttack()
    {
        if (character.GetCurrentState != PlayCharacter.CharacterState.none)
        {
            return;
        }

        if (attackTarget == null)
        {
            return;
        }

        // The repositioning timer runs only while the move target is the attack target's own
        // object; otherwise the AI just attacks on the way to its destination.
        if (moveTarget == attackTarget.gameObject)
        {
            // The timer uses frame delta. At 60 fps it passes 0.3 after about 19 frames, then
            // resets to zero and discards the overshoot.
            attackMoveTime += Time.deltaTime;
            if (attackMoveTime > 0.3f)
            {
                attackMoveTime = 0f;

                Vector3 distVec = attackTarget.transform.position - character.transform.position;

                // Rolls 0 and 1 out of 0 to 9 make the character stand, a 20% chance; the other
                // rolls pick one of four angle offsets with equal chance.
                int standRoll = Random.Range(0, 10);
                if (standRoll < 2)
                {
                    character.OnStand();
                }
                else
                {
                    // -90~-45 or 45~90 or -145~-180 or 145~180 중에 선택
                    int angle1 = Random.Range(-90, -45);
                    int angle2 = Random.Range(90, 45);
                    int angle3 = Random.Range(-145, -180);
                    int angle4 = Random.Range(145, 180);
                    int angleChoice = Random.Range(0, 4);

                    int moveAngle = 0;
                    if (angleChoice == 0) moveAngle = angle1;
                    if (angleChoice == 1) moveAngle = angle2;
                    if (angleChoice == 2) moveAngle = angle3;
                    if (angleChoice == 3) moveAngle = angle4;

                    // 계산한 방향에서 5만큼 이동하도록 함
                    moveDir = CommonFunc.GetVectorFromDegree(CommonFunc.GetDegree(distVec) + moveAngle);
                    // The offset direction is scaled to five units, so the step length does not
                    // depend on the length of the vector GetVectorFromDegree returns.
                    moveDir = moveDir.normalized * 5f;
                    character.OnMoveTarget(character.transform.position + moveDir);
                }
            }
        }

        // Reached whenever the early returns pass, so an attack is issued every frame while the
        // state is none and an attack target exists.
        Vector3 attackDir = attackTarget.GetComponent<PlayCharacter>().GetMoveDestination(0.5f) - character.transform.position;
        character.OnAttack(attackDir);
        attackStart = true;
    }
}
