/*
 * Test scene for tuning the dice gauge: holding the button advances the active MBDiceGage every
 * frame, and releasing it schedules a reset two seconds later. Other buttons adjust the gauge's
 * speeds and block value, or switch between the normal and the fever gauge.
 */
using UnityEngine;
using System.Collections;

public class GageTest : MonoBehaviour
{
    public MBDiceGage m_diceGage;
    public MBDiceGage m_feverDiceGage;

    public UILabel lbDiceGaugeValue;
    public UILabel lbBlock;
    public UILabel lbAddForce;
    public UILabel lbNormal;

    public GameObject objNormalGauge;
    public GameObject objFeverGauge;

    bool m_bPress = false;
    bool m_fever = false;

    int m_nTotalBlock = 20;
    int m_nCurBlock = 4;

    /// <summary>
    /// Every call goes through here, so toggling m_fever redirects all buttons and the per-frame
    /// update.
    /// </summary>
    public MBDiceGage GetDiceGage()
    {
        if (m_fever)
            return m_feverDiceGage;
        return m_diceGage;
    }

    void Start()
    {
        GetDiceGage().InitGage();
        UpdateInfo();
    }

    public void OnDiceButtonPress()
    {
        m_bPress = true;
        // Cancels a reset pending from the last release so that it cannot clear the gauge
        // mid-press.
        StopCoroutine("co_InitGage");
        GetDiceGage().InitGage();
    }

    public void OnDiceButtonRelease()
    {
        m_bPress = false;
        StartCoroutine("co_InitGage");
        // The labels show the value at release; the reset two seconds later does not refresh them.
        UpdateInfo();
    }

    void Update()
    {
        if (m_bPress)
        {
            // Runs every frame while the button is held, passing 0 and the frame time.
            GetDiceGage().SetGageValue2(0f, Time.deltaTime);
        }
    }

    IEnumerator co_InitGage()
    {
        yield return new WaitForSeconds(2);
        GetDiceGage().InitGage();
    }

    public void UpdateInfo()
    {
        lbDiceGaugeValue.text = string.Format("주사위 게이지 {0}", GetDiceGage().GetCurDiceGauge());
        lbBlock.text = string.Format("구간 {0}", m_nCurBlock);
        // ##0.# prints up to one decimal, so 0.5 prints as 0.5 and 2 as 2.
        lbAddForce.text = string.Format("가속 {0}", GetDiceGage().m_fAddForceSpeed.ToString("##0.#"));
        lbNormal.text = string.Format("노멀 {0}", GetDiceGage().m_fNormalSpeed.ToString("##0.#"));
    }

    public void OnBtn_Block_sub()
    {
        m_nCurBlock--;
        if (m_nCurBlock < 1)
            m_nCurBlock = 1;

        // The block count is clamped to 1 to 10 and turned into 20 divided by it: 4 gives 5, and
        // 10 gives 2.
        GetDiceGage().AddForceBlock = (float)m_nTotalBlock / (float)m_nCurBlock;

        UpdateInfo();
    }

    public void OnBtn_Block_add()
    {
        m_nCurBlock++;
        if (m_nCurBlock > 10)
            m_nCurBlock = 10;

        GetDiceGage().AddForceBlock = (float)m_nTotalBlock / (float)m_nCurBlock;

        UpdateInfo();
    }

    public void OnBtn_AddForce_sub()
    {
        // Speeds move in steps of 0.1 and are clamped to 0 to 10.
        GetDiceGage().m_fAddForceSpeed -= 0.1f;
        if (GetDiceGage().m_fAddForceSpeed < 0)
            GetDiceGage().m_fAddForceSpeed = 0;

        UpdateInfo();
    }

    public void OnBtn_AddForce_add()
    {
        GetDiceGage().m_fAddForceSpeed += 0.1f;
        if (GetDiceGage().m_fAddForceSpeed > 10)
            GetDiceGage().m_fAddForceSpeed = 10;

        UpdateInfo();
    }

    public void OnBtn_Normal_sub()
    {
        GetDiceGage().m_fNormalSpeed -= 0.1f;
        if (GetDiceGage().m_fNormalSpeed < 0)
            GetDiceGage().m_fNormalSpeed = 0;

        UpdateInfo();
    }

    public void OnBtn_Normal_add()
    {
        GetDiceGage().m_fNormalSpeed += 0.1f;
        if (GetDiceGage().m_fNormalSpeed > 10)
            GetDiceGage().m_fNormalSpeed = 10;

        UpdateInfo();
    }

    public void OnBtn_Fever()
    {
        // Resets the old gauge before the switch and the new one after it, so both start from
        // their initial state.
        GetDiceGage().InitGage();
        m_fever = !m_fever;
        objNormalGauge.SetActive(!m_fever);
        objFeverGauge.SetActive(m_fever);
        GetDiceGage().InitGage();
    }
}
