using UnityEngine;

public class TrapController : MonoBehaviour {
    [SerializeField]
    private GameObject TypeVertical;

    [SerializeField]
    private GameObject TypeHorizontal;

    public int Damage = 0;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
