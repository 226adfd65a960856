/*
 * A form holding one SpellCheckDictionaryEditControl that fills its client area. Its title is
 * translated under the Wörterbuch key, with the designed title passed along.
 */
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.CompletionV2.WinForm.Controls
{
    public partial class frmSpellCheckDictionaryEdit : Form
    {
        public frmSpellCheckDictionaryEdit()
        {
            this.InitializeComponent();
            this.Text = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Wörterbuch, this.Text);
            var form = new SpellCheckDictionaryEditControl() { Dock = DockStyle.Fill };
            this.Controls.Add(form);
        }
    }
}
