// Stand-in for FMUtils.Screenshot (window capture), which no registry here serves. A working
// replacement: it draws the control behind the handle into a Bitmap.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FMUtils.Screenshot
{
    public enum ScreenshotMethod
    {
        Everything
    }

    public class ComposedScreenshot
    {
        public ComposedScreenshot(IntPtr targetHandle, ScreenshotMethod method, bool withSolidGlass)
        {
            Control control = Control.FromHandle(targetHandle);
            BaseScreenshotImage = new Bitmap(Math.Max(1, control.Width), Math.Max(1, control.Height));
            control.DrawToBitmap(BaseScreenshotImage, new Rectangle(Point.Empty, BaseScreenshotImage.Size));
        }

        public Bitmap BaseScreenshotImage { get; }
    }
}
