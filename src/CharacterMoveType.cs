/// <summary>
/// How a character is moved: by its CharacterController or by its Rigidbody.
/// </summary>
public enum CharacterMoveType
{
    characterController,
    rigitboay,
}
