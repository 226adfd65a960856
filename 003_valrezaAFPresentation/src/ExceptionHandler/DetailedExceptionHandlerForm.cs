/*
 * Builds, logs and shows a diagnostic report for one exception. HandleException picks a window
 * title from the exception's type and message, puts two clickable ranges into the label text, and
 * writes environment facts plus the exception text to the log and to a read-only text box. It must
 * run before ShowDialog. The constructor sets a size range and shows the details pane only when a
 * debugger is attached. ShowDetails then switches between two remembered window sizes, and the
 * label links copy the report or open a prepared mail with it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using DevExpress.XtraEditors;

namespace valreza.AF.Presentation.ExceptionHandler
{
    /// <summary>
    /// Zeigt die Details zu einer Exception an.
    /// </summary>
    public sealed partial class DetailedExceptionHandlerForm : XtraForm, IExceptionHandler
    {
        /// <summary>
        /// Stored as LinkData on the label links and compared by value in
        /// lblErrorMessage_LinkClicked, so the two places must keep the same tags.
        /// </summary>
        private const string _copyLinkData = "COPY";
        private const string _sendMailLinkData = "SEND_MAIL";
        private static readonly ILog _log = LogManager.GetLogger(typeof(DetailedExceptionHandlerForm));

        /// <summary>
        /// These remember the collapsed and expanded window sizes so that toggling the details
        /// restores whatever size the user last dragged each state to.
        /// </summary>
        private Size _lastSizeWithoutDetails;
        private Size _lastSizeWithDetails;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DetailedExceptionHandlerForm"/> Klasse.
        /// </summary>
        public DetailedExceptionHandlerForm()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                // Replaces the designer's minimum size before the two remembered sizes are
                // derived, because the next lines read MinimumSize.Height and MaximumSize.Height.
                // With a window width w, collapsed starts at w x 120 and expanded at w x 768.
                MinimumSize = new Size(400, 120);
                _lastSizeWithoutDetails = new Size(Size.Width, MinimumSize.Height);
                this.MaximumSize = new Size(1024, 768);
                _lastSizeWithDetails = new Size(Size.Width, MaximumSize.Height);
                // The designer caption is "-", so ShowDetails(false) records this expanded size as
                // _lastSizeWithDetails and shrinks the window to w x 120. ShowDetails(true) keeps
                // the window at w x 768.
                Size = _lastSizeWithDetails;
                this.ShowDetails(Debugger.IsAttached);
            }
        }

        /// <summary>
        /// Behandelt eine Exception.
        /// </summary>
        /// <param name="ex">Die Exception.</param>
        public void HandleException(Exception ex)
        {
            HandleException(string.Empty, ex);
        }

        private void DetailedExceptionHandlerForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Behandelt eine Exception.
        /// </summary>
        /// <param name="message">Eine Meldung, die zur Nachverfolgung geloggt wird.</param>
        /// <param name="ex">Die Exception.</param>
        public void HandleException(string message, Exception ex)
        {
            // Any failure while building the report lands in the catch, which logs both exceptions
            // and shows a system message box. The form may then be left partly filled.
            try
            {
                // Allen normalen Exceptions müssen sprechende Texte mitgegeben werden, 
                if (!string.IsNullOrWhiteSpace(ex.Message))
                {
                    // Only these three types put their own message into the title. The other types
                    // get one of two fixed texts, and which one they get does not depend on
                    // whether a message exists.
                    if ((ex is NotImplementedException) ||
                        (ex is NotSupportedException) ||
                        (ex is TimeoutException))
                    {
                        Text = ex.Message;
                    }
                    else
                    {
                        if ((ex is NullReferenceException) ||
                            (ex is ArgumentException))
                        {
                            // Hier sollte immer eine Meldung im ex-Objekt übergeben werden.
                            Text = "Ein unerwarteter Fehler in der Anwendung ist aufgetreten!";
                        }
                        else
                        {
                            Text = "Ein unerwarteter Fehler ist aufgetreten!";
                        }
                    }
                } // Jetzt aber alle Sonderfaelle beruecksichtigen
                else
                {
                    if ((ex is NullReferenceException) ||
                        (ex is ArgumentException))
                    {
                        // Hier sollte immer eine Meldung im ex-Objekt übergeben werden.
                        Text = "Ein unerwarteter Fehler in der Anwendung ist aufgetreten!";
                    }
                    else
                    {
                        Text = "Ein unerwarteter Fehler ist aufgetreten!";
                    }
                }


                // The "\n" breaks the label into two lines, and both link phrases are taken from
                // this same constant.
                const string errorMessageWithDetails = 
                    "Es ist ein Fehler aufgetreten. Bitte wenden Sie sich an den Support." +
                    "\nDazu können Sie die Fehlerdetails kopieren oder direkt eine vorbereitete Email öffnen.";


                lblErrorMessage.Text = errorMessageWithDetails;
                // Each link range is the phrase's offset and length in the constant, so the label
                // text can be reworded only if both searched phrases still appear in it word for
                // word.
                var start1 = errorMessageWithDetails.IndexOf("kopieren", StringComparison.Ordinal);
                lblErrorMessage.Links.Add(start1, "kopieren".Length, _copyLinkData);
                var start2 = errorMessageWithDetails.IndexOf("direkt eine vorbereitete Email öffnen", StringComparison.Ordinal);
                lblErrorMessage.Links.Add(start2, "direkt eine vorbereitete Email öffnen".Length, _sendMailLinkData);

                // A caller-supplied message wins; blank or whitespace falls back to the
                // exception's own message.
                var myMessage = string.IsNullOrWhiteSpace(message) ? ex.Message : message;

                var sb = new StringBuilder();
                sb.AppendLine("Produkt-Version: " + System.Windows.Forms.Application.ProductVersion);
                sb.AppendLine(string.Format("AssemblyFile-Version: {0}", CurrentVersion.GetAssemblyFileVersion()));
                sb.AppendLine(string.Format("Processs-Version: {0}", CurrentVersion.GetAssemblyFileVersionOfCurrentProcess()));
                sb.AppendLine(string.Format("Framework-Version: {0}", Environment.Version));
                sb.AppendLine("UserName: " + EnvironmentTools.FullUserName);
                sb.AppendLine("MachineName: " + EnvironmentTools.MachineName);
                sb.AppendLine("ApplicationFileName: " + EnvironmentTools.ApplicationFileName);
                sb.AppendLine("ApplicationDirectory: " + EnvironmentTools.ApplicationDirectory);
                sb.AppendLine(string.Format("Datum-Utc: {0:dd.MM.yyyy HH:mm:ss}", DateTime.UtcNow));
                sb.AppendLine(string.Format("Datum-Local: {0:dd.MM.yyyy HH:mm:ss}", DateTime.Now));
                sb.AppendLine("Temp: " + Path.GetTempPath());
                sb.AppendLine(string.Format("Sprache: {0}", System.Windows.Forms.Application.CurrentCulture));
                sb.AppendLine("Fehlermeldung: " + myMessage);
                sb.AppendLine();
                sb.AppendLine(ex.ToString());

                var exceptionMessage = sb.ToString();
                // The report is logged before it is shown, so it is kept even if the dialog is
                // never opened.
                _log.Error(exceptionMessage);

                txtDetailedError.Text = exceptionMessage;
            }
            catch (Exception mainException)
            {
                // Es folgt ein fataler Fehler 
                _log.Error(ex);
                _log.Fatal(mainException);
                MessageBoxAdapter.Show(mainException.ToString(), "Fataler Fehler",
                               System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand,
                               System.Windows.Forms.MessageBoxDefaultButton.Button1,
                               System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Behandelt das Click-Ereignis des Buttons btnShowHideDetails.
        /// </summary>
        private void btnShowHideDetails_Click(object sender, EventArgs e)
        {
            // The text box's visibility is the current state, so each click inverts it.
            var show = !txtDetailedError.Visible;
            this.ShowDetails(show);
        }

        /// <summary>
        /// Zeigt die Details der Exception.
        /// </summary>
        /// <param name="showDetails">Kennzeichen, ob Details gezeigt oder versteckt werden sollen.</param>
        private void ShowDetails(bool showDetails)
        {
            if (showDetails)
            {
                // The button caption doubles as the state flag; the current size is saved only on
                // a real switch, not when the state is set again.
                if (btnShowHideDetails.Text != "-")
                {
                    btnShowHideDetails.Text = "-";
                    _lastSizeWithoutDetails = Size; //Rechtecksgröße speichern um diese beim Schließen wieder herzustellen
                }
                // Taking the maximum keeps the expanded window at least as large as the collapsed
                // one. For example, collapsed 800x120 and expanded 600x768 give 800x768.
                Size = new Size(Math.Max(_lastSizeWithDetails.Width, _lastSizeWithoutDetails.Width), Math.Max(_lastSizeWithDetails.Height, _lastSizeWithoutDetails.Height));
            }
            else
            {
                if (btnShowHideDetails.Text != "+")
                {
                    btnShowHideDetails.Text = "+";
                    _lastSizeWithDetails = Size;
                }
                // The minimum of the two, for example 600x120 in the same case, so collapsing
                // never enlarges the window.
                Size = new Size(Math.Min(_lastSizeWithDetails.Width, _lastSizeWithoutDetails.Width), Math.Min(_lastSizeWithDetails.Height, _lastSizeWithoutDetails.Height));
            }
            txtDetailedError.Visible = showDetails;
        }

        /// <summary>
        /// Esc-Taste zum Schließen abfangen
        /// </summary>
        private void DetailedExceptionHandlerForm_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Escape is handled both here and in KeyDown. KeyPreview is on, so the form sees the
            // key before the focused child control does.
            if (e.KeyCode == Keys.Escape) Close();
        }
        private void DetailedExceptionHandlerForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) Close();
        }

        private void lblErrorMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // LinkData is an object, and Equals compares the strings by value.
                if (Equals(e.Link.LinkData, _copyLinkData))
                {
                    this.CopyDetails();
                }
                else if (Equals(e.Link.LinkData, _sendMailLinkData))
                {
                    this.SendMail();
                }
            }
            catch (Exception mainException)
            {
                // Es folgt ein fataler Fehler 
                MessageBoxAdapter.Show(mainException.ToString(), "Fataler Fehler",
                               System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand,
                               System.Windows.Forms.MessageBoxDefaultButton.Button1,
                               System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void CopyDetails()
        {
            Clipboard.SetText(this.txtDetailedError.Text);
        }

        /// <summary>
        /// The report text is sent as the body of a mailto URI, so its length limits how much
        /// arrives in the mail.
        /// </summary>
        private void SendMail()
        {
            var details = this.txtDetailedError.Text;
            // EscapeDataString turns spaces, line breaks and reserved characters in subject and body
            // into escape sequences; a very long detail text makes a very long mailto URI.
            var url = "mailto:support@vendor.example" +
                      "?subject=" + Uri.EscapeDataString("Unerwarteter Fehler") +
                      "&body=" + Uri.EscapeDataString(details);
            // Hands the mailto URI to the shell, which opens the default mail client. Exceptions
            // from this call are caught in lblErrorMessage_LinkClicked and shown there.
            Process.Start(url);
        }
    }
}
