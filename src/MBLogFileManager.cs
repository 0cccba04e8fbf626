using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;



public class MBFtpMananger
{
    public static MBFtpMananger _instance = null;


    private Stream ftpStream;
    public string FTPHost = @"ftp://127.0.0.1/";
    public string FTPUserName = "YOUR_FTP_USER";
    public string FTPPassword = "YOUR_FTP_PASSWORD";
    private FtpWebRequest ftpRequest;
    private FtpWebResponse ftpResponse;
    public string FilePath;
    private int bufferSize = 2048;

    public static MBFtpMananger Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MBFtpMananger();
            }
            return _instance;
        }
    }

    public void UploadFile(string remoteFile, string localFile)
    {
        try
        {
            //Create ftp request  
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(FTPHost + "/" + remoteFile);
            request.Credentials = new NetworkCredential(FTPUserName, FTPPassword);
            request.UseBinary = true;
            request.UsePassive = true;
            request.KeepAlive = true;
            request.Method = WebRequestMethods.Ftp.UploadFile;

            //Load the file  
            ftpStream = request.GetRequestStream();
            FileStream localFileStream = new FileStream(localFile, FileMode.Open, FileAccess.Read);

            //Upload file  
            byte[] byteBuffer = new byte[bufferSize];
            int bytesSent = localFileStream.Read(byteBuffer, 0, bufferSize);

            // A failed write is logged, and both streams are still closed below.
            try
            {
                // Read returns 0 only at the end of the file.
                while (bytesSent != 0)
                {
                    ftpStream.Write(byteBuffer, 0, bytesSent);
                    bytesSent = localFileStream.Read(byteBuffer, 0, bufferSize);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            //Close 
            localFileStream.Close();
            ftpStream.Close();
            request = null;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }

        return;
    }
}

public class MBLogFileManager
{
    static MBLogFileManager _instance = null;

    public List<MBFileData> m_listFileData;

    private StringBuilder sbFileName;
    private StringBuilder sbFileContents;


    private readonly int nLogMaxSize = 500000;


    public class MBFileData
    {
        public string strFileName;
        public string strFileLog;
    }

    public MBLogFileManager()
    {
        if (m_listFileData == null)
            m_listFileData = new List<MBFileData>();
    }

    public static MBLogFileManager Instance()
    {
        if (_instance == null)
        {
            _instance = new MBLogFileManager();
        }
        return _instance;
    }

    /// <summary>
    /// Returns the first entry with this exact name, or null if none.
    /// </summary>
    public MBFileData CheckFileName(string _strFileName)
    {
        MBFileData file = null;

        for (int i = 0; i < m_listFileData.Count; i++)
        {
            if (m_listFileData[i].strFileName == _strFileName)
            {
                return m_listFileData[i];
            }
        }

        return file;
    }

    public void SaveList(bool bSave = false)
    {
        // With debug saving off nothing is recorded or written, and no popup is shown.
        if (false == MBBuildSetting.IS_DEBUG_LOG_MODE_SAVE)
        {
            return;
        }

        // 현재 게임 로직만 처리
        string strCurSaveMent = string.Empty;



        // 현재 진행 중인 액션명을 얻어온다
        string strCurAct = string.Empty;
        if (MBGamePlayManager.Instance().m_CurAction != null)
        {
            strCurAct = MBGamePlayManager.Instance().m_CurAction.e_Type.ToString();
        }


        // 현재 진행 중인 게임 상태를 얻어온다
        string strGameState = MBGamePlayManager.Instance().e_GameState.ToString();


        // 현재 진행 중인 액션 상태를 얻어온다.
        bool bActioning = MBGamePlayManager.Instance().GetActioning();
        string strActioning = bActioning ? "true" : "false";


        // Stays NULL when there is no current chessman.
        MB_CHESSMAN order = MB_CHESSMAN.NULL;
        if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
        {
            order = MBGamePlayManager.Instance().GetCurrentChessMan().e_Order;
        }


        // 현재 상황을 파일에 저장한다.
        strCurSaveMent += "CurrentAction : " + strCurAct + "\n";
        strCurSaveMent += "CurrentState : " + strGameState + "\n";
        strCurSaveMent += "bActioning : " + strActioning + "\n";
        strCurSaveMent += "eOrder : " + order.ToString() + "\n";

        // Added before the loop so the current state is saved and uploaded with the other logs.
        // Repeated saves append to this one entry.
        Instance().SetAddFileList("currentState", strCurSaveMent);






        // 저장해놓은 파일로그가 있으면 파일로 저장하자
        for (int i = 0; i < m_listFileData.Count; ++i)
        {
            string path = pathForDocumentsFile(string.Empty);

            StringBuilder sbFilePath = new StringBuilder(path);
            sbFilePath.Append("/");
            sbFilePath.Append(m_listFileData[i].strFileName);
            // Two-digit year and 12-hour clock, down to the minute. A save of the same entry
            // within the same minute overwrites the earlier file because FileMode.Create is used.
            string timestamp = DateTime.Now.ToString("yy_MM_dd_hh_mm");
            sbFilePath.Append(timestamp);
            string strVersion = MBBuildSetting.GAME_VERSION;
            // Dots become underscores, so version "1.2.3" gives "_v_1_2_3" in the file name.
            strVersion = strVersion.Replace(".", "_");
            sbFilePath.Append("_v_");
            sbFilePath.Append(strVersion);
            sbFilePath.Append(".txt");

            writeStringToFile(m_listFileData[i].strFileLog, sbFilePath.ToString());



            StringBuilder sbRemoteFilePath = new StringBuilder(m_listFileData[i].strFileName);
            sbRemoteFilePath.Append(timestamp);
            sbRemoteFilePath.Append("_v_");
            sbRemoteFilePath.Append(strVersion);
            sbRemoteFilePath.Append(".txt");

            MBFtpMananger.Instance.UploadFile(sbRemoteFilePath.ToString(), sbFilePath.ToString());


            // The remote name is the local file name without its folder, so this deletes the file
            // written above. It runs only after the upload, because UploadFile reads that local
            // file.
            RemoveFromFile(sbRemoteFilePath.ToString());
        }

        // 어플리케이션 에러 팝업을 생성한다
        MBBasicBtn2Popup retryPopup = MBUIStateManager.Instance.PushPopupBasic2Btn(MBText.applicationErrorTitle, MBText.applicationErrorMent, MBText.button_Cancel, MBText.ingame_ok, false, false);
        retryPopup.m_onBtn0 = () =>
        {
            retryPopup.CloseStart();
        };
        retryPopup.m_onBtn1 = () =>
        {
            retryPopup.CloseStart();

            // 접속이 끊어졌을 때는 다시 커넥션을 만든다.
            MBNetworkTcpManager.Instance().Init();
            MBNetworkTcpManager.Instance().m_blnPingDisconnected = true;
            // Fade in only for game states up to READY. Disconnect and restart run in every case.
            if (MBGamePlayManager.Instance().e_GameState <= MB_GAME_STATE.READY)
                MBGlobal.Instance().StartFadeIn();
            MBNetworkTcpManager.Instance().Disconnect();


            // 게임 씬을 로드한다.
            MBUtil.RestartGame();
        };
    }

    public void SetAddFileList(string _strFileName, string _strFileLog)
    {
        string strDate = string.Empty;


        // 파일 명을 생성한다
        if (sbFileName == null)
        {
            sbFileName = new StringBuilder(100);
        }
        else
        {
            sbFileName.Length = 0;
        }
        sbFileName.Append(strDate);
        // Entries are keyed by user ID plus the given name, so each user keeps a separate log per
        // name.
        sbFileName.Append(MBUserInfo.Instance.strUID);
        sbFileName.Append("_");
        sbFileName.Append(_strFileName);

        _strFileName = sbFileName.ToString();







        // The same key appends to the existing text, separated by a newline. A new key starts a
        // new entry with the text as given.
        MBFileData file = CheckFileName(_strFileName);
        if (file == null)
        {
            file = new MBFileData();
            file.strFileName = _strFileName;
            file.strFileLog = _strFileLog;
            m_listFileData.Add(file);
        }
        else
        {
            // 기존 파일에 내용을 추가한다.
            if (sbFileContents == null)
            {
                sbFileContents = new StringBuilder(nLogMaxSize);
            }
            else
            {
                sbFileContents.Length = 0;
            }
            sbFileContents.Append(file.strFileLog);
            sbFileContents.Append("\n");
            sbFileContents.Append(_strFileLog);
            file.strFileLog = sbFileContents.ToString();


            // Trimming drops the oldest text from the front and keeps the newest nLogMaxSize
            // characters. For example, a merged log of 500010 characters loses its first 10.
            if (file.strFileLog.Length > nLogMaxSize)
            {
                int nRemoveCount = file.strFileLog.Length - nLogMaxSize;
                file.strFileLog = file.strFileLog.Remove(0, nRemoveCount);
            }
        }
    }

    public void writeStringToFile(string str, string filename)
    {
        // SaveList passes an already rooted path here, and Path.Combine returns a rooted second
        // argument unchanged.
        string strSaveFilePath = pathForDocumentsFile(filename);

        FileStream fs = new FileStream(strSaveFilePath, FileMode.Create, FileAccess.Write);

        StreamWriter sw = new StreamWriter(fs);
        sw.WriteLine(str);
        sw.Close();
        fs.Close();
    }

    public void RemoveFromFile(string filename)
    {
        string path = pathForDocumentsFile(filename);

        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public string readStringFromFile(string filename)
    {
        string strLoadFilePath = pathForDocumentsFile(filename);

        if (File.Exists(strLoadFilePath))
        {
            FileStream fs = new FileStream(strLoadFilePath, FileMode.Open, FileAccess.Read);

            StreamReader sr = new StreamReader(fs);

            string str = null;
            // Only the first line is returned. Returns null when the file does not exist.
            str = sr.ReadLine();

            sr.Close();
            fs.Close();

            return str;
        }

        return null;
    }

    public string pathForDocumentsFile(string filename)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS this drops the last five characters of dataPath, then the last path segment,
            // and writes under a "tmp" folder beside it.
            string iosPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            iosPath = iosPath.Substring(0, iosPath.LastIndexOf('/'));
            return Path.Combine(Path.Combine(iosPath, "tmp"), filename);
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            string androidPath = Application.persistentDataPath;
            // On Android files go in the parent folder of persistentDataPath.
            androidPath = androidPath.Substring(0, androidPath.LastIndexOf('/'));
            return Path.Combine(androidPath, filename);
        }
        string path = Application.dataPath;
        path = path.Substring(0, path.LastIndexOf('/'));
        return Path.Combine(path, filename);
    }
}
