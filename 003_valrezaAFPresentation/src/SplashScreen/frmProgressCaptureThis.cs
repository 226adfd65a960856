using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace valreza.AF.Presentation.SplashScreen
{
    /// <summary>
    /// Progress window shown while the caller's thread works: it runs on its own UI thread, so it
    /// keeps painting while the caller blocks. One window at a time; SetStatus and CloseForm do
    /// nothing when none is shown.
    /// </summary>
    public class frmProgressCaptureThis : XtraForm
    {
        private static readonly object _lock = new object();
        private static frmProgressCaptureThis _form;
        private static Thread _thread;

        private readonly Label _statusLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Name = "statusLabel" };
        private readonly ProgressBar _progressBar = new ProgressBar { Dock = DockStyle.Bottom, Height = 18, Name = "progressBar" };

        protected frmProgressCaptureThis()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 90);
            Controls.Add(_statusLabel);
            Controls.Add(_progressBar);
            Text = _productName ?? string.Empty;
            BackColor = _themeColor ?? BackColor;
            ForeColor = _fontColor ?? ForeColor;
        }

        private static string _productName;
        private static Color? _themeColor;
        private static Color? _fontColor;

        /// <summary>
        /// Title and colours of the windows shown from now on.
        /// </summary>
        public static void Initialize(string productName, Color themeColor, Color fontColor)
        {
            _productName = productName;
            _themeColor = themeColor;
            _fontColor = fontColor;
        }

        public static void ShowSplashScreen()
        {
            lock (_lock)
            {
                if (_form != null)
                {
                    return;
                }

                var shown = new ManualResetEvent(false);
                _thread = new Thread(() =>
                {
                    var form = new frmProgressCaptureThis();
                    form.Shown += (sender, e) => shown.Set();
                    _form = form;
                    Application.Run(form);
                }) { IsBackground = true, Name = "SplashScreen" };
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();
                shown.WaitOne();
            }
        }

        /// <summary>
        /// Shows the text and the progress in percent (0 to 100); marquee shows a running bar
        /// instead, for work of unknown length.
        /// </summary>
        public static void SetStatus(string status, int percent = 0, bool marquee = false)
        {
            var form = _form;
            form?.Invoke((MethodInvoker)(() =>
            {
                form._statusLabel.Text = status;
                form._progressBar.Style = marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
                form._progressBar.Value = System.Math.Max(0, System.Math.Min(100, percent));
            }));
        }

        /// <summary>
        /// The form of the status callbacks of long runs (085's SetStatus): noProgress shows the
        /// running bar, null the progress in percent.
        /// </summary>
        public static void SetStatus(string status, int percent, bool? noProgress)
        {
            SetStatus(status, percent, noProgress ?? false);
        }

        /// <summary>
        /// Closes the window; waitUntilClosed returns only once its thread has ended.
        /// </summary>
        public static void CloseForm(bool waitUntilClosed = true)
        {
            Thread thread;
            lock (_lock)
            {
                var form = _form;
                if (form == null)
                {
                    return;
                }

                _form = null;
                thread = _thread;
                form.BeginInvoke((MethodInvoker)form.Close);
            }

            if (waitUntilClosed)
            {
                thread.Join();
            }
        }
    }

    /// <summary>
    /// The same progress window under the name most screens call it by.
    /// </summary>
    public class LoadingSplashScreen : frmProgressCaptureThis
    {
    }
}
