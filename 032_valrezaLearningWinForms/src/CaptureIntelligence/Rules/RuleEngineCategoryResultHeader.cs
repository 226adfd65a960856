using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Translation;
using Ninject;

namespace valreza.Learning.WinForms.CaptureIntelligence.Rules
{
    public partial class RuleEngineCategoryResultHeader : UserControl
    {
        public string Category = "";

        public bool IsFormalCheck
        {
            get { return Category.Equals(TranslationKeys.Formale_Pruefung); }
        }

        public RuleEngineCategoryResultHeader(string category, bool onlyHeadline = false)
        {
            InitializeComponent();

            // In the designer, skip the kernel lookup and translation, so Category stays empty.
            if (DesignMode || DebugTools.IsVisualStudio)
                return;

            Category = category;
            Translate();

            if (onlyHeadline)
                headPanel.Visible = headPanel.Enabled = false;

            // Runs after Translate; Category still holds the untranslated key.
            btnCheck.Visible = btnCheck.Enabled = IsFormalCheck;
        }

        public void Translate()
        {
            var ts = Kernel.Instance.Get<valreza.Translation.Service.ITranslationService>();

            lblChecked.Text = ts.Translate(TranslationKeys.Geprueft);
            lblDescription.Text = ts.Translate(TranslationKeys.Beschreibung);
            // Category keeps the key, so later IsFormalCheck reads compare the key with the key;
            // only the label shows the translated text.
            lblCategory.Text = ts.Translate(Category);
            if (IsFormalCheck)
            {
                btnCheck.Text = ts.Translate(TranslationKeys.Pruefen);
            }
        }
    }
}
