using UnityEngine;

/////////////////////////////////////////////////////////////////////////
//
// MBCameraClip
// 줌 인, 줌 아웃 하는 카메라에 붙여 카메라 클립을 자르거나 늘리는 일을 수행
//
/////////////////////////////////////////////////////////////////////////
public class MBCameraClip : MonoBehaviour {
	// 카메라 뷰포트와 연결될 프리팹
	public Transform m_transPrefabRoot;
	// 연결될 카메라 뷰포트
	public Rect m_rectCamera;
	// 실제 카메라
	public Camera m_camera;
	
	float m_fStandardScale;
	Vector3 m_vPrevPos;
	Vector3 m_vPrevScale;
	
	void Awake() {}

	/// <summary>
	/// Start must run after the root has its final layout, because the first rect is computed from
	/// it.
	/// </summary>
	void Start()
	{
		// 기본 높이에 대한 스케일을 구해둔다.
		m_fStandardScale = 2.0f / MBConst.GAME_HEIGHT;

		// 이전 갱신 위치를 저장해 둔다.
		m_vPrevPos = m_transPrefabRoot.position;
		
		// 이전 스케일
		m_vPrevScale = m_transPrefabRoot.lossyScale;

		// 카메라 비율 갱신
		UpdateCameraRect();
	}

	/// <summary>
	/// Vectors are compared exactly, so any float change in position or scale recomputes the rect.
	/// </summary>
	void Update()
	{
		// 프리팹의 위치가 바뀐 경우 다시 계산해본다.
		if ( m_vPrevPos.Equals(m_transPrefabRoot.position) == false || m_vPrevScale.Equals(m_transPrefabRoot.lossyScale) == false )
		{
			m_vPrevPos = m_transPrefabRoot.position;
			m_vPrevScale = m_transPrefabRoot.lossyScale;

			// 카메라 비율 갱신
			UpdateCameraRect();
		}
	}

	void UpdateCameraRect()
	{
		// 카메라의 현재 스케일
		Vector3 vScale = m_transPrefabRoot.lossyScale / m_fStandardScale;
		
		// 카메라의 기본 위치(지상)
		Vector3 vPos = m_transPrefabRoot.position / m_fStandardScale;

		// Maps the root's x, in pixels centred on 0, to a 0..1 viewport value, then offsets it by
		// the rect's distance from centre times the zoom. Example with root scale 1 and zoom 1: x
		// = 0 gives rect.x.
		float fX = ((vPos.x + MBConst.GAME_WIDTH*MBGlobal.Instance().v_MainRootScale.x*0.5f)/(MBConst.GAME_WIDTH*MBGlobal.Instance().v_MainRootScale.x)) - ((0.5f-m_rectCamera.x)*vScale.x/MBGlobal.Instance().v_MainRootScale.x);
		float fY = ((vPos.y + MBConst.GAME_HEIGHT*0.5f)/MBConst.GAME_HEIGHT) - ((0.5f-m_rectCamera.y)*vScale.y);
		// Width and height grow with the zoom. Example: zoom 2 makes a 0.3 wide rect 0.6 wide.
		m_camera.rect = new Rect(fX, fY, m_rectCamera.width*vScale.x/MBGlobal.Instance().v_MainRootScale.x, m_rectCamera.height*vScale.y);

		// 세 축의 스케일 비율을 동일하게 유지 Z를 제한 점
		if ( m_transPrefabRoot.lossyScale.x != m_transPrefabRoot.lossyScale.z )
		{
			m_transPrefabRoot.localScale = new Vector3(m_transPrefabRoot.localScale.x, m_transPrefabRoot.localScale.y, m_transPrefabRoot.localScale.z * m_transPrefabRoot.lossyScale.x / (m_transPrefabRoot.lossyScale.z==0?1:m_transPrefabRoot.lossyScale.z));
		}

		if ( m_transPrefabRoot.lossyScale.y != m_transPrefabRoot.lossyScale.z )
		{
			m_transPrefabRoot.localScale = new Vector3(m_transPrefabRoot.localScale.x, m_transPrefabRoot.localScale.y, m_transPrefabRoot.localScale.z * m_transPrefabRoot.lossyScale.y / (m_transPrefabRoot.lossyScale.z==0?1:m_transPrefabRoot.lossyScale.z));
		}
	}

	void OnDrawGizmos() {}
}
