/*
 * Trigger on a thrown weapon: after SetInfo, touching a character whose player index differs from
 * the stored thrower index reports that character to the WeaponThrow's OnHit.
 */
using UnityEngine;

public class WeaponDamage : MonoBehaviour {
    private WeaponThrow weapon;
    private int playerIndex;
    public void SetInfo(WeaponThrow throwMain, int playerIndex) {
        weapon = throwMain;
        this.playerIndex = playerIndex;
    }

    public void OnTriggerEnter(Collider collision) {
        if (collision.GetComponent<PlayCharacterAttribute>() != null) {
            if (collision.GetComponent<PlayCharacterAttribute>().GetCharacterMain.GetPlayerIndex != playerIndex) {
                weapon.OnHit(collision.GetComponent<PlayCharacterAttribute>().GetCharacterMain);
            }
        }
    }
}
