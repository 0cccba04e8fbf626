/*
 * Renders every scene camera into one shared half-screen render texture shown by a UITexture, in
 * ascending depth order, on demand through DoRender or the S key when debugging. The texture and
 * the camera list are built lazily on the first render.
 */
using UnityEngine;

public class MBRenderTexture : MonoBehaviour 
{
	public UITexture uiTexture;
	private RenderTexture renderTexture;
	
	[SerializeField]
	private Camera[] cameraList;

	public bool enableDebug;

	public RenderTexture RenderTexture{
		get{
			return renderTexture;
		}
	}

	void SetupTexture(){
		if (renderTexture == null){
			// Half the screen in each dimension with a 24-bit depth buffer; for example, 1920x1080
			// gives 960x540.
			renderTexture = new RenderTexture((int)(Screen.width*0.5f), (int)(Screen.height*0.5f), 24);
		}
		if (uiTexture){
			uiTexture.mainTexture = renderTexture;
		}

	}

	void SetupCamera()
	{
		cameraList = (Camera[])FindObjectsOfType(typeof(Camera));
		// Exchange sort by ascending depth, so lower-depth cameras render first and higher ones
		// draw over them.
		for ( int i = 0 ; i < cameraList.Length - 1  ; ++i ) {
			for ( int j = i+1 ; j < cameraList.Length ; ++j ) {
				if ( cameraList[i].depth > cameraList[j].depth ) {
					Camera camTemp = cameraList[i]; 
					cameraList[i] = cameraList[j];
					cameraList[j] = camTemp;
				}
			}
		}
	}
	
	public void DoRender()
	{
		if (cameraList.Length == 0){
			SetupCamera();
			if ( cameraList.Length == 0 ) {
				return;
			}
		}
		if (renderTexture == null){
			SetupTexture();
			if ( renderTexture == null ) {
				return;
			}
		}
		for ( int i = 0 ; i < cameraList.Length ; ++i ) {
			cameraList[i].targetTexture = renderTexture;
			cameraList[i].Render();
			// Clearing the target returns the camera to drawing on screen.
			cameraList[i].targetTexture = null;
		}
	}

	void Update(){
		if (enableDebug){
			if (Input.GetKeyDown(KeyCode.S)){
				DoRender();
			}
		}
	}
}
