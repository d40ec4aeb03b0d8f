/*
 * Settings objects that load their fields from Globals stores when constructed and write them back
 * through SaveSetting when Save is called. ChatFloodSettings builds one ChatFloodSettingsItem per
 * index, and each item keys its values by its id, while ScreenShotParamSettings and MusicSettings
 * load in field initializers. Params holds one static instance of each settings class, built by
 * its static initializers, so those values come from the stores at that moment until code changes
 * the fields and calls Save.
 */
using System;
using System.Collections.Generic;

namespace Client
{
  /// <summary>
  /// Holds count timed messages with ids 0 to count-1. A zero or negative count gives an empty list.
  /// </summary>
  public class ChatFloodSettings
  {
    public List<ChatFloodSettingsItem> ChatFloodSettingsItems = new List<ChatFloodSettingsItem>();
    public ChatFloodSettings(int count)
    { 
      for(int i =0;i<count;i++)
      {
        ChatFloodSettingsItems.Add(new ChatFloodSettingsItem(i));
      }
    }
    /// <summary>
    /// Persists every item; each item writes only its own id-suffixed keys, so items never
    /// overwrite each other.
    /// </summary>
    public void Save()
    {
      foreach (ChatFloodSettingsItem item in ChatFloodSettingsItems)
      {
        item.Save();
      }
    }
  }
  public class ChatFloodSettingsItem
  {
    public int id;
    /// <summary>
    /// real_interval and lastTime are neither loaded nor saved here, so every new item starts them
    /// at 999 and 0.
    /// </summary>
    public int real_interval = 999;
    public string msg;
    public int interval;
    public int location;
    public bool active;
    public int lastTime; 
    public ChatFloodSettingsItem(int index)
    {
      id = index;
      // Keys are a name plus the id, e.g. id 3 uses "msg_3", "interval_3", "location_3" and
      // "active_3"; the fallbacks passed are empty text, 0, 0 and false.
      msg = Globals.ChatFloodSettings.String("msg_" + id.ToString(), "");
      interval = Globals.ChatFloodSettings.Int("interval_" + id.ToString(), 0);
      location = Globals.ChatFloodSettings.Int("location_" + id.ToString(), 0);
      active = Globals.ChatFloodSettings.Bool("active_" + id.ToString(), false);
    }
    public void Save()
    {
      // Uses the same four keys as the constructor, so saved values are read back under the same
      // names.
      Globals.ChatFloodSettings.SaveSetting("msg_" + id.ToString(), msg);
      Globals.ChatFloodSettings.SaveSetting("interval_" + id.ToString(), interval);
      Globals.ChatFloodSettings.SaveSetting("location_" + id.ToString(), location);
      Globals.ChatFloodSettings.SaveSetting("active_" + id.ToString(), active);
    }
  }
  public class ScreenShotParamSettings
 {
    /// <summary>
    /// The fallback path depends on whether the user's Pictures folder exists: if so, it is
    /// Pictures plus "\GameScreenShots\", otherwise the application base directory plus
    /// "\ScreenShots\"; the auto path follows the same rule with its own folder names.
    /// </summary>
    public string
      ScreenShotPath = Globals.DefaultSettings.String("ScreenShotPath",
      (System.IO.Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures))
      ? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "\\GameScreenShots\\"
      : AppDomain.CurrentDomain.BaseDirectory + "\\ScreenShots\\")),
      AutoScreenShotPath = Globals.DefaultSettings.String("AutoScreenShotPath",
      (System.IO.Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures))
      ? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "\\GameAutoScreenShots\\"
      : AppDomain.CurrentDomain.BaseDirectory + "\\AutoScreenShots\\"))
      ;

    public int
     AutoScreenShotsQuality = Globals.DefaultSettings.Int("AutoScreenShotsQuality", 60),
     ScreenShotsQuality = Globals.DefaultSettings.Int("ScreenShotsQuality", 75),
     AutoScreenShotsInterval = Globals.DefaultSettings.Int("AutoScreenShotsInterval", 60)
     ;
    public bool AutoScreenShotsEnabled = Globals.DefaultSettings.Bool("AutoScreenShotsEnabled", false);
    public void Save()
    {
      Globals.DefaultSettings.SaveSetting("ScreenShotPath", ScreenShotPath);
      Globals.DefaultSettings.SaveSetting("AutoScreenShotsQuality", AutoScreenShotsQuality);
      Globals.DefaultSettings.SaveSetting("ScreenShotsQuality", ScreenShotsQuality);
      Globals.DefaultSettings.SaveSetting("AutoScreenShotPath", AutoScreenShotPath);
      Globals.DefaultSettings.SaveSetting("AutoScreenShotsEnabled", AutoScreenShotsEnabled);
      Globals.DefaultSettings.SaveSetting("AutoScreenShotsInterval", AutoScreenShotsInterval);
    }
  }
  public class MusicSettings
  {
    public void Save()
    {
      Globals.MusicSettings.SaveSetting("volume", Volume);
    }
    /// <summary>
    /// Declared after Save but still set during construction, since field initializers run before
    /// any method can be called; the fallback volume is 20.
    /// </summary>
    public int
     Volume = Globals.MusicSettings.Int("volume", 20);
  }
  public class Params
  {
    /// <summary>
    /// Must stay above ChatFloodSettings: static initializers run in textual order, so if it were
    /// moved below, it would still be 0 when read and the list would get no items.
    /// </summary>
    public static int ChatFloodCnts = 6;
    public static bool ForcePopupTopMost = Globals.DefaultSettings.Bool("ForcePopupTopMost", false);
    public static AlarmParams AlarmParams = new AlarmParams();
    public static AnwserMachineSettings AnwserMachineSettings = new AnwserMachineSettings();
    public static ChatFloodSettings ChatFloodSettings = new ChatFloodSettings(ChatFloodCnts);
    public static ChatParamsSettings ChatParamsSettings = new ChatParamsSettings();
    public static ScreenShotParamSettings ScreenShotSettings = new ScreenShotParamSettings();
    public static UpdaterSettings UpdaterSettings = new UpdaterSettings();
    public static MusicSettings MusicSettings = new MusicSettings();
  }
}
