/*
 * Trigger on a character's attack volume. Once SetPlayCharacter names the owner, any entered
 * collider carrying a PlayCharacterAttribute makes the owner call AttackEnemy on that attribute's
 * character. The owner itself is skipped, and nothing happens unless the owner's team side is npc.
 */
using UnityEngine;

public class PlayCharacterAttackCollider : MonoBehaviour {
    private PlayCharacter character = null;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetPlayCharacter(PlayCharacter character) {
        this.character = character;
    }

    public void OnTriggerEnter(Collider collision) {
        if(collision.GetComponent<PlayCharacter>() == character) {
            return;
        }

        if(character.GetTeamSide != PlayerID.npc) {
            return;
        }

        if (collision.GetComponent<PlayCharacterAttribute>() != null) {
            character.AttackEnemy(collision.GetComponent<PlayCharacterAttribute>().GetCharacterMain);
        }
    }
}
