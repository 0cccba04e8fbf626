using UnityEngine;
/// <summary>
/// MB build setting.
/// 클라이언트 세팅에 대한것.
/// </summary>
public static class MBBuildSetting
{
    // 코드 참조 주의
    //===========================================
    /// 서버로 직접 접속할때 IP 세팅을 사용자가 직접 한다.
    public static readonly bool IS_UserSettingIP = false;
    
    /// <summary>
    /// These switches are static readonly, not const. Code that tests them keeps both branches
    /// compiled and reads the value at run time.
    /// </summary>
    public static readonly bool IS_FREE_SHOP = false;
    
    /// 일반적인 dev 세팅.
    public static readonly bool DEV_SETTING = false;
    
    /// 각종 테스트를 목적으로 쓰이는 옵션. 보통 DEV_SETTING 와 함깨 쓰이는 경우가 많다.
    public static readonly bool TEST_OPTION = false;
    
    /// <summary>
    /// The debug and log switches in this block all default to false. Only the SNS debug switches
    /// further down default to true.
    /// </summary>
    public static readonly bool IS_DEBUG_MODE = false;
    
    public static readonly bool IS_DEBUG_LOG_MODE = false;
    
    /// <summary>
    /// NETWORK_TCP_IP, NETWORK_TCP_PORT and NETWORK_TCP_SERVERNAME are the only writable fields in
    /// this class. Every other value is fixed once the type is initialized.
    /// </summary>
    public static readonly bool IS_DEBUG_LOG_MODE_SAVE = false;
    //===========================================
    
    /// 클라 버전
    public static readonly string GAME_VERSION = "2.0.4";
    
    /// 번들 버전
    public static readonly string GAME_BUNDLE_VERSION = "791";
    
    /// BuildVersionCode. 안드로이드에만 사용됨.
    public static readonly int BUILD_VERSION_CODE = 57;
    
    /// (디버그용) 접속ID 및 SNS메세지 송신 처리를 전부 강제로 무시하는 것.
    public static readonly bool IS_DoNotSendSNSMessage = true;
    
    /// (디버그용) 스크린샷 공유시 SNS에 연결하도록 하는 것.
    public static readonly bool IS_ConnectSNS = true;
    
    //SNS에 업로드 테스트
    /// (테스트 용)SNS 업로드 테스트를 하기 위해서, 별도의 실 디바이스 ID를 지정한다.
    public static readonly string TEST_UID = string.Empty;
    
    /// 서버 연결 타입 설정
    /// TCP = 1,
    //WEB = 2
    public static readonly int NETWORK_TYPE = 1;
    
    /// 서버 ip세팅
    public static string NETWORK_TCP_IP = "172.16.30.135";
    
    /// 서버 port세팅
    public static int NETWORK_TCP_PORT = 20001;
    
    /// 서버 이름 세팅
    public static string NETWORK_TCP_SERVERNAME = string.Empty;

    /// WebAPI URL
    public static readonly string c_WebServerUrl = "http://gameweb.example:8080/MBWebApi/GameMessage.php";

    /// WebAPI VER
    public static readonly string c_WEBAPIVer = "1";

    /// AB 번들을 서버에서 다운로드 하기 위한 파일의 URL(iOS)
    public static readonly string c_IOS_CdnUrl = "http://asset.example/card/AssetBundle/IOS/assetbundleinfo.dat";

    /// AB 번들을 서버에서 다운로드 하기 위한 파일의 URL(Android)
    public static readonly string c_Android_CdnUrl = "http://asset.example/card/AssetBundle/Android/assetbundleinfo.dat";
    
    /// 패키지 네임
    public static readonly string PACKAGE_NAME = "com.example.frmarble";
    
    /// 카카오서버타입
    public static readonly string KAKAO_SERVERTYPE = "real";
    
    /// 카카오디버그레벨
    public static readonly string KAKAO_DEBUGLEVEL = "none";
    
    
    /// FPS 표시 여부
    public static readonly bool s_isShowFPS = false;
}
