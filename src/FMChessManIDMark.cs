/*
 * Places the name mark at a per-model height. The first entry matching the model sets the root to
 * its y times fScale, at z -100.
 */
using UnityEngine;

public class FMChessManIDMark : MonoBehaviour
{
	[System.Serializable]
	public struct IDMarkData
	{
		public eModelKind						kind;
		public float							y;
		public string							sKind;
	}

	public IDMarkData[]						arrIDMarkDatas;
	public GameObject						objNameRoot;

	public void SetPosition( string strModel, float fScale = 1.0f )
	{
		if( arrIDMarkDatas == null || arrIDMarkDatas.Length <= 0 )
		{
			return;
		}

		for( int i = 0; i < arrIDMarkDatas.Length; i++ )
		{
			string modelChk = string.Empty;
			// A set sKind overrides the enum name. With no match the root stays put. For example,
			// y 150 at scale 0.8 gives 120.
			if( string.IsNullOrEmpty( arrIDMarkDatas[ i ].sKind ) )
			{
				modelChk = arrIDMarkDatas[ i ].kind.ToString();
			}
			else
			{
				modelChk = arrIDMarkDatas[ i ].sKind;
			}

			if( modelChk.CompareTo( strModel ) == 0 )
			{
				objNameRoot.transform.localPosition = new Vector3( 0.0f, arrIDMarkDatas[ i ].y * fScale, -100.0f );
				break;
			}
		}
	}
}
