/*
 * Dialog asking whether an automatic lookup rule should be created for a document. Before showing
 * it, the caller sets the table labels, the detail text, the profile and the client, sender and
 * receiver numbers, and afterwards reads DialogResult. Accepting returns Yes; the other three
 * buttons return No. Two of those first append a DoNotCreateRulesAndDoNotAskAnymore entry to the
 * current user's settings and save them, which is what makes
 * AutoTrainingUserSettingsService.Process skip those tables next time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using Ninject;

namespace valreza.Completion.LookupAutoTraining
{
  public partial class frmCreateAutoLookupRule : XtraForm
  {
    private List<string> _lookupTableNames;
    private string _selectedTable;

    public frmCreateAutoLookupRule()
    {
      InitializeComponent();
      // Runs after InitializeComponent because it translates the controls created there.
      Translate();
    }

    public string DetailText { get { return detailTextLabel.Text; } set { detailTextLabel.Text = value; } }

    public List<string> LookupTableNames
    {
      get { return _lookupTableNames; }
      set
      {
        // This is a reference comparison: the label refreshes only when a new list instance is
        // assigned, and changing the existing list in place does not update it.
        if (_lookupTableNames != value)
        {
          _lookupTableNames = value;
          OnLookupTableNamesChanged();
        }
      }
    }

    private void OnLookupTableNamesChanged()
    {
      var lblStr = new System.Text.StringBuilder();
      foreach (var lookupTableName in _lookupTableNames)
      {
        // Example: ["A", "B"] builds "A B " and Trim removes the trailing space, giving "A B".
        lblStr.AppendFormat("{0} ", lookupTableName);
      }
      lblLookupTables.Text = lblStr.ToString().Trim();
    }

    /// <summary>
    /// ProfileId and the numbers below are read only by DoNotAskAnymore, so they must be set before
    /// a do-not-ask button is clicked.
    /// </summary>
    public int ProfileId { get; set; }
    public string ClientNumber { get; set; }
    public string SenderNumber { get; set; }
    public string ReceiverNumber { get; set; }

  
    public string SelectedTable
    {
      get { return _selectedTable; }
      set
      {
        _selectedTable = value;
        lblLookupTable.Text = value;
      }
    }

    private void HandleException(Exception ex)
    {
      Kernel.Instance.Get<IExceptionHandler>().HandleException(ex);
    }
    private void btnAcceptRule_Click(object sender, EventArgs e)
    {
      try
      {
        DialogResult = DialogResult.Yes;
        Close();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void btnDoNotUseRuleDoNotAskAnymore_Click(object sender, EventArgs e)
    {
      try
      {
        // Saving happens before DialogResult is set; if it throws, the handler reports the error
        // and the dialog stays open.
        DoNotAskAnymore(false);
        DialogResult = DialogResult.No;
        Close();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void DoNotAskAnymore(bool allRules)
    {
      var service = new AutoTrainingUserSettingsService();
      var settings = service.Load(EnvironmentTools.UserName);
      // With allRules the numbers are empty, so IsCreationOfAutoLookupRulesEnabled treats the
      // entry as a profile-wide setting; otherwise it matches only this client, sender and
      // receiver.
      var entry = new AutoTrainingUserSettingsEntry
      {
        DoNotCreateRulesAndDoNotAskAnymore = true,
        ProfileId = ProfileId,
        ClientNumber = !allRules ? ClientNumber : "",
        SenderNumber = !allRules ? SenderNumber : "",
        ReceiverNumber = !allRules ? ReceiverNumber : ""
      };
      // Entries are appended, never replaced; the reverse search in
      // IsCreationOfAutoLookupRulesEnabled makes the newest matching one decide.
      settings.AutoTrainingUserSettingsEntries.Add(entry);
      service.Save(settings, EnvironmentTools.UserName);
    }

    private void btnDoNotUseRule_Click(object sender, EventArgs e)
    {
      try
      {
        // Nothing is stored, so the question comes up again next time.
        DialogResult = DialogResult.No;
        Close();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    private void btnDoNotUseAnyRulesDoNotAskAnymore_Click(object sender, EventArgs e)
    {
      try
      {
        DoNotAskAnymore(true);
        DialogResult = DialogResult.No;
        Close();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }
    
    private void Translate()
    {
      ITranslationService translation = Kernel.Instance.Get<ITranslationService>();
      Text = translation.Translate(TranslationKeys.Form_Autom_Regel, Text);
      translation.Translate(lblLookupTable);
      translation.Translate(lblLookupTables);
      translation.Translate(detailTextLabel);
      translation.Translate(btnAcceptRule);
      translation.Translate(btnDoNotUseRuleDoNotAskAnymore);
      translation.Translate(btnDoNotUseRule);
      translation.Translate(btnDoNotUseAnyRulesDoNotAskAnymore);
    }
  }
}
