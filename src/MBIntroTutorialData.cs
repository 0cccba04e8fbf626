/*
 * Turns tutorial tables from JSON into step records: intro steps (MbIntroTutoData) and in-game
 * steps (MBInGameTutoData). MBIntroTutorialData.LoadData fills three static lists in one pass:
 * "common" goes to l_tutoData, "InGame" to l_InGametutoData and "InGame_new" to
 * l_InGametutoData_new, so the in-game data is loaded by the intro class rather than by its own.
 * Vectors and number lists arrive as text that is split on commas, spaces or slashes and parsed
 * part by part. Callers then fetch a step by its index through the GetData methods, and
 * MBInGameTutoData.GetData picks one of its two lists from a global flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// Holds one intro tutorial step as read from a "common" entry; its fields are filled only by
/// MBIntroTutorialData.LoadData.
/// </summary>
public class MbIntroTutoData
{
	public int		m_nIdx;				
	public int		m_nTarget;			
	public int		m_nTutoType;		
	public string  	m_Ment;				
	/// <summary>
	/// This is true only when the source MentAddChar value is exactly 1; any other number gives
	/// false.
	/// </summary>
	public bool		m_bMentAdd;			
	public string	m_charImg;
	public float m_fScale;
	public bool bFlip;
	public Vector3 m_vPos;
	public Vector3 m_vRotation;
	public string 	m_charAniName;
	/// <summary>
	/// Holds the text of m_charImg before its first underscore; it is derived during loading rather
	/// than read from the data.
	/// </summary>
	public string		m_strCharFolder;
}



public class MBIntroTutorialData 
{
	
	
	public static  List<MbIntroTutoData>	l_tutoData = new List<MbIntroTutoData>();
	
	
	/// <summary>
	/// Searches the list in order and returns the first step whose m_nIdx equals _idx, or null when
	/// none does. With duplicate indexes, the earlier entry in load order wins.
	/// </summary>
	public static MbIntroTutoData GetData(int _idx)
	{
		for(int i = 0; i < l_tutoData.Count; i++){
			if(l_tutoData[i].m_nIdx == _idx)
				return l_tutoData[i];
				
		}		
		
		return null;
	}
	
	public static void LoadData(SimpleJSON.JSONNode jsonData)
	{		
		SimpleJSON.JSONArray tutoDatas = jsonData["common"].AsArray;		
		// The list is emptied before parsing, so each load replaces all intro steps instead of
		// appending to them.
		if(l_tutoData != null)
			l_tutoData.Clear();
		
		// Each entry becomes one new MbIntroTutoData, appended in JSON order.
		for( int i=0; i<tutoDatas.Count; i++ )
		{
			SimpleJSON.JSONClass newData = tutoDatas[i].AsObject;
			
			MbIntroTutoData		tutoNewData = new MbIntroTutoData();		
			tutoNewData.m_nIdx 			= newData["TutoIdx"].AsInt;
			tutoNewData.m_nTarget 		= newData["Target"].AsInt;
			tutoNewData.m_nTutoType 	= newData["TutoType"].AsInt;
			tutoNewData.m_Ment 			= newData["Ment"];
			tutoNewData.m_bMentAdd 		= (newData["MentAddChar"].AsInt == 1);
			tutoNewData.m_charImg 		= newData["CharImg"];
			tutoNewData.m_fScale = newData["Scale"].AsFloat;
			// Flip uses the same exactly-1 rule as MentAddChar.
			tutoNewData.bFlip = (newData["Flip"].AsInt == 1);
			tutoNewData.m_charAniName = newData["Animation"];		
			string strTargetData = newData["Position"];
			// Each separator character splits on its own. "1,2,3" gives three parts, but "1, 2, 3"
			// yields empty parts, and float.Parse throws on those. float.Parse reads a dot as the
			// decimal mark.
			string[] strBuf = strTargetData.Split(',',' ','/'); 
			// num has room for three values only. "1,2,3" fills it with 1, 2 and 3, while a fourth
			// part such as in "1,2,3,4" indexes past the array and throws.
			float[] num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			// One or two parts, such as "5,6", parse without error but fall back to a zero vector;
			// exactly three parts are needed for a real position.
			if(strBuf.Length > 2)
				tutoNewData.m_vPos = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vPos = Vector3.zero;
			
			strTargetData = newData["Rotation"];
			// Rotation follows the position rule: three parts give the vector, and one or two give
			// Vector3.zero.
			strBuf = strTargetData.Split(',',' ','/'); 						 
			num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 2)
				tutoNewData.m_vRotation = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vRotation = Vector3.zero;
			
			// For "abc_01" the folder becomes "abc". A name with no underscore keeps the whole
			// name, because Split then returns one part.
			strBuf = tutoNewData.m_charImg.Split('_'); 
			tutoNewData.m_strCharFolder = strBuf[0];
			
			l_tutoData.Add(tutoNewData);
		}
		
		
		SimpleJSON.JSONArray tutoDatas_InGame = jsonData["InGame"].AsArray;		
		// Both in-game lists are cleared here, before either is filled; the "InGame_new" loop
		// below only appends and relies on this clear.
		if(MBInGameTutoData.l_InGametutoData != null)
			MBInGameTutoData.l_InGametutoData.Clear();
		
		if(MBInGameTutoData.l_InGametutoData_new != null)
			MBInGameTutoData.l_InGametutoData_new.Clear();

		// Each "InGame" entry goes through the same parsing steps as an intro step, plus focus,
		// dice and slot fields. The "InGame_new" loop below repeats these steps exactly, so a
		// change to one loop needs the same change in the other.
		for( int i=0; i<tutoDatas_InGame.Count; i++ )
		{
			SimpleJSON.JSONClass newData = tutoDatas_InGame[i].AsObject;
			
			MBInGameTutoData		tutoNewData = new MBInGameTutoData();		
			tutoNewData.m_nIdx 			= newData["TutoIdx"].AsInt;
			tutoNewData.m_nCharTarger		= newData["CharTarget"].AsInt;
			tutoNewData.m_nMentTarget 		= newData["MentTarget"].AsInt;
			tutoNewData.m_nTutoType 		= newData["TutoType"].AsInt;
			tutoNewData.m_ment 				= newData["Ment"];
			tutoNewData.m_option 			= newData["Option"].AsInt;
			tutoNewData.m_CharImg 			= newData["CharImg"];
			tutoNewData.m_charAniName 		= newData["Animation"];		
			string strTargetData 		= newData["Position"];
			string[] strBuf = strTargetData.Split(',',' ','/'); 
			float[] num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 2)
				tutoNewData.m_vPos = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vPos = Vector3.zero;
			
			// 튜토 캐릭터 사이즈
			tutoNewData.m_fScale = newData["Scale"].AsFloat;
			
			strTargetData = newData["Rotation"];
			strBuf = strTargetData.Split(',',' ','/'); 						 
			num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 2)
				tutoNewData.m_vRotation = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vRotation = Vector3.zero;
			
			// Focus Pos
			strTargetData = newData["FocusPos"];
			// Focus position uses the same three-part rule as Position and Rotation.
			strBuf = strTargetData.Split(',',' ','/');
			
			num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 2)
				tutoNewData.m_vFocusPos = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vFocusPos = Vector3.zero;
			
			// Focus Scale
			strTargetData = newData["FocusScale"];
			strBuf = strTargetData.Split(',',' ','/');
			
			// Focus scale is two numbers, so num has two slots: "2,3" gives (2,3), a single part
			// gives Vector2.zero, and a third part throws.
			num = new float[2];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 1)
				tutoNewData.m_vFocusScale = new Vector2( num[0],num[1]);
			else
				tutoNewData.m_vFocusScale = Vector2.zero;
			
			// Dice Num
			strTargetData = newData["DiceNum"];
			strBuf = strTargetData.Split(',',' ','/');			
			num = new float[2];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			// This follows the same two-part rule as the focus scale: two numbers fill the vector,
			// and fewer give Vector2.zero.
			if(strBuf.Length > 1)
				tutoNewData.m_vDiceNum = new Vector2( num[0],num[1]);
			else
				tutoNewData.m_vDiceNum = Vector2.zero;
			
			// The folder follows the same rule as for intro steps: the text of m_CharImg before
			// its first underscore.
			strBuf = tutoNewData.m_CharImg.Split('_'); 
			tutoNewData.m_strCharFolder = strBuf[0];
			
			tutoNewData.m_nSelectCard = newData["CardSelect"].AsInt;
			strTargetData = newData["CardId"];
			strBuf = strTargetData.Split(',',' ','/');
			// Unlike the vectors, card lists size their array from the part count, so any length
			// is accepted; "101,102,103" gives three ids. An empty field still yields one empty
			// part, which int.Parse rejects with an exception. int.Parse here uses the current
			// culture, unlike the float parsing above.
			tutoNewData.m_nCardIdArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nCardIdArr[j]=int.Parse(strBuf[j]);						
			}

			strTargetData = newData["CardGrade"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nCardGradeArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nCardGradeArr[j]=int.Parse(strBuf[j]);						
			}

			strTargetData = newData["SlotSelect"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nSlotSelectArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nSlotSelectArr[j]=int.Parse(strBuf[j]);
			}

			tutoNewData.m_nSlotEnd = newData["SlotEnd"].AsInt;

			strTargetData = newData["ResultCardId"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nSlotResultCardIdArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nSlotResultCardIdArr[j]=int.Parse(strBuf[j]);						
			}

			strTargetData = newData["ResultGrade"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nSlotResultCardGradeArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nSlotResultCardGradeArr[j]=int.Parse(strBuf[j]);						
			}
			
			// Steps are kept in JSON order, which is also the order in which GetData searches
			// them.
			MBInGameTutoData.l_InGametutoData.Add(tutoNewData);
		}		
		
		
		//////////////////////////////////// For New
	    
		SimpleJSON.JSONArray tutoDatas_InGame_new = jsonData["InGame_new"].AsArray;		

		// No clear happens here; this list was emptied together with l_InGametutoData above.
		for( int i=0; i<tutoDatas_InGame_new.Count; i++ )
		{
			SimpleJSON.JSONClass newData = tutoDatas_InGame_new[i].AsObject;
			
			MBInGameTutoData		tutoNewData = new MBInGameTutoData();		
			tutoNewData.m_nIdx 			= newData["TutoIdx"].AsInt;
			tutoNewData.m_nCharTarger		= newData["CharTarget"].AsInt;
			tutoNewData.m_nMentTarget 		= newData["MentTarget"].AsInt;
			tutoNewData.m_nTutoType 		= newData["TutoType"].AsInt;
			tutoNewData.m_ment 				= newData["Ment"];
			tutoNewData.m_option 			= newData["Option"].AsInt;
			tutoNewData.m_CharImg 			= newData["CharImg"];
			tutoNewData.m_charAniName 		= newData["Animation"];		
			string strTargetData 		= newData["Position"];
			string[] strBuf = strTargetData.Split(',',' ','/'); 
			float[] num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 2)
				tutoNewData.m_vPos = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vPos = Vector3.zero;
			
			// 튜토 캐릭터 사이즈
			tutoNewData.m_fScale = newData["Scale"].AsFloat;
			
			strTargetData = newData["Rotation"];
			strBuf = strTargetData.Split(',',' ','/'); 						 
			num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 2)
				tutoNewData.m_vRotation = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vRotation = Vector3.zero;
			
			// Focus Pos
			strTargetData = newData["FocusPos"];
			strBuf = strTargetData.Split(',',' ','/');
			
			num = new float[3];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 2)
				tutoNewData.m_vFocusPos = new Vector3( num[0],num[1],num[2]);
			else
				tutoNewData.m_vFocusPos = Vector3.zero;
			
			// Focus Scale
			strTargetData = newData["FocusScale"];
			strBuf = strTargetData.Split(',',' ','/');
			
			num = new float[2];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 1)
				tutoNewData.m_vFocusScale = new Vector2( num[0],num[1]);
			else
				tutoNewData.m_vFocusScale = Vector2.zero;
			
			// Dice Num
			strTargetData = newData["DiceNum"];
			strBuf = strTargetData.Split(',',' ','/');			
			num = new float[2];
			for (int j=0; j<strBuf.Length;j++)
			{
				num[j]=float.Parse(strBuf[j], CultureInfo.InvariantCulture);
			}
			if(strBuf.Length > 1)
				tutoNewData.m_vDiceNum = new Vector2( num[0],num[1]);
			else
				tutoNewData.m_vDiceNum = Vector2.zero;
			
			strBuf = tutoNewData.m_CharImg.Split('_'); 
			tutoNewData.m_strCharFolder = strBuf[0];
			
			tutoNewData.m_nSelectCard = newData["CardSelect"].AsInt;
			strTargetData = newData["CardId"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nCardIdArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nCardIdArr[j]=int.Parse(strBuf[j]);						
			}
			
			strTargetData = newData["CardGrade"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nCardGradeArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nCardGradeArr[j]=int.Parse(strBuf[j]);						
			}
			
			strTargetData = newData["SlotSelect"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nSlotSelectArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nSlotSelectArr[j]=int.Parse(strBuf[j]);
			}
			
			tutoNewData.m_nSlotEnd = newData["SlotEnd"].AsInt;
			
			strTargetData = newData["ResultCardId"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nSlotResultCardIdArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nSlotResultCardIdArr[j]=int.Parse(strBuf[j]);						
			}
			
			strTargetData = newData["ResultGrade"];
			strBuf = strTargetData.Split(',',' ','/');
			tutoNewData.m_nSlotResultCardGradeArr = new int[strBuf.Length];
			for (int j=0; j<strBuf.Length;j++)
			{
				tutoNewData.m_nSlotResultCardGradeArr[j]=int.Parse(strBuf[j]);						
			}
			
			MBInGameTutoData.l_InGametutoData_new.Add(tutoNewData);
		}		
		
	}
}

/// <summary>
/// Holds one in-game tutorial step, plus static lists for the standard and the alternative step
/// sequences; entries are built by MBIntroTutorialData.LoadData.
/// </summary>
public class MBInGameTutoData 
{
	
	
	
	
	// 튜토 데이터
	public int		m_nIdx;				 // tutorial 행동 인덱스
	public int		m_nCharTarger;		// O 튜토리얼용 캐릭터가 서있을 타겟[0:대기위치, 1:슬롯위치, 2 : 오른쪽 자리]
	public int		m_nMentTarget;			//O 멘트 위치[타겟 : 0:Top 1:Bottom]
	public int		m_nTutoType;		//O 튜토리얼 타입
	public string  	m_ment;			// 멘트
	public int		m_option;				//[1:고정, 0:클릭시 사라짐]멘트창 고정해 놓기 (튜토리얼 첫단계)
	public string	m_CharImg;			// 튜토리얼 캐릭터 이미지의 경로
	public Vector3	m_vPos;				// O 튜토 캐릭터 위치 x,y,z
	public float	m_fScale;			// 튜토 캐릭터 사이즈
	public Vector3	m_vRotation;			// O 튜토 캐릭터 회전 x,y,z
	public string 	m_charAniName; // O 튜토 캐릭터 애니메이션
	public Vector3	m_vFocusPos;		//O 포커스의 위치
	public Vector2	m_vFocusScale;		//OO 포커스 스에일 사이즈
	public Vector2	m_vDiceNum;		//찬스몬 슬롯을 돌리는 튜토리얼은 주사위 번호를 순서대로 넣었음
	public Dictionary<string, float[]> m_OutlineDic = new Dictionary<string, float[]>();
	public string		m_strCharFolder;
	
	// slot을 고정시키는 튜토리얼(30,32)에서만 사용
	public int		m_nSelectCard;		// 꽂아주는 카드의 인덱스
	public int		m_nSlotEnd;		// 슬롯 종료 결과
	public int[]	m_nCardIdArr;		// 슬롯을 구성하는 6개 카드의 각각의 카드 아이디 값
	public int[]	m_nCardGradeArr;	// 슬롯을 구성하는 6개 카드의 각각의 카드 등급 값
	public int[]	m_nSlotSelectArr;	// 구성된 슬롯중 튜토리얼에 표시할 카드 인덱스 배열
	public int[]	m_nSlotResultCardIdArr;		// 슬롯에 구성된 카드 아이디
	public int[]	m_nSlotResultCardGradeArr;	// 슬롯에 구성된 카드 등급 값
	
	// 튜토 데이터	
	
	public static List<MBInGameTutoData> l_InGametutoData = new List<MBInGameTutoData>();		// 인게임 튜토리얼 스트림
	/// <summary>
	/// Holds the alternative step sequence from "InGame_new", which GetData chooses when MBGlobal's
	/// IsForceBuyTuto flag is set.
	/// </summary>
	public static List<MBInGameTutoData> l_InGametutoData_new = new List<MBInGameTutoData>();		// 인게임 튜토리얼 스트림
	
	
	
	/// <summary>
	/// Searches only one list: the "InGame_new" steps when MBGlobal.Instance().IsForceBuyTuto is
	/// true, and the "InGame" steps otherwise. It returns the first step with a matching m_nIdx, or
	/// null, so an index present only in the other list is never found.
	/// </summary>
	public static MBInGameTutoData GetData(int _idx)
	{
		if(!MBGlobal.Instance().IsForceBuyTuto){
			for(int i = 0; i < l_InGametutoData.Count; i++){
				if(l_InGametutoData[i].m_nIdx == _idx)
					return l_InGametutoData[i];
			}		
		}else{
			for(int i = 0; i < l_InGametutoData_new.Count; i++){
				if(l_InGametutoData_new[i].m_nIdx == _idx)
					return l_InGametutoData_new[i];
			}		
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first "InGame" step whose m_nTutoType is 15, or null. It ignores IsForceBuyTuto
	/// and never looks in l_InGametutoData_new.
	/// </summary>
	public static MBInGameTutoData GetCancleData()
	{
		for(int i = 0; i < l_InGametutoData.Count; i++){
			if(l_InGametutoData[i].m_nTutoType == 15)
				return l_InGametutoData[i];
		}		
		
		return null;
	}
}
