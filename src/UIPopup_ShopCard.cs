/*
 * Shows the rotating card shop. SetCardList regenerates the user's card list once its refresh
 * period has passed, fills the pooled slots by index, and starts StartWait. StartWait is a
 * coroutine that counts the remaining seconds down on a label and calls SetCardList again when it
 * reaches zero. InitList creates the slots once, and SetCardList runs on every enable. While
 * active, the popup also listens to UIMessageProcess for card acquisitions and updates the
 * matching slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

///<summary>
/// 상점 카드 팝업 
/// </summary>
public class UIPopup_ShopCard : UIPopup
{
    private List<UIScrollItem_CardShopItem> itemList = new List<UIScrollItem_CardShopItem>();
    [SerializeField] 
    GameObject contentsParent;
    [SerializeField] 
    GameObject listItem;

    [SerializeField]
    Text cardRefreshRemainTime;

    bool startTimer = false;
    /// <summary>
    /// Remaining seconds as a float, lowered by game-time deltas in StartWait.
    /// </summary>
    float waitTimesecond = 0f;
    double pauseTime = 0;
    double pausedTime = 0;

    bool init = false;
    
    void Awake()
    {
        Immortal<UIMessageProcess>.instance.AddListener(ProcessMessage);
    }

    void OnDestroy()
    {
        // Removes the listener only when CheckInstance reports that an instance exists.
        if (Immortal<UIMessageProcess>.CheckInstance())
            Immortal<UIMessageProcess>.instance.RemoveListener(ProcessMessage);
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 팝업 컨텐츠 리스트 초기화
    /// </summary>
    public void InitList()
    {
        if (init == false)
        {
            init = true;

            // Slots start hidden; SetCardList activates only those it fills.
            for (int i = 0; i < MonoBehaviourSingleton<GameConfig>.instance.GetCardSlotAmount; i++)
            {
                GameObject clone = Instantiate(listItem);
                clone.transform.SetParent(contentsParent.transform);
                itemList.Add(clone.GetComponent<UIScrollItem_CardShopItem>());
                clone.transform.localPosition = Vector3.zero;
                clone.transform.localScale = Vector3.one;
                clone.SetActive(false);
            }
        }
    }

    public void OnEnable()
    {
        SetCardList();
    }

    /// <summary>
    /// 카드 팝업 열기
    /// </summary>
    public void Open()
    {
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false);

        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(false);
    }

    public void SetCardList()
    {
        // Seconds left until the next refresh: last refresh plus period minus now. For example,
        // 1000 + 3600 - 4000 = 600. When the result is zero or less, the list is regenerated and
        // the wait is recomputed from the new refresh time.
        long waittime = Immortal<UserDataManager>.instance.GetShopCardRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() ;

        if (waittime <= 0)
        {
            Immortal<UserDataManager>.instance.SetShopCardList();
            
            waittime = Immortal<UserDataManager>.instance.GetShopCardRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
        }

        Dictionary<int, TableChestShopInfo> chestShopProducts = Singleton<TableManager>.instance.ChestShopProductList;

        List<UserShopCardInfo> cards = Immortal<UserDataManager>.instance.GetShopCardList();

        // Card i fills slot i, so there must be at least as many slots as cards. Only slot 0 is
        // initialized with true. A card with no product entry leaves its slot unchanged.
        for (int i = 0; i < cards.Count; i++)
           {
               if (chestShopProducts.ContainsKey(cards[i].cardNo))
               {
                   TableChestShopInfo product = chestShopProducts[cards[i].cardNo];
                   
                   if (i == 0)
                    {
                        itemList[i].InitItem(product, true);
                    }
                   else
                    {
                        itemList[i].InitItem(product, false);
                   }
                   
                   itemList[i].gameObject.SetActive(true);
                   
                   itemList[i].RefreshItem();
               }
           }

        StartCoroutine(StartWait((int)waittime));
    }

    /// <summary>
    /// 카드 목록 갱신까지 남은 시간 표시 코루틴
    /// </summary>
    IEnumerator StartWait(int waitTime)
    {          
        waitTimesecond = waitTime;
                
        // Splits the seconds for display. For example, 3725 gives 01:02:05.
        int hour = (int)waitTimesecond / 3600;
        int min = (int)(waitTimesecond % 3600) / 60;
        int second = (int)waitTimesecond % 60;

        string remainTimeStr = "";

        LanguageInfo tableInfoLanguage = Singleton<TableManager>.instance.GetLanguageWord(428, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);

        if (tableInfoLanguage != null)
        {
            remainTimeStr = tableInfoLanguage.Text;
            cardRefreshRemainTime.fontSize = tableInfoLanguage.FontSize;
        }
        else
        {
            remainTimeStr = "no data";
        }

        cardRefreshRemainTime.text = remainTimeStr + string.Format("{0:D2}",hour) + ":" + string.Format("{0:D2}",min) + ":" + string.Format("{0:D2}",second);

        int currentTime = waitTime;

        float time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

        // About every 1/60 second, subtracts the elapsed game time and redraws the label only when
        // the whole second changes. The loop ends once the truncated remainder reaches 0 or below,
        // and then SetCardList refreshes the list.
        do
        {
            yield return new WaitForSeconds(0.0166666f);

            float dt = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;

            time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

            waitTimesecond -= dt;

            if ((int)waitTimesecond != currentTime)
            {
                hour = (int)waitTimesecond / 3600;
                min = (int)(waitTimesecond % 3600) / 60;
                second = (int)waitTimesecond % 60;

                cardRefreshRemainTime.text = remainTimeStr + string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);
            }
            
            currentTime = (int)waitTimesecond;
        } while (currentTime > 0);

        SetCardList();
    }

    public void ProcessMessage(UIMessage message)
    {
        // Messages are ignored while the popup is inactive.
        if (this.gameObject.activeSelf == false)
            return;

        switch (message.messageID)
        {
            case UIMessageDefine.AccuieCardCharacter:
                {
                    AddCharacterCard(message.param1, message.param2, message.param3);
                        break;
                }
        }
    }

    /// <summary>
    /// Updates every slot showing that character, not just the first one found.
    /// </summary>
    void AddCharacterCard(int characterNo, int currentAmount, int addAmount)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].GetItemNo() == characterNo)
            {
                itemList[i].UpdateCardAmount(currentAmount, addAmount);
            }
        }        
    }

    public void OnClose()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();

        OnClosePopup();
    }

    public override void ClosePopup()
    {
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true);

        MonoBehaviourSingleton<UIManager>.instance.ShowLvExp(true);
    }
}
