using UnityEngine;

// 무기전용. 무기의 충돌체에 달아서 쓴다
public class WeaponCollider : MonoBehaviour {
    [SerializeField]
    private WeaponThrow baseObject = null;

    public WeaponThrow GetBaseObject() {
        return baseObject;
    }
}
