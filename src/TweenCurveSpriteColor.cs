using UnityEngine;

public class TweenCurveSpriteColor : TweenCurve
{
    /// <summary>
    /// Tween's target.
    /// </summary>

    [SerializeField] protected SpriteRenderer target = null;

    /// <summary>
    /// Value to tween from.
    /// </summary>

    public Color From = Color.white;

    /// <summary>
    /// Value to tween to.
    /// </summary>

    public Color To = Color.white;

    /// <summary>
    /// Original value, restored on rollback.
    /// </summary>

    private Color origin;

    void Awake()
    {
        if (target == null)
        {
            target = gameObject.GetComponent<SpriteRenderer>();
        }
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor)
    {
        // An unclamped blend. If the curve goes past 0–1, the color channels go past From and To
        // as well.
        target.color = From * (1-factor) + To * factor; 
    }

    protected override bool OnPlay()
    {
        if (target == null) return false;
        origin = target.color;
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
        if (target == null) return;
        target.color = origin;
    }
}
