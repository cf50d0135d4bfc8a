using UnityEngine;
using UnityEngine.UI;

public class TweenCurveUITextAlpha : TweenCurve
{
    /// <summary>
    /// Tween's target.
    /// </summary>

    [SerializeField] protected Text target = null;

    /// <summary>
    /// Value to tween from.
    /// </summary>

    public float From;

    /// <summary>
    /// Value to tween to.
    /// </summary>

    public float To = 1f;

    /// <summary>
    /// Original value, restored on rollback.
    /// </summary>

    private Color origin;

    void Awake()
    {
        if (target == null)
        {
            target = gameObject.GetComponent<Text>();
        }
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor)
    {
        // Only alpha is tweened. RGB stays as it was when Play was called, because it comes from
        // origin.
        Color color = origin;
        color.a = From * (1-factor) + To * factor; 
        target.color = color;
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
