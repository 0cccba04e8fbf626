/*
 * Loads every configured character model into a viewer and shows one of them. If the character
 * config is empty, Start's coroutine first fills it from two JSON bundles, then loads each model
 * prefab in turn while stepping a progress slider. After a 0.3 s pause every model is hidden at
 * the origin and its Animator clip names are collected. Then the model keyed M05 is shown with its
 * second clip name.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class FMCharacterViewer : MonoBehaviour
{
	public class ChessManMember
	{
		public GameObject						obj = null;
		public List<string>						animationName = new List<string>();
		public Animation						anim = new Animation();
	}

	public GameObject						m_root;
	public UISlider							m_loadSlider;

	Dictionary<string, ChessManMember>		m_dicChessMan = new Dictionary<string, ChessManMember>() ;

	void Start()
	{
		StartCoroutine( LoadChessMan() );
	}

	void Update () 
	{
	}

	// 캐릭터 로드 체크
	IEnumerator LoadChessMan()
	{
		// If either JSON file is missing, the coroutine ends here, so no model is loaded and the
		// slider is left untouched.
		if( MBCharacterData.s_listCharacterConfig == null ||
		   MBCharacterData.s_listCharacterConfig.Count <= 0 )
		{
			JSONNode jNode = JsonParseBundle( MBResConst.textassets, "Character@kor" );

			if( jNode == null )
			{
				yield break;
			}
			JSONNode jNodeData =  JsonParseBundle( MBResConst.data, "characterlist" );
			if( jNodeData == null )
			{
				yield break;
			}
			
			MBCharacterData.LoadData( jNode, jNodeData );
		}

		if( MBCharacterData.s_listCharacterConfig != null )
		{
			m_loadSlider.value = 0.0f;
			
			for( int i = 0; i < MBCharacterData.s_listCharacterConfig.Count; i++ )
			{
				// Each load finishes before the next starts. With 4 configs the slider reads 0.25,
				// 0.5, 0.75 and 1 in turn.
				yield return StartCoroutine( LoadChessMan( MBCharacterData.s_listCharacterConfig[i], m_root ) );
				m_loadSlider.value = ( i + 1 ) / Convert.ToSingle( MBCharacterData.s_listCharacterConfig.Count );
			}
		}
		
		yield return new WaitForSeconds(0.3f);

		m_loadSlider.value = 0.0f;
		foreach( var kv in m_dicChessMan )
		{
			kv.Value.obj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			kv.Value.obj.SetActive( false );

			ParseAnimationName( kv.Value );
		}

		// Needs a loaded model keyed M05 whose controller has at least two clips; otherwise the
		// lookup or the index throws.
		m_dicChessMan[ "M05" ].obj.SetActive( true );
		PlayAnimation( m_dicChessMan[ "M05" ], m_dicChessMan["M05"].animationName[1] );
	}

	void PlayAnimation( ChessManMember member, string animName )
	{
	}

	/// <summary>
	/// 캐릭터 로딩
	/// </summary>
	IEnumerator LoadChessMan( MBCharacterData characterData, GameObject parent )
	{
		string strPrefabName = string.Format( MBResConst.chessman, characterData.m_strModel.ToLower() ) + "/";
		strPrefabName += characterData.m_strAniFile;

		// Because loads run one after another, a later config with an already loaded model finds
		// its key and is skipped.
		if( !m_dicChessMan.ContainsKey( characterData.m_strModel ) )
		{
			yield return StartCoroutine( MBUtil.LoadPrefabAsync( strPrefabName, parent, true, 2,
			                 (GameObject go) =>
			{
				go.GetComponent<MBChessMan>().enabled = false;
				ChessManMember member = new ChessManMember();
				member.obj = go;
				m_dicChessMan.Add( characterData.m_strModel, member );

				Debug.Log4( characterData.m_strModel );
			}, this ) );
		}
	}

	void ParseAnimationName( ChessManMember member )
	{
		Animator anim = member.obj.GetComponent<Animator>();

		AnimationClip[] clips = anim.runtimeAnimatorController.animationClips;

		for( int i = 0; i < clips.Length; ++i )
		{
			Debug.Log4( clips[ i ].name );
			member.animationName.Add( clips[ i ].name );
		}
	}
	
	public JSONNode JsonParseBundle( string bundleName, string assetName )
	{
		TextAsset text = GetTextBundle( bundleName, assetName, ".json" );
		
		if( text == null )
		{
			return null;
		}
		
		string jsonText = text.ToString();
		// Every {a} token becomes @ before parsing. The text asset is unloaded afterwards because
		// only the parsed node is kept.
		jsonText = jsonText.Replace( "{a}", "@");
		
		JSONNode jNode = JSONNode.Parse( jsonText );
		Resources.UnloadAsset( text );
		return jNode;
	}
	
	public TextAsset GetTextBundle( string bundleName, string assetName, string ext = ".json" )
	{
		TextAsset text = MBUtil.LoadTextAssetBundleOrPath( bundleName, assetName );
		
		if( null == text )
		{
			Debug.LogError( bundleName + " : " + assetName + " is not exist!" );
			return null;
		}
		
		return text;
	}
}
