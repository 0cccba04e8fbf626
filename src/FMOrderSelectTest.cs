/*
 * Shows one dice model and its faces for checking order-select visuals. Start runs
 * ChangeToTakeDice, which parses the dice text and dice list bundles and loads them into
 * MBDiceData. It then creates the throw prefab for dice 91027, configures and hides it, and copies
 * its mesh and material onto the renderer of m_objDiceChildNormal. DoStart is a separate loop that
 * calls StopDice once a second. StopDice reads the shared nDiceNum, turns m_objDiceBone to show
 * that face and pops the dice up from half scale. After face 6, DoStart moves on to the next entry
 * of m_meshRenderer.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FMOrderSelectTest : MonoBehaviour
{
    public GameObject   m_objDice;
    public GameObject   m_objDiceNormal;
    public GameObject   m_objDiceBone;
    public GameObject   m_objDiceRotate;

    public GameObject   m_objDiceChildNormal;
    public SkinnedMeshRenderer[] m_meshRenderer;


	/// <summary>
	/// Face number from 1 to 6 that StopDice shows; DoStart moves it forward and wraps 7 back to 1.
	/// </summary>
	private int nDiceNum = 1;

    private void Start()
    {
        StartCoroutine(ChangeToTakeDice());
    }

    private System.Collections.IEnumerator ChangeToTakeDice()
    {
        // The text bundle key is "Dice@" followed by the Korean-language suffix. If this asset or
        // the dice list fails to parse, the coroutine ends and no dice is created.
        string curSuffix = MBCommonData.getSuffix(MB_LANGUAGE.KOR);
        JSONNode jsonDice = MBCommonData.JsonParseBundle(MBResConst.textassets, "Dice" + "@" + curSuffix);
        if (jsonDice == null)
        {
            yield break;
        }

        JSONNode jsonDiceData = MBCommonData.JsonParseBundle(MBResConst.data, "dicelist");
        if (jsonDiceData == null)
        {
            yield break;
        }

        MBDiceData.LoadData(jsonDice, jsonDiceData);
        // Waits one frame after loading the data before looking up the dice.
        yield return null;

        MBDiceData diceData = MBDiceData.GetDiceById_Exception(91027);
        // The throw animation is picked for level 10, matching the SetDiceLevel(10) call below.
        GameObject objDiceThrow = MBUtil.LoadPrefabOrigTransform(diceData.GetAniThrowStr(10), gameObject, true);

        MBDice curDice = objDiceThrow.GetComponent<MBDice>();
            
        curDice.SetChessManInfoOrder(MB_CHESSMAN_USERINFO.ORDER_0);
        curDice.SetDiceLevel(10);
        curDice.SetDiceID(91027);        
        curDice.HideDice();
       
        // Waits one frame after configuring and hiding the dice before reading its renderers.
        yield return null;

        // If the dice has no order-select mesh, the mesh of obj_Dice_1 is used. Either way the
        // material always comes from obj_Dice_1.
        if (curDice.mesh_OrderSelect == null)
        {
            SkinnedMeshRenderer objDiceChildNormal = m_objDiceChildNormal.GetComponent<SkinnedMeshRenderer>();
            if (objDiceChildNormal != null)
            {
                objDiceChildNormal.sharedMesh   = curDice.obj_Dice_1.GetComponent<SkinnedMeshRenderer>().sharedMesh;
                objDiceChildNormal.material     = curDice.obj_Dice_1.GetComponent<SkinnedMeshRenderer>().material;
            }
        }
        else
        {
            SkinnedMeshRenderer objDiceChildNormal = m_objDiceChildNormal.GetComponent<SkinnedMeshRenderer>();
            if (objDiceChildNormal != null)
            {
                objDiceChildNormal.sharedMesh   = curDice.mesh_OrderSelect.sharedMesh;
                objDiceChildNormal.material     = curDice.obj_Dice_1.GetComponent<SkinnedMeshRenderer>().material;
            }

            Debug.Log("Mesh 003");
        }
    }


    private void StopDice()
    {
        m_objDice.SetActive(true);
        m_objDiceNormal.SetActive(true);
        
        // Zeroes only the bone's local y, so any bounce height left from an earlier pose is
        // cleared while x and z are kept.
        m_objDiceBone.transform.localPosition = new Vector3(m_objDiceBone.transform.localPosition.x, 0, m_objDiceBone.transform.localPosition.z);
        Animation curAnimation = m_objDiceNormal.GetComponent<Animation>();
        // Rewinds the "Take 001" clip and stops it, so the face comes from the rotation set below
        // rather than from the clip.
        curAnimation["Take 001"].time = 0;
        curAnimation.Stop();
        
        // Passes 30, which falls inside 29–34, so the first angle table in GetThrowDiceAngle is
        // always used here.
        Vector3 vAngle = GetThrowDiceAngle(nDiceNum, 30);

        m_objDiceBone.transform.localRotation = Quaternion.Euler(vAngle);

        m_objDiceRotate.SetActive(false);

        // Halves the current scale and tweens it back over 0.15 s. DoStart waits a full second
        // between calls, so each call reads the restored scale.
        var vOrigScale = m_objDice.transform.localScale;
        m_objDice.transform.localScale = vOrigScale * 0.5f;
        iTween.ScaleTo(m_objDice, iTween.Hash("scale", new Vector3(vOrigScale.x, vOrigScale.y, vOrigScale.z), "time", 0.15f, "easetype", iTween.EaseType.linear));
    }


	/// <summary>
	/// Returns the local Euler angles that turn the bone to show face diceNum. Ids 29–34 use the
	/// first table and every other id uses the second. For example, diceNum 2 with id 30 gives
	/// right*90 + up*180 = (90, 180, 0). The same face with any other id gives (90, 90, 0).
	/// </summary>
	private Vector3 GetThrowDiceAngle(int diceNum, int diceId)
	{
		var angle = Vector3.zero;

        if (diceId >= 29 &&
            diceId <= 34)
        {
            switch (diceNum)
            {
                case 1:
                    angle = Vector3.forward * 180;
                    break;
                case 2:
                    angle = Vector3.right * 90 + Vector3.up * 180;
                    break;
                case 3:
                    angle = Vector3.up * 90 + Vector3.forward * 180;
                    break;
                case 4:
                    angle = Vector3.down * 90 + Vector3.forward * 180;
                    break;
                case 5:
                    angle = Vector3.right * 90;
                    break;
                case 6:
                    angle = Vector3.up * 180 + Vector3.back * 180;
                    break;
                // A face outside 1–6 leaves the angle at zero in both tables.
                default:
                    break;
            }
        }
        else
        {
            switch (diceNum)
            {
                case 1:
                    angle = Vector3.back * 90;
                    break;
                case 2:
                    angle = Vector3.right * 90 + Vector3.up * 90;
                    break;
                case 3:
                    angle = Vector3.up * 90 + Vector3.back * 90;
                    break;
                case 4:
                    angle = Vector3.down * 90 + Vector3.back * 90;
                    break;
                case 5:
                    angle = Vector3.right * 90 + Vector3.down * 90;
                    break;
                case 6:
                    angle = Vector3.down * 180 + Vector3.back * 90;
                    break;
                default:
                    break;
            }
        }

		return angle;
	}

    /// <summary>
    /// Cycles faces 1 to 6, one each second, forever. After face 6 it switches to the next mesh and
    /// material in m_meshRenderer. For example, with three entries the order is entry 0 with faces
    /// 1–6, then entry 1, then entry 2, then back to entry 0.
    /// </summary>
    private System.Collections.IEnumerator DoStart()
    {
        int nMatIdx = 0;
        nDiceNum = 1;

        SkinnedMeshRenderer objDiceChildNormal = m_objDiceChildNormal.GetComponent<SkinnedMeshRenderer>();
        if (objDiceChildNormal != null)
        {
            // Index 0 is read before the loop, so m_meshRenderer must hold at least one entry.
            objDiceChildNormal.sharedMesh   = m_meshRenderer[nMatIdx].sharedMesh;
            objDiceChildNormal.material     = m_meshRenderer[nMatIdx].material;
        }

        while (true)
        {
            StopDice();

            yield return new WaitForSeconds(1.0f);
            nDiceNum++;

            if (nDiceNum > 6)
            {
                nDiceNum = 1;
                nMatIdx++;
                if (m_meshRenderer.Length <= nMatIdx)
                {
                    nMatIdx = 0;
                }

                if (objDiceChildNormal != null)
                {
                    objDiceChildNormal.sharedMesh = m_meshRenderer[nMatIdx].sharedMesh;
                    objDiceChildNormal.material = m_meshRenderer[nMatIdx].material;
                }
            }
        }
    }
}
