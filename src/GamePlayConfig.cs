/*
 * Exposes inspector-tuned gameplay values through a scene-wide singleton and derives from them
 * per-character stats by gem count, per-rank rewards and gem bonus multipliers. GetCharacterScale
 * clamps the gem count and maps it linearly onto scale, damage and HP. Rank lookups are 1-based
 * over the serialized reward array, and the multiplier lookups fall back to 1 when no entry
 * exists.
 */
using UnityEngine;

public class GamePlayConfig : MonoBehaviourSingleton<GamePlayConfig> {
    [SerializeField] private int playerGemAmount = 1;
    [SerializeField] private float damageReduce = 0.2f;
    [SerializeField] private float HPRecoveryRatio;
    [SerializeField] private GameRewardInfo[] rankPoint;

    [SerializeField] private float characterScaleByGemMax;
    [SerializeField] private float characterDamageByGemMax;
    [SerializeField] private float characterHPByGemMax;
    [SerializeField] private float characterScaleGemMin;
    [SerializeField] private float characterScaleGemMax;
    [SerializeField] private int[] gemBonusMultiply;
    /// <summary>
    /// Single instance reused by every GetCharacterScale call instead of allocating a new result.
    /// </summary>
    CharacterGemScaleInfo gemScaleInfo = new CharacterGemScaleInfo();

    public float GetHPRecoveryRatio { get { return HPRecoveryRatio; } }
    public int GetPlayerGemAmount { get { return playerGemAmount; } }
    public float GetPlayerDamageReduce { get { return damageReduce; } }

    public float GetCharacterScaleByGem { get { return characterScaleByGemMax; } }
    public float GetCharacterDamageByGemMax { get { return characterDamageByGemMax; } }
    public float GetCharacterHPByGemMax { get { return characterHPByGemMax; } }
    public float GetCharacterScaleGemMin { get { return characterScaleGemMin; } }
    public float GetCharacterScaleGemMax { get { return characterScaleGemMax; } }
    /// <summary>
    /// Highest rank GetRankPoint accepts, since ranks run from 1 to this count.
    /// </summary>
    public int GetRankPointCount { get { return rankPoint.Length; } }

    /// <summary>
    /// Ranks are 1-based: rank 1 returns element 0, and any rank outside 1..length returns null.
    /// </summary>
    public GameRewardInfo GetRankPoint(int rank)
    {
        if(rank >0 && rank <= rankPoint.Length) {
            return rankPoint[rank - 1];
        }
        return null;
    }

    public CharacterGemScaleInfo GetCharacterScale(float gemAmount)
    {
        // Clamping keeps the interpolation fraction below between 0 and 1.
        if (gemAmount > characterScaleGemMax) gemAmount = characterScaleGemMax;
        if (gemAmount < characterScaleGemMin) gemAmount = characterScaleGemMin;
        // Linear interpolation from 1 at characterScaleGemMin to characterScaleByGemMax at
        // characterScaleGemMax. Example: min 0, max 100, scaleMax 2, 50 gems gives 1.5.
        gemScaleInfo.scale = 1 + (characterScaleByGemMax-1) * ((gemAmount - characterScaleGemMin) / (characterScaleGemMax - characterScaleGemMin));
        // Damage and HP bonuses rise linearly from 0 at the minimum; example min 0, max 100,
        // damage max 10, 50 gems gives 5.
        gemScaleInfo.damage = characterDamageByGemMax * ((gemAmount - characterScaleGemMin) / (characterScaleGemMax - characterScaleGemMin));
        gemScaleInfo.hp = characterHPByGemMax * ((gemAmount - characterScaleGemMin) / (characterScaleGemMax - characterScaleGemMin));
        // Callers get the shared cached object, so a stored result changes on the next call.
        return gemScaleInfo;
    }

    public class CharacterGemScaleInfo
    {
        public float scale;
        public float damage;
        public float hp;
    }

    public int GetGemMultiply(int gamePlayCount)
    {
        if (gemBonusMultiply.Length > 0) {
            // Cycles through the multipliers; with 3 entries, play count 4 uses index 1.
            int i = gamePlayCount % gemBonusMultiply.Length;
            return gemBonusMultiply[i];
        }
        else { return 1; }
    }

    /// <summary>
    /// Direct index lookup with no wrapping; an out-of-range index means no bonus, so 1.
    /// </summary>
    public int GetGemMultiplyBonus(int idx)
    {
        if(idx >= 0 && idx < gemBonusMultiply.Length) {
            return gemBonusMultiply[idx];
        }
        else { return 1; }
    }


    [System.Serializable]
    public class GameRewardInfo {
        public int rewardGold;
        public int rewardExp;
        public int rewardRankPoint;
    }
}
