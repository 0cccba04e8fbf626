/*
 * Shows one card on a pack-opening screen and, when the card gained duplicates, fans copies of it
 * out around the original. SetCard fills the frame through the base class. After unfoldCardDelay,
 * a callback builds the fan with CopyCardInfo, sets the buff marker and updates the experience
 * gauge. CopyCardInfo always starts with SetReadyCopy, which takes the previous fan apart: the
 * original card body moves back under this object and pooled copies return to m_poolSimpleCard, so
 * the pool must be set before a fan of more than one card is built. UpdateGauge either sets the
 * bar directly or steps it through DoExpProgressBar, and ActionShowOrigCard plays a wipe over a
 * temporary clone of the fan while the real fan is rebuilt with a new frame image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBPackOpenCardFrame : MBCardFrame2
{
    [Header("MBPackOpenCardFrame")]
    public UILabel m_lbUp;
    public UILabel m_lbNew;
    public UILabel m_objMaxCoinText;
    public UILabel m_objMaxCoinTextBg;
    public GameObject m_changeEff;
    public GameObject m_objMaxCoin;
    public GameObject m_objCoinEffect;
    public GameObject m_newIcon = null;
    public GameObject m_VIP;

    /// <summary>
    /// Pool that supplies the extra cards of a fan and takes them back in SetReadyCopy; it is set
    /// through SetSimpleCardPool.
    /// </summary>
    MBGameObjectPool m_poolSimpleCard = null;

    GameObject obj_bdCardFrameBack = null;
    GameObject obj_bdCardFrameFinger = null;

    /// <summary>
    /// Container created by the first CopyCardInfo call under this object; it holds one posRoot for
    /// each card in the fan.
    /// </summary>
    GameObject m_copyDeck = null;
    /// <summary>
    /// The "NewIcon" child, found lazily in OnNewEffect; it is moved under the first card's new
    /// marker while shown and put back under this object by OffNewEffect and SetReadyCopy.
    /// </summary>
    GameObject m_newEff = null;

    // 복사 목록
    List<GameObject> m_listCopyInfo = new List<GameObject>(); // 0번이 원본 카드
    
    /// <summary>
    /// Hides the coin sparkle, the coin effect and the change effect, so a freshly initialized
    /// frame shows none of them.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        m_objMaxCoin.SetActive(false);              //코인 이펙트(반짝) 
        m_objCoinEffect.gameObject.SetActive(false); //동전 이펙트
        SetFxEffect(false);
    }
    public void UpgradeTextVisible(bool bVisible)
    {
        m_lbUp.gameObject.SetActive(bVisible);
    }
    /// <summary>
    /// Returns the base class's upgrade flag, the same flag that drives the upgrade label.
    /// </summary>
    public bool GetUpGradePossible()
    {
        return m_bUpdateAble;
    }
    public void SetSimpleCardPool(MBGameObjectPool pool)
    {
        m_poolSimpleCard = pool;
    }

    #region

    /// <summary>
    /// Only the first seven arguments go to the base class, and unfoldCardDelay delays the fan, the
    /// buff marker and the gauge update. Everything visible at once is reset first: the coin
    /// effects, the level text, the new effect and any previous fan.
    /// </summary>
    public  override void SetCard(MBInfoCard infoCard, int depth = 20, bool showExp = false, MBCardFrame2.eFrameType type = MBCardFrame2.eFrameType.Normal, bool bGrayScale = false, int channelMultyple = 1, bool startGrade = false, float unfoldCardDelay = 0f, bool bMix = false)
    {
        if (null != m_objMaxCoin)
        {
            m_objMaxCoin.SetActive(false);
            if (m_objCoinEffect != null)
            {
                m_objCoinEffect.gameObject.SetActive(false);
            }
        }

        base.SetCard(infoCard, depth, showExp, type, bGrayScale, channelMultyple, startGrade);

        UpgradeTextVisible(m_bUpdateAble);
        m_lbNew.enabled = infoCard.isNewTag;
        ShowVIP(infoCard.isVIPcard);
        SetMultyTag(infoCard.m_nAddExpValue, true);
        m_lbLevel.text = string.Empty;
        OffNewEffect();
        // Clears any fan left by an earlier call so none of it shows during the delay.
        SetReadyCopy();

        // Runs after unfoldCardDelay. A card with an m_nAddExpValue of 3 gets a fan of 3 cards,
        // because 2 is passed and CopyCardInfo builds count + 1. With 0, no fan is built, so
        // SetNewBuffEff, which needs a fan, does nothing unless one was built in the meantime.
        System.Action cbAction = delegate
        {
            // 만약 강화가 되었다면 강화된 시점에서 이펙트를 보여준다.
            if (infoCard.m_nAddExpValue > 0)
            {
                CopyCardInfo(infoCard.m_nAddExpValue - 1, infoCard.isNewTag);
                SetNewBuffEff(MBUserInfo.Instance.CheckBuffList(infoCard.m_nId) ||  infoCard.isNewTagForServer);
            }
            else
            {
                SetNewBuffEff(MBUserInfo.Instance.CheckBuffList(infoCard.m_nId) || infoCard.isNewTagForServer);
            }

            // When startGrade is set, the new tag and the gauge are left as they are.
            if (startGrade == false)
            {
                if (infoCard.isNewTag == false)
                    RemoveNewTag();

                m_lbNew.enabled = infoCard.isNewTag;

                UpdateGauge(infoCard);
            }
        };

        MBGlobal.Instance().DelayFunc(unfoldCardDelay, cbAction);
        // These steps run at once, before the delayed callback.
        m_texBuilding.material = null;
        MaxConImgVisible(false);
        SetFxEffect(false);
    }

    public void ShowVIP(bool bVIP)
    {
        // The VIP mark is shown only when the global VIP feature is open and the card is a VIP
        // card.
        if (m_VIP != null)
            m_VIP.SetActive(MBGlobal.Instance().IsOpenVIP && bVIP);
    }


    public void SetFxEffect(bool bVisible)
    {
        if (m_changeEff != null)
        {
            m_changeEff.SetActive(bVisible);
        }
    }

    public void MaxConImgVisible(bool _bVisible)
    {
        if (null != m_objMaxCoin)
        {
            m_objMaxCoin.SetActive(_bVisible);
        }        

        if (m_objMaxCoinText != null)
        {
            m_objMaxCoinText.gameObject.SetActive(_bVisible);
        }

        if (m_objMaxCoinTextBg != null)
        {
            m_objMaxCoinTextBg.gameObject.SetActive(_bVisible);
        } 
    }

    /// <summary>
    /// After fTime seconds, shows the max-reward coin, its amount text and the coin effect, and
    /// plays the gold sound; a max reward amount of 5 reads "x5". Nothing is scheduled when
    /// m_objCoinEffect is missing, and the coin sits 65 units lower unless bMaxGauge is set.
    /// </summary>
    public void PlayMaxEffect(float fTime, bool bMaxGauge = false)
    {
        if (m_objCoinEffect != null)
        {
            MBGlobal.Instance().DelayFunc(fTime, () =>
            {
                if (null != m_objMaxCoin)
                {
                    m_objMaxCoin.SetActive(true);
                    if(!bMaxGauge)
                    {
                        m_objMaxCoin.transform.localPosition = new Vector3(0.0f, -65.0f);
                    }
                    else
                    {
                        m_objMaxCoin.transform.localPosition = new Vector3(0.0f, 0.0f);
                    }
                }

                if (m_objMaxCoinText != null)
                {
                    // MaxConImgVisible turns on the coin and the text background as well as the
                    // text.
                    MaxConImgVisible(true);
                    m_objMaxCoinText.text = string.Format("x{0}", m_infoCard.m_nMaxRewardAmount);
                    m_objMaxCoinTextBg.text = string.Format("x{0}", m_infoCard.m_nMaxRewardAmount);
                }

                if (m_objCoinEffect != null)
                {
                    m_objCoinEffect.SetActive(true);
                }

                MBSoundManager.Instance().PlayOneShot("get_present_gold");
            });
        }
    }

    /// <summary>
    /// Coroutine that clones the fan container as an overlay above the root panel, rebuilds the
    /// real fan with the new frame image and then shrinks the overlay's clip region frame by frame,
    /// so the card underneath is uncovered from the bottom up. It finally destroys the clone. It
    /// needs m_copyDeck, which exists only once a fan has been built.
    /// </summary>
    public IEnumerator ActionShowOrigCard(MB_CARD_GRADE grade, FM_IMG_TYPE imgType)
    {
        GameObject copyDeckFrame = GameObject.Instantiate(m_copyDeck);
        copyDeckFrame.name = string.Format("{0}_copy", m_copyDeck.name);
        copyDeckFrame.transform.parent = m_copyDeck.transform.parent;
        copyDeckFrame.transform.localScale = Vector3.one;
        copyDeckFrame.transform.localPosition = m_copyDeck.transform.localPosition;

        // For each posRoot in the clone, the panel on its first child, the card frame, gets depth
        // 301, so the overlay draws over the rebuilt fan.
        for (int i = 0; i < copyDeckFrame.transform.childCount; i++)
        {
            Transform tr = copyDeckFrame.transform.GetChild(i);
            if (tr != null && tr.GetChild(0) != null)
            {
                UIPanel panel = tr.GetChild(0).GetComponent<UIPanel>();
                if (panel != null)
                    panel.depth = 301;
            }
        }

        copyDeckFrame.SetActive(true);
        // Every panel in the clone starts with a soft-clipped 600 by 800 region centred on the
        // origin; its sorting order goes one above the root panel when there is one.
        UIPanel[] copyPanel = copyDeckFrame.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < copyPanel.Length; ++i)
        {
            if (null != RootPanel)
            {
                copyPanel[i].sortingOrder = RootPanel.sortingOrder + 1;
            }            
            copyPanel[i].clipping = UIDrawCall.Clipping.SoftClip;
            copyPanel[i].baseClipRegion = new Vector4(0f, 0f, 600f, 800f);
        }

        // The overlay is shown for 0.1 s, then the real fan is rebuilt under it with the new frame
        // and a move time of 0, so the copies take their fan positions without a visible spread.
        yield return new WaitForSeconds(0.1f);
        SetReadyCopy();
        SetFrameImageNew(grade, imgType);

        CopyCardInfo(m_infoCard.m_nAddExpValue - 1, m_infoCard.isNewTag, 0.0f);

        SetNewBuffEff(MBUserInfo.Instance.CheckBuffList(m_infoCard.m_nId) || m_infoCard.isNewTagForServer);

        yield return new WaitForSeconds(0.1f);
        SetFxEffect(true);
        if (copyPanel.Length > 0)
        {
            float sizeY = copyPanel[0].baseClipRegion.w;
            // The clip height drops by 40 each frame while its centre rises. Starting from 800,
            // the heights run 760, 720 and so on down to 40, then are clamped to 1, so the wipe
            // lasts 20 frames.
            while (sizeY > 1f)
            {
                sizeY -= 40f;

                if (sizeY < 1f)
                    sizeY = 1f;

                for (int i = 0; i < copyPanel.Length; ++i)
                {
                    if (null != copyPanel[i])
                    {
                        copyPanel[i].baseClipRegion = new Vector4(0f, (800f - sizeY), 600f, sizeY);
                    }
                }

                yield return null;
            }
        }

        // 복제된 원본 정보 삭제
        GameObject.DestroyObject(copyDeckFrame);
    }

    // 경험치 게이지를 셋팅한다.
    public void UpdateGauge(MBInfoCard infoCard, bool animation = false)
    {
        // Chooses the start and end values for the bar; without animation the bar is set straight
        // to m_nExp. With animation, a card that already paid its max reward stays put, since
        // start equals end and DoExpProgressBar returns at once. Otherwise the bar runs from
        // m_nExp minus m_nAddExpValue up to m_nExp, so 7 exp with 3 added animates from 4 to 7.
        float startExp = 0f;
        float endExp = 0f;
        if (infoCard.isNewTag)
        {
            if (animation)
            {
                if (infoCard.m_nMaxRewardAmount > 0)
                {
                    startExp = endExp = System.Convert.ToSingle(infoCard.m_nExp);
                }
                else if (infoCard.m_nExp == infoCard.m_nAddExpValue)
                {
                    startExp = 0;
                    endExp = System.Convert.ToSingle(infoCard.m_nExp);
                }
                else
                {
                    startExp = System.Convert.ToSingle(infoCard.m_nExp - infoCard.m_nAddExpValue);
                    endExp = System.Convert.ToSingle(infoCard.m_nExp);
                }

                Debug.LogRed(string.Format("###[New] 카드:{0}, 시작값:{1} 끝값:{2} 돈받았나?:{3}",
                    infoCard.GetCard().StrName,
                    startExp, endExp, infoCard.m_nMaxRewardAmount));
                var expRoutine = DoExpProgressBar(startExp, endExp);
                MBGlobal.Instance().DelayFunc(expRoutine);
            }
            else
                SetExpBar(System.Convert.ToSingle(infoCard.m_nExp));
        }
        else
        {
            if (animation)
            {
                if (infoCard.m_nMaxRewardAmount > 0)
                {
                    startExp = endExp = System.Convert.ToSingle(infoCard.m_nExp);
                }
                else
                {
                    startExp = System.Convert.ToSingle(infoCard.m_nExp - infoCard.m_nAddExpValue);
                    endExp = System.Convert.ToSingle(infoCard.m_nExp);
                }
                Debug.LogRed(string.Format("### 카드:{0}, 시작값:{1} 끝값:{2} 돈받았나?:{3}",
                    infoCard.GetCard().StrName,
                    startExp, endExp, infoCard.m_nMaxRewardAmount));
                MBGlobal.Instance().DelayFunc(DoExpProgressBar(startExp, endExp));
            }
            else
                SetExpBar(infoCard.m_nExp);
        }

        UpgradeTextVisible(m_bUpdateAble);
    }

    /// <summary>
    /// The base class always gets animation false; the requested animation is applied through
    /// UpdateGauge instead.
    /// </summary>
    public override void ActiveProgress(bool active, bool animation = false)
    {
        base.ActiveProgress(active, false);

        UpdateGauge(m_infoCard, animation);
    }

    /// <summary>
    /// Sets the frame for the new grade, rebuilds the fan and the gauge without animation, and
    /// turns the buff marker on.
    /// </summary>
    public override void UpdateInfoByUpgrade(MBInfoCard infoCard, int depth = 20, bool showExp = false, MBCardFrame2.eFrameType type = MBCardFrame2.eFrameType.Normal)
    {
        SetFrameImage(infoCard.grade);

        CopyCardInfo(infoCard.m_nAddExpValue - 1, infoCard.isNewTag);

        UpdateGauge(infoCard);

        SetNewBuffEff(true);
    }

    public override void UpdateInfoByLevelUp(MBInfoCard infoCard, int depth = 20, bool showExp = false, MBCardFrame2.eFrameType type = MBCardFrame2.eFrameType.Normal)
    {
        UpdateGauge(infoCard);

        SetNewBuffEff(true);
    }

    /// <summary>
    /// The buff marker changes only when a fan with an original card exists; with no fan the call
    /// is ignored.
    /// </summary>
    private void SetNewBuffEff(bool value)
    {
        if (m_listCopyInfo == null || m_listCopyInfo.Count == 0 || m_listCopyInfo[0] == null)
            return;

        if (m_objBuff != null)
            m_objBuff.SetActive(value);
    }

    /// <summary>
    /// Steps the bar from startExp to endExp in increments of the exp table's first entry, waiting
    /// one "ExpGauge_ani" clip length between steps. From 4 to 7 with a step of 2, the bar shows 6
    /// and then 7. A step of zero or less is treated as 1, so the loop always advances.
    /// </summary>
    IEnumerator DoExpProgressBar(float startExp, float endExp)
    {
        // 지금 스킬 업그레이드 이미 보여준거 뭐하러 시간낭비해
        if (startExp >= endExp)
            yield break;

        float currentExp = startExp;
        MBDataExp expData = MBCard.GetExpData(m_infoCard.GetCard().m_nExpType, m_infoCard.GetCard().m_eStartGrade);
        float gapExp = expData.GetExp(0);
        if (gapExp <= 0)
            gapExp = 1f;

        // animTime stays 0 when there is no animator or no clip of that name, and the steps then
        // come one frame apart.
        float animTime = 0f;
        if (m_expAddAnim != null)
        {
            m_expAddAnim.enabled = false; // 이펙트 애니메이션이랑 충돌나서 끈다
            AnimationClip[] clips = m_expAddAnim.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; ++i)
            {
                if(clips[i].name.CompareTo("ExpGauge_ani") == 0)
                {
                    animTime = clips[i].length;
                    break;
                }
            }
        }
        
        while (currentExp < endExp)
        {
            currentExp += gapExp;
            if (currentExp > endExp)
            {
                currentExp = endExp;
            }
            SetExpBar(currentExp);

            // The arrow icon and the gauge effect play only while the upgrade flag is on; the
            // effect restarts from time 0 on every step.
            if (m_bUpdateAble && m_animArrowIcon != null && !m_animArrowIcon.isPlaying)
                m_animArrowIcon.Play();

            UpgradeTextVisible(m_bUpdateAble);
            if (m_expAddAnim != null && m_bUpdateAble)
            {
                m_expAddAnim.enabled = true;
                m_expAddAnim.Play("ExpGauge_ani", 0, 0f);
            }
            yield return new WaitForSeconds(animTime);
        }
     
    }

    #endregion

    #region [COPY DECKS]

    /// <summary>
    /// Undoes the current fan by walking the entries from last to first. Copies are deactivated and
    /// returned to the pool, while the original card body in entry 0 moves back under this object.
    /// Each posRoot is then destroyed and the list emptied, leaving the root active.
    /// </summary>
    public void SetReadyCopy()
    {
        if (m_newEff != null)
        {
            m_newEff.transform.parent = this.transform;
        }

        if(m_listCopyInfo == null || m_listCopyInfo.Count == 0)
        {
            m_root.gameObject.SetActive(true);
        }

        // 복제된 카드덱 전부 인벤 풀에 반환
        if (m_listCopyInfo.Count > 0)
        {
            int count = m_listCopyInfo.Count;
            while (count-- > 0)
            {
                // Stops any running move, so no tween keeps acting on a posRoot about to be
                // destroyed.
                iTween.Stop(m_listCopyInfo[count]);

                if (count == 0)
                {
                    for (int i = 0; i < m_listCopyInfo[count].transform.childCount; ++i)
                    {
                        Transform noticeFrame = m_listCopyInfo[count].transform.GetChild(i);
                        noticeFrame.parent = this.transform;
                        // The scale 0.8 matches the scale CopyCardInfo gives each posRoot, so the
                        // original keeps its on-screen size once it leaves its posRoot.
                        noticeFrame.localScale = Vector3.one * 0.8f;
                        noticeFrame.localRotation = Quaternion.identity;
                        noticeFrame.localPosition = Vector3.zero;
                    }

                }
                else
                {
                    for (int i = 0; i < m_listCopyInfo[count].transform.childCount; ++i)
                    {
                        m_listCopyInfo[count].transform.GetChild(i).gameObject.SetActive(false);
                        m_poolSimpleCard.Store(m_listCopyInfo[count].transform.GetChild(i).gameObject);
                    }
                }

                if (null != m_listCopyInfo[count])
                {
                    GameObject.DestroyObject(m_listCopyInfo[count]);
                }
            }
        }

        // 리스트 초기화
        if (m_listCopyInfo != null)
        {
            m_listCopyInfo.Clear();
        }
        else
        {
            m_listCopyInfo = new List<GameObject>();
        }

        m_root.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds a fan of count + 1 cards under m_copyDeck, capped at 10. Entry 0 is this frame's own
    /// root; the rest come from the pool and are drawn as simple cards. A count of 0 gives one card
    /// with no spread, and a negative count gives no cards.
    /// </summary>
    private void CopyCardInfo(int count, bool isNew = false, float animTime = 0.3f)
    {
        SetReadyCopy();
        
        if (m_copyDeck == null)
        {
            m_copyDeck = new GameObject("copyDeck");
            m_copyDeck.transform.parent = this.transform;
        }
        
        
        m_copyDeck.transform.localScale = Vector3.one;
        m_copyDeck.transform.localPosition = Vector3.zero;

        int max = count >= 10 ? 10 : count + 1;

        for (int i = 0; i < max; ++i)
        {
            GameObject posRoot = new GameObject("posRoot");

            GameObject copyFrame = null;

            if (i == 0)
                copyFrame = m_root.gameObject;
            else
            {
                copyFrame = m_poolSimpleCard.Get(m_copyDeck.transform);
                MBUtil.SetLayerIncludeChild(copyFrame, 10);
                SetSimple(copyFrame);
            }
            

            copyFrame.SetActive(true);
            copyFrame.name = "InfoFrame";

            copyFrame.transform.parent = posRoot.transform;
            copyFrame.transform.localScale = Vector3.one;

            posRoot.transform.parent = m_copyDeck.transform;
            posRoot.transform.localScale = Vector3.one * 0.8f;
            posRoot.transform.localPosition = Vector3.zero;

            // 복사 한 카드들 배치하기
            float angleGap = 15f/ max;
            float halfMax = max * angleGap / 2;
            float distance = angleGap * m_sprFrame.height / 100;
            float halfWidthSum = -(max * distance / 2);

            // A single card gets no move or tilt and stays at the posRoot origin.
            if (max > 1)
            {
                iTween.MoveTo(posRoot, iTween.Hash(new object[] { "position", new Vector3(distance * i + halfWidthSum, 0f, 0f)
                                                                , "time", animTime, "islocal", true }));
                copyFrame.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -(angleGap * i) + halfMax));
            }

            // Only the original keeps its level text on; its new and buff markers start hidden
            // here.
            if (i == 0)
            {
                copyFrame.transform.Find("Card_Common/Level/Level Text").gameObject.SetActive((i == 0));
                GameObject noticeNew = copyFrame.transform.Find("Card_Common/Sprite New").gameObject;
                noticeNew.SetActive(false);
                GameObject noticeBuff = copyFrame.transform.Find("Card_Common/Sprite Buff").gameObject;
                noticeBuff.SetActive(false);
            }

            UIPanel newPanel = copyFrame.transform.GetComponent<UIPanel>();

            // Each later card sits one panel depth below the one before it, so the original draws
            // on top; with a root depth of 20, the copies get 19, 18 and so on.
            if(null != newPanel)
                newPanel.depth = m_root.GetComponent<UIPanel>().depth - i;

            m_listCopyInfo.Add(posRoot);
        }

        MBUtil.SetLayerIncludeChild(m_copyDeck, 10);
    }

    /// <summary>
    /// Copies the current card's picture and frame sprites onto a pooled simple card; objects
    /// without MBPackOpenSimpleCard are left untouched.
    /// </summary>
    private void SetSimple(GameObject cardObj)
    {

        MBPackOpenSimpleCard simpleCard = cardObj.GetComponent<MBPackOpenSimpleCard>();
        if (simpleCard == null)
            return;

        // nNum comes from the current chess piece when there is one and is 0 otherwise; it picks
        // the image variant and, for cards of other types, the player sprite path.
        int nNum = 0;
        if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
            nNum = MBUtil.GetBuildingImageNumFromChessman(MBChessManManager.Instance().GetChessManByOrder(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order));

        if (m_infoCard.GetCard().GetCardType() == 0)
            MBUtil.LoadCardImgTextureBundleOrPath(simpleCard.texBuilding, m_infoCard.GetCard().GetCardImgType(nNum), MBResConst.sprites_building);
        else
            MBUtil.LoadCardImgTextureBundleOrPath(simpleCard.texBuilding, m_infoCard.GetCard().GetCardImgType(nNum), string.Format(MBResConst.sprites_player, nNum));

        simpleCard.sprFrame.spriteName = m_sprFrame.spriteName;

        // Exactly four corners are copied, so both corner lists need at least four entries.
        for (int i = 0; i < 4; ++i)
        {
            simpleCard.sprFrameCorner[i].spriteName = m_sprFrameCorner[i].spriteName;
            simpleCard.sprFrameCorner[i].color = m_sprFrameCorner[i].color;
        }
    }

    public void OffNewEffect()
    {
        if (m_newIcon != null)
        {
            m_newIcon.gameObject.SetActive(false);
        }
        if (m_newEff != null)
        {
            m_newEff.transform.parent = this.transform;
            m_newEff.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the new marker on the fan's original card and attaches the new effect to it at scale
    /// 1.25 with the marker's rotation. The original's panel moves to sorting order 1 with a render
    /// queue starting at 3200, and the effect switches on 0.3 s later. Nothing happens when there
    /// is no fan.
    /// </summary>
    public void OnNewEffect()
    {
        if (m_listCopyInfo.Count > 0)
        {
            GameObject noticeNew = m_listCopyInfo[0].transform.Find("InfoFrame/Card_Common/Sprite New").gameObject;
            noticeNew.SetActive(true);

            if (m_newEff == null)
            {
                m_newEff = transform.Find("NewIcon").gameObject;
            }

            m_newEff.transform.parent = noticeNew.transform;
            m_newEff.transform.localPosition = Vector3.zero;

            m_newEff.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
            m_newEff.transform.localRotation = noticeNew.transform.localRotation;

            UIPanel panel = m_listCopyInfo[0].transform.Find("InfoFrame").GetComponent<UIPanel>();
            panel.sortingOrder = 1;
            // 이펙트가 투명해서 감춰진다. 그래서 이 이펙트만 위로 올려줘야 한다.
            m_newEff.SetActive(false);

            panel.renderQueue = UIPanel.RenderQueue.StartAt;
            panel.startingRenderQueue = 3200;

            MBGlobal.Instance().DelayFunc(0.3f, () =>
            {
                m_newEff.SetActive(true);
            });
        }
    }
    #endregion
}
