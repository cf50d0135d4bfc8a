using UnityEngine;

public class AIActionNPCStand : AIActionBase
{
    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionNPCStand()
	{
	}

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionNPCStand(PlayCharacter character):base(character)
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
        // Standing needs no target, so this always succeeds.
        character.OnStand();
        return true;
    }

    /// <summary>
	/// 행동 정지
	/// </summary>
	public override void Stop()
    {
    }
}
