/*
 * A two-label header control whose captions are passed to the translation service taken from the
 * Ninject kernel. When it runs in the designer or under Visual Studio, the captions set in
 * InitializeComponent stay as designed.
 */
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.CompletionV2.WinForm.Controls
{
    public partial class ReplacementControlHeader : ControlBase
    {
        private void Translate()
        {
            var ts = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            ts.Translate(lblErsetzen);
            ts.Translate(lblText);
        }

        public ReplacementControlHeader()
        {
            this.InitializeComponent();
            // The kernel lookup in Translate is skipped when DesignMode is set or
            // DebugTools.IsVisualStudio is true, so the designed texts remain in those cases.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                this.Translate();
            }
        }
    }
}
