/*
 * Makes an NPC flee from its move target. Run works only while the character's state is none. It
 * sets a flee direction, bends it along any wall in front, and steers the character toward a
 * hidden child object placed three units ahead along that direction. The direction is computed
 * once per activation and is only re-checked against walls on later Run calls, until Stop clears
 * moveEnable.
 */
using UnityEngine;

/// <summary>
/// AI 행동 - 도망가기
/// </summary>
public class AIActionNPCRunaway : AIActionBase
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
    /// Invisible marker object, created on first use and parented to the character, then reused by
    /// later Run calls.
    /// </summary>
    GameObject moveTargetEmpty;

    /// <summary>
    /// 생성자
    /// </summary>
    public AIActionNPCRunaway() 
	{
	}

	/// <summary>
	/// 생성자
	/// </summary>
	public AIActionNPCRunaway(PlayCharacter character):base(character)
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
        if (character.GetCurrentState == PlayCharacter.CharacterState.none && moveTarget != null)
        {
            // moveEnable false means this is the first Run since construction or Stop, so the flee
            // direction is taken fresh from the target's position; later calls keep the previous
            // moveDir.
            if (moveEnable == false)
            {
                moveEnable = true;
                // Target minus character reversed points away from the target; for example, a
                // target at (0,0,0) and a character at (2,0,0) give (1,0,0) after normalizing.
                moveDir = character.transform.position - moveTarget.transform.position;
                moveDir.Normalize();
                moveDir = CheckWall(moveDir);
            }
            else
            {
                moveDir = CheckWall(moveDir);
            }

            // 타깃 앞에 이동할 타겟용 빈오브젝트 생성
            if(moveTargetEmpty == null)
            {
                moveTargetEmpty = new GameObject();
                moveTargetEmpty.transform.parent = character.transform;
            }
            // A unit-length moveDir puts the marker exactly 3 units from the character in world
            // space.
            moveTargetEmpty.transform.position = character.transform.position + moveDir * 3f;
            character.OnMoveTarget(moveTargetEmpty.transform.position);

            return true;
        }

        // Returns false when the character is busy or has nothing to flee from, leaving movement
        // untouched.
        return false;
    }

    /// <summary>
	/// 행동 정지
	/// </summary>
	public override void Stop()
    {
        // Clearing the flag makes the next Run recompute the direction from the target instead of
        // reusing the old one.
        moveEnable = false;
    }

    /// <summary>
    /// 이동 업데이트
    /// </summary>
    void Move()
    {
    }

    /// <summary>
    /// When a wall is hit, the incoming direction is discarded: both the raycast and the result use
    /// the character's current facing, turned toward whichever of the two along-wall headings is
    /// closer to it.
    /// </summary>
    Vector3 CheckWall(Vector3 moveDir)
    {
        // 현재 캐릭터 방향
        float characterDir = CommonFunc.GetDegreeAbs(character.transform.rotation.eulerAngles.y);
        Vector3 characterDirVec = CommonFunc.GetVectorFromDegree(characterDir);

        float hitAngle = 0f;
        if (RaycastWall(characterDirVec, out hitAngle) == true)
        {
            // The hit normal plus and minus 90 degrees are the two directions running along the
            // wall surface.
            float hitPlus90 = CommonFunc.GetDegreeAbs(hitAngle + 90f);
            float hitMinus90 = CommonFunc.GetDegreeAbs(hitAngle - 90f);

            // Each heading is re-expressed relative to the current facing, so the smaller absolute
            // value is the smaller turn.
            hitPlus90 = CommonFunc.GetDegreeAbs(hitPlus90 - characterDir);
            hitMinus90 = CommonFunc.GetDegreeAbs(hitMinus90 - characterDir);

            if (Mathf.Abs(hitPlus90) < Mathf.Abs(hitMinus90))
            {
                // A random 0 to 20 degrees is added on top of the chosen turn (subtracted in the
                // other branch), so repeated hits on the same wall vary the heading.
                moveDir = Quaternion.Euler(0f, hitPlus90 + Random.Range(0f, 20f), 0f) * CommonFunc.GetVectorFromDegree(characterDir);
            }
            else
            {
                moveDir = Quaternion.Euler(0f, hitMinus90 - Random.Range(0f, 20f), 0f) * CommonFunc.GetVectorFromDegree(characterDir);
            }

            return moveDir;
        }

        return moveDir;
    }

    bool RaycastWall(Vector3 dir, out float normalDegree)
    {
        normalDegree = 0f;

        // 벽 레이어 가져옴
        int layerMask = LayerMask.NameToLayer("Wall");

        RaycastHit hit;
        // NameToLayer returns a layer index, so it is shifted into a one-bit mask; the ray reaches
        // 3 units from the character's position.
        if (Physics.Raycast(character.transform.position, dir, out hit, 3f, 1 << layerMask))
        {
            normalDegree = CommonFunc.GetDegree(hit.normal);
            return true;
        }

        return false;
    }

}
