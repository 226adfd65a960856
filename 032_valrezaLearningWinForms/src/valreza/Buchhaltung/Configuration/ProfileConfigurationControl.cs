/*
 * Shows an accounting settings tab made of setting controls bound to a profile, plus a
 * field-configuration grid for the accounting table. Initialize must run first, with a profile. It
 * derives the tax-key setting names from the profile's tax rates, then initializes and loads each
 * ICustomSettingControl returned by ControlTools. Next it initializes the grid with the table
 * definition fetched through the IoC kernel and picks which header button to show. Save writes
 * each control back and updates the profile through IProfileService. The edit and sort buttons
 * switch the grid between its two views.
 */
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Presentation.Layout;
using Ninject;
using valreza.CaptureThis.Common.Profiles;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Presentation;
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation;

namespace valreza.Buchhaltung.Configuration
{
    [Programmability("Konfiguration Buchhaltung", 50)]
    public partial class ProfileConfigurationControl : CustomAdminTabBase
    {
        /// <summary>
        /// Stays Initializing if Initialize throws before reaching its end.
        /// </summary>
        private InitializationState _initializationState;
        private Profile _profile;

        public ProfileConfigurationControl()
        {
            InitializeComponent();

            // Provisional state only; Initialize sets both panels again from the grid's actual
            // view.
            this.panGridBtnEdit.Visible = true;
            this.panGridBtnSort.Visible = false;

            btnEdit.Image = LayoutContainer.CurrentLayoutContainer.Pen_Blue_16;
            btnSort.Image = LayoutContainer.CurrentLayoutContainer.Arrow_Up_Down_Blue_16;
        }

        private string _tabPageName = TranslationKeys.Buchhaltung;

        public override void Translate()
        {
            this._tabPageName = this.TranslationService.Translate(this._tabPageName);
            useServiceDate4BookinkPeriodCheckBoxControl.ToolTip = this.TranslationService.Translate(TranslationKeys.useServiceDate4BookinkPeriodCheckBoxControlToolTip);
            lblBookingTable.Text = this.TranslationService.Translate(TranslationKeys.Buchungstabelle);
        }

        public InitializationState InitializationState
        {
            get { return _initializationState; }
        }

        /// <summary>
        /// Restricts this tab to operators.
        /// </summary>
        public override CustomTabVisibility CustomTabVisibility => CustomTabVisibility.OnlyOperators;

        public string TabPageName
        {
            get { return _tabPageName; }
            set { _tabPageName = value; }
        }

        private ToolTip _tooltip;

        /// <summary>
        /// The order matters: setting controls are loaded before the grid, and button visibility is
        /// only valid after the grid is initialized.
        /// </summary>
        public override void Initialize(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            _initializationState = InitializationState.Initializing;
            // Must be set before GetBaseTaxKeyForTaxRate runs, because that method reads _profile
            // rather than its parameter.
            _profile = profile;

            // Set tax keys
            decimal customTaxRate;
            // Each call replaces the designer's KeyName with one built from the profile's rate for
            // that slot, falling back to the given default. For example, with BaseTaxRate1 unset,
            // this gives the 19,00 key. The out rate is discarded.
            this.defaultTaxKey1Control.KeyName = GetBaseTaxKeyForTaxRate(profile, ProfileCustomSettingConstants.BaseTaxRate1, 19.0m, out customTaxRate);
            this.defaultTaxKey1AlternativeControl.KeyName = GetBaseTaxKeyForTaxRate(profile, ProfileCustomSettingConstants.BaseTaxRate1Alternative, 16.0m, out customTaxRate);
            this.defaultTaxKey2Control.KeyName = GetBaseTaxKeyForTaxRate(profile, ProfileCustomSettingConstants.BaseTaxRate2, 7.0m, out customTaxRate);
            this.defaultTaxKey2AlternativeControl.KeyName = GetBaseTaxKeyForTaxRate(profile, ProfileCustomSettingConstants.BaseTaxRate2Alternative, 5.0m, out customTaxRate);
            this.defaultTaxKey3Control.KeyName = GetBaseTaxKeyForTaxRate(profile, ProfileCustomSettingConstants.BaseTaxRate3, 0.0m, out customTaxRate);
            this.defaultTaxKey3AlternativeControl.KeyName = GetBaseTaxKeyForTaxRate(profile, ProfileCustomSettingConstants.BaseTaxRate3Alternative, 0.0m, out customTaxRate);
            
            // Load state of custom controls
            foreach (var customSettingControl in ControlTools.GetListOfControls<ICustomSettingControl>(this))
            {
                // Runs after the KeyName assignments above, so the tax-key controls are
                // initialized with the computed names.
                customSettingControl.Initialize(this._profile);
            }

            // Load Grid for AccountingTable
            ILineItemService lineItemService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var definitionPeripheralTable = lineItemService.GetTableByInternalName("AccountingTable");
            this.accountingTableFieldConfigControl.Initialize(definitionPeripheralTable, TableLineType.AccountingData, _profile);

            Load();

            // Exactly one header button is visible: sort while the default view is active, edit
            // otherwise.
            this.panGridBtnEdit.Visible = !this.accountingTableFieldConfigControl.IsDefaultViewActive();
            this.panGridBtnSort.Visible = this.accountingTableFieldConfigControl.IsDefaultViewActive();

            this._tooltip = ToolTipFactory.CreateWithDefaultLayout();
            var layout = LayoutContainer.CurrentLayoutContainer;
            this.btnEdit.Image = layout.Pen_Blue_16;
            this.btnSort.Image = layout.Arrow_Up_Down_Blue_16;

            this.btnEdit.BackColor = layout.DefaultButtonBackColor;
            this.btnSort.BackColor = layout.DefaultButtonBackColor;

            this.btnEdit.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.btnSort.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;

            // Marked Initialized before the tooltips are set, so the tooltip steps below still run
            // after the state reads Initialized.
            _initializationState = InitializationState.Initialized;
            
            // The second argument is the German fallback text passed to Translate.
            var toolTipBtnEdit = TranslationService.Translate(TranslationKeys.Tooltip_Edit_Columns_in_Table, "In dieser Ansicht kann man die zugewiesenen Spalten der Tabelle festlegen");
            var toolTipBtnSort = TranslationService.Translate(TranslationKeys.Tooltip_Sort_Columns_in_Table, "In dieser Ansicht kann man die Spaltenreihenfolge der Tabelle festlegen");

            this._tooltip.SetToolTip(this.btnEdit, toolTipBtnEdit);
            this._tooltip.SetToolTip(this.btnSort, toolTipBtnSort);
        }

        /// <summary>
        /// Builds the setting name as Default_TaxKey, an underscore and the rate formatted with "n"
        /// under culture 1031 (German), which uses a comma decimal separator and two decimals. For
        /// example, a stored rate of 7 gives suffix "7,00", and 16.5 gives "16,50". Two slots with
        /// the same rate therefore share one key name.
        /// </summary>
        private string GetBaseTaxKeyForTaxRate(Profile profile, string baseTaxRateProfileKey, decimal defaultTaxRate, out decimal taxRate)
        {
            taxRate = this._profile.GetCustomSettingValue<decimal>(baseTaxRateProfileKey, defaultTaxRate);
            var taxRateString = taxRate.ToString("n", new System.Globalization.CultureInfo(1031));
            var keyName = ProfileCustomSettingConstants.Default_TaxKey + "_" + taxRateString; //foreach dynamic taxrate
            var defaultValue = profile.GetCustomSettingValue<string>(keyName, "");
            return keyName;
        }

        private void Load()
        {
            var controls = ControlTools.GetListOfControls<ICustomSettingControl>(this);
            foreach (ICustomSettingControl control in controls)
            {
                control.Load();
            }
        }

        /// <summary>
        /// Pushes every control's value into _profile before persisting it, so the update includes
        /// all edits.
        /// </summary>
        private void Save()
        {
            var controls = ControlTools.GetListOfControls<ICustomSettingControl>(this);
            foreach (ICustomSettingControl control in controls)
            {
                control.Save();
            }
            IProfileService profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            profileService.Update(this._profile);
        }

        /// <summary>
        /// Switches the grid to sort view and offers the edit button as the way back.
        /// </summary>
        private void btnSort_Click(object sender, EventArgs e)
        {
            this.panGridBtnEdit.Visible = true;
            this.panGridBtnSort.Visible = false;
            this.accountingTableFieldConfigControl.ActivateSortView();
        }

        /// <summary>
        /// Switches the grid to its default view and offers the sort button in its place.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            this.panGridBtnEdit.Visible = false;
            this.panGridBtnSort.Visible = true;
            this.accountingTableFieldConfigControl.ActivateDefaultView();
        }

    }
}
