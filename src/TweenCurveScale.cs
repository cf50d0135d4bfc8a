using UnityEngine;

public class TweenCurveScale : TweenCurve
{
    /// <summary>
    /// Tween's target.
    /// </summary>

    [SerializeField] protected Transform target = null;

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
        // Scale follows the curve directly. A curve that overshoots past 1 will overshoot To.
        target.localScale = Vector3.Lerp(From, To, factor);
    }

    protected override bool OnPlay()
    {
        if (target == null) return false;
        origin = target.localScale;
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
        target.localScale = origin;
    }
}
