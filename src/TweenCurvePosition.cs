using UnityEngine;

public class TweenCurvePosition : TweenCurve
{
    /// <summary>
    /// Tween's target.
    /// </summary>

    [SerializeField] protected Transform target = null;

    /// <summary>
    /// Local position, or world position?
    /// </summary>

    [SerializeField] protected bool isLocal = false;

    /// <summary>
    /// Value to tween from.
    /// </summary>

    public Vector3 From;

    /// <summary>
    /// Value to tween to.
    /// </summary>

    public Vector3 To;

    /// <summary>
    /// Original value, restored on rollback.
    /// </summary>

    private Vector3 origin;

    void Awake()
    {
        if (target == null)
        {
            target = gameObject.transform;
        }
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor)
    {
        // From and To are in the same space as isLocal. Switching isLocal changes what the values
        // mean.
        if (isLocal)
            target.localPosition = Vector3.Lerp(From, To, factor);
        else
            target.position = Vector3.Lerp(From, To, factor);
    }

    protected override bool OnPlay()
    {
        if (target == null) return false;
        if (isLocal)
            origin = target.localPosition;
        else
            origin = target.position;

        return true;
    }

    protected override void OnStop()
    {
    }

    public void SetTarget(Transform pos)
    {
        target = pos; 
    }

    /// <summary>
    /// Rollback to original values.
    /// </summary>

    public override void Rollback()
    {
        if (isLocal)
            target.localPosition = origin;
        else
            target.position = origin;
    }
}
