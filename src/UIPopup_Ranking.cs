/*
 * Shows the online leaderboard: a row with the player's own rank and a paged scroll list of other
 * players. ShowRankData fills the own row from cached RankDataManager values at once. At most once
 * every 20 seconds it also asks the server for the own rank and for page 0 of the list. A loading
 * marker shows until the list reply arrives, and an error marker shows if it fails. ShowNextPage,
 * wired to the scroll view by InitList, appends later pages to the same list, and UpdateMyInfo
 * renames the player's entry in recently loaded data.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIPopup_Ranking : UIPopup {
    [SerializeField]
    private UIScrollItem_RankItem myRankInfo;
    [SerializeField]
    private UIScrollView_Rank scrollViewRank;
    [SerializeField]
    private GameObject error;
    [SerializeField]
    private GameObject loading;

    /// <summary>
    /// Holds every page loaded since the last full refresh, in order; the scroll view receives this
    /// list in SetRankInfo, and UpdateRankInfo is called after later pages are appended.
    /// </summary>
    private List<HighscoreRankUserInfo> itemList = new List<HighscoreRankUserInfo>();
    // 현재 페이지...
    private int currentPage;
    // 최대 페이지를 알아냄...
    private int maxPage = 999999;

    // 데이타 요청했던 시간 체크..
    private float lastRequestTime;


    private bool init;

    private void Awake() {
        error.SetActive(false);
        loading.SetActive(false);
    }

    // Use this for initialization
    private void Start() {
        
    }

    // Update is called once per frame
    private void Update() {

    }

    public void InitList() {
        // Set-up runs only the first time, so repeated calls do not reset the scroll view or
        // register the page callbacks again.
        if (!init) {
            init = true;
            scrollViewRank.InitList();
            scrollViewRank.SetPageCallback(ShowPrevPage, ShowNextPage);
        }
    }

    // 업데이트 데이타 있는지 체크해서 없으면 서버에 요청함..
    public void ShowRankData() {
        HighscoreRankUserInfo myInfo = new HighscoreRankUserInfo();
        myInfo.Rank = MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
        myInfo.UserName = Immortal<UserDataManager>.instance.GetNickName();
        myInfo.CountryCode = Immortal<UserDataManager>.instance.GetCountryCode();
        myInfo.Score = MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore;
        myRankInfo.SetRankInfo(myInfo);

        // Within 20 seconds of the last request, only the own row is refreshed from cache and the
        // shown list is kept: for example, a request at 100s followed by a call at 115s sends
        // nothing, while a call at 121s sends a new request.
        if (Time.realtimeSinceStartup - lastRequestTime < 20f && lastRequestTime > 0) {

        } else {
            // 나의 랭킹 정보 요청..
            MonoBehaviourSingleton<RankDataManager>.instance.RequestGetMyRank(Immortal<UserDataManager>.instance.GetFullUserKey(), (result) => {

                // The same myInfo object is filled again from the updated cache, then MyRankLoad
                // is broadcast.
                myInfo.Rank = MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
                myInfo.UserName = Immortal<UserDataManager>.instance.GetNickName();
                myInfo.CountryCode = Immortal<UserDataManager>.instance.GetCountryCode();
                myInfo.Score = MonoBehaviourSingleton<RankDataManager>.instance.GetMyScore;
                myRankInfo.SetRankInfo(myInfo);

                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.MyRankLoad;
                Immortal<UIMessageProcess>.instance.ProcessMessage(message);
            });

            // The time is stored when the requests are sent, not when they answer, so a failed
            // request also starts the 20-second wait.
            lastRequestTime = Time.realtimeSinceStartup;
            scrollViewRank.gameObject.SetActive(false);

            loading.SetActive(true);

            // Page and list are reset so the reply starts a fresh list from page 0.
            currentPage = 0;
            itemList.Clear();
            MonoBehaviourSingleton<RankDataManager>.instance.RequestGetRankList(Immortal<UserDataManager>.instance.GetFullUserKey(), currentPage, (resultList) => {

                loading.SetActive(false);

                // A null result counts as failure: the error marker shows and the list stays
                // hidden.
                if (resultList != null) {
                    currentPage = resultList.pageCurrent;
                    maxPage = resultList.pageMax;
                    scrollViewRank.gameObject.SetActive(true);
                    itemList.AddRange(resultList.rankUserList);
                    scrollViewRank.SetRankInfo(itemList);
                    error.SetActive(false);
                }
                else {
                    error.SetActive(true);
                }
            });
        }
    }

    private void ShowPrevPage() {

    }

    private void ShowNextPage() {
        // RankingMaxPage caps paging: with a cap of 5, only pages 0 to 4 are requested.
        if (currentPage + 1 >= MonoBehaviourSingleton<RankDataManager>.instance.RankingMaxPage) {
            return;
        }
        currentPage++;
        // A page beyond the server's last page is clamped back to maxPage, and no request is sent.
        if (currentPage > maxPage) {
            currentPage = maxPage;
        } else {
            if (loading.activeSelf) {
                return;
            }
            loading.SetActive(true);
            MonoBehaviourSingleton<RankDataManager>.instance.RequestGetRankList(Immortal<UserDataManager>.instance.GetFullUserKey(), currentPage, (resultList) => {
                
                loading.SetActive(false);
                if (resultList != null) {
                    // The page number and page count are taken from the server reply, not from the
                    // local counter.
                    currentPage = resultList.pageCurrent;
                    maxPage = resultList.pageMax;
                    itemList.AddRange(resultList.rankUserList);
                    scrollViewRank.UpdateRankInfo();
                }
            });
        }
    }

    // 추후 닉네임 변경시 갱신하기 위한 기능.
    public void UpdateMyInfo(string userKey) {
        // Only data from the last 20 seconds is patched; after that, ShowRankData fetches fresh
        // data anyway. The first entry with both the player's current rank and this userKey gets
        // the current nickname.
        if (Time.realtimeSinceStartup - lastRequestTime < 20f && lastRequestTime > 0) {
            // 이전 요청 랭킹 정보 안에 현재 값이 있으면 변경.
            for (int i = 0; i < itemList.Count; i++) {
                if (itemList[i].Rank == MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank &&
                    string.Compare(itemList[i].UserKey, userKey) == 0) {
                    itemList[i].UserName = Immortal<UserDataManager>.instance.GetNickName();
                    break;
                }
            }
        }
    }   

    // 랭킹...
    public override void OnClosePopup() {
        // Adds the click sound before the base close.
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
        base.OnClosePopup();
    }
}
