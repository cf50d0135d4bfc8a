using UnityEngine;

/// <summary>
/// Weapon hit trigger that damages any character on a different team from its owner.
/// </summary>
public class Weapon : MonoBehaviour {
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

    /// <summary>
    /// The owner must be set before any overlap, because the team check reads it.
    /// </summary>
    public void OnTriggerEnter(Collider collision) {
        // 아군에게 날리지 않는다
        if (collision.GetComponent<PlayCharacter>() != null) {
            if (collision.GetComponent<PlayCharacter>().GetTeamSide != character.GetTeamSide) {
                character.AttackEnemy(collision.GetComponent<PlayCharacter>());
            }
        }
    }
}
