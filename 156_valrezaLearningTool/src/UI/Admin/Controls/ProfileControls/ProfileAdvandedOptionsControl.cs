/*
 * Edits a profile's advanced settings on a copy. Initialize clones the given profile and hands the
 * clone to the embedded configuration controls and custom admin tabs. It then fills the combo
 * boxes and on/off radio pairs from the clone. Every event handler writes straight into the clone,
 * including the handlers raised while Initialize sets selections, so the original profile is only
 * read. The Apply button validates two tolerance settings, lets the workflow, import and export
 * controls apply their changes, and asks the learning form to close and collect the result; Cancel
 * only asks it to close. Root and admin rights, checked in the constructor and in Initialize,
 * decide which tabs, buttons and the expert panel are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.AF.Common.PageOcr.QuickPdfLibrary;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.AF.Presentation.SplashScreen;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Workflow;
using valreza.Completion.Tax.Forms;
using valreza.CompletionV2.WinForm;
using valreza.CompletionV2.WinForm.Base;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Supplier.ContactControls;
using valreza.ImportExport.Conditions;
using valreza.ImportExport.Import;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.WinForms.Barcodes;
using valreza.Learning.WinForms.CustomSettings;
using valreza.Learning.WinForms.Import;
using valreza.Learning.WinForms.Tools;
using valreza.LearningTool.UI.BaseClasses;
using valreza.OcrRecognition;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Ninject;
using valreza.CompletionV2.WinForm.Base.BaseControls;
using valreza.Jalretor.WebServiceClients.TransactionExchange.CustomExport;
using valreza.Jalretor.WebServiceClients.Workflow;

namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
  public partial class ProfileAdvandedOptionsControl : ControlBaseWithWorkingObject
  {
    #region fields
    /// <summary>
    /// One logger for all instances, used for validation warnings, load errors, admin tab failures
    /// and master data import progress.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof (ProfileAdvandedOptionsControl));
    /// <summary>
    /// Profile handed to Initialize; here it is only read to build the clone and the Jalretor
    /// button flag.
    /// </summary>
    private Profile _originalProfile;
    /// <summary>
    /// Working copy that every handler edits. It stays null until Initialize receives a non-null
    /// profile, and the host reads it back through ClonedProfile.
    /// </summary>
    private Profile _clonedProfile;
    /// <summary>
    /// Reset to null by each Initialize call; set again only through the public property setter.
    /// </summary>
    private AddressConnectionConfiguration _clonedAddressConnection4Sender;
    private AddressConnectionConfiguration _clonedAddressConnection4Receiver;
    /// <summary>
    /// Host editing control; stored by Initialize or by the property setter.
    /// </summary>
    private ProfilEditingControl _profileEditingControl;
    /// <summary>
    /// Admin tab instances created by InitializeCustomTabs. The list survives repeated Initialize
    /// calls, so each tab type gets one tab page, and later calls only reinitialize that instance
    /// with the new clone.
    /// </summary>
    readonly List<IAdminTab> _adminTabs = new List<IAdminTab>();
    #endregion

    #region constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ProfileAdvandedOptionsControl"/> class.
    /// </summary>
    public ProfileAdvandedOptionsControl()
    {
      // Must run first, because every control used below is created there.
      InitializeComponent();

      // In the designer or a Visual Studio session the kernel and user lookups are skipped, and
      // the controls keep their designer defaults.
      if (!DesignMode && !DebugTools.IsVisualStudio)
      {
        var learningSettings = Kernel.Instance.Get<LearningSettings>();
        // Root or admin may see the programming tab. Root alone gets the expert panel, the script
        // and archive combos, and most programming sub-tabs and buttons.
        bool lIsRootOrAdmin = CurrentUserHelper.IsCurrentUserRootOrAdminAccount;
        bool lIsRoot = CurrentUserHelper.IsCurrentUserRoot;

        btnCustomSettings.Visible = true;
        btnPostProcessing.Visible = true;

        xtraTabPageSDK.PageVisible = lIsRootOrAdmin;
        // The storage tab is shown only when the learning settings enable workflow use.
        xtraTabPageStorage.PageVisible = learningSettings.UseWorkflow;
        // Initialize sets this again on every call from the same root check.
        pnlExpertVersion.Visible = lIsRoot;
        cmbAcrchiveLinkAssemblyId.Enabled = lIsRoot; 
        cmbScript.Enabled = lIsRoot;
        xtraTabPageOcr.PageVisible = lIsRoot;
        xtraTabPageRecognitionSDK.PageVisible = lIsRoot;
        xtraTabPageTrainingSDK.PageVisible = lIsRoot;
        xtraTabPageCompletion.PageVisible = lIsRoot;
        xtraTabPageTrainingSDK.PageVisible = lIsRoot;
        xtraTabPageAdmin.PageVisible = lIsRoot;
        btnExportConditions.Visible = lIsRoot;
        btnExportMainRun.Visible = lIsRoot;
        btnExecuteMasterDataImport.Visible = lIsRoot;
        btnPreInputFileProcessing.Visible = lIsRoot;
        btnCreateSendergroups.Visible = lIsRoot;

        // Runs only outside the designer, after visibility is set.
        Translate();
      }
    }

    /// <summary>
    /// Replaces designer texts with translations. Most controls go through the control overload; a
    /// few are set from a translation key, with a German default where one is given.
    /// </summary>
    private void Translate()
    {
      //Translate labels
      TranslationService.Translate(label1);
      TranslationService.Translate(labelControl1);
      TranslationService.Translate(labelControl10);
      TranslationService.Translate(labelControl12);
      TranslationService.Translate(labelControl2);
      TranslationService.Translate(labelControl3);
      TranslationService.Translate(labelControl8);
      TranslationService.Translate(labelControl9);
      TranslationService.Translate(enableStorageOfOcrFilesLabel);

      //Translate buttons
      btnCancel.Text = TranslationService.Translate(TranslationKeys.Abbrechen);

      TranslationService.Translate(btnAdditionalContactForm);
      TranslationService.Translate(btnAdvancedOptionsAdminTab);
      TranslationService.Translate(btnCompletionControl);
      TranslationService.Translate(btnCompletionImageFile);
      TranslationService.Translate(btnCustomJalretorWorkflow);
      TranslationService.Translate(btnCustomForm);
      TranslationService.Translate(btnCustomOcr);
      TranslationService.Translate(btnCustomProcessingLog);
      // Key-based, unlike the neighbouring buttons, so the designer text is not the lookup source.
      btnCustomSettings.Text = TranslationService.Translate(TranslationKeys.Benutzerdefiniert_Einstellungen);
      TranslationService.Translate(btnExecuteMasterDataImport);
      TranslationService.Translate(btnExportConditions);
      TranslationService.Translate(btnExportMainRun);
      TranslationService.Translate(btnIgnorePageInOcr);
      TranslationService.Translate(btnIgnorePageInRecognition);
      TranslationService.Translate(btnLineItemControl);
      TranslationService.Translate(btnOk);
      TranslationService.Translate(btnOnKeyPress);
      TranslationService.Translate(btnOnLeaveField);
      TranslationService.Translate(btnPostDocumentLoading);
      TranslationService.Translate(btnPostProcessing);
      TranslationService.Translate(btnPostRecognition);
      TranslationService.Translate(btnPreBatchProcessing);
      TranslationService.Translate(btnPreDocumentLoading);
      TranslationService.Translate(btnPreExportFileProcessing);
      TranslationService.Translate(btnPreInputFileProcessing);
      TranslationService.Translate(btnTrainingTab);
      TranslationService.Translate(lblProfileName);
      TranslationService.Translate(customJalretorExportButton);
      TranslationService.Translate(mainDataSyncDefinitionButton);

      TranslationService.Translate(xtraTabControl1);
      TranslationService.Translate(xtraTabPageSonstiges);
      TranslationService.Translate(xtraTabPageAdmin);
      TranslationService.Translate(panel1);
      TranslationService.Translate(panel2);
      TranslationService.Translate(pnlFreeform);
      TranslationService.Translate(panel5);
      TranslationService.Translate(panel6);
      TranslationService.Translate(xtraTabPageCompletion);
      TranslationService.Translate(xtraTabPageExport);
      TranslationService.Translate(xtraTabPageInputSDK);
      TranslationService.Translate(xtraTabPageOcr);
      TranslationService.Translate(xtraTabPageRecognitionSDK);
      TranslationService.Translate(xtraTabPageSDK);
      TranslationService.Translate(xtraTabPageTrainingSDK);
      TranslationService.Translate(xtraTabPageStorage);
      TranslationService.Translate(developerXtraTabControl);
      TranslationService.Translate(mainDataXtraTabPage);
      TranslationService.Translate(showMagnifierlabelControl);


      // The current text is both the key and the fallback, so the German designer text stays when
      // no translation exists.
      btnCreateSendergroups.Text = TranslationService.Translate(btnCreateSendergroups.Text, btnCreateSendergroups.Text);

      // Fetched once and applied to all six on/off pairs, replacing the designer's "Ein"/"Aus"
      // captions.
      string lAn = TranslationService.Translate(TranslationKeys.An, "An");
      string lAus = TranslationService.Translate(TranslationKeys.Aus, "Aus");

      rbEnableStorageOfOcrFilesEnabledButton.Text = lAn;
      rbEnableStorageOfOcrFilesDisabledButton.Text = lAus;

      rbShowMagnifierEnabled.Text = lAn;
      rbShowMagnifierDisabled.Text = lAus;

      rbEnableBayes.Text = lAn;
      rbDisableBayes.Text = lAus;

      rbFreeFormDisabled.Text = lAus;
      rbFreeFormEnabled.Text = lAn;

      rbMultiOcrEnabled.Text = lAn;
      rbMultiOcrDisabled.Text = lAus;

      rbSaveUserActionsEnabled.Text = lAn;
      rbSaveUSerActionsDisabled.Text = lAus;

      // The direction control translates its own children. The two tab captions come from keys
      // rather than from the control overload.
      documentDirectionConfigControl.Translate();
      xtraTabPageDocumentDirectionConfiguration.Text = TranslationService.Translate(TranslationKeys.Dokumentenrichtung);
      xtraTabPageMasterDataRecognitionConfiguration.Text = TranslationService.Translate(TranslationKeys.Adressatenermittlung);
    }
    #endregion constructors

    #region properties
    /// <summary>
    /// Read by the host after CloseAndCollectProfileAdvancedOptions. It is null before Initialize
    /// and after an Initialize call with a null profile.
    /// </summary>
    public Profile ClonedProfile
    {
      get { return _clonedProfile; }
    }

    /// <summary>
    /// Initialize clears this to null; only external code fills it through the setter.
    /// </summary>
    public AddressConnectionConfiguration ClonedAddressConnection4Sender
    {
      get { return _clonedAddressConnection4Sender; }
      set { _clonedAddressConnection4Sender = value; }
    }

    /// <summary>
    /// Same handling as the sender configuration: cleared by Initialize, set only from outside.
    /// </summary>
    public AddressConnectionConfiguration ClonedAddressConnection4Receiver
    {
      get { return _clonedAddressConnection4Receiver; }
      set { _clonedAddressConnection4Receiver = value; }
    }

    /// <summary>
    /// Same field Initialize assigns from its profilEditingControl argument.
    /// </summary>
    public ProfilEditingControl ProfileEditingControl
    {
      get { return _profileEditingControl; }
      set { _profileEditingControl = value; }
    }
    #endregion properties

    #region public methods

    /// <summary>
    /// The order matters: the clone is created before any selection is set, because setting combo
    /// indexes and radio states raises handlers that write into the clone. Custom tabs are
    /// initialized last, so they receive the finished clone.
    /// </summary>
    public void Initialize(Profile profile, AddressConnectionConfiguration addressConnectionSupplier, 
      ProfilEditingControl profilEditingControl, AddressConnectionConfiguration addressConnectionDebitor)
    {
      // Re-evaluated on every call, so the expert panel follows the current user even when the
      // control is reused.
      pnlExpertVersion.Visible = CurrentUserHelper.IsCurrentUserRoot;
      _profileEditingControl = profilEditingControl;

      // Clearing first means a null profile leaves ClonedProfile null after the early return
      // below.
      _clonedProfile = null;
      _originalProfile = profile;

      _clonedAddressConnection4Sender = null;
      _clonedAddressConnection4Receiver = null;

      // Combo lists, radio states and labels keep whatever a previous call left in them.
      if (_originalProfile == null)
        return;

      // Read from the original profile with a default of false, so both Jalretor buttons stay
      // hidden unless the custom setting is present and true.
      bool lCanUseJalretor = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_JALRETOR, false);
      customJalretorExportButton.Visible = lCanUseJalretor;
      btnCustomJalretorWorkflow.Visible = lCanUseJalretor;

      if (_originalProfile != null)
      {
        // All five child controls receive this same instance, so their edits and this control's
        // handlers land on one shared copy.
        _clonedProfile = (Profile)_originalProfile.Clone();
        documentDirectionConfigControl.Initialize(_clonedProfile);
        addresseeDeterminationConfigControl.Initialize(_clonedProfile);
        workflowStationConfigControl1.Initialize(_clonedProfile);
        fileImportAdminControl1.Initialize(_clonedProfile);
        fileExportAdminControl1.Initialize(_clonedProfile);
      }

      // For example, DisplayName "Invoices" and Name "inv" shows "Invoices (inv)".
      lblProfileName.Text = string.Format("{0} ({1})", _clonedProfile.DisplayName, _clonedProfile.Name);

      // Both lists are fetched anew on each call, so scripts or assemblies added meanwhile appear.
      IList<Script> lScripts = WorkingObject.MainManager.ScriptManagement.GetAllScriptObjects();
      List<LearningAssembly> lAssemblies = WorkingObject.MainManager.AssemblyManager.GetAllAssemblyObjects();
      
      // Cleared so that repeated Initialize calls do not duplicate entries.
      cmbAcrchiveLinkAssemblyId.Items.Clear();

      cmbScript.Items.Clear();

      foreach (LearningAssembly lAssembly in lAssemblies)
      {
        cmbAcrchiveLinkAssemblyId.Items.Add(lAssembly);
      }

      foreach (Script s in lScripts)
      {
        cmbScript.Items.Add(s);
      }

      // The placeholder string is appended after all assemblies, so it is always the last item and
      // the default selection.
      cmbAcrchiveLinkAssemblyId.Items.Add(TranslationService.Translate(TranslationKeys.Keine_Assembly, "keine Assembly"));
      LearningAssembly lSelectedAssembly = null;

      // A negative id skips the search. If several assemblies share the id, the last one wins.
      if (_clonedProfile.ArchiveLinkAssemblyId >= 0)
      {
        foreach (LearningAssembly lAssembly in lAssemblies)
        {
          if (lAssembly.Id == _clonedProfile.ArchiveLinkAssemblyId)
            lSelectedAssembly = lAssembly;
        }
      }

      // Setting the selection raises SelectedIndexChanged. For example, with 3 assemblies and no
      // match, index 3 (the placeholder) is selected and the handler writes ArchiveLinkAssemblyId
      // = 0 into the clone.
      if (lSelectedAssembly != null)
        cmbAcrchiveLinkAssemblyId.SelectedItem = lSelectedAssembly;
      else
        cmbAcrchiveLinkAssemblyId.SelectedIndex = cmbAcrchiveLinkAssemblyId.Items.Count-1;

      // Placeholder is last here too; when it is selected, the script handler writes ScriptId =
      // -1.
      cmbScript.Items.Add(TranslationService.Translate(TranslationKeys.Kein_Script, "kein Script"));
      Script lSelectedScript = null;

      if (_clonedProfile.ScriptId >= 0)
      {
        foreach (Script s in lScripts)
        {
          if (s.Id == _clonedProfile.ScriptId)
            lSelectedScript = s;
        }
      }

      if (lSelectedScript != null)
        cmbScript.SelectedItem = lSelectedScript;
      else
        cmbScript.SelectedIndex = cmbScript.Items.Count - 1;

      // Each pair sits in its own panel, and both buttons are set explicitly. Their CheckedChanged
      // handlers fire and write the same value back into the clone.
      rbFreeFormEnabled.Checked = _clonedProfile.EnableFreeFormRecognition;
      rbFreeFormDisabled.Checked = !_clonedProfile.EnableFreeFormRecognition;

      rbMultiOcrEnabled.Checked = _clonedProfile.MultipleOcrSources;
      rbMultiOcrDisabled.Checked = !_clonedProfile.MultipleOcrSources;

      rbEnableStorageOfOcrFilesDisabledButton.Checked = !_clonedProfile.StoreOcrFiles;
      rbEnableStorageOfOcrFilesEnabledButton.Checked = _clonedProfile.StoreOcrFiles;

      rbShowMagnifierDisabled.Checked = !_clonedProfile.EnableMagnifier;
      rbShowMagnifierEnabled.Checked = _clonedProfile.EnableMagnifier;

      rbSaveUserActionsEnabled.Checked = _clonedProfile.HelpImprove;
      rbSaveUSerActionsDisabled.Checked = !_clonedProfile.HelpImprove;

      rbEnableBayes.Checked = _clonedProfile.EnableBayes;
      rbDisableBayes.Checked = !_clonedProfile.EnableBayes;

      // The OCR combo is editable only by root. It holds two fixed entries whose indexes 0 and 1
      // map to plugin types in cmbOCRPlugin_SelectedIndexChanged.
      var isCurrentUserRoot = CurrentUserHelper.IsCurrentUserRoot;
      cmbOCRPlugin.Enabled = isCurrentUserRoot;
      cmbOCRPlugin.Items.Clear();
      cmbOCRPlugin.Items.Add("Kofax OmniPage OCR SDK");
      cmbOCRPlugin.Items.Add("QuickPDF | Textbasierte PDF");

      // Clear left the index at -1, so this selection raises the handler. A null plugin therefore
      // becomes a new QuickPdfLibraryPlugin on the clone.
      if (_clonedProfile.OcrPlugin == null)
      {
        cmbOCRPlugin.SelectedIndex = cmbOCRPlugin.Items.Count - 1;
      }
      else
      {
        // The type is compared exactly, so subclasses do not match. Any plugin type other than
        // NuanceOcrPlugin and QuickPdfLibraryPlugin shows as entry 0, and the selection handler
        // replaces it with a new NuanceOcrPlugin.
        if (_clonedProfile.OcrPlugin.GetType() == typeof(NuanceOcrPlugin))
          cmbOCRPlugin.SelectedIndex = 0;
        else if (_clonedProfile.OcrPlugin.GetType() == typeof(QuickPdfLibraryPlugin))
          cmbOCRPlugin.SelectedIndex = 1;
        else
          cmbOCRPlugin.SelectedIndex = 0;
      }

      // Second pass that selects the script by position, looking only at Script items. For
      // example, with items [Script id 4, Script id 7, placeholder] and ScriptId 7, iToSelect
      // becomes 1; with no match it stays 2, the placeholder.
      int iProfileScriptId = _clonedProfile.ScriptId;
      int iToSelect = cmbScript.Items.Count - 1;
      int iScriptCounter = 0;
      foreach (var scriptsItem in cmbScript.Items)
      {
        if (scriptsItem.GetType() == typeof(Script))
        {
          if (((Script) scriptsItem).Id == iProfileScriptId)
          {
            iToSelect = iScriptCounter;
          }
        }
        iScriptCounter++;
      }
      cmbScript.SelectedIndex = iToSelect;

      // Same positional scan for assemblies, reusing the script variables; the final index again
      // defaults to the placeholder.
      iProfileScriptId = _clonedProfile.ArchiveLinkAssemblyId;
      iToSelect = cmbAcrchiveLinkAssemblyId.Items.Count - 1;
      iScriptCounter = 0;
      foreach (var scriptsItem in cmbAcrchiveLinkAssemblyId.Items)
      {
        if (scriptsItem.GetType() == typeof (LearningAssembly))
        {
          if (((LearningAssembly) scriptsItem).Id == iProfileScriptId)
          {
            iToSelect = iScriptCounter;
          }
        }
        iScriptCounter++;
      }
      cmbAcrchiveLinkAssemblyId.SelectedIndex = iToSelect;

      rbEnableBayes.Checked = _clonedProfile.EnableBayes;

      // Runs after all profile-bound selections, so the admin tabs receive the clone in its
      // initialized state.
      InitializeCustomTabs();
    }
    #endregion

    #region event methods

    /// <summary>
    /// Wired only to the "on" button. Its Checked state also changes when "off" is clicked, so both
    /// choices pass through this handler.
    /// </summary>
    private void rmFreeFormEnabled_CheckedChanged(object sender, EventArgs e)
    {
      if (rbFreeFormEnabled.Checked)
        _clonedProfile.EnableFreeFormRecognition = true;
      else
        _clonedProfile.EnableFreeFormRecognition = false;
    }

    /// <summary>
    /// The placeholder is a string, not a LearningAssembly, so selecting it stores 0.
    /// </summary>
    private void cmbAcrchiveLinkAssemblyId_SelectedIndexChanged(object sender, EventArgs e)
    {
      LearningAssembly lAssembly = cmbAcrchiveLinkAssemblyId.SelectedItem as LearningAssembly;
      if (lAssembly != null)
      {
        _clonedProfile.ArchiveLinkAssemblyId = lAssembly.Id;
      }
      else
        _clonedProfile.ArchiveLinkAssemblyId = 0;
    }

    /// <summary>
    /// -1 marks "no script", which the ScriptId &gt;= 0 test in Initialize treats as none.
    /// </summary>
    private void cmbScript_SelectedIndexChanged(object sender, EventArgs e)
    {
      Script lScript = cmbScript.SelectedItem as Script;
      if (lScript != null)
      {
        _clonedProfile.ScriptId = lScript.Id;
      }
      else
        _clonedProfile.ScriptId = -1;
    }

    /// <summary>
    /// The plugin is replaced only when its type differs from the chosen entry. Re-selecting the
    /// same entry keeps the existing plugin object and its settings. Index -1 changes nothing.
    /// </summary>
    private void cmbOCRPlugin_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (cmbOCRPlugin.SelectedIndex == 0)
      {
        if (_clonedProfile.OcrPlugin == null || _clonedProfile.OcrPlugin.GetType() != typeof(NuanceOcrPlugin))
          _clonedProfile.OcrPlugin = new NuanceOcrPlugin();
      }
      else if (cmbOCRPlugin.SelectedIndex == 1)
      {
        if (_clonedProfile.OcrPlugin == null || _clonedProfile.OcrPlugin.GetType() != typeof(QuickPdfLibraryPlugin))
          _clonedProfile.OcrPlugin = new QuickPdfLibraryPlugin();
      }
    }

    /// <summary>
    /// The clone is simply left behind; the original profile was never edited here.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      WorkingObject.Instance.LearningForm.CloseProfileAdvancedOptions();
    }

    /// <summary>
    /// Validate first, then let the three child controls apply their pending changes, then let the
    /// host collect. Any exception is shown through HandleException, and the control stays open.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
      try
      {
        // False only when a tolerance is out of range and the user chose to correct it.
        if (!ValidateProfile(ClonedProfile))
        {
          _log.WarnFormatOrConsole("ValidateProfile=false");
          return;
        }

        workflowStationConfigControl1.ApplyChanges();
        fileImportAdminControl1.ApplyChanges();
        fileExportAdminControl1.ApplyChanges();

        WorkingObject.Instance.LearningForm.CloseAndCollectProfileAdvancedOptions();
      }
      catch (Exception ex)
      {
        HandleException(ex);
      }
    }

    /// <summary>
    /// Validierung muss hier geschehen; da hier die Profil-Objekt-Referenz zur Verfügung steht
    /// </summary>
    private bool ValidateProfile(Profile profile)
    {
      // Each tolerance must stay below 1.0. For example, a ProductTolerance of 1.5 is listed in
      // the message and makes the result false. The defaults of 0.03 and 0.019 apply when a
      // setting is missing, and both pass.
      bool rtn = true;

      StringBuilder sbWrongValues = new StringBuilder();
      sbWrongValues.AppendLine("Die nachfolgenden Werte sind nicht in Ordnung und müssen überprüft werden. Möchten Sie die Fehler beheben?");
      decimal catastropheThreshold = 1.0m;

      decimal productTolerance = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.Validation_ProductTolerance, 0.03m);
      if (productTolerance >= catastropheThreshold)
      {
        sbWrongValues.AppendFormat("* Validation_ProductTolerance={0}", productTolerance);
        sbWrongValues.AppendLine();
        rtn = false;
      }

      decimal sumTolerance = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.Validation_SumTolerance, 0.019m);
      if (sumTolerance >= catastropheThreshold)
      {
        sbWrongValues.AppendFormat("* Validation_SumTolerance={0}", sumTolerance);
        sbWrongValues.AppendLine();
        rtn = false;
      }

      // The dialog asks whether the user wants to fix the values. Yes keeps false, so Apply stops.
      // No accepts the values and continues.
      if (rtn == false)
      {
        string dialogText = sbWrongValues.ToString();
        DialogResult result = MessageBoxAdapter.Show(dialogText, "?", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        if (result == DialogResult.No)
        {
          rtn = true;
        }
      }

      return rtn;
    }

    /// <summary>
    /// Edits a copy of the clone's custom settings; the clone's dictionary is replaced only when
    /// the dialog returns OK.
    /// </summary>
    private void btnCustomSettings_Click(object sender, EventArgs e)
    {
      try
      {
        using (var lForm = new frmDictionary())
        {
          // Spaces become underscores after trimming, for example " My Profile " gives
          // "ProfileSettings_My_Profile".
          lForm.Context = "ProfileSettings_" + _clonedProfile.DisplayName.Trim().Replace(" ", "_");
          var lProfileSettings = _clonedProfile.CustomSettings.Clone();
          lForm.Initialize(lProfileSettings, null);
          lForm.Size = new Size(550,700);
          if (lForm.ShowDialog() == DialogResult.OK)
          {
            _clonedProfile.CustomSettings = lForm.Dictionary;
          }
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    /// <summary>
    /// Opens the multi-type chooser for post processing. If the chooser fails, the previous list is
    /// kept.
    /// </summary>
    private void btnPostProcessing_Click(object sender, EventArgs e)
    {
      _clonedProfile.PostProcessingTypeNames = ShowChooseType(
        _clonedProfile.PostProcessingTypeNames, typeof(IPostProcessing), false);
    }

    /// <summary>
    /// Both MultiOcr handlers read the "on" button, so whichever one fires, the stored value is the
    /// same.
    /// </summary>
    private void rmMultiOcrEnabled_CheckedChanged(object sender, EventArgs e)
    {
        _clonedProfile.MultipleOcrSources = rbMultiOcrEnabled.Checked;
    }

    private void rmMultiOcrDisabled_CheckedChanged(object sender, EventArgs e)
    {
        _clonedProfile.MultipleOcrSources = rbMultiOcrEnabled.Checked;
    }

    /// <summary>
    /// Both user-action handlers read the "on" button, so both events store the same value.
    /// </summary>
    private void rbSaveUserActionsEnabled_CheckedChanged(object sender, EventArgs e)
    {
       _clonedProfile.HelpImprove = rbSaveUserActionsEnabled.Checked;
    }

    private void rbSaveUSerActionsDisabled_CheckedChanged(object sender, EventArgs e)
    {
      _clonedProfile.HelpImprove = rbSaveUserActionsEnabled.Checked;
    }

    /// <summary>
    /// Selects the document direction tab when the control loads, overriding the file import tab
    /// chosen in the designer. Errors here are only logged.
    /// </summary>
    private void ProfileAdvandedOptionsControl_Load(object sender, EventArgs e)
    {
      try
      {
        if (!DesignMode && !DebugTools.IsVisualStudio)
        {
          xtraTabControl1.SelectedTabPage = xtraTabPageDocumentDirectionConfiguration;
        }
      }
      catch (Exception exception)
      {
        _log.Error(exception);
      }
    }

    /// <summary>
    /// List of export batch-run types; on failure the old list stays.
    /// </summary>
    private void btnExportMainRun_Click(object sender, EventArgs e)
    {
      _clonedProfile.ExportMainRunTypeNames = ShowChooseType(
        _clonedProfile.ExportMainRunTypeNames, typeof(IExportMainRunProcessing), false);
    }

    /// <summary>
    /// These Jalretor handlers are reachable only when Initialize made their buttons visible.
    /// </summary>
    private void customJalretorExportButton_Click(object sender, EventArgs e)
    {
      _clonedProfile.CustomJalretorExportTypeNames = ShowChooseType(
        _clonedProfile.CustomJalretorExportTypeNames, typeof(ICustomJalretorExport), false);
    }

    private void btnCustomJalretorWorkflow_Click(object sender, EventArgs e)
    {
      _clonedProfile.CustomJalretorWorkflowStepLogicTypeNames = ShowChooseType(
        _clonedProfile.CustomJalretorWorkflowStepLogicTypeNames, typeof (IJalretorWorkflowStepLogic), false);
    }

    /// <summary>
    /// In a two-button group, the "on" state and the negated "off" state agree, so either handler
    /// stores the same value.
    /// </summary>
    private void enableStorageOfOcrFilesEnabled_CheckedChanged(object sender, EventArgs e)
    {
      _clonedProfile.StoreOcrFiles = rbEnableStorageOfOcrFilesEnabledButton.Checked;
    }

    private void enableStorageOfOcrFilesDisabled_CheckedChanged(object sender, EventArgs e)
    {
      _clonedProfile.StoreOcrFiles = !rbEnableStorageOfOcrFilesDisabledButton.Checked;
    }

    private void showMagnifierEnabledRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      _clonedProfile.EnableMagnifier = rbShowMagnifierEnabled.Checked;
    }

    /// <summary>
    /// Negates its own button, which equals the "on" button's state within the pair.
    /// </summary>
    private void showMagnifierDisabledRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      _clonedProfile.EnableMagnifier = !rbShowMagnifierDisabled.Checked;
    }

    private void rbEnableBayes_CheckedChanged(object sender, EventArgs e)
    {
      _clonedProfile.EnableBayes = rbEnableBayes.Checked;
    }

    /// <summary>
    /// Reads the "on" button like its partner, so both events store the same value.
    /// </summary>
    private void rbDisableBayes_CheckedChanged(object sender, EventArgs e)
    {
      _clonedProfile.EnableBayes = rbEnableBayes.Checked;
    }

    /// <summary>
    /// The chooser lists only types from the two line-item control assemblies. Only the first
    /// selected name is kept, and ElementAtOrDefault gives null when nothing is selected.
    /// </summary>
    private void btnLineItemControl_Click(object sender, EventArgs e)
    {
      try
      {
        using (var frm = new frmChooseType())
        {
          var assemblies = new List<Assembly>();
          assemblies.Add(typeof (LineItemTaxCompletionControl).Assembly);
          assemblies.Add(typeof(LineItemCompletionControl).Assembly);
          frm.Initialize(_clonedProfile.CompletionLineItemControl, typeof (ILineItemCompletionControl),
            assemblies);
          if (frm.ShowDialog() == DialogResult.OK)
          {
            _clonedProfile.CompletionLineItemControl = frm.SelectedFullTypeNames.ElementAtOrDefault(0);
          }
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    /// <summary>
    /// Offers ICustomTrainingTab types from this assembly and from the assembly of
    /// CustomSettingListControl2, and stores the full selection in chooser order.
    /// </summary>
    private void btnTrainingTab_Click(object sender, EventArgs e)
    {
      try
      {
        using (var frm = new frmChooseType())
        {
          var learningToolAssembly = GetType().Assembly;
          var learningAssembly = typeof(CustomSettingListControl2).Assembly;
          frm.Initialize(_clonedProfile.TrainingTabControls, typeof(ICustomTrainingTab), new List<Assembly>(){ learningToolAssembly, learningAssembly });
          if (frm.ShowDialog() == DialogResult.OK)
          {
            _clonedProfile.TrainingTabControls = frm.SelectedFullTypeNames;
          }
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    /// <summary>
    /// Pre-input batch types; the list overload keeps the old list on failure.
    /// </summary>
    private void btnPreBatchProcessing_Click(object sender, EventArgs e)
    {
      _clonedProfile.PreInputBatchTypeNames = ShowChooseType(
        _clonedProfile.PreInputBatchTypeNames, typeof(IPreInputBatchProcessing), false);
    }

    private void btnPreInputFileProcessing_Click(object sender, EventArgs e)
    {
      _clonedProfile.PreInputFileTypeNames = ShowChooseType(
        _clonedProfile.PreInputFileTypeNames, typeof(IPreInputFileProcessing), false);
    }

    private void btnPreExportFileProcessing_Click(object sender, EventArgs e)
    {
      _clonedProfile.PreExportFileTypeNames = ShowChooseType(
        _clonedProfile.PreExportFileTypeNames, typeof(IPreExportFileProcessing), false);
    }

    private void btnExportConditions_Click(object sender, EventArgs e)
    {
      _clonedProfile.PreExportFileConditionTypeNames = ShowChooseType(
        _clonedProfile.PreExportFileConditionTypeNames, typeof(IPreExportFileProcessingCondition), false);
    }

    /// <summary>
    /// The four completion event lists all use ICompletionEvents as the filter type but are stored
    /// in separate properties.
    /// </summary>
    private void btnPreDocumentLoading_Click(object sender, EventArgs e)
    {
      _clonedProfile.CompletionDocumentLoadingEvents = ShowChooseType(
          _clonedProfile.CompletionDocumentLoadingEvents, typeof(ICompletionEvents), false);
    }

    private void preDocumentSaving_Click(object sender, EventArgs e)
    {
      _clonedProfile.CompletionDocumentSavingEvents = ShowChooseType(
          _clonedProfile.CompletionDocumentSavingEvents, typeof(ICompletionEvents), false);
    }

    private void btnOnKeyPress_Click(object sender, EventArgs e)
    {
      _clonedProfile.CompletionOnKeyPressEvents = ShowChooseType(
          _clonedProfile.CompletionOnKeyPressEvents, typeof(ICompletionEvents), false);
    }

    private void btnOnLeaveField_Click(object sender, EventArgs e)
    {
      _clonedProfile.CompletionFieldLeavingEvents = ShowChooseType(
          _clonedProfile.CompletionFieldLeavingEvents, typeof(ICompletionEvents), false);
    }

    /// <summary>
    /// Single-type overload, so the result is one type name string rather than a list.
    /// </summary>
    private void btnCustomForm_Click(object sender, EventArgs e)
    {
      _clonedProfile.CompletionCustomInfoControl = ShowChooseType(
        _clonedProfile.CompletionCustomInfoControl, typeof(ICustomInfoCompletion));
    }

    private void btnCompletionControl_Click(object sender, EventArgs e)
    {
      _clonedProfile.CompletionControl = ShowChooseType(
        _clonedProfile.CompletionControl, typeof (ICompletionLayout));
    }

    /// <summary>
    /// Single-type choice; a chooser failure stores an empty string.
    /// </summary>
    private void btnCustomOcr_Click(object sender, EventArgs e)
    {
      _clonedProfile.CustomOcrTypeName = ShowChooseType(_clonedProfile.CustomOcrTypeName, typeof(IOcrRecognition));
    }

    private void btnAdditionalContactForm_Click(object sender, EventArgs e)
    {
      _clonedProfile.AdditionalContactInformationControl = ShowChooseType(_clonedProfile.AdditionalContactInformationControl,
        typeof(IAdditionalContactInformationControl));
    }

    private void btnPostDocumentLoading_Click(object sender, EventArgs e)
    {
      _clonedProfile.CompletionPostDocumentLoadingEvents = ShowChooseType(
          _clonedProfile.CompletionPostDocumentLoadingEvents, typeof(ICompletionEvents), false);
    }

    private void btnCompletionImageFile_Click(object sender, EventArgs e)
    {
      _clonedProfile.GetCompletionImageFileTypeName = ShowChooseType(
          _clonedProfile.GetCompletionImageFileTypeName, typeof(IGetCompletionImageFile));
    }

    /// <summary>
    /// The recognition and OCR ignore-page handlers each store one type name, in separate
    /// properties.
    /// </summary>
    private void btnIgnorePageInRecognition_Click(object sender, EventArgs e)
    {
      _clonedProfile.IgnorePageInRecognitionTypeName = ShowChooseType(
          _clonedProfile.IgnorePageInRecognitionTypeName, typeof(IIgnorePageInRecognition));
    }

    private void btnIgnorePageInOcr_Click(object sender, EventArgs e)
    {
      _clonedProfile.IgnorePageInOcrTypeName = ShowChooseType(
          _clonedProfile.IgnorePageInOcrTypeName, typeof(IIgnorePageInOcr));
    }

    private void btnPostRecognition_Click(object sender, EventArgs e)
    {
      _clonedProfile.PostRecognitionTypeNames = ShowChooseType(
          _clonedProfile.PostRecognitionTypeNames, typeof(IPostRecognition), false);
    }

    private void btnCustomProcessingLog_Click(object sender, EventArgs e)
    {
      _clonedProfile.CustomProcessingLogTypeNames = ShowChooseType(
        _clonedProfile.CustomProcessingLogTypeNames, typeof (IProcessingLog), false);
    }

    /// <summary>
    /// The stored list is what ExecuteMasterDataImport runs.
    /// </summary>
    private void mainDataSyncDefinitionButton_Click(object sender, EventArgs e)
    {
      _clonedProfile.SyncMasterDataTypeNames = ShowChooseType(
        _clonedProfile.SyncMasterDataTypeNames, typeof(ISyncMasterData), false);
    }

    private void btnReferenceSystemTableCreation_Click(object sender, EventArgs e)
    {
      _clonedProfile.ReferenceSystemTableCreationTypeNames = ShowChooseType(
        _clonedProfile.ReferenceSystemTableCreationTypeNames, typeof(IReferenceSystemTableCreation), false);
    }

    private void btnPreBookingTableSelection_Click(object sender, EventArgs e)
    {
      _clonedProfile.PreBookingTableSelectionTypeNames = ShowChooseType(
        _clonedProfile.PreBookingTableSelectionTypeNames, typeof(IPreBookingTableSelection), false);
    }

    /// <summary>
    /// select one type
    /// </summary>
    private string ShowChooseType(string selectedValue, Type type)
    {
      // On an exception the error is shown and string.Empty is returned, and callers assign it, so
      // the setting is emptied.
      try
      {
        return new frmChooseTypeFactory().ShowChooseType(selectedValue, type);
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
      return string.Empty;
    }

    /// <summary>
    /// select list of types
    /// </summary>
    private List<string> ShowChooseType(List<string> selectedValues, Type type, bool singleMode = false)
    {
      // On an exception the given list is returned unchanged, so callers keep their previous
      // setting.
      try
      {
        return new frmChooseTypeFactory().ShowChooseType(selectedValues, type);
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
      return selectedValues;
    }

    /// <summary>
    /// Runs the import for the type names on the clone, including choices not yet applied.
    /// </summary>
    private void btnExecuteMasterDataImport_Click(object sender, EventArgs e)
    {
      try
      {
        ExecuteMasterDataImport(_clonedProfile.SyncMasterDataTypeNames);
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    /// <summary>
    /// Asks for confirmation, then runs each configured ISyncMasterData type against the clone
    /// under a splash screen and reports the elapsed time. An empty or null list only shows a
    /// warning.
    /// </summary>
    private void ExecuteMasterDataImport(List<string> syncMasterDataTypeNames)
    {

      String lAchtung = TranslationService.Translate(TranslationKeys.Achtung, "Achtung");

      // ein Frage dahin ausführen
      if (syncMasterDataTypeNames != null && syncMasterDataTypeNames.Count > 0)
      {

        string lText = TranslationService.Translate(TranslationKeys.Import_warten_und_ausführen, "Achtung dieser Vorgang kann mehrere Minuten dauern. Währenddessen ist die Anwendung nicht zu verwenden!. Wollen Sie den Import ausführen?");

        // Yes runs the import; No returns without any further message.
        if (MessageBoxAdapter.Show(lText, lAchtung, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
          MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
        {


          // The wait cursor is restored only after the loop finishes without an exception.
          Cursor lOldCursor = Cursor.Current;
          Cursor.Current = Cursors.WaitCursor;

          Stopwatch stopWatch = new Stopwatch();
          stopWatch.Start();
          try
          {
            // Closed in the finally block, so the splash disappears even when a type fails.
            LoadingSplashScreen.ShowSplashScreen();

            var lTranslationService = Kernel.Instance.Get<ITranslationService>();
            var lWaitText = lTranslationService.Translate(TranslationKeys.Bitte_warten_Sie_einen_Moment, "Bitte warten Sie einen Moment.");
            LoadingSplashScreen.SetStatus(lWaitText);

            IAssemblyService lAssemblyService = Kernel.Instance.Get<IAssemblyService>();

            // Types run in stored order. The first failure is wrapped with its type name and
            // rethrown, which stops the remaining types and skips the success message; the
            // caller's HandleException shows it.
            foreach (string syncMasterDataType in syncMasterDataTypeNames)
            {
              LoadingSplashScreen.SetStatus(lWaitText);
              _log.InfoFormat("SyncMasterDataTypeNames {0}", syncMasterDataType);
              try
              {
                // A type that cannot be created comes back null and is turned into an exception.
                ISyncMasterData syncMasterDataService = lAssemblyService.GetInterfaceObject<ISyncMasterData>(syncMasterDataType);
                if (syncMasterDataService == null)
                {
                  throw new ArgumentNullException(TranslationService.Translate(TranslationKeys.Fehler_ISyncMasterData, "Fehler. ISyncMasterData Typ konnte nicht erstellt werden"));
                }
                // Runs with the cloned profile and null as the second argument; a result with
                // errors becomes an exception carrying its error text.
                var lResult = syncMasterDataService.Run(_clonedProfile, null);
                if (lResult.HasErrors)
                {
                  throw new OperationCanceledException(lResult.GetErrorText());
                }
              }
              catch (Exception lException)
              {
                throw new Exception(TranslationService.Translate(TranslationKeys.Fehler_in_ISyncMasterData, "Fehler in ISyncMasterData") + " " + syncMasterDataType, lException);
              }
            }
            

            stopWatch.Stop();
            Cursor.Current = lOldCursor;
          }
          finally
          {
            LoadingSplashScreen.CloseForm(false);
          }
          
          // The duration comes from the stopwatch's total seconds, converted by
          // HumanReadableTimeDuration.
          string lMessageBoxString = String.Format(TranslationService.Translate(TranslationKeys.Datenabgleich_erfolgreich_abgeschlissen, "Datenabgleich erfolgreich abgeschlossen! Dauer: {0}"), HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopWatch.Elapsed.TotalSeconds));
          String lCaption = TranslationService.Translate(TranslationKeys.Datenabgleich_erfolgreich, "Datenabgleich erfolgreich");
          MessageBoxAdapter.Show(lMessageBoxString, lCaption,
            MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
            MessageBoxOptions.DefaultDesktopOnly);

        }

        return;
      }

      // Reached when no import type is configured.
      string lMessageBoxString1 = TranslationService.Translate(TranslationKeys.Keine_Schnittstelle_definiert, "Keine Schnittstelle definiert!");
      MessageBoxAdapter.Show(lMessageBoxString1, lAchtung,
        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
        MessageBoxOptions.DefaultDesktopOnly);
     
    }

    /// <summary>
    /// Reads the admin tab list from WorkingObject.ChosenProfile, not from the clone. The built-in
    /// import and export control names are removed from that list object itself, because those tabs
    /// already exist in the designer.
    /// </summary>
    private void InitializeCustomTabs()
    {
      List<string> lAdminTabControls = WorkingObject.ChosenProfile.AdminTabControls;
      if (lAdminTabControls != null && lAdminTabControls.Count > 0)
      {
        lAdminTabControls.Remove(typeof(FileImportAdminControl).FullName);
        lAdminTabControls.Remove(typeof(FileExportAdminControl).FullName);

        IAssemblyService lAssemblyService = Kernel.Instance.Get<IAssemblyService>();

        foreach (string lAdminTabControlType in lAdminTabControls)
        {
          // einlesen die Klasseninstanz
          try
          {
            // An instance is resolved on every call. If its type already has a tab, this new
            // instance only serves for the type comparison.
            IAdminTab lAdminTab = lAssemblyService.GetInterfaceObject<IAdminTab>(lAdminTabControlType);

            Type adminTabType = lAdminTab.GetType();

            // if the AdminUserControl with the this type is not inside _adminTabs (is no real singleton on purpose), add it
            if (_adminTabs.All(c => c.GetType() != adminTabType))
            {
              // The first instance of a type gets a new auto-scrolling tab page with its
              // translated TabPageName.
              Control lControl = lAdminTab as Control;
              if (lControl == null)
              {
                _log.WarnFormat("IAdminTab is no Control {0}", lAdminTab);
                // Skipped without being added to _adminTabs, so the same type is tried again on
                // the next call.
                continue;
              }

              _adminTabs.Add(lAdminTab);

              XtraTabPage lXtraTabPage = new XtraTabPage();
              lXtraTabPage.Text = TranslationService.Translate(lAdminTab.TabPageName);
              lXtraTabPage.AutoScroll = true;
              lControl.Dock = DockStyle.Fill;

              if(lControl is ScrollableControl)
              {
                (lControl as ScrollableControl).AutoScroll = true;
              }

              lXtraTabPage.Controls.Add(lControl);
              xtraTabControl1.TabPages.Add(lXtraTabPage);
            }
            else
            {
              // The stored instance keeps its existing page and only gets the new clone.
              lAdminTab = _adminTabs.First(c => c.GetType() == adminTabType);
            }
            // Runs for new and existing tabs, binding each one to the current clone.
            lAdminTab.Initialize(_clonedProfile);
          }
          catch (Exception exception)
          {
            // One failing tab is logged, and the loop continues with the next type.
            _log.Error(exception);
          }
        }
      }
    }

    /// <summary>
    /// The chooser lists IAdminTab types from this assembly and from the CustomSettingListControl2
    /// assembly, with sorting disabled. The result is ordered by SortIndex, then Description, and
    /// stored as assembly-qualified names on the clone.
    /// </summary>
    private void btnAdvancedOptionsAdminTab_Click(object sender, EventArgs e)
    {
      try
      {
        using (var frm = new frmChooseType())
        {
          var learningToolAssembly = GetType().Assembly;
          var learningAssembly = typeof(CustomSettingListControl2).Assembly;
          var chooseTypeConfig = new frmChooseTypeConfig();
          chooseTypeConfig.SelectedTypeNames = _clonedProfile.AdminTabControls;
          chooseTypeConfig.Type = typeof(IAdminTab);
          chooseTypeConfig.Assemblies = new List<Assembly>() { learningToolAssembly, learningAssembly };
          chooseTypeConfig.AllowSort = false;
          frm.Initialize(chooseTypeConfig);
          if (frm.ShowDialog() == DialogResult.OK)
          {
            _clonedProfile.AdminTabControls =
              frm.SelectedProgrammabilityTypes.OrderBy(x => x.SortIndex).ThenBy(x => x.Description).
                Select(x => x.Type.AssemblyQualifiedName).ToList();
          }
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    private void supplierConfigControl1_Load(object sender, EventArgs e)
    {

    }
   

    /// <summary>
    /// Builds a report scoped to "Supplier", runs the stored-procedure sender group creation for
    /// the clone, and shows the report text.
    /// </summary>
    private void btnCreateSendergroups_Click(object sender, EventArgs e)
    {
        try
        {
            var lCommonDataExchangeReport = new CommonDataExchangeReport(new DataToSyncList() {"Supplier"});
            var lAutomaticSenderGroupCreator = new AutomaticSenderGroupCreator();
            lAutomaticSenderGroupCreator.RunWithStoredProcedure(_clonedProfile, lCommonDataExchangeReport);
            MessageBoxAdapter.Show(lCommonDataExchangeReport.GetFullText());
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
    }

    /// <summary>
    /// Opens the organization export form modally; failures go to HandleException.
    /// </summary>
    private void btnExportCompanyOrganizationvalreZa_Click(object sender, EventArgs e)
    {
      try
      {
        var lForm = new ExportCompanyOrganizationvalreZaForm();
        lForm.ShowDialog();
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }

    /// <summary>
    /// Prevents leaving the file naming tab while its barcode control reports unsaved data.
    /// </summary>
    private void xtraTabControl1_SelectedPageChanging(object sender, TabPageChangingEventArgs e)
    {
      try
      {
        if (ReferenceEquals(e.PrevPage, xtraTabPageFileNameGenerator))
        {
          // unsaved data
          if (barcodeControl.HasUnsavedData)
          {
            // After the message, setting Cancel keeps the file naming tab selected.
            MessageBoxAdapter.Show("Bitte bearbeiten Sie zuerst den Reiter " + xtraTabPageFileNameGenerator.Text);
            // stay on the current tab
            e.Cancel = true;
          }
        }
      }
      catch (Exception exception)
      {
        HandleException(exception);
      }
    }
    #endregion

  }
}
