/*
 * Shows one lobby character as a pooled 3D model under characterPos, along with its level and an
 * upgrade mark. SetInfo swaps the model only when the character number changes, returning the old
 * model to GameObjectPool. OnSelect hides the lobby character and opens the character-select popup
 * for this number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollItem_LobbyCharacter : MonoBehaviour {
	[SerializeField] GameObject				characterPos;
	[SerializeField] Text					characterLv;

	[SerializeField] GameObject				UpgradeEnable;

	private GameObject						createCharacter;

	private int								characterNo;

	public void SetInfo(int characterNo)
	{
		SetCharacter(characterNo);

		this.characterNo = characterNo;
	}

	public void ShowCharacter(bool enable)
	{
		characterPos.SetActive (enable);
	}

	private void SetCharacter(int characterNo)
	{
		// characterNo still holds the previous number here, because it is assigned only after this
		// check. Passing the same number keeps the current model.
		if (createCharacter != null && this.characterNo != characterNo) {
			MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem (createCharacter);
			createCharacter = null;
		}

		if (createCharacter == null) {
			// The list is indexed with characterNo - 1, so character numbers start at 1.
			createCharacter = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem (MonoBehaviourSingleton<CharacterList>.instance.GetList [characterNo - 1]);
			createCharacter.transform.parent = characterPos.transform;
			createCharacter.transform.localPosition = Vector3.zero;
			createCharacter.transform.localRotation = Quaternion.Euler (new Vector3 (0.0f, -180, 0.0f));
			createCharacter.transform.localScale = new Vector3 (150, 150, 1.0f);
			createCharacter.SetActive (true);

			createCharacter.GetComponent<CharacterAnimation> ().Play((int)CharacterAnimation.Anim.Idle, 1.0f);

			// Moves the object of every child renderer onto the layer named "UI", so the model is
			// drawn with that layer.
			Renderer[] renderers = createCharacter.GetComponentsInChildren<Renderer> ();
			for (int i = 0; i < renderers.Length; ++i)
			{
				renderers [i].gameObject.layer = LayerMask.NameToLayer ("UI");
			}
		}

		this.characterNo = characterNo;

		RefreshUpgradeInfo ();
	}

	public void PlayAnim()
	{
		if (createCharacter != null) {
			createCharacter.GetComponent<CharacterAnimation> ().Play((int)CharacterAnimation.Anim.Idle, 1.0f);
		}
	}

	public void OnSelect()
	{
		MonoBehaviourSingleton<UIManager> .instance.ShowLobbyCharacter (false);

		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterSelect (0, characterNo);
	}
		
	public void RefreshUpgradeInfo()
	{
		// The mark is hidden first and shown only when the character is owned, is below its top
		// level, and has enough cards. For an unowned character the level text is left as it was.
		UpgradeEnable.SetActive (false);

		UserCharacterInfo info = Immortal<UserDataManager>.instance.GetCharacterInfo (characterNo);

		if (info != null) {
			characterLv.text = info.lv.ToString ();

			TableCharacterAbilityInfo nextAbility = Singleton<TableManager>.instance.GetCharacterAbilityInfo (characterNo, info.lv + 1);

			if (nextAbility != null) {
				//강화 가능으로 변경
				if (nextAbility.upgradeNeedAmount <= info.amount) {
					UpgradeEnable.SetActive (true);
				} 
			}
		}
	}
}
