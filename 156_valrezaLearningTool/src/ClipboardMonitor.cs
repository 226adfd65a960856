/*
 * Raises OnClipboardContentChanged whenever the Windows clipboard content changes. It creates a
 * hidden window handle, registers that handle as a clipboard format listener, and turns each
 * WM_CLIPBOARDUPDATE message into the event. Dispose removes the registration and destroys the
 * handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace valreza.LearningTool
{
    /// <summary>
    /// Tells when the content of the clipboard changes (Windows clipboard format listener on a hidden message window).
    /// </summary>
    public sealed class ClipboardMonitor : NativeWindow, IDisposable
    {
        private const int WM_CLIPBOARDUPDATE = 0x031D;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RemoveClipboardFormatListener(IntPtr hwnd);

        public event EventHandler OnClipboardContentChanged;

        public ClipboardMonitor()
        {
            CreateHandle(new CreateParams());
            // Needs the handle created on the line above. Messages for this window arrive on the
            // thread that created it, so handlers run on that thread.
            AddClipboardFormatListener(Handle);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CLIPBOARDUPDATE)
            {
                OnClipboardContentChanged?.Invoke(this, EventArgs.Empty);
            }
            // Every message, the clipboard one included, still gets default processing.
            base.WndProc(ref m);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                // Unregisters while the handle is still valid. After DestroyHandle, Handle is
                // zero, so a second Dispose does nothing.
                RemoveClipboardFormatListener(Handle);
                DestroyHandle();
            }
        }
    }
}
