using CefSharp.WinForms;
using Xunit;

namespace Client.Tests
{
    public class StartTests : ClientTest
    {
        [Fact]
        public void MainFormOpensTheGameInOneTab()
        {
            var tab = Assert.Single(form.tabStrip.Items);
            Assert.Equal("https://localhost:8443/", ((ChromiumWebBrowser)tab.Controls[0]).Address);
            // Checks reference identity, so CurBrowser must be that exact control.
            Assert.Same(tab.Controls[0], form.CurBrowser);
        }
    }
}
