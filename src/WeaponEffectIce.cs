/*
 * Ice variant of WeaponEffect adding serialized time and slow values.
 */
using UnityEngine;

public class WeaponEffectIce : WeaponEffect {
    [SerializeField]
    public float time;

    [SerializeField]
    public float slow;
}
