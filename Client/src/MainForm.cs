using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using CefSharp.WinForms.Internals;
using Client.Plugins;
using FarsiLibrary.Win;

namespace Client;

/// <summary>
/// The client's window: a menu over the browser tabs, the first of which holds the game.
/// </summary>
public class MainForm : Form
{
    private MenuStrip menuStrip1;

    private ToolStripMenuItem settingsMenuItem;

    private ToolStripMenuItem alertSettingsMenuItem;

    private ToolStripMenuItem clearCacheMenuItem;

    private ToolStripMenuItem complectsMenuItem;

    public FATabStrip tabStrip;

    public MainForm()
    {
        // The menu items must exist before UpdateComplectsMenu fills them. The game tab must be
        // added before FrameLoadEnd is hooked, since GameBrowser reads tab 0.
        InitializeComponent();
        UpdateComplectsMenu();
        AddNewBrowserTab(GameAutoPut.BaseUrl, true, null);
        GameBrowser.FrameLoadEnd += GameBrowser_FrameLoadEnd;
    }

    /// <summary>
    /// The game's tab is the first one.
    /// </summary>
    public ChromiumWebBrowser GameBrowser => (ChromiumWebBrowser)tabStrip.Items[0].Controls[0];

    /// <summary>
    /// Assumes a tab is selected and holds the browser as its first control, as AddNewBrowserTab
    /// puts it.
    /// </summary>
    public ChromiumWebBrowser CurBrowser => (ChromiumWebBrowser)tabStrip.SelectedItem.Controls[0];

    public void AddNewBrowserTab(string url, bool select, string title)
    {
        FATabStripItem tabItem = new FATabStripItem { Title = title ?? url };
        ChromiumWebBrowser browser = new ChromiumWebBrowser(url) { Dock = DockStyle.Fill };
        browser.LifeSpanHandler = new LifeSpanHandler(this, tabItem);
        // CefSharp raises TitleChanged off the UI thread, so the title change is marshalled back.
        browser.TitleChanged += (sender, args) => this.InvokeIfNeeded(() => tabItem.Title = args.Title);
        tabItem.Controls.Add(browser);
        tabStrip.AddTab(tabItem, select);
    }

    /// <summary>
    /// The game's requests go in the session of the game's tab, so its cookies are copied over.
    /// </summary>
    private async void GameBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
    {
        // Runs after every frame load, subframes included, and adds the cookies again each time.
        // CookieContainer replaces a cookie with the same name, domain and path. Only name and
        // value are copied, so domain and path come from BaseUrl.
        foreach (Cookie cookie in await Cef.GetGlobalCookieManager().VisitUrlCookiesAsync(GameAutoPut.BaseUrl, true))
        {
            Globals.GameRequests.cookies.Add(new Uri(GameAutoPut.BaseUrl), new System.Net.Cookie(cookie.Name, cookie.Value));
        }
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
        Globals.Music = new Music();
        Globals.Music.Play();
    }

    private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        Globals.Music.bassIntegra.Dispose();
    }

    private void alertSettingsMenuItem_Click(object sender, EventArgs e)
    {
        using (AlertSettingsForm form = new AlertSettingsForm())
        {
            form.ShowDialog(this);
        }
    }

    private void clearCacheMenuItem_Click(object sender, EventArgs e)
    {
        // ClientCache.exe gets "true", this process id and the quoted executable path. The quotes
        // keep a path with spaces as one argument.
        Process.Start(Path.Combine(Globals.AppPath, "ClientCache.exe"), "true " + Process.GetCurrentProcess().Id + " \"" + Application.ExecutablePath + "\"");
    }

    /// <summary>
    /// For each type of set: remember what is worn, take everything off, and each saved set with
    /// put on and take off.
    /// </summary>
    private void UpdateComplectsMenu()
    {
        // Rebuilt from scratch each time, since remembering a set calls this method again to show
        // it.
        complectsMenuItem.DropDownItems.Clear();
        var complects = Complect.Load();
        foreach (var (type, title) in new[] { (GameAutoPut.ComplectType.Body, "Одежда"), (GameAutoPut.ComplectType.Boat, "Эффекты") })
        {
            ToolStripMenuItem typeMenuItem = new ToolStripMenuItem(title);
            typeMenuItem.DropDownItems.Add("Запомнить надетое", null, (sender, e) =>
            {
                // The new set is added to the list loaded when this menu was built, and the whole
                // list is saved. Its id is one above the highest saved id of that type.
                complects.Add(GameAutoPut.getCurentComplect(type));
                Complect.Save(complects);
                UpdateComplectsMenu();
            });
            typeMenuItem.DropDownItems.Add("Снять всё", null, (sender, e) => GameAutoPut.PutOffAll(type));
            // Each handler captures its own complect, because a foreach variable is fresh for each
            // iteration.
            foreach (Complect complect in complects.Where(c => c.Type == type))
            {
                ToolStripMenuItem complectMenuItem = new ToolStripMenuItem(complect.Title);
                complectMenuItem.DropDownItems.Add("Надеть", null, (sender, e) => GameAutoPut.PutOnComplect(complect));
                complectMenuItem.DropDownItems.Add("Снять", null, (sender, e) => GameAutoPut.PutOffComplect(complect));
                typeMenuItem.DropDownItems.Add(complectMenuItem);
            }
            complectsMenuItem.DropDownItems.Add(typeMenuItem);
        }
    }

    private void InitializeComponent()
    {
        menuStrip1 = new MenuStrip();
        settingsMenuItem = new ToolStripMenuItem();
        alertSettingsMenuItem = new ToolStripMenuItem();
        clearCacheMenuItem = new ToolStripMenuItem();
        complectsMenuItem = new ToolStripMenuItem();
        tabStrip = new FATabStrip();
        menuStrip1.SuspendLayout();
        SuspendLayout();
        menuStrip1.Items.AddRange(new ToolStripItem[] { settingsMenuItem, complectsMenuItem });
        menuStrip1.Location = new System.Drawing.Point(0, 0);
        menuStrip1.Name = "menuStrip1";
        menuStrip1.Size = new System.Drawing.Size(1024, 24);
        menuStrip1.TabIndex = 0;
        settingsMenuItem.DropDownItems.AddRange(new ToolStripItem[] { alertSettingsMenuItem, clearCacheMenuItem });
        settingsMenuItem.Name = "settingsMenuItem";
        settingsMenuItem.Text = "Настройки";
        alertSettingsMenuItem.Name = "alertSettingsMenuItem";
        alertSettingsMenuItem.Text = "Оповещения…";
        alertSettingsMenuItem.Click += alertSettingsMenuItem_Click;
        clearCacheMenuItem.Name = "clearCacheMenuItem";
        clearCacheMenuItem.Text = "Очистить кэш и перезапустить";
        clearCacheMenuItem.Click += clearCacheMenuItem_Click;
        complectsMenuItem.Name = "complectsMenuItem";
        complectsMenuItem.Text = "Комплекты";
        tabStrip.Dock = DockStyle.Fill;
        tabStrip.Name = "tabStrip";
        tabStrip.TabIndex = 1;
        AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1024, 768);
        base.Controls.Add(tabStrip);
        base.Controls.Add(menuStrip1);
        base.Icon = Globals.MainIcon;
        base.MainMenuStrip = menuStrip1;
        base.Name = "MainForm";
        base.StartPosition = FormStartPosition.CenterScreen;
        Text = "Клиент";
        base.Load += MainForm_Load;
        base.FormClosed += MainForm_FormClosed;
        menuStrip1.ResumeLayout(false);
        menuStrip1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
