using UnityEngine;

/// <summary>
/// Base AI action for one character; subclasses override Run, Update and Stop.
/// </summary>
public class AIActionBase
{
	protected PlayCharacter character;

	// 이동해야 될 타깃
	protected GameObject moveTarget;
	// 공격해야 될 타겟
	protected PlayCharacter attackTarget;

	/// <summary>
	/// Initializes a new instance of the <see cref="AIActionBase"/> class.
	/// </summary>
	public AIActionBase()
	{
	}

	public AIActionBase(PlayCharacter character)
	{
		this.character = character;
	}

	public void SetCharacter(PlayCharacter character)
	{
		this.character = character;
	}

	/// <summary>
	/// The attack target may be null, which clears any earlier attack target.
	/// </summary>
	public void SetTarget(GameObject moveTarget, PlayCharacter attackTarget)
	{
		this.moveTarget = moveTarget;
		if (attackTarget != null)
		{
			this.attackTarget = attackTarget;
		}
		else
		{
			this.attackTarget = null;
		}
	}


	/// <summary>
	/// Plain class, not a MonoBehaviour, so Unity never calls this Start.
	/// </summary>
	void Start()
	{
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Default action does nothing and reports false.
	/// </summary>
	public virtual bool Run()
	{
		return false;
	}

	public virtual void Stop()
	{
	}
}
