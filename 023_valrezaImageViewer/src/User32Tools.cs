/*
 * Shows a form on top of other windows without taking the focus by calling user32 directly, and
 * falls back to plain WinForms on Mono.
 */
using System;
using System.Windows.Forms;

namespace valreza.ImageViewer
{
    public static class User32Tools
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        const int SW_SHOWNOACTIVATE = 4;
        const int HWND_TOPMOST = -1;
        const uint SWP_NOACTIVATE = 0x0010;

        static public void ShowInactiveTopmost(Form frm)
        {
            // Mono has no user32: there WinForms shows the form on top (and gives it the focus).
            if (Type.GetType("Mono.Runtime") != null) { frm.TopMost = true; frm.Show(); return; }
            // The form is first shown without activation, then moved into the topmost z-order with
            // its current bounds and again without activation.
            ShowWindow(frm.Handle, SW_SHOWNOACTIVATE);
            SetWindowPos(frm.Handle.ToInt32(), HWND_TOPMOST,
            frm.Left, frm.Top, frm.Width, frm.Height,
            SWP_NOACTIVATE);
        }
    }
}
