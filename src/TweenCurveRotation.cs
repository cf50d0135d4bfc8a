using UnityEngine;

public class TweenCurveRotation : TweenCurve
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

    private Quaternion origin;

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
        // Lerps between the two Euler rotations as quaternions, so it takes the shortest path.
        // From 0 to 270 degrees turns -90 degrees, not +270.
        target.localRotation = Quaternion.Lerp(Quaternion.Euler(From), Quaternion.Euler(To), factor);
    }

    protected override bool OnPlay()
    {
        if (target == null) return false;
        origin = target.localRotation;
        return true;
    }

    protected override void OnStop()
    {
    }

    /// <summary>
    /// Rollback to original values.
    /// </summary>

    public override void Rollback()
    {
        target.localRotation = origin;
    }
}
