/*
 * Declares a Win32 interop binding for reading a window's bounding rectangle through user32's
 * GetWindowRect, filling a local struct.
 */
using System.Runtime.InteropServices;

namespace Client.Utils;

public class FindWindowRect
{
    /// <summary>
    /// Field order matches the Win32 RECT layout (left, top, right, bottom), which marshaling
    /// relies on.
    /// </summary>
    public struct Rect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
    [DllImport("user32.dll", EntryPoint = "GetWindowRect", CharSet = CharSet.Unicode)]
    public static extern bool GetWindowRect(System.IntPtr hwnd, ref Rect rectangle);
}
