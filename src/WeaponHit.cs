using UnityEngine;

/// <summary>
/// Same team rule as Weapon, for a melee hit collider.
/// </summary>
public class WeaponHit : MonoBehaviour {
    private PlayCharacter character;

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
        // 아군에게 날리지 않는다
        if (collision.GetComponent<PlayCharacter>() != null) {
            if (collision.GetComponent<PlayCharacter>().GetTeamSide != character.GetTeamSide) {
                character.AttackEnemy(collision.GetComponent<PlayCharacter>());
            }
        }
    }
}
