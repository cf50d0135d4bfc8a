/*
 * Drives the gold and rank-point counters. Refreshing either one sets the shown total from the
 * stored data and shows a change label; gains also get a particle burst and a sound, and label and
 * effect hide after five seconds. OnEnable resets every panel and effect to its default
 * visibility, and OnDisable copies the stored gold into the label so the next showing starts
 * current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIGoldGem : MonoBehaviour {

	[SerializeField]
	private GameObject Rank = null;
	[SerializeField]
	private GameObject Gold = null;
	[SerializeField]
	private Text Text_Gold = null;
	[SerializeField]
	private GameObject AddGold = null;
	[SerializeField]
	private Text Text_AddGold = null;
	[SerializeField]
	private GameObject Icon_Gold = null;
	[SerializeField]
	private GameObject Get_GoldEffect = null;
	[SerializeField]
	private AudioClip GetGoldSound = null;

	// 클래스 랭크
	[SerializeField]
	private Text Text_RankPoint = null;
	[SerializeField]
	private GameObject AddRankPoint = null;
	[SerializeField]
	private Text Text_AddRankPoint = null;
	[SerializeField]
	private GameObject Icon_RankPoint = null;
	[SerializeField]
	private GameObject Get_RankPointEffect = null;
	[SerializeField]
	private AudioClip GetRankPointSound = null;
	private bool enable = false;

	void Awake ()
	{
		Text_Gold.text = "0";
	}
	void Start () {
	}
	
	void Update () {
	}

	public void FirstInit () {
	}

	void OnEnable () {
		Rank.SetActive (true);
		Gold.SetActive (true);
		Get_GoldEffect.SetActive (false);
		AddGold.SetActive (false);
		Get_RankPointEffect.SetActive (false);
		AddRankPoint.SetActive (false);
	}

	void OnDisable () {
		if (Immortal<UserDataManager>.CheckInstance()) {
			SetGold (Immortal<UserDataManager>.instance.GetGold ());
		}
	}

	public void SetEnable (bool flag) {
		enable = flag;
	}

	public void Show (bool rank, bool gold = true) {
		Rank.SetActive (rank);
		Gold.SetActive (gold);
	}

	public void SetGold (int amount) {
		// While the label is in the hierarchy the number goes through its UINumericChange
		// component; otherwise the text is written directly.
		if (Text_Gold.gameObject.activeInHierarchy) {
			Text_Gold.GetComponent<UINumericChange> ().SetNumber (amount);
		} else {
			Text_Gold.text = amount.ToString ();
		}
	}

	public void RefreshGold (int addAmount) {
		SetGold (Immortal<UserDataManager>.instance.GetGold ());
		AddGold.SetActive (true);
		// Losses show their own minus sign with no effect or sound; zero or more gets a plus, so 0
		// reads "+0".
		if (addAmount < 0) {
			Text_AddGold.text = addAmount.ToString ();
		} else {
			Text_AddGold.text = "+" + addAmount.ToString ();
			Get_GoldEffect.SetActive (true);
			Get_GoldEffect.GetComponent<ParticleSystem> ().Play ();
			GetComponent<AudioSource> ().PlayOneShot (GetGoldSound);
		}
		// Unity cannot start a coroutine on an inactive object, so when hidden the label stays on
		// until OnEnable turns it off.
		if (gameObject.activeInHierarchy) {
			StartCoroutine (WaitDisableEffect (AddGold, Get_GoldEffect));
		}
	}

	IEnumerator WaitDisableEffect (GameObject label, GameObject effect) {
		yield return new WaitForSeconds (5f);
		label.SetActive (false);
		effect.SetActive (false);
	}

	public void OnOpenGoldPopup () {
		// The shop opens only after SetEnable(true).
		if (enable == true) {
			SoundManager.instance.PlayButtonClick ();
			UIManager.instance.GetPopup.OpenPopup_Shop ();
		}
	}

	public GameObject GetIconGold () {
		return Icon_Gold;
	}

	public void SetRankPoint (int amount) {
		if (Text_RankPoint.gameObject.activeInHierarchy) {
			Text_RankPoint.GetComponent<UINumericChange> ().SetNumber (amount);
		} else {
			Text_RankPoint.text = amount.ToString ();
		}
	}

	public void RefreshRankPoint (int addAmount) {
		SetRankPoint (MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore);
		AddRankPoint.SetActive (true);
		// Same sign handling as gold: negatives stay quiet, while zero and gains get a plus, the
		// effect and the sound.
		if (addAmount < 0) {
			Text_AddRankPoint.text = addAmount.ToString ();
		} else {
			Text_AddRankPoint.text = "+" + addAmount.ToString ();
			Get_RankPointEffect.SetActive (true);
			Get_RankPointEffect.GetComponent<ParticleSystem> ().Play ();
			GetComponent<AudioSource> ().PlayOneShot (GetRankPointSound);
		}
		// Guarded like the gold refresh, so no coroutine starts while inactive.
		if (gameObject.activeInHierarchy) {
			StartCoroutine (WaitDisableEffect (AddRankPoint, Get_RankPointEffect));
		}
	}

	public GameObject GetIconRankPoint () {
		return Icon_RankPoint;
	}
}
