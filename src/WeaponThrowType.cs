/// <summary>
/// Flight of a thrown weapon.
/// </summary>
public enum WeaponThrowType
{
    none,
    throw_rigidbody,
    lay_bottom,
    throw_forward_return,
}
