/*
 * Base dialog for format imports, where derived forms supply values by overriding GetValues. The
 * preview button shows the first 1000 values. The OK button turns all values into regexes through
 * the CI service, using the import settings, and then sets DialogResult to OK so the caller can
 * read Regexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.LearningTool.UI.Admin.Controls.FormatControls
{
  public partial class FormatControlBase : Form
  {
    /// <summary>
    /// Stays null until CreateRegexes runs.
    /// </summary>
    private List<string> regexes;
    public FormatControlBase()
    {
      InitializeComponent();
      translate();
    }

    private void translate()
    {
      var translationService = Kernel.Instance.Get<ITranslationService>();
      translationService.Translate(label1);
      translationService.Translate(label2);
      translationService.Translate(label3);
      translationService.Translate(btnOK);
      translationService.Translate(btnShowPreview);
    }

    public List<string> Regexes { get => regexes; set => regexes = value; }

    private void btnShowPreview_Click(object sender, EventArgs e)
    {
      // GetValues runs again on every click, so each preview fetches its data anew.
      var values = GetValues();

      // show first 1000 entries
      rtbPreview.Lines = values.Take(1000).ToArray();
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
      var values = GetValues();
      CreateRegexes(values);

      // Unlike the preview, this shows every value and not only the first 1000.
      rtbPreview.Lines = values.ToArray();

      this.DialogResult = DialogResult.OK;
    }

    public void CreateRegexes(List<string> values)
    {
      regexes = WorkingObject.Instance.MainManager.CIService.CreateRegexes(formatImportSettings1.RegexImportSetting, values);
    }

    public virtual List<string> GetValues()
    {
      // The base form has no source, so it yields no values.
      return new List<string>();
    }
  }
}
