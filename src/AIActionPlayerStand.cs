using UnityEngine;

public class AIActionPlayerStand : AIActionBase
{
    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerStand()
	{
	}

    /// <summary>
	/// 생성자
	/// </summary>
	public AIActionPlayerStand(PlayCharacter character):base(character)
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
