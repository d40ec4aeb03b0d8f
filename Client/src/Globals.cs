using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Client.Plugins;

namespace Client
{
  public static class Globals
  {
    public static string AppPath = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// All four Settings objects share this one IniFile, so saving through any of them writes every
    /// section back.
    /// </summary>
    private static IniFile settingsFile = new IniFile(Path.Combine(AppPath, "settings.ini"));
    public static Settings DefaultSettings = new Settings(settingsFile, "Default");
    public static Settings ChatFloodSettings = new Settings(settingsFile, "ChatFlood");
    public static Settings MusicSettings = new Settings(settingsFile, "Music");
    public static Settings AnswerMachineSettings = new Settings(settingsFile, "AnswerMachine");
    /// <summary>
    /// The game's host; the default is where the game server stand-in (stubs/gameserver) listens.
    /// </summary>
    public static string GameDomain = DefaultSettings.String("GameDomain", "localhost:8443");
    public static string MusicIniFile = "music.ini";
    public static Icon MainIcon = SystemIcons.Application;
    public static MainForm mainForm;
    public static GameRequests GameRequests = new GameRequests();
    public static Music Music;

    /// <summary>
    /// True when the URL holds one of the ';'-separated fragments of the FreezeWindows setting.
    /// </summary>
    public static bool NeedFreezeWindow(string url)
    {
      // A missing or empty FreezeWindows gives no fragments, and so false. Example: "battle;map"
      // matches any URL containing "battle" or "map".
      return DefaultSettings.String("FreezeWindows", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Any(url.Contains);
    }

    public static void AddLog(string text)
    {
      // Each line starts with the local time as yyyy-MM-dd HH:mm:ss.
      File.AppendAllText(Path.Combine(AppPath, "client.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
    }

    public static void GameExecuteJS(string script)
    {
      // mainForm must be set and the game tab created first. The script is queued and its result
      // is not awaited.
      mainForm.GameBrowser.ExecuteScriptAsync(script);
    }
  }
}
