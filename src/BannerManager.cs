/*
 * Manages the startup banners, logo, loading bar and terms dialog from one persistent component.
 * LoadBanner uses a saved day count to decide between fetching the banner list from the network
 * and rebuilding it from a cached text file. The network path caches the list, downloads each
 * banner's media into local storage and then calls the ready callback. Parsed entries are split
 * into a full-screen list and a custom-video list; ShowFullBanner and ShowVideoBanner pick from
 * these at random, and both play video through the shared AdsVideo player. A click opens a store
 * page and logs an analytics event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using System.IO;
using AOT;



/// <summary>
/// Attribute whose constructor takes a Type and keeps nothing, so applying it only tags a member.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}

/// <summary>
/// Callers must call LoadBanner and wait for its callback before ShowFullBanner or ShowVideoBanner,
/// since both read the lists it fills.
/// </summary>
public class BannerManager : MonoBehaviourSingleton<BannerManager>
{

    [SerializeField] GameObject logo;
    [SerializeField] GameObject logoGame;
    [SerializeField] Image bannerImageFull;
    [SerializeField] Image bannerImageBottom;
    [SerializeField] GameObject bannerVideoFull;
    [SerializeField] GameObject bannerVideoBottom;
    [SerializeField] GameObject bannerVideoCustom;
    [SerializeField] GameObject ButtonClose;
    [SerializeField] GameObject AdsVideo;
    [SerializeField] GameObject LoadingBar;
    [SerializeField] GameObject Agreement;

    [SerializeField] string url_AND = "https://banners.example/banner.txt";
    [SerializeField] string url_IOS = "https://banners.example/banner.txt";

    /// <summary>
    /// One banner entry. bannerType 1 goes to the full-screen list, 2 goes to the custom-video
    /// list, and any other value is dropped. fileName is the last URL segment and names the cached
    /// media file.
    /// </summary>
    class BannerInfo
    {
        public int bannerType;
        public string url;
        public string fileName;
        public string productID;
    }

    List<BannerInfo> bannerList = new List<BannerInfo>();
    List<BannerInfo> bannerListCustom = new List<BannerInfo>();


    /// <summary>
    /// Set only after a load succeeds; while it is false, ShowFullBanner does nothing but call its
    /// close callback.
    /// </summary>
    bool ready = false;

    /// <summary>
    /// Stored by LoadBanner; the load paths call it with true when banners are available and with
    /// false on any failure.
    /// </summary>
    Action<bool> readyCB;
    Action closeCB;
    Action agreementCB;

    /// <summary>
    /// Index into bannerListCustom of the video last started by ShowVideoBanner, read by its click
    /// handler.
    /// </summary>
    int currentSelectVideoCustomIndex = 0;

    /// <summary>
    /// Length of one refresh period in hours; with 24 the saved period count changes once a day,
    /// e.g. 100000 seconds past the reference date / 86400 = 1.
    /// </summary>
    int bannerRefreshTime = 24;
    /// <summary>
    /// Once true, ShowVideoBanner returns at once for the rest of the session; it is set at start
    /// for low version values or after a video setup exception.
    /// </summary>
    bool videoFailed = false;

    private void Start()
    {
        // Both objects survive scene loads, so the banner UI and its video player stay alive after
        // the startup scene is replaced.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(AdsVideo);

        string os = SystemInfo.operatingSystem;

        // Reads the three characters after the first '-' in the OS description as a number, logged
        // below as apiLevel; characters that aren't a number (no '-', as on iOS) leave it 0.
        int os_ver = 0;
        int.TryParse(os.Substring(os.IndexOf("-") + 1, 3), out os_ver);
        int os_ver_minor = 0;

        Debug.Log("apiLevel " + os_ver + " " + os_ver_minor);

        // Values below 21, or no API level at all, turn custom video banners off for this session.
        if (os_ver < 21)
        {
            videoFailed = true;
        }

        Agreement.SetActive(false);
    }

    /// <summary>
    /// Also hides the close button and detaches OnClose, so a leftover click can't fire the close
    /// callback.
    /// </summary>
    public void ShowLogo(bool enable)
    {
        logo.SetActive(enable);
        logoGame.SetActive(enable);
        ButtonClose.SetActive(false);
        ButtonClose.GetComponent<Button>().onClick.RemoveListener(OnClose);
    }

    public void ShowLoadingBar(bool enable)
    {
        LoadingBar.SetActive(enable);
    }

    public void ShowAgreement(Action callback)
    {
        agreementCB = callback;
        Agreement.SetActive(true);
    }

    /// <summary>
    /// Records acceptance in PlayerPrefs under AgreementCheck, then hides the dialog and runs the
    /// callback given to ShowAgreement; with no earlier ShowAgreement the callback is skipped.
    /// </summary>
    public void OnAgree()
    {
        PlayerPrefs.SetInt("AgreementCheck", 1);
        Agreement.SetActive(false);
        if (agreementCB != null)
            agreementCB();
    }

    public void OnViewAgreement01()
    {
        Application.OpenURL(string.Format("https://terms.example/terms"));
    }

    public void OnViewAgreement02()
    {
        Application.OpenURL(string.Format("https://terms.example/policy"));
    }

    /// <summary>
    /// Compares the current refresh-period count with the one saved by SaveBannerTime: a different
    /// count downloads the list, and an equal one reuses the cached file.
    /// </summary>
    public void LoadBanner(Action<bool> callback)
    {
        ready = false;
        readyCB = callback;

        int last = PlayerPrefs.GetInt("BannerInfo3", 0);
        TimeSpan timeDiff = DateTime.Now.ToLocalTime() - new DateTime(2019, 1, 1, 0, 0, 0, 0).ToLocalTime();
        int period = (int)timeDiff.TotalSeconds / (3600 * bannerRefreshTime);

        // The lists are cleared first so repeated loads don't stack duplicate entries.
        bannerList.Clear();
        bannerListCustom.Clear();

        if (period != last)
        {
            StartCoroutine(GetBannerInfo());
        }
        else
        {
            StartCoroutine(GetBannerInfoLocal());
        }
    }

    /// <summary>
    /// Expects the version number 1 on the first line, then groups of three lines: type, media URL
    /// and product ID. A network error leaves the saved period untouched, so the next LoadBanner
    /// tries the download again.
    /// </summary>
    IEnumerator GetBannerInfo()
    {
        var www = UnityWebRequest.Get(url_AND);

        yield return www.SendWebRequest();

        if (www.isNetworkError)
        {
            Debug.Log(www.error);
            www.Dispose();
            readyCB(false);
        }
        else
        {
            if (www.isDone)
            {
                string[] data = www.downloadHandler.text.Split('\n');

                int checkVersion = 0;
                // An unreadable or different version overwrites the cache with a bare version line
                // and saves the period, so until the next period the local path finds no banners
                // and reports false.
                if (!int.TryParse(data[0], out checkVersion))
                {
                    writeStringToFile("1\n", "bannerinfo3.txt");
                    SaveBannerTime();
                    www.Dispose();
                    readyCB(false);
                    yield break;
                }

                if (checkVersion != 1)
                {
                    writeStringToFile("1\n", "bannerinfo3.txt");
                    SaveBannerTime();
                    www.Dispose();
                    readyCB(false);
                    yield break;
                }

                // The raw list is cached before the media downloads finish; readyCB(true) fires
                // only after ParseData reports that every download has ended, whether it succeeded
                // or not.
                writeStringToFile(www.downloadHandler.text, "bannerinfo3.txt");
                ParseData(data, (result) =>
                {
                    SaveBannerTime();
                    ready = true;
                    www.Dispose();
                    readyCB(true);
                });
            }
        }
    }

    /// <summary>
    /// Starts one media download per entry and counts them. Each coroutine runs up to its first
    /// yield inside StartCoroutine and completes in a later frame, so every increment happens
    /// before any decrement and finish runs after the last download ends.
    /// </summary>
    void ParseData(string[] getData, Action<int> finish)
    {
        int checkCount = 0;

        BannerInfo bannerInfo = null;

        int start = 1;

        try
        {
            for (int i = start; i < getData.Length; i++)
            {
                getData[i] = getData[i].Replace("\r", "");

                // Empty lines, such as the one after a final newline, are skipped but still count
                // toward the position within a group of three.
                if (getData[i].Length > 0)
                {
                    // Position 0 of a group starts a new entry and parses its type; a non-numeric
                    // type throws into the catch below.
                    if ((i - start) % 3 == 0)
                    {
                        bannerInfo = new BannerInfo();
                        bannerInfo.bannerType = int.Parse(getData[i]);
                    }
                    else if ((i - start) % 3 == 1)
                    {
                        bannerInfo.url = getData[i];
                        checkCount++;
                        StartCoroutine(DownloadResFile(bannerInfo, (result) =>
                        {
                            checkCount--;

                            if (checkCount == 0 && finish != null)
                                finish(1);
                        }));
                    }
                    else if ((i - start) % 3 == 2)
                    {
                        bannerInfo.productID = getData[i];

                        // An entry is added to a list only when its third line arrives.
                        if (bannerInfo.bannerType == 1)
                            bannerList.Add(bannerInfo);
                        else if (bannerInfo.bannerType == 2)
                            bannerListCustom.Add(bannerInfo);
                    }
                }
            }

            // A list with no entries starts no download, so it is finished here.
            if (checkCount == 0)
                finish(1);
        }
        catch (Exception Ex)
        {
            // Downloads already started must not report success after this failure.
            finish = null;
            readyCB(false);
        }
    }

    /// <summary>
    /// Nothing here yields before finishing, so the whole body runs inside the StartCoroutine call
    /// and readyCB fires before LoadBanner returns. Unlike the network path, success requires at
    /// least one full-screen banner.
    /// </summary>
    IEnumerator GetBannerInfoLocal()
    {
        string localInfo = readStringFromFile("bannerinfo3.txt");

        if (localInfo == null)
        {
            readyCB(false);
        }
        else
        {
            string[] data = localInfo.Split('\n');

            int checkVersion = 0;
            if (!int.TryParse(data[0], out checkVersion))
            {
                readyCB(false);
                yield break;
            }

            if (checkVersion != 1)
            {
                readyCB(false);
                yield break;
            }

            if (!ParseDataLocal(data))
                yield break;

            ready = true;
            if (bannerList.Count > 0)
                readyCB(true);
            else
                readyCB(false);
        }
    }

    bool ParseDataLocal(string[] getData)
    {
        BannerInfo bannerInfo = null;

        int start = 1;

        try
        {
            for (int i = start; i < getData.Length; i++)
            {
                getData[i] = getData[i].Replace("\r", "");

                if (getData[i].Length > 0)
                {
                    if ((i - start) % 3 == 0)
                    {
                        bannerInfo = new BannerInfo();
                        bannerInfo.bannerType = int.Parse(getData[i]);
                    }
                    else if ((i - start) % 3 == 1)
                    {
                        bannerInfo.url = getData[i];

                        // Derives the file name the same way DownloadResFile does, so it names
                        // media saved by an earlier download; this step doesn't check that the
                        // file exists.
                        string fileName = bannerInfo.url.Substring(bannerInfo.url.LastIndexOf("/") + 1);
                        bannerInfo.fileName = fileName;
                    }
                    else if ((i - start) % 3 == 2)
                    {
                        bannerInfo.productID = getData[i];

                        if (bannerInfo.bannerType == 1)
                            bannerList.Add(bannerInfo);
                        else if (bannerInfo.bannerType == 2)
                            bannerListCustom.Add(bannerInfo);
                    }
                }
            }
        }
        catch (Exception Ex)
        {
            readyCB(false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Saves the response body under the URL's last path segment, e.g. a/b/x.png becomes x.png in
    /// the storage folder, overwriting any earlier copy. fileName stays unset on a network or HTTP error,
    /// and ParseData only counts the 1 or 0 passed to finish.
    /// </summary>
    IEnumerator DownloadResFile(BannerInfo info, Action<int> finish)
    {
        var www = UnityWebRequest.Get(info.url);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            www.Dispose();
            finish(0);
        }
        else
        {
            string fileName = info.url.Substring(info.url.LastIndexOf("/") + 1);

            string path = pathForDocumentsFile(fileName);

            if (path == null)
            {
                info.fileName = "";
                www.Dispose();
                finish(0);
                yield break;
            }

            File.WriteAllBytes(path, www.downloadHandler.data);
            www.Dispose();

            info.fileName = fileName;

            finish(1);
        }
    }

    /// <summary>
    /// closeCallback runs immediately when nothing can be shown; otherwise it is stored for
    /// OnClose.
    /// </summary>
    public void ShowFullBanner(Action closeCallback)
    {
        if (!ready)
        {
            if (closeCallback != null)
                closeCallback();
            return;
        }

        closeCB = closeCallback;

        if (bannerList.Count == 0)
        {
            if (closeCallback != null)
                closeCallback();
            return;
        }

        logoGame.SetActive(false);

        LoadingBar.SetActive(false);

        ButtonClose.SetActive(true);
        ButtonClose.GetComponent<Button>().onClick.AddListener(OnClose);

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        // The integer form of Range excludes the upper bound, so the index is always within the
        // list.
        int selectIndex = UnityEngine.Random.Range(0, bannerList.Count);

        try
        {
            // The media kind is chosen by a substring of the file name. A null name from a failed
            // download throws here and lands in the catch, which calls closeCallback. A name with
            // neither kind of extension shows nothing but leaves the close button up.
            if (bannerList[selectIndex].fileName.Contains(".jpg") || bannerList[selectIndex].fileName.Contains(".png"))
            {
                bannerImageFull.gameObject.SetActive(true);
                bannerVideoFull.SetActive(false);


                string path = pathForDocumentsFile(bannerList[selectIndex].fileName);

                if (path == null)
                {
                    if (closeCallback != null)
                        closeCallback();
                    return;
                }

                var imageBytes = File.ReadAllBytes(path);
                // LoadImage resizes the texture to the decoded image, so the sprite rect below
                // covers the whole picture.
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(imageBytes);

                Rect rect = new Rect(0, 0, tex.width, tex.height);
                // The pivot is centred and 100 pixels make one world unit.
                bannerImageFull.sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 100.0f);

                // The lambda captures selectIndex, so a click opens the store page for the banner
                // shown, logs the click and then closes.
                bannerImageFull.GetComponent<Button>().onClick.RemoveAllListeners();
                bannerImageFull.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", bannerList[selectIndex].productID));

                    SendUnityEvent(bannerList[selectIndex].productID, bannerList[selectIndex].url);

                    OnClose();
                });

                ShowLoadingBar(false);
            }
            else if (bannerList[selectIndex].fileName.Contains(".mp4") || bannerList[selectIndex].fileName.Contains(".avi"))
            {
                bannerImageFull.gameObject.SetActive(false);
                bannerVideoFull.SetActive(true);

                // The same AdsVideo player serves both full-screen and custom video banners, so
                // starting one replaces whatever the other was playing.
                AdsVideo.GetComponent<VideoPlayer>().source = VideoSource.Url;


                string path = pathForDocumentsFile(bannerList[selectIndex].fileName);

                if (path == null)
                {
                    if (closeCallback != null)
                        closeCallback();
                    return;
                }

                AdsVideo.GetComponent<VideoPlayer>().url = path;
                AdsVideo.GetComponent<VideoPlayer>().Play();

                bannerVideoFull.GetComponent<Button>().onClick.RemoveAllListeners();
                bannerVideoFull.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", bannerList[selectIndex].productID));

                    SendUnityEvent(bannerList[selectIndex].productID, bannerList[selectIndex].url);

                    OnClose();
                });

                ShowLoadingBar(false);
            }
        }
        catch (Exception Ex)
        {
            if (closeCallback != null)
                closeCallback();
        }
    }

    /// <summary>
    /// FileMode.Create replaces an existing file; a null path skips the write without reporting
    /// anything.
    /// </summary>
    public void writeStringToFile(string str, string filename)
    {
        string path = pathForDocumentsFile(filename);

        if (path != null)
        {
            FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(file);
            sw.Write(str);
            sw.Close();
            file.Close();
        }
    }

    /// <summary>
    /// Returns null when the path can't be built or the file doesn't exist; callers treat null as
    /// having no cache.
    /// </summary>
    public string readStringFromFile(string filename)
    {
        string path = pathForDocumentsFile(filename);

        if (path != null)
        {

            if (File.Exists(path))
            {
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(file);
                string str = null;
                str = sr.ReadToEnd();
                sr.Close();
                file.Close();
                return str;
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the parent of the platform's data folder and places the file there, inside a Documents
    /// subfolder on iOS; e.g. a base of a/b gives a/filename. A base without '/' makes Substring
    /// throw, and the catch returns null.
    /// </summary>
    public string pathForDocumentsFile(string filename)
    {
        string path;
        try
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                string lastPath;
                lastPath = Application.persistentDataPath;
                lastPath = lastPath.Substring(0, lastPath.LastIndexOf('/'));
                path = Path.Combine(Path.Combine(lastPath, "Documents"), filename);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                string lastPath;
                lastPath = Application.persistentDataPath;
                lastPath = lastPath.Substring(0, lastPath.LastIndexOf('/'));
                path = Path.Combine(lastPath, filename);
            }
            else
            {
                string lastPath;
                lastPath = Application.dataPath;
                lastPath = lastPath.Substring(0, lastPath.LastIndexOf('/'));
                path = Path.Combine(lastPath, filename);
            }
        }
        catch (Exception Ex)
        {
            path = null;
        }
        return path;
    }

    /// <summary>
    /// Must use the same formula as LoadBanner; otherwise the two period counts would never match
    /// and every launch would download.
    /// </summary>
    void SaveBannerTime()
    {
        TimeSpan timeDiff = DateTime.Now.ToLocalTime() - new DateTime(2019, 1, 1, 0, 0, 0, 0).ToLocalTime();
        int period = (int)timeDiff.TotalSeconds;

        period = period / (3600 * bannerRefreshTime);

        PlayerPrefs.SetInt("BannerInfo3", period);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Callers pass the product ID as url and the media URL as img, so the event's url field holds
    /// the product ID.
    /// </summary>
    void SendUnityEvent(string url, string img)
    {
        var eventName = "clickBanner";
        var eventData = new Dictionary<string, object>();
        eventData.Add("url", url);
        eventData.Add("img", img);

        Analytics.CustomEvent(eventName, eventData);
    }

    /// <summary>
    /// Runs the stored close callback before hiding the banner, then detaches itself from the close
    /// button so the next ShowFullBanner can add it again.
    /// </summary>
    void OnClose()
    {
        if (closeCB != null)
            closeCB();

        bannerImageFull.gameObject.SetActive(false);
        bannerVideoFull.SetActive(false);

        ButtonClose.SetActive(false);
        ButtonClose.GetComponent<Button>().onClick.RemoveListener(OnClose);
    }

    /// <summary>
    /// Does nothing when there are no custom entries or video has been disabled; passing false only
    /// hides the banner and leaves AdsVideo as it is.
    /// </summary>
    public void ShowVideoBanner(bool enable)
    {
        if (bannerListCustom.Count == 0)
            return;

        if (videoFailed)
            return;

        if (enable)
        {
            try
            {
                bannerVideoCustom.SetActive(true);

                int selectIndex = UnityEngine.Random.Range(0, bannerListCustom.Count);

                AdsVideo.GetComponent<VideoPlayer>().source = VideoSource.Url;

                string path = pathForDocumentsFile(bannerListCustom[selectIndex].fileName);

                if (path == null)
                {
                    return;
                }

                AdsVideo.GetComponent<VideoPlayer>().url = path;
                AdsVideo.GetComponent<VideoPlayer>().Play();

                currentSelectVideoCustomIndex = selectIndex;

                // Removing the listener first keeps a single listener however many times the
                // banner is shown.
                bannerVideoCustom.GetComponent<Button>().onClick.RemoveListener(CustomVideoListener);
                bannerVideoCustom.GetComponent<Button>().onClick.AddListener(CustomVideoListener);
            }
            catch (Exception Ex)
            {
                // Any exception disables custom video for the rest of the session.
                bannerVideoCustom.SetActive(false);
                videoFailed = true;
            }
        }
        else
        {
            bannerVideoCustom.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the index saved by the last ShowVideoBanner, so a click targets the video that is
    /// currently playing.
    /// </summary>
    void CustomVideoListener()
    {
        Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", bannerListCustom[currentSelectVideoCustomIndex].productID));

        SendUnityEvent(bannerListCustom[currentSelectVideoCustomIndex].productID, bannerListCustom[currentSelectVideoCustomIndex].url);
    }
}
