/*
 * Drives one stat row: a name label, a value label, a signed difference label and several colored
 * slider bars plus a buff bar. Init shows the difference between a selected and a base value,
 * either counting toward it or at once, while InitValueMax shows a "value / max" text. Slider
 * methods turn an int into a 0..1 fill by dividing by m_slickerMax and clamping at 1. Bar
 * animations are tracked in m_gaugeAni so a new color change can stop them. m_slickerMax is set by
 * Init or InitValueMax and reset to zero by Disable, so one of those must run before slider calls.
 * SetEvent and OffEvent show and clear the buff overlay and its value.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class MBDiceStatusBar : MonoBehaviour
{
    public UILabel m_labelName;
    public UILabel m_labelValue;
    public UILabel m_labelCompareValue;
    public UILabel m_buffLabel;
    public UISlider m_barBlue;
    public UISlider m_barGreen;
    public UISlider m_barRed;
    public UISlider m_barGrey;
    public UISlider m_barBuff;
    public GameObject m_stateBar;
    public GameObject m_event;
    public GameObject m_objMaxLvLock;        // 레벨제한 잠금 이미지

    /// <summary>
    /// Only one of these two stat kinds is set by a given Init or InitValueMax overload; Disable
    /// resets both to NULL.
    /// </summary>
    private MB_CHARACTER_STAT m_eCharacterStat = MB_CHARACTER_STAT.NULL;
    private MB_DICE_STAT m_eDiceStat = MB_DICE_STAT.NULL;
    /// <summary>
    /// Divisor that turns stat values into slider fill; e.g. with 50, a value of 30 fills 0.6.
    /// </summary>
    private float m_slickerMax = 50.0f;

    /// <summary>
    /// Slot 2 holds the red animation from SetSliderRed; SetValueWithColor stores its animation at
    /// the index given by the numeric value of the before color.
    /// </summary>
    private Coroutine[] m_gaugeAni = new Coroutine[3];
    /// <summary>
    /// Last difference shown; the next animated Init counts from it, and it is updated only when
    /// that count finishes.
    /// </summary>
    private int m_compareValue = 0;
    private Color m_textColor;
    /// <summary>
    /// Buff amount from the last SetEvent, or 0 after OffEvent.
    /// </summary>
    private int m_eventBuffValue = 0;
    public int EventBuffValue
    {
        get { return m_eventBuffValue; }
    }

    /// <summary>
    /// Difference is select minus base, e.g. base 10 and select 16 shows "+6".
    /// </summary>
    public void Init(MB_DICE_STAT _eDiceStat, int _nBaseValue, int _nSelectValue, float _fMax, bool _bAnimate = true)
    {
        m_eDiceStat = _eDiceStat;
        m_slickerMax = _fMax;
        m_labelName.text = MBUtil.GetDiceStatText(m_eDiceStat);
        m_labelValue.text = _nSelectValue.ToString();
        m_labelCompareValue.text = string.Empty;

        if (_bAnimate)
        {
            StartCoroutine(AnimateNum(m_labelCompareValue, m_compareValue, _nSelectValue - _nBaseValue));
        }
        else
        {
            int value = _nSelectValue - _nBaseValue;
            SetCompareText(m_labelCompareValue, value);
            m_compareValue = value;
        }
    }

    /// <summary>
    /// Same flow as the dice-stat overload, but names the row from a character stat.
    /// </summary>
    public void Init(MB_CHARACTER_STAT _eCharacterStat, int baseValue, int selectValue, float max, bool isAnimate = true)
    {
        m_eCharacterStat = _eCharacterStat;
        m_slickerMax = max;
        m_labelName.text = MBUtil.GetCharacterStatText(m_eCharacterStat);
        m_labelValue.text = selectValue.ToString();
        m_labelCompareValue.text = string.Empty;

        if (isAnimate)
        {
            StartCoroutine(AnimateNum(m_labelCompareValue, m_compareValue, selectValue - baseValue));
        }
        else
        {
            int value = selectValue - baseValue;
            SetCompareText(m_labelCompareValue, value);
            m_compareValue = value;
        }
    }

    /// <summary>
    /// The name label turns blue, or gray when the skill is hidden; the value text is rewritten
    /// only when _bUpdateText is true.
    /// </summary>
    public void InitValueMax(MB_DICE_STAT _eDiceStat, int _nValue, int _nValueMax, float _fMax, bool _bUpdateText = true, bool _bHideSkill = false)
    {
        m_eDiceStat = _eDiceStat;
        m_slickerMax = _fMax;
        m_labelName.text = MBUtil.GetDiceStatText(m_eDiceStat);
        m_labelCompareValue.text = string.Empty;

        if (!_bHideSkill)
        {
            m_labelName.color = new Color32(34, 82, 132, 255);
        }
        else
        {
            m_labelName.color = new Color32(102, 102, 102, 255);
        }
        m_labelName.effectStyle = UILabel.Effect.None;

        if (_bUpdateText)
        {
            SetValueText(_nValue, _nValueMax);
        }
    }

    /// <summary>
    /// Character-stat version of the dice-stat InitValueMax above, with the same coloring and text
    /// rules.
    /// </summary>
    public void InitValueMax(MB_CHARACTER_STAT _eCharacterStat, int value, int valueMax, float max, bool isUpdateText = true, bool bHideSkill = false)
    {
        m_eCharacterStat = _eCharacterStat;
        m_slickerMax = max;
        m_labelName.text = MBUtil.GetCharacterStatText(m_eCharacterStat);
        m_labelCompareValue.text = string.Empty;

        if (!bHideSkill)
        {
            m_labelName.color = new Color32(34, 82, 132, 255);
        }
        else
        {
            m_labelName.color = new Color32(102, 102, 102, 255);
        }
        m_labelName.effectStyle = UILabel.Effect.None;

        if (isUpdateText)
        {
            SetValueText(value, valueMax);
        }
    }

    /// <summary>
    /// Multiplies the width of each direct child sprite of m_stateBar and truncates to int;
    /// repeated calls compound, e.g. 100 scaled by 0.8 twice gives 64.
    /// </summary>
    public void SetScale(float scale = 1.0f)
    {
        for (int i = 0; i < m_stateBar.transform.childCount; ++i)
        {
            Transform t = m_stateBar.transform.GetChild(i);
            UISprite sprite = t.GetComponent<UISprite>();

            if (sprite != null)
            {
                int width = (int)(sprite.width * scale);
                sprite.width = width;
            }
        }
    }

    /// <summary>
    /// Stops every tracked bar animation, clears labels and stat kinds, hides the green, blue and
    /// red bars and clears the event overlay.
    /// </summary>
    public void Disable()
    {
        for (int i = 0; i < m_gaugeAni.Length; ++i)
        {
            if (m_gaugeAni[i] != null)
            {
                StopCoroutine(m_gaugeAni[i]);
            }
        }

        m_eCharacterStat = MB_CHARACTER_STAT.NULL;
        m_eDiceStat = MB_DICE_STAT.NULL;
        m_slickerMax = 0.0f;
        m_labelName.text = MBText.stat_name_none;
        m_labelValue.text = string.Empty;
        m_labelCompareValue.text = string.Empty;
        m_labelName.color = new Color32(197, 197, 198, 255);
        m_labelName.effectStyle = UILabel.Effect.None;

        m_barGreen.gameObject.SetActive(false);
        m_barBlue.gameObject.SetActive(false);
        m_barRed.gameObject.SetActive(false);

        OffEvent();
    }

    /// <summary>
    /// Step is a third of the distance, at least 1; e.g. 0 to 10 steps by 3 and shows 3, 6, 9, then
    /// clamps to 10. Going down, e.g. 10 to 4, (4-10)/3 = -2 loses to Max's 1, so it steps by 1. An
    /// end of 0 jumps straight there. Each step waits 0.05 s.
    /// </summary>
    private IEnumerator AnimateNum(UILabel label, int start, int end)
    {
        int addValue = start > end ? -1 : 1;
        addValue *= Mathf.Max((end - start) / 3, 1);
        int value = start;
        while (true)
        {
            if (end == 0)
            {
                SetCompareText(label, 0);
                break;
            }
            else if (value == end)
            {
                SetCompareText(label, value);
                break;
            }

            value += addValue;
            if ((addValue > 0 && value > end) || (addValue < 0 && value < end))
            {
                value = end;
            }
            SetCompareText(label, value);

            yield return new WaitForSeconds(0.05f);
        }

        m_compareValue = end;
    }

    /// <summary>
    /// Returns early on an inactive object, since Unity cannot start a coroutine there. The red bar
    /// jumps to start/max, which is not clamped, and then moves to end/max capped at 1. endZero
    /// empties and hides the red bar after the animation ends.
    /// </summary>
    public void SetSliderRed(int start, int end, bool isAnimate = true, bool endZero = false)
    {
        if (this.gameObject.activeInHierarchy == false) return;
        float iVal = Mathf.Min(end / m_slickerMax, 1);
        float sVal = start / m_slickerMax;
        m_barRed.value = sVal;

        if (m_gaugeAni[2] != null)
        {
            StopCoroutine(m_gaugeAni[2]);
        }

        if (isAnimate)
        {
            System.Action cb = null;
            if (endZero)
            {
                cb = (() => {
                    SetSliderZero(STATUS_BAR_COLOR.RED);
                });
            }
            m_gaugeAni[2] = StartCoroutine(
                AnimateSlider(m_barRed, iVal, cb));
        }
        else
        {
            m_barRed.value = iVal;
        }
    }

    /// <summary>
    /// The value label color is set after SetValueText, gray when the skill is hidden and blue
    /// otherwise.
    /// </summary>
    public void SetText(int value, int valueMax, bool bHideSkill = false)
    {
        m_labelValue.gameObject.SetActive(true);
        SetValueText(value, valueMax); // 일단 디폴트 색으로 초기화 한 후에 아래에서 원상복구
        if (bHideSkill)
        {
            m_labelValue.color = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            m_labelValue.color = new Color(0.133333f, 0.317647f, 0.517647f);
        }
    }

    /// <summary>
    /// Shows only the bar for cur, and only if its fill is positive; the other colored bars are
    /// hidden.
    /// </summary>
    public void SetSliderWithColor(STATUS_BAR_COLOR cur, int val, bool isAnimate = true, STATUS_BAR_COLOR before = STATUS_BAR_COLOR.RED)
    {
        float iVal = SetValueWithColor(cur, val, isAnimate, before);
        m_barGreen.gameObject.SetActive(cur == STATUS_BAR_COLOR.GREEN && iVal > 0);
        m_barBlue.gameObject.SetActive(cur == STATUS_BAR_COLOR.BLUE && iVal > 0);
        m_barRed.gameObject.SetActive(cur == STATUS_BAR_COLOR.RED && iVal > 0);

        if (m_barGrey != null)
        {
            m_barGrey.gameObject.SetActive(cur == STATUS_BAR_COLOR.GRAY && iVal > 0);
        }
    }

    /// <summary>
    /// GRAY is not handled here, and only red is also hidden.
    /// </summary>
    public void SetSliderZero(STATUS_BAR_COLOR cur)
    {
        if (cur == STATUS_BAR_COLOR.GREEN)
        {
            m_barGreen.value = 0;
        }
        if (cur == STATUS_BAR_COLOR.BLUE)
        {
            m_barBlue.value = 0;
        }
        if (cur == STATUS_BAR_COLOR.RED)
        {
            m_barRed.value = 0;
            m_barRed.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike SetSliderWithColor, only the cur bar is toggled and the other bars keep their current
    /// state.
    /// </summary>
    public void AddSliderWithColor(STATUS_BAR_COLOR cur, int val, bool isAnimate = true, STATUS_BAR_COLOR before = STATUS_BAR_COLOR.RED)
    {
        float iVal = SetValueWithColor(cur, val, isAnimate, before);

        if (cur == STATUS_BAR_COLOR.GREEN)
        {
            m_barGreen.gameObject.SetActive((iVal > 0));
        }

        if (cur == STATUS_BAR_COLOR.BLUE)
        {
            m_barBlue.gameObject.SetActive((iVal > 0));
        }

        if (cur == STATUS_BAR_COLOR.RED)
        {
            m_barRed.gameObject.SetActive((iVal > 0));
        }

        if (cur == STATUS_BAR_COLOR.GRAY && m_barGrey != null)
        {
            m_barGrey.gameObject.SetActive((iVal > 0));
        }
    }

    public void OffSliderWithColor(STATUS_BAR_COLOR cur)
    {
        if (cur == STATUS_BAR_COLOR.GREEN)
        {
            m_barGreen.gameObject.SetActive(false);
            m_barGreen.value = 0;
        }

        if (cur == STATUS_BAR_COLOR.BLUE)
        {
            m_barBlue.gameObject.SetActive(false);
            m_barBlue.value = 0;
        }

        if (cur == STATUS_BAR_COLOR.RED)
        {
            m_barRed.gameObject.SetActive(false);
            m_barRed.value = 0;
        }

        if (cur == STATUS_BAR_COLOR.GRAY && m_barGrey != null)
        {
            m_barGrey.gameObject.SetActive(false);
            m_barGrey.value = 0;
        }
    }

    /// <summary>
    /// Returns the clamped fill, e.g. 80 over 50 gives 1, even when GRAY has no grey bar to move.
    /// Before the target changes, every tracked bar animation is stopped.
    /// </summary>
    public float SetValueWithColor(STATUS_BAR_COLOR cur, int val, bool isAnimate = true, STATUS_BAR_COLOR before = STATUS_BAR_COLOR.RED)
    {
        float iVal = Mathf.Min(val / m_slickerMax, 1);
        float sVal = 0;
        UISlider target = null;

        switch (cur)
        {
            case STATUS_BAR_COLOR.BLUE: { target = m_barBlue; } break;
            case STATUS_BAR_COLOR.GREEN: { target = m_barGreen; } break;
            case STATUS_BAR_COLOR.RED: { target = m_barRed; } break;
            case STATUS_BAR_COLOR.GRAY:
                {
                    if (m_barGrey != null)
                    {
                        target = m_barGrey;
                    }
                }
                break;
        }

        if (target == null)
        {
            return iVal;
        }

        for (int i = 0; i < m_gaugeAni.Length; ++i)
        {
            if (m_gaugeAni[i] != null)
            {
                StopCoroutine(m_gaugeAni[i]);
            }
        }

        // When animating, the target first copies the before bar's current fill and moves from
        // there; if that already equals the new fill, no coroutine starts.
        if (isAnimate)
        {
            switch (before)
            {
                case STATUS_BAR_COLOR.BLUE: { target.value = m_barBlue.value; sVal = m_barBlue.value; } break;
                case STATUS_BAR_COLOR.GREEN: { target.value = m_barGreen.value; sVal = m_barGreen.value; } break;
                case STATUS_BAR_COLOR.RED: { target.value = m_barRed.value; sVal = m_barRed.value; } break;
                case STATUS_BAR_COLOR.GRAY:
                    {
                        if (m_barGrey != null)
                        {
                            target.value = m_barGrey.value;
                            sVal = m_barGrey.value;
                        }
                    }
                    break;
            }

            if (iVal != sVal)
            {
                m_gaugeAni[((int)before)] = StartCoroutine(
                    AnimateSlider(target, iVal));
            }
        }
        else
        {
            target.value = iVal;
        }

        return iVal;
    }

    /// <summary>
    /// Moves at 3.5 times real time, so a full move takes about 0.29 s. The last frame clamps time
    /// to 1, giving exactly iVal and ending the loop. The slider is hidden while its fill is 0, and
    /// cb runs after the final value.
    /// </summary>
    private IEnumerator AnimateSlider(UISlider slider, float iVal, System.Action cb = null)
    {
        float value_bf = slider.value;
        float deltaTime = 0.0f;

        while (true)
        {
            yield return null;

            deltaTime += Time.deltaTime * 3.5f;

            float time = Mathf.Min(deltaTime, 1.0f);
            slider.value = Mathf.Lerp(value_bf, iVal, time);
            slider.gameObject.SetActive(slider.value > 0);

            if (slider.value == iVal)
            {
                if (cb != null) { cb(); }
                break;
            }
        }
    }

    /// <summary>
    /// Zero shows nothing in gray, a negative value shows the formatted number in blue, and a
    /// positive one is prefixed with "+" in red.
    /// </summary>
    private void SetCompareText(UILabel label, int value)
    {
        if (value == 0)
        {
            label.text = string.Empty;
            label.color = new Color(120f / 255f, 120f / 255f, 120f / 255f);
        }
        else if (value < 0)
        {
            label.text = MBUtil.NumberFormat(value);
            label.color = new Color(0 / 255f, 118 / 255f, 209 / 255f);
        }
        else
        {
            label.text = "+" + MBUtil.NumberFormat(value);
            label.color = new Color(255 / 255f, 86 / 255f, 86 / 255f);
        }
    }

    public void SetHideSkill(bool bVisible)
    {
        if (m_objMaxLvLock != null)
        {
            m_objMaxLvLock.SetActive(bVisible);
        }
    }

    /// <summary>
    /// The buff bar is always shown with fill val/max capped at 1; the "+N" marker appears only for
    /// a positive buffValue.
    /// </summary>
    public void SetEvent(int buffValue, int val)
    {
        m_event.SetActive(buffValue > 0);
        if (buffValue > 0)
        {
            m_buffLabel.text = string.Format("+{0}", buffValue);
        }
        m_barBuff.gameObject.SetActive(true);
        m_barBuff.value = Mathf.Min(val / m_slickerMax, 1);

        m_eventBuffValue = buffValue;
    }

    public void OffEvent()
    {
        m_event.SetActive(false);
        m_barBuff.gameObject.SetActive(false);

        m_eventBuffValue = 0;
    }

    /// <summary>
    /// Counts the '1' digits in the max. Under 100, it writes " /   " plus one space per '1', e.g.
    /// value 5 and max 11 give "5 /     11P" with five spaces. At 100 or more it writes "5 / 120P".
    /// </summary>
    private void SetValueText(int _nValue, int _nMaxValue)
    {
        int _k = 0;
        for (int i = 0; i < _nMaxValue.ToString().Length; i++)
        {
            if (_nMaxValue.ToString()[i].Equals('1'))
            {
                _k++;
            }
        }

        var _sb = new StringBuilder();
        _sb.Append(_nValue);
        if (_nMaxValue < 100)
        {
            _sb.Append(" /   ");

            for (int i = 0; i < _k; i++)
            {
                _sb.Append(" ");
            }
            _sb.AppendFormat("{0}P", _nMaxValue);
        }
        else if (_nMaxValue > 99)
        {
            _sb.Append(" / ");
            _sb.AppendFormat("{0}P", _nMaxValue);
        }

        m_labelValue.text = _sb.ToString();
    }
}
