/*
 * A user control that lists the licence features from ILicensingService and has a button that
 * opens the move-IP dialog. Readonly hides that button. When the dialog closes, the list is
 * reloaded whatever the dialog's result.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Domain.Entities.Licensing;
using Ninject;

namespace valreza.Licensing.Presentation
{
    /// <summary>
    /// The licensing tab of the admin panel: the licence features stored in the database and, unless read-only,
    /// moving the licence to a new server IP (<see cref="frmMoveIp"/>).
    /// </summary>
    public class LicensingControl : ControlBase
    {
        private ListBox lstFeatures;
        private Button btnMoveIp;
        private bool _readonly;

        public LicensingControl()
        {
            InitializeComponent();
        }

        public bool Readonly
        {
            get { return _readonly; }
            set
            {
                _readonly = value;
                btnMoveIp.Visible = !value;
            }
        }

        /// <summary>
        /// Lists the stored licence features through the licensing service.
        /// </summary>
        public void Initialize()
        {
            // The service is resolved from the kernel on each call, and the list is cleared first,
            // so repeated calls never duplicate entries.
            var licensingService = Kernel.Instance.Get<ILicensingService>();
            lstFeatures.Items.Clear();
            foreach (FeatureData featureData in licensingService.GetAllFeatureData())
            {
                lstFeatures.Items.Add(featureData);
            }
        }

        private void btnMoveIp_Click(object sender, EventArgs e)
        {
            using (var frm = new frmMoveIp())
            {
                frm.ShowDialog(this);
            }
            Initialize();
        }

        /// <summary>
        /// The list is added before the button, so it has the lower index. Docking is applied from
        /// the last control back to the first, so the button takes the bottom edge and the list
        /// fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstFeatures = new ListBox();
            this.btnMoveIp = new Button();
            this.SuspendLayout();
            //
            // lstFeatures
            //
            this.lstFeatures.Dock = DockStyle.Fill;
            this.lstFeatures.Name = "lstFeatures";
            this.lstFeatures.TabIndex = 0;
            //
            // btnMoveIp
            //
            this.btnMoveIp.Dock = DockStyle.Bottom;
            this.btnMoveIp.Name = "btnMoveIp";
            this.btnMoveIp.TabIndex = 1;
            this.btnMoveIp.Text = "IP umziehen";
            this.btnMoveIp.Click += new EventHandler(this.btnMoveIp_Click);
            //
            // LicensingControl
            //
            this.Controls.Add(this.lstFeatures);
            this.Controls.Add(this.btnMoveIp);
            this.Name = "LicensingControl";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
        }
    }
}
