/*
 * Hosts the administration tab pages and decides which of them the current user and profile may
 * see. The constructor adds a read-only licensing control and translates the tab captions. The
 * owner must then call Initialize, which sets page visibility from the user's role, profile custom
 * settings and licensed features, hides everything but licensing when a license error is flagged,
 * and loads the profile editor. After that the tab control's events drive the pages: leaving the
 * profile page with unsaved changes asks for confirmation, and selecting a page re-initializes its
 * editor so it shows current data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms;
using valreza.LearningTool.UI.BaseClasses;
using valreza.Licensing;
using valreza.Licensing.Presentation;
using Ninject;
using valreza.Translation;

namespace valreza.LearningTool.SubForms
{
	/// <summary>
	/// The admin control.
	/// </summary>
	public sealed partial class AdminControl : ControlBaseWithWorkingObject
	{
		/// <summary>
		/// One static logger shared by all instances; it records licensing-control failures and
		/// pages that have no initialization branch.
		/// </summary>
		private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(AdminControl));

		public AdminControl()
		{
			// This must run first, because every tab page and editor field used below is created
			// here.
			InitializeComponent();

			// In the designer the method stops here, so the licensing control is not added and the
			// captions stay as set in InitializeComponent.
			if (DesignMode || DebugTools.IsVisualStudio) return;

			BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
			xtraTabControl.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;

			AddLicensingControl();
			Translate();
		}

		/// <summary>
		/// The licensing page has no control in the designer layout, so one is built and added here
		/// at runtime.
		/// </summary>
		private void AddLicensingControl()
		{
			try
			{
				var control = new LicensingControl();
				control.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
				control.Readonly = true;
				control.Initialize();
				xtraTabPageLicensing.Controls.Add(control);
			}
			catch (Exception ex)
			{
				// A failure is only logged, so the constructor still goes on to Translate and the
				// licensing page stays empty.
				_log.Error(ex);
			}
		}

		private void Translate()
		{
			TranslationService.Translate(xtraTabUserControl);
			TranslationService.Translate(xtraTabScripts);
			TranslationService.Translate(xtraTabQualitaetssicherung);
			TranslationService.Translate(xtraTabPageVersionHistory);
			TranslationService.Translate(xtraTabPageTables);
			TranslationService.Translate(xtraTabPageSqlQuery);
			TranslationService.Translate(xtraTabPageLicensing);
			TranslationService.Translate(xtraTabPageFieldTypes);
			TranslationService.Translate(xtraTabPageDataSyncHistory);
			TranslationService.Translate(xtraTabMaintenance);
			TranslationService.Translate(xtraTabLookup);
			TranslationService.Translate(xtraTabGroupControl);
			TranslationService.Translate(xtraTabFieldBehaviour);
			TranslationService.Translate(xtraTabFelder);
			TranslationService.Translate(xtraTabEmailTrust);
			TranslationService.Translate(xtraTabDuplicateSearch);
			TranslationService.Translate(xtraTabDokumenttyp);
			TranslationService.Translate(xtraTabDeveloper);
			TranslationService.Translate(xtraTabControl);
			TranslationService.Translate(xtraTabConfigImportExport);
			TranslationService.Translate(xtraTabAssemblies);
			TranslationService.Translate(xtraTabPageDatabaseSize);
			TranslationService.Translate(xtraTabDuplicateConfig);
			TranslationService.Translate(this);

			// These two captions are set from explicit translation keys rather than through the
			// control-based Translate calls used for the other pages.
			xtraTabProfil.Text = TranslationService.Translate(TranslationKeys.Profil);
			xtraTabPageClients.Text = TranslationService.Translate(TranslationKeys.Firmen);
		}

		public void Initialize()
		{
			// With either web connection setting on, the method returns before doing anything.
			// Page visibility then stays as set in InitializeComponent, with the quality and
			// reports pages hidden and all others shown, and the profile editor is not loaded.
			if (valreza.LearningTool.Properties.Settings.Default.UseWebConnection || valreza.LearningTool.Properties.Settings.Default.UseAddressWebConnection) return;

			SetVisibilityOfTabs();

			// This runs after SetVisibilityOfTabs so that a license error overrides every
			// visibility decided there.
			if (HasLicenseError) ShowOnlyLicensingTab();

			// The profile page is the page selected in InitializeComponent. SelectedPageChanged
			// loads this editor only when that page is selected again, so it is loaded here.
			profilEditingControl1.Initialize(WorkingObject.Instance);
		}

		private static bool HasLicenseError
		{
			get
			{
				// TryGet is used here while SetVisibilityOfTabs uses Get, so a missing
				// LearningSettings counts as no license error instead of failing.
				var learningSettings = IoC_Kernel.Kernel.Instance.TryGet<LearningSettings>();

				// Any IpWrong value other than false is treated as an error.
				return learningSettings != null && learningSettings.IpWrong != false;
			}
		}

		private void SetVisibilityOfTabs()
		{
			var profile = WorkingObject.ChosenProfile;
			var learningSettings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
			var isVALREZAUser = CurrentUserHelper.IsCurrentUserValreza;
			var isRootOrAdmin = CurrentUserHelper.IsCurrentUserRootOrAdminAccount;
			var hasUserDesignerActivateRole = isRootOrAdmin || IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().HasPermission(valreza.LearningTool.WorkingObject.Instance.Login.User, Permissions.UserdesignerActivate);
			// Version history, data sync history and email filter tabs are shown only on developer
			// machines or automated test servers, and only for VALREZA users.
			var isAlwaysVisible = (DebugTools.IsDeveloperPC() || DebugCTTools.IsAutomatedTestServer()) && isVALREZAUser;
			var developerFeaturesEnabled = ProfileExtension.DeveloperFeaturesAreEnabledAndUserIsVALREZA(profile);
            var isDataCenterInstance = ProfileExtension.IsPostDistributorProduct(profile);
			var isBookingInstance = ProfileExtension.IsBookingProduct(profile);

            // The user and group pages are shown unconditionally here and are hidden again only by
            // ShowOnlyLicensingTab.
            xtraTabUserControl.PageVisible = true;
			xtraTabGroupControl.PageVisible = true;

			bool activateDuplicateCheck = isRootOrAdmin && ProfileExtension.GetCustomSettingValue(profile, ProfileCustomSettingConstants.ACTIVATE_DUPLICATE_CHECK, true);

			xtraTabDuplicateConfig.PageVisible = activateDuplicateCheck;
			xtraTabDuplicateSearch.PageVisible = activateDuplicateCheck;
			xtraTabConfigImportExport.PageVisible = isVALREZAUser;
            xtraTabAssemblies.PageVisible = isVALREZAUser;
			xtraTabScripts.PageVisible = isVALREZAUser;
			xtraTabPageDatabaseSize.PageVisible = isVALREZAUser;
			xtraTabPageSqlQuery.PageVisible = isVALREZAUser;
			xtraTabPageClients.PageVisible = hasUserDesignerActivateRole;
			xtraTabFieldBehaviour.PageVisible = developerFeaturesEnabled;
			xtraTabMaintenance.PageVisible = hasUserDesignerActivateRole;
			// Unlike the other GetCustomSettingValue calls, this one passes
			// DebugTools.IsDeveloperPC() as the third argument rather than a constant.
			xtraTabReports.PageVisible = isVALREZAUser && ProfileExtension.GetCustomSettingValue(profile, ProfileCustomSettingConstants.ENABLE_EXCEL_REPORTS, DebugTools.IsDeveloperPC());
			xtraTabPageVersionHistory.PageVisible = isAlwaysVisible;
			xtraTabPageDataSyncHistory.PageVisible = isAlwaysVisible;
			xtraTabDeveloper.PageVisible = developerFeaturesEnabled;
			xtraTabDeveloper.BackColor = Color.Yellow;
			xtraTabDeveloper.ForeColor = Color.Red;

			// Without the full-version feature, these four editing pages are hidden. The tables
			// page is set again below in both branches, so this line has no lasting effect on it.
			if (!learningSettings.AvailableFeatures.FeatureAvailable(Features.Fullversion))
			{
				xtraTabPageFieldTypes.PageVisible = false;
				xtraTabFelder.PageVisible = false;
				xtraTabPageTables.PageVisible = false;
				xtraTabLookup.PageVisible = false;
			}

			var isLookupEnabled = ProfileExtension.GetCustomSettingValue(profile, ProfileCustomSettingConstants.EnableLookupFeature, true) && learningSettings.EnableLookups;
			// The AND keeps a lookup page hidden by the full-version check from being shown again.
			// For example, with isLookupEnabled true but no full version, the page stays false.
			xtraTabLookup.PageVisible = xtraTabLookup.PageVisible && isLookupEnabled;
			// The lookup editor itself is also hidden when lookups are disabled, whatever the
			// page's visibility.
			lookupAdminControl1.Visible = isLookupEnabled;

			xtraTabEmailTrust.PageVisible = isAlwaysVisible;
			if (valreza.LearningTool.Properties.Settings.Default.LineItemsActive && learningSettings.AvailableFeatures.FeatureAvailable(Features.LineItemTraining))
			{
				// This overrides any earlier setting of the tables tab. With line items active and
				// licensed, it is shown only to VALREZA users with developer features on the
				// profile.
				xtraTabPageTables.PageVisible = ProfileExtension.DeveloperFeaturesAreEnabledAndUserIsVALREZA(profile);
				// The line-item editor is loaded here even when the page ends up hidden, and it is
				// loaded again whenever its page is selected.
				lineItemEditingControl1.Initialize(WorkingObject);
			}
			else
			{
				xtraTabPageTables.PageVisible = false;
			}

            // These checks come last so they win over earlier settings. For example, a root
            // account on a post-distributor profile with the duplicate check on gets both
            // duplicate pages set true at 835 and 836, then false here.
            if (isDataCenterInstance || isBookingInstance)
            {
                if (!isRootOrAdmin)
                {
                    xtraTabPageTables.PageVisible = false;
                }

                if (isDataCenterInstance)
                {
                    xtraTabDuplicateConfig.PageVisible = false;
                    xtraTabDuplicateSearch.PageVisible = false;
                }
			}
		}

		private void ShowOnlyLicensingTab()
		{
			foreach (var tabPage in xtraTabControl.TabPages)
			{
				// Every page is hidden, the licensing page included, and it is shown again on the
				// next line.
				if (tabPage is DevExpress.XtraTab.XtraTabPage page) page.PageVisible = false;
			}

			xtraTabPageLicensing.PageVisible = true;
		}

		private void xtraTabControl_SelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e)
		{
			try
			{
				if (e.PrevPage == xtraTabProfil)
				{
					if (profilEditingControl1.HasUnsavedChanges)
					{
						string caption = TranslationService.Translate(TranslationKeys.Achtung);
						string text = TranslationService.Translate(TranslationKeys.Profil_ungespeichert_Reiter_verlassen);
						var result = MessageBoxAdapter.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
						// Any answer other than Yes cancels the change, so the profile page stays
						// open with its edits.
						if (result != DialogResult.Yes)
						{
							e.Cancel = true;
						}
					}
				}
			}
			catch (Exception exception)
			{
				// If the check throws, the exception is handled without cancelling, so the page
				// change goes ahead.
				HandleException(exception, false);
			}
		}

		private void xtraTabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
		{
			try
			{
				// Each listed page reloads its editor every time it is selected, so edits made on
				// other pages show up there.
				if (xtraTabControl.SelectedTabPage == xtraTabDokumenttyp) doctypeEditingControl1.Initialize();
				else if (xtraTabControl.SelectedTabPage == xtraTabFelder) ucFieldConfig1.Initialize(true);
				else if (xtraTabControl.SelectedTabPage == xtraTabQualitaetssicherung) qualityEditingControl1.Initialize(WorkingObject.Instance);
				else if (xtraTabControl.SelectedTabPage == xtraTabProfil) profilEditingControl1.Initialize(WorkingObject.Instance);
				else if (xtraTabControl.SelectedTabPage == xtraTabPageTables) lineItemEditingControl1.Initialize(WorkingObject.Instance);
                else if (xtraTabControl.SelectedTabPage == xtraTabAssemblies) assembliesControl1.Initialize(WorkingObject.Instance);
				else if (xtraTabControl.SelectedTabPage == xtraTabScripts) scriptsControl1.Initialize(WorkingObject.Instance);
				else if (xtraTabControl.SelectedTabPage == xtraTabPageFieldTypes) ucFieldTypeConfig1.Initialize();
				else if (xtraTabControl.SelectedTabPage == xtraTabPageClients) clientAdminControl1.Initialize();
				else if (xtraTabControl.SelectedTabPage == xtraTabLookup) lookupAdminControl1.Initialize();
				else if (xtraTabControl.SelectedTabPage == xtraTabFieldBehaviour) ucFieldBehaviourConfig1.Initialize();
				else if (xtraTabControl.SelectedTabPage == xtraTabGroupControl) groupAdminControl1.RefreshDataOnSelectTab();
				else
				{
					// Pages without a branch, such as the duplicate, maintenance, history and SQL
					// pages, are only logged at debug level and are not re-initialized.
					_log.DebugFormat("{0} auf Initialize prüfen", xtraTabControl.SelectedTabPage);
				}
			}
			catch (Exception exception)
			{
				// Errors while loading an editor are handled, and the newly selected page remains
				// selected.
				HandleException(exception, false);
			}
		}
	}
}
