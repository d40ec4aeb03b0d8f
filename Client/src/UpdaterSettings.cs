/*
 * Two settings classes that load their fields from Globals.AnswerMachineSettings at construction
 * and write them back with SaveSetting under the same keys. AnwserMachineSettings reads in its
 * constructor, while UpdaterSettings uses field initializers, which also run at construction even
 * though they are declared after Save.
 */
using System;

namespace Client
{
  public  class AnwserMachineSettings
  {
    public bool
        Started;
    public int MinutesInactive;
    public string 
       answ_1,
       answ_2,
       answ_4,
       answ_8,
       answ_16,
       answ_64;
    /// <summary>
    /// Fallbacks are false for Started, 3 for MinutesInactive and empty text for each answ_ field.
    /// </summary>
    public AnwserMachineSettings()
    {
      Started = Globals.AnswerMachineSettings.Bool("Started", false);
      MinutesInactive = Globals.AnswerMachineSettings.Int("MinutesInactive", 3);
      answ_1 = Globals.AnswerMachineSettings.String("answ_1", "");
      answ_2 = Globals.AnswerMachineSettings.String("answ_2", "");
      answ_4 = Globals.AnswerMachineSettings.String("answ_4", "");
      answ_8 = Globals.AnswerMachineSettings.String("answ_8", "");
      answ_16 = Globals.AnswerMachineSettings.String("answ_16", "");
      answ_64 = Globals.AnswerMachineSettings.String("answ_64", "");
    }
    public void Save()
    {
      Globals.AnswerMachineSettings.SaveSetting("Started", Started);
      Globals.AnswerMachineSettings.SaveSetting("MinutesInactive", MinutesInactive);
      Globals.AnswerMachineSettings.SaveSetting("answ_1", answ_1);
      Globals.AnswerMachineSettings.SaveSetting("answ_2", answ_2);
      Globals.AnswerMachineSettings.SaveSetting("answ_4", answ_4);
      Globals.AnswerMachineSettings.SaveSetting("answ_8", answ_8);
      Globals.AnswerMachineSettings.SaveSetting("answ_16", answ_16);
      Globals.AnswerMachineSettings.SaveSetting("answ_64", answ_64);
    }
  }
  public class UpdaterSettings
  {
    public void Save()
    {
      // Both update flags share the Globals.AnswerMachineSettings store with the answer machine
      // and chat keys, so their key names must not clash with those; each falls back to true.
      Globals.AnswerMachineSettings.SaveSetting("CheckUpdatesFilesOnStart", CheckUpdatesFilesOnStart);
      Globals.AnswerMachineSettings.SaveSetting("CheckUpdatesOnStart", CheckUpdatesOnStart);
    }
    public bool
      CheckUpdatesFilesOnStart
      = Globals.AnswerMachineSettings.Bool("CheckUpdatesFilesOnStart", true),
      CheckUpdatesOnStart
      = Globals.AnswerMachineSettings.Bool("CheckUpdatesOnStart", true);
  }
}
