using System.Windows.Forms;
using valreza.AF.Presentation.Forms;

namespace valreza.Licensing.Presentation
{
    /// <summary>
    /// The licence dialog that the login offers when the licence has run out: the licence features stored in the
    /// database and moving the licence to this server (<see cref="LicensingControl"/>).
    /// </summary>
    public class frmLicensingPopup : FormBase
    {
        private readonly LicensingControl _licensingControl;

        public frmLicensingPopup()
        {
            _licensingControl = new LicensingControl { Dock = DockStyle.Fill, Name = "licensingControl" };
            Controls.Add(_licensingControl);
            Text = "Lizenz";
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size(500, 400);
            Load += (sender, e) => _licensingControl.Initialize();
        }
    }
}
