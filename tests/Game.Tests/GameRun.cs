using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// Runs the program (start/) against the server stand-in (stubs/GameServer) with a script of console
// commands, as a person would tap through a job. The server's ports are fixed, so the tests that use
// it run one at a time (collection "Game").
public static class GameRun
{
    public const string Collection = "Game";

    static string Root()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.sln")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static Process Launch(string dll, string workDir)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\"")
        {
            WorkingDirectory = workDir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        Process p = Process.Start(info);
        p.ErrorDataReceived += (s, e) => { };
        p.BeginErrorReadLine();
        return p;
    }

    /// <summary>
    /// Starts the server stand-in and the program in a fresh folder, feeds it the script and gives
    /// back what it printed. playerPrefs: lines of the device's saved settings file to start with
    /// (UnityData/PlayerPrefs.txt), or null.
    /// </summary>
    public static string Play(string script, string playerPrefs = null)
    {
        string root = Root();
        string work = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(work, "UnityData"));
        if (playerPrefs != null)
            File.WriteAllText(Path.Combine(work, "UnityData", "PlayerPrefs.txt"), playerPrefs);
        Process server = Launch(Path.Combine(root, "stubs/GameServer/bin/Debug/net10.0/GameServer.dll"), Path.Combine(root, "stubs/GameServer"));
        server.BeginOutputReadLine();
        try
        {
            Thread.Sleep(2000);
            Process game = Launch(Path.Combine(root, "start/bin/Debug/net10.0/Start.dll"), work);
            game.StandardInput.Write(script.Replace("\r", "").Trim() + "\nquit\n");
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            Assert.True(game.WaitForExit(300000));
            return output;
        }
        finally
        {
            if (!server.HasExited) server.Kill(true);
            server.WaitForExit();
            Directory.Delete(work, true);
        }
    }

    /// <summary>The script from the title through the login and the intro tutorial to the nickname popup.</summary>
    public const string ToNickname = @"
wait 30 Scene_002_Title/m_layerSocial
list Scene_002_Title/m_lableVersion
wait 3
click Scene_002_Title/m_goKakaoBtn:OnClickedStartSocial
wait 30 Game_Tutorial_Intro(Clone)/m_objTouchBg
click Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon
wait 1
click Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon
wait 1
click Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon
wait 1
click Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon
wait 1
click Game_Tutorial_Intro(Clone)/m_objTotalCharSelect:ClickSelectChar
wait 2
click Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon
wait 1
click Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon
wait 1
click Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon
wait 20 Popup_InputName/m_inputText
";
}
