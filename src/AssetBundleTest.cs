/*
 * Test panel drawn with immediate-mode GUI every frame: it takes a version number, starts the
 * downloader against a local bundle folder, and, once downloads are done, offers to run the
 * manager's package update.
 */
using UnityEngine;

public class AssetBundleTest : MonoBehaviour
{
    public static readonly string ASSETBUNDLE_FILE_DIR = Application.dataPath + "/../AssetBundle/";

    int m_nTestVersion = 0;

    private void OnGUI()
    {
       Vector2 v2 = new Vector2(10f, 30f);
    
       GUI.Label( new Rect( v2.x, v2.y, 100, 30 ), "TestVersion : " );

        //0~10
        int nParsedVersion;
        // TryParse keeps the previous version whenever the field's text isn't a whole number, for
        // example while it is empty.
        if( int.TryParse( GUI.TextField( new Rect( v2.x + 110, v2.y, 30, 24 ), m_nTestVersion.ToString() ), out nParsedVersion ) )
        {
            m_nTestVersion = nParsedVersion;
        }
        v2.y += 40;

        if( GUI.Button( new Rect( v2.x, v2.y, 200, 30 ), "StartDownloadAssetbundle" ) ) 
        {
            StartDownloadAssetbundle( "file://" + ASSETBUNDLE_FILE_DIR, m_nTestVersion );
        }

        v2.y += 40;

        v2.y += 40;
         
        if( AssetBundleDownLoader.Instance.IsCompleteDownload == true )
        {
            if( GUI.Button( new Rect( v2.x, v2.y, 200, 30 ), "UpdateAssetData" ) ) 
            {   
                AssetBundleManager.Instance.StartUpdateAssetbundle();
            }
        }
        v2.y += 40;

        // Reading Instance here creates the manager on the first GUI pass if none exists yet.
        if( AssetBundleManager.Instance.IsLoadComplete == true )
        {
             GUI.Label( new Rect( v2.x, v2.y, 100, 30 ), "Bundle LoadComplete " );
        }
    }

    void StartDownloadAssetbundle(string strBaseURL, int nNewVersion)
    {
        AssetBundleDownLoader.Instance.StartDownloadAssetbundle( strBaseURL, nNewVersion, delegate() {
            
        });
    }

    void Update()
    {
    }
}
