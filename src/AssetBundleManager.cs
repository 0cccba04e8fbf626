/*
 * Keeps a registry of asset bundles keyed by lowercased name, loads them into memory from cache or
 * URL, and hands out assets from them. Entries are registered by AddAssetBundleToMemory, filled by
 * LoadAssetBundle, then read by LoadAsset or LoadAssetAsync; UnloadAssetBundle frees a bundle but
 * keeps its entry. The shared dictionary and the in-flight name list tie these together, and
 * public lookups lowercase the name first. A lazily created singleton hosts the coroutines, and
 * UpdateAssetBundlePackage runs the data, text and config steps that end loading and set
 * IsLoadComplete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour 
{
    //*************************/
    //Attributes
    //*************************/
    public class AssetBundleData 
    {
        public string   url;  
        public int      version;  
        public string   bundleName;
        public AssetBundle assetBundle;

        public AssetBundleData( string strURL, int nVersion, string bundleName, AssetBundle assetBundle ) 
        {
            this.url = strURL;
            this.version = nVersion;
            this.bundleName = bundleName;
            this.assetBundle = assetBundle;
        }
    }

    public static GameObject objBundleManager;

    private static AssetBundleManager _instance;
    /// <summary>
    /// Created on first access: attached to the main frame's GameObject when MBGlobal reports it
    /// loaded, otherwise to a new GameObject kept across scene loads by DontDestroyOnLoad;
    /// objBundleManager is set only in that second case.
    /// </summary>
    public static AssetBundleManager Instance
    {
        get
        {
            if( _instance == null )
            {
                if( MBGlobal.Instance().IsMainFrameLoaded() == true )
                {
                    _instance = MBGlobal.Instance().m_MainFrame.gameObject.AddComponent<AssetBundleManager>();
                }

                // if MainFrame load fail use this
                if( _instance == null )
                {
                    objBundleManager = new GameObject("AssetBundleManager");
                    _instance = objBundleManager.AddComponent<AssetBundleManager>();
                    DontDestroyOnLoad( objBundleManager );
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Waits for the downloader's teardown first, then unloads each bundle with Unload(true), which
    /// also destroys objects already loaded from it. Clearing _instance lets the next Instance
    /// access build a fresh manager.
    /// </summary>
    public IEnumerator DestroyBundleManager()
    {
        yield return StartCoroutine( AssetBundleDownLoader.Instance.AssetDestroy() );

        // Unload AssetBundle
        foreach( KeyValuePair<string, AssetBundleData> pair in m_dicAssetBundleData ) 
        {
            if( pair.Value.assetBundle != null )
            {
                pair.Value.assetBundle.Unload( true );
            }
            pair.Value.assetBundle = null;
        }

        m_dicAssetBundleData.Clear();
        m_listLoadingBundle.Clear();

        Destroy( objBundleManager );

        _instance = null;
        yield return null;
    }

    //*************************/
    //Function
    //*************************/
    private bool m_bLoadComplete = false;
    public  bool IsLoadComplete { get { return m_bLoadComplete; } }

    public bool IsLoadCompletBundle( string strBundleName ) 
    {
        string strName__Converted = strBundleName.ToLower();

        if( m_dicAssetBundleData.ContainsKey( strName__Converted ) == true ) 
            return m_dicAssetBundleData[strName__Converted].assetBundle != null;

        return false;
    }

    /// <summary>
    /// The list holds the lowercased names LoadAssetBundle adds before its download and removes
    /// after it, so a name matches only in that form.
    /// </summary>
    public bool IsLoadingBundle( string strBundleName )
    {
        return m_listLoadingBundle.Contains( strBundleName );
    }

    //=============================================
    // Asset Bundle Load
    //=============================================
    public IEnumerator LoadAssetBundle( string strBundleName )
    {
        // Returns at once, without waiting, when the bundle is already loaded, was never
        // registered through AddAssetBundleToMemory, or is being loaded by another call; only the
        // first caller drives the download, and later callers must check IsLoadCompletBundle
        // themselves.
        string strBundleNameLower = strBundleName.ToLower();

        // Is Bundle Exist
        if( IsLoadCompletBundle(strBundleNameLower) == true ) 
        {
            Debug.Log5( "### Loaded Bundle. " + strBundleNameLower );
            yield break;
        }

        // Is Check Exist
        if( m_dicAssetBundleData.ContainsKey(strBundleNameLower) == false ) 
        {
            Debug.Log5( "### UnDownload Bundle. " + strBundleNameLower );
            yield break;
        }

        // Is NOW Loading
        if( m_listLoadingBundle.Contains( strBundleNameLower )  == true ) 
        {
            Debug.Log5( "### Now Loading... Bundle. " + strBundleNameLower );
            yield break;
        }

        Debug.Log5( "### Load Start Bundle. " + strBundleNameLower );

        AssetBundleData bundleData = m_dicAssetBundleData[strBundleNameLower];
        if( bundleData != null ) 
        {
            m_listLoadingBundle.Add( strBundleNameLower );

            // LoadFromCacheOrDownload reuses a cached copy stored under the same url and version
            // and fetches again when the version differs; the loop polls once per frame until
            // done.
            WWW cashData = WWW.LoadFromCacheOrDownload ( bundleData.url, bundleData.version );
            while ( !cashData.isDone ) 
            {
                yield return null;
            }
            m_dicAssetBundleData[strBundleNameLower].assetBundle = cashData.assetBundle;
            m_listLoadingBundle.Remove( strBundleNameLower );
        }

        yield return null;
    }

    /// <summary>
    /// Synchronous: returns null, with a log line, when the bundle is not in memory or holds no
    /// asset of that name and type.
    /// </summary>
    public UnityEngine.Object LoadAsset( string strBundleName, string strAssetName, System.Type type )
    {
        string strName__Converted = strBundleName.ToLower();

        if( IsLoadCompletBundle(strName__Converted) == false ) 
        {
			Debug.Log5( "Not Found Asset in Memory. " + strName__Converted );
            return null;
        }

        AssetBundleData assetData = m_dicAssetBundleData[strName__Converted];
        UnityEngine.Object loadObject = assetData.assetBundle.LoadAsset( strAssetName, type );

        if( loadObject == null ) 
        {
            Debug.LogError( "Asset Load Failed, BUNDLE : " + strName__Converted + " NAME : " + strAssetName + "TYPE : " + type );
            return null;
        }

        return loadObject;
    }

    /// <summary>
    /// complet receives null when the bundle is not loaded, otherwise the request's asset once it
    /// finishes; a null complet is allowed and just skips the report.
    /// </summary>
    public IEnumerator LoadAssetAsync( string strBundleName, string strAssetName, System.Type type, System.Action<UnityEngine.Object> complet )
    {
        string strBundleNameLower = strBundleName.ToLower();

        if( IsLoadCompletBundle(strBundleNameLower) == false ) 
        {
            Debug.Log5( "Not Found Asset in Memory. " + strBundleNameLower );

            if( complet != null ) 
                complet( null );

            yield break;
        }

        AssetBundleData bundleData = m_dicAssetBundleData[strBundleNameLower];
        AssetBundleRequest req = bundleData.assetBundle.LoadAssetAsync( strAssetName, type );

        while( req.isDone == false ) 
            yield return null;

        if( complet != null ) 
            complet( req.asset );
    }

    // 번들 목록에 번들 파일 추가
    public void AddAssetBundleToMemory( string strURL, int nVersion, string strBundleName, AssetBundle assetBundle )
    {
        // First registration wins: a name already present in any letter case is left untouched
        // even if url or version differ. A null assetBundle registers the bundle as known but not
        // loaded, for LoadAssetBundle to fill later.
        string strName__Converted = strBundleName.ToLower();

        if( m_dicAssetBundleData.ContainsKey(strName__Converted) == true ) 
            return;

        AssetBundleData data = new AssetBundleData( strURL, nVersion, strName__Converted, assetBundle );
        m_dicAssetBundleData.Add( strName__Converted, data );
    }

    // 메모리에서 번들 파일 언로드
    public void UnloadAssetBundle( string strBundleName )
    {
        // Keeps the entry so LoadAssetBundle can reload it with the stored url and version;
        // unknown or already unloaded names do nothing.
        string strName__Converted = strBundleName.ToLower();

        if( m_dicAssetBundleData.ContainsKey(strName__Converted) == true && m_dicAssetBundleData[strName__Converted].assetBundle != null )
        {
            Debug.Log5( "### Bundle Unload. " + strName__Converted );
            m_dicAssetBundleData[strName__Converted].assetBundle.Unload( true );
            m_dicAssetBundleData[strName__Converted].assetBundle = null;
        }
    }

    //=============================================
    // Asset Data Load
    //=============================================
    private Dictionary<string, AssetBundleData>    m_dicAssetBundleData    = new Dictionary<string, AssetBundleData>();
    private List<string> m_listLoadingBundle = new List<string>();
    public  float m_fProgress = 0f;
    public void StartUpdateAssetbundle()
    {
        StartCoroutine( UpdateAssetBundlePackage() );
    }

    /// <summary>
    /// 최신 번들 패키지 로딩.
    /// </summary>
    private IEnumerator UpdateAssetBundlePackage()
    {
        // Each step is awaited in order, and IsLoadComplete turns true only after all of them;
        // m_fProgress moves from 0.80 to 0.85 along the way.
        m_fProgress = 0.80f;
        yield return null;

        yield return StartCoroutine( MBCommonData.loadDataAsset() );
        m_fProgress = 0.83f;
        yield return null;


        // The language is normalized before loadAssetProcess reads it, so that step receives the
        // value GetCheckUsingLanguage returns.
        if( MBGlobal.Instance().SettingData != null )
        {
            MBGlobal.Instance().SettingData.m_eLanguage = MBLanguage.GetCheckUsingLanguage( MBGlobal.Instance().SettingData.m_eLanguage );
        }


        Container<bool>  isLoadSuccess = new Container<bool>();

        if( MBGlobal.Instance().SettingData != null )
        {
            yield return StartCoroutine( MBCommonData.loadAssetProcess( MBGlobal.Instance().SettingData.m_eLanguage, isLoadSuccess ) );
        }

        // 캐릭터
        yield return StartCoroutine( MBNetworkHTTP.Instance().RequestFuncCharacterConfig() );

        // 주사위
        yield return StartCoroutine( MBNetworkHTTP.Instance().RequestFuncDiceConfig() );

        // 텍스트 입력
        MBTextBinder.BindAllText();

        // 폰트 입력
        MBLabelSpacing.BindAllText();

        // 로딩 완료
        m_bLoadComplete = true;

        m_fProgress = 0.85f;
        yield return null;
    }
}
