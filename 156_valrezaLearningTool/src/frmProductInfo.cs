/*
 * A fixed-size dialog without maximize or minimize, centred on its parent. One label shows the
 * product name, the assembly file version, the build time taken from the linker timestamp and the
 * logged-in user, and an OK button closes the dialog with DialogResult.OK.
 */
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;

namespace valreza.LearningTool
{
    /// <summary>
    /// Product information of the main window's headline: product, version, build date and the logged-in user.
    /// </summary>
    public class frmProductInfo : FormBase
    {
        public frmProductInfo()
        {
            Text = "Produktinformation";
            StoreOrLoadSizeAndLocation = false;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(360, 130);

            // With no login or no user name, the user line is left out and the label ends with a
            // line break.
            var user = WorkingObject.Instance.Login?.User?.Name;
            var lblInfo = new Label
            {
                Name = "lblInfo",
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = LayoutContainer.CurrentLayoutContainer.ProductName + "\n"
                       + "Version " + VersionHelper.GetAssemblyFileVersion().ToStringByDefaultFormat() + "\n"
                       + "Erstellt " + BuildDateTool.RetrieveLinkerTimestamp().ToString("yyyy.MM.dd HH:mm") + "\n"
                       + (string.IsNullOrEmpty(user) ? string.Empty : "Angemeldet: " + user)
            };
            var btnOk = new Button { Name = "btnOk", Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // The Fill label is added before the Bottom button, so the button docks first and the
            // label fills the space above it.
            Controls.Add(lblInfo);
            Controls.Add(btnOk);
            // Pressing Enter closes the dialog through the OK button.
            AcceptButton = btnOk;
        }
    }
}
