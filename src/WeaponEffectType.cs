/// <summary>
/// Extra effect a weapon applies on hit.
/// </summary>
public enum WeaponEffectType
{
    ice,
}
