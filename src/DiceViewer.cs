/*
 * Drives a dice preview scene: it builds dice records from two bundled JSON tables, keeps the open
 * ones in a browsable list, and for the selected dice creates one idle prefab and three throw
 * prefabs under goDiceParent. Buttons change the selected dice or the throw variant, and each
 * change rebuilds the prefabs through _LoadDice. A throw runs as a named coroutine that hides the
 * idle object and plays the current variant with the next pair of face values. Shared state is the
 * current dice index, the throw index (0 to 2, which also indexes m_goDiceThrow and m_kDice) and
 * the two face numbers, and OnGUI adds debug buttons for lights, cameras and a shader value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class DiceViewer : MonoBehaviour
{
    public GameObject goDiceParent;
    public UILabel lbDiceName;
    public UILabel lbDiceThrowType;
    public UILabel lbDiceNumber;
    public Light lightDice;
    public Camera[] cameras;

    private GameObject m_goDiceIdle;
    /// <summary>
    /// Three slots, one per throw variant, indexed by m_nCurThrowIndex; m_kDice holds each slot's
    /// MBDice component, or null when its prefab failed to load.
    /// </summary>
    private GameObject[] m_goDiceThrow = new GameObject[3];
    private int m_nCurDiceIndex = 0;
    private int m_nCurThrowIndex = 0;

    private MBDice[] m_kDice = new MBDice[3];

    private List<MBDiceData> m_listDiceAll = new List<MBDiceData>();
    private List<MBDiceData> m_listDiceUse = new List<MBDiceData>();
    
    /// <summary>
    /// The list the viewer browses; m_nCurDiceIndex indexes it, and it is filled from m_listDiceUse
    /// at start.
    /// </summary>
    private List<MBDiceData> m_listDiceCur = new List<MBDiceData>();

    void Start()
    {
        _LoadDiceTable();

        _SetCurDiceList(m_listDiceUse);

        // With no open dice nothing is loaded, so the name label and the prefabs stay empty.
        if (m_listDiceCur.Count > 0)
        {
            m_nCurDiceIndex = 0;
            _LoadDice(m_nCurDiceIndex);
        }

        m_nCurThrowIndex = 0;
        UpdateDiceThrowTypeText();
    }

    void _SetCurDiceList(List<MBDiceData> list)
    {
        // An empty source leaves the current list unchanged rather than clearing it.
        if (list.Count > 0)
        {
            m_listDiceCur.Clear();
            m_listDiceCur.AddRange(list);
        }
    }

    void _LoadDiceTable()
    {
        // 주사위 2.0 전체 정보
        var json_template = MBCommonData.JsonParseBundle(MBResConst.textassets, "Dice@kor");
        // If either table fails to parse, loading stops: a missing first table leaves both lists
        // empty, and a missing second one leaves m_listDiceAll filled but no dice open.
        if (json_template == null)
            return;

        // 현재 개발된 정보
        var jsonParser = MBCommonData.JsonParseBundle(MBResConst.data, "dicelist");
        if (jsonParser == null)
            return;

        // 주사위 2.0 전체 정보
        JSONArray dicelist_all = json_template["dicelist"].AsArray;
        // Every template entry becomes a record in table order, so _GetDiceDataById finds the
        // first record with a given id.
        for (int i = 0; i < dicelist_all.Count; i++)
        {
            JSONClass node = dicelist_all[i].AsObject;

            MBDiceData diceData = new MBDiceData();
            diceData.SetResData(node);
            m_listDiceAll.Add(diceData);
        }

        // 현재 개발된 정보
        JSONArray dicelist = jsonParser["dicelist"].AsArray;
        for (int i = 0; i < dicelist.Count; i++)
        {
            // Entries of the second table are matched by id, and an id with no template record is
            // logged and skipped; only records whose m_isOpen is set after SetData join
            // m_listDiceUse.
            MBDiceData diceData = _GetDiceDataById(dicelist[i]["id"].AsInt);
            if (diceData == null)
                Debug.LogError("No Dice ID Error in parsing !!!");
            else
            {
                diceData.SetData(dicelist[i]);

                if (diceData.m_isOpen)
                    m_listDiceUse.Add(diceData);
            }
        }
    }

    /// <summary>
    /// Linear search over m_listDiceAll that returns null when no record has the id.
    /// </summary>
    MBDiceData _GetDiceDataById(int nId)
    {
        for (int i = 0; i < m_listDiceAll.Count; i++)
        {
            if (m_listDiceAll[i].m_nId == nId)
                return m_listDiceAll[i];
        }

        return null;
    }

    void _LoadDice(int nUseDiceIndex)
    {
        // Stops a running throw before its prefabs are destroyed and replaced.
        _StopDice();
        lbDiceName.text = m_listDiceCur[nUseDiceIndex].m_strName;

        _LoadDice_Idle(m_listDiceCur[nUseDiceIndex].m_strAniFileReady);

        // Always loads three throw prefabs, one per variant, from entries 0 to 2 of the record's
        // m_strAniFileThrow.
        for (int i = 0; i < 3; i++)
        {
            _LoadDice_Throw(i, m_listDiceCur[nUseDiceIndex].m_strAniFileThrow[i]);
        }
    }

    void UpdateDiceThrowTypeText()
    {
        lbDiceThrowType.text = string.Format("효과 {0}", m_nCurThrowIndex + 1);
    }

    public void OnBtnThrow()
    {
        _ThrowDice();
    }

    public void OnBtnDiceThrowType()
    {
        // Cycles 0, 1, 2, 0; the label shows the value one-based.
        m_nCurThrowIndex++;
        if (m_nCurThrowIndex > 2)
            m_nCurThrowIndex = 0;

        UpdateDiceThrowTypeText();
        
        // Reloads the same dice, so all prefabs are rebuilt and the idle one is shown again.
        _LoadDice(m_nCurDiceIndex);
    }

    public void OnBtnPrevDice()
    {
        m_nCurDiceIndex--;
        // At the first dice the index is clamped and nothing is reloaded.
        if (m_nCurDiceIndex < 0)
        {
            m_nCurDiceIndex = 0;
            return;
        }

        // Zero numbers mark the pair as unset, so the next throw restarts at 1+1.
        m_nDice01Number = 0;
        m_nDice02Number = 0;
        lbDiceNumber.text = string.Empty;

        // Hides the current variant's throw object, then shows the idle one, before _LoadDice
        // replaces both.
        m_goDiceThrow[m_nCurThrowIndex].SetActive(false);
        m_goDiceIdle.SetActive(true);

        _LoadDice(m_nCurDiceIndex);
    }

    public void OnBtnNextDice()
    {
        m_nCurDiceIndex++;
        // Past the last dice the index is clamped back and nothing is reloaded.
        if (m_nCurDiceIndex >= m_listDiceCur.Count)
        {
            m_nCurDiceIndex = m_listDiceCur.Count - 1;
            return;
        }

        m_nDice01Number = 0;
        m_nDice02Number = 0;
        lbDiceNumber.text = string.Empty;

        m_goDiceThrow[m_nCurThrowIndex].SetActive(false);
        m_goDiceIdle.SetActive(true);

        _LoadDice(m_nCurDiceIndex);
    }

    public void OnBtnExit()
    {
        // Only when a main frame is registered is it reactivated and this scene unloaded;
        // otherwise the button does nothing.
        if (null != MBGlobal.Instance().m_MainFrame)
        {
            MBGlobal.Instance().m_MainFrame.gameObject.SetActive(true);
            UnityEngine.SceneManagement.SceneManager.UnloadScene("DiceViewer");
        }
    }

    [Header("Option")]
    public bool isDoubleNumber = false;

    void _LoadDice_Idle(string strPrefabName)
    {
        // DestroyImmediate removes the old idle object at once, before its replacement is loaded
        // under the same parent.
        if (m_goDiceIdle != null)
            DestroyImmediate(m_goDiceIdle);

        string strPath = MBResConst.dice_idle + "/" + strPrefabName;
        m_goDiceIdle = MBUtil.LoadPrefabInitTransform(strPath, goDiceParent, true, false, true, 2);
        if (m_goDiceIdle != null)
        {
            m_goDiceIdle.SetActive(true);

            MBDiceIdle kDiceIdle = m_goDiceIdle.GetComponent<MBDiceIdle>();
            if (kDiceIdle != null)
                kDiceIdle.UpdateShadow();
        }
    }

    void _LoadDice_Throw(int nThowAniIndex, string strPrefabName)
    {
        if (m_goDiceThrow[nThowAniIndex] != null)
        {
            DestroyImmediate(m_goDiceThrow[nThowAniIndex]);
            // The cached component is cleared so that a failed load leaves the slot null, which
            // co_ThorwDice_One and _StopDice check.
            m_kDice[nThowAniIndex] = null;
        }

        string strPath = MBResConst.dice_throw + "/" + strPrefabName;
        m_goDiceThrow[nThowAniIndex] = MBUtil.LoadPrefabInitTransform(strPath, goDiceParent, true, false, true, 2);
        if (m_goDiceThrow[nThowAniIndex] != null)
        {
            // Throw objects start hidden, and a throw plays through the cached MBDice component.
            m_goDiceThrow[nThowAniIndex].SetActive(false);
            m_kDice[nThowAniIndex] = m_goDiceThrow[nThowAniIndex].GetComponent<MBDice>();
        }
    }
    
    void _ThrowDice()
    {
        _StopDice();
        // Started by name so that StopCoroutine with the same string can cancel it.
        StartCoroutine("co_ThorwDice_One");
    }

    void _StopDice()
    {
        for (int i = 0; i < m_kDice.Length; i++)
        {
            // The named coroutine is stopped only if some throw component is active and enabled.
            if (m_kDice[i] != null && m_kDice[i].isActiveAndEnabled)
            {
                StopCoroutine("co_ThorwDice_One");
            }
        }
    }

    IEnumerator co_ThorwDice_One()
    {
        float fThrowPlayTime = 0f;

        // With no component for the current variant, the idle object stays visible and the wait
        // below is zero seconds.
        if (m_kDice[m_nCurThrowIndex] != null)
        {
            m_goDiceIdle.SetActive(false);

            SetNextDiceNumber();
            m_kDice[m_nCurThrowIndex].ShowDice(m_nDice01Number, m_nDice02Number);

            // Waits for the animation's play time plus one second; the idle object returns only
            // when a dice or variant change reactivates or reloads it.
            fThrowPlayTime = m_kDice[m_nCurThrowIndex].GetPlayTime() + 1.0f;
        }

        yield return new WaitForSeconds(fThrowPlayTime);
    }

    void SetNextDiceNumber()
    {
        // Unset (zero) numbers start the sequence at 1+1=2.
        if (m_nDice01Number <= 0 || m_nDice02Number <= 0)
        {
            m_nDice01Number = 1;
            m_nDice02Number = 1;

            lbDiceNumber.text = string.Format("{0}+{1}={2}", m_nDice01Number, m_nDice02Number, m_nDice01Number + m_nDice02Number);
            return;
        }

        // Both faces step together and wrap from 6 to 1 on their own: (3,3) becomes (4,4), and
        // (6,6) becomes (1,1).
        if (isDoubleNumber)
        {
            m_nDice01Number++;
            m_nDice02Number++;

            if (m_nDice02Number >= 7)
                m_nDice02Number = 1;

            if (m_nDice01Number >= 7)
                m_nDice01Number = 1;
        }
        else
        {
            // The second face steps and carries into the first when it wraps: (1,6) becomes (2,1),
            // shown as 2+1=3, and (6,6) becomes (1,1).
            m_nDice02Number++;
            if (m_nDice02Number >= 7)
            {
                m_nDice02Number = 1;
                m_nDice01Number++;
            }

            if (m_nDice01Number >= 7)
                m_nDice01Number = 1;
        }

        lbDiceNumber.text = string.Format("{0}+{1}={2}", m_nDice01Number, m_nDice02Number, m_nDice01Number + m_nDice02Number);
    }

    public void SetLight(bool enable)
    {
        // Switches the main menu character lights and the dice light on or off together.
        if (MBUtil.GetScene010MainMenu().CharacterUI != null)
        {
            MBUtil.GetScene010MainMenu().CharacterUI.SetAllLight(enable);
        }
        lightDice.gameObject.SetActive(enable);
    }

    bool bLight = true;

    int nYpos = 20;
    int nHeight = 20;
    /// <summary>
    /// Face values of the two dice; 0 means unset until the first throw.
    /// </summary>
    private int m_nDice01Number = 0;
    private int m_nDice02Number = 0;

    private int nCameraNum = 0;

    private float fShadowAlpha = 0;
    private void OnGUI()
    {
        // Debug buttons are stacked vertically at y 80, 120 and 160, each 40 high.
        Rect rt = new Rect(0, 80, 100, 40);
        if (GUI.Button(rt, "Light"))
        {
            bLight = !bLight;
            SetLight(bLight);
        }

        rt.y += nYpos + 20;
        rt.height = nHeight + 20;
        rt.x = 0;
        if (GUI.Button(rt, string.Format("Camera:{0}", nCameraNum)))
        {
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].gameObject.SetActive(false);
            }

            // Wraps the index before use and advances it after, so the label shows the index the
            // next press will activate; with three cameras, presses activate 0, 1, 2, 0.
            if (nCameraNum >= cameras.Length)
                nCameraNum = 0;

            cameras[nCameraNum].gameObject.SetActive(true);

            nCameraNum++;
        }

        rt.y += nYpos + 20;
        rt.height = nHeight + 20;
        if (GUI.Button(rt, string.Format("ShadowAlpha:{0}", fShadowAlpha)))
        {
            if (m_kDice != null && m_kDice.Length > m_nCurThrowIndex)
            {
                // Applies the current value to the first die's material, then flips it between 0
                // and 1, so the label shows the value the next press applies.
                m_kDice[m_nCurThrowIndex].obj_Dice_1.GetComponent<Renderer>().material.SetFloat("_ShadowAlpha", fShadowAlpha);

                if (fShadowAlpha != 0.0f)
                    fShadowAlpha = 0f;
                else
                    fShadowAlpha = 1f;
            }
        }
    }
}
