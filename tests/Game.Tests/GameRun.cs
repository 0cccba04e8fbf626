using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

// Runs the program (start/) against the server stand-in (stubs/GameServer) with a script of console
// commands, as a person would tap through the game. The server's ports are fixed, and the engine
// stand-in's tables are shared by the tests that drive it in this process, so the tests that use
// either run one at a time (collection "Game").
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

    static Process Launch(string dll, string workDir, string arg = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\"" + (arg != null ? " \"" + arg + "\"" : ""))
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
    /// (UnityData/PlayerPrefs.txt), or null. serverSettings: settings.json fields that the server
    /// stand-in takes instead of its own (a JSON object), or null.
    /// </summary>
    public static string Play(string script, string playerPrefs = null, string serverSettings = null)
    {
        string root = Root();
        string work = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(work, "UnityData"));
        if (playerPrefs != null)
            File.WriteAllText(Path.Combine(work, "UnityData", "PlayerPrefs.txt"), playerPrefs);
        string serverDir = Path.Combine(root, "stubs/GameServer/bin/Debug/net10.0");
        string settings = Path.Combine(serverDir, "settings.json");
        if (serverSettings != null)
        {
            JsonObject merged = JsonNode.Parse(File.ReadAllText(settings)).AsObject();
            foreach (KeyValuePair<string, JsonNode> field in JsonNode.Parse(serverSettings).AsObject())
                merged[field.Key] = field.Value?.DeepClone();
            settings = Path.Combine(serverDir, "settings-" + Path.GetFileName(work) + ".json");
            File.WriteAllText(settings, merged.ToJsonString());
        }
        Process server = Launch(Path.Combine(serverDir, "GameServer.dll"), Path.Combine(root, "stubs/GameServer"), serverSettings != null ? settings : null);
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
            if (serverSettings != null)
                File.Delete(settings);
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
