/*
 * Drives a character-selection popup that lists every character from the table data, lets the
 * player pick one, and shows either purchase and upgrade controls or a play-selection button
 * depending on the popup type passed to Open. InitList builds the scroll items once, and Open then
 * re-sorts and refreshes them on every showing. Selection arrives as UI messages handled in
 * ProcessMessage, which updates the buttons, info panels and a pooled 3D preview of the chosen
 * character. Buying, ad-based unlocking and upgrading all spend or record progress through the
 * user data manager and then re-run the same info setup methods so the panels match the new state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupCharacterSelect : UIPopup {
    [SerializeField]
    private GameObject contentsParent;

    [SerializeField]
    private GameObject item;

    [SerializeField]
    private Text freeRemainTime;

    [SerializeField]
    private GameObject buttonBuy;

    [SerializeField]
    private GameObject buttonBuyIcon;

    [SerializeField]
    private Text buttonBuyText;

    [SerializeField]
    private GameObject buttonBuyDisable;

    [SerializeField]
    private GameObject buttonBuyDisableIcon;

    [SerializeField]
    private Text buttonBuyDisableText;

    [SerializeField]
    private GameObject buttonSelect;

    [SerializeField]
    private GameObject buttonClose;

    [SerializeField]
    private GameObject characterPos;

    [SerializeField]
    private GameObject buttonUpgrade;

    [SerializeField]
    private GameObject buttonUpgradeDisable;

    [SerializeField]
    private GameObject buttonUpgradeMax;

    [SerializeField]
    private GameObject buttonClaim;

    [SerializeField]
    private GameObject UpgradeInfo;

    [SerializeField]
    private GameObject CurrentInfo;

    [SerializeField]
    private Text upgradePrice;

    [SerializeField]
    private Text upgradePriceDisable;

    [SerializeField]
    private Text currentLv;

    [SerializeField]
    private Text currentDamage;

    [SerializeField]
    private Text currentHP;

    [SerializeField]
    private Text nextLv;

    [SerializeField]
    private Text nextDamage;

    [SerializeField]
    private Text nextHP;

    [SerializeField]
    private Text currentLv2;

    [SerializeField]
    private Text currentDamage2;

    [SerializeField]
    private Text currentHP2;

    [SerializeField]
    private GameObject UnlockInfo;

    [SerializeField]
    private Text UnlockLoginDesc;

    [SerializeField]
    private GameObject buttonBuyAds;

    [SerializeField]
    private Text buyAdsCount;

    [SerializeField]
    private GameObject LvUpEffect;

    [SerializeField]
    private GameObject PlaySelectCharacter;

    [SerializeField]
    private AudioClip clipLvUp;

    /// <summary>
    /// Kept in creation order, so itemList[i] is always the item whose slot index is i;
    /// SelectCharacter and UnlockCharacter rely on this to turn a slot index from a message into an
    /// item.
    /// </summary>
    private List<UIScrollItem_Character> itemList = new List<UIScrollItem_Character>();

    /// <summary>
    /// Holds the same items as itemList but is re-sorted on each Open; its order only drives the
    /// items' sibling order in the scroll view.
    /// </summary>
    private List<UIScrollItem_Character> itemListSort = new List<UIScrollItem_Character>();

    /// <summary>
    /// The GameObject of the highlighted item, or null after Open resets it; GetSelectCharacterNo
    /// and GetCurrentSelectSlotIndex return -1 while it is null.
    /// </summary>
    private GameObject selectItem;

    /// <summary>
    /// The pooled preview model shown at characterPos; it is returned to the pool before a new one
    /// is taken and again when the popup closes.
    /// </summary>
    private GameObject createCharacter;

    /// <summary>
    /// 0 shows buy and upgrade controls sorted by character number; 1 and 2 sort selectable
    /// characters first and show the play-selection controls, with 2 also hiding the close button
    /// and keeping ClosePopup from restoring the main HUD.
    /// </summary>
    private int popupType;

    /// <summary>
    /// Stops InitList from building the item list a second time.
    /// </summary>
    private bool init;

    public int GetPopupType {
        get {
            return popupType;
        }
    }

    private void Awake() {
        // Registers for UI messages for the popup's whole lifetime; ProcessMessage itself ignores
        // messages while the object is inactive.
        Immortal<UIMessageProcess>.instance.AddListener(ProcessMessage);
    }

    private void OnDestroy() {
        // Removes the listener only when the message process instance still exists.
        if (Immortal<UIMessageProcess>.CheckInstance())
            Immortal<UIMessageProcess>.instance.RemoveListener(ProcessMessage);
    }

    private void Start() {
    }

    private void Update() {
    }

    /// <summary>
    /// Instantiates one scroll item per character table entry, giving each the next slot index
    /// starting at 0, so a table with 5 entries yields slots 0 to 4 in both lists. Runs only once;
    /// later calls do nothing.
    /// </summary>
    public void InitList() {
        if (!init) {
            init = true;

            itemList.Clear();
            itemListSort.Clear();

            int slotIndex = 0;
            foreach (var entry in Singleton<TableManager>.instance.CharacterList) {
                GameObject item = Instantiate(this.item);
                item.transform.SetParent(contentsParent.transform);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                UIScrollItem_Character scrollItem = item.GetComponent<UIScrollItem_Character>();
                scrollItem.InitItem(slotIndex++, entry.Value);
                item.SetActive(true);

                itemList.Add(scrollItem);
                itemListSort.Add(scrollItem);
            }
        }
    }

    public void OnEnable() {
    }

    public void OnDisable() {
    }

    public int GetCurrentSelectSlotIndex() {
        if (selectItem != null) {
            return selectItem.GetComponent<UIScrollItem_Character>().GetSlotIndex();
        }
        return -1;
    }

    public int GetSelectCharacterNo() {
        if (selectItem != null) {
            return selectItem.GetComponent<UIScrollItem_Character>().GetCharacterNo();
        }
        return -1;
    }

    /// <summary>
    /// Resets every button and info panel to hidden and clears the selection before refreshing
    /// items, so no state from a previous showing survives. The items are then re-sorted for the
    /// given type and one is selected: the item whose character number equals selectCharacterNo
    /// when that is above 0, otherwise the first selectable item in sorted order. If no item
    /// matches the given number, nothing is selected.
    /// </summary>
    public void Open(int type, int selectCharacterNo = -1) {
        popupType = type;

        buttonBuy.SetActive(false);
        buttonSelect.SetActive(false);
        buttonBuyDisable.SetActive(false);
        buttonUpgrade.SetActive(false);
        buttonUpgradeDisable.SetActive(false);
        buttonUpgradeMax.SetActive(false);
        UpgradeInfo.SetActive(false);
        CurrentInfo.SetActive(false);
        UnlockInfo.SetActive(false);
        buttonBuyAds.SetActive(false);
        LvUpEffect.SetActive(false);
        PlaySelectCharacter.SetActive(false);

        selectItem = null;

        for (int i = 0; i < itemList.Count; i++) {
            itemList[i].RefreshItem(popupType);

            // Types 1 and 2 also ask each item to show its free remaining time.
            if (popupType >= 1) {
                itemList[i].SetFreeRemainTimeInfo();
            }
        }

        buttonClose.SetActive(true);

        if (popupType == 0) {
            itemListSort.Sort(SortByCharacterNo);
        } else {
            itemListSort.Sort(SortByEnable);
            PlaySelectCharacter.SetActive(true);

            if (popupType == 2) {
                buttonClose.SetActive(false);
            }
        }

        // Applies the sorted order to the scroll view by moving each item to the matching sibling
        // position.
        for (int i = 0; i < itemListSort.Count; i++) {
            itemListSort[i].transform.SetSiblingIndex(i);
        }

        if (selectCharacterNo > 0) {
            for (int i = 0; i < itemListSort.Count; i++) {
                if (itemListSort[i].GetCharacterNo() == selectCharacterNo) {
                    itemListSort[i].OnSelect();
                    break;
                }
            }
        } else {
            for (int i = 0; i < itemListSort.Count; i++) {
                if (itemListSort[i].IsSelectable() == true) {
                    itemListSort[i].OnSelect();
                    break;
                }
            }
        }

        // A value of 1 scrolls the list back to its top.
        GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

        if (popupType == 0) {
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true);
            MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(false);
            MonoBehaviourSingleton<UIManager>.instance.ShowChestBox(false);
        } else {
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, false);
            MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(false);
            MonoBehaviourSingleton<UIManager>.instance.ShowChestBox(false);
        }
    }

    /// <summary>
    /// Handles only SelectCharacter (param1 is the slot index, param2 a state flag) and
    /// PlayCharacterEnable (param1 is the slot index).
    /// </summary>
    public void ProcessMessage(UIMessage message) {
        if (this.gameObject.activeSelf == false) {
            return;
        }

        switch (message.messageID) {
            case UIMessageDefine.SelectCharacter:
                SelectCharacter(message.param1, message.param2);
                break;

            case UIMessageDefine.PlayCharacterEnable:
                UpdateCharacterSelectable(message.param1);
                break;
        }
    }

    /// <summary>
    /// Un-highlights the old selection only when the new slot differs from it, so re-selecting the
    /// same slot leaves it highlighted. An index outside the item list changes nothing further. In
    /// type 0, state 1 shows the price or unlock info and the current stats and hides the upgrade
    /// controls; any other state shows the upgrade info instead. In types 1 and 2 the select button
    /// follows whether the item is selectable.
    /// </summary>
    private void SelectCharacter(int selectIndex, int state) {
        if (selectItem != null && selectItem.GetComponent<UIScrollItem_Character>().GetSlotIndex() != selectIndex) {
            selectItem.GetComponent<UIScrollItem_Character>().SetSelect(false);
        }

        if (selectIndex >= 0 && selectIndex < itemList.Count) {
            selectItem = itemList[selectIndex].gameObject;
            selectItem.GetComponent<UIScrollItem_Character>().SetSelect(true);

            if (popupType == 0) {
                buttonBuy.SetActive(false);
                buttonBuyDisable.SetActive(false);
                UnlockInfo.SetActive(false);
                buttonBuyAds.SetActive(false);

                if (state == 1) {
                    SetCharacterPriceInfo(selectItem.GetComponent<UIScrollItem_Character>().GetCharacterNo());
                    buttonUpgrade.SetActive(false);
                    buttonUpgradeDisable.SetActive(false);
                    buttonUpgradeMax.SetActive(false);
                    UpgradeInfo.SetActive(false);
                    SetCharacterCurrentInfo(selectItem.GetComponent<UIScrollItem_Character>().GetCharacterNo(), true);
                } else {
                    CurrentInfo.SetActive(false);
                    SetCharacterUpgradeInfo(selectItem.GetComponent<UIScrollItem_Character>().GetCharacterNo());
                }
            } else {
                if (selectItem.GetComponent<UIScrollItem_Character>().IsSelectable() == true) {
                    buttonSelect.SetActive(true);
                } else {
                    buttonSelect.SetActive(false);
                }

                buttonUpgrade.SetActive(false);
                buttonUpgradeDisable.SetActive(false);
                buttonUpgradeMax.SetActive(false);
                UpgradeInfo.SetActive(false);
                UnlockInfo.SetActive(false);
                buttonBuyAds.SetActive(false);
                SetCharacterCurrentInfo(selectItem.GetComponent<UIScrollItem_Character>().GetCharacterNo(), false);
            }

            // The previous preview is returned to the pool before SetCharacter takes a new one, so
            // only one preview exists at a time.
            if (createCharacter != null) {
                MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(createCharacter);
                createCharacter = null;
            }

            SetCharacter(selectItem.GetComponent<UIScrollItem_Character>().GetCharacterNo());
        }
    }

    /// <summary>
    /// Grants the character at the given slot, refreshes that item in type 0 mode and swaps the
    /// unlock controls for upgrade info, then opens the get-character popup and logs an event.
    /// Called from OnShowAds once the ad count reaches the required total; an unknown character
    /// number stops it before anything is granted.
    /// </summary>
    private void UnlockCharacter(int selectIndex) {
        if (selectIndex >= 0 && selectIndex < itemList.Count) {
            int characterNo = itemList[selectIndex].GetCharacterNo();
            TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo(characterNo);
            if (info == null) {
                return;
            }

            Immortal<UserDataManager>.instance.AddNewCharacter(characterNo);
            itemList[selectIndex].RefreshItem(0);

            buttonBuy.SetActive(false);
            buttonBuyAds.SetActive(false);
            UnlockInfo.SetActive(false);
            SetCharacterUpgradeInfo(characterNo);

            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_GetCharacter(characterNo, null);

            MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GetCharacter_" + characterNo);
        }
    }

    /// <summary>
    /// Used only in types 1 and 2: with nothing selected it selects the given slot with state 0,
    /// and when that slot is already the selection it just enables the select button.
    /// </summary>
    private void UpdateCharacterSelectable(int selectIndex) {
        if (popupType >= 1) {
            if (selectItem == null) {
                SelectCharacter(selectIndex, 0);
            } else {
                if (selectItem == itemList[selectIndex].gameObject) {
                    buttonSelect.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// In type 1 the game start call comes first. For types 1 and 2 with a selection, popupType is
    /// set to 2 before closing so ClosePopup does not restore the main HUD, and the chosen
    /// character number is then passed to the gameplay manager.
    /// </summary>
    public void OnSelect() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        if (popupType == 1) {
            MonoBehaviourSingleton<GameManager>.instance.GamePlayStart();
        }

        if (popupType >= 1) {
            int characterNo = GetSelectCharacterNo();
            if (characterNo > -1) {
                popupType = 2;
                OnClosePopup();
                MonoBehaviourSingleton<GamePlayManager>.instance.SelectCharacter(characterNo);

                MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("SelectCharacter_" + characterNo);
            }
        }
    }

    /// <summary>
    /// Only characters priced in gold can be bought here, and only when the player's gold is at
    /// least the price. The gold is spent, the HUD gold display is adjusted by the negative price,
    /// the character is added, and the item and panels are refreshed to show upgrade info.
    /// </summary>
    public void OnBuy() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        int characterNo = GetSelectCharacterNo();
        if (characterNo > -1) {
            TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo(characterNo);
            if (info != null && info.PriceType == ItemPriceType.gold) {
                if (Immortal<UserDataManager>.instance.GetGold() >= info.Price) {
                    Immortal<UserDataManager>.instance.UseGold(info.Price);
                    MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(-info.Price);
                    Immortal<UserDataManager>.instance.AddNewCharacter(characterNo);

                    if (selectItem != null) {
                        selectItem.GetComponent<UIScrollItem_Character>().RefreshItem(0);
                        selectItem.GetComponent<UIScrollItem_Character>().SetSelect(true);
                    }

                    buttonBuy.SetActive(false);
                    SetCharacterUpgradeInfo(characterNo);

                    // The callback re-shows the gold display with the same arguments Open uses for
                    // type 0.
                    MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_GetCharacter(characterNo, (int result) => {
                        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true);
                    });

                    MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("GetCharacter_" + characterNo);
                }
            }
        }
    }

    /// <summary>
    /// While the level-up effect is visible (for the 0.5 seconds after an upgrade) further presses
    /// are ignored. The next level's ability row supplies both costs: the player needs gold of at
    /// least its price and a card amount of at least its upgradeNeedAmount. For example, at level 3
    /// the level 4 row is read, and success spends its price and cards and sets the level to 4.
    /// </summary>
    public void OnUpgrade() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        if (LvUpEffect.activeSelf == true) {
            return;
        }

        int selectNo = GetSelectCharacterNo();
        if (selectNo > -1) {
            UserCharacterInfo charinfo = Immortal<UserDataManager>.instance.GetCharacterInfo(selectNo);
            if (charinfo != null) {
                TableCharacterAbilityInfo info = Singleton<TableManager>.instance.GetCharacterAbilityInfo(selectNo, charinfo.lv + 1);

                if (info != null && info.PriceType == ItemPriceType.gold) {
                    if (Immortal<UserDataManager>.instance.GetGold() >= info.Price && charinfo.amount >= info.upgradeNeedAmount) {
                        Immortal<UserDataManager>.instance.UseGold(info.Price);
                        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(-info.Price);
                        Immortal<UserDataManager>.instance.AddCharacterCardAmount(selectNo, -info.upgradeNeedAmount);
                        Immortal<UserDataManager>.instance.SetCharacterLv(selectNo, charinfo.lv + 1);
                        // Also resets the enemy index to 0 and, further down, broadcasts
                        // UpgradeCharacterState so other listeners can react to the new level.
                        Immortal<UserDataManager>.instance.UpdateEnemyIndex(0);

                        if (selectItem != null) {
                            selectItem.GetComponent<UIScrollItem_Character>().RefreshItem(0);
                            selectItem.GetComponent<UIScrollItem_Character>().Upgrade();
                        }

                        LvUpEffect.SetActive(true);
                        buttonUpgrade.SetActive(false);

                        MonoBehaviourSingleton<SoundManager>.instance.PlayEffectSound(clipLvUp, 0);

                        // Hides the effect and rebuilds the upgrade info after 0.5 seconds, which
                        // also brings back the upgrade button that was hidden above.
                        StartCoroutine(ShowWait(0.5f, () => {
                            LvUpEffect.SetActive(false);
                            SetCharacterUpgradeInfo(selectNo);
                        }));

                        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("UpgradeCharacter_" + selectNo + "_" + (charinfo.lv + 1));

                        UIMessage message = new UIMessage();
                        message.messageID = UIMessageDefine.UpgradeCharacterState;
                        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// First asks a native Android class for an ad state; a result of 0 shows a toast and returns
    /// without counting anything. Any exception from that check, as off Android, is swallowed and
    /// the method carries on.
    /// </summary>
    public void OnShowAds() {
        Debug.Log("====>UIPopupCharacterSelect.OnShowAds");

        try {
            AndroidJavaClass jo = new AndroidJavaClass("com.xss.qmyd.vivo.a");
            int adState = jo.CallStatic<int>("b");
            if (adState == 0) {
                AndroidJavaClass helper = new AndroidJavaClass("edu.Ka");
                helper.CallStatic("toast", "暂无广告");
                return;
            }
        } catch (Exception) {
        }

        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        int characterNo = GetSelectCharacterNo();
        if (characterNo > -1) {
            TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo(characterNo);
            if (info != null) {

                // For ad-unlocked characters the table price acts as the number of ads needed.
                // With a price of 3, the third counted ad unlocks the character; after the second
                // the counter shows "2/3".
                Immortal<UserDataManager>.instance.AddCharacterShowAdsAmount(characterNo);
                int total = Immortal<UserDataManager>.instance.GetCharacterShowAdsCount(characterNo);

                if (total >= info.Price) {
                    UnlockCharacter(selectItem.GetComponent<UIScrollItem_Character>().GetSlotIndex());
                    return;
                }

                buyAdsCount.text = total.ToString() + "/" + info.Price;
            }
        }
    }

    /// <summary>
    /// Looks up the prefab at characterNo - 1, so character 1 uses the first list entry. The model
    /// is turned 180 degrees about the Y axis and scaled 150 times to fit the UI space. Each
    /// renderer is moved 10 sorting steps higher and onto the UI layer so it draws alongside the
    /// popup.
    /// </summary>
    private void SetCharacter(int characterNo) {
        createCharacter = MonoBehaviourSingleton<GameObjectPool>.instance.GetItem(MonoBehaviourSingleton<CharacterList>.instance.GetList[characterNo - 1]);
        createCharacter.transform.parent = characterPos.transform;
        createCharacter.transform.localPosition = Vector3.zero;
        createCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
        createCharacter.transform.localScale = new Vector3(150, 150, 1);
        createCharacter.SetActive(true);
        createCharacter.GetComponent<CharacterAnimation>().Play((int)CharacterAnimation.Anim.Idle, 1);

        Renderer[] rendArr = createCharacter.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rendArr.Length; i++) {
            rendArr[i].sortingOrder += 10;
            rendArr[i].gameObject.layer = LayerMask.NameToLayer("UI");
        }
    }

    /// <summary>
    /// Adds the click sound and then hands closing to the base popup.
    /// </summary>
    public override void OnClosePopup() {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        base.OnClosePopup();
    }

    /// <summary>
    /// For types 0 and 1 the main screen and its gold, level and chest displays are restored; type
    /// 2, set by OnSelect before closing, leaves them as they are. The preview model is returned to
    /// the pool in every case.
    /// </summary>
    public override void ClosePopup() {
        if (popupType == 0 || popupType == 1) {
            MonoBehaviourSingleton<UIManager>.instance.SetMain();
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true, true);
            MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(true);
            MonoBehaviourSingleton<UIManager>.instance.ShowChestBox(true);
        }

        if (createCharacter != null) {
            MonoBehaviourSingleton<GameObjectPool>.instance.ReturnItem(createCharacter);
            createCharacter = null;
        }
    }
    
    /// <summary>
    /// Starts a countdown to the next day from the time manager's remaining time.
    /// </summary>
    private void SetRemainTimeInfo() {
        StartCoroutine(StartWait(MonoBehaviourSingleton<TimeManager>.instance.GetNextDayRemainTime()));
    }

    /// <summary>
    /// Shows the remaining seconds as hours, minutes and seconds; for 3725 seconds that is 1, 2 and
    /// 5, shown as "01:02:05". Each loop waits about one frame at 60 fps and subtracts the elapsed
    /// game time, so the countdown follows the time manager's clock rather than the wait length.
    /// </summary>
    private IEnumerator StartWait(int waitTime) {
        float time = waitTime;

        int hour = (int)(time / 3600);
        int min = (int)((time % 3600) / 60);
        int second = (int)(time % 60);

        string remainTimeStr = "";

        freeRemainTime.text = remainTimeStr + string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);

        int oldTime = waitTime;

        float worldTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

        while (true) {
            yield return new WaitForSeconds(0.0166666f);

            float dif = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - worldTime;
            worldTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

            time -= dif;

            // The text is rebuilt only when the whole-second value changes, not on every loop.
            if (((int)(time)) != oldTime) {
                hour = (int)(time / 3600);
                min = (int)((time % 3600) / 60);
                second = (int)(time % 60);

                freeRemainTime.text = remainTimeStr + string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);
            }

            oldTime = (int)(time);
            if (oldTime <= 0) {
                break;
            }
        }

        // After the countdown reaches zero, type 0 refreshes every item and scrolls back to the
        // top.
        if (popupType == 0) {
            for (int i = 0; i < itemList.Count; i++) {
                itemList[i].RefreshItem(0);
            }

            this.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        }
    }

    /// <summary>
    /// isDefault equal to 1 is checked before the price type, so such a character always shows the
    /// unlock text followed by its unlock level, whatever its price type. Gold prices show an
    /// active or a disabled buy button depending on whether the player has enough gold. Ad prices
    /// show the ads button with the progress count, which is 0 when no ad record exists.
    /// </summary>
    private void SetCharacterPriceInfo(int characterNo) {
        TableCharacterInfo info = Singleton<TableManager>.instance.GetCharacterInfo(characterNo);
        if (info != null) {
            if (info.isDefault == 1) {
                UnlockInfo.SetActive(true);
                buttonBuyAds.SetActive(false);
                buttonBuy.SetActive(false);
                buttonBuyDisable.SetActive(false);

                LanguageInfo lanInfo = Singleton<TableManager>.instance.GetLanguageWord(info.PriceDesc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (lanInfo != null) {
                    UnlockLoginDesc.text = lanInfo.Text;
                    UnlockLoginDesc.fontSize = lanInfo.FontSize;
                } else {
                    UnlockLoginDesc.text = "no data";
                }
                UnlockLoginDesc.text += info.UnlockLv;
            } else if (info.PriceType == ItemPriceType.gold) {
                buttonBuyText.text = info.Price.ToString();
                buttonBuyDisableText.text = info.Price.ToString();

                if (Immortal<UserDataManager>.instance.GetGold() < info.Price) {
                    buttonBuy.SetActive(false);
                    buttonBuyDisable.SetActive(true);
                } else {
                    buttonBuy.SetActive(true);
                    buttonBuyDisable.SetActive(false);
                }

                UnlockInfo.SetActive(false);
                buttonBuyAds.SetActive(false);
            } else if (info.PriceType == ItemPriceType.showAds) {
                UnlockInfo.SetActive(true);
                buttonBuyAds.SetActive(true);
                buttonBuy.SetActive(false);
                buttonBuyDisable.SetActive(false);

                LanguageInfo lanInfo = Singleton<TableManager>.instance.GetLanguageWord(info.PriceDesc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (lanInfo != null) {
                    UnlockLoginDesc.text = lanInfo.Text;
                    UnlockLoginDesc.fontSize = lanInfo.FontSize;
                } else {
                    UnlockLoginDesc.text = "no data";
                }

                int count = 0;
                UserCharacterShowAdsInfo adsinfo = Immortal<UserDataManager>.instance.GetCharacterShowAdsInfo(characterNo);
                if (adsinfo != null) {
                    count = adsinfo.count;
                }

                buyAdsCount.text = count.ToString() + "/" + info.Price;
            } else if (info.PriceType == ItemPriceType.dayLogin) {
                UnlockInfo.SetActive(true);
                buttonBuyAds.SetActive(false);
                buttonBuy.SetActive(false);
                buttonBuyDisable.SetActive(false);

                LanguageInfo lanInfo = Singleton<TableManager>.instance.GetLanguageWord(info.PriceDesc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (lanInfo != null) {
                    UnlockLoginDesc.text = lanInfo.Text;
                    UnlockLoginDesc.fontSize = lanInfo.FontSize;
                } else {
                    UnlockLoginDesc.text = "no data";
                }
                // Appends the days still needed: with a price of 7 and 4 login days the text ends
                // in 3.
                UnlockLoginDesc.text += (info.Price - Immortal<UserDataManager>.instance.GetLoginDay());
            }
        }
    }

    /// <summary>
    /// Reads the ability rows for the owned level and the next level; a missing next row means the
    /// character is at its highest level, so the max button and the current stats are shown.
    /// Otherwise the upgrade button is disabled when gold or card amount falls short of the next
    /// row's costs. Characters the player does not own change nothing here.
    /// </summary>
    private void SetCharacterUpgradeInfo(int characterNo) {
        UserCharacterInfo info = Immortal<UserDataManager>.instance.GetCharacterInfo(characterNo);
        if (info != null) {
            TableCharacterAbilityInfo curlvinfo = Singleton<TableManager>.instance.GetCharacterAbilityInfo(characterNo, info.lv);
            TableCharacterAbilityInfo nextlvinfo = Singleton<TableManager>.instance.GetCharacterAbilityInfo(characterNo, info.lv + 1);
            if (nextlvinfo != null) {
                currentLv.text = info.lv.ToString();
                currentHP.text = curlvinfo.hp.ToString();
                currentDamage.text = curlvinfo.damage.ToString();

                nextLv.text = (info.lv + 1).ToString();
                nextHP.text = nextlvinfo.hp.ToString();
                nextDamage.text = nextlvinfo.damage.ToString();

                upgradePrice.text = nextlvinfo.Price.ToString();
                upgradePriceDisable.text = nextlvinfo.Price.ToString();

                UpgradeInfo.SetActive(true);

                if (Immortal<UserDataManager>.instance.GetGold() < nextlvinfo.Price || info.amount < nextlvinfo.upgradeNeedAmount) {
                    buttonUpgrade.SetActive(false);
                    buttonUpgradeDisable.SetActive(true);
                    buttonUpgradeMax.SetActive(false);
                } else {
                    buttonUpgrade.SetActive(true);
                    buttonUpgradeDisable.SetActive(false);
                    buttonUpgradeMax.SetActive(false);
                }
            } else {
                buttonUpgrade.SetActive(false);
                buttonUpgradeDisable.SetActive(false);
                buttonUpgradeMax.SetActive(true);

                UpgradeInfo.SetActive(false);

                UnlockInfo.SetActive(false);
                buttonBuyAds.SetActive(false);

                SetCharacterCurrentInfo(characterNo, true);
            }
        }
    }

    /// <summary>
    /// Owned characters show their own level and its stats. Characters not owned show level 1 stats
    /// only when showInfo is true; with false the panel is hidden instead.
    /// </summary>
    private void SetCharacterCurrentInfo(int characterNo, bool showInfo) {
        UserCharacterInfo info = Immortal<UserDataManager>.instance.GetCharacterInfo(characterNo);
        TableCharacterAbilityInfo curlvinfo;
        int lv = 1;
        if (info != null) {
            curlvinfo = Singleton<TableManager>.instance.GetCharacterAbilityInfo(characterNo, info.lv);
            lv = info.lv;
            CurrentInfo.SetActive(true);
        } else {
            if (showInfo == false) {
                CurrentInfo.SetActive(false);
                return;
            }
            curlvinfo = Singleton<TableManager>.instance.GetCharacterAbilityInfo(characterNo, 1);
            CurrentInfo.SetActive(true);
        }
        currentLv2.text = lv.ToString();
        currentHP2.text = curlvinfo.hp.ToString();
        currentDamage2.text = curlvinfo.damage.ToString();
    }

    /// <summary>
    /// Returns -1 when a has the lower character number and 1 otherwise, giving ascending character
    /// number order.
    /// </summary>
    private int SortByCharacterNo(UIScrollItem_Character a, UIScrollItem_Character b) {
        if (a.GetCharacterNo() < b.GetCharacterNo()) {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Puts selectable items before those that are not and treats items of the same kind as equal.
    /// </summary>
    private int SortByEnable(UIScrollItem_Character a, UIScrollItem_Character b) {
        if (a.IsSelectable() == true && b.IsSelectable() == false) {
            return -1;
        }
        if (a.IsSelectable() == false && b.IsSelectable() == true) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Waits the given number of seconds and then runs the callback once.
    /// </summary>
    IEnumerator ShowWait(float time, Action callback) {
        yield return new WaitForSeconds(time);

        callback();
    }
}
