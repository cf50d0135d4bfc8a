/*
 * Exposes two inspector-set integers read-only: card refresh time (default 30) and card slot
 * amount (default 1).
 */
using UnityEngine;

public class GameConfig : MonoBehaviourSingleton<GameConfig>
{
    [SerializeField]
    int CardRefreshTime = 30;
    [SerializeField]
    int CardSlotAmount = 1;
    public int GetCardRefreshTime
    {
        get { return CardRefreshTime; }
    }
    public int GetCardSlotAmount
    {
        get { return CardSlotAmount; }
    }
}
