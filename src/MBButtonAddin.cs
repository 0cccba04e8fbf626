/*
 * Applies one shared button setup to every button that carries this component: optional press
 * offset, optional press scale and a click sound. The setup runs once per instance in Awake, also
 * in the editor, and adds or removes NGUI components to match the static commonSetting. While the
 * button is pressed, its collider is doubled and then restored on release.
 */
using UnityEngine;

/// <summary>
/// 버튼 공통 설정 추가 스크립트
/// </summary>
[ExecuteInEditMode]
public class MBButtonAddin : MonoBehaviour
{
    /// <summary>
    /// Static and shared by all buttons, so changing it affects every button that runs Awake
    /// afterwards.
    /// </summary>
    public static CommonButtonSetting commonSetting = new CommonButtonSetting();

    BoxCollider boxCollider;
    Vector3 originSize;

    public bool IsCommonSound = true;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            // The collider size at Awake is what OnPress restores, so later changes to the
            // collider size are overwritten on release.
            originSize = boxCollider.size;
        }

        SetSetting(commonSetting);
    }

    bool isInitCommonSetting = false;

    private void SetSetting(CommonButtonSetting setting)
    {
        // Stops a second run on the same instance from re-adding or reconfiguring components.
        if (isInitCommonSetting)
        {
            return;
        }
        isInitCommonSetting = true;

        var uiButtonOffset = gameObject.GetComponent<UIButtonOffset>();
        if (setting.IsButtonOffset)
        {
            if (uiButtonOffset == null)
            {
                uiButtonOffset = gameObject.AddComponent<UIButtonOffset>();
            }
            uiButtonOffset.duration = setting.fPressDuration;
            uiButtonOffset.hover = Vector3.zero;
            uiButtonOffset.pressed = setting.vecPressOffset;
            uiButtonOffset.enabled = true;
        }
        else if (uiButtonOffset != null)
        {
            // Uses DestroyImmediate because this also runs in edit mode, where Destroy isn't
            // allowed.
            DestroyImmediate(uiButtonOffset);
        }

        var uiButtonScale = gameObject.GetComponent<UIButtonScale>();
        if (setting.IsPressScale)
        {
            if (uiButtonScale == null)
            {
                uiButtonScale = gameObject.AddComponent<UIButtonScale>();
            }
            uiButtonScale.duration = setting.fPressDuration;
            uiButtonScale.hover = Vector3.one;
            uiButtonScale.pressed = setting.vecPressScale;
            uiButtonScale.enabled = true;
        }
        else if (uiButtonScale != null)
        {
            DestroyImmediate(uiButtonScale);
        }

        var uiPlaySound = gameObject.GetComponent<UIPlaySound>();
        // Sound is controlled per button through IsCommonSound, not by the shared setting.
        if (IsCommonSound)
        {
            if (uiPlaySound == null)
            {
                uiPlaySound = gameObject.AddComponent<UIPlaySound>();
            }

            uiPlaySound.trigger = UIPlaySound.Trigger.OnClick;


            if (setting.clickSound == null)
            {
                // Loaded once and stored in the shared setting, so later buttons reuse the same
                // clip.
                setting.clickSound = Resources.Load<AudioClip>("Sound/touch");
            }
            uiPlaySound.audioClip = setting.clickSound;


        }
        else if (uiPlaySound != null)
        {
            DestroyImmediate(uiPlaySound);
        }
    }

    void OnPress(bool isPressed)
    {
        if (boxCollider == null)
        {
            return;
        }

        if (isPressed)
        {
            // Doubles the hit area while held, e.g. 100x40 becomes 200x80, so the press survives a
            // finger drifting past the edge.
            boxCollider.size = originSize * 2f;
        }
        else
        {
            boxCollider.size = originSize;
        }
    }

    /// <summary>
    /// 버튼 공통 설정
    /// </summary>
    public class CommonButtonSetting
    {
        #region BUTTON PRESS SCALE
        /// <summary>
        /// Press scale and offset are both off by default; only the click sound is added unless the
        /// shared setting changes.
        /// </summary>
        public bool IsPressScale = false;

        public Vector3 vecPressScale = new Vector3(1.1f, 1.1f, 1.1f);
        #endregion

        #region BUTTON OFFSET 
        public bool IsButtonOffset = false;

        /// <summary>
        /// 버튼의 좌표가 움직일 offset 값입니다.
        /// </summary>
        public Vector3 vecPressOffset = new Vector3(2f, -3f, 0);
        #endregion

        /// <summary>
        /// 누를시 애니메이션 진행되는 딜레이 시간
        /// </summary>
        public float fPressDuration = 0.1f;
        /// <summary>
        /// Empty until the first button with IsCommonSound runs SetSetting, which loads it.
        /// </summary>
        public AudioClip clickSound;
    }
}
