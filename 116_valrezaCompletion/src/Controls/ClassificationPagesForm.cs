/*
 * Shows which classification each page received, one grid row per page and result, and lets the
 * user jump to a page. ShowClassificationInfo fills the grid. Enter or Tab sends the current row's
 * page number to the session viewer and closes with OK. Escape closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.CompletionV2.Services;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.Completion.Controls
{
/// <summary>
/// Zeigt die klassifizierten Seiten an. 
/// </summary>
public partial class ClassificationPagesForm : DevExpress.XtraEditors.XtraForm
{
  public ClassificationPagesForm()
  {
    InitializeComponent();
    Translate();
  }

  /// <summary>
  /// The properties stay public because the grid columns bind to them by the names "Page" and
  /// "ClassificationResult".
  /// </summary>
  private class ClassificationResultPerPage
  {
    public ClassificationResultPerPage(int page, string classificationResult)
    {
      Page = page;
      ClassificationResult = classificationResult;
    }

    public int Page { get; set; }
    public string ClassificationResult { get; set; }

    public override string ToString()
    {
      return string.Format("Page: {0}, ClassificationResult: {1}", Page, ClassificationResult);
    }
  }


  public void ShowClassificationInfo(ICollection<valreza.Workflow.Core.DocumentPage> list)
  {
    List<ClassificationResultPerPage> pageList = new List<ClassificationResultPerPage>();

    foreach(var page in list)
    {
      // Pages numbered zero or below are skipped. A page with three classifier results yields
      // three rows with the same page number.
      if (page.Page > 0)
      {
        foreach (var result in page.ClassifierResults)
        {
          var res = new ClassificationResultPerPage(page.Page, result);
          pageList.Add(res);
        }
      }
    }

    this.pageColumn.DataPropertyName = "Page";
    this.classificationColumn.DataPropertyName = "ClassificationResult";
    this.dataGridView1.DataSource = pageList;        
  }

  protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
  {
    // The dialog result is OK even when no row is selected or the page number can't be read.
    if (keyData == Keys.Return || keyData == Keys.Tab)
    {
      SelectEntry();
      this.DialogResult = DialogResult.OK;
      Close();
    }
    else if (keyData == Keys.Escape)
    {
      this.DialogResult = DialogResult.Cancel;
      Close();
    }
    return base.ProcessCmdKey(ref msg, keyData);
  }
    
  private void SelectEntry()
  {
    try
    {
      var currentRow = this.dataGridView1.CurrentRow;
      if (currentRow != null && !currentRow.IsNewRow)
      {
        // Column 0 holds the page number, so its value goes through ToString and then int.Parse.
        var page = int.Parse(currentRow.Cells[0].Value.ToString());
        // A failed parse is swallowed by the empty catch, so the viewer keeps its page.
        CompletionSession.Instance.Viewer.Page = page;
        Close();
      }
    }
    catch(Exception)
    {
    }
  }
    
  private void Translate()
  {
    var translator = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
    // The designer title is passed as the fallback text.
    this.Text = translator.Translate(TranslationKeys.Form_Klassifizierte_Seiten, this.Text);
  }

}
}
