/*
 * Fills a panel with one detail control per document issue and reports the total height they need.
 * The public ShowIssues first translates the section labels and updates the parent's caption. It
 * then stores the colourize flag in a field and runs the private overload, either directly or
 * through Invoke on the panel's thread. That overload disposes the previous content, sorts the
 * issues and stacks new controls with a 6-pixel gap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.Log;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CompletionV2.WinForm.Controls
{
  public class DocumentIssueDetailControlFactory
  {
    private delegate int ShowIssuesDelegate(Panel pnlDocumentIssueDetails,
      Dictionary<string, string> detailLabelTexts,
      List<DocumentIssue> documentIssues);

    /// <summary>
    /// The public ShowIssues sets this before the private overload runs, because the marshalled
    /// delegate carries no colourize argument.
    /// </summary>
    private bool _useColorizedIssueControls;

    public int ShowIssues(Control parent,
      Panel pnlDocumentIssueDetails,
      string documentIssuesShort,
      List<DocumentIssue> documentIssues,
      bool useColorizedIssueControls)
    {
      var detailLabelTexts = Translate(parent, documentIssues.Count, documentIssuesShort);
      _useColorizedIssueControls = useColorizedIssueControls;

      int result;
      if (pnlDocumentIssueDetails.InvokeRequired)
      {
        // This case appears only if the control is created in another thread (auto completion).
        var showIssuesDelegate = new ShowIssuesDelegate(ShowIssues);
        // Invoke blocks until the panel's thread has built the controls, so the returned height is
        // ready here.
        result = (int) pnlDocumentIssueDetails.Invoke(showIssuesDelegate, new object[] { pnlDocumentIssueDetails, detailLabelTexts, documentIssues });
      }
      else
      {
        result = ShowIssues(pnlDocumentIssueDetails, detailLabelTexts, documentIssues);
      }
      return result;
    }

    private Dictionary<string, string> Translate(Control parent, int count, string documentIssuesShort)
    {
      var labelTexts = new Dictionary<string, string>();
      var translationService = Kernel.Instance.Get<ITranslationService>();

      var key = TranslationKeys.Beschreibung;
      labelTexts.Add(key, translationService.Translate(key, key));
      key = TranslationKeys.Hinweis;
      labelTexts.Add(key, translationService.Translate(key, key));
      key = TranslationKeys.Nachricht;
      labelTexts.Add(key, translationService.Translate(key, key));

      // The singular title is used only for exactly one issue; zero or several issues use the
      // plural.
      var titleKey = count == 1 ? TranslationKeys.Hinweis : TranslationKeys.Hinweise;
      var title = translationService.Translate(titleKey);

      if (parent != null)
      {
        // The caption becomes the translated warning word, the title and the short issue text, set
        // through Invoke when the parent belongs to another thread.
        var parentText = translationService.Translate(TranslationKeys.Achtung) + " " + title + " : " + documentIssuesShort;
        if (parent.InvokeRequired)
          parent.Invoke(new Action(() => parent.Text = parentText));
        else
          parent.Text = parentText;
      }
      return labelTexts;
    }

    private int ShowIssues(Panel pnlDocumentIssueDetails, Dictionary<string, string> detailLabelTexts, List<DocumentIssue> documentIssues)
    {
      pnlDocumentIssueDetails.SuspendLayout();
      var oldControls = new Control[pnlDocumentIssueDetails.Controls.Count];
      pnlDocumentIssueDetails.Controls.CopyTo(oldControls, 0);
      // Old controls are copied out before clearing so they can be disposed afterwards, since
      // Controls.Clear does not dispose them.
      pnlDocumentIssueDetails.Controls.Clear();
      foreach (var oldControl in oldControls)
        oldControl.Dispose();

      var sortedIssues = DocumentIssueClassSorter.Sort(documentIssues);

      var y = 0;
      var count = 0;
      foreach (var issue in sortedIssues)
      {
        count++;
        // Numbering follows the sorted order, starting at 1.
        var issueDetailControl = new DocumentIssueDetailControl(issue, count, detailLabelTexts, _useColorizedIssueControls) { Location = new System.Drawing.Point(0, y) };
        y += issueDetailControl.Height + 6;
        pnlDocumentIssueDetails.Controls.Add(issueDetailControl);
      }
      pnlDocumentIssueDetails.ResumeLayout(true);

      // The total is every control height plus 6 after each, plus 6 more: heights 182 and 100 give
      // 188, then 294, then 300.
      var result = y + 6;
      return result;
    }
  }
}
