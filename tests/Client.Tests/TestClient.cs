using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Client;
using Client.Plugins;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Starts the client's window as Program.Main does, against the game server stand-in that
    /// stubs/start runs, with no saved sets; closes it after the test.
    /// </summary>
    public abstract class ClientTest : IDisposable
    {
        protected readonly MainForm form;

        protected ClientTest()
        {
            File.Delete(Complect.FileName);
            form = new MainForm();
            Globals.mainForm = form;
            form.Show();
            Pump(() => form.tabStrip.Items[0].Title == "Игра" && Globals.GameRequests.cookies.Count > 0);
        }

        public void Dispose() => form.Close();

        public static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        /// <summary>Clicks the menu entry at the end of the path of texts, as a user does.</summary>
        protected void Click(params string[] path)
        {
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                items = item.DropDownItems;
            }
            item.PerformClick();
        }
    }
}
