/*
 * Component holding a WeaponEffectType so an effect object carries its kind.
 */
using UnityEngine;

public class WeaponEffect : MonoBehaviour {
    public WeaponEffectType effectType;
}
