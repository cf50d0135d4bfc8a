/*
 * Singleton that manages the character display. It toggles the lobby stage, the lobby character
 * list and the popup background, and places a pooled character model under either the select
 * anchor or the result anchor. A single createCharacter field holds the placed model, so setting
 * either anchor first returns the model currently shown to the GameObjectPool.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class UIMainCharacter : MonoBehaviourSingleton<UIMainCharacter>
{

	[SerializeField]
	Camera						camera;
	[SerializeField]
	GameObject					lobbyStage;
	[SerializeField]
	UIScrollView_LobbyCharacter		lobbyCharacterList;
	[SerializeField]
	GameObject					selectCharacter;
	[SerializeField]
	GameObject					resultCharacter;
	[SerializeField]
	GameObject					PopupBG;


	/// <summary>
	/// The only model currently placed by SetCharacter. It is returned to the pool before the next
	/// one is taken.
	/// </summary>
	GameObject					createCharacter;

	void Awake()
	{
		transform.position = new Vector3(1000, 0, 0);

		Debug.Log("====>UIMainCharacter.Awake");
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetLobbyCharacter()
	{
		lobbyCharacterList.SetCharacterList();
	}

	public void ShowLobbyCharacter(bool enable)
	{
		lobbyCharacterList.gameObject.SetActive( enable );
	}

	public void ShowLobbyStage(bool enable)
	{
		lobbyStage.SetActive( enable );
	}

	public void SetSelectCharacter(int characterNo)
	{
		SetCharacter (characterNo, selectCharacter.transform);
	}

	public void ShowSelectCharacter(bool enable)
	{
		selectCharacter.SetActive( enable );
	}

	public void SetResultCharacter(int characterNo)
	{
		SetCharacter(characterNo, resultCharacter.transform);
	}

	public void ShowResultCharacter(bool enable)
	{
		resultCharacter.SetActive(enable);
	}

	void SetCharacter(int characterNo, Transform parent)
	{
		if (createCharacter != null) {
			MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem( createCharacter );
			createCharacter = null;
		}
		// characterNo is 1-based: character 1 uses GetList[0].
		createCharacter = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem( MonoBehaviourSingleton<CharacterList>.instance.GetList[characterNo-1] );
		createCharacter.transform.parent = parent;

		createCharacter.transform.localPosition = Vector3.zero;
		// Turns the model 180 degrees about y and scales it by 150 on x and y under its anchor.
		createCharacter.transform.localRotation = Quaternion.Euler( new Vector3( 0, -180, 0 ) );
		createCharacter.transform.localScale = new Vector3( 150, 150, 1 );
		createCharacter.SetActive( true );

		CharacterAnimation		animation = createCharacter.GetComponent<CharacterAnimation>();
		animation.Play( (int)CharacterAnimation.Anim.Idle, 1 );

		// Every child renderer's object is moved to the UICharacter layer, not just the root
		// object.
		Renderer[] renderers = createCharacter.GetComponentsInChildren<Renderer> ();
		for (int i = 0; i < renderers.Length; ++i) {
			renderers [i].gameObject.layer = LayerMask.NameToLayer("UICharacter");
		}
	}

	public void SetPopupBG(bool enable)
	{
		PopupBG.SetActive(enable);
	}
}
