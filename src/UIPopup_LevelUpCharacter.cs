/*
 * Hides the gold/gem bar and the level display while the character level-up notice is open, and
 * shows both again in OnClose before closing.
 */
using UnityEngine;

public class UIPopup_LevelUpCharacter : UIPopup {
    private void Start() {
    }

    private void Update() {
    }

    public void Open() {
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, false);
        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(false);
    }

    public void OnClose() {
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true, true);
        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(true);
        base.OnClosePopup();
    }
}
