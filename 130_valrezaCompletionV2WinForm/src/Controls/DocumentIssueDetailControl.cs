/*
 * Renders one document issue as a numbered title with optional description, message and hint
 * sections, and resizes itself to fit. The constructor applies the translated labels, builds the
 * title and then calls ShowIssue. ShowIssue hides empty sections, grows the message and hint boxes
 * for long text, clamps the control and its inner panel between 70 and 300 pixels, and may tint
 * the boxes by the issue's log type. Clicking the description label shows the issue's full text in
 * an info box.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation.Dialogs;
using valreza.CaptureThis.Common.Presentation;
using valreza.CompletionV2.WinForm.Layout;
using valreza.Learning.Domain.Entities.Log;
using valreza.Translation;

namespace valreza.CompletionV2.WinForm.Controls
{
  public class DocumentIssueDetailControl : ControlBaseWithServices
  {
    /// <summary>
    /// Set only outside design mode; ShowIssue and the click handler both read it.
    /// </summary>
    private readonly DocumentIssue _issue;

    private Label lblIssueTitle;
    private Panel IssueDetailPanel;
    private RichTextBox tbResolveAction;
    private Label lblresolveAction;
    private Label lblMessage;
    private RichTextBox tbMessage;
    private Label lblDescription;
    private ToolTip toolTip1;
    private System.ComponentModel.IContainer components = null;

    [SuppressMessage("Blocker Code Smell", "S2952:Classes should \"Dispose\" of members from the classes' own \"Dispose\" methods", Justification = "Controls implements IDisposable")]
    public DocumentIssueDetailControl(DocumentIssue issue, int count, System.Collections.Generic.Dictionary<string, string> labelTexts, bool colorize)
    {
      InitializeComponent();
      // In the designer or under Visual Studio the control keeps its designer texts and sizes, and
      // no issue is read.
      if (DesignMode || valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
        return;

      _issue = issue;
      Translate(labelTexts);

      // The count is the 1-based position from the caller, so the third issue reads like "3.
      // <class>: <title>".
      lblIssueTitle.Text = count + ". " + _issue.DocumentIssueClass + ": " + _issue.Title;
      ShowIssue(colorize);
    }

    private void Translate(System.Collections.Generic.Dictionary<string, string> labelTexts)
    {
      // The indexer throws if a key is missing, and the factory fills all three keys. ShowIssue
      // later replaces this description label text with the issue description when there is one.
      lblDescription.Text = labelTexts[TranslationKeys.Beschreibung];
      lblMessage.Text = labelTexts[TranslationKeys.Nachricht];
      lblresolveAction.Text = labelTexts[TranslationKeys.Hinweis];
    }

    public void ShowIssue(bool colorize)
    {
      var description = _issue.Description.Trim();
      string message;

      // The prefix gets its own line above the message unless it is blank or only repeats the
      // title.
      if (string.IsNullOrWhiteSpace(_issue.MessagePrefix) || _issue.MessagePrefix.Equals(_issue.Title))
      {
        message = _issue.Message;
      }
      else
      {
        message = _issue.MessagePrefix + Environment.NewLine + _issue.Message;
      }

      message = message.Trim();
      var resolveAction = _issue.DocumentIssueResolveAction.Trim();

      // Net pixel change for the panel and the control: each hidden section subtracts its height,
      // and each long text adds its extra height.
      var newHeight = 0;

      // Text of one character or less after trimming counts as empty, so the section is hidden.
      if (string.IsNullOrWhiteSpace(description) || description.Length <= 1)
      {
        newHeight -= lblDescription.Height;
        lblDescription.Visible = false;
      }
      else
      {
        lblDescription.Text = description;
      }

      if (string.IsNullOrWhiteSpace(message) || message.Length <= 1)
      {
        newHeight -= tbMessage.Height;
        lblMessage.Visible = false;
        tbMessage.Visible = false;
      }
      else
      {
        // Texts of 100 characters or fewer keep the designer height of 48 pixels.
        if (message.Length > 100)
        {
          var numberOfLines = message.Count(x => x == '\n');
          // Counts 50 characters per line plus one line per newline. A 200-character message gives
          // 4 lines, so 4*16-48 = 16 extra pixels; 400 characters with 2 newlines gives 10 lines,
          // so 112, capped at 96.
          var textHeight = (int)Math.Ceiling(message.Length / 50.0) + numberOfLines;
          // Par 30 px de texte, il faut 16px de plus pour afficher correctement. On retranche 48 px pour l'espace entre bord rempli et une ligne de texte (1 ligne jaune=96 px).
          var tmpHeight = (textHeight * 16) - 48;
          var autoSizedTextHeight = Math.Min(tmpHeight, 96);
          newHeight += autoSizedTextHeight;
          tbMessage.Size = new Size(tbMessage.Width, tbMessage.Height + autoSizedTextHeight);
          // The hint label and box sit below the message box, so they move down by the same amount
          // to avoid overlap.
          tbResolveAction.Location = new Point(tbResolveAction.Location.X, tbResolveAction.Location.Y + autoSizedTextHeight);
          lblresolveAction.Location = new Point(lblresolveAction.Location.X, lblresolveAction.Location.Y + autoSizedTextHeight);
        }

        tbMessage.Text = message;
      }

      if (string.IsNullOrWhiteSpace(resolveAction) || resolveAction.Length <= 1)
      {
        newHeight -= tbResolveAction.Height;
        lblresolveAction.Visible = false;
        tbResolveAction.Visible = false;
      }
      else
      {
        if (resolveAction.Length > 100)
        {
          var numberOfLines = resolveAction.Count(x => x == '\n');
          var textHeight = (int)Math.Ceiling(resolveAction.Length / 50.0) + numberOfLines;
          // Par 30 px de texte, il faut 16px de plus pour afficher correctement. On retranche 48 px pour l'espace entre bord rempli et une ligne de texte (1 ligne jaune=96 px).
          var tmpHeight = (textHeight * 16) - 48;
          var autoSizedTextHeight = Math.Min(tmpHeight, 96);
          newHeight += autoSizedTextHeight;
          tbResolveAction.Size = new Size(tbResolveAction.Width, tbResolveAction.Height + autoSizedTextHeight);
        }

        tbResolveAction.Text = resolveAction;
      }

      var minHeight = 70;
      var maxHeight = 300;
      // Both heights are clamped to 70..300; for example, the designer height 182 plus 16 for a
      // grown message gives 198.
      var newPanelHeight = Math.Min(Math.Max(IssueDetailPanel.Height + newHeight, minHeight), maxHeight);
      var newThisHeight = Math.Min(Math.Max(Height + newHeight, minHeight), maxHeight);
      // If all sections are hidden, 182-29-48-48 = 57 is clamped to 70, which fails this test, so
      // the designer sizes are kept.
      if (newThisHeight > 70 && newPanelHeight > 70)
      {
        IssueDetailPanel.Size = new Size(IssueDetailPanel.Width, newPanelHeight);
        Size = new Size(Width, newThisHeight);
      }

      // Only boxes holding text are tinted, and a log type that matches no keyword leaves the
      // default colours.
      if (colorize)
      {
        if (!string.IsNullOrWhiteSpace(_issue.LogType))
        {
          var colorForText = GetColorForText(_issue.LogType);
          if (colorForText != null)
          {
            if (!string.IsNullOrWhiteSpace(tbMessage.Text))
              tbMessage.BackColor = colorForText.Value;
            if (!string.IsNullOrWhiteSpace(tbResolveAction.Text))
              tbResolveAction.BackColor = colorForText.Value;
          }
        }
      }
    }

    /// <summary>
    /// Matches case-sensitively in a fixed order, so a value containing both "Error" and "Warning"
    /// gets the error colour. Info maps to white, and anything else gives null.
    /// </summary>
    private static Color? GetColorForText(string cellValue)
    {
      Color? result = null;
      if (!string.IsNullOrWhiteSpace(cellValue) && cellValue.Contains("Error"))
      {
        result = ColorsForCompletion.Error;
      }
      else if (!string.IsNullOrWhiteSpace(cellValue) && cellValue.Contains("Warning"))
      {
        result = ColorsForCompletion.Warning;
      }
      else if (!string.IsNullOrWhiteSpace(cellValue) && cellValue.Contains("Success"))
      {
        result = ColorsForCompletion.Success;
      }
      else if (!string.IsNullOrWhiteSpace(cellValue) && cellValue.Contains("Info"))
      {
        result = ColorsForCompletion.White;
      }
      else if (!string.IsNullOrWhiteSpace(cellValue) && cellValue.Contains("Debug"))
      {
        result = ColorsForCompletion.Debug;
      }
      return result;
    }

    private void lblDescription_Click(object sender, EventArgs e)
    {
      try
      {
        // Any failure goes to HandleException instead of escaping the event handler.
        var issueErsatz = _issue.ToString();

        InfoMessageBox.Show(issueErsatz);
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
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
      components = new System.ComponentModel.Container();
      lblIssueTitle = new Label();
      IssueDetailPanel = new Panel();
      lblDescription = new Label();
      tbResolveAction = new RichTextBox();
      lblresolveAction = new Label();
      lblMessage = new Label();
      tbMessage = new RichTextBox();
      toolTip1 = new ToolTip(components);
      IssueDetailPanel.SuspendLayout();
      SuspendLayout();
      //
      // lblIssueTitle
      //
      lblIssueTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      lblIssueTitle.AutoEllipsis = true;
      lblIssueTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      lblIssueTitle.Location = new Point(4, 4);
      lblIssueTitle.Name = "lblIssueTitle";
      lblIssueTitle.Size = new Size(398, 25);
      lblIssueTitle.TabIndex = 0;
      lblIssueTitle.Text = "lblIssueTitle";
      //
      // IssueDetailPanel
      //
      IssueDetailPanel.AutoSize = true;
      IssueDetailPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      IssueDetailPanel.Controls.Add(lblDescription);
      IssueDetailPanel.Controls.Add(tbResolveAction);
      IssueDetailPanel.Controls.Add(lblresolveAction);
      IssueDetailPanel.Controls.Add(lblMessage);
      IssueDetailPanel.Controls.Add(tbMessage);
      IssueDetailPanel.Controls.Add(lblIssueTitle);
      IssueDetailPanel.Dock = DockStyle.Fill;
      IssueDetailPanel.Location = new Point(0, 0);
      IssueDetailPanel.Name = "IssueDetailPanel";
      IssueDetailPanel.Size = new Size(411, 182);
      IssueDetailPanel.TabIndex = 1;
      //
      // lblDescription
      //
      lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      lblDescription.Enabled = false;
      lblDescription.Location = new Point(3, 29);
      lblDescription.Name = "lblDescription";
      lblDescription.Size = new Size(399, 29);
      lblDescription.TabIndex = 5;
      lblDescription.Text = "Beschreibung";
      lblDescription.Click += new EventHandler(lblDescription_Click);
      //
      // tbResolveAction
      //
      tbResolveAction.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbResolveAction.Location = new Point(81, 113);
      tbResolveAction.Name = "tbResolveAction";
      tbResolveAction.ReadOnly = true;
      tbResolveAction.ScrollBars = RichTextBoxScrollBars.Vertical;
      tbResolveAction.Size = new Size(321, 48);
      tbResolveAction.TabIndex = 4;
      tbResolveAction.Text = "";
      //
      // lblresolveAction
      //
      lblresolveAction.AutoSize = true;
      lblresolveAction.Location = new Point(3, 116);
      lblresolveAction.Name = "lblresolveAction";
      lblresolveAction.Size = new Size(44, 13);
      lblresolveAction.TabIndex = 3;
      lblresolveAction.Text = "Hinweis";
      //
      // lblMessage
      //
      lblMessage.AutoSize = true;
      lblMessage.Location = new Point(3, 61);
      lblMessage.Name = "lblMessage";
      lblMessage.Size = new Size(53, 13);
      lblMessage.TabIndex = 2;
      lblMessage.Text = "Nachricht";
      //
      // tbMessage
      //
      tbMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbMessage.Location = new Point(81, 61);
      tbMessage.Name = "tbMessage";
      tbMessage.ReadOnly = true;
      tbMessage.ScrollBars = RichTextBoxScrollBars.Vertical;
      tbMessage.Size = new Size(321, 48);
      tbMessage.TabIndex = 1;
      tbMessage.Text = "";
      //
      // DocumentIssueDetailControl
      //
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      AutoSize = true;
      Controls.Add(IssueDetailPanel);
      Name = "DocumentIssueDetailControl";
      Size = new Size(411, 182);
      IssueDetailPanel.ResumeLayout(false);
      IssueDetailPanel.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
