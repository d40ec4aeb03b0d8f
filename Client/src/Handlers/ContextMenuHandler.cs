using CefSharp;

namespace Client.Handlers
{
    /// <summary>
    /// Clears the engine's default context menu unless showMenu is set.
    /// </summary>
    public class ContextMenuHandler : IContextMenuHandler
    {
        private readonly bool showMenu;

        public ContextMenuHandler(MainForm form, bool showMenu)
        {
            this.showMenu = showMenu;
        }

        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            if (!showMenu)
            {
                model.Clear();
            }
        }
    }
}
