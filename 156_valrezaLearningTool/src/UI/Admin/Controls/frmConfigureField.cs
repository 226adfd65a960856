/*
 * Hosts a rule's configuration editor in a dialog: Initialize translates the title, docks the
 * passed control to fill the form, and only then gives it the rule and content container.
 */
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.LearningTool.UI.CI;
using valreza.Translation;

namespace valreza.LearningTool.UI.Admin.Controls
{
    public partial class frmConfigureField : FormBaseWithServices
    {
        Control configControl = null;
        public frmConfigureField()
        {
            InitializeComponent();
        }

        public void Initialize(CiRule ciRule, ICiControl control, CiDbContentContainer container)
        {
            // All setup is skipped in the designer or when DebugTools.IsVisualStudio is true,
            // which leaves the form empty.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();

                this.configControl = control as System.Windows.Forms.Control;

                // amountControl1
                this.configControl.Location = new System.Drawing.Point(0, 3);
                this.configControl.Name = "amountControl1";
                this.configControl.Size = new System.Drawing.Size(296, 245);
                this.configControl.TabIndex = 0;
                // With fill docking, layout replaces the location and size set above.
                this.configControl.Dock = DockStyle.Fill;

                this.Controls.Add(this.configControl);

                // The control is already on the form when it receives its data.
                control.Initialize(ciRule, container);
            }
        }

        public void Translate()
        {
            this.Text = this.TranslationService.Translate(TranslationKeys.Konfigurieren, TranslationKeys.Konfigurieren);
        }
    }
}
