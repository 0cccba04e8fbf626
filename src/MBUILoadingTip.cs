/*
 * Shows a loading tip's title, text and image, taking the server tip list when it has entries and
 * the shuffled client list otherwise. During the tutorial, fixed tips 0 and 1 appear; after it, a
 * per-user index kept in PlayerPrefs decides, and ShowTip advances it after each display. Local
 * images are assigned directly through MBUtil.LoadTexture, while server images load in a coroutine
 * whose progress TipimageLoaded reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBUILoadingTip : MonoBehaviour
{
    const string LOADING_COUPLE_TIP = "LoadingTipCouple";

    public GameObject objRoot = null;

    public UILabel labelTitle = null;
    public UILabel labelDesc = null;
    public UITexture textureTip = null;

    int currentIndex = 0;

    /// <summary>
    /// False while a server image coroutine is running, set true when it finishes or exits early.
    /// </summary>
    bool tipImageLoaded = false;
    public bool TipimageLoaded
    {
        get
        {
            return tipImageLoaded;
        }
    }

    public Dictionary<string, Texture2D> textureCacheList = new Dictionary<string, Texture2D>();

	// Use this for initialization
    void OnEnable()
    {
        ShowNextTip();
    }

    void OnDisable()
    {
        if (textureTip.mainTexture != null)
        {
            textureTip.mainTexture = null;
        }
    }
	
    public void ShuffleList()
    {
        MBLoadingTipDataList.clientLoadingTips.ShuffleList();
        MBLoadingTipDataList.serverLoadingTips.ShuffleList();

        currentIndex = 0;
    }

    public void HideTip()
    {
        if (objRoot != null)
        {
            objRoot.SetActive( false );
        }
    }

    public void ShowTip( int index )
    {
        bool localImage = true;
        List<MBLoadingTipData> targetList = MBLoadingTipDataList.clientLoadingTips.randomList;

        if (MBLoadingTipDataList.serverLoadingTips.list.Count > 0)
        {
            Debug.Log5(string.Format("Use Loading Tip Server Data. " + MBLoadingTipDataList.serverLoadingTips.list.Count.ToString()));
            targetList = MBLoadingTipDataList.serverLoadingTips.list;
            localImage = false;
        }

        if (objRoot != null)
        {
            objRoot.SetActive(targetList.Count > 0);
        }

        if (targetList.Count == 0)
        {
            Debug.LogRed("LoadingTip List: 0");
            return;
        }

        // An out-of-range index falls back to 0: with eight tips, index 8 shows tip 0.
        if (index < 0)
        {
            index = 0;
        }

        if (index >= targetList.Count)
        {
            index = 0;
        }

        MBLoadingTipData data = targetList[index];
        if (data != null)
        {
            string imageUrl = data.imageUrl;
            if (labelTitle != null)
            {
                labelTitle.text = data.title;
            }

            if (labelDesc != null)
            {
                labelDesc.text = data.desc;
            }

            if (textureTip != null && !string.IsNullOrEmpty(imageUrl))
			{
                if (localImage)
                {
                    // Only the first comma-separated name is used, for example "a,b" loads "a"
                    // under BACK_IMG_PATH.
                    string[] imageNames = data.imageUrl.Split(',');
                    textureTip.mainTexture = MBUtil.LoadTexture(MBResConst.BACK_IMG_PATH + imageNames[0]);

                }
                else
                {
                    // Every ".jpg" becomes "1.jpg", for example "tip.jpg" requests "tip1.jpg".
                    imageUrl = imageUrl.Replace(".jpg", "1.jpg");
                    StartCoroutine(LoadingImage(textureTip, imageUrl));
                }        
            }
        }

        // The next index is stored per user except after tips 5 and 6: showing tip 3 stores 4, and
        // after the last tip the stored value is past the end, which ShowTip turns back into 0.
        if (index != 5 && index != 6)
        {            
            PlayerPrefs.SetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "LoadingTipIndex"), index + 1);                
        }
    }

    public void ShowNextTip()
    {
        currentIndex = PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "LoadingTipIndex"), 0);

        // A stored 5 or 6 is moved on to 7.
        if (currentIndex == 5 || currentIndex == 6)
        {
            currentIndex = 7;
        }

        bool LoadingTipShowed = PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "LoadingTipShowed"), 0) == 0 ? false : true;
        // True until the competition flag has been written once for this user.
        bool LoadingTipCompetition = PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "LoadingTipCompetition"), 0) == 0 ? true : false;

        Debug.LogRed("LoadingTip: " + currentIndex.ToString());

        // Steps not listed in this switch show no tip.
        switch( FMMenuTutorialData.Instance().GetTutorialStep() )
        {
        case FM_Main_Tuto_Step.None:
            ShowTip(0);
            break;
        case FM_Main_Tuto_Step.Ready:
        case FM_Main_Tuto_Step.IngameResult:
        case FM_Main_Tuto_Step.Shop:
        case FM_Main_Tuto_Step.FreeCardResult:
            ShowTip(1);
            break;
        case FM_Main_Tuto_Step.Max:          // 의미 없는 값, 튜토리얼 다 건넘

            // Once per user during a competition, the flag is set and tip 5 or 11 is picked with
            // equal odds, since Random.Range over ints excludes the upper bound 2.
            if(MBGlobal.Instance().IsCompetition && LoadingTipCompetition)
            {
                PlayerPrefs.SetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "LoadingTipCompetition"), 1);
                currentIndex = UnityEngine.Random.Range(0, 2) == 0 ? 5 : 11;
            }
            ShowTip(currentIndex);
                
            break;
        }
    }

    IEnumerator LoadingImage(UITexture uiTexture, string imageUrl, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);

        tipImageLoaded = false;

        if (uiTexture == null)
        {
            tipImageLoaded = true;
            yield break;
        }
       
        // 이미지 전환시 겹쳐보임, 아마도 PMA 셰이더 때문인듯..
        uiTexture.gameObject.SetActive(false);

        // Early exits still mark loading as done so TipimageLoaded doesn't stay false; they skip
        // HideWaiting.
        if (string.IsNullOrEmpty(imageUrl))
        {
            tipImageLoaded = true;
            yield break;
        }        

        System.Action<Texture2D> onDoneImageDownload = (tex) =>
        {
            uiTexture.gameObject.SetActive(true);
            uiTexture.mainTexture = tex;  
        };

        // Waits for the download; the callback re-enables the texture object and assigns the
        // image.
        yield return StartCoroutine(MBImageDownload.ImageDownload(imageUrl, onDoneImageDownload));

        tipImageLoaded = true;

        MBGlobal.Instance().m_MainFrame.HideWaiting();
    }
}
