// Stand-in for CefSharp, the Chromium browser engine, which no registry here serves. A plain
// replacement with only the members the client calls: it renders nothing and runs no JavaScript.
// A ChromiumWebBrowser fetches its address with an HTTP(S) GET through one shared cookie store,
// paints the address with the page's title (or the error), and raises the events a page raises.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp.Internals;

namespace CefSharp
{
    public interface IWebBrowser { }
    public interface IFrame { }
    public interface IPopupFeatures { }
    public interface IBrowserSettings { }
    public interface IContextMenuParams { }

    public interface IBrowser
    {
        bool IsDisposed { get; }
        bool IsPopup { get; }
        int Identifier { get; }
        IBrowserHost GetHost();
    }

    public interface IBrowserHost
    {
        IntPtr GetWindowHandle();
        void SetFocus(bool focus);
        void NotifyMoveOrResizeStarted();
    }

    public interface IWindowInfo
    {
        int X { get; set; }
        int Y { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        void SetAsChild(IntPtr parentHandle, int left, int top, int right, int bottom);
    }

    public class WindowInfo : IWindowInfo
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// This stub keeps only the rectangle and ignores parentHandle, unlike CefSharp, whose
        /// WindowInfo also records the parent window.
        /// </summary>
        public void SetAsChild(IntPtr parentHandle, int left, int top, int right, int bottom)
        {
            X = left;
            Y = top;
            Width = right - left;
            Height = bottom - top;
        }
    }

    public enum WindowOpenDisposition
    {
        NewForegroundTab,
        NewBackgroundTab,
        NewPopup,
        NewWindow
    }

    public interface ILifeSpanHandler
    {
        bool DoClose(IWebBrowser browserControl, IBrowser browser);
        void OnAfterCreated(IWebBrowser browserControl, IBrowser browser);
        void OnBeforeClose(IWebBrowser browserControl, IBrowser browser);
        bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame,
                           string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition,
                           bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo,
                           IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
    }

    public interface IMenuModel
    {
        int Count { get; }
        bool Clear();
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title) { Title = title; }
        public string Title { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(string url) { Url = url; }
        public string Url { get; }
    }

    public class CefSettings
    {
        public string CachePath { get; set; }
    }

    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class CookieManager
    {
        public Task<List<Cookie>> VisitUrlCookiesAsync(string url, bool includeHttpOnly)
        {
            return Task.FromResult(Cef.Cookies.GetCookies(new Uri(url)).Cast<System.Net.Cookie>()
                .Where(c => includeHttpOnly || !c.HttpOnly)
                .Select(c => new Cookie { Name = c.Name, Value = c.Value }).ToList());
        }
    }

    public static class Cef
    {
        // The cookies every stand-in browser sends and keeps, as the engine's profile keeps them.
        internal static readonly CookieContainer Cookies = new CookieContainer();

        public static bool Initialize(CefSettings settings)
        {
            Directory.CreateDirectory(settings.CachePath);
            // This stub always returns true once the cache folder exists; CefSharp's Initialize
            // returns false when the engine fails to start.
            return true;
        }

        public static CookieManager GetGlobalCookieManager()
        {
            return new CookieManager();
        }
    }
}

namespace CefSharp.Internals
{
    public interface IBrowserAdapter
    {
        void Resize(int width, int height);
    }

    public interface IWebBrowserInternal
    {
        IBrowserAdapter BrowserAdapter { get; }
    }
}

namespace CefSharp.WinForms.Internals
{
    public static class ControlExtensions
    {
        public static void InvokeIfNeeded(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IWebBrowserInternal, IBrowserAdapter
    {
        private static int lastIdentifier;
        private readonly Browser browser;
        private string text = "";

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            browser = new Browser(this, ++lastIdentifier);
        }

        public string Address { get; private set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        IBrowserAdapter IWebBrowserInternal.BrowserAdapter => this;

        public IBrowser GetBrowser() => browser;

        public void SetAsPopup() => browser.IsPopup = true;

        public void Load(string url)
        {
            Address = url;
            if (IsHandleCreated)
                StartLoad();
        }

        public void ExecuteScriptAsync(string script)
        {
            // This stub only writes the script to the console, unlike CefSharp, which runs it in
            // the page's main frame.
            Console.WriteLine("[browser " + Address + "] script: " + script);
        }

        void IBrowserAdapter.Resize(int width, int height) => Size = new Size(width, height);

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BeginInvoke(new Action(() => LifeSpanHandler?.OnAfterCreated(this, browser)));
            StartLoad();
        }

        private void StartLoad()
        {
            string url = Address;
            text = "Загрузка…";
            Invalidate();
            Task.Run(() =>
            {
                string title = null, error = null;
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.CookieContainer = Cef.Cookies;
                    using (var response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        Match match = Regex.Match(reader.ReadToEnd(), "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                        title = match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : url;
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }
                try
                {
                    BeginInvoke(new Action(() =>
                    {
                        text = error ?? title;
                        Invalidate();
                        if (error != null)
                            return;
                        TitleChanged?.Invoke(this, new TitleChangedEventArgs(title));
                        FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(url));
                    }));
                }
                catch (Exception)
                {
                    // The control was disposed before its page came back.
                }
            });
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(Address + Environment.NewLine + text, Font, SystemBrushes.ControlText, 4, 4);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && LifeSpanHandler != null && !IsDisposed)
            {
                LifeSpanHandler.DoClose(this, browser);
                LifeSpanHandler.OnBeforeClose(this, browser);
            }
            base.Dispose(disposing);
        }

        private class Browser : IBrowser, IBrowserHost
        {
            private readonly ChromiumWebBrowser control;

            public Browser(ChromiumWebBrowser control, int identifier)
            {
                this.control = control;
                Identifier = identifier;
            }

            public bool IsDisposed => control.IsDisposed;
            public bool IsPopup { get; set; }
            public int Identifier { get; }
            public IBrowserHost GetHost() => this;
            public IntPtr GetWindowHandle() => control.Handle;

            public void SetFocus(bool focus)
            {
                // A false argument does nothing here, while CefSharp's SetFocus(false) takes focus
                // away from the browser.
                if (focus)
                    control.Focus();
            }

            /// <summary>
            /// Empty here, unlike CefSharp, which passes the notice on to the engine.
            /// </summary>
            public void NotifyMoveOrResizeStarted()
            {
            }
        }
    }
}
