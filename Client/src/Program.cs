/*
 * Initializes the browser engine with its web cache folder, then runs MainForm, kept in Globals,
 * as the application's main window.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CefSharp;

namespace Client
{
  static class Program
  {
    /// <summary>
    /// WinForms needs a single-threaded apartment on its UI thread.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      // ClientCache clears this folder when asked to.
      Cef.Initialize(new CefSettings { CachePath = Path.Combine(Globals.AppPath, "WebCache") });
      Globals.mainForm = new MainForm();
      Application.Run(Globals.mainForm);
    }
  }
}
