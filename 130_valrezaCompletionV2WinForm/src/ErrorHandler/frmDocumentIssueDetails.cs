/*
 * Form that lists the issues logged for one archive id. The three-argument constructor calls
 * Initialize, which loads the issues from the log service, has the factory fill the panel and
 * caption, and sets the form height to the returned total. If no issues are found it logs a
 * warning and closes itself.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using Ninject;

namespace valreza.CompletionV2.WinForm.ErrorHandler
{
  public class frmDocumentIssueDetails : FormBaseWithServices
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(frmDocumentIssueDetails));

    private Panel pnlDocumentIssueDetails;
    private System.ComponentModel.IContainer components = null;

    public string ArchiveId { get; private set; }

    /// <summary>
    /// This constructor only builds the layout; Initialize has to be called before any issues
    /// appear.
    /// </summary>
    public frmDocumentIssueDetails()
    {
      InitializeComponent();
    }

    public frmDocumentIssueDetails(string archiveId, string documentIssuesShort, Profile profile)
      : this()
    {
      if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
        return;

      Initialize(archiveId, documentIssuesShort, profile);
    }

    public bool Initialize(string archiveId, string documentIssuesShort, Profile profile)
    {
      // Both the archive id and the short issue text are required; otherwise nothing is loaded,
      // ArchiveId stays unchanged and false is returned.
      if (!string.IsNullOrWhiteSpace(archiveId) && !string.IsNullOrWhiteSpace(documentIssuesShort))
      {
        ArchiveId = archiveId;
        return LoadIssue(archiveId, documentIssuesShort, profile);
      }
      else
      {
        return false;
      }
    }

    private bool LoadIssue(string archiveId, string documentIssuesShort, Profile profile)
    {
      var logService = Kernel.Instance.Get<ILogService>();
      var documentIssues = logService.GetDocumentIssueByArchiveId(archiveId);

      if (!documentIssues.Any())
      {
        _log.WarnFormat("No Issues found for {0}", archiveId);
        Close();
        return false;
      }

      var documentIssueDetailControlFactory = new DocumentIssueDetailControlFactory();

      pnlDocumentIssueDetails.Controls.Clear();
      pnlDocumentIssueDetails.SuspendLayout();
      var useColorizedIssueControls = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ColorizeDocumentIssue, true);
      var newHeight = documentIssueDetailControlFactory.ShowIssues(this, pnlDocumentIssueDetails, documentIssuesShort, documentIssues, useColorizedIssueControls);
      // The factory's total becomes the form height, bounded by the form's 180 and 960 pixel
      // minimum and maximum sizes; taller content scrolls in the auto-scrolling panel.
      Height = newHeight;
      pnlDocumentIssueDetails.ResumeLayout(true);
      return true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      pnlDocumentIssueDetails = new Panel();
      SuspendLayout();
      //
      // pnlDocumentIssueDetails
      //
      pnlDocumentIssueDetails.AutoScroll = true;
      pnlDocumentIssueDetails.Dock = DockStyle.Fill;
      pnlDocumentIssueDetails.Location = new Point(0, 0);
      pnlDocumentIssueDetails.Name = "pnlDocumentIssueDetails";
      pnlDocumentIssueDetails.Size = new Size(404, 165);
      pnlDocumentIssueDetails.TabIndex = 0;
      //
      // frmDocumentIssueDetails
      //
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(435, 165);
      Controls.Add(pnlDocumentIssueDetails);
      MaximumSize = new Size(435, 960);
      MinimumSize = new Size(435, 180);
      Name = "frmDocumentIssueDetails";
      Text = "frmDocumentIssueDetails";
      ResumeLayout(false);
    }
  }
}
