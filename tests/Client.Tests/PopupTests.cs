/*
 * Plays the engine by calling the game tab's LifeSpanHandler.OnBeforePopup directly, to see where
 * a requested window goes. Game-page popups and freekassa links open in a Popup form with handled
 * false. Other links stay in the main form as tabs with handled true. A popup form is the
 * requested size plus 30 by 30, centred on the primary screen, or 900 by 900 when no size is
 * asked. Other tests cover the inactive snapshot of listed popups, the DoClose answers, and that
 * move reports stop after OnBeforeClose.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using Client;
using Client.Plugins;
using Xunit;

namespace Client.Tests
{
    /// <summary>The test plays the engine's part, calling the game tab's handler as the engine would.</summary>
    public class PopupTests : ClientTest
    {
        /// <summary>
        /// Width and height 0 mean the page asked for no size; noJavascriptAccess is only passed
        /// because the signature needs a ref.
        /// </summary>
        private ChromiumWebBrowser Open(string url, WindowOpenDisposition disposition, out bool handled, int width = 0, int height = 0)
        {
            bool noJavascriptAccess = false;
            handled = form.CurBrowser.LifeSpanHandler.OnBeforePopup(form.CurBrowser, form.CurBrowser.GetBrowser(), null, url, "Окно",
                disposition, true, null, new WindowInfo { Width = width, Height = height }, null, ref noJavascriptAccess, out IWebBrowser newBrowser);
            return (ChromiumWebBrowser)newBrowser;
        }

        /// <summary>
        /// OnActivated and OnDeactivate are protected on Form, so reflection calls them as the
        /// window system would.
        /// </summary>
        private static void Raise(Form popup, string method) =>
            typeof(Form).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(popup, new object[] { System.EventArgs.Empty });

        /// <summary>
        /// Count starts at 3, so a 0 afterwards proves the handler called Clear.
        /// </summary>
        private class Menu : IMenuModel
        {
            public int Count { get; private set; } = 3;
            public bool Clear() { Count = 0; return true; }
        }

        /// <summary>
        /// Counts NotifyMoveOrResizeStarted calls, so the test can see whether moving the popup
        /// form is still reported after close.
        /// </summary>
        private class EngineBrowser : IBrowser, IBrowserHost
        {
            public int Moves;
            public bool IsDisposed => false;
            public bool IsPopup => true;
            public int Identifier => -1;
            public IBrowserHost GetHost() => this;
            public System.IntPtr GetWindowHandle() => System.IntPtr.Zero;
            public void SetFocus(bool focus) { }
            public void NotifyMoveOrResizeStarted() => Moves++;
        }

        [Fact]
        public void PopupsAreSizedCentredAndFollowThePageTitle()
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            var browser = Open(GameAutoPut.BaseUrl + "?window", WindowOpenDisposition.NewPopup, out bool handled, 600, 400);
            var popup = (Popup)browser.FindForm();
            Assert.False(handled);
            Assert.Same(popup.browPanel, browser.Parent);
            // Example: on a 1920 by 1080 screen, 600 by 400 becomes 630 by 430 at 960 − 315 = 645,
            // 540 − 215 = 325.
            Assert.Equal(new Rectangle(screen.Width / 2 - 315, screen.Height / 2 - 215, 630, 430), popup.Bounds);
            // The form's title follows the loaded page's title, which arrives asynchronously.
            Pump(() => popup.Text == "Игра");

            Assert.Equal(new Size(900, 900), Open(GameAutoPut.BaseUrl + "?window", WindowOpenDisposition.NewPopup, out handled).FindForm().Size);
            // A freekassa link opens a popup even when it is requested as a foreground tab.
            Assert.IsType<Popup>(Open(GameAutoPut.BaseUrl + "freekassa/", WindowOpenDisposition.NewForegroundTab, out handled).FindForm());
            Assert.False(handled);

            var menu = new Menu();
            // A popup's context menu is emptied.
            browser.MenuHandler.OnBeforeContextMenu(browser, browser.GetBrowser(), null, null, menu);
            Assert.Equal(0, menu.Count);
        }

        [Fact]
        public void OtherLinksOpenInTabs()
        {
            // register.php gets no new browser: the single existing tab navigates to it.
            Assert.Null(Open(GameAutoPut.BaseUrl + "register.php", WindowOpenDisposition.NewForegroundTab, out bool handled));
            Assert.True(handled);
            Assert.Single(form.tabStrip.Items);
            Assert.Equal(GameAutoPut.BaseUrl + "register.php", form.CurBrowser.Address);

            // ?news adds a second tab, selects it and makes it the current browser.
            Open(GameAutoPut.BaseUrl + "?news", WindowOpenDisposition.NewForegroundTab, out handled);
            Assert.True(handled);
            Assert.Equal(2, form.tabStrip.Items.Count);
            Assert.Same(form.tabStrip.Items[1], form.tabStrip.SelectedItem);
            Assert.Equal(GameAutoPut.BaseUrl + "?news", form.CurBrowser.Address);
            Pump(() => form.tabStrip.Items[1].Title == "Игра");
        }

        [Fact]
        public void ListedPopupShowsSnapshotWhileInactive()
        {
            // The value lists URL parts separated by ";"; "?freeze=1" contains "freeze=", while
            // "?plain" below matches neither part. finally clears the list for later tests.
            Globals.DefaultSettings.SaveSetting("FreezeWindows", "pay.php;freeze=");
            try
            {
                var browser = Open(GameAutoPut.BaseUrl + "?freeze=1", WindowOpenDisposition.NewPopup, out _, 600, 400);
                var popup = (Popup)browser.FindForm();
                // On deactivation, a listed popup shows a picture of itself and shrinks its
                // browser to zero size; activation hides the picture and gives the browser the
                // panel's client size again.
                Raise(popup, "OnDeactivate");
                Assert.True(popup.pictureBox1.Visible);
                Assert.NotNull(popup.pictureBox1.Image);
                Assert.Equal(Size.Empty, browser.Size);
                Raise(popup, "OnActivated");
                Assert.False(popup.pictureBox1.Visible);
                Assert.Equal(popup.browPanel.ClientSize, browser.Size);

                var plain = (Popup)Open(GameAutoPut.BaseUrl + "?plain", WindowOpenDisposition.NewPopup, out _).FindForm();
                Raise(plain, "OnDeactivate");
                Assert.False(plain.pictureBox1.Visible);
            }
            finally
            {
                Globals.DefaultSettings.SaveSetting("FreezeWindows", "");
            }
        }

        [Fact]
        public void PopupsCloseByTheEngineAndDropTheirHelperOnce()
        {
            var browser = Open(GameAutoPut.BaseUrl + "?window", WindowOpenDisposition.NewPopup, out _);
            var handler = browser.LifeSpanHandler;
            // In CefSharp, false lets the engine go on closing the popup's browser, while true for
            // the main tab stops the default close.
            Assert.False(handler.DoClose(browser, browser.GetBrowser()));
            Assert.True(handler.DoClose(form.CurBrowser, form.CurBrowser.GetBrowser()));

            var engine = new EngineBrowser();
            // Ties the engine object to the popup, so that moving the form by 10 px reports one
            // move start.
            handler.OnAfterCreated(browser, engine);
            Form popup = browser.FindForm();
            popup.Left += 10;
            Pump(() => engine.Moves == 1);
            // A second OnBeforeClose must not fail; after it, moves are no longer reported.
            handler.OnBeforeClose(browser, engine);
            handler.OnBeforeClose(browser, engine);
            popup.Left += 10;
            // One DoEvents pass suffices because the expected result is that nothing changes.
            Application.DoEvents();
            Assert.Equal(1, engine.Moves);
        }
    }
}
