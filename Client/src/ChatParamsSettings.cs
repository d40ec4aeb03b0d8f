/*
 * Loads nine chat flags and a day count from Globals.AnswerMachineSettings in the constructor and
 * writes them back in Save, using the same ten keys in both directions.
 */
namespace Client
{
  public class ChatParamsSettings
  {
    public int saveDays;
    public bool
        cht_1, cht_4, cht_8, cht_16,
        cht_32, cht_64, cht_2, cht_sys, cht_only;
    /// <summary>
    /// Every flag falls back to true except cht_only, which falls back to false; saveDays falls
    /// back to 14.
    /// </summary>
    public ChatParamsSettings()
    {
      cht_1 = Globals.AnswerMachineSettings.Bool("cht_1", true);
      cht_4 = Globals.AnswerMachineSettings.Bool("cht_4", true);
      cht_8 = Globals.AnswerMachineSettings.Bool("cht_8", true);
      cht_16 = Globals.AnswerMachineSettings.Bool("cht_16", true);
      cht_32 = Globals.AnswerMachineSettings.Bool("cht_32", true);
      cht_64 = Globals.AnswerMachineSettings.Bool("cht_64", true);
      cht_2 = Globals.AnswerMachineSettings.Bool("cht_2", true);
      cht_sys = Globals.AnswerMachineSettings.Bool("cht_sys", true);
      cht_only = Globals.AnswerMachineSettings.Bool("cht_only", false);
      saveDays = Globals.AnswerMachineSettings.Int("saveDays", 14);
    }
    /// <summary>
    /// Writes the keys in the order the constructor reads them; a key present in only one of the
    /// two methods would not be carried over between instances.
    /// </summary>
    public void Save()
    {
      Globals.AnswerMachineSettings.SaveSetting("cht_1", cht_1);
      Globals.AnswerMachineSettings.SaveSetting("cht_4", cht_4);
      Globals.AnswerMachineSettings.SaveSetting("cht_8", cht_8);
      Globals.AnswerMachineSettings.SaveSetting("cht_16", cht_16);
      Globals.AnswerMachineSettings.SaveSetting("cht_32", cht_32);
      Globals.AnswerMachineSettings.SaveSetting("cht_64", cht_64);
      Globals.AnswerMachineSettings.SaveSetting("cht_2", cht_2);
      Globals.AnswerMachineSettings.SaveSetting("cht_sys", cht_sys);
      Globals.AnswerMachineSettings.SaveSetting("cht_only", cht_only);
      Globals.AnswerMachineSettings.SaveSetting("saveDays", saveDays);
    }
  }
}
