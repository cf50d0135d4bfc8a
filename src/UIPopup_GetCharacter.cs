/*
 * Reveals a newly obtained character. Open shows its name from the character table, takes a model
 * from the GameObjectPool, places it under characterPos and hides the gold/gem bar. Closing
 * returns the model to the pool and shows the bar again, and OnClose then reports 1 to the
 * callback given to Open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_GetCharacter : UIPopup {
    [SerializeField]
    private GameObject characterPos;
    [SerializeField]
    private Text characterName;

    private GameObject createCharacter;

    private Action<int> finishCallback;

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }

    public void OnClose() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        this.OnClosePopup();
        // The callback runs after the close request, so it sees the popup already closing.
        if (this.finishCallback != null) {
            this.finishCallback(1);
        }
    }

    public override void ClosePopup() {
        if (this.createCharacter != null) {
            MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(this.createCharacter);
            this.createCharacter = null;
        }
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true, true);
    }

    public void Open(int characterNo, Action<int> finish) {
        this.finishCallback = finish;
        TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo(characterNo);
        // If the table has no entry, the name from the previous opening stays on screen.
        if (info != null) {
            this.characterName.text = info.Name;
        }
        // A model left from an earlier opening goes back to the pool before a new one is taken, so
        // the pool gets every instance back.
        if (this.createCharacter != null) {
            MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(this.createCharacter);
            this.createCharacter = null;
        }
        SetCharacter(characterNo);
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true);
    }

    private void SetCharacter(int characterNo) {
        // characterNo is one-based: character 1 uses entry 0 of CharacterList.GetList.
        createCharacter = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem(MonoBehaviourSingleton<CharacterList>.instance.GetList[characterNo - 1]);
        createCharacter.transform.parent = characterPos.transform;
        createCharacter.transform.localPosition = Vector3.zero;
        // The model is turned 180 degrees about Y and scaled by 150 in X and Y, with Z left at 1.
        createCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0f, -180f, 0f));
        createCharacter.transform.localScale = new Vector3(150f, 150f, 1f);
        createCharacter.SetActive(true);

        createCharacter.GetComponent<CharacterAnimation>().Play((int)CharacterAnimation.Anim.Idle, 1f);

        // Every renderer's sortingOrder is raised by 10 (for example, 0 becomes 10) and its object
        // moved to the UI layer; only objects that hold a renderer change layer, not the root.
        Renderer[] renderers = createCharacter.GetComponentsInChildren<Renderer>();
        int i = 0;
        while (i < renderers.Length) {
            Renderer renderer = renderers[i];
            renderer.sortingOrder = renderer.sortingOrder + 10;
            renderer.gameObject.layer = LayerMask.NameToLayer("UI");
            i++;
        }
    }
}
