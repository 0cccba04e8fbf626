/*
 * Shows a throw-animation dice prefab, chosen by dice data and level, and rerolls its faces on a
 * timer. SetDice destroys any earlier dice and loads the prefab for the level. If that yields
 * null, it falls back to a fixed throw prefab. It then sets the dice ID and zeroes the timer, so
 * the next Update calls ShowDice at once. ShowDice restarts the countdown and hands two random
 * faces to the dice.
 */
using UnityEngine;

public class MBDicePreview : MonoBehaviour
{
    private MBDice m_Dice;

    /// <summary>
    /// Seconds left until the next ShowDice. Update subtracts frame time and fires once the value
    /// drops below zero.
    /// </summary>
    private float _updateTime;

    public float m_fUpdateDelay = 5.0f;

    // Update is called once per frame
    void Update()
    {
        _updateTime -= Time.deltaTime;

        if (_updateTime < 0)
        {
            ShowDice();
        }
    }

    public void SetDice(MBDiceData data, int lv)
    {
        if (data == null)
        {
            Debug.Log5("dice data is Null.");
            return;
        }

        if (m_Dice != null)
        {
            DestroyImmediate(m_Dice.gameObject);
            m_Dice = null;
        }

        Debug.Log(string.Format("### [0828] id:{0}, name:{1}, throw:{2}", data.m_nId, data.m_strName, data.m_strAniFileThrow[0]));

        string strPath = data.GetAniThrowStr(lv);

        Debug.Log5(strPath);

        var goDice = MBUtil.LoadPrefabOrigTransform(strPath, this.gameObject, true, 2);
        if (null == goDice)
        {
            goDice = MBUtil.LoadPrefabOrigTransform(MBResConst.dice_throw + "/dice_ani_01_1", this.gameObject, true,
                                                    2);
        }

        if (null != goDice)
            m_Dice = goDice.GetComponent<MBDice>();

        // 주사위 ID 설정.
        if (null != m_Dice)
            m_Dice.SetDiceID(data.m_nId);

        if (m_Dice != null)
        {
            Debug.Log5(string.Format("dice name: {0}", m_Dice.name));
        }
        else
        {
            Debug.Log5("dice is Null.");
        }
        // Zero makes the very next frame show faces instead of waiting a full delay.
        _updateTime = 0;
    }

    // 주사위 START.
    public void StartAnimate()
    {
        m_Dice.enabled = true;
    }

    // 주사위 STOP.
    public void StopAnimate()
    {
        m_Dice.enabled = false;
    }

    public void ShowDice()
    {
        _updateTime = m_fUpdateDelay;

        if (m_Dice != null)
        {
            // Integer Random.Range excludes its upper bound, so each face is 1 through 6.
            m_Dice.ShowDice(Random.Range(1, 7), Random.Range(1, 7));
        }

    }
}
