// Stand-in for FarsiLibrary.Win's tab strip, which no registry here serves: FATabStrip and
// FATabStripItem on WinForms' TabControl and TabPage, with only the members the client calls.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FarsiLibrary.Win
{
    public class FATabStrip : TabControl
    {
        public List<FATabStripItem> Items => TabPages.OfType<FATabStripItem>().ToList();

        public FATabStripItem SelectedItem
        {
            get => (FATabStripItem)SelectedTab;
            set => SelectedTab = value;
        }

        public void AddTab(FATabStripItem tabItem, bool autoSelect)
        {
            TabPages.Add(tabItem);
            if (autoSelect)
                SelectedItem = tabItem;
        }
    }

    public class FATabStripItem : TabPage
    {
        public string Title
        {
            get => Text;
            set => Text = value;
        }
    }
}
