/*
 * Shows a 3D chessman or dice model inside the UI by rendering it with its own child camera into
 * an MBUIRenderTexture. Awake runs Init, which looks up the child objects by name and hides the
 * texture, close button and grade text. SetUp and co_SetUp clear the previous model through
 * SetEmpty and load a new one with MBUtil.LoadChessmanObject. In its callback they parent the
 * model under ObjCharacter, set its camera layer and fill in the grade, and only then render and
 * make the texture visible. co_SetDice places a dice prefab under the same root instead.
 */
using UnityEngine;
using System.Collections;



public class MBUI3DCharacter : MonoBehaviour
{
	[HideInInspector]
	public long id = 0L;  // 연결된 inven card 번호.
	GameObject m_objCharacter;
	Camera m_camSelf;
    MBUIRenderTexture m_renderTexture;
	Transform m_rootCharacter;

	UILabel m_labelGrade;
	UISprite m_sprGrade;

	UISprite m_sprCloseImg;

	Animator m_aniDice;

	GameObject m_obj3DDice;

	/// <summary>
	/// Component of the loaded model; it is disabled after loading and also used as the
	/// SpinWithMouse target.
	/// </summary>
	MBChessMan m_chessMan;
	public MBChessMan ChessMan {
		get { return m_chessMan ; }
	}

	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (null == m_rootCharacter)
		{
			m_rootCharacter = transform.Find( "Root" );
		}

		if ( null == m_objCharacter && null != m_rootCharacter )
		{
			m_objCharacter = m_rootCharacter.Find( "ObjCharacter" ).gameObject  ; 
		}


		// main 카메라에 종속된 오브젝트에 카메라 붙임
		if (null == m_camSelf && null != m_rootCharacter)
		{
			m_camSelf = m_rootCharacter.Find("SelfCamera").GetComponent<Camera>();
		}
		
		if ( null != m_camSelf )
		{
			// Camera size and texture height are replaced by MB3DCameraScale results computed from
			// their current values.
			m_camSelf.orthographicSize = MB3DCameraScale.GetCharacterCameraSize( m_camSelf.orthographicSize ) ;
		}

		
		if (null == m_renderTexture)
		{
            m_renderTexture = transform.Find("RenderTexture").GetComponent<MBUIRenderTexture>();
		}

		if ( null != m_renderTexture )
		{
            // Kept transparent until a model has been rendered into it.
            m_renderTexture.GetUITexture().alpha = 0f;
            m_renderTexture.GetUITexture().height = MB3DCameraScale.GetCharacterScale( m_renderTexture.GetUITexture().height ) ;
		}

		// 캐릭터 닫음 버튼.
		if ( null == m_sprCloseImg ){
			Transform tsfCloseImg = transform.Find ( "Sprite X" );
			if(null != tsfCloseImg) {
				m_sprCloseImg  = tsfCloseImg.GetComponent<UISprite>();
			}
		}
		if (m_sprCloseImg != null)
		{
			m_sprCloseImg.gameObject.SetActive ( false );
		}

		// grade 라벨
		if ( null == m_labelGrade ){
			Transform tsfLabelGrade = transform.Find ( "Label Grade" );
			if(null != tsfLabelGrade) {
				m_labelGrade  = tsfLabelGrade.GetComponent<UILabel>();
			}
		}
		if ( null != m_labelGrade )
		{
			m_labelGrade.text = string.Empty;
		}

		// grade 배경
		if ( null == m_sprGrade ){
			Transform tsfSpriteGradeBg = transform.Find ( "Sprite Grade Bg" );
			if(null != tsfSpriteGradeBg) {
				m_sprGrade  = tsfSpriteGradeBg.GetComponent<UISprite>();
			}
		}
	}

	/// InvenCard(빈칸)로 변경.
	public void SetEmpty()
	{
		// 날림.
		if( null != m_renderTexture )
		{
			m_renderTexture.GetUITexture().alpha = 0f;
			if( null != m_sprCloseImg )
			{
				m_sprCloseImg.gameObject.SetActive( false );
			}
		}

		if ( m_objCharacter != null && m_objCharacter.transform.childCount > 0 )
		{
			int iCount = m_objCharacter.transform.childCount ;
			for ( int i = 0 ; i < iCount ; ++ i )
			{
				// Always takes child 0 because DestroyImmediate detaches the child at once,
				// shifting the rest down; the count is read before the loop for the same reason.
				Transform child = m_objCharacter.transform.GetChild( 0 );
				if ( null != child)
				{
					DestroyImmediate( child.gameObject );
				}
			}


			int iCountWhy = m_objCharacter.transform.childCount ;
			for ( int i = 0 ; i < iCountWhy ; ++ i )
			{
				DestroyImmediate( m_objCharacter.transform.GetChild(0).gameObject );
			}
		}

		// After DestroyImmediate, Unity's overloaded null comparison makes this reference compare
		// equal to null, so a later call skips it.
		if (m_obj3DDice != null)
		{
            DestroyImmediate( m_obj3DDice );
		}
	}

	/// 캐릭터 셋업 작업
	public void SetUp( MBInfoCharacterData infoData, Vector3 position, MB_CAMERA_LAYER camLayer = MB_CAMERA_LAYER.MAINMENU_UI, float size = 1f )
	{
		SetEmpty( );

        id = infoData.m_i64InvenId;

        MBCharacterData data = infoData.GetCharacterData();
		// SetUp returns once the coroutine has started; fields set in the callback, such as
		// m_chessMan and the grade text, change only when the callback runs.
		StartCoroutine ( MBUtil.LoadChessmanObject ( data, m_rootCharacter.gameObject, (chessMan) =>
			{
				m_chessMan = chessMan.gameObject.GetComponent<MBChessMan> ();
				m_chessMan.enabled = false;
				m_chessMan.transform.parent = m_objCharacter.transform;
				MBUtil.SetLayerIncludeChild ( m_objCharacter, (int)camLayer );
				// Turned 180 degrees about Y; co_SetUp uses -170 instead.
				m_chessMan.transform.localRotation = Quaternion.Euler ( 0f, 180f, 0f );
				m_chessMan.transform.localScale = Vector3.one * size ;
				m_chessMan.transform.localPosition = position ;

				string strPluginsPrefabShadow = string.Format( "{0}chessman_shadow", MBResConst.BUNDLE_PREFAB_PATH );
				GameObject objChessmanShadow = MBUtil.LoadPrefabInitTransform ( strPluginsPrefabShadow , m_chessMan.gameObject, 2 );
				if ( null != objChessmanShadow )
				{
					// The shadow is halved on Y and turned 90 degrees about X relative to the
					// model.
					objChessmanShadow.transform.localScale = new Vector3(1,0.5f,1);
					objChessmanShadow.transform.localRotation = Quaternion.Euler(new Vector3(90,0,0)) ;
				}

				// grade text.
				if ( null != m_labelGrade )
				{
					m_labelGrade.text = data.gradeString;
					m_labelGrade.effectColor = MBUtil.GetOutGameUIFriendsGradeTextColor(data.gradeInt);
				}

				// grade bg.
				if ( null != m_sprGrade )
				{
					m_sprGrade.color = MBUtil.GetOutGameUIFriendsGradeBgColor(data.gradeInt);
				}

                // Rendering waits until model, layer and grade are set, and the texture becomes
                // opaque only afterwards, so it stays hidden during setup.
                m_renderTexture.DoRender( m_camSelf );


                m_renderTexture.GetUITexture().alpha = 1f;

				SpinWithMouse spin = m_renderTexture.GetComponent<SpinWithMouse>();
				if ( null != spin )
				{
					spin.target = m_chessMan.transform;
				}

                if (m_sprCloseImg != null)
                {
                    m_sprCloseImg.gameObject.SetActive ( true );
                }

				return;
			}
		));
	}

	/// 캐릭터 셋업 작업
	public IEnumerator co_SetUp( MBCharacterData data, Vector3 position, MB_CAMERA_LAYER camLayer = MB_CAMERA_LAYER.MAINMENU_UI, float size = 1f )
	{
		// Waits for Init to have found the Root child; if Root does not exist, the coroutine keeps
		// waiting.
		while ( null == m_rootCharacter )
		{
			yield return null;
		}

		SetEmpty( );



		// 캐릭터 모델링
		yield return StartCoroutine ( MBUtil.LoadChessmanObject ( data, m_rootCharacter.gameObject, (chessMan) =>
		                       {
									m_chessMan = chessMan.gameObject.GetComponent<MBChessMan> ();
									m_chessMan.enabled = false;
									m_chessMan.transform.parent = m_objCharacter.transform;
									MBUtil.SetLayerIncludeChild ( m_objCharacter, (int)camLayer );
									m_chessMan.transform.localRotation = Quaternion.Euler ( 0f, -170f, 0f );
									m_chessMan.transform.localScale = Vector3.one * size ;
									m_chessMan.transform.localPosition = position ;

									string strPluginsPrefabShadow = string.Format( "{0}chessman_shadow", MBResConst.BUNDLE_PREFAB_PATH );
									GameObject objChessmanShadow = MBUtil.LoadPrefabInitTransform ( strPluginsPrefabShadow , m_chessMan.gameObject, 2 );
									if ( null != objChessmanShadow )
									{
										objChessmanShadow.transform.localScale = new Vector3(1,0.5f,1);
										objChessmanShadow.transform.localRotation = Quaternion.Euler(new Vector3(90,0,0)) ;
									}

									// grade text.
									if ( null != m_labelGrade )
									{
										m_labelGrade.text = data.gradeString;
										m_labelGrade.effectColor = MBUtil.GetOutGameUIFriendsGradeTextColor(data.gradeInt);
									}

									// grade bg.
									if ( null != m_sprGrade )
									{
										m_sprGrade.color = MBUtil.GetOutGameUIFriendsGradeBgColor(data.gradeInt);
									}

                                    m_renderTexture.DoRender( m_camSelf );
                                    m_renderTexture.GetUITexture().alpha = 1f;

									SpinWithMouse spin = m_renderTexture.GetComponent<SpinWithMouse>();
                                    if( null != spin )
									{
										spin.target = m_chessMan.transform;
									}

									if ( null != m_sprCloseImg )
									{
										m_sprCloseImg.gameObject.SetActive( true );
									}

									return;
                                }
		                                                           ));

        // These lines run only after the load coroutine has finished, because StartCoroutine is
        // yielded. The grade sprite and label are hidden for this view even though the callback
        // filled them.
        m_sprGrade.gameObject.SetActive(false);
		m_labelGrade.gameObject.SetActive(false);
        m_renderTexture.gameObject.SetActive(true);
	}

	public IEnumerator co_SetDice( string dice, Vector3 position, Quaternion rotation, MB_CAMERA_LAYER camLayer = MB_CAMERA_LAYER.MAINMENU_UI, float size = 1f )
	{
		
		while ( null == m_rootCharacter )
		{
			yield return null ;
		}

		if( null != m_aniDice )
		{
			// The previous dice is found through its Animator and destroyed before the new prefab
			// is loaded.
			DestroyImmediate( m_aniDice.gameObject );
			m_aniDice = null;
		}


		string strPrefabName = MBResConst.dice_idle  + "/" +  dice;



		m_obj3DDice = MBUtil.LoadPrefabInitTransform ( strPrefabName , m_rootCharacter.gameObject, false, false, false, 2 ) ;

		m_obj3DDice.transform.localPosition = new Vector3(0f,-475f,-50f); // 보정
		m_obj3DDice.transform.localScale = Vector3.one * 30f;
		m_obj3DDice.transform.localRotation = rotation ;



		// Overrides the scale and position set just above; only the rotation from that block is
		// kept.
		m_obj3DDice.transform.localScale = Vector3.one * size;
		m_obj3DDice.transform.localPosition = position ;


		m_obj3DDice.SetActive(true);

		m_aniDice = m_obj3DDice.GetComponent<Animator>();
	

		// 파티클 inactive
		ParticleSystem[] particle = m_obj3DDice.GetComponentsInChildren<ParticleSystem>();
		// Particle children of the idle dice prefab are switched off, leaving only the model
		// active.
		for(int i = 0; i < particle.Length; i++) {
			particle[i].gameObject.SetActive(false);
		}
		
		// Puts the dice and all its children on camLayer, as SetUp does for the chessman.
		MBUtil.SetLayerIncludeChild ( m_obj3DDice, (int)camLayer );
	}
	
	public Camera GetCam()
	{
		return m_camSelf;
	}
}
