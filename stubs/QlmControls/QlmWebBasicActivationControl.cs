// Stand-in for the QLM licence activation control (QlmControls), which no registry serves here. The
// licence server behind it always refuses: "Activate" only shows the refusal, so QlmActivate is never
// raised; "Close" raises QlmClose. Called members only.
using System.Drawing;
using System.Windows.Forms;
using QlmLicenseLib;

namespace QlmControls
{
    public class QlmBaseControl : UserControl
    {
        public enum LicenseType { LicenseFiles }
    }

    public class QlmWebBasicActivationControl : QlmBaseControl
    {
        public delegate void QlmCloseHandler();
        public delegate void QlmActivateHandler(ELicenseStatus status, string message);
        public event QlmCloseHandler QlmClose;
        public event QlmActivateHandler QlmActivate;

        private readonly TextBox _keyTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly Label _messageLabel = new Label { Dock = DockStyle.Fill };
        private readonly Button _closeButton = new Button { Text = "Close", Dock = DockStyle.Bottom };

        public QlmWebBasicActivationControl()
        {
            var activateButton = new Button { Text = "Activate", Dock = DockStyle.Bottom };
            activateButton.Click += (s, e) => _messageLabel.Text = "The license server refused the activation of key '" + QlmActivationKey + "'.";
            _closeButton.Click += (s, e) => QlmClose?.Invoke();
            Controls.AddRange(new Control[] { _messageLabel, activateButton, _closeButton, _keyTextBox });
        }

        public string QlmActivationKey { get { return _keyTextBox.Text; } set { _keyTextBox.Text = value; } }
        public bool QlmCloseButtonVisible { get { return _closeButton.Visible; } set { _closeButton.Visible = value; } }
        /// <summary>
        /// From here on the settings are only stored and nothing in this stub reads them, so the
        /// colours, logo, texts, product data and QlmWebServiceUrl change neither the screen nor
        /// any request, whereas the QLM control draws its form and activates with them.
        /// </summary>
        public string QlmComputerID { get; set; }
        public string QlmComputerKey { get; set; }
        public string QlmEncryptionKey { get; set; }
        public string QlmEvaluationHaveKeyRadioButtonText { get; set; }
        public string QlmEvaluationLicenseKey { get; set; }
        public bool QlmEvaluationTrialChecked { get; set; }
        public string QlmEvaluationTrialHelpText { get; set; }
        public string QlmEvaluationTrialRadioButtonText { get; set; }
        public bool QlmEvaluationVisible { get; set; }
        public Color QlmFormBackColor { get; set; }
        public Color QlmFormBackColor2 { get; set; }
        public string QlmGUID { get; set; }
        public Color QlmHeaderBackColor { get; set; }
        public Color QlmHeaderBackColor2 { get; set; }
        public LicenseType QlmLicenseType { get; set; }
        public Font QlmLogoFont { get; set; }
        public Image QlmLogoImage { get; set; }
        public string QlmLogoText { get; set; }
        public int QlmMajorVersion { get; set; }
        public int QlmMinorVersion { get; set; }
        public int QlmProductID { get; set; }
        public string QlmProductName { get; set; }
        public bool QlmProxyButtonVisible { get; set; }
        public string QlmPublicKey { get; set; }
        public EStoreKeysTo QlmStoreKeysLocation { get; set; }
        public EStoreKeysOptions QlmStoreKeysOptions { get; set; }
        public bool QlmValidateCertificate { get; set; }
        public string QlmVersion { get; set; }
        public string QlmWebCommunicationEncryptionKey { get; set; }
        public string QlmWebServiceUrl { get; set; }
    }
}
