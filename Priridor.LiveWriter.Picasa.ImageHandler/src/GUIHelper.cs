/*
 * Opens a combo box's drop-down list by sending it the Win32 CB_SHOWDROPDOWN message through
 * user32 SendMessage, with wParam 1 meaning show.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    public class GUIHelper
    {
        public const int CB_SHOWDROPDOWN = 0x14F;

        [DllImport("User32.dll")]
        public static extern Int32 SendMessage(int hWnd, int msg, int wParam, IntPtr lParam);

        public static void ListItems(Control ctrl)
        {
            SendMessage(ctrl.Handle.ToInt32(), CB_SHOWDROPDOWN, 1, System.IntPtr.Zero);
        }
    }
}
