/*
 * Runs the chest-opening reward screen. Open spawns the chest model under goods, shows one reward
 * slot per entry in the reward list and sets how many slots the player may pick. Picks reach
 * SelectItem through SelectChesetItem messages, via the UIMessageProcess listener registered in
 * Awake. When the pick limit is reached, the skip and ad buttons appear. Taking the ad switches to
 * ad mode, where one more pick closes the popup after 1.5 seconds. ClosePopup destroys the chest
 * and shows again the gold/gem, level and chest-box HUD that Open hid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_ChestOpen : UIPopup {
    [SerializeField]
    private GameObject goods;
    [SerializeField]
    private GameObject itemParent;
    [SerializeField]
    private GameObject buttonSkip;
    [SerializeField]
    private GameObject buttonAds;
    [SerializeField]
    private Text textOpenCount;
    [SerializeField]
    private GameObject bonusText;    

    /// <summary>
    /// Filled once in Awake from the children of itemParent that carry UIItem_ChestReward, in child
    /// order, so a reward's index is its slot position.
    /// </summary>
    private List<UIItem_ChestReward> itemList = new List<UIItem_ChestReward>();
    private GameObject createGoods;

    /// <summary>
    /// The pick limit comes from the reward; pickCount counts the picks made so far. Open resets
    /// both.
    /// </summary>
    private int pickEnableCount = 0;
    private int pickCount  = 0;

    /// <summary>
    /// True from the ad until the next pick, which does not count against the limit and ends the
    /// popup.
    /// </summary>
    private bool showAdsMode;

    public void Awake() {
        for (int i = 0; i < this.itemParent.transform.childCount; i++) {
            GameObject item = itemParent.transform.GetChild(i).gameObject;
            if (item.GetComponent<UIItem_ChestReward>() != null) {
                this.itemList.Add(item.GetComponent<UIItem_ChestReward>());
            }
        }

        // Registered once here; ProcessMessage ignores messages while this object is inactive.
        Immortal<UIMessageProcess>.instance.AddListener(this.ProcessMessage);
    }

    private void OnDestroy() {
        if (Immortal<UIMessageProcess>.CheckInstance())
            Immortal<UIMessageProcess>.instance.RemoveListener(this.ProcessMessage);
    }

    public void Open(FindChestList reward) {
        // A chest left from an earlier opening is destroyed before the new one is loaded, so only
        // one exists at a time.
        if (createGoods != null) {
            Destroy(createGoods);
            createGoods = null;
        }

        // The prefab path is UIGoodsList's goodsPath followed by reward.goods, loaded from
        // Resources.
        createGoods = Instantiate(Resources.Load<GameObject>(MonoBehaviourSingleton<UIGoodsList>.instance.goodsPath + reward.goods));
        createGoods.SetActive(true);
        createGoods.transform.SetParent(goods.transform);
        createGoods.transform.localPosition = Vector3.zero;
        createGoods.transform.localScale = Vector3.one;

        createGoods.GetComponent<Animation>().Play("UI_Goods_Chest_Free_Open_01");

        // All slots are hidden, then the first reward.list.Count are shown; reward.list must have
        // no more entries than itemList, or the indexing throws.
        for (int i = 0; i < itemList.Count; i++) {
            itemList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < reward.list.Count; i++) {
            itemList[i].gameObject.SetActive(true);
            itemList[i].SetInfo(i, reward.list[i]);
        }

        pickCount = 0;
        pickEnableCount = reward.pickCount;
        showAdsMode = false;

        buttonSkip.SetActive(false);
        buttonAds.SetActive(false);


        // The counter starts at zero, for example "0/3" when three picks are allowed.
        textOpenCount.text = "0/" + pickEnableCount.ToString();
        bonusText.SetActive(false);

        // The HUD stays hidden while the chest screen is open; ClosePopup shows it again.
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true);
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(false);
        MonoBehaviourSingleton<UIManager>.instance.ShowChestBox(false);
    }

    public void SelectItem(int index) {

        if (showAdsMode) {
            showAdsMode = false;
            itemList[index].Select();
            StartCoroutine(ShowWait(1.5f, () => {
                OnClose();
            }));
        } else {
            // Once pickCount reaches the limit, further picks are ignored until the ad switches
            // modes.
            if (pickCount < pickEnableCount) {
                pickCount++;
                itemList[index].Select();

                // For example, the second of three picks shows "2/3".
                textOpenCount.text = pickCount.ToString() + "/" + pickEnableCount.ToString();

                // On the last allowed pick, the counter is cleared, the skip, ad and bonus items
                // appear, and the selection display is switched off on every slot.
                if (pickCount == pickEnableCount) {
                    buttonSkip.SetActive(true);
                    buttonAds.SetActive(true);
                    bonusText.SetActive(true);

                    textOpenCount.text = "";

                    for (int i = 0; i < itemList.Count; i++) {
                        itemList[i].ShowSelect(false);
                    }
                }
            }
        }
    }

    public void OnShowAds() {
        Debug.Log("====>UIPopup_ChestOpen.OnShowAds");

        // When the static Java call returns 0, a toast is shown and nothing else happens; any
        // exception from these calls is caught and ignored, and the method goes on.
        try {
            if (new AndroidJavaClass("com.dradatia.pribenia.vivo.a").CallStatic<int>("b", new object[0]) == 0) {
                new AndroidJavaClass("edu.Ka").CallStatic("toast", new object[] { "暂无广告" });
                return;
            }
        } catch {
        }

        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        // The ad button is hidden below, so a second call returns here and the ad mode is entered
        // only once per opening.
        if (!buttonAds.activeSelf)
            return;

        buttonAds.SetActive(false);
        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_ChestOpenFinish");

        // Turns the selection display back on for every slot, reversing what the last regular pick
        // did.
        for (int i = 0; i < itemList.Count; i++) {
            itemList[i].ShowSelect(true);
        }

        showAdsMode = true;

        textOpenCount.text = "";
        bonusText.SetActive(true);
        buttonSkip.SetActive(false);
    }

    public void ProcessMessage(UIMessage message) {
        // activeSelf is checked because the listener stays registered while the popup is hidden.
        if (!gameObject.activeSelf)
            return;

        if (message.messageID == UIMessageDefine.SelectChesetItem) {
            SelectItem(message.param1);
        }
    }

    public void OnClose() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        OnClosePopup();
    }

    /// <summary>
    /// Undoes Open: the chest model is destroyed and the HUD shown again.
    /// </summary>
    public override void ClosePopup() {
        if (createGoods != null) {
            Destroy(createGoods);
            createGoods = null;
        }
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true, true);
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(true);
        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(true);
        MonoBehaviourSingleton<UIManager>.instance.ShowChestBox(true);
    }

    

    /// <summary>
    /// Waits the given seconds of scaled time, then runs the callback; it is used to delay closing
    /// after the ad-mode pick.
    /// </summary>
    private IEnumerator ShowWait(float time, System.Action callback) {
        yield return new WaitForSeconds(time);
        callback();
    }
}
