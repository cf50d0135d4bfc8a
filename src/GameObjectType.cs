/// <summary>
/// Kind of reward or card-shop item (table ItemType columns).
/// </summary>
public enum GameObjectType
{
    character = 0,
    gold = 1,
}
