/*
 * Routes a camera's output into a RenderTexture shown on this object's UITexture. The texture is
 * made on demand at the current screen size with a 16-bit depth buffer and stays hidden at alpha 0
 * until DoRender assigns a camera. Another instance can display the same texture through
 * DoRender(MBUIRenderTexture), and ReleaseTexture frees it and forgets the camera.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class MBUIRenderTexture : MonoBehaviour {

	//출력 대상
	private UITexture m_uiTexture;
	
	//카메라가 출력할 텍스쳐
	private RenderTexture renderTexture;

	/// <summary>
	/// Camera currently writing into renderTexture; IsTargeting reports whether one is set.
	/// </summary>
	Camera camTarget;

    public int antiAliasing = 1;

    public RenderTexture RenderTexture
    {
        get
        {
            return renderTexture;
        }
    }

    public UITexture UITexture
    {
        get
        {
            return m_uiTexture;
        }
    }

    //초기화 함수
    void Awake()
    {
        //가져오기
        if (m_uiTexture == null)
        {
            m_uiTexture = transform.GetComponent<UITexture>();
        }
    }

	//텍스처를 준비하는 함수
	public void SetupTexture()
	{
        if (renderTexture == null)
        {
            renderTexture = new RenderTexture(Screen.width, Screen.height, 16);
        }

        renderTexture.antiAliasing = antiAliasing;
        m_uiTexture.mainTexture = renderTexture;
        m_uiTexture.alpha = 0f;
	}

    public UITexture GetUITexture()
    {
        if (m_uiTexture == null)
        {
            m_uiTexture = transform.GetComponent<UITexture>();
        }
        return m_uiTexture;
    } 

    public bool IsTargeting()
    {
        return camTarget != null;
    }

    //출력을 수행하는 함수
    public bool DoRender(Camera target)
	{
        //텍스쳐가 없을 경우에 만들어준다.
        if (renderTexture == null)
        {
            SetupTexture();
            if (renderTexture == null)
            {
                return false;
            }
        }

        // The same camera is already wired, so the texture is only shown again.
        if (camTarget == target)
        {
            m_uiTexture.alpha = 1;
            return true;
        }

        //렌더링 대상을 지정
        camTarget = target;
        target.targetTexture = renderTexture;

        gameObject.SetActive( true );

        if( camTarget != null && renderTexture != null )
        {
            m_uiTexture.alpha = 1;
        }

        return true;
    }

    /// <summary>
    /// Shares the other instance's texture and shows it only if that instance has a camera.
    /// </summary>
    public void DoRender( MBUIRenderTexture texture )
    {
        renderTexture = texture.RenderTexture;
        m_uiTexture.mainTexture = renderTexture;

        if (renderTexture != null && texture.IsTargeting() )
        {
            m_uiTexture.alpha = 1;
        }
    }

    public void ReleaseTexture()
    {
        if (renderTexture != null)
        {
            // The reference is kept, so a later DoRender skips SetupTexture and reuses this
            // object; clearing camTarget makes even the same camera be reassigned.
            renderTexture.Release();

            camTarget = null;
        }
    }
}
