/*
 * Runs a tutorial overlay popup: a messenger character with a speech box, a dimmed background, a
 * highlight panel chosen by PopupType, pointing fingers and spotlight cut-outs. Callers usually
 * set text with SetText, pick a panel with SetType, then place fingers and spotlights; background
 * taps and next taps both go through OnClickNext to the caller's onNext callback, which is blocked
 * for one second after new text appears. Start captures the fingers' original position and
 * rotation, and the offset methods apply their changes relative to those values, so they rely on
 * Start having run. SetType also destroys every spotlight created since the previous typed step.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MBTutorialPopup : MBPopupLayer
{
    /// <summary>
    /// Built by joining the UI popup path with the popup's prefab name.
    /// </summary>
    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Tutorial");

    /// <summary>
    /// The integer values index the UI selector's entries: Normal 0, Induce 1, Guide 2,
    /// BuildingList 3, ImageViewBig 4, None 5.
    /// </summary>
    public enum PopupType : int
    {
        Normal = 0,
        Induce,
        Guide,
        BuildingList,
        ImageViewBig,
        None
    }

    [SerializeField] public Animator m_AnimChessMan;

    private MBUISelector _uiSelector = null;
    /// <summary>
    /// Looks up the selector component on first access and reuses the cached reference after that.
    /// </summary>
    public MBUISelector uiSelector
    {
        get
        {
            if (_uiSelector == null)
            {
                _uiSelector = GetComponent<MBUISelector>();
            }
            return _uiSelector;
        }
    }

    /// <summary>
    /// Starts as None, so OnBackground advances nothing until SetType has been called.
    /// </summary>
    private PopupType popupType = PopupType.None;

    public Camera mainCamera = null;

    public GameObject m_objMessenger = null;
    public GameObject m_objMessageBox = null;
    public GameObject m_objMessageBoxContinueIcon = null;
    public GameObject m_objMessageBoxContinueIconFlip = null;
    public UILabel m_textMessage = null;

    public GameObject m_objTutorialBlack = null;

    public GameObject m_objFingerPoint = null;
    public GameObject m_objFinger = null;
    public GameObject m_objMainFingerPoint = null;
    public GameObject m_objMainFinger = null;
    
    public GameObject m_objCircleLight = null;
    public GameObject m_objRentangleLight = null;

    public GameObject m_objFocusEraseRoot = null;

    public Action onNext;
    public List<GameObject> m_listSpotlight = new List<GameObject>();
    
    /// <summary>
    /// Baselines captured in Start; the finger offset methods add to these rather than to the
    /// current transform, so repeated calls do not accumulate.
    /// </summary>
    private Vector3 m_fingerPointOriginalLocalPosition;
    private Vector3 m_fingerOriginalLocalRotation;
    
    private Vector3 m_mainFingerPointOriginalLocalPosition;
    private Vector3 m_mainFingerOriginalLocalRotation;
    
    /// <summary>
    /// Remembers the last visibleContinue passed to SetText with non-empty text, so
    /// SetMessengerFlip can keep the continue icon hidden after a flip.
    /// </summary>
    private bool m_visibleContinue = true;

    public override void OnClickedBackKey()
    {
        // do not anything
    }

    /// <summary>
    /// Mirrors the messenger horizontally by giving its x scale the sign that matches isFlip, and
    /// shows the continue icon that matches the new facing.
    /// </summary>
    public void SetMessengerFlip(bool isFlip)
    {
        // Acts only when the sign disagrees with the request: with scale.x 1, isFlip true gives
        // -1, and a second call with true changes nothing.
        if ((isFlip && m_objMessenger.transform.localScale.x > 0) || (!isFlip && m_objMessenger.transform.localScale.x < 0))
        {
            m_objMessenger.SetActive(false);
            m_objMessenger.transform.localScale = new Vector3(-1 * m_objMessenger.transform.localScale.x, m_objMessenger.transform.localScale.y, m_objMessenger.transform.localScale.z);
            // The label is negated as well, so its own negative scale cancels the parent's
            // mirroring and the text is not drawn backwards.
            m_textMessage.transform.localScale = new Vector3(-1 * m_textMessage.transform.localScale.x, m_textMessage.transform.localScale.y, m_textMessage.transform.localScale.z);
            m_objMessenger.SetActive(true);
        }

        // When continue is visible, exactly one of the two icons is shown according to facing;
        // otherwise both are hidden.
        if (m_visibleContinue)
        {
            if (m_objMessageBoxContinueIcon != null)
            {
                m_objMessageBoxContinueIcon.SetActive(!isFlip);
            }

            if (m_objMessageBoxContinueIconFlip != null)
            {
                m_objMessageBoxContinueIconFlip.SetActive(isFlip);
            }
        }
        else
        {
            if (m_objMessageBoxContinueIcon != null)
            {
                m_objMessageBoxContinueIcon.SetActive(false);
            }

            if (m_objMessageBoxContinueIconFlip != null)
            {
                m_objMessageBoxContinueIconFlip.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the "_EdgeThickness" float on every material of the child renderers named strname plus
    /// "B01" to "B05". Each part has its own thickness argument, and a part that is not found is
    /// skipped.
    /// </summary>
    void SetCharacterEdgeThickness(GameObject chessManObj, string strname, float fEdgeThicknessB01, float fEdgeThicknessB02, float fEdgeThicknessB03, float fEdgeThicknessB04, float fEdgeThicknessB05)
    {
        Transform transB01 = chessManObj.transform.Find(strname + "B01");
        if (transB01 != null)
        {
            for (int i = 0; i < transB01.gameObject.GetComponent<Renderer>().materials.Length; i++)
            {
                transB01.gameObject.GetComponent<Renderer>().materials[i].SetFloat("_EdgeThickness", fEdgeThicknessB01);
            }
        }

        Transform transB02 = chessManObj.transform.Find(strname + "B02");
        if (transB02 != null)
        {
            for (int i = 0; i < transB02.gameObject.GetComponent<Renderer>().materials.Length; i++)
            {
                transB02.gameObject.GetComponent<Renderer>().materials[i].SetFloat("_EdgeThickness", fEdgeThicknessB02);
            }
        }

        Transform transB03 = chessManObj.transform.Find(strname + "B03");
        if (transB03 != null)
        {
            for (int i = 0; i < transB03.gameObject.GetComponent<Renderer>().materials.Length; i++)
            {
                transB03.gameObject.GetComponent<Renderer>().materials[i].SetFloat("_EdgeThickness", fEdgeThicknessB03);
            }
        }

        Transform transB04 = chessManObj.transform.Find(strname + "B04");
        if (transB04 != null)
        {
            for (int i = 0; i < transB04.gameObject.GetComponent<Renderer>().materials.Length; i++)
            {
                transB04.gameObject.GetComponent<Renderer>().materials[i].SetFloat("_EdgeThickness", fEdgeThicknessB04);
            }
        }

        Transform transB05;
        // For "M17" the B05 part is reached through a fixed bone hierarchy instead of as a direct
        // child, and an extra B06 part receives the B05 thickness.
        if (strname == "M17")
        {
            transB05 = chessManObj.transform.Find("Point001").Find("Bip001").Find("Bip001 Pelvis").Find("Bip001 Spine").Find("Bip001 Spine1").Find("Bip001 Neck").Find("Bip001 Head").Find("Head_Bone").Find("M17B05");
            Transform transB06 = chessManObj.transform.Find(strname + "B06");
            if (transB06 != null)
            {
                for (int i = 0; i < transB06.gameObject.GetComponent<Renderer>().materials.Length; i++)
                {
                    transB06.gameObject.GetComponent<Renderer>().materials[i].SetFloat("_EdgeThickness", fEdgeThicknessB05);
                }
            }
        }
        else
        {
            transB05 = chessManObj.transform.Find(strname + "B05");
        }

        if (transB05 != null)
        {
            for (int i = 0; i < transB05.gameObject.GetComponent<Renderer>().materials.Length; i++)
            {
                transB05.gameObject.GetComponent<Renderer>().materials[i].SetFloat("_EdgeThickness", fEdgeThicknessB05);
            }
        }
    }

    /// <summary>
    /// Adjusts the character's entrance tween and outline, records finger baselines, and moves the
    /// whole popup sideways.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        {
            TweenPosition tp = m_AnimChessMan.GetComponent<TweenPosition>();
            Vector3 v = tp.to;
            // Only the x target is multiplied by the main root's x scale, so the slide-in end
            // point follows horizontal stretching while y and z stay as set in the scene.
            tp.to = new Vector3(v.x * MBGlobal.Instance().v_MainRootScale.x, v.y, v.z);
            // When the slide-in finishes, the animator receives the "idle2" trigger.
            tp.SetOnFinished(() => m_AnimChessMan.SetTrigger("idle2"));
        }
		
        SetCharacterEdgeThickness(m_AnimChessMan.gameObject, "M26", 1.0f, 1.0f, 1.0f, 1.0f, 1.0f);

        if (m_objFingerPoint != null)
        {
            m_fingerPointOriginalLocalPosition = m_objFingerPoint.transform.localPosition;
        }
        if (m_objFinger != null)
        {
            m_fingerOriginalLocalRotation = m_objFinger.transform.localRotation.eulerAngles;
        }
        if (m_objMainFingerPoint != null)
        {
            m_mainFingerPointOriginalLocalPosition = m_objMainFingerPoint.transform.localPosition;
        }
        if (m_objMainFinger != null)
        {
            m_mainFingerOriginalLocalRotation = m_objMainFinger.transform.localRotation.eulerAngles;
        }

        Vector3 localPosition = gameObject.transform.localPosition;
        // Moves the popup 100 units to the right in local space every time Start runs.
        localPosition.x += 100f;
        gameObject.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Fades the active selector panel out by running each alpha tween backwards from its end
    /// value.
    /// </summary>
    public void HideSelector()
    {
        TweenAlpha[] tweners = uiSelector.CurrentObject().GetComponents<TweenAlpha>();
        for (int i = 0; i < tweners.Length; ++i)
        {
            TweenAlpha tweener = tweners[i];
            tweener.tweenFactor = 1;
            tweener.PlayReverse();
        }
    }

    /// <summary>
    /// Replays the entry tweens of the "TutorialObject" child from the start, only while the
    /// messenger is active.
    /// </summary>
    public void ShowMessenger()
    {
        if(m_objMessenger.activeSelf == true)
        {
            Transform trans = m_objMessenger.transform.Find("TutorialObject");
            if (trans != null)
            {
                UITweener[] tweeners = trans.GetComponents<UITweener>();

                for (int i = 0; i < tweeners.Length; ++i)
                {
                    UITweener tweener = tweeners[i];
                    tweener.tweenFactor = 0;
                    tweener.PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// Mirror of ShowMessenger: runs the same tweens backwards from their end.
    /// </summary>
    public void HideMessenger()
    {
        if (m_objMessenger != null)
        {
            if (m_objMessenger.activeSelf == true)
            {
                Transform trans = m_objMessenger.transform.Find("TutorialObject");
                if (trans != null)
                {
                    UITweener[] tweeners = trans.GetComponents<UITweener>();

                    for (int i = 0; i < tweeners.Length; ++i)
                    {
                        UITweener tweener = tweeners[i];
                        tweener.tweenFactor = 1;
                        tweener.PlayReverse();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the message box tweens in reverse from the end, only while the box is active.
    /// </summary>
    public void HideMessangeBox()
    {
        if (m_objMessageBox.activeSelf == true)
        {
            UITweener[] tweeners = m_objMessageBox.GetComponents<UITweener>();

            for (int i = 0; i < tweeners.Length; ++i)
            {
                UITweener tweener = tweeners[i];
                tweener.tweenFactor = 1;
                tweener.PlayReverse();
            }
        }
    }

    public void VisibleFingerPoint(bool value)
    {
        if (m_objFingerPoint != null)
        {
            m_objFingerPoint.SetActive(value);
        }
    }

    /// <summary>
    /// Hides the messenger and returns the box to the default height of -214.
    /// </summary>
    public void SetEmptyText()
    {
        SetText(string.Empty, -214, true);
    }
    /// <summary>
    /// boxHeight becomes the box's local y in both branches.
    /// </summary>
    public void SetText(string text, int boxHeight = -214, bool visibleContinue = true)
    {
        // Empty or null text only repositions the box and hides the messenger; the tweens,
        // continue icons and m_visibleContinue are left unchanged.
        if (string.IsNullOrEmpty(text))
        {
            m_objMessageBox.transform.localPosition = new Vector3(m_objMessageBox.transform.localPosition.x, boxHeight, m_objMessageBox.transform.localPosition.z);

            if (m_objMessenger.activeSelf == true)
            {
                m_objMessenger.SetActive(false);
            }
        }
        else
        {
            // Opens a one-second window in which OnClickNext ignores taps, so a tap during the new
            // text's first second cannot skip it.
            isTextCool = true;
            MBGlobal.Instance().DelayFunc(1f, ()=>{
                isTextCool = false;
            });
            if (m_objMessenger.activeSelf == false)
            {
                m_objMessenger.SetActive(true);
            }

            m_textMessage.text = text;
            m_objMessageBox.transform.localPosition = new Vector3(m_objMessageBox.transform.localPosition.x, boxHeight, m_objMessageBox.transform.localPosition.z);

            UITweener[] tweeners = m_objMessageBox.GetComponents<UITweener>();
            // Each box tween restarts from 0, so the box animates in again even when it was
            // already visible.
            foreach (UITweener tween in tweeners)
            {
                tween.tweenFactor = 0;
                tween.PlayForward();
            }


            // Only the icon that matches the messenger's facing is updated; the opposite icon
            // keeps its earlier state, and a zero x scale updates neither.
            if (m_objMessageBoxContinueIcon != null)
            {
                if ( m_objMessenger.transform.localScale.x > 0f)
                {
                    m_objMessageBoxContinueIcon.SetActive(visibleContinue);    
                }
            }
            if (m_objMessageBoxContinueIconFlip != null)
            {
                if (m_objMessenger.transform.localScale.x < 0f)
                {
                    m_objMessageBoxContinueIconFlip.SetActive(visibleContinue);     
                }
            }

            m_visibleContinue = visibleContinue;
        }
    }
    
    public void SetBgBlack(bool isBlack)
    {
        m_objTutorialBlack.SetActive(isBlack);
    }

    /// <summary>
    /// Shows the Normal panel at the origin, stretched, at unit scale.
    /// </summary>
    public void SetNormal()
    {
        SetType(PopupType.Normal, Vector3.zero);
    }

    /// <summary>
    /// Changes only the alpha of the first UITexture found under the active selector panel and
    /// keeps its RGB.
    /// </summary>
    public void SetTypeBackgroundAlpha(float alpha)
    {
        if (uiSelector != null && uiSelector.CurrentObject() != null)
        {
            GameObject obj = uiSelector.CurrentObject();
            if (obj != null)
            {
                UITexture tex = obj.GetComponentInChildren<UITexture>();
                if (tex != null)
                {
                    Color c = tex.color;
                    c.a = alpha;
                    tex.color = c;
                }
            }
        }
    }

    /// <summary>
    /// Switches the selector to the given panel and, for Normal, Induce and Guide, positions and
    /// scales it. It then disables the alpha fade for later calls and clears all spotlights.
    /// </summary>
    public void SetType(PopupType type, Vector3 pos, bool isStretch = true, float scaleX = 1.0f, float scaleY = 1.0f)
    {
        popupType = type;

        // Setting None first resets the selector before the requested entry is turned on.
        uiSelector.SetActiveUI((int)PopupType.None);
        uiSelector.SetActiveUI((int)type);

        // None, BuildingList and ImageViewBig return here, so those calls keep the existing
        // spotlights and leave isFirstType unchanged.
        if (type == PopupType.None)
        {
            return;
        }
		
		if(type == PopupType.BuildingList)
        {
			return;
		}
		if(type == PopupType.ImageViewBig)
        {
			return;
        }

        Transform trans = uiSelector.CurrentObject().transform;
        if (isStretch)
        {
            // With stretching, x follows the main root's x scale: pos.x 100 with a root x scale of
            // 1.2 gives 120.
            trans.localPosition = new Vector3(pos.x * MBGlobal.Instance().v_MainRootScale.x, pos.y, pos.z);    
        }
        else
        {
            trans.localPosition = pos;
        }

        MBTweenScale tweener = uiSelector.CurrentObject().GetComponent<MBTweenScale>();
        if (tweener != null)
        {
            // The two-argument Vector3 constructor sets z to 0. v2 is the reciprocal of v, so the
            // panel's first bound element cancels the panel's scale: scaleX 2 and root x scale 1.2
            // give v.x 2.4 and v2.x about 0.417, a product of 1.
            Vector3 v = new Vector3(scaleX * MBGlobal.Instance().v_MainRootScale.x, scaleY);
            Vector3 v2 = new Vector3(1f / (scaleX * MBGlobal.Instance().v_MainRootScale.x), 1f / scaleY);
            MBUIBinder binder = uiSelector.CurrentObject().GetComponent<MBUIBinder>();
            if( binder != null )
            {
                binder.GetUI(0).transform.localScale = v2;
            }
                
            // The tween starts from the panel's current scale, so consecutive calls animate from
            // one size to the next instead of from a fixed size.
            tweener.from = uiSelector.CurrentObject().transform.localScale;
            tweener.to = v;
            tweener.tweenFactor = 0;
            tweener.PlayForward();
        }
        else
        {
            Vector3 v = new Vector3(scaleX * MBGlobal.Instance().v_MainRootScale.x, scaleY);
            uiSelector.CurrentObject().transform.localScale = v;
            Vector3 v2 = new Vector3(1f / (scaleX * MBGlobal.Instance().v_MainRootScale.x), 1f / scaleY);
            MBUIBinder binder = uiSelector.CurrentObject().GetComponent<MBUIBinder>();
            if( binder != null )
            {
                binder.GetUI(0).transform.localScale = v2;
            }
        }

        // Guide panels default to the circular light; SetGuideLightRectangle can switch
        // afterwards.
        if (popupType == PopupType.Guide)
        {
            if (m_objCircleLight != null)
            {
                m_objCircleLight.SetActive(true);
            }

            if(m_objRentangleLight)
            {
                m_objRentangleLight.SetActive(false);
            }
        }

        // From the second typed call on, the first alpha tween's start equals its end, so
        // switching panels no longer fades the overlay in again.
        if (!isFirstType)
        {
            var tween = uiSelector.GetListUI<MBTweenAlpha>();
            if (tween != null && tween.Count > 0)
            {
                tween[0].from = tween[0].to;
            }
            else
            {
                Debug.Log("Not Found MBTweenAlpha.");
            }
        }
        isFirstType = false;

        ClearSpotlight();
    }
    private bool isFirstType = true;
    private bool isTextCool = false;
    public GameObject imageViewGrid;
    public float imageViewItemWidth;
    /// <summary>
    /// Background taps advance every type except None; for Guide they advance only while the finger
    /// point is hidden, so a finger step cannot be skipped by a background tap.
    /// </summary>
    public override void OnBackground()
    {
        base.OnBackground();

        if (popupType != PopupType.Guide && popupType != PopupType.None)
        {
            OnClickNext();
        }
        else if (popupType == PopupType.Guide && m_objFingerPoint.activeSelf == false)
        {
            OnClickNext();
        }
    }

    /// <summary>
    /// Single entry point for advancing; it does nothing during the text cooldown or when no onNext
    /// handler is set.
    /// </summary>
    public void OnClickNext()
    {
        if(isTextCool)
        {
            return; 
        }
        if (onNext != null)
        {
            onNext();
        }
    }

    /// <summary>
    /// Example: original local position (10, 20, 0) with offset (5, -5) gives (15, 15, 0), whatever
    /// offsets were applied before.
    /// </summary>
    public void SetFingerPointOffset(Vector2 offset)
    {
        if (m_objFingerPoint != null)
        {
            m_objFingerPoint.transform.localPosition = m_fingerPointOriginalLocalPosition + (Vector3)offset;
        }
    }
    /// <summary>
    /// Adds z degrees to the Euler angles recorded in Start and leaves x and y unchanged.
    /// </summary>
    public void SetFingerRotatationOffset(float z)
    {
        if (m_objFinger != null)
        {
            Vector3 rot = m_fingerOriginalLocalRotation;
            rot.z += z;
            m_objFinger.transform.localRotation = Quaternion.Euler(rot);
        }
    }

    /// <summary>
    /// true leaves the finger's x scale negative and false leaves it positive; it is negated only
    /// when its sign disagrees, so repeated calls are idempotent.
    /// </summary>
    public void SetFingerFlip(bool value)
    {
        if (m_objFingerPoint != null)
        {
            if (value == false && m_objFinger.transform.localScale.x < 0)
            {
                Vector3 scale = m_objFinger.transform.localScale;
                scale.x = scale.x * -1;
                m_objFinger.transform.localScale = scale;
            }
            else if (value == true && m_objFinger.transform.localScale.x > 0)
            {
                Vector3 scale = m_objFinger.transform.localScale;
                scale.x = scale.x * -1;
                m_objFinger.transform.localScale = scale;
            }
        }
    }

    /// <summary>
    /// The circle and rectangle lights are kept mutually exclusive.
    /// </summary>
    public void SetGuideLightCircle()
    {
        if (m_objCircleLight != null)
        {
            m_objCircleLight.SetActive(true);
        }

        if (m_objRentangleLight)
        {
            m_objRentangleLight.SetActive(false);
        }
    }

    public void SetGuideLightRectangle()
    {
        if (m_objCircleLight != null)
        {
            m_objCircleLight.SetActive(false);
        }

        if (m_objRentangleLight)
        {
            m_objRentangleLight.SetActive(true);
        }
    }

    /// <summary>
    /// Plays every tween on the active panel's bound element at index, forwards to show it or
    /// backwards to hide it. It stops quietly if the panel, binder or element is missing.
    /// </summary>
    public void VisibleBuildingImage(int index, bool value, System.Action onDone = null)
    {
        Transform trans = uiSelector.CurrentObject().transform;
        if (trans == null)
        {
            return;
        }

        MBUIBinder binder = trans.GetComponent<MBUIBinder>();
        if (binder == null)
        {
            return;
        }

        GameObject bg = binder.GetUI(index);
        if (bg == null)
        {
            return;
        }

        float fDuration = 0f;

        UITweener[] tweeners = bg.GetComponents<UITweener>();
        foreach (UITweener tweener in tweeners)
        {
            // Tweens are enabled explicitly because the image-view methods disable some tweens
            // when they finish.
            tweener.enabled = true;
            if (value)
            {
                tweener.tweenFactor = 0;
                tweener.PlayForward();
            }
            else
            {
                tweener.tweenFactor = 1;
                tweener.PlayReverse();
            }
            // onDone waits for the longest tween: durations 0.3 and 0.5 give 0.5 seconds, and with
            // no tweens it is scheduled after 0.
            fDuration = Mathf.Max(fDuration, tweener.duration);
        }

        if (onDone != null)
        {
            MBGlobal.Instance().DelayFunc(fDuration, onDone);
        }
    }

    /// <summary>
    /// Slides the image grid so item index sits at the origin, using the TweenPosition in group 1:
    /// index 2 with an item width of 300 targets x -600, with y and z 0.
    /// </summary>
    public void FocusImageView(int index)
    {
        if (imageViewGrid == null)
        {
            return;
        }

        TweenPosition tweenPosition = null;
        TweenPosition[] tweenPositions = imageViewGrid.GetComponents<TweenPosition>();
        foreach (TweenPosition tween in tweenPositions)
        {
            if (tween.tweenGroup == 1)
            {
                tweenPosition = tween;
                break;
            }
        }

        if (tweenPosition == null)
        {
            return;
        }

        Vector3 from = imageViewGrid.transform.localPosition;
        Vector3 to = Vector3.zero;
        to.x = index * -imageViewItemWidth;

        tweenPosition.enabled = true;
        tweenPosition.from = from;
        tweenPosition.to = to;
        tweenPosition.tweenFactor = 0f;
        tweenPosition.PlayForward();

        // The tween disables itself on finish so it stays stopped until the next focus call
        // enables it again.
        EventDelegate.Callback lamda = () =>
        {
            tweenPosition.enabled = false;
        };
        tweenPosition.SetOnFinished(lamda);
    }

    /// <summary>
    /// Zooms out to the overview: the group 0 position tween moves the grid to a fixed point, and
    /// the scale tween runs from the current scale to its configured target.
    /// </summary>
    public void FocusImageView()
    {
        if (imageViewGrid == null)
        {
            return;
        }

        TweenPosition tweenPosition = null;
        TweenPosition[] tweenPositions = imageViewGrid.GetComponents<TweenPosition>();
        foreach (TweenPosition tween in tweenPositions)
        {
            if (tween.tweenGroup == 0)
            {
                tweenPosition = tween;
                break;
            }
        }

        if (tweenPosition != null)
        {
            Vector3 from = imageViewGrid.transform.localPosition;
            Vector3 to = new Vector3(-91.82f, -24f, 0);

            tweenPosition.enabled = true;
            tweenPosition.from = from;
            tweenPosition.to = to;
            tweenPosition.tweenFactor = 0f;
            tweenPosition.PlayForward();

            EventDelegate.Callback lamda = () =>
            {
                tweenPosition.enabled = false;
            };
            tweenPosition.SetOnFinished(lamda);
        }

        // Only the start of the scale tween is set here; its end value comes from the component as
        // configured.
        TweenScale tweenScale = imageViewGrid.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            Vector3 from = imageViewGrid.transform.localScale;

            tweenScale.enabled = true;
            tweenScale.from = from;
            tweenScale.tweenFactor = 0f;
            tweenScale.PlayForward();

            EventDelegate.Callback lamda = () =>
            {
                tweenScale.enabled = false;
            };
            tweenScale.SetOnFinished(lamda);
        }
    }

    /// <summary>
    /// For each grid child, bound elements 0 and 1 fade backwards from full and element 2 fades
    /// forwards from zero; missing elements are skipped.
    /// </summary>
    public void FocusImageViewSimple(bool value = true)
    {
        if (imageViewGrid == null)
        {
            return;
        }

        for (int i = 0; i < imageViewGrid.transform.childCount; ++i)
        {
            Transform child = imageViewGrid.transform.GetChild(i);
            MBUIBinder binder = child.GetComponent<MBUIBinder>();
            if (binder != null)
            {
                TweenAlpha tweenAlpha = binder.GetUI<TweenAlpha>(0);
                if (tweenAlpha != null)
                {
                    tweenAlpha.tweenFactor = 1f;
                    tweenAlpha.PlayReverse();
                }

                tweenAlpha = binder.GetUI<TweenAlpha>(1);
                if (tweenAlpha != null)
                {
                    tweenAlpha.tweenFactor = 1f;
                    tweenAlpha.PlayReverse();
                }

                tweenAlpha = binder.GetUI<TweenAlpha>(2);
                if (tweenAlpha != null)
                {
                    tweenAlpha.tweenFactor = 0f;
                    tweenAlpha.PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// Writes text into the first UILabel under the active panel's bound element at index, and
    /// returns quietly at any missing step.
    /// </summary>
    public void SetBuildingDesc(int index, string text)
    {
        Transform trans = uiSelector.CurrentObject().transform;
        if (trans == null)
        {
            return;
        }

        MBUIBinder binder = trans.GetComponent<MBUIBinder>();
        if (binder == null)
        {
            return;
        }

        GameObject bg = binder.GetUI(index);
        if (bg == null)
        {
            return;
        }

        UILabel uiLabel = bg.GetComponentInChildren<UILabel>();
        if (uiLabel == null)
        {
            return;
        }

        uiLabel.text = text;
    }

    /// <summary>
    /// Spotlight indexes follow the order in which ShowSpotlight added them; indexes outside the
    /// list are ignored.
    /// </summary>
    public void SetSpotlightPosition(int index, Vector3 pos)
    {
        if (index < 0)
        {
            return;
        }

        if (index >= m_listSpotlight.Count)
        {
            return;
        }

        // Depth is always forced to -19 before the resolution conversion, so a caller's z value is
        // discarded.
        pos.z = -19f;

        if (m_listSpotlight[index] != null)
        {
            m_listSpotlight[index].transform.localPosition = MBUtil.GetResolutionVector3(pos);
        }
    }

    public void SetSpotlightScale(int index, Vector3 scale)
    {
        if (index < 0)
        {
            return;
        }

        if (index >= m_listSpotlight.Count)
        {
            return;
        }

        if (m_listSpotlight[index] != null)
        {
            m_listSpotlight[index].transform.localScale = MBUtil.GetResolutionVector3(scale);
        }
    }

    /// <summary>
    /// Only deactivates the spotlight; it stays in the list, so indexes do not shift, until
    /// ClearSpotlight.
    /// </summary>
    public void HideSpotlight(int index)
    {
        if (index < 0)
        {
            return;
        }

        if (index >= m_listSpotlight.Count)
        {
            return;
        }

        if (m_listSpotlight[index] != null)
        {
            m_listSpotlight[index].SetActive(false);
        }
    }

    /// <summary>
    /// Loads a circular or rectangular spotlight prefab under the focus root, places and scales it
    /// for the current resolution, and appends it to the list. Its index is therefore the list
    /// count before the call.
    /// </summary>
    public GameObject ShowSpotlight(Vector3 pos, Vector3 scale, bool isRectangleSpotlight = false, bool applyStratchY = false)
    {
        GameObject obj = null;

        if (isRectangleSpotlight)
        {
            obj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "focusEraseSpotlightRectangle", m_objFocusEraseRoot);
        }
        else
        {
            obj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "focusEraseSpotlight", m_objFocusEraseRoot);
        }

        pos.z = -19f;
        obj.transform.localPosition = MBUtil.GetResolutionVector3(pos);
        // Optionally scales y by the main root's x scale so the spotlight's height stretches along
        // with the horizontal stretching.
        if(applyStratchY)
        {
            scale.y *= MBGlobal.Instance().v_MainRootScale.x;
        }
        obj.transform.localScale = MBUtil.GetResolutionVector3(scale);

        m_listSpotlight.Add(obj);

        return obj;
    }

    /// <summary>
    /// Creates a circular spotlight and fades it in from alpha 0 to 1 over duration seconds.
    /// </summary>
    public GameObject ShowSpotlight(Vector3 pos, Vector3 scale, float duration)
    {
        GameObject objBlend = ShowSpotlight(pos, scale);
        TweenAlpha tweenAlpha = TweenAlpha.Begin(objBlend, duration, 1f);
        tweenAlpha.from = 0f;
        tweenAlpha.tweenFactor = 0f;
        tweenAlpha.PlayForward();

        return objBlend;
    }

    /// <summary>
    /// Moves the spotlight's first child in raw local units, without resolution conversion, which
    /// lets the cut-out shift inside its parent.
    /// </summary>
    public void SetSpotlightOffset(int index, Vector3 offset)
    {
        if (index < 0)
        {
            return;
        }

        if (index >= m_listSpotlight.Count)
        {
            return;
        }

        GameObject obj = m_listSpotlight[index];
        if (obj != null && obj.transform.childCount > 0)
        {
            obj.transform.GetChild(0).transform.localPosition = offset;
        }
    }

    public void ShowMainFingerPoint(Vector3 pos, Vector3 offset)
    {
        ShowMainFingerPoint(pos, offset, Vector3.one);
    }

    /// <summary>
    /// Position and scale are adjusted for resolution, while offset is applied directly to the
    /// inner finger's local position.
    /// </summary>
    public void ShowMainFingerPoint(Vector3 pos, Vector3 offset, Vector3 scale)
    {
        if (m_objMainFingerPoint != null)
        {
            m_objMainFingerPoint.transform.localPosition = MBUtil.GetResolutionVector3(pos);
            m_objMainFingerPoint.transform.localScale = MBUtil.GetResolutionVector3(scale);
            m_objMainFingerPoint.SetActive(true);
        }

        if (m_objMainFinger != null)
        {
            m_objMainFinger.transform.localPosition = offset;
        }
    }

    /// <summary>
    /// Unlike ShowMainFingerPoint, this has no null check on the main finger point.
    /// </summary>
    public void HideMainFingerPoint()
    {
        m_objMainFingerPoint.SetActive(false);
    }
    /// <summary>
    /// Like SetFingerRotatationOffset, but for the main finger, relative to its rotation captured
    /// in Start.
    /// </summary>
    public void SetMainFingerRotatationOffset(float z)
    {
        if (m_objMainFingerPoint != null)
        {
            Vector3 rot = m_mainFingerOriginalLocalRotation;
            rot.z += z;
            m_objMainFinger.transform.localRotation = Quaternion.Euler(rot);
        }
    }

    /// <summary>
    /// Same sign rule as SetFingerFlip, applied to the main finger.
    /// </summary>
    public void SetMainFingerFlip(bool value)
    {
        if (m_objMainFingerPoint != null)
        {
            if (value == false && m_objMainFinger.transform.localScale.x < 0)
            {
                Vector3 scale = m_objMainFinger.transform.localScale;
                scale.x = scale.x * -1;
                m_objMainFinger.transform.localScale = scale;
            }
            else if (value == true && m_objMainFinger.transform.localScale.x > 0)
            {
                Vector3 scale = m_objMainFinger.transform.localScale;
                scale.x = scale.x * -1;
                m_objMainFinger.transform.localScale = scale;
            }
        }
    }

    /// <summary>
    /// Destroys every spotlight immediately and empties the list, which invalidates all earlier
    /// indexes; SetType calls this for Normal, Induce and Guide.
    /// </summary>
    public void ClearSpotlight()
    {
        if (m_listSpotlight.Count > 0)
        {
            foreach (var item in m_listSpotlight)
            {
                DestroyImmediate(item);
            }
            m_listSpotlight.Clear();
        }
    }

    /// <summary>
    /// Starts a blink on every spotlight, running on the supplied behaviour rather than this popup,
    /// then waits 3.1 seconds. Each blink takes 0.9 seconds, so the wait outlasts them.
    /// </summary>
    public IEnumerator BlinkSpotlight(MonoBehaviour behaviour)
    {
        if (m_listSpotlight == null)
        {
            yield break;
        }

        foreach(GameObject obj in m_listSpotlight)
        {
            behaviour.StartCoroutine(BlinkSpotlight(obj));
        }
        yield return new WaitForSeconds(3.1f);
    }

    /// <summary>
    /// Waits for one spotlight's blink to finish; an out-of-range index ends at once.
    /// </summary>
    public IEnumerator BlinkSpotlight(MonoBehaviour behaviour, int index)
    {
        if (index < 0)
        {
            yield break;
        }

        if (index >= m_listSpotlight.Count)
        {
            yield break;
        }

        yield return behaviour.StartCoroutine(BlinkSpotlight(m_listSpotlight[index]));
    }

    /// <summary>
    /// Three cycles of 0.2 seconds visible and 0.1 seconds hidden, 0.9 seconds in total, always
    /// ending with the object active.
    /// </summary>
    private static IEnumerator BlinkSpotlight(GameObject obj)
    {
        if (obj == null)
        {
            yield break;
        }

        for (int i = 0; i < 3; ++i)
        {
            yield return new WaitForSeconds(0.2f);
            obj.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            obj.SetActive(true);
        }
    }
}
