/*
 * Standalone character viewer scene that loads every configured chessman under one root and then
 * shows one model at a time with its animations. There are two model lists: one built from
 * whatever loaded, and a fixed check list filled in Start; IsCheckMode picks which one the
 * character index walks. ChangeCharacter activates the dictionary entry whose key matches the
 * chosen model name, rebuilds the animation options through UpdateUI, and replays the current
 * animation index. Animations play by setting the Animator Trigger and Bool parameters named in
 * that option list. Exiting shows the main frame again and unloads this scene.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneCharacterViewer : MonoBehaviour
{

    public GameObject m_objInput;
    public Slider m_sliderLoad;
    public Text m_textCharacterName;
    public Text m_textAnimName;
    public Camera m_camCharacter;
    
    public Transform m_tfCharacterRoot;

    public Text m_textCheckButton; // 검수/일반 버튼 텍스트
    /// <summary>
    /// Keyed by model name and filled once by LoadChessman; it is never rebuilt, because
    /// LoadChessman stops at once when the dictionary already exists.
    /// </summary>
    Dictionary<string, MBChessMan> m_dicChessman;
    /// <summary>
    /// Chessman whose Animator ChangeAnimation drives; set by UpdateUI.
    /// </summary>
    MBChessMan m_chSelect;
    /// <summary>
    /// Position in whichever model list IsCheckMode picks; the Prev and Next handlers wrap it at
    /// both ends.
    /// </summary>
    int m_nSelectCharacter;
    /// <summary>
    /// Index into m_listAnimOptions, kept across character changes so a newly shown model tries the
    /// same position.
    /// </summary>
    int m_nSelectAnim;

    private List<string> m_listModelOptions = new List<string>(); // 콤보에 들어갈 모델 StringList
    private List<string> m_listCheckModelOptions = new List<string>(); // 콤보에 들어갈 모델 StringList (검수용)
    private List<string> m_listAnimOptions = new List<string>(); // 콤보에 들어갈 애니메이션 StringList

    private bool IsCheckMode = true;    // 기본은 검수모드 셋팅

    void Start()
    {
        // Input stays hidden until LoadChessman has finished.
        m_objInput.SetActive(false);

        // 검수용 모델 stringList 별도로 만들기
        m_listCheckModelOptions.Clear();
        // These fixed names are shown in check mode, but ChangeCharacter only displays one if a
        // loaded chessman has the same model key.
        m_listCheckModelOptions.Add("M05");
        m_listCheckModelOptions.Add("M06");
        m_listCheckModelOptions.Add("M07");
        m_listCheckModelOptions.Add("M08");
        m_listCheckModelOptions.Add("M09");
        m_listCheckModelOptions.Add("M10");
        m_listCheckModelOptions.Add("M11");
        m_listCheckModelOptions.Add("M12");
        m_listCheckModelOptions.Add("M13");
        m_listCheckModelOptions.Add("M14");
        m_listCheckModelOptions.Add("M15");
        m_listCheckModelOptions.Add("M16");
        m_listCheckModelOptions.Add("M17");
        m_listCheckModelOptions.Add("M18");
        m_listCheckModelOptions.Add("M19");
        m_listCheckModelOptions.Add("M20");
        m_listCheckModelOptions.Add("M21");
        m_listCheckModelOptions.Add("M22");
        m_listCheckModelOptions.Add("M23");
        m_listCheckModelOptions.Add("M24");
        m_listCheckModelOptions.Add("M25");
        m_listCheckModelOptions.Add("M27");
        m_listCheckModelOptions.Add("M28");
        m_listCheckModelOptions.Add("M29");
        m_listCheckModelOptions.Add("M30");
        m_listCheckModelOptions.Add("M31");
        m_listCheckModelOptions.Add("M32");
        m_listCheckModelOptions.Add("M33");
        m_listCheckModelOptions.Add("M35");
        m_listCheckModelOptions.Add("M36");
        m_listCheckModelOptions.Add("M41");
        m_listCheckModelOptions.Add("M42");
        m_listCheckModelOptions.Add("M43");
        m_listCheckModelOptions.Add("M44");
        m_listCheckModelOptions.Add("M45");
        m_listCheckModelOptions.Add("M46");
        m_listCheckModelOptions.Add("M47");
        m_listCheckModelOptions.Add("M48");
        m_listCheckModelOptions.Add("M49");
        m_listCheckModelOptions.Add("M50");
        m_listCheckModelOptions.Add("M51");
        m_listCheckModelOptions.Add("M52");
        m_listCheckModelOptions.Add("M53");
        m_listCheckModelOptions.Add("M54");
        m_listCheckModelOptions.Add("M55");
        m_listCheckModelOptions.Add("M56");
        m_listCheckModelOptions.Add("M57");
        m_listCheckModelOptions.Add("M58");
        m_listCheckModelOptions.Add("M59");
        m_listCheckModelOptions.Add("M60");
        m_listCheckModelOptions.Add("M61");
        m_listCheckModelOptions.Add("M62");
        m_listCheckModelOptions.Add("M63");
        m_listCheckModelOptions.Add("M64");
        m_listCheckModelOptions.Add("M65");
        m_listCheckModelOptions.Add("M66");
        m_listCheckModelOptions.Add("M67");
        m_listCheckModelOptions.Add("M68");
        m_listCheckModelOptions.Add("M69");
        m_listCheckModelOptions.Add("M70");
        m_listCheckModelOptions.Add("M71");
        m_listCheckModelOptions.Add("M72");


        IsCheckMode = true;
        // The button label follows IsCheckMode.
        m_textCheckButton.text = IsCheckMode ? "검수" : "일반";

        // Loading runs as a coroutine, so the slider can update between models.
        StartCoroutine(LoadChessman());
    }

    /// <summary>
    /// Runs at most once per viewer, since a non-null dictionary makes it stop immediately.
    /// </summary>
    IEnumerator LoadChessman()
    {
        // 로딩과 동시에 기본 출전 유닛들 셋팅
        if (m_dicChessman != null)
            yield break;

        m_objInput.SetActive(false);
        m_sliderLoad.value = 0f;
        m_sliderLoad.gameObject.SetActive(true);
        m_dicChessman = new Dictionary<string, MBChessMan>();
        m_listModelOptions.Clear();

        for (int i = 0; i < MBCharacterData.s_listCharacterConfig.Count; i++)
        {
            // Each config is loaded and awaited before the next one starts, so the slider advances
            // one model at a time.
            yield return StartCoroutine(MBUtil.LoadChessmanObject(MBCharacterData.s_listCharacterConfig[i], m_tfCharacterRoot.gameObject, delegate (MBChessMan chessMan)
               {
                   if (chessMan != null)
                   {
                       Debug.Log(string.Format("Model:{0}", MBCharacterData.s_listCharacterConfig[i].m_strModel));
                       chessMan.enabled = false;
                       chessMan.gameObject.SetActive(false);
                       chessMan.transform.localPosition = Vector3.zero;
                       // Every model is parked disabled and inactive at the root origin, turned
                       // 177 degrees about Y, and scaled to 0.4.
                       chessMan.transform.localRotation = Quaternion.Euler(0f, 177f, 0f);
                       chessMan.transform.localScale = Vector3.one * 0.4f;

                       // A duplicate model key keeps the first chessman; later ones stay loaded
                       // but hidden, and are neither listed nor reachable.
                       if (!m_dicChessman.ContainsKey(chessMan.CharacterData.m_strModel))
                       {
                           m_dicChessman.Add(chessMan.CharacterData.m_strModel, chessMan);
                           m_listModelOptions.Add(chessMan.CharacterData.m_strModel);
                       }
                   }
               }, false));
            // Set after each load from i / count, so with 4 configs it reads 0, 0.25, 0.5 and
            // 0.75, and reaches 1 only after the loop.
            m_sliderLoad.value = (float)i / (float)MBCharacterData.s_listCharacterConfig.Count;
        }

        m_sliderLoad.value = 1f;
        // Waits one frame with the full bar before hiding it and showing the input.
        yield return null;

        m_sliderLoad.gameObject.SetActive(false);
        m_objInput.SetActive(true);


        yield return null;
        // The first model shown uses m_nSelectCharacter, which is 0 unless it was changed while
        // loading.
        ChangeCharacter(m_nSelectCharacter);
    }

    public void OnValueChanged()
    {


    }

    void TestSetting()
    {
        // Loads character data from bundles only when the config list is null or empty. It stops
        // without loading if either JSON asset can't be read.
        if (MBCharacterData.s_listCharacterConfig == null
            || (MBCharacterData.s_listCharacterConfig.Count <= 0))
        {
            JSONNode nodeText = JsonParseBundle(MBResConst.textassets, "Character@kor");
            if (nodeText == null)
                return;

            JSONNode nodeCharacter = JsonParseBundle(MBResConst.data, "characterlist");
            if (nodeCharacter == null)
                return;

            MBCharacterData.LoadData(nodeText, nodeCharacter);
        }
    }

    // 에셋번들에서 json을 로드해서 JSONNode로 반환
    public JSONNode JsonParseBundle(string bundleName, string assetName)
    {
        TextAsset textAsset = GetTextBundle(bundleName, assetName);
        if (textAsset == null)
            return null;

        string strData = textAsset.ToString();
        // Each "{a}" token becomes "@" before parsing.
        strData = strData.Replace("{a}", "@");
        JSONNode nodeData = JSON.Parse(strData);
        // The TextAsset is released once parsed; only the parsed node is returned.
        Resources.UnloadAsset(textAsset);
        return nodeData;
    }

    public TextAsset GetTextBundle(string bundleName, string assetName, string ext = ".json")
    {
        // On failure, an error naming the bundle and asset is logged and null is returned.
        TextAsset textAsset = MBUtil.LoadTextAssetBundleOrPath(bundleName, assetName);
        if (textAsset == null)
        {
            Debug.LogError(bundleName + " : " + assetName + " is not exist!");
            return null;
        }
        return textAsset;
    }

    public void ChangeAnimation(int index)
    {
        // An out-of-range index changes nothing; with no options, every index is out of range.
        if (index < 0 || m_listAnimOptions.Count <= index)
            return;

        Animator anim = m_chSelect.transform.GetComponent<Animator>();
        // Every Bool parameter is cleared first, so only the chosen one ends up true; Trigger
        // parameters are left alone.
        for (int i = 0; i < anim.parameters.Length; i++)
        {
            AnimatorControllerParameterType type = anim.parameters[i].type;
            switch (type)
            {
                case AnimatorControllerParameterType.Bool:
                    anim.SetBool(anim.parameters[i].name, false);
                    break;
            }
        }

        for (int i = 0; i < anim.parameters.Length; i++)
        {
            string pName = anim.parameters[i].name;

            // Option names were copied from this Animator's parameter names in UpdateUI, so an
            // exact name match finds the parameter.
            if (m_listAnimOptions[index].CompareTo(pName) == 0)
            {
                switch (anim.parameters[i].type)
                {
                    case AnimatorControllerParameterType.Trigger:
                        m_textAnimName.text = pName;
                        anim.SetTrigger(pName);
                        break;

                    case AnimatorControllerParameterType.Bool:

                        m_textAnimName.text = pName;
                        anim.SetBool(pName, true);
                        break;
                }
                // Start01, Run01은 Bool값 타입이라 바로 셋팅되지 않기 때문에 아래와 같이 한번 호출
                if (pName.CompareTo("Start01") == 0 || pName.CompareTo("Run01") == 0)
                {
                    anim.Play(pName);
                }
                // Stops after the first matching parameter.
                break;
            }
        }
    }

    public void UpdateUI(MBChessMan chessman)
    {
        // Rebuilt for each chessman, so option indexes follow the new Animator's parameter order.
        m_listAnimOptions.Clear();
        m_chSelect = chessman;

        Animator anim = m_chSelect.transform.GetComponent<Animator>();
        for (int i = 0; i < anim.parameters.Length; i++)
        {
            if (anim.parameters[i].type == AnimatorControllerParameterType.Trigger ||
                        anim.parameters[i].type == AnimatorControllerParameterType.Bool)
            {
                // Lowercased only for the exclusion check below; the original name is what gets
                // listed.
                string animName = anim.parameters[i].name.ToLower();

                //애니메이션 override에서 예외처리 본다.
                if (animName.CompareTo("bad001") == 0
                    || animName.CompareTo("jumpfinish") == 0
                    || animName.CompareTo("idle001") == 0
                    || animName.CompareTo("idle2") == 0
                    || animName.CompareTo("idle3") == 0
                    || animName.CompareTo("gamestart001") == 0
                    || animName.CompareTo("good001") == 0
                    || animName.CompareTo("provoke001") == 0
                    || animName.CompareTo("lose001") == 0
                    || animName.CompareTo("runend") == 0)
                {
                    continue;
                }
                // Only Trigger and Bool parameters that are not excluded become options.
                m_listAnimOptions.Add(anim.parameters[i].name);
            }
        }

        m_textCharacterName.text = chessman.CharacterData.m_strName;
        // The animation label reads Default until ChangeAnimation finds a match.
        m_textAnimName.text = "Default";
    }

    public void ChangeCharacter(int index)
    {
        // A negative or past-the-end index for the active list changes nothing.
        if (index < 0)
            return;

        if (IsCheckMode)
        {
            if (m_listCheckModelOptions.Count <= index)
                return;
        }
        else
        {
            if (m_listModelOptions.Count <= index)
                return;
        }

        // Reads from the same list the Prev and Next handlers wrap against.
        string modelName = IsCheckMode ? m_listCheckModelOptions[index] : m_listModelOptions[index];

        // 모든 캐릭터 다 끄고 보여줄 것만 켜게 변경
        Dictionary<string, MBChessMan>.Enumerator iter = m_dicChessman.GetEnumerator();
        while (iter.MoveNext())
        {
            // Every entry is visited, so all non-matching models are hidden. If no key matches,
            // every model stays hidden and m_chSelect is left unchanged.
            bool isSelectd = iter.Current.Key.CompareTo(modelName) == 0;
            iter.Current.Value.gameObject.SetActive(isSelectd);
            if (isSelectd)
            {
                UpdateUI(iter.Current.Value);
                // Passes the model name to SpinWithMouse.SetPosition on the character root.
                m_tfCharacterRoot.GetComponent<SpinWithMouse>().SetPosition(iter.Current.Value.CharacterData.m_strModel);
            }
        }

        // Reapplies the kept animation index; if the new model has fewer options, the index is out
        // of range and nothing plays.
        ChangeAnimation(m_nSelectAnim);
    }

    public void OnClickedPrevAnimation()
    {
        m_nSelectAnim--;
        // Wraps below zero to the last option, so with 5 options, going back from 0 gives 4. With
        // no options it becomes -1, which ChangeAnimation ignores.
        if (m_nSelectAnim < 0)
            m_nSelectAnim = m_listAnimOptions.Count - 1;

        ChangeAnimation(m_nSelectAnim);

    }

    public void OnClickedNextAnimation()
    {
        m_nSelectAnim++;
        // Wraps past the end to 0, so with 5 options, moving on from 4 gives 0.
        if (m_nSelectAnim >= m_listAnimOptions.Count)
            m_nSelectAnim = 0;

        ChangeAnimation(m_nSelectAnim);
    }


    public void OnClickedPrevCharacter()
    {
        m_nSelectCharacter--;
        // Wraps to the end of the active list, so with 10 models, going back from 0 gives 9.
        if (m_nSelectCharacter < 0)
            m_nSelectCharacter = (IsCheckMode ? m_listCheckModelOptions.Count : m_listModelOptions.Count) - 1;
        ChangeCharacter(m_nSelectCharacter);
    }

    public void OnClickedNextCharacter()
    {
        m_nSelectCharacter++;
        // Wraps past the end of the active list back to 0.
        if(IsCheckMode)
        {
            if (m_nSelectCharacter >= m_listCheckModelOptions.Count)
                m_nSelectCharacter = 0;
        }
        else
        {
            if (m_nSelectCharacter >= m_listModelOptions.Count)
                m_nSelectCharacter = 0;
        }
        ChangeCharacter(m_nSelectCharacter);
    }

    // 나가기
    public void OnClickedExit()
    {
        // Acts only when the global main frame exists: the frame is shown again and this scene is
        // unloaded by name.
        if (null != MBGlobal.Instance().m_MainFrame)
        {
            MBGlobal.Instance().m_MainFrame.gameObject.SetActive(true);

            SceneManager.UnloadScene("Scene_CharacterViewer");
        }
    }

    public void OnClickedCheck()
    {
    }
}
