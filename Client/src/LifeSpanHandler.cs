/*
 * Handles CefSharp browser lifetime callbacks. New-window requests with the NewPopup disposition,
 * or whose URL contains "freekassa/", are hosted in a new ChromiumWebBrowser inside a centred
 * Popup form. Other requests either reload the main form's current browser (for "register.php") or
 * open a new tab. Popup browsers get this same handler, so OnAfterCreated sets their window icon
 * and registers a PopupAsChildHelper per browser identifier, and OnBeforeClose disposes it. All
 * callbacks swallow exceptions, so a failure silently falls back to the method's default return
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using CefSharp.Internals;
using CefSharp.WinForms.Internals;
using System.Drawing;
using FMUtils.Screenshot;
using Client.Handlers;
using FarsiLibrary.Win;
using System.Runtime.InteropServices;

namespace Client
{
    public class LifeSpanHandler : ILifeSpanHandler
    {
        /// <summary>
        /// Form that receives new tabs for ordinary new-window targets in OnBeforePopup.
        /// </summary>
        private MainForm myForm;
        FATabStripItem tabItem;
        /// <summary>
        /// Win32 message that sets a window's icon; it is sent with wParam 0, the small-icon slot.
        /// </summary>
        const int WM_SETICON = 0x0080;

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int uMsg, int wParam, IntPtr lParam);
        /// <summary>
        /// Keyed by IBrowser.Identifier and filled in OnAfterCreated. Add throws on a duplicate
        /// key, and that exception is caught and ignored.
        /// </summary>
        Dictionary<int, PopupAsChildHelper> popupasChildHelpers = new Dictionary<int, PopupAsChildHelper>();
        public LifeSpanHandler(MainForm form, FATabStripItem _tabItem = null)
        {
            this.myForm = form;
            this.tabItem = _tabItem;
        }

        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            try
            {
                // Returns false for disposed and popup browsers. Any other browser, or one whose
                // properties throw, gets true.
                if (browser.IsDisposed || browser.IsPopup)
                {
                    return false;
                }
            }
            catch
            {

            }
            return true;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
            try
            {
                // Gives popup windows the application icon through their native handle.
                if (!browser.IsDisposed && browser.IsPopup)
                {
                    IntPtr handle = browser.GetHost().GetWindowHandle();
                    SendMessage(handle, WM_SETICON, 0, Globals.MainIcon.Handle);
                }

                // Each live popup browser gets a helper that lives until OnBeforeClose disposes
                // it.
                if (!browser.IsDisposed && browser.IsPopup)
                {
                    PopupAsChildHelper popupasChildHelper = new PopupAsChildHelper(browser, browserControl);
                    popupasChildHelpers.Add(browser.Identifier, popupasChildHelper);
                }
            }
            catch
            {
            }
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
            try
            {
                if (!browser.IsDisposed && browser.IsPopup)
                {
                    // A popup with no registered helper makes the indexer throw
                    // KeyNotFoundException, which the empty catch absorbs.
                    PopupAsChildHelper popupasChildHelper = popupasChildHelpers[browser.Identifier];
                    if (popupasChildHelper != null)
                    {
                        // The entry is nulled rather than removed, so a repeated close finds null
                        // and skips Dispose.
                        popupasChildHelpers[browser.Identifier] = null;
                        popupasChildHelper.Dispose();
                    }
                }
            }catch
            {
            }
        }

        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser ibrowser, IFrame frame,
                                      string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition,
                                      bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo,
                                      IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            newBrowser = null;

            bool freekassa = targetUrl.Contains("freekassa/");

            // A target containing the "freekassa/" segment takes the popup branch whatever its
            // disposition.
            if (targetDisposition == WindowOpenDisposition.NewPopup || freekassa)
            {
                // Requested sizes get 30 pixels of padding, and a missing size becomes 900. For
                // example, Width 600 gives 630, and Width 0 gives 900.
                int popupWidth = windowInfo.Width > 0 ? windowInfo.Width + 30 : 900;
                int popupHeight = windowInfo.Height > 0 ? windowInfo.Height + 30 : 900;
                // Centres the popup on the primary screen. A 1920-pixel-wide screen and a
                // 900-pixel popup give X = 960 - 450 = 510.
                int windowX = Screen.PrimaryScreen.Bounds.Width / 2 - popupWidth / 2;
                int windowY = Screen.PrimaryScreen.Bounds.Height / 2 - popupHeight / 2;
                // The window handle has not yet been created, need to manually set position/size
                windowInfo.Width = popupWidth;
                windowInfo.Height = popupHeight;
                windowInfo.X = windowX;
                windowInfo.Y = windowY;
                // CEF WindowInfo is basically the HWND
                // Without a window handle there are several things that don't work, 
                // so we create the window for the child browser
                var chromiumWebBrowser = (ChromiumWebBrowser)browserControl;
                ChromiumWebBrowser chromiumBrowser = null;

                // Invoke runs synchronously on the UI thread, so chromiumBrowser is assigned
                // before it is returned as newBrowser below.
                chromiumWebBrowser.Invoke(new Action(() =>
                {
                    // Using this handler for the popup routes the popup's own new windows and
                    // lifetime callbacks back through this instance and its helper dictionary.
                    chromiumBrowser = new ChromiumWebBrowser(targetUrl) { LifeSpanHandler = this };

                    chromiumBrowser.SetAsPopup();
                    // IMPORTANT: Create the control before it's added into Popup, otherwise it
                    // won't try to create a new handle later. Without an explicit handle creation here,
                    // chromiumBrowser.CreateControl will get called a second time later.
                    chromiumBrowser.CreateControl();


                    Popup popup = new Popup { Left = windowX, Top = windowY, Width = popupWidth, Height = popupHeight, Text = targetFrameName };

                    // For these URLs the live browser is swapped for a still image while the popup
                    // is inactive, and restored when it is activated again.
                    if (Globals.NeedFreezeWindow(targetUrl))
                    {
                        popup.Activated += delegate (object sender, EventArgs args)
                        {
                            try
                            {
                                // Activation undoes the Deactivate handler: the browser fills the
                                // panel again, takes focus, and the snapshot picture is hidden.
                                chromiumBrowser.Dock = DockStyle.Fill;

                                chromiumBrowser.GetBrowser().GetHost().SetFocus(true);

                                popup.Invoke(new Action(() =>
                                {
                                    popup.Refresh();
                                    popup.pictureBox1.Visible = false;
                                    popup.Refresh();
                                }));
                            }
                            catch
                            {

                            }
                        };

                        popup.Deactivate += delegate (object sender, EventArgs args)
                        {
                            var browserAdaptor = ((IWebBrowserInternal)chromiumBrowser).BrowserAdapter;
                            try
                            {
                                popup.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        // Captures the browser panel before the browser is shrunk.
                                        // The previous snapshot image is disposed before the new
                                        // one replaces it.
                                        ComposedScreenshot composed = new ComposedScreenshot(popup.browPanel.Handle, ScreenshotMethod.Everything, true);
                                        popup.pictureBox1.Image?.Dispose();
                                        popup.pictureBox1.Image = composed.BaseScreenshotImage;
                                        popup.pictureBox1.Visible = true;
                                    }
                                    catch
                                    {

                                    }
                                }));
                            }
                            catch
                            {
                            }
                            // Runs after the synchronous Invoke above, so the snapshot already
                            // shows the page before the browser is collapsed to zero size and
                            // unfocused.
                            chromiumBrowser.Dock = DockStyle.None;

                            browserAdaptor.Resize(0, 0);

                            chromiumBrowser.GetBrowser().GetHost().SetFocus(false);
                        };
                    }

                    chromiumBrowser.MenuHandler = new ContextMenuHandler(null, false);
                    // The popup form's caption follows the page title. Exceptions such as a closed
                    // popup are ignored.
                    chromiumBrowser.TitleChanged += new EventHandler<TitleChangedEventArgs>((sender, args) =>
                    {
                        try
                        {
                            popup.Invoke(new Action(() =>
                            {
                                popup.Text = args.Title;
                            }));
                        }
                        catch
                        {
                        }
                    });

                    try
                    {
                        // The already-created control is placed in the panel before the form is
                        // shown.
                        popup.browPanel.Controls.Add(chromiumBrowser);
                        popup.Show();
                    }
                    catch
                    {

                    }

                    // SetAsChild makes CEF create the native browser inside the control's handle,
                    // sized to its client rectangle.
                    var rect = chromiumBrowser.ClientRectangle;
                    windowInfo.SetAsChild(chromiumBrowser.Handle, rect.Left, rect.Top, rect.Right, rect.Bottom);
                }));

                // Returning false lets CEF proceed, and newBrowser tells CefSharp which control
                // hosts the popup.
                newBrowser = chromiumBrowser;

                return false;
            }

            try
            {
                // Registration pages replace the main form's current page instead of opening
                // anywhere new; true cancels CEF's own window.
                if (targetUrl.Contains("register.php"))
                {
                    Globals.mainForm.InvokeIfNeeded(new Action(() =>
                    {
                        Globals.mainForm.CurBrowser.Load(targetUrl);
                    }));
                    return true;
                }

                // Every other target opens as a new tab in this handler's form, and returning true
                // stops CEF from creating a native window.
                myForm.InvokeIfNeeded(new Action(() =>
                {
                    myForm.AddNewBrowserTab(targetUrl, true, null);
                }));
                return true;
            }
            catch
            {
                // Failures also cancel the native popup rather than letting CEF open an unmanaged
                // window.
                return true;
            }
        }
    }
}
