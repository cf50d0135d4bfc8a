using UnityEngine;

public class AIActionNPCAttack : AIActionBase
{
    Coroutine attackCo;
    bool attackStart = false;
    float attackMoveTime = 0f;

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionNPCAttack()
	{
	}

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionNPCAttack(PlayCharacter character):base(character)
	{
	}

    // Use this for initialization
    void Start ()
    {		
	}
	
	// Update is called once per frame
	public override void Update ()
    {
    }

    /// <summary>
	/// 행동 실행
	/// </summary>
	public override bool Run()
    {
        // Does nothing unless the character is Idle and a move target is set; returning false
        // tells the caller no action started.
        if (character.GetCurrentState == PlayCharacter.CharacterState.none && moveTarget != null)
        {
            Vector3 distVec = moveTarget.transform.position - character.transform.position;
            distVec.y = 0f;

            // Distance is measured on the ground plane only, since y was zeroed above.
            if (distVec.magnitude < character.GetThrowDistance())
            {
                character.OnStand();
            }
            else
            {
                character.OnMoveTarget(moveTarget.transform.position);
            }

            // The attack is issued whether the character stood or started moving toward the
            // target.
            character.OnAttack(distVec);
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
}
