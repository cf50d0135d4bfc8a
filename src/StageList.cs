/*
 * Holds the stage prefabs and keeps the instantiated stage as its child. Start clears any
 * children. LoadStage destroys them, instantiates a randomly chosen prefab in their place and
 * remembers its StageInfo for GetCurrentStage.
 */
using UnityEngine;

public class StageList : MonoBehaviourSingleton<StageList> {
    [SerializeField]
    private GameObject[] stageList = null; // 스테이지 리스트

    private StageInfo selectStage = null;

    // Use this for initialization
    void Start () {
        ClearStage();
    }
	
	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// Stage numbers are 1-based: with three prefabs, 1 to 3 pass while 0 and 4 fail.
    /// </summary>
    public bool IsStageInfo(int stageNo) {
        if(stageNo <= 0 || stageNo > stageList.Length) {
            return false;
        }

        return true;
    }

    public StageInfo LoadStage() {
        for (int i = 0; i < transform.childCount; ++i) {
            Destroy(transform.GetChild(i).gameObject);
        }

        // 스테이지 셋업 중에 랜덤으로 고름
        var stageObject = stageList[Random.Range(0, stageList.Length)];

        // A null slot in the prefab array makes the call return null, after the old children were
        // already destroyed and with the previous selection left as it was.
        if (stageObject != null) {
            GameObject stageInstance = GameObject.Instantiate<GameObject>(stageObject);
            stageInstance.transform.parent = this.transform;
            stageInstance.transform.localPosition = Vector3.zero;
            stageInstance.transform.localRotation = Quaternion.Euler(0, 0, 0);
            stageInstance.SetActive(true);
            // Stays null if the prefab root carries no StageInfo.
            selectStage = stageInstance.GetComponent<StageInfo>();

            return selectStage;
        }

        return null;
    }

    public StageInfo GetCurrentStage() {
        return selectStage;
    }

    public void ClearStage() {
        for (int i = 0; i < transform.childCount; ++i) {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
