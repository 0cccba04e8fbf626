/*
 * Shows the speech balloons of the event tutorial over the game UI, one balloon per tutorial step.
 * Awake copies the inspector lists into dictionaries keyed by the enum member name, and those
 * dictionaries must exist before any play method runs. Every display entry point first calls
 * AllOffBalloon, which moves the object back under the game UI, resets its transform, hides every
 * balloon and destroys any clone. The entry point then sets the touch hints through
 * AllTouchBalloon and shows one balloon with its text, flip and local position. Finally it starts
 * that balloon's animation through PlayAni. The prison and last-pang popup steps also clone a
 * balloon into m_objClone so that two balloons show at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMBalloonEventTutorial : MonoBehaviour
{
    public GameObject                   m_objRoot;

    /// <summary>
    /// Parallel lists: element i of each list belongs to the EventTutoBalloonType member whose int
    /// value is i, and Awake reads all of them at the same index.
    /// </summary>
    public List<GameObject>             m_listBallonobj;
    public List<UILabel>                m_listBallonText;
    public List<UISprite>               m_listBallonImg;
    /// <summary>
    /// Touch hint objects switched as one group by AllTouchBalloon; element 0 stands for the state
    /// of the whole group, so the list must not be empty.
    /// </summary>
    public List<GameObject>             m_listTouchAni;
    public List<UILabel>                m_listTouchText;
    public List<Animator>               m_listBalloonAni;

    /// <summary>
    /// Filled once in Awake and keyed by the enum member name. The image dictionary gets no Title
    /// entry, so flip is only ever set on the other balloon types.
    /// </summary>
    Dictionary<string, GameObject>      m_dicBalloonobj;
    Dictionary<string, UILabel>         m_dicBalloonText;
    Dictionary<string, UISprite>        m_dicBalloonImg;
    Dictionary<string, Animator>        m_dicBalloonAni;
    int m_nId;

    /// <summary>
    /// Second balloon that only the two-balloon popup steps create; it lives until the next
    /// AllOffBalloon or the next clone.
    /// </summary>
    GameObject m_objClone = null;
    /// <summary>
    /// Last popup type passed to PlayAnim(MB_POPUP_TYPE); NULL is both the start value and a case
    /// that shows the mission balloon.
    /// </summary>
    MB_POPUP_TYPE popupType = MB_POPUP_TYPE.NULL;

    /// <summary>
    /// Title has its own animation state and every other type shares the balloon-on state; for
    /// example, passing RightUp's name plays "Event_Tutorial_Ballon_on_ani" on the RightUp
    /// animator. A name missing from m_dicBalloonAni makes the indexer throw KeyNotFoundException.
    /// </summary>
    public void PlayAni(string strType)
    {
        string strAni = "Event_Tutorial_Ballon_on_ani";

        if(strType == EventTutoBalloonType.Title.ToString())
        {
            strAni = "Event_Tutorial_Title_ani";
        }

        m_dicBalloonAni[strType].Play(strAni);
    }

    public void EventTutoReset()
    {
        // Writes 0 to the per-user PlayerPrefs key of tutorial values 0 through 12, each int cast
        // to FM_EVENT_TUTORIAL and combined with the current user's UID.
        for (int i = 0; i < 13; i++)
        {
            PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, (FM_EVENT_TUTORIAL)i), 0);
        }
    }

    void Awake()
    {
        // The dictionaries are created here, so a play method called on this component before
        // Awake would meet null dictionaries.
        m_dicBalloonobj = new Dictionary<string, GameObject>();
        m_dicBalloonText = new Dictionary<string, UILabel>();
        m_dicBalloonImg = new Dictionary<string, UISprite>();

        m_dicBalloonAni = new Dictionary<string, Animator>();

        // Each index is visited once, so each key is added once; Dictionary.Add would throw
        // ArgumentException on a duplicate. Indexes that match no case are skipped, and those list
        // elements never enter a dictionary.
        for (int i = 0; i < m_listBallonobj.Count; i++)
        {
            switch (i)
            {
                case (int)EventTutoBalloonType.RightDown:
                    {
                        m_dicBalloonobj.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonobj[i]);
                        m_dicBalloonText.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonText[i]);
                        m_dicBalloonImg.Add(EventTutoBalloonType.RightDown.ToString(), m_listBallonImg[i]);
                        m_dicBalloonAni.Add(EventTutoBalloonType.RightDown.ToString(), m_listBalloonAni[i]);
                        break;
                    }
                case (int)EventTutoBalloonType.RightUp:
                    {
                        m_dicBalloonobj.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonobj[i]);
                        m_dicBalloonText.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonText[i]);
                        m_dicBalloonImg.Add(EventTutoBalloonType.RightUp.ToString(), m_listBallonImg[i]);
                        m_dicBalloonAni.Add(EventTutoBalloonType.RightUp.ToString(), m_listBalloonAni[i]);
                        break;
                    }
                case (int)EventTutoBalloonType.Center:
                    {
                        m_dicBalloonobj.Add(EventTutoBalloonType.Center.ToString(), m_listBallonobj[i]);
                        m_dicBalloonText.Add(EventTutoBalloonType.Center.ToString(), m_listBallonText[i]);
                        m_dicBalloonImg.Add(EventTutoBalloonType.Center.ToString(), m_listBallonImg[i]);
                        m_dicBalloonAni.Add(EventTutoBalloonType.Center.ToString(), m_listBalloonAni[i]);
                        break;
                    }
                case (int)EventTutoBalloonType.Title:
                    {
                        // The Title case reads no image, so m_listBallonImg is not read at Title's
                        // index.
                        m_dicBalloonobj.Add(EventTutoBalloonType.Title.ToString(), m_listBallonobj[i]);
                        m_dicBalloonText.Add(EventTutoBalloonType.Title.ToString(), m_listBallonText[i]);
                        m_dicBalloonAni.Add(EventTutoBalloonType.Title.ToString(), m_listBalloonAni[i]);
                        break;
                    }
                case (int)EventTutoBalloonType.RightCenter:
                    {
                        m_dicBalloonobj.Add(EventTutoBalloonType.RightCenter.ToString(), m_listBallonobj[i]);
                        m_dicBalloonText.Add(EventTutoBalloonType.RightCenter.ToString(), m_listBallonText[i]);
                        m_dicBalloonImg.Add(EventTutoBalloonType.RightCenter.ToString(), m_listBallonImg[i]);
                        m_dicBalloonAni.Add(EventTutoBalloonType.RightCenter.ToString(), m_listBalloonAni[i]);
                        break;
                    }

            }
        }
        // Starts with every balloon hidden and the object reparented to the game UI, the same
        // state each play method begins from.
        AllOffBalloon();
    }

    /// <summary>
    /// 말풍선 모두 off
    /// </summary>
    public void AllOffBalloon()
    {
        // Both the scene and its UI root are checked, so when either is missing the object keeps
        // its current parent, and its transform is still reset below.
        if (MBGamePlayManager.Instance().m_SceneGame != null && 
           MBGamePlayManager.Instance().m_SceneGame.m_objGameUI != null)
        {
            MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objGameUI, this.gameObject, true);
        }
        
        // Zero local position and unit scale make every later balloon offset relative to the
        // parent's origin, undoing the moves made by PlayAnim, PlayAnimSameTeam and the ladder
        // step.
        this.gameObject.transform.localPosition = new Vector3(0f, 0f);
        this.gameObject.transform.localScale = Vector3.one;

        // Only the balloon roots are hidden here; flip, text and the touch hints keep their last
        // values, so each caller sets what it needs again.
        for (int i = 0; i < m_listBallonobj.Count; i++)
        {
            m_listBallonobj[i].SetActive(false);
        }

        // clone 제거
        if (m_objClone != null)
        {
            // Unity defers Destroy to the end of the frame, so the clone disappears after the
            // current update.
            Destroy(m_objClone);
        }
    }

    public void AllTouchBalloon (bool bVisible)
    {
        // A show call waits one second before switching the hints on, and a hide call runs through
        // DelayFunc with no delay.
        float fDelayTime = 0f;

        if(bVisible == true)
        {
            fDelayTime = 1f;
        }

        // When the hints are already on and a show is asked for, they are turned off first, so
        // they stay off during the one-second wait and come back on afterwards.
        if(m_listTouchAni[0].gameObject.activeSelf == true && bVisible == true)
        {
            for (int i = 0; i < m_listTouchAni.Count; i++)
            {
                m_listTouchAni[i].gameObject.SetActive(false);
            }
        }

        // The callback captures bVisible and applies it to every touch hint, so the last callback
        // to run decides their final state.
        MBGlobal.Instance().DelayFunc(fDelayTime, () => 
        {
            for (int i = 0; i < m_listTouchAni.Count; i++)
            {
                m_listTouchAni[i].gameObject.SetActive(bVisible);
            }
        });
    }

    /// <summary>
    /// 주사위 굴려주세요
    /// </summary>
    public void PlayAnimDiceButton(string content, int index)
    {
        // The index chooses the step: 0 shows the Title balloon with hints hidden, 1 and 3 show
        // RightDown with hints shown, and 2 shows RightCenter with hints hidden. Any other index
        // leaves every balloon hidden and plays no sound.
        AllOffBalloon();

        if (index == 0)
        {
            MBSoundManager.Instance().PlayOneShot("tuto_big_title", 1.0f);

            AllTouchBalloon(false);

            GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.Title.ToString()].gameObject;
            m_dicBalloonText[EventTutoBalloonType.Title.ToString()].text = content;
            TargetObj.SetActive(true);
            TargetObj.transform.localPosition = Vector3.one;

            PlayAni(EventTutoBalloonType.Title.ToString());
        }
        // 오른쪽 아래
        else if (index == 1)
        {
            MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

            AllTouchBalloon(true);

            GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
            m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = content;
            TargetObj.SetActive(true);
            // A fixed local offset from the parent origin that AllOffBalloon set to zero.
            TargetObj.transform.localPosition = new Vector3(656f, -38f);

            PlayAni(EventTutoBalloonType.RightDown.ToString());
        }
        // 주사위 버튼 오른쪽 중앙
        else if (index == 2)
        {
            MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

            AllTouchBalloon(false);

            GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightCenter.ToString()].gameObject;
            m_dicBalloonText[EventTutoBalloonType.RightCenter.ToString()].text = content;
            TargetObj.SetActive(true);
            // The balloon is snapped to the dice button's world position and then shifted in local
            // space. For example, if the button lands at local (500, -100), the balloon ends at
            // (50, -340), and z is unchanged.
            TargetObj.transform.position = MBGamePlayManager.Instance().obj_GameDiceButton.transform.position;
            Vector3 vecPos = TargetObj.transform.localPosition;
            vecPos += new Vector3(-450f, -240f);   // 버튼의 정중앙이 아니라 사이드쪽 정렬이 되어있기에 조정해줌
            TargetObj.transform.localPosition = vecPos;

            PlayAni(EventTutoBalloonType.RightCenter.ToString());
        }
        else if (index == 3)
        {
            MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

            AllTouchBalloon(true);

            GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
            m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = content;
            TargetObj.SetActive(true);
            // Same snapping as index 2 with a different offset; a button at local (500, -100) puts
            // the balloon at (295, 10).
            TargetObj.transform.position = MBGamePlayManager.Instance().obj_GameDiceButton.transform.position;
            Vector3 vecPos = TargetObj.transform.localPosition;
            vecPos += new Vector3(-205f, 110f);   // 버튼의 정중앙이 아니라 사이드쪽 정렬이 되어있기에 조정해줌
            TargetObj.transform.localPosition = vecPos;

            PlayAni(EventTutoBalloonType.RightDown.ToString());
        }
    }

    /// <summary>
    /// 땅 인수(타면 가격 올라가 / 연칸 뺏김)
    /// </summary>
    public void PlayAnim(MB_LAND_LINE type, MBLand curLand)
    {
        // Touch hints are shown in every case, and the sound at the end also plays when type
        // matches none of the four lines, even though no balloon appears then.
        AllOffBalloon();
        AllTouchBalloon(true);

        // Anchors the whole object at the current land: its local position is zeroed under the
        // land's ObjBoardOver before it moves back under the game UI, and scale is reset after
        // each move. Unlike AllOffBalloon, this line has no null check, so m_SceneGame and its UI
        // root must be set.
        MBUtil.ChangeParent(curLand.ObjBoardOver, this.gameObject, true);
        this.gameObject.transform.localPosition = Vector3.zero;
        this.gameObject.transform.localScale = Vector3.one;

        MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objGameUI, this.gameObject, true);
        this.gameObject.transform.localScale = Vector3.one;


        GameObject TargetObj = null;
        switch (type)
        {
            case MB_LAND_LINE.LINE_1:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightDown.ToString()].flip = UIBasicSprite.Flip.Nothing;
                    m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = MBText.tutorial_ingame_event_bonuscard_new2;
                    TargetObj.transform.localPosition = new Vector3(516f, 138f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;
            case MB_LAND_LINE.LINE_2:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightUp.ToString()].flip = UIBasicSprite.Flip.Nothing;
                    m_dicBalloonText[EventTutoBalloonType.RightUp.ToString()].text = MBText.tutorial_ingame_event_bonuscard_new2;
                    TargetObj.transform.localPosition = new Vector3(413f, -138f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;
            case MB_LAND_LINE.LINE_3:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightUp.ToString()].flip = UIBasicSprite.Flip.Horizontally;
                    m_dicBalloonText[EventTutoBalloonType.RightUp.ToString()].text = MBText.tutorial_ingame_event_bonuscard_new2;
                    TargetObj.transform.localPosition = new Vector3(25f, -115f, 0f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightUp.ToString());
                }
                break;
            case MB_LAND_LINE.LINE_4:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightDown.ToString()].flip = UIBasicSprite.Flip.Horizontally;
                    m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = MBText.tutorial_ingame_event_bonuscard_new2;
                    TargetObj.transform.localPosition = new Vector3(10f, 238f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;
        }

        MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);
    }

    /// <summary>
    /// 국제 / 개인 이벤트
    /// </summary>
    public void PlayAnimSameTeam(MB_LAND_LINE type, MBLand curLand , FM_EVENT_TUTORIAL _tutoType)
    {
        // Builds the same layout as PlayAnim for a land line, with its own offsets and text chosen
        // by _tutoType.
        AllOffBalloon();
        AllTouchBalloon(true);

        // Same anchoring as in PlayAnim: zero local position under the land's board-over object,
        // then back under the game UI with scale reset.
        MBUtil.ChangeParent(curLand.ObjBoardOver, this.gameObject, true);
        this.gameObject.transform.localPosition = Vector3.zero;
        this.gameObject.transform.localScale = Vector3.one;

        MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objGameUI, this.gameObject, true);
        this.gameObject.transform.localScale = Vector3.one;

        string strText = string.Empty;

        // TeamSame gets the build text and every other tutorial value gets the toll text.
        if(_tutoType == FM_EVENT_TUTORIAL.TeamSame)
        {
            strText = MBText.tutorial_ingame_event_team_build_new2;
        }
        else
        {
            strText = MBText.tutorial_ingame_event_team_toll_new2;
        }

        GameObject TargetObj = null;
        // Balloon and flip choice per line match PlayAnim for a land line; only the local offsets
        // differ.
        switch (type)
        {
            case MB_LAND_LINE.LINE_1:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightDown.ToString()].flip = UIBasicSprite.Flip.Nothing;
                    m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = strText;
                    TargetObj.transform.localPosition = new Vector3(385.34f, 62.6f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;
            case MB_LAND_LINE.LINE_2:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightUp.ToString()].flip = UIBasicSprite.Flip.Nothing;
                    m_dicBalloonText[EventTutoBalloonType.RightUp.ToString()].text = strText;
                    TargetObj.transform.localPosition = new Vector3(379f, -34f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;
            case MB_LAND_LINE.LINE_3:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightUp.ToString()].flip = UIBasicSprite.Flip.Horizontally;
                    m_dicBalloonText[EventTutoBalloonType.RightUp.ToString()].text = strText;
                    TargetObj.transform.localPosition = new Vector3(-46f, -31f, 0f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightUp.ToString());
                }
                break;
            case MB_LAND_LINE.LINE_4:
                {
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    m_dicBalloonImg[EventTutoBalloonType.RightDown.ToString()].flip = UIBasicSprite.Flip.Horizontally;
                    m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = strText;
                    TargetObj.transform.localPosition = new Vector3(-48f, 40f);
                    TargetObj.SetActive(true);
                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;
        }

        MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);
    }

    /// <summary>
    /// 황금돼지(올림픽)
    /// </summary>
    public void PlayAnim(MB_LAND_TYPE type, int index = 0)
    {
        // Only OLYMPIC shows a balloon; any other land type just leaves everything hidden.
        AllOffBalloon();

        if (type == MB_LAND_TYPE.OLYMPIC)
        {
            MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

            AllTouchBalloon(true);

            // The Center balloon never gets a flip set because no caller flips it.
            GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.Center.ToString()].gameObject;
            TargetObj.SetActive(true);
            TargetObj.transform.localPosition = new Vector3(0f, 134.74f);
            m_dicBalloonText[EventTutoBalloonType.Center.ToString()].text = MBText.tutorial_ingame_event_bust_new2;

            PlayAni(EventTutoBalloonType.Center.ToString());
        }
    }
    /// <summary>
    /// 세금환급(올림픽)
    /// </summary>
    public void PlayAnim(MB_LAND_EVENT_TYPE type, int index = 0)
    {
        // Only TAXREFUND shows a balloon; any other event type just leaves everything hidden.
        AllOffBalloon();

        if (type == MB_LAND_EVENT_TYPE.TAXREFUND)
        {
            MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

            AllTouchBalloon(true);

            GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()].gameObject;
            TargetObj.SetActive(true);
            TargetObj.transform.localPosition = new Vector3(425f, 67f);
            // RightUp is flipped horizontally here; other steps set it back to unflipped when they
            // need it, because AllOffBalloon keeps the flip.
            m_dicBalloonImg[EventTutoBalloonType.RightUp.ToString()].flip = UIBasicSprite.Flip.Horizontally;
            m_dicBalloonText[EventTutoBalloonType.RightUp.ToString()].text = MBText.tutorial_ingame_event_lucky_new2;

            PlayAni(EventTutoBalloonType.RightUp.ToString());
        }
    }

    /// <summary>
    /// 사다리게임/감옥
    /// </summary>
    public void PlayAnim(MB_POPUP_TYPE type, int index = 0)
    {
        // The type and index are stored before the switch, so they change even for popup types
        // that match no case and therefore show nothing.
        AllOffBalloon();
        popupType = type;
        m_nId = index;

        switch (popupType)
        {
            case MB_POPUP_TYPE.PRISON_SELECT:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

                    AllTouchBalloon(false);

                    // The original RightUp balloon is placed on the left and flipped with the
                    // first text before it is cloned, so the clone starts with those values and is
                    // overwritten below.
                    GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()].gameObject;
                    TargetObj.SetActive(true);
                    TargetObj.transform.localPosition = new Vector3(-182f, -120f);
                    m_dicBalloonImg[EventTutoBalloonType.RightUp.ToString()].flip = UIBasicSprite.Flip.Horizontally;
                    m_dicBalloonText[EventTutoBalloonType.RightUp.ToString()].text = MBText.tutorial_ingame_event_prison1_new2;

                    // Destroys an older clone before this field is replaced, so the old instance
                    // is not left alive without a reference.
                    if (m_objClone != null)
                    {
                        Destroy(m_objClone);
                    }
                    m_objClone = Instantiate(m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()]);
                    // Assigning transform.parent keeps the world transform, so the local position
                    // is set explicitly and the scale is forced back to one.
                    m_objClone.transform.parent = TargetObj.transform.parent;
                    m_objClone.transform.localPosition = new Vector3(483f, -120f, 0f);
                    m_objClone.transform.localScale = Vector3.one;

                    string strAni = "Event_Tutorial_Ballon_on_ani";
                    // PlayAni only reaches animators in the dictionary, so the clone's own
                    // Animator is played directly.
                    Animator aniTemp = m_objClone.GetComponent<Animator>();

                    PlayAni(EventTutoBalloonType.RightUp.ToString());
                    aniTemp.Play(strAni);

                    // Transform.Find returns null for a missing child, and reading a component or
                    // gameObject from null throws, so the balloon needs children named "Text",
                    // "balloon", "balloon/Con" and "Text_touch".
                    UILabel label = m_objClone.transform.Find("Text").GetComponent<UILabel>();
                    label.text = MBText.tutorial_ingame_event_prison2_new2;
                    UISprite sImage = m_objClone.transform.Find("balloon").GetComponent<UISprite>();
                    sImage.flip = UIBasicSprite.Flip.Nothing;
                    // The clone's own touch marker and touch text are switched off, so only the
                    // original balloon shows a touch hint.
                    GameObject touchObj = m_objClone.transform.Find("balloon/Con").gameObject;
                    touchObj.SetActive(false);
                    GameObject TouchTextObj = m_objClone.transform.Find("Text_touch").gameObject;
                    if (TouchTextObj != null)
                    {
                        TouchTextObj.SetActive(false);
                    }
                }
                break;
            case MB_POPUP_TYPE.LAST_PANG:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

                    AllTouchBalloon(false);

                    // Same two-balloon layout as the prison step, with the pair lower on the
                    // screen and the extra texts.
                    GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()].gameObject;
                    TargetObj.SetActive(true);
                    TargetObj.transform.localPosition = new Vector3(-225.7f, -350f);
                    m_dicBalloonImg[EventTutoBalloonType.RightUp.ToString()].flip = UIBasicSprite.Flip.Horizontally;
                    m_dicBalloonText[EventTutoBalloonType.RightUp.ToString()].text = MBText.tutorial_ingame_event_extra1_new2;

                    if (m_objClone != null)
                    {
                        Destroy(m_objClone);
                    }
                    // The clone copies the RightUp balloon, which is active at this point, so the
                    // copy starts active.
                    m_objClone = Instantiate(m_dicBalloonobj[EventTutoBalloonType.RightUp.ToString()]);
                    m_objClone.transform.parent = TargetObj.transform.parent;
                    m_objClone.transform.localPosition = new Vector3(632f, -350f, 0f);
                    m_objClone.transform.localScale = Vector3.one;

                    string strAni = "Event_Tutorial_Ballon_on_ani";
                    Animator aniTemp = m_objClone.GetComponent<Animator>();

                    PlayAni(EventTutoBalloonType.RightUp.ToString());
                    aniTemp.Play(strAni);

                    // The clone needs the same named children as in the prison step.
                    UILabel label = m_objClone.transform.Find("Text").GetComponent<UILabel>();
                    label.text = MBText.tutorial_ingame_event_extra2_new2;
                    UISprite sImage = m_objClone.transform.Find("balloon").GetComponent<UISprite>();
                    sImage.flip = UIBasicSprite.Flip.Nothing;
                    GameObject touchObj = m_objClone.transform.Find("balloon/Con").gameObject;
                    touchObj.SetActive(false);
                    GameObject TouchTextObj = m_objClone.transform.Find("Text_touch").gameObject;
                    if (TouchTextObj != null)
                    {
                        TouchTextObj.SetActive(false);
                    }
                }
                break;
            case MB_POPUP_TYPE.LADDER_GAME:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

                    // The balloon group moves under the ladder popup's "ChessmanOver" child, so it
                    // draws with the popup. The next AllOffBalloon moves it back under the game
                    // UI.
                    MBInGamePopupUi popup = MBPopupManager.Instance().GetGamePopupUi(popupType);

                    MBUtil.ChangeParent(popup.gameObject.transform.Find("ChessmanOver").gameObject, this.gameObject, true);
                    this.gameObject.transform.localPosition = new Vector3(-297f, -435f);
                    this.gameObject.transform.localScale = Vector3.one;

                    AllTouchBalloon(false);
                    // Sets bTutoTouch on the popup returned for this popup type; the popup reads
                    // the flag.
                    popup.bTutoTouch = true;

                    GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.Center.ToString()].gameObject;
                    TargetObj.SetActive(true);
                    TargetObj.transform.localPosition = new Vector3(308f, 32f);

                    PlayAni(EventTutoBalloonType.Center.ToString());
                    m_dicBalloonText[EventTutoBalloonType.Center.ToString()].text = MBText.tutorial_ingame_event_lader_new2;
                }
                break;
            case MB_POPUP_TYPE.NULL:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

                    AllTouchBalloon(false);

                    // Reached when PlayAnim is called with NULL, which shows the mission text in
                    // the Center balloon near the bottom.
                    GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.Center.ToString()].gameObject;
                    TargetObj.SetActive(true);
                    TargetObj.transform.localPosition = new Vector3(0f, -343f);
                    m_dicBalloonText[EventTutoBalloonType.Center.ToString()].text = MBText.tutorial_ingame_event_mission_new2;

                    PlayAni(EventTutoBalloonType.Center.ToString());
                }
                break;
            case MB_POPUP_TYPE.BUY_LAND:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

                    AllTouchBalloon(false);

                    GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    TargetObj.SetActive(true);
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    // RightDown is flipped horizontally for the buy step and left unflipped for
                    // the transfer step below, so each case sets its own flip.
                    m_dicBalloonImg[EventTutoBalloonType.RightDown.ToString()].flip = UIBasicSprite.Flip.Horizontally;
                    m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = MBText.tutorial_ingame_event_buy_mylandmark_new2;
                    TargetObj.transform.localPosition = new Vector3(-303.27f, 211.89f);

                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;

            case MB_POPUP_TYPE.TRANSFER_SELECT:
                {
                    MBSoundManager.Instance().PlayOneShot("tuto_small_talk", 1.0f);

                    AllTouchBalloon(false);

                    GameObject TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    TargetObj.SetActive(true);
                    TargetObj = m_dicBalloonobj[EventTutoBalloonType.RightDown.ToString()].gameObject;
                    // Unflipped on purpose, which undoes any flip left by an earlier step because
                    // AllOffBalloon keeps the flip.
                    m_dicBalloonImg[EventTutoBalloonType.RightDown.ToString()].flip = UIBasicSprite.Flip.Nothing;
                    m_dicBalloonText[EventTutoBalloonType.RightDown.ToString()].text = MBText.tutorial_ingame_event_buy_takeover_new2;
                    TargetObj.transform.localPosition = new Vector3(674f, -145f);

                    PlayAni(EventTutoBalloonType.RightDown.ToString());
                }
                break;
        }
    }
}
