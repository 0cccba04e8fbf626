using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Job 1, start-up and login: the program (start/) against the server stand-in, driven by a script
// of console commands as a person would tap through it.
public class StartJobTests
{
    static string Root()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.sln")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    static Process Run(string dll, string workDir)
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

    [Fact]
    public void TitleLoginAndIntroReachTheNicknamePopup()
    {
        string root = Root();
        string work = Path.Combine(Path.GetTempPath(), "game-job1-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(work);
        Process server = Run(Path.Combine(root, "stubs/GameServer/bin/Debug/net10.0/GameServer.dll"), Path.Combine(root, "stubs/GameServer"));
        server.BeginOutputReadLine();
        try
        {
            System.Threading.Thread.Sleep(2000);
            Process game = Run(Path.Combine(root, "start/bin/Debug/net10.0/Start.dll"), work);
            string intro = "Game_Tutorial_Intro(Clone)/m_objTouchBg:OnclickBalloon";
            string script = string.Join("\n",
                "wait 30 Scene_002_Title/m_layerSocial",
                "list Scene_002_Title/m_lableVersion",
                "wait 3",
                "click Scene_002_Title/m_goKakaoBtn:OnClickedStartSocial",
                "wait 30 Game_Tutorial_Intro(Clone)/m_objTouchBg",
                "click " + intro, "wait 1", "click " + intro, "wait 1",
                "click " + intro, "wait 1", "click " + intro, "wait 1",
                "click Game_Tutorial_Intro(Clone)/m_objTotalCharSelect:ClickSelectChar", "wait 2",
                "click " + intro, "wait 1", "click " + intro, "wait 1", "click " + intro,
                "wait 20 Popup_InputName/m_inputText",
                "list Popup_InputName",
                "quit") + "\n";
            game.StandardInput.Write(script);
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            Assert.True(game.WaitForExit(180000));

            Assert.Contains("Scene_002_Title/m_lableVersion  label", output);
            Assert.Contains("click Scene_002_Title/Game_Tutorial_Intro(Clone)/m_objTotalCharSelect", output);
            Assert.Contains("Popup_InputName/m_inputText", output);
        }
        finally
        {
            if (!server.HasExited) server.Kill(true);
            Directory.Delete(work, true);
        }
    }
}
