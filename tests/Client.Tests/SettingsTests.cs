/*
 * Saves each settings group and reads it back through a fresh instance. Unsaved fields must keep
 * their defaults: cht_sys true, AutoScreenShotsQuality 60, answ_4 empty, CheckUpdatesFilesOnStart
 * true. The saved values must also be present in settings.ini. It then drives the alert settings
 * dialog from the menu. The dialog must show the stored flags; button1 keeps and saves the
 * changes, while button2 drops them both in memory and on disk.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Client;
using Client.Plugins;
using Xunit;

namespace Client.Tests
{
    public class SettingsTests : ClientTest
    {
        [Fact]
        public void EachGroupKeepsWhatItSaved()
        {
            // items[1] is used, so 2 gives at least two items; with 0 the list is empty, as
            // checked at the end.
            var flood = new ChatFloodSettings(2);
            flood.ChatFloodSettingsItems[1].msg = "Продаю";
            flood.ChatFloodSettingsItems[1].interval = 30;
            flood.ChatFloodSettingsItems[1].location = 2;
            flood.ChatFloodSettingsItems[1].active = true;
            flood.Save();
            var floodItem = new ChatFloodSettings(2).ChatFloodSettingsItems[1];
            Assert.Equal(("Продаю", 30, 2, true), (floodItem.msg, floodItem.interval, floodItem.location, floodItem.active));

            new ChatParamsSettings { cht_4 = false, cht_only = true, saveDays = 7 }.Save();
            var chat = new ChatParamsSettings();
            // cht_sys was never set and reads back true.
            Assert.Equal((false, true, true, 7), (chat.cht_4, chat.cht_only, chat.cht_sys, chat.saveDays));

            new ScreenShotParamSettings { ScreenShotPath = "/tmp/shots/", ScreenShotsQuality = 90, AutoScreenShotsEnabled = true }.Save();
            var shots = new ScreenShotParamSettings();
            Assert.Equal(("/tmp/shots/", 90, true, 60), (shots.ScreenShotPath, shots.ScreenShotsQuality, shots.AutoScreenShotsEnabled, shots.AutoScreenShotsQuality));

            new MusicSettings { Volume = 55 }.Save();
            Assert.Equal(55, new MusicSettings().Volume);

            new AnwserMachineSettings { Started = true, MinutesInactive = 9, answ_2 = "Занят" }.Save();
            var answer = new AnwserMachineSettings();
            Assert.Equal((true, 9, "Занят", ""), (answer.Started, answer.MinutesInactive, answer.answ_2, answer.answ_4));

            new UpdaterSettings { CheckUpdatesOnStart = false }.Save();
            var updater = new UpdaterSettings();
            Assert.Equal((false, true), (updater.CheckUpdatesOnStart, updater.CheckUpdatesFilesOnStart));

            new AlarmParams { AlarmDungeon = true }.Save();
            Assert.True(new AlarmParams().AlarmDungeon);

            // What is saved lies in settings.ini for the next run.
            Assert.Equal("55", new IniFile(Path.Combine(Globals.AppPath, "settings.ini")).GetString("Music", "volume", null));
            // Built with a number 10 past Params.ChatFloodCnts, an item reads as blank: no
            // message, interval 0, inactive.
            var unsaved = new ChatFloodSettingsItem(Params.ChatFloodCnts + 10);
            Assert.Equal(("", 0, false), (unsaved.msg, unsaved.interval, unsaved.active));
            Assert.Empty(new ChatFloodSettings(0).ChatFloodSettingsItems);
        }

        /// <summary>
        /// Fetches a dialog control by its non-public field name through reflection.
        /// </summary>
        private static T Control<T>(Form dialog, string name) =>
            (T)dialog.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);

        /// <summary>Opens the dialog from the menu; the action runs inside it, as a user would.</summary>
        private (bool startFight, bool clientTray) Dialog(bool message, bool standartTray, string button)
        {
            (bool, bool) shown = default;
            // The queued action first records the checkbox states the dialog opened with, then
            // sets new ones and presses the button.
            form.BeginInvoke(new System.Action(() =>
            {
                Form dialog = Application.OpenForms.OfType<AlertSettingsForm>().Single();
                // radioButton2 checked means the stored StandartTray is false.
                shown = (Control<CheckBox>(dialog, "AlarmStartFight").Checked, Control<RadioButton>(dialog, "radioButton2").Checked);
                Control<CheckBox>(dialog, "AlarmMessage").Checked = message;
                Control<RadioButton>(dialog, standartTray ? "radioButton1" : "radioButton2").Checked = true;
                Control<Button>(dialog, button).PerformClick();
            }));
            Click("Настройки", "Оповещения…");
            return shown;
        }

        [Fact]
        public void AlertDialogShowsStoredFlagsOkSavesCancelDrops()
        {
            // Stored state: start-fight on, message off, non-standard tray.
            Params.AlarmParams = new AlarmParams { AlarmStartFight = true, AlarmMessage = false, StandartTray = false };
            Params.AlarmParams.Save();

            // button2: the dialog showed the stored flags, and the changes reach neither
            // Params.AlarmParams nor the file.
            Assert.Equal((true, true), Dialog(true, true, "button2"));
            Assert.False(Params.AlarmParams.AlarmMessage || Params.AlarmParams.StandartTray);
            Assert.False(new AlarmParams().AlarmMessage || new AlarmParams().StandartTray);

            // button1: the changes are kept in Params.AlarmParams and saved, and AlarmStartFight
            // is unchanged.
            Assert.Equal((true, true), Dialog(true, true, "button1"));
            Assert.True(Params.AlarmParams.AlarmMessage && Params.AlarmParams.StandartTray && Params.AlarmParams.AlarmStartFight);
            Assert.True(new AlarmParams().AlarmMessage && new AlarmParams().StandartTray);

            // With StandartTray now saved true, radioButton2 opens unchecked.
            Assert.Equal((true, false), Dialog(true, true, "button2"));
        }
    }
}
