/*
 * Opens and closes UI popups as a stack. Each OpenPopup_* method activates its popup through
 * OpenPopup, which pushes it onto currentPopup and moves the shared background and the popup to
 * the end of the sibling order so they draw on top, and then passes the popup its data. ClosePopup
 * pops the top entry, can ignore the back button for certain popups, and hides the background once
 * the stack is empty. Init resets the stack, hides the listed popups, and builds the list rows of
 * several popups once. ShowLoadingUI toggles a loading overlay that hides itself after ten
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupManager : MonoBehaviour
{
	[SerializeField] private GameObject PopupBG;
	[SerializeField] private GameObject Pop_CharacterSelect;
	[SerializeField] private GameObject Pop_GameResult;
    [SerializeField] private GameObject Pop_Rank;
	[SerializeField] private GameObject Pop_Notice;
	[SerializeField] private GameObject Pop_LevelUp;
	[SerializeField] private GameObject Pop_ChangeNickName;
	[SerializeField] private GameObject Popup_Rate;
	[SerializeField] private GameObject Popup_ChestOpen;
	[SerializeField] private GameObject Popup_ShopCard;
	[SerializeField] private GameObject Popup_GetCharacter;
	[SerializeField] private GameObject Popup_Setting;
	[SerializeField] private GameObject Popup_Shop;


	[SerializeField] private GameObject Popup_CharacterLvUpInfo;

    [SerializeField] private GameObject Popup_GemRestore;

	[SerializeField] private GameObject Pop_Loading;
	Coroutine loadingCo;


	void Start()
	{

	}
	void Update()
	{

	}

	public void FirstInit()
	{
	}

	/// <summary>
	/// Clears the stack before hiding popups, so popups that were open earlier are not tracked.
	/// </summary>
	public void Init()
    {

		currentPopup.Clear();
		gameObject.SetActive (true);
		PopupBG.SetActive (false);
		Pop_CharacterSelect.SetActive (false);
		Pop_GameResult.SetActive (false);
		Pop_Rank.SetActive (false);
		Pop_LevelUp.SetActive (false);
		Popup_Rate.SetActive (false);
		Popup_ChestOpen.SetActive (false);
		Popup_ShopCard.SetActive (false);
		Popup_GetCharacter.SetActive (false);
		Popup_Setting.SetActive (false);
		Popup_Shop.SetActive (false);

        Popup_CharacterLvUpInfo.SetActive(false);

        Popup_GemRestore.SetActive(false);

		// Row building runs here, at init time, so the popups' Open methods can reuse the prebuilt
		// rows.
		Pop_CharacterSelect.GetComponent<UIPopupCharacterSelect>().InitList();
		Pop_GameResult.GetComponent<UIPopupGameResult>().InitList();
		Popup_Shop.GetComponent<UIPopup_Shop>().InitList();
		Popup_ShopCard.GetComponent<UIPopup_ShopCard>().InitList();
		Pop_Rank.GetComponent<UIPopup_Ranking> ().InitList ();
	}
	public void OpenPopup_CharacterSelect(int type, int selectCharacterNo = -1)
	{
		OpenPopup(Pop_CharacterSelect);
		Pop_CharacterSelect.GetComponent<UIPopupCharacterSelect>().Open(type, selectCharacterNo);

	}

	public void OpenPopup_GameResult(GameResultInfo info)
	{
		OpenPopup(Pop_GameResult);
		Pop_GameResult.GetComponent<UIPopupGameResult>().Open(info);
	}

	public void OpenPopup_Notice(UIPopupOKStype type, int stringCode, System.Action<int> callback = null)
    {
		OpenPopup (Pop_Notice);
		Pop_Notice.GetComponent<UIPopup_Notice>().Open(type, stringCode, callback);
    }
	//랭킹
	public void OpenPopup_Ranking()
	{
        OpenPopup(Pop_Rank);
        Pop_Rank.GetComponent<UIPopup_Ranking>().ShowRankData();
	}

	public void OpenPopup_LevelUp(int grade, bool isReward, System.Action closePopup)
	{
		OpenPopup (Pop_LevelUp);
		Pop_LevelUp.GetComponent<UIPopup_LevelUp>().SetInfo(grade, isReward, closePopup);
	}

	public void OpenPopup_ChangeNickName()
	{
		OpenPopup (Pop_ChangeNickName);
		Pop_ChangeNickName.GetComponent<UIPopup_ChangeNickName>().Open();
	}

	public void OpenPopup_Rate()
	{
		OpenPopup (Popup_Rate);
	}

	public void OpenPopup_ChestOpen(FindChestList reward)
	{
		OpenPopup(Popup_ChestOpen);
		Popup_ChestOpen.GetComponent<UIPopup_ChestOpen>().Open(reward);
	}

	public void OpenPopup_ShopCard()
	{
		// The card shop popup does not open while the main shop popup is active.
		if(Popup_Shop.activeSelf == false)
		{
			OpenPopup(Popup_ShopCard);
			Popup_ShopCard.GetComponent<UIPopup_ShopCard>().Open();
		}
	}

	public void OpenPopup_GetCharacter(int characterNo, System.Action<int> finish)
	{
		OpenPopup(Popup_GetCharacter);
		Popup_GetCharacter.GetComponent<UIPopup_GetCharacter>().Open(characterNo, finish);

	}


	public void OpenPopup_Setting()
	{
		OpenPopup(Popup_Setting);
		Popup_Setting.GetComponent<UIPopup_Setting>().Open();

	}

	public void OpenPopup_Shop()
	{
		OpenPopup(Popup_Shop);
		Popup_Shop.GetComponent<UIPopup_Shop>().Open();
	}

	public void OpenPopup_CharacterLvUpInfo()
	{
		OpenPopup(Popup_CharacterLvUpInfo);
		Popup_CharacterLvUpInfo.GetComponent<UIPopup_LevelUpCharacter>().Open();
	}

    //젬 복구
    public void OpenPopup_GemRestore(int amount, System.Action<int> callback = null)
    {
        OpenPopup(Popup_GemRestore);
        Popup_GemRestore.GetComponent<UIPopup_GemRestore>().Open(amount, callback);
    }

	/// <summary>
	/// Remove then Add moves an already open popup to the top of the stack instead of adding a
	/// duplicate.
	/// </summary>
	void OpenPopup(GameObject popup)
	{
		PopupBG.SetActive (true);

		popup.SetActive (true);

		currentPopup.Remove (popup);
		currentPopup.Add (popup);

		// Setting the sibling index to the child count puts the object last. The background goes
		// first and the popup after it, so the popup draws above the background.
		PopupBG.transform.SetSiblingIndex (gameObject.transform.childCount);
		popup.transform.SetSiblingIndex (gameObject.transform.childCount);

		if(BannerManager.IsInstance() == true)
		{
			BannerManager.instance.ShowVideoBanner(false);
		}
	}

	//back button process
	List<GameObject> currentPopup = new List<GameObject>();
	/// <summary>
	/// Returns true when a popup was closed or a back press was ignored, and false when no popup
	/// was open.
	/// </summary>
	public bool ClosePopup( bool backButton = false)
	{
		bool result = false;
		if( currentPopup.Count > 0 )
		{
			//result 창 등이 떠 있는 상태에서는 백버튼 무시
			if (backButton == true)
            {
                // The back button is ignored while the top popup is the game result, a character
                // unlock, a chest opening, or a character select of type 2, so these can only
                // close through their own buttons.
                if ((currentPopup[currentPopup.Count - 1] == Pop_GameResult) || (currentPopup[currentPopup.Count - 1] == Popup_GetCharacter) ||
					(currentPopup[currentPopup.Count - 1] == Popup_ChestOpen) || (currentPopup[currentPopup.Count - 1] == Pop_CharacterSelect && currentPopup[currentPopup.Count - 1].GetComponent<UIPopupCharacterSelect>().GetPopupType == 2 ))
				{
					return true;
				}
			}

			// Gives the popup's UIPopup component its close handling before deactivating it and
			// popping it.
			currentPopup[currentPopup.Count-1].GetComponent<UIPopup>().ClosePopup();
			currentPopup[currentPopup.Count-1].SetActive (false);
			currentPopup.RemoveAt(currentPopup.Count-1);	

			result = true;
		}
		else
		{
			result = false;
		}

		if (currentPopup.Count > 0)
		{
			// With popups still open, the background moves to one sibling before the bottom-most
			// open popup.
			int index = currentPopup[0].transform.GetSiblingIndex();
			PopupBG.transform.SetSiblingIndex( index - 1);
		}
		else
		{
			PopupBG.SetActive(false);
		}

		return result;
	}

	public void ShowLoadingUI(bool enable)
	{
		if( enable == true )
		{
			// Each enable restarts the ten-second timer. Disabling stops the timer and hides the
			// overlay at once.
			if(loadingCo != null)
				StopCoroutine(loadingCo);
			loadingCo = StartCoroutine (ShowWait (10f , delegate {
				Pop_Loading.SetActive(false);
			}));
		}
		else
		{
			if(loadingCo != null)
				StopCoroutine(loadingCo);
		}
		Pop_Loading.SetActive (enable);
	}

    //Rank
    //랭킹 정보의 유저정보 갱신
    public void UpdateRankMyInfo(string userKey)
    {
        Pop_Rank.GetComponent<UIPopup_Ranking>().UpdateMyInfo(userKey);
    }
    
	IEnumerator ShowWait(float time, System.Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

}
