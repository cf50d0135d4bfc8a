/*
 * Drives the game's screen layer. SetMain shows the lobby view and GamePlayStart shows the match
 * view, and popups open through UIPopupManager. During a match it places HP bars, gem indicators,
 * damage numbers and the aim and joystick guides over the action. Awake builds fixed pools of
 * these widgets, and per-player calls index into them by player index, so InitHP must run before
 * SetHP moves a bar. Positions go from the main camera's screen space into the serialized UI
 * camera's world space, with z copied from this object. Timed messages run as coroutines that hide
 * their widget when done, and UIMessageProcess broadcasts arrive in ProcessMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The shown code also reaches itself through MonoBehaviourSingleton&lt;UIManager&gt;.instance, in
/// OnGameStart, OpenChangeNickName and ProcessMessage.
/// </summary>
public class UIManager : MonoBehaviourSingleton<UIManager>
{
    /// <summary>
    /// The UI camera. Every placement converts into its world space, while Camera.main supplies the
    /// game-view screen position.
    /// </summary>
    [SerializeField] Camera camera;
    [SerializeField] UIGoldGem UI_GoldGem;
    [SerializeField] UIPopupManager UI_Popup;
    [SerializeField] GameObject UI_Main;
    [SerializeField] GameObject lobbyStage;
    [SerializeField] UIScrollView_LobbyCharacter lobbyCharacterList;
    [SerializeField] UIMainChestBox chestBox;
    [SerializeField] GameObject buttonGameStart;
    [SerializeField] GameObject buttonRanking;
    [SerializeField] GameObject buttonCardShop;
    [SerializeField] GameObject buttonCharacter;
    [SerializeField] Text MyRankText;
    [SerializeField] UIUserLv LvExp;
    [SerializeField] GameObject NickName;
    [SerializeField] Text NickNameText;

    [SerializeField] GameObject UI_Play;
    [SerializeField] GameObject buttonConinue;

    [SerializeField] GameObject HP_UI;
    [SerializeField] GameObject HP_UIText;
    [SerializeField] GameObject HP_Base;
    [SerializeField] GameObject HP_BaseText;
    [SerializeField] GameObject Gem_Indicator;
    [SerializeField] GameObject Gem_IndicatorText;
    [SerializeField] GameObject Indicator_Base;
    [SerializeField] GameObject Indicator_BaseText;

    [SerializeField] Text txtAlarm;

    [SerializeField] GameObject gameTime;
    [SerializeField] Color32 gameTimeNormalColor;
    [SerializeField] Color32 gameTimeWarningColor;
    [SerializeField] Text gameTimeText;
    [SerializeField] GameObject joystickGuide;

    [SerializeField] GameObject AimGuide;
    [SerializeField] GameObject AimGuideImg;

    [SerializeField] GameObject hpAlert;

    [SerializeField] GameObject kill_Info;
    [SerializeField] GameObject killInfo_Base;

    [SerializeField] GameObject PlayerRecord_Base;

    [SerializeField] Text killedMessage;
    [SerializeField] Image killUserImg;
    [SerializeField] Text killUserLv;
    [SerializeField] Text killMessage;

    [SerializeField] GameObject KillCount;
    [SerializeField] Text KillCountText;

    [SerializeField] GameObject DamageUIBlue;
    [SerializeField] GameObject DamageUIRed;

    /// <summary>
    /// Three parallel arrays indexed alike. SetGemBonusMultiply writes both text arrays at each
    /// index of GemBonusMultiply, so they need at least as many entries.
    /// </summary>
    [SerializeField] GameObject[] GemBonusMultiply;
    [SerializeField] Text[] GemBonusMultiplyText;
    [SerializeField] Text[] GemBonusMultiplyText2;

    [SerializeField] GameObject HPGuide;

    /// <summary>
    /// The bar and text pools run in parallel: entry i of each belongs to the player with index i,
    /// and each holds 30 entries after Awake.
    /// </summary>
    List<UIHPInfo> HPUIList = new List<UIHPInfo>();
    List<UIHPInfo> HPUITextList = new List<UIHPInfo>();

    List<UIIndicator> IndicatorList = new List<UIIndicator>();
    List<UIIndicator> IndicatorTextList = new List<UIIndicator>();

    List<UIPlayerkillInfo> UIKillList = new List<UIPlayerkillInfo>();
    /// <summary>
    /// Counts the kill entries now shown. SetKillInfo raises it, and each entry lowers it through
    /// HideKillInfo when its timer ends.
    /// </summary>
    int shownKillInfoCount = 0;

    List<UIPlayerRecord> UIPlayerRecordList = new List<UIPlayerRecord>();
    List<Vector3> UIPlayerRecordListPosList = new List<Vector3>();

    /// <summary>
    /// Holds only free damage numbers. ShowDamageUI removes an entry while it is on screen and
    /// appends it back afterwards.
    /// </summary>
    List<GameObject> DamageUIBlueList = new List<GameObject>();
    List<GameObject> DamageUIRedList = new List<GameObject>();
    /// <summary>
    /// Handles of the running hide timers, kept so that a repeated call can stop the earlier timer.
    /// </summary>
    Coroutine hpAlertCo;
    Coroutine killedMessageCo;
    Coroutine killMessageCo;

    public UIGoldGem GetGoldGem { get { return UI_GoldGem; } }
    public UIUserLv GetLvExp { get { return LvExp; } }
    public UIPopupManager GetPopup { get { return UI_Popup; } }


    void Awake()
    {
        //Hp Instantiate, 혹시모를 갯수를 대비해서 30개 생성함
        for (int i = 0; i < 30; ++i)
        {
            // Bars and their texts go under separate base objects, and each clone takes its base's
            // scale. All start hidden until InitHP.
            GameObject hpObj = Instantiate(HP_UI.gameObject);
            hpObj.transform.SetParent(HP_Base.transform);
            hpObj.transform.localScale = HP_Base.transform.localScale;
            hpObj.SetActive(false);

            HPUIList.Add(hpObj.GetComponent<UIHPInfo>());

            GameObject hpTextObj = Instantiate(HP_UIText.gameObject);
            hpTextObj.transform.SetParent(HP_BaseText.transform);
            hpTextObj.transform.localScale = HP_BaseText.transform.localScale;
            hpTextObj.SetActive(false);

            HPUITextList.Add(hpTextObj.GetComponent<UIHPInfo>());
        }

        for (int i = 0; i < 30; ++i)
        {
            // Same pairing for gem indicators; they stay hidden until SetIndicator uses them.
            GameObject indicatorObj = Instantiate(Gem_Indicator.gameObject);
            indicatorObj.transform.SetParent(Indicator_Base.transform);
            indicatorObj.transform.localScale = Indicator_Base.transform.localScale;
            indicatorObj.SetActive(false);

            IndicatorList.Add(indicatorObj.GetComponent<UIIndicator>());

            GameObject indicatorObjText = Instantiate(Gem_IndicatorText.gameObject);
            indicatorObjText.transform.SetParent(Indicator_BaseText.transform);
            indicatorObjText.transform.localScale = Indicator_BaseText.transform.localScale;
            indicatorObjText.SetActive(false);

            IndicatorTextList.Add(indicatorObjText.GetComponent<UIIndicator>());
        }

        // Ten kill feed entries, which caps how many SetKillInfo can show at once.
        for (int i = 0; i < 10; ++i)
        {
            GameObject killObj = Instantiate(kill_Info.gameObject);
            killObj.transform.SetParent(killInfo_Base.transform);
            killObj.transform.localScale = killInfo_Base.transform.localScale;
            killObj.SetActive(false);

            UIKillList.Add(killObj.GetComponent<UIPlayerkillInfo>());
        }

        // Rank records come from the children already under PlayerRecord_Base, in child order, so
        // SetRank's rank 1 maps to child 0.
        for (int i = 0; i < PlayerRecord_Base.transform.childCount; ++i)
        {
            UIPlayerRecordList.Add(PlayerRecord_Base.transform.GetChild(i).GetComponent<UIPlayerRecord>());
            UIPlayerRecordListPosList.Add(PlayerRecord_Base.transform.GetChild(i).transform.localPosition);
        }

        // The template itself joins the pool. It is hidden first, so each of its 10 clones also
        // starts hidden, giving 11 entries per color.
        DamageUIBlueList.Add(DamageUIBlue);
        DamageUIBlue.SetActive(false);
        for (int i = 0; i < 10; ++i)
        {
            GameObject DamageUI = Instantiate(DamageUIBlue);
            DamageUI.transform.SetParent(DamageUIBlue.transform.parent);
            DamageUI.transform.localScale = DamageUIBlue.transform.localScale;

            DamageUIBlueList.Add(DamageUI);
        }

        DamageUIRedList.Add(DamageUIRed);
        DamageUIRed.SetActive(false);
        for (int i = 0; i < 10; ++i)
        {
            GameObject DamageUI = Instantiate(DamageUIRed);
            DamageUI.transform.SetParent(DamageUIRed.transform.parent);
            DamageUI.transform.localScale = DamageUIRed.transform.localScale;

            DamageUIRedList.Add(DamageUI);
        } 

        // Placement code copies this object's z into each widget, so this keeps that z at 0.
        transform.position = new Vector3(1000, 0, 0);

        // Subscribes for the life of the object; OnDestroy removes the listener.
        Immortal<UIMessageProcess>.instance.AddListener(ProcessMessage);
        Debug.Log("====>UIManager.Awake");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The listener is removed only when CheckInstance reports a live message process.
        if (Immortal<UIMessageProcess>.CheckInstance())
            Immortal<UIMessageProcess>.instance.RemoveListener(ProcessMessage);
    }

    // Start is called before the first frame update
    void Start() { }
    
    // Update is called once per frame
    void Update()
    {
        // device BackButton
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape, the device back key, first tries to close a popup. A static exit method on a
            // Java class is called only when GoToBack returns false.
            if (GoToBack() == false)
            {
                AndroidJavaClass jc = new AndroidJavaClass("edu.Ka");
                jc.CallStatic("exit"); 
            }
        }
    }

    public void OnDisable()
    {
        // Resets the root position again whenever the object is disabled.
        transform.position = new Vector3(1000, 0, 0);
    }

    public void InitUI()
    {
        lobbyCharacterList.InitList();

        UI_Popup.Init();

        // Clears match widgets left over from an earlier session; SetMain then shows the lobby,
        // and the nickname and gold are read from UserDataManager.
        SetAlarm("");
        buttonConinue.SetActive(false);

        hpAlert.SetActive(false);

        joystickGuide.SetActive(false);

        AimGuide.SetActive(false);

        gameTime.SetActive(false);

        SetMain();

        SetNickNameInfo();

        GetGoldGem.SetGold(Immortal<UserDataManager>.instance.GetGold());
    }

    public void ShowGoldGem(bool enable)
    {
        UI_GoldGem.gameObject.SetActive(enable);
    }

    public void ShowLvExp(bool enable)
    {
        LvExp.gameObject.SetActive(enable);
    }

    public void ShowChestBox(bool enable)
    {
        chestBox.gameObject.SetActive(enable);
    }

    public void SetMain()
    {
        UI_Main.SetActive(true);
        UI_Play.SetActive(false);
        // The play controller is switched off while the lobby is up; GamePlayStart turns it back
        // on.
        MonoBehaviourSingleton<PlayController>.instance.SetEnable(false);

        ShowGoldGem(true);
        ShowLvExp(true);
        UI_GoldGem.SetEnable(true);

        // The character list is rebuilt before it is shown.
        SetLobbyCharacter();
        ShowLobbyCharacter(true);
        ShowLobbyStage(true);

        SetMyRank();
        ShowChestBox(true);
        chestBox.SetInfo();

        // Hides all per-match widgets, so a return from a match shows none of them.
        ResetPlayUI();

        SetGemBonusMultiply();

        LvExp.SetInfo(Immortal<UserDataManager>.instance.GetGrade(), Immortal<UserDataManager>.instance.GetExp());
    }

    public void SetLobbyCharacter()
    {
        lobbyCharacterList.SetCharacterList();
    }
    
    public void ShowLobbyCharacter(bool enable)
    {
        lobbyCharacterList.gameObject.SetActive(enable);
    }

    public void ShowLobbyStage(bool enable)
    {
        lobbyStage.SetActive(enable);
    }

    public void OnGameStart()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        
        ShowLobbyCharacter(false);

        // Opens the same character select popup as OnCharacterList, with argument 1 instead of 0.
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CharacterSelect(1);
    }

    public void GamePlayStart()
    {
        UI_Main.SetActive(false);

        ShowLobbyCharacter(false);
        ShowLobbyStage(false);

        ShowGoldGem(false);
        ShowLvExp(false);

        UI_GoldGem.SetEnable(false);

        UI_Play.SetActive(true);

        MonoBehaviourSingleton<PlayController>.instance.SetEnable(true);
        // Kill messages and the kill counter start hidden; SetKilledUserInfo, SetKillUserInfo and
        // SetKillCount show them again.
        killedMessage.gameObject.SetActive(false);
        killMessage.gameObject.SetActive(false);
        KillCount.SetActive(false);
    }

    public void OnCharacterList()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        // The lobby characters are hidden before the popup opens over them.
        ShowLobbyCharacter(false);
        UI_Popup.OpenPopup_CharacterSelect(0);
    }

    public void OnCardShop()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        
        UI_Popup.OpenPopup_ShopCard();
    }

    public void OnSetting()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        UI_Popup.OpenPopup_Setting();
    }

    void SetMyRank()
    {
        MyRankText.text = "客服qq:10000000";
    }

    public void OnShowRank()
    {
        UI_Popup.OpenPopup_Ranking();
    }

    public void OnPlayEnd()
    {
    }

    public Vector3 GetScreenToWorldPosition(Vector3 screenPos)
    {
        // Uses the UI camera, not Camera.main.
        return camera.ScreenToWorldPoint(screenPos);
    }

    public Vector3 GetWorldToScreenPosition(Vector3 screenPos)
    {
        return camera.WorldToScreenPoint(screenPos);
    }

    public void ResetPlayUI()
    {
        // Loops over HPUIList's count and indexes HPUITextList with the same i, so both pools must
        // keep equal length.
        for (int i = 0; i < HPUIList.Count; i++)
        {
            HPUIList[i].gameObject.SetActive(false);
            HPUITextList[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < UIPlayerRecordList.Count; i++)
        {
            UIPlayerRecordList[i].gameObject.SetActive(false);
        }

        HPGuide.SetActive(false);

        HideIndicator();
    }

    public void HideIndicator()
    {
        for (int i = 0; i < IndicatorList.Count; i++)
        {
            IndicatorList[i].gameObject.SetActive(false);
            IndicatorTextList[i].gameObject.SetActive(false);
        }
    }

    public void InitHP(PlayerID playerID, int playerIndex, string nickName)
    {
        // playerIndex must lie within 0 to 29, the pool size built in Awake.
        HPUIList[playerIndex].SetTeam(playerID);

        HPUIList[playerIndex].gameObject.SetActive(true);

        HPUITextList[playerIndex].gameObject.SetActive(true);
        HPUITextList[playerIndex].SetNickName(nickName);
    }

    public void RemoveHP(PlayerID playerID, int playerIndex)
    {
        HPUIList[playerIndex].gameObject.SetActive(false);

        HPUITextList[playerIndex].gameObject.SetActive(false);

        // Player index 0 owns the low HP guide, so removing that player hides the guide too.
        if(playerIndex == 0)
        {
            HPGuide.SetActive(false);
        }
    }

    public void SetHP(PlayerID playerID, int playerIndex, float hp, Vector3 pos)
    {
        UIHPInfo HPui = HPUIList[playerIndex];
        UIHPInfo HPUIText = HPUITextList[playerIndex];

        // A bar not yet shown by InitHP, or hidden by RemoveHP, is left untouched, so late updates
        // do not bring it back.
        if(HPui.gameObject.activeSelf == false)
        {
            return;
        }

        HPui.SetHPInfo(hp);

        // The world position goes to a main camera screen point and then back into UI camera world
        // space. Its z is then replaced with this object's z, so the widget sits at the same depth
        // as the UI root.
        Vector3 worldPos = camera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos));
        worldPos.z = gameObject.transform.position.z;
        HPui.transform.position = worldPos;
        HPUIText.transform.position = worldPos;

        // Only index 0 drives HPGuide. For example, hp 49.9 shows it and hp 50 hides it. The
        // activeSelf checks skip redundant SetActive calls.
        if (playerIndex == 0)
        {
            if(hp < 50.0f)
            {
                if (HPGuide.activeSelf == false)
                {
                    HPGuide.SetActive(true);
                }
            }
            else
            {
                if (HPGuide.activeSelf == true)
                {
                    HPGuide.SetActive(false);
                }
            }
        }
    }

    public void SetGemAmount(PlayerID playerID, int playerIndex, int amount)
    {
        UIHPInfo HPui = HPUIList[playerIndex];
        UIHPInfo HPUIText = HPUITextList[playerIndex];

        // The gem amount goes to both the bar and the text, whether or not they are shown.
        HPui.SetGemAmount(amount);
        HPUIText.SetGemAmount(amount);
    }

    public void SetDebugInfo(PlayerID playerID, int playerIndex, string info)
    {
    }

    public void SetIndicator(int index, int amount, Vector3 pos)
    {
        // index selects one of 30 indicator pairs. Both are shown on first use and stay shown
        // until HideIndicator, and only the text widget receives the amount.
        UIIndicator indicator = IndicatorList[index];
        UIIndicator indicatorText = IndicatorTextList[index];

        if(indicator.gameObject.activeSelf == false)
        {
            indicator.gameObject.SetActive(true);
        }

        if (indicatorText.gameObject.activeSelf == false)
        {
            indicatorText.gameObject.SetActive(true);
        }

        // 맨 왼쪽 맨 아래 0.0, 0.0 맨 오른쪽 맨 위 1.0, 1.0
        Vector3 worldPos = camera.ViewportToWorldPoint(pos);
        worldPos.z = gameObject.transform.position.z;
        indicator.transform.position = worldPos;
        indicatorText.transform.position = worldPos;

        indicatorText.SetGemAmount(amount);
    }

    public void SetJoystickGuideEnable(bool enable)
    {
        joystickGuide.gameObject.SetActive(enable);
    }

    public void SetJoystickGuide(Vector3 pos)
    {
        // Main camera world point to screen, then into UI camera world space.
        pos = Camera.main.WorldToScreenPoint(pos);

        Vector3 worldPos = camera.ScreenToWorldPoint(pos);

        // Knob offsets shorter than 0.05 count as rest and hide the guide. Otherwise the guide
        // sits at the given position plus the knob offset, added in UI world units.
        if (MonoBehaviourSingleton<PlayController>.instance.GetMoveKnobPoint().magnitude < 0.05f)
        {
            joystickGuide.gameObject.SetActive(false);
            return;
        }
        
        joystickGuide.gameObject.SetActive(true);

        worldPos += MonoBehaviourSingleton<PlayController>.instance.GetMoveKnobPoint();
        worldPos.z = gameObject.transform.position.z;

        joystickGuide.transform.position = worldPos;
    }

    public void SetAimGuideUI(string img, float scale)
    {
        AimGuide.transform.localScale = Vector3.one * scale;

        // img is a Resources path. Resources.Load returns null when nothing is found there, which
        // leaves the Image without a sprite.
        AimGuideImg.GetComponent<Image>().sprite = Resources.Load<Sprite>(img);
    }

    public void SetAimGuideColor(bool enable)
    {
        if (enable)
        {
            AimGuide.GetComponent<Image>().color = MonoBehaviourSingleton<UIConfig>.instance.aimEnableColor;
        }
        else
        {
            AimGuide.GetComponent<Image>().color = MonoBehaviourSingleton<UIConfig>.instance.aimDisableColor;
        }
    }

    public void SetAimGuideEnable(bool enable)
    {
        AimGuide.SetActive(enable);
    }

    public void SetAimGuidePos(Vector3 pos, float degree)
    {
        // Skipped while hidden, so position and rotation are only updated for a visible guide.
        if (AimGuide.activeSelf == false)
            return;

        pos = Camera.main.WorldToScreenPoint(pos);

        Vector3 worldPos = camera.ScreenToWorldPoint(pos);
        worldPos.z = gameObject.transform.position.z;

        AimGuide.transform.position = worldPos;

        // Only the z Euler angle is replaced by degree; x and y keep the current rotation.
        Vector3 angle = AimGuide.transform.rotation.eulerAngles;
        angle.z = degree;

        AimGuide.transform.eulerAngles = angle;
    }

    public void SetAlarm(string txt)
    {
        txtAlarm.text = txt;
    }

    /// <summary>
    /// Callback for the continue button. ShowContinue replaces it, and OnContinue neither clears it
    /// nor hides the button.
    /// </summary>
    System.Action continueNext = default;
    public void ShowContinue(System.Action continueNext)
    {
        this.continueNext = continueNext;

        buttonConinue.SetActive(true);
    }

    public void OnContinue()
    {
        if (continueNext != null)
        {
            continueNext();
        }
    }

    public void OnPlayStart()
    {
    }

    public void ShowGameTime(bool enable)
    {
        gameTime.SetActive(enable);
        if (enable)
        {
            gameTimeText.color = gameTimeNormalColor;
            // Each time the timer is shown, the color returns to normal and the scale to the
            // tween's From value, undoing the warning look of an earlier match.
            gameTimeText.transform.localScale = gameTimeText.GetComponent<TweenCurveScale>().From;
        }
    }

    public void SetGameTime(int remainTime)
    {
        // For example, remainTime 75 gives min 1 and sec 15, shown as 01:15. remainTime 8 shows
        // just 8 in the warning color and replays the scale tween on every call.
        int min = remainTime / 60;
        int sec = remainTime % 60;

        // Once set, the warning color stays until ShowGameTime(true) restores the normal one.
        if(remainTime <= 10)
        {
            gameTimeText.color = gameTimeWarningColor;
        }

        string timeText;
        if (min == 0 && sec <= 10)
        {
            timeText = sec.ToString();

            gameTimeText.GetComponent<TweenCurveScale>().Play();
        }
        else
        {
            timeText = string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec);
        }

        gameTimeText.text = timeText;
    }

    public void SetKillInfo(string killUserName, string KilledUserName)
    {
        // When all ten entries are shown, the new kill is dropped, not queued.
        if (shownKillInfoCount == UIKillList.Count)
            return;

        // The first hidden entry is taken; the index counts the shown entries, and HideKillInfo
        // steps it back when one hides itself.
        UIPlayerkillInfo killInfo = UIKillList.Find(k => k.gameObject.activeSelf == false);
        shownKillInfoCount++;
        killInfo.gameObject.SetActive(true);
        killInfo.SetInfo(killUserName, KilledUserName);
    }

    public void HideKillInfo()
    {
        shownKillInfoCount--;
    }

    public void SetRank(int playerIndex, int rank, string name, int amount, int killCount)
    {
        // rank is 1-based and must stay within the number of record children; rank 1 fills the
        // first record.
        if(UIPlayerRecordList[rank-1].gameObject.activeSelf == false)
        {
            UIPlayerRecordList[rank - 1].gameObject.SetActive(true);
        }

        UIPlayerRecordList[rank - 1].SetRankInfo(rank, name, amount, killCount);
    }

    public void SetHPAlert()
    {
        // Each call restarts the half-second timer, so rapid calls keep the alert up until 0.5 s
        // after the last one.
        if (hpAlertCo != null)
        {
            StopCoroutine(hpAlertCo);
        }

        hpAlert.SetActive(true);
        hpAlertCo = StartCoroutine(ShowWait(0.5f, delegate
        {
            hpAlert.SetActive(false);
        }));
    }

    public void SetKilledUserInfo(string nickName, int characterNo, int lv)
    {
        killedMessage.gameObject.SetActive(true);
        killedMessage.text = "您被 " + nickName + "击败";

        // When the table has no entry for characterNo, the image keeps whatever sprite it showed
        // before.
        TableCharacterInfo characterInfo = Singleton<TableManager>.instance.GetCharacterInfo(characterNo);
        if( characterInfo != null)
        {
            killUserImg.sprite = Resources.Load<Sprite>(characterInfo.UI);
        }
        
        killUserLv.text = lv.ToString();

        // A repeated message restarts its hide timer, so an earlier timer cannot hide a newer
        // message early.
        if (killedMessageCo != null)
        {
            StopCoroutine(killedMessageCo);
        }
        killedMessageCo = StartCoroutine(ShowWait(3.0f, delegate
        {
            killedMessage.gameObject.SetActive(false);
        }));
    }

    public void SetKillUserInfo(string myName, string enemyName)
    {
        killMessage.gameObject.SetActive(true);

        killMessage.text = enemyName + " 被 " + myName + "击败";

        if (killMessageCo != null)
        {
            StopCoroutine(killMessageCo);
        }
        killMessageCo = StartCoroutine(ShowWait(2.0f, delegate
        {
            killMessage.gameObject.SetActive(false);
        }));
    }

    private IEnumerator ShowWait(float time, Action callback)
    {
        // WaitForSeconds counts scaled time, so the delay stretches when the time scale drops.
        yield return new WaitForSeconds(time);
        callback();
    }

    public void SetKillCount(int count)
    {
        // A count of 0 or below changes nothing, leaving the counter hidden or showing its last
        // value.
        if (count > 0)
        {
            if (KillCount.activeSelf == false)
            {
                KillCount.SetActive(true);
            }

            KillCountText.text = count.ToString();
        }
    }

    public void SetDamageUI(PlayerID team, int damage, Vector3 hitPos)
    {
        // Each hit gets its own coroutine, so several numbers can be on screen at once.
        StartCoroutine(ShowDamageUI(team, damage, hitPos));
    }

    private IEnumerator ShowDamageUI(PlayerID team, int damage, Vector3 hitPos)
    {
        float waitTime = 0.0f;
        float time = 0.5f;

        GameObject damageUI;
        List<GameObject> list;
        // PlayerID.red draws from the DamageUIBlue pool and any other team from the DamageUIRed
        // pool. An empty pool gets one more clone, so the pools grow under load and never shrink.
        if (team == PlayerID.red)
        {
            if (DamageUIBlueList.Count == 0)
            {
                GameObject DamageUI = Instantiate(DamageUIBlue);
                DamageUI.transform.SetParent(DamageUIBlue.transform.parent);
                DamageUI.transform.localScale = DamageUIBlue.transform.localScale;

                DamageUIBlueList.Add(DamageUI);
            }

            list = DamageUIBlueList;
        }
        else
        {
            if (DamageUIRedList.Count == 0)
            {
                GameObject DamageUI = Instantiate(DamageUIRed);
                DamageUI.transform.SetParent(DamageUIRed.transform.parent);
                DamageUI.transform.localScale = DamageUIRed.transform.localScale;

                DamageUIRedList.Add(DamageUI);
            }

            list = DamageUIRedList;
        }

        // The first free entry is taken out of the pool while in use, so overlapping hits never
        // share an object.
        damageUI = list[0];
        list.RemoveAt(0);

        Vector3 worldPos = camera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(hitPos));
        worldPos.z = gameObject.transform.position.z;
        damageUI.transform.position = worldPos;

        damageUI.SetActive(true);
        damageUI.GetComponent<Text>().text = damage.ToString();

        damageUI.GetComponent<TweenCurveScale>().Play();

        // Lifetime is measured in TimeManager game time, polled about 60 times a second. The loop
        // adds each measured step until 0.5 has passed; for example, steps of 0.0167 end after the
        // 30th.
        float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
        do
        {
            yield return new WaitForSeconds(0.016666f);

            float delta = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - checkTime;
            checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
            waitTime += delta;
        } while (waitTime < time);

        damageUI.SetActive(false);

        // Goes back to the end of the pool, so the next hit takes the entry that has been free
        // longest.
        list.Add(damageUI);
    }

    void SetNickNameInfo()
    {
        // An empty nickname hides the nickname panel; any other value is shown as is.
        if(string.Compare(Immortal<UserDataManager>.instance.GetNickName(), "") == 0)
        {
            NickName.SetActive(false);
        }
        else
        {
            NickName.SetActive(true);
            NickNameText.text = Immortal<UserDataManager>.instance.GetNickName();
        }
    }

    public void OpenChangeNickName()
    {
        // The popup opens only when UserDataManager allows a nickname change; otherwise the call
        // does nothing.
        if (Immortal<UserDataManager>.instance.ChangeNickNameEnable())
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChangeNickName();
        }
    }

    public void ProcessMessage(UIMessage message)
    {
        // Message IDs not listed here are ignored.
        switch (message.messageID)
        {
            case UIMessageDefine.MyRankLoad:
                SetMyRank();
                MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetRankPoint(MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore);
                break;
            case UIMessageDefine.ChangeNickName:
                SetNickNameInfo();
                break;
            case UIMessageDefine.RefreshLobbyCharacter:
                SetLobbyCharacter();
                break;
            case UIMessageDefine.UpgradeCharacterState:
                lobbyCharacterList.RefreshUpgradeInfo();
                break;
        }
    }

    public bool GoToBack()
    {
        // Returns the popup manager's ClosePopup result, which Update uses to decide whether to
        // call exit.
        return UI_Popup.ClosePopup(true);
    }

    public void SetGemBonusMultiply()
    {
        // Exactly one bonus object is shown, picked by battle count modulo the array length. For
        // example, with 3 entries and 7 battles, index 1 is shown. Every entry's text is still
        // refreshed.
        int index = Immortal<UserDataManager>.instance.GetBattleCount() % GemBonusMultiply.Length;
        for(int i=0;i< GemBonusMultiply.Length; ++i)
        {
            if(i == index)
            {
                GemBonusMultiply[i].SetActive(true);
            }
            else
            {
                GemBonusMultiply[i].SetActive(false);
            }

            int multiply = MonoBehaviourSingleton<GamePlayConfig>.instance.GetGemMultiplyBonus(i);
            GemBonusMultiplyText[i].text = "x" + multiply.ToString();
            GemBonusMultiplyText2[i].text = "x" + multiply.ToString();
        }
    }

    
}
