/*
 * Per-character component that holds tuning values (push force, stop velocity, motion and
 * trap-collision flags) and weapon setup, and links the character's body to its PlayCharacter.
 * SetPlayCharacter stores the owner and passes it on to the attack collider. The OnAnim methods
 * then forward each callback to that owner, doing nothing while no owner is set. Other code, such
 * as WeaponDamage and the attack collider, reaches the owner through GetCharacterMain.
 */
using UnityEngine;

public class PlayCharacterAttribute : MonoBehaviour {
    
    [SerializeField]
    private PlayCharacterAttackCollider attackCollider;

    [SerializeField]
    private float force = 1000f;

    [SerializeField]
    private float stopVelocity = 4f;

    [SerializeField]
    private bool UseAttackedMotion = true;

    [SerializeField]
    private bool UseDamageMotion = true;

    // 장애물충돌 설정
    [SerializeField]
    private bool TrapCollision = true;

    // 무기세팅
    public GameObject Weapon;
    public GameObject[] WeaponEffectTemp;
    public GameObject WeaponProjectile;
    public float[] WeaponProjectileThrowDegree;
    public GameObject WeaponBoundaryGuide;
    public Color32 WeaponBoundaryEnableColor;
    public Color32 WeaponBoundaryDisableColor;

    public float WeaponThrowDistance;
    public float WeaponThrowHeight;
    public float WeaponThrowTerm = 2f;

    private PlayCharacter characterMain = null;
    public PlayCharacter GetCharacterMain {
        get {
            return characterMain;
        }
    }

    public bool GetAttackedMotionUse {
        get {
            return UseAttackedMotion;
        }
    }

    public bool IsTrapCollision {
        get {
            return TrapCollision;
        }
    }
    public bool IsUseDamageMotion {
        get {
            return UseDamageMotion;
        }
    }

    public float GetForce {
        get {
            return force;
        }
    }

    public float GetStopVelocity {
        get {
            return stopVelocity;
        }
    }

    /// <summary>
    /// The attack collider is optional; when it is not assigned, only this component learns the
    /// owner.
    /// </summary>
    public void SetPlayCharacter(PlayCharacter character) {
        characterMain = character;

        if (attackCollider != null) {
            attackCollider.SetPlayCharacter(character);
        }
    }

    public void OnTriggerEnter(Collider collision) {

    }

    /// <summary>
    /// Each forwarding method below checks for a null owner, so a callback that arrives before
    /// SetPlayCharacter is silently dropped.
    /// </summary>
    public void OnAnimEnd() {
        if (characterMain != null) {
            characterMain.OnAnimEnd();
        }
    }

    public void OnAnimAttackComboCheckStart() {
        if (characterMain != null) {
            characterMain.OnAnimAttackComboCheckStart();
        }
    }

    public void OnAnimAttackComboCheckEnd() {
        if (characterMain != null) {
            characterMain.OnAnimAttackComboCheckEnd();
        }
    }

    public void OnAnimAttackComboEnd() {
        if (characterMain != null) {
            characterMain.OnAnimAttackComboEnd();
        }
    }

    public void OnAnimThrow() {
        if (characterMain != null) {
            characterMain.OnAnimThrow();
        }
    }
}
