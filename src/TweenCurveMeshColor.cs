using UnityEngine;

public class TweenCurveMeshColor : TweenCurve
{
    /// <summary>
    /// Tween's target.
    /// </summary>

    [SerializeField] protected MeshRenderer target = null;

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
            target = gameObject.GetComponent<MeshRenderer>();
        }
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor)
    {
        // Reading .material makes a per-renderer material instance, so this tints only this
        // renderer.
        target.material.color = From * (1-factor) + To * factor; 
    }

    protected override bool OnPlay()
    {
        if (target == null) return false;
        origin = target.material.color;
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
        // Before any Play, origin is the default color (all zeros).
        target.material.color = origin;
    }
}
