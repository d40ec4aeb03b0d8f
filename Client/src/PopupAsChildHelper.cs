using System;
using System.Windows.Forms;
using CefSharp;

namespace Client
{
    /// <summary>
    /// While it lives, each move of the form that holds the popup's browser tells the engine, so
    /// that it places its own menus and dropdowns right.
    /// </summary>
    public class PopupAsChildHelper : IDisposable
    {
        private readonly IBrowser browser;
        private readonly Form form;

        public PopupAsChildHelper(IBrowser browser, IWebBrowser browserControl)
        {
            this.browser = browser;
            form = ((Control)browserControl).FindForm();
            form.Move += Form_Move;
        }

        private void Form_Move(object sender, EventArgs e)
        {
            browser.GetHost().NotifyMoveOrResizeStarted();
        }

        public void Dispose()
        {
            form.Move -= Form_Move;
        }
    }
}
