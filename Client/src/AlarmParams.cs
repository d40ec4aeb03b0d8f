namespace Client
{
  /// <summary>
  /// Alert flags edited by AlertSettingsForm; every flag is off until saved.
  /// </summary>
  public class AlarmParams
  {
    /// <summary>
    /// Each flag is read from the Default section once, when the object is built. A missing key or
    /// a value bool.TryParse rejects gives false, and an existing instance does not see later
    /// changes to settings.ini.
    /// </summary>
    public bool
      AlarmStartFight = Globals.DefaultSettings.Bool("AlarmStartFight", false),
      FlashWindowStartFight = Globals.DefaultSettings.Bool("FlashWindowStartFight", false),
      AlarmDungeon = Globals.DefaultSettings.Bool("AlarmDungeon", false),
      FlashWindowDungeon = Globals.DefaultSettings.Bool("FlashWindowDungeon", false),
      AlarmResourceComplete = Globals.DefaultSettings.Bool("AlarmResourceComplete", false),
      FlashWindowResourceComplete = Globals.DefaultSettings.Bool("FlashWindowResourceComplete", false),
      AlarmPost = Globals.DefaultSettings.Bool("AlarmPost", false),
      FlashWindowPost = Globals.DefaultSettings.Bool("FlashWindowPost", false),
      AlarmMessage = Globals.DefaultSettings.Bool("AlarmMessage", false),
      FlashWindowMessage = Globals.DefaultSettings.Bool("FlashWindowMessage", false),
      ShowMessageTray = Globals.DefaultSettings.Bool("ShowMessageTray", false),
      StandartTray = Globals.DefaultSettings.Bool("StandartTray", false);
    /// <summary>
    /// Each SaveSetting rewrites all of settings.ini, so this writes the file twelve times. The
    /// keys must match those read above, or a saved flag comes back as false.
    /// </summary>
    public void Save()
    {
      Globals.DefaultSettings.SaveSetting("AlarmStartFight", AlarmStartFight);
      Globals.DefaultSettings.SaveSetting("FlashWindowStartFight", FlashWindowStartFight);
      Globals.DefaultSettings.SaveSetting("AlarmDungeon", AlarmDungeon);
      Globals.DefaultSettings.SaveSetting("FlashWindowDungeon", FlashWindowDungeon);
      Globals.DefaultSettings.SaveSetting("AlarmResourceComplete", AlarmResourceComplete);
      Globals.DefaultSettings.SaveSetting("FlashWindowResourceComplete", FlashWindowResourceComplete);
      Globals.DefaultSettings.SaveSetting("AlarmPost", AlarmPost);
      Globals.DefaultSettings.SaveSetting("FlashWindowPost", FlashWindowPost);
      Globals.DefaultSettings.SaveSetting("AlarmMessage", AlarmMessage);
      Globals.DefaultSettings.SaveSetting("FlashWindowMessage", FlashWindowMessage);
      Globals.DefaultSettings.SaveSetting("ShowMessageTray", ShowMessageTray);
      Globals.DefaultSettings.SaveSetting("StandartTray", StandartTray);
    }
  }
}
