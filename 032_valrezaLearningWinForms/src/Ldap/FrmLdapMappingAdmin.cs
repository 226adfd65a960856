/*
 * Lets a user set, per organisational-unit field, how LDAP search results map onto the
 * application's address columns, and stores that setup as JSON in a profile custom setting. On
 * construction it resolves its services from the IoC_Kernel container, builds one entry for each
 * field name that has both a field and a value list, overlays any stored JSON onto those entries,
 * and binds the selected entry to the controls. The field combo, the filter boxes and the column
 * combos all read and write the entry held in _selectedConfig. When the user switches fields, the
 * controls are first saved into the old entry and then refilled from the new one. The search
 * button asks the LDAP service for attribute names, and these become the choices in the column
 * combos for that field. On confirm every entry is validated, active fields are merged into the
 * global import setting, and the list is serialized back to the profile.
 */
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Profiles;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Ldap;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Validation.Ldap;
using valreza.Learning.Domain.ValueObjects.Ldap;
using valreza.Translation;
using valreza.Translation.Service;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.Learning.WinForms.Ldap
{
    /// <summary>
    /// Column-mapping dialog whose data lives in _valuelistConfigList and _selectedConfig; the
    /// controls only show the selected entry, so their contents must be written back with
    /// SetValuesOnLdapFieldMappingConfig before the selection changes or the form closes.
    /// </summary>
    public class FrmLdapMappingAdmin : Form
    {
        #region Private Fields

        /// <summary>
        /// Presence filter on objectClass, which matches every entry; SetDefaultValues puts it into
        /// the filter box whenever that box is empty.
        /// </summary>
        private const string DefaultFilter = "(objectClass=*)";

        /// <summary>
        /// One entry per field for which both a field and a value list were found; it is the data
        /// source of cbValueListNames and the set that is validated and serialized on confirm.
        /// </summary>
        private List<ComboBoxItemValuelistConfig> _valuelistConfigList =
            new List<ComboBoxItemValuelistConfig>();

        /// <summary>
        /// Set in InitializeLdapService; stays null if resolving it failed, and the search button's
        /// call then fails inside its try and is reported.
        /// </summary>
        private ILdapService _ldapService;
        private IProfileService _profileService;
        /// <summary>
        /// Replaced by the default profile in Initialize when null; on confirm it receives the JSON
        /// setting and the merged global field list.
        /// </summary>
        private Profile _profile;
        /// <summary>
        /// When false, confirming still validates and updates the global import fields, but skips
        /// writing the JSON mapping setting.
        /// </summary>
        private readonly bool _writeConfigToProfileSetting;
        private IValueListService _valueListService;
        private IFieldService _fieldService;
        /// <summary>
        /// Entry currently bound to the controls; stays null when InitializeCbValueListNames found
        /// no entries or threw before selecting one, which the click handlers check.
        /// </summary>
        private ComboBoxItemValuelistConfig _selectedConfig;
        /// <summary>
        /// False while the constructor runs, so the SelectedIndexChanged raised by binding
        /// cbValueListNames is ignored before _selectedConfig exists.
        /// </summary>
        private readonly bool _isInitialized = false;

        /// <summary>
        /// Attribute choices per field name, filled by the LDAP search; each field keeps its own
        /// list, so results survive switching to another field and back while the dialog is open.
        /// </summary>
        private readonly Dictionary<string, List<GenericNameValueItem<object>>>
            _ldapAttributeListPerValuelistConfig =
                new Dictionary<string, List<GenericNameValueItem<object>>>();

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// InitializeComponent must create the controls before services and data are bound, and
        /// _isInitialized is set last so that selection events raised during setup are ignored. A
        /// null container throws ArgumentException; other setup failures are shown in message boxes
        /// and the dialog still opens. Hiding the field-selection group also shrinks the form by
        /// that group's height.
        /// </summary>
        public FrmLdapMappingAdmin(LdapConnectionConfigurationContainer container,
            Profile profile,
            string fieldNameToSelect = "CompanyOrganizationvalreZa2",
            bool showFieldSelection = true,
            bool writeConfigToProfileSetting = true)
        {
            _profile = profile;
            _writeConfigToProfileSetting = writeConfigToProfileSetting;
            _isInitialized = false;
            InitializeComponent();
            gbWertelistenauswahl.Visible = showFieldSelection;
            if (!showFieldSelection)
                Height -= gbWertelistenauswahl.Height;
            InitializeLdapService(container);
            Initialize(fieldNameToSelect);
            _isInitialized = true;
        }

        #endregion Constructors

        #region Initialize

        /// <summary>
        /// The null check sits outside the try, so a null container reaches the caller as an
        /// exception; any failure while resolving or initializing the service is only shown as an
        /// error box.
        /// </summary>
        private void InitializeLdapService(LdapConnectionConfigurationContainer container)
        {
            if (container == null)
                throw new ArgumentException("Parameter container cannot be zero");

            try
            {
                _ldapService = IoC_Kernel.Kernel.Instance.Get<ILdapService>();
                _ldapService.InitializeByContainer(container);
            }
            catch (Exception exception)
            {
                MessageBoxAdapter.Show(exception.Message, IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// The field entries must exist before the stored JSON is overlaid on them, the
        /// search-scope items must be bound before SetFormValuesBySelectedConfig sets
        /// SelectedValue, and the attribute lists must exist before the combos are filled. One
        /// catch covers all steps, so a failure skips the remaining ones and leaves the controls
        /// partly filled.
        /// </summary>
        private void Initialize(string fieldNameToSelect)
        {
            _profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            _valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            // With no profile passed in, settings are read from and written to the default
            // profile.
            if (_profile == null)
                _profile = _profileService.GetDefaultProfile();

            try
            {
                InitializeCbValueListNames(fieldNameToSelect);
                InitializeCbSearchScope();
                InitializeLdapConfigurationPerValueList();
                InitializeLdapAttributePerValuelist();
                InitializeCbLdapAttributes();
                FillAndSetControlStateBySelectedConfig();
            }
            catch (Exception exception)
            {
                MessageBoxAdapter.Show("Ldap Einstellungen konnten nicht geladen werden" + Environment.NewLine + exception.Message, TranslationKeys.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Refills one column combo with the attribute items. The text is captured before
        /// Items.Clear and written back afterwards, so a mapping the user typed survives the refill
        /// unless clearTextProperty asks for an empty box. Throws on a null list.
        /// </summary>
        private void SetDataForCbLdapAttribute(ComboBox comboBox,
            List<GenericNameValueItem<object>> sourceList,
            bool clearTextProperty)
        {
            if (sourceList == null)
                throw new ArgumentNullException(nameof(sourceList));

            var text = clearTextProperty ? string.Empty : comboBox.Text;
            comboBox.Items.Clear();
            comboBox.Items.AddRange(sourceList.ToArray());
            comboBox.DisplayMember = "Name";
            comboBox.ValueMember = "Value";
            comboBox.Text = text;
        }

        /// <summary>
        /// Gives every column combo the attribute list of the selected field and re-applies its
        /// Tag, which is the key under which that combo's text is stored in FieldMapping and looked
        /// up by GetControlByTag. Throws KeyNotFoundException if the selected field name has no
        /// list.
        /// </summary>
        private void InitializeCbLdapAttributes(bool cleartextProperty = false)
        {
            var attributeList = _ldapAttributeListPerValuelistConfig[_selectedConfig.Value.FieldName];

            SetDataForCbLdapAttribute(cbCompanyOrganizationalUnit2, attributeList, cleartextProperty);
            cbCompanyOrganizationalUnit2.Tag = "Firma Organisationseinheit 2";
            SetDataForCbLdapAttribute(cbCompanyOrganizationalUnit3, attributeList, cleartextProperty);
            cbCompanyOrganizationalUnit3.Tag = "Firma Organisationseinheit 3";
            SetDataForCbLdapAttribute(cbCompanyOrganizationalUnit4, attributeList, cleartextProperty);
            cbCompanyOrganizationalUnit4.Tag = "Firma Organisationseinheit 4";
            SetDataForCbLdapAttribute(cbCompanyOrganizationalUnit5, attributeList, cleartextProperty);
            cbCompanyOrganizationalUnit5.Tag = "Firma Organisationseinheit 5";

            SetDataForCbLdapAttribute(cbCompanyOrganizationalUnit6, attributeList, cleartextProperty);
            cbCompanyOrganizationalUnit6.Tag = "Firma Organisationseinheit 6";

            SetDataForCbLdapAttribute(cbCompanyOrganizationalUnit7, attributeList, cleartextProperty);
            cbCompanyOrganizationalUnit7.Tag = "Firma Organisationseinheit 7";

            SetDataForCbLdapAttribute(cbNummer, attributeList, cleartextProperty);
            cbNummer.Tag = "Nummer";
            SetDataForCbLdapAttribute(cbBeschriftung, attributeList, cleartextProperty);
            cbBeschriftung.Tag = "Beschriftung";
            SetDataForCbLdapAttribute(cbFirma, attributeList, cleartextProperty);
            cbFirma.Tag = "Firma";
            SetDataForCbLdapAttribute(cbAnrede, attributeList, cleartextProperty);
            cbAnrede.Tag = "Anrede";
            SetDataForCbLdapAttribute(cbTitel, attributeList, cleartextProperty);
            cbTitel.Tag = "Titel";
            SetDataForCbLdapAttribute(cbVorname, attributeList, cleartextProperty);
            cbVorname.Tag = "Vorname";
            SetDataForCbLdapAttribute(cbNachname, attributeList, cleartextProperty);
            cbNachname.Tag = "Nachname";
            SetDataForCbLdapAttribute(cbEmail, attributeList, cleartextProperty);
            cbEmail.Tag = "Email";
            SetDataForCbLdapAttribute(cbStrasse, attributeList, cleartextProperty);
            cbStrasse.Tag = "Strasse";
            SetDataForCbLdapAttribute(cbPlz, attributeList, cleartextProperty);
            cbPlz.Tag = "Plz";
            SetDataForCbLdapAttribute(cbOrt, attributeList, cleartextProperty);
            cbOrt.Tag = "Ort";
            SetDataForCbLdapAttribute(cbLand, attributeList, cleartextProperty);
            cbLand.Tag = "Land";
        }

        /// <summary>
        /// Creates an empty attribute list for each field name InitializeCbValueListNames may add,
        /// so the combos offer no choices until a search is run; calling this again would discard
        /// earlier search results.
        /// </summary>
        private void InitializeLdapAttributePerValuelist()
        {
            _ldapAttributeListPerValuelistConfig["CompanyOrganizationvalreZa2"] =
                    new List<GenericNameValueItem<object>>();

            _ldapAttributeListPerValuelistConfig["CompanyOrganizationvalreZa3"] =
                    new List<GenericNameValueItem<object>>();
            _ldapAttributeListPerValuelistConfig["CompanyOrganizationvalreZa3"] =
                    new List<GenericNameValueItem<object>>();

            _ldapAttributeListPerValuelistConfig["CompanyOrganizationvalreZa4"] =
                    new List<GenericNameValueItem<object>>();

            _ldapAttributeListPerValuelistConfig["CompanyOrganizationvalreZa5"] =
                    new List<GenericNameValueItem<object>>();

            _ldapAttributeListPerValuelistConfig["CompanyOrganizationvalreZa6"] =
                    new List<GenericNameValueItem<object>>();
            _ldapAttributeListPerValuelistConfig["CompanyOrganizationvalreZa7"] =
                    new List<GenericNameValueItem<object>>();
        }

        /// <summary>
        /// Offers the three SearchScope values with German labels. DisplayMember and ValueMember
        /// are set before DataSource, and Base is selected first; SetFormValuesBySelectedConfig
        /// then overrides it with the stored scope.
        /// </summary>
        private void InitializeCbSearchScope()
        {
            var valueList = new List<ComboBoxItemSearchScope>();
            valueList.Add(new ComboBoxItemSearchScope { Name = "Gleiche Ebene", Value = SearchScope.Base });
            valueList.Add(new ComboBoxItemSearchScope { Name = "Eine Ebene tiefer", Value = SearchScope.OneLevel });
            valueList.Add(new ComboBoxItemSearchScope { Name = "Alle unteren Ebenen", Value = SearchScope.Subtree });
            cbSearchScope.DisplayMember = "Name";
            cbSearchScope.ValueMember = "Value";

            cbSearchScope.DataSource = valueList;
            if (valueList.Count > 0)
                cbSearchScope.SelectedIndex = 0;
        }

        /// <summary>
        /// Copies the selected entry into the controls. Only mapping keys that match a column
        /// combo's Tag are applied and other keys are skipped. Combos with no key keep whatever
        /// text they had, which is why a field switch clears them first.
        /// </summary>
        private void SetFormValuesBySelectedConfig()
        {
            var selectedConfig = _selectedConfig.Value;
            cbIsActive.Checked = selectedConfig.IsActive;
            tbBaseDn.Text = selectedConfig.BaseDn;
            tbLdapFilter.Text = selectedConfig.LdapFilter;
            cbSearchScope.SelectedValue = selectedConfig.SearchScope;

            foreach (var fieldMapping in selectedConfig.FieldMapping)
            {
                var control = GetControlByTag(fieldMapping.Key);

                if (control == null)
                    continue;

                control.Text = fieldMapping.Value;
            }
        }

        /// <summary>
        /// Searches only the direct children of gbSpaltenzuordnung for a string Tag equal to key,
        /// ignoring case under the current culture; labels and panel1 carry no Tag and are skipped.
        /// Returns the first match, or null when none matches.
        /// </summary>
        private Control GetControlByTag(string key)
        {
            foreach (Control control in gbSpaltenzuordnung.Controls)
            {
                if (control.Tag is string)
                {
                    var value = control.Tag.ToString();
                    if (value.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                        return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Overlays the JSON stored in the profile onto the entries built by
        /// InitializeCbValueListNames, matched by FieldName. Stored configs for fields that got no
        /// entry are dropped, and entries with no stored config keep their defaults. An empty or
        /// whitespace setting leaves every entry unchanged.
        /// </summary>
        private void InitializeLdapConfigurationPerValueList()
        {
            var jsonString = _profile.GetCustomSettingValue<string>(
                ProfileCustomSettingConstants.LDAP_FieldMappingConfig);
            if (string.IsNullOrWhiteSpace(jsonString))
                return;

            var storedConfigList =
                JsonConvert.DeserializeObject<LdapFieldMappingConfigList>(jsonString);
            foreach (var storedConfig in storedConfigList)
            {
                var configListElement = _valuelistConfigList.FirstOrDefault(
                        x => x.Value.FieldName == storedConfig.FieldName);

                if (configListElement == null)
                    continue;

                var ldapFieldMappingConfig = configListElement.Value;
                ldapFieldMappingConfig.BaseDn = storedConfig.BaseDn;
                ldapFieldMappingConfig.LdapFilter = storedConfig.LdapFilter;
                ldapFieldMappingConfig.IsActive = storedConfig.IsActive;
                ldapFieldMappingConfig.SearchScope = storedConfig.SearchScope;
                // The mapping is replaced rather than merged, so exactly the keys of the stored
                // config remain.
                ldapFieldMappingConfig.FieldMapping.Clear();
                foreach (var fieldMapping in storedConfig.FieldMapping)
                {
                    ldapFieldMappingConfig.FieldMapping.Add(fieldMapping.Key, fieldMapping.Value);
                }
            }
        }

        /// <summary>
        /// Builds the field entries and binds them. Binding raises SelectedIndexChanged, which is
        /// ignored because _isInitialized is still false. The first entry whose display name or
        /// internal field name equals fieldNameToSelect is selected; if none matches, First throws,
        /// Initialize reports it, and _selectedConfig stays null.
        /// </summary>
        private void InitializeCbValueListNames(string fieldNameToSelect)
        {
            AddItemToListByValueListInternalName("CompanyOrganizationvalreZa2", _valuelistConfigList);

            AddItemToListByValueListInternalName("CompanyOrganizationvalreZa3", _valuelistConfigList);

            AddItemToListByValueListInternalName("CompanyOrganizationvalreZa4", _valuelistConfigList);

            AddItemToListByValueListInternalName("CompanyOrganizationvalreZa5", _valuelistConfigList);

            AddItemToListByValueListInternalName("CompanyOrganizationvalreZa6", _valuelistConfigList);
            AddItemToListByValueListInternalName("CompanyOrganizationvalreZa7", _valuelistConfigList);


            cbValueListNames.DataSource = _valuelistConfigList;
            cbValueListNames.DisplayMember = "Name";
            cbValueListNames.ValueMember = "Value";

            if (_valuelistConfigList.Count > 0)
            {
                cbValueListNames.SelectedItem = _valuelistConfigList.First(x =>
                    x.Name.Equals(fieldNameToSelect) || x.Value.FieldName.Equals(fieldNameToSelect));

                _selectedConfig = (ComboBoxItemValuelistConfig)cbValueListNames.SelectedItem;
            }
        }

        /// <summary>
        /// Adds an entry only when both the field and a value list of that internal name exist, and
        /// the new config has only FieldName set. Each call has its own catch, so a failed lookup
        /// for one field is reported and the other calls still run.
        /// </summary>
        private void AddItemToListByValueListInternalName(string internalName,
            ICollection<ComboBoxItemValuelistConfig> list)
        {
            try
            {
                var field = _fieldService.GetFieldByInternalName(internalName);
                var valueList = _valueListService.GetValueListByName(internalName, false);
                if (field != null && valueList != null)
                {
                    list.Add(new ComboBoxItemValuelistConfig
                    {
                        Name = field.DisplayName,
                        Value = new LdapFieldMappingConfig { FieldName = internalName }
                    });
                }
            }
            catch (Exception exception)
            {
                MessageBoxAdapter.Show("Konfiguration für " + internalName + " konnte nicht geladen werden." + Environment.NewLine + exception.Message, TranslationKeys.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        #endregion Initialize

        #region EventHandler

        /// <summary>
        /// Ignores events raised during construction and reselection of the same entry. The
        /// controls are saved into the old entry before _selectedConfig is reassigned; doing it
        /// afterwards would write the old field's values into the new entry. The combos are then
        /// refilled with cleared texts, so the old field's mappings don't linger where the new
        /// field has no key.
        /// </summary>
        private void cbValueListNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isInitialized || cbValueListNames.SelectedItem == null)
                return;

            var selectedConfig = (ComboBoxItemValuelistConfig)cbValueListNames.SelectedItem;
            if (_selectedConfig == selectedConfig)
                return;
            SetValuesOnLdapFieldMappingConfig();
            _selectedConfig = (ComboBoxItemValuelistConfig)cbValueListNames.SelectedItem;
            InitializeCbLdapAttributes(true);
            FillAndSetControlStateBySelectedConfig();
        }

        #endregion EventHandler

        #region Selected Config

        /// <summary>
        /// The default filter is applied only after the stored filter has been loaded, and both
        /// state methods switch on _selectedConfig, which must already point at the new entry.
        /// </summary>
        private void FillAndSetControlStateBySelectedConfig()
        {
            SetFormValuesBySelectedConfig();
            SetDefaultValues();
            SetEnabledStateBySelectedConfig();
            SetMandatoryIndicatorBySelectedConfig();
        }

        /// <summary>
        /// Strips trailing stars first so repeated calls don't pile them up, then marks the
        /// required columns. CompanyOrganizationvalreZa2 and CompanyOrganizationvalreZa3 mark their
        /// own unit and Nummer; CompanyOrganizationvalreZa4 to CompanyOrganizationvalreZa7 mark
        /// only their own unit. Any other field name leaves all labels unmarked.
        /// </summary>
        private void SetMandatoryIndicatorBySelectedConfig()
        {
            lbCompanyOrganizationalUnit2.Text = lbCompanyOrganizationalUnit2.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit3.Text = lbCompanyOrganizationalUnit3.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit4.Text = lbCompanyOrganizationalUnit4.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit5.Text = lbCompanyOrganizationalUnit5.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit6.Text = lbCompanyOrganizationalUnit6.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit7.Text = lbCompanyOrganizationalUnit7.Text.TrimEnd('*');
            lbNummer.Text = lbNummer.Text.TrimEnd('*');


            switch (_selectedConfig.Value.FieldName)
            {
                case "CompanyOrganizationvalreZa2":
                    lbCompanyOrganizationalUnit2.Text += "*";
                    lbNummer.Text += "*";
                    break;

                case "CompanyOrganizationvalreZa3":
                    lbCompanyOrganizationalUnit3.Text += "*";
                    lbNummer.Text += "*";
                    break;

                case "CompanyOrganizationvalreZa4":
                    lbCompanyOrganizationalUnit4.Text += "*";
                    break;

                case "CompanyOrganizationvalreZa5":
                    lbCompanyOrganizationalUnit5.Text += "*";
                    break;

                case "CompanyOrganizationvalreZa6":
                    lbCompanyOrganizationalUnit6.Text += "*";
                    break;

                case "CompanyOrganizationvalreZa7":
                    lbCompanyOrganizationalUnit7.Text += "*";
                    break;
            }
        }

        /// <summary>
        /// Enables the unit combos from 2 up to the selected field's number; for
        /// CompanyOrganizationvalreZa5 that is units 2, 3, 4 and 5. Nummer stays enabled except for
        /// CompanyOrganizationvalreZa3, where cbCompanyOrganizationalUnit3_TextChanged fills it.
        /// Disabled combos are still saved by SetValuesOnLdapFieldMappingConfig.
        /// </summary>
        private void SetEnabledStateBySelectedConfig()
        {
            cbCompanyOrganizationalUnit2.Enabled = false;
            cbCompanyOrganizationalUnit3.Enabled = false;
            cbCompanyOrganizationalUnit4.Enabled = false;
            cbCompanyOrganizationalUnit5.Enabled = false;
            cbCompanyOrganizationalUnit6.Enabled = false;
            cbCompanyOrganizationalUnit7.Enabled = false;
            cbNummer.Enabled = true;
            switch (_selectedConfig.Value.FieldName)
            {
                case "CompanyOrganizationvalreZa2":
                    cbCompanyOrganizationalUnit2.Enabled = true;

                    break;

                case "CompanyOrganizationvalreZa3":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbNummer.Enabled = false;
                    break;

                case "CompanyOrganizationvalreZa4":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbCompanyOrganizationalUnit4.Enabled = true;

                    break;

                case "CompanyOrganizationvalreZa5":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbCompanyOrganizationalUnit4.Enabled = true;
                    cbCompanyOrganizationalUnit5.Enabled = true;
                    break;

                case "CompanyOrganizationvalreZa6":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbCompanyOrganizationalUnit4.Enabled = true;
                    cbCompanyOrganizationalUnit5.Enabled = true;
                    cbCompanyOrganizationalUnit6.Enabled = true;
                    break;
                case "CompanyOrganizationvalreZa7":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbCompanyOrganizationalUnit4.Enabled = true;
                    cbCompanyOrganizationalUnit5.Enabled = true;
                    cbCompanyOrganizationalUnit6.Enabled = true;
                    cbCompanyOrganizationalUnit7.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Only an empty filter box gets the default, so a stored filter is kept. Because the box
        /// is read back on save, a blank stored filter is saved as the default.
        /// </summary>
        private void SetDefaultValues()
        {
            if (string.IsNullOrEmpty(tbLdapFilter.Text))
            {
                tbLdapFilter.Text = DefaultFilter;
            }
        }

        /// <summary>
        /// Writes the controls back into the selected entry; a missing search-scope value falls
        /// back to Subtree. Every ComboBox in gbSpaltenzuordnung must carry a Tag, since
        /// Tag.ToString() is called on each.
        /// </summary>
        private void SetValuesOnLdapFieldMappingConfig()
        {
            var selectedConfig = _selectedConfig.Value;
            selectedConfig.IsActive = cbIsActive.Checked;
            selectedConfig.BaseDn = tbBaseDn.Text;
            selectedConfig.LdapFilter = tbLdapFilter.Text;
            if (cbSearchScope.SelectedValue != null)
                selectedConfig.SearchScope = (SearchScope)cbSearchScope.SelectedValue;
            else
                selectedConfig.SearchScope = SearchScope.Subtree;

            foreach (Control control in gbSpaltenzuordnung.Controls)
            {
                if ((control is ComboBox) && !string.IsNullOrWhiteSpace(control.Tag.ToString()))
                {
                    // An existing key with blank text is removed, but a new key is added even when
                    // blank; CleanupLdapFieldMappingConfigs strips such blanks before serializing.
                    // Example: Titel with a blank box and no existing key is added with its blank
                    // text.
                    if (selectedConfig.FieldMapping.ContainsKey(control.Tag.ToString()))
                    {
                        if (string.IsNullOrWhiteSpace(control.Text))
                        {
                            selectedConfig.FieldMapping.Remove(control.Tag.ToString());
                        }
                        else
                        {
                            selectedConfig.FieldMapping[control.Tag.ToString()] = control.Text;
                        }
                    }
                    else
                    {
                        selectedConfig.FieldMapping[control.Tag.ToString()] = control.Text;
                    }
                }
            }
        }

        #endregion Selected Config

        #region Clicks

        /// <summary>
        /// Copies the filter controls into the selected entry, but not the column mappings. It then
        /// asks the LDAP service for the attribute names found by that search and makes them,
        /// sorted, the choices of every column combo for the selected field. Combo texts are kept
        /// because InitializeCbLdapAttributes runs with clearing off.
        /// </summary>
        private void bnLdapSearch_Click(object sender, EventArgs e)
        {
            if (_selectedConfig == null)
                return;
            var config = _selectedConfig.Value;
            config.IsActive = cbIsActive.Checked;
            config.BaseDn = tbBaseDn.Text;
            config.LdapFilter = tbLdapFilter.Text;
            // The direct cast works because cbSearchScope is a drop-down list that has had an item
            // selected since setup.
            config.SearchScope = (SearchScope)cbSearchScope.SelectedValue;
            try
            {
                var columns = _ldapService.GetAttributeNamesFromSearch(config.BaseDn, config.LdapFilter, config.SearchScope);

                var attributesList = columns
                    .OrderBy(attributeName => attributeName)
                    .Select(attributName => new GenericNameValueItem<object> { Name = attributName, Value = attributName })
                    .ToList();

                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                // The count excludes the [DN] entry inserted afterwards: for attributes sn, cn and
                // mail the message shows 3, and the choices become [DN], cn, mail, sn.
                string info = string.Format(TranslationKeys.Abfrage_p0_Spalten, columns.Count());
                System.Windows.Forms.MessageBox.Show(info, translationService.Translate(TranslationKeys.Hinweis), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                attributesList.Insert(0,
                    new GenericNameValueItem<object> { Name = "[DN]", Value = "[DN]" });
                // The existing list is emptied and refilled rather than replaced, so the
                // dictionary keeps the same list instance for this field.
                _ldapAttributeListPerValuelistConfig[_selectedConfig.Value.FieldName].Clear();
                _ldapAttributeListPerValuelistConfig[_selectedConfig.Value.FieldName]
                    .AddRange(attributesList);

                InitializeCbLdapAttributes();
            }
            catch (Exception exception)
            {
                MessageBoxAdapter.Show(exception.Message, IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Fehler), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Saves the controls into the selected entry, then stops with the dialog still open if any
        /// entry fails validation. Otherwise it updates the global import fields, writes the JSON
        /// when enabled, and closes with DialogResult.OK. Both writes go to the Profile object held
        /// in _profile.
        /// </summary>
        private void bnOkay_Click(object sender, EventArgs e)
        {
            // With no field loaded there is nothing to write, and the stored mapping is kept.
            if (_selectedConfig == null)
                return;
            SetValuesOnLdapFieldMappingConfig();
            if (!ValidateConfigurations()) return;
            

            SetFieldsToImportAsGlobalForImport();
            WriteConfigToSetting();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Validates every entry, including inactive ones and fields never opened, and gathers the
        /// failures into one warning. Each failure adds its display name with a colon and then the
        /// error on the next line, and failures are separated by a newline: two failures give "A:",
        /// "error1", "B:", "error2" on four lines.
        /// </summary>
        private bool ValidateConfigurations()
        {
            var messageBoxText = string.Empty;
            var isValid = true;

            _valuelistConfigList.ForEach(item =>
            {
                LdapFieldMappingConfigValidator.Validate(item.Value, out bool isValidatedCconfig, out string error);
                if (isValidatedCconfig) return;
                isValid = false;
                if (messageBoxText.Length > 0)
                    messageBoxText += Environment.NewLine;

                messageBoxText += item.Name + ":";
                messageBoxText += Environment.NewLine + error;
            });
            if (!isValid)
            {
                MessageBoxAdapter.Show(messageBoxText, IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Achtung), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            return isValid;
        }

        /// <summary>
        /// Adds the field name of every active entry to the MASTERDATA_GLOBAL_FIELDS setting,
        /// keeping the existing names and their order and skipping exact duplicates. Inactive
        /// fields are not removed. Example: a setting of X and CompanyOrganizationvalreZa2, with
        /// fields 2 and 4 active, becomes X, CompanyOrganizationvalreZa2,
        /// CompanyOrganizationvalreZa4.
        /// </summary>
        private void SetFieldsToImportAsGlobalForImport()
        {
            var fieldsToImportGlobal = new List<string>();
            

            // new added
            fieldsToImportGlobal.AddRange(_valuelistConfigList
                .Where(item => item.Value.IsActive)
                .Select(item => item.Value.FieldName));

            // from settings
            var fieldsToImportGlobalSetting = _profile.GetCustomSettingValues(
                    ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS)
                .ToList();

                
            foreach (var fieldName in fieldsToImportGlobal)
            {
                if (fieldsToImportGlobalSetting.Contains(fieldName))
                    continue;

                fieldsToImportGlobalSetting.Add(fieldName);
            }

            _profile.SetCustomSettingValues(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS,
                fieldsToImportGlobalSetting);
        }

        /// <summary>
        /// Serializes all entries, active or not, so their settings are restored on the next load;
        /// blank mappings are stripped first. The JSON replaces the previous value of the setting.
        /// </summary>
        private void WriteConfigToSetting()
        {
            if (!_writeConfigToProfileSetting)
                return;

            var ldapFieldMappingConfigList = new LdapFieldMappingConfigList();
            _valuelistConfigList.ForEach(item => ldapFieldMappingConfigList.Add(item.Value));

            CleanupLdapFieldMappingConfigs(ldapFieldMappingConfigList);

            var jsonString = JsonConvert.SerializeObject(ldapFieldMappingConfigList);
            _profile.CustomSettings[ProfileCustomSettingConstants.LDAP_FieldMappingConfig] =
                jsonString;
        }

        /// <summary>
        /// Removes mapping entries whose value is blank or whitespace. Keys are collected first and
        /// removed in a second loop, so the mapping is not changed while it is being enumerated.
        /// </summary>
        private void CleanupLdapFieldMappingConfigs(LdapFieldMappingConfigList list)
        {
            foreach (var config in list)
            {
                var fieldMappingsToRemove = new List<string>();
                foreach (var keyValuePair in config.FieldMapping)
                {
                    if (string.IsNullOrWhiteSpace(keyValuePair.Value))
                    {
                        fieldMappingsToRemove.Add(keyValuePair.Key);
                    }
                }
                foreach (var key in fieldMappingsToRemove)
                {
                    config.FieldMapping.Remove(key);
                }
            }
        }



        #endregion Clicks

        /// <summary>
        /// While CompanyOrganizationvalreZa3 is selected, Nummer mirrors unit 3's text, which
        /// matches cbNummer being disabled for that field; Refresh repaints it right away.
        /// </summary>
        private void cbCompanyOrganizationalUnit3_TextChanged(object sender, EventArgs e)
        {
            if (_selectedConfig.Value.FieldName.Equals("CompanyOrganizationvalreZa3"))
            {
                cbNummer.Text = cbCompanyOrganizationalUnit3.Text;
                cbNummer.Refresh();
            }
        }

        #region Designer

        private IContainer components = null;
        private Panel panButtons;
        private Panel panMain;
        private TextBox tbLdapFilter;
        private Label lblLdapFilter;
        private Label lblValuelistSelect;
        private ComboBox cbValueListNames;
        private TextBox tbBaseDn;
        private Label lblBaseDN;
        private SimpleButton bnCancel;
        private SimpleButton bnOkay;
        private ComboBox cbEmail;
        private Label label11;
        private ComboBox cbLand;
        private Label label10;
        private ComboBox cbOrt;
        private Label label9;
        private ComboBox cbPlz;
        private Label label8;
        private ComboBox cbStrasse;
        private Label label7;
        private ComboBox cbNachname;
        private Label label6;
        private ComboBox cbVorname;
        private Label label5;
        private ComboBox cbTitel;
        private Label label4;
        private ComboBox cbAnrede;
        private Label label3;
        private ComboBox cbFirma;
        private Label label2;
        private ComboBox cbBeschriftung;
        private Label label1;
        private ComboBox cbNummer;
        private Label lbNummer;
        private SimpleButton bnLdapSearch;
        private GroupBox gbSpaltenzuordnung;
        private GroupBox gbLdapFilter;
        private GroupBox gbWertelistenauswahl;
        private Label label12;
        private CheckEdit cbIsActive;
        private Label label13;
        private ComboBox cbSearchScope;
        private Panel panel1;
        private ComboBox cbCompanyOrganizationalUnit7;
        private ComboBox cbCompanyOrganizationalUnit6;
        private Label lbCompanyOrganizationalUnit2;
        private Label lbCompanyOrganizationalUnit3;
        private Label lbCompanyOrganizationalUnit7;
        private Label lbCompanyOrganizationalUnit6;
        private ComboBox cbCompanyOrganizationalUnit2;
        private ComboBox cbCompanyOrganizationalUnit3;
        private Label lbCompanyOrganizationalUnit4;
        private ComboBox cbCompanyOrganizationalUnit4;
        private ComboBox cbCompanyOrganizationalUnit5;
        private Label lbCompanyOrganizationalUnit5;

        /// <summary>
        /// Releases the components container when disposing, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the events. The Tag given to each column combo is the
        /// FieldMapping key the form logic reads and writes. bnCancel returns DialogResult.Cancel
        /// through CancelButton without touching the profile, and with ControlBox off the two
        /// buttons close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            panButtons = new Panel();
            bnCancel = new SimpleButton();
            bnOkay = new SimpleButton();
            panMain = new Panel();
            gbSpaltenzuordnung = new GroupBox();
            panel1 = new Panel();
            label12 = new Label();
            cbCompanyOrganizationalUnit7 = new ComboBox();
            cbCompanyOrganizationalUnit6 = new ComboBox();
            cbEmail = new ComboBox();
            lbCompanyOrganizationalUnit3 = new Label();
            lbCompanyOrganizationalUnit7 = new Label();
            lbNummer = new Label();
            lbCompanyOrganizationalUnit6 = new Label();
            label11 = new Label();
            cbCompanyOrganizationalUnit2 = new ComboBox();
            cbCompanyOrganizationalUnit3 = new ComboBox();
            cbNummer = new ComboBox();
            lbCompanyOrganizationalUnit4 = new Label();
            cbLand = new ComboBox();
            label1 = new Label();
            cbCompanyOrganizationalUnit4 = new ComboBox();
            label10 = new Label();
            cbBeschriftung = new ComboBox();
            cbOrt = new ComboBox();
            label2 = new Label();
            label9 = new Label();
            cbFirma = new ComboBox();
            cbPlz = new ComboBox();
            label3 = new Label();
            label8 = new Label();
            cbAnrede = new ComboBox();
            cbStrasse = new ComboBox();
            label4 = new Label();
            label7 = new Label();
            cbCompanyOrganizationalUnit5 = new ComboBox();
            cbTitel = new ComboBox();
            cbNachname = new ComboBox();
            lbCompanyOrganizationalUnit2 = new Label();
            lbCompanyOrganizationalUnit5 = new Label();
            label5 = new Label();
            label6 = new Label();
            cbVorname = new ComboBox();
            gbLdapFilter = new GroupBox();
            label13 = new Label();
            cbSearchScope = new ComboBox();
            lblBaseDN = new Label();
            lblLdapFilter = new Label();
            tbLdapFilter = new TextBox();
            tbBaseDn = new TextBox();
            bnLdapSearch = new SimpleButton();
            gbWertelistenauswahl = new GroupBox();
            cbIsActive = new CheckEdit();
            lblValuelistSelect = new Label();
            cbValueListNames = new ComboBox();
            panButtons.SuspendLayout();
            panMain.SuspendLayout();
            gbSpaltenzuordnung.SuspendLayout();
            panel1.SuspendLayout();
            gbLdapFilter.SuspendLayout();
            gbWertelistenauswahl.SuspendLayout();
            this.SuspendLayout();
            //
            // panButtons
            //
            panButtons.Controls.Add(bnCancel);
            panButtons.Controls.Add(bnOkay);
            panButtons.Dock = DockStyle.Bottom;
            panButtons.Location = new System.Drawing.Point(0, 471);
            panButtons.Name = "panButtons";
            panButtons.Size = new System.Drawing.Size(730, 44);
            panButtons.TabIndex = 0;
            //
            // bnCancel
            //
            bnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bnCancel.DialogResult = DialogResult.Cancel;
            bnCancel.Location = new System.Drawing.Point(544, 9);
            bnCancel.Name = "bnCancel";
            bnCancel.Size = new System.Drawing.Size(84, 23);
            bnCancel.TabIndex = 0;
            bnCancel.Text = "Abbrechen";
            //
            // bnOkay
            //
            bnOkay.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bnOkay.Location = new System.Drawing.Point(634, 9);
            bnOkay.Name = "bnOkay";
            bnOkay.Size = new System.Drawing.Size(84, 23);
            bnOkay.TabIndex = 1;
            bnOkay.Text = "Übernehmen";
            bnOkay.Click += new EventHandler(bnOkay_Click);
            //
            // panMain
            //
            panMain.Controls.Add(gbSpaltenzuordnung);
            panMain.Controls.Add(gbLdapFilter);
            panMain.Controls.Add(gbWertelistenauswahl);
            panMain.Dock = DockStyle.Fill;
            panMain.Location = new System.Drawing.Point(0, 0);
            panMain.Name = "panMain";
            panMain.Padding = new Padding(3);
            panMain.Size = new System.Drawing.Size(730, 471);
            panMain.TabIndex = 1;
            //
            // gbSpaltenzuordnung
            //
            gbSpaltenzuordnung.Controls.Add(panel1);
            gbSpaltenzuordnung.Controls.Add(cbCompanyOrganizationalUnit7);
            gbSpaltenzuordnung.Controls.Add(cbCompanyOrganizationalUnit6);
            gbSpaltenzuordnung.Controls.Add(cbEmail);
            gbSpaltenzuordnung.Controls.Add(lbCompanyOrganizationalUnit3);
            gbSpaltenzuordnung.Controls.Add(lbCompanyOrganizationalUnit7);
            gbSpaltenzuordnung.Controls.Add(lbNummer);
            gbSpaltenzuordnung.Controls.Add(lbCompanyOrganizationalUnit6);
            gbSpaltenzuordnung.Controls.Add(label11);
            gbSpaltenzuordnung.Controls.Add(cbCompanyOrganizationalUnit2);
            gbSpaltenzuordnung.Controls.Add(cbCompanyOrganizationalUnit3);
            gbSpaltenzuordnung.Controls.Add(cbNummer);
            gbSpaltenzuordnung.Controls.Add(lbCompanyOrganizationalUnit4);
            gbSpaltenzuordnung.Controls.Add(cbLand);
            gbSpaltenzuordnung.Controls.Add(label1);
            gbSpaltenzuordnung.Controls.Add(cbCompanyOrganizationalUnit4);
            gbSpaltenzuordnung.Controls.Add(label10);
            gbSpaltenzuordnung.Controls.Add(cbBeschriftung);
            gbSpaltenzuordnung.Controls.Add(cbOrt);
            gbSpaltenzuordnung.Controls.Add(label2);
            gbSpaltenzuordnung.Controls.Add(label9);
            gbSpaltenzuordnung.Controls.Add(cbFirma);
            gbSpaltenzuordnung.Controls.Add(cbPlz);
            gbSpaltenzuordnung.Controls.Add(label3);
            gbSpaltenzuordnung.Controls.Add(label8);
            gbSpaltenzuordnung.Controls.Add(cbAnrede);
            gbSpaltenzuordnung.Controls.Add(cbStrasse);
            gbSpaltenzuordnung.Controls.Add(label4);
            gbSpaltenzuordnung.Controls.Add(label7);
            gbSpaltenzuordnung.Controls.Add(cbCompanyOrganizationalUnit5);
            gbSpaltenzuordnung.Controls.Add(cbTitel);
            gbSpaltenzuordnung.Controls.Add(cbNachname);
            gbSpaltenzuordnung.Controls.Add(lbCompanyOrganizationalUnit2);
            gbSpaltenzuordnung.Controls.Add(lbCompanyOrganizationalUnit5);
            gbSpaltenzuordnung.Controls.Add(label5);
            gbSpaltenzuordnung.Controls.Add(label6);
            gbSpaltenzuordnung.Controls.Add(cbVorname);
            gbSpaltenzuordnung.Dock = DockStyle.Fill;
            gbSpaltenzuordnung.Location = new System.Drawing.Point(3, 171);
            gbSpaltenzuordnung.Name = "gbSpaltenzuordnung";
            gbSpaltenzuordnung.Size = new System.Drawing.Size(724, 297);
            gbSpaltenzuordnung.TabIndex = 2;
            gbSpaltenzuordnung.TabStop = false;
            gbSpaltenzuordnung.Text = "Spaltenzuordnung";
            //
            // panel1
            //
            panel1.Controls.Add(label12);
            panel1.Location = new System.Drawing.Point(3, 278);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(718, 16);
            panel1.TabIndex = 30;
            //
            // label12
            //
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(8, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(79, 13);
            label12.TabIndex = 29;
            label12.Text = "* Pflichtangabe";
            //
            // cbCompanyOrganizationalUnit7
            //
            cbCompanyOrganizationalUnit7.FormattingEnabled = true;
            cbCompanyOrganizationalUnit7.Location = new System.Drawing.Point(520, 73);
            cbCompanyOrganizationalUnit7.Name = "cbCompanyOrganizationalUnit7";
            cbCompanyOrganizationalUnit7.Size = new System.Drawing.Size(190, 21);
            cbCompanyOrganizationalUnit7.TabIndex = 4;
            cbCompanyOrganizationalUnit7.Tag = "Firma Organisationseinheit 7";
            //
            // cbCompanyOrganizationalUnit6
            //
            cbCompanyOrganizationalUnit6.FormattingEnabled = true;
            cbCompanyOrganizationalUnit6.Location = new System.Drawing.Point(520, 46);
            cbCompanyOrganizationalUnit6.Name = "cbCompanyOrganizationalUnit6";
            cbCompanyOrganizationalUnit6.Size = new System.Drawing.Size(190, 21);
            cbCompanyOrganizationalUnit6.TabIndex = 3;
            cbCompanyOrganizationalUnit6.Tag = "Firma Organisationseinheit 6";
            //
            // cbEmail
            //
            cbEmail.FormattingEnabled = true;
            cbEmail.Location = new System.Drawing.Point(520, 137);
            cbEmail.Name = "cbEmail";
            cbEmail.Size = new System.Drawing.Size(190, 21);
            cbEmail.TabIndex = 12;
            cbEmail.Tag = "Email";
            //
            // lbCompanyOrganizationalUnit3
            //
            lbCompanyOrganizationalUnit3.AutoSize = true;
            lbCompanyOrganizationalUnit3.Location = new System.Drawing.Point(11, 49);
            lbCompanyOrganizationalUnit3.Name = "lbCompanyOrganizationalUnit3";
            lbCompanyOrganizationalUnit3.Size = new System.Drawing.Size(139, 13);
            lbCompanyOrganizationalUnit3.TabIndex = 5;
            lbCompanyOrganizationalUnit3.Text = "Firma Organisationseinheit 3";
            //
            // lbCompanyOrganizationalUnit7
            //
            lbCompanyOrganizationalUnit7.AutoSize = true;
            lbCompanyOrganizationalUnit7.Location = new System.Drawing.Point(375, 76);
            lbCompanyOrganizationalUnit7.Name = "lbCompanyOrganizationalUnit7";
            lbCompanyOrganizationalUnit7.Size = new System.Drawing.Size(139, 13);
            lbCompanyOrganizationalUnit7.TabIndex = 27;
            lbCompanyOrganizationalUnit7.Text = "Firma Organisationseinheit 7";
            //
            // lbNummer
            //
            lbNummer.AutoSize = true;
            lbNummer.Location = new System.Drawing.Point(12, 113);
            lbNummer.Name = "lbNummer";
            lbNummer.Size = new System.Drawing.Size(46, 13);
            lbNummer.TabIndex = 5;
            lbNummer.Text = "Nummer";
            //
            // lbCompanyOrganizationalUnit6
            //
            lbCompanyOrganizationalUnit6.AutoSize = true;
            lbCompanyOrganizationalUnit6.Location = new System.Drawing.Point(375, 49);
            lbCompanyOrganizationalUnit6.Name = "lbCompanyOrganizationalUnit6";
            lbCompanyOrganizationalUnit6.Size = new System.Drawing.Size(139, 13);
            lbCompanyOrganizationalUnit6.TabIndex = 27;
            lbCompanyOrganizationalUnit6.Text = "Firma Organisationseinheit 6";
            //
            // label11
            //
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(376, 140);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(32, 13);
            label11.TabIndex = 27;
            label11.Text = "Email";
            //
            // cbCompanyOrganizationalUnit2
            //
            cbCompanyOrganizationalUnit2.FormattingEnabled = true;
            cbCompanyOrganizationalUnit2.Location = new System.Drawing.Point(156, 46);
            cbCompanyOrganizationalUnit2.Name = "cbCompanyOrganizationalUnit2";
            cbCompanyOrganizationalUnit2.Size = new System.Drawing.Size(190, 21);
            cbCompanyOrganizationalUnit2.TabIndex = 0;
            cbCompanyOrganizationalUnit2.Tag = "Firma Organisationseinheit 2";
            //
            // cbCompanyOrganizationalUnit3
            //
            cbCompanyOrganizationalUnit3.FormattingEnabled = true;
            cbCompanyOrganizationalUnit3.Location = new System.Drawing.Point(156, 19);
            cbCompanyOrganizationalUnit3.Name = "cbCompanyOrganizationalUnit3";
            cbCompanyOrganizationalUnit3.Size = new System.Drawing.Size(190, 21);
            cbCompanyOrganizationalUnit3.TabIndex = 0;
            cbCompanyOrganizationalUnit3.Tag = "Firma Organisationseinheit 3";
            cbCompanyOrganizationalUnit3.TextChanged += new EventHandler(cbCompanyOrganizationalUnit3_TextChanged);
            //
            // cbNummer
            //
            cbNummer.FormattingEnabled = true;
            cbNummer.Location = new System.Drawing.Point(156, 110);
            cbNummer.Name = "cbNummer";
            cbNummer.Size = new System.Drawing.Size(190, 21);
            cbNummer.TabIndex = 5;
            cbNummer.Tag = "Nummer";
            //
            // lbCompanyOrganizationalUnit4
            //
            lbCompanyOrganizationalUnit4.AutoSize = true;
            lbCompanyOrganizationalUnit4.Location = new System.Drawing.Point(11, 76);
            lbCompanyOrganizationalUnit4.Name = "lbCompanyOrganizationalUnit4";
            lbCompanyOrganizationalUnit4.Size = new System.Drawing.Size(139, 13);
            lbCompanyOrganizationalUnit4.TabIndex = 7;
            lbCompanyOrganizationalUnit4.Text = "Firma Organisationseinheit 4";
            //
            // cbLand
            //
            cbLand.FormattingEnabled = true;
            cbLand.Location = new System.Drawing.Point(521, 248);
            cbLand.Name = "cbLand";
            cbLand.Size = new System.Drawing.Size(190, 21);
            cbLand.TabIndex = 16;
            cbLand.Tag = "Land";
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 140);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(66, 13);
            label1.TabIndex = 7;
            label1.Text = "Beschriftung";
            //
            // cbCompanyOrganizationalUnit4
            //
            cbCompanyOrganizationalUnit4.FormattingEnabled = true;
            cbCompanyOrganizationalUnit4.Location = new System.Drawing.Point(156, 73);
            cbCompanyOrganizationalUnit4.Name = "cbCompanyOrganizationalUnit4";
            cbCompanyOrganizationalUnit4.Size = new System.Drawing.Size(190, 21);
            cbCompanyOrganizationalUnit4.TabIndex = 1;
            cbCompanyOrganizationalUnit4.Tag = "Firma Organisationseinheit 4";
            //
            // label10
            //
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(377, 251);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(31, 13);
            label10.TabIndex = 25;
            label10.Text = "Land";
            //
            // cbBeschriftung
            //
            cbBeschriftung.FormattingEnabled = true;
            cbBeschriftung.Location = new System.Drawing.Point(156, 137);
            cbBeschriftung.Name = "cbBeschriftung";
            cbBeschriftung.Size = new System.Drawing.Size(190, 21);
            cbBeschriftung.TabIndex = 6;
            cbBeschriftung.Tag = "Beschriftung";
            //
            // cbOrt
            //
            cbOrt.FormattingEnabled = true;
            cbOrt.Location = new System.Drawing.Point(521, 221);
            cbOrt.Name = "cbOrt";
            cbOrt.Size = new System.Drawing.Size(190, 21);
            cbOrt.TabIndex = 15;
            cbOrt.Tag = "Ort";
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(12, 167);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(32, 13);
            label2.TabIndex = 9;
            label2.Text = "Firma";
            //
            // label9
            //
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(377, 224);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(21, 13);
            label9.TabIndex = 23;
            label9.Text = "Ort";
            //
            // cbFirma
            //
            cbFirma.FormattingEnabled = true;
            cbFirma.Location = new System.Drawing.Point(156, 164);
            cbFirma.Name = "cbFirma";
            cbFirma.Size = new System.Drawing.Size(190, 21);
            cbFirma.TabIndex = 7;
            cbFirma.Tag = "Firma";
            //
            // cbPlz
            //
            cbPlz.FormattingEnabled = true;
            cbPlz.Location = new System.Drawing.Point(521, 194);
            cbPlz.Name = "cbPlz";
            cbPlz.Size = new System.Drawing.Size(190, 21);
            cbPlz.TabIndex = 14;
            cbPlz.Tag = "Plz";
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(12, 194);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(41, 13);
            label3.TabIndex = 11;
            label3.Text = "Anrede";
            //
            // label8
            //
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(377, 197);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(27, 13);
            label8.TabIndex = 21;
            label8.Text = "PLZ";
            //
            // cbAnrede
            //
            cbAnrede.FormattingEnabled = true;
            cbAnrede.Location = new System.Drawing.Point(156, 191);
            cbAnrede.Name = "cbAnrede";
            cbAnrede.Size = new System.Drawing.Size(190, 21);
            cbAnrede.TabIndex = 8;
            cbAnrede.Tag = "Anrede";
            //
            // cbStrasse
            //
            cbStrasse.FormattingEnabled = true;
            cbStrasse.Location = new System.Drawing.Point(521, 167);
            cbStrasse.Name = "cbStrasse";
            cbStrasse.Size = new System.Drawing.Size(190, 21);
            cbStrasse.TabIndex = 13;
            cbStrasse.Tag = "Strasse";
            //
            // label4
            //
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(12, 221);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(27, 13);
            label4.TabIndex = 13;
            label4.Text = "Titel";
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(377, 170);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(38, 13);
            label7.TabIndex = 19;
            label7.Text = "Straße";
            //
            // cbCompanyOrganizationalUnit5
            //
            cbCompanyOrganizationalUnit5.FormattingEnabled = true;
            cbCompanyOrganizationalUnit5.Location = new System.Drawing.Point(520, 19);
            cbCompanyOrganizationalUnit5.Name = "cbCompanyOrganizationalUnit5";
            cbCompanyOrganizationalUnit5.Size = new System.Drawing.Size(190, 21);
            cbCompanyOrganizationalUnit5.TabIndex = 2;
            cbCompanyOrganizationalUnit5.Tag = "Firma Organisationseinheit 5";
            //
            // cbTitel
            //
            cbTitel.FormattingEnabled = true;
            cbTitel.Location = new System.Drawing.Point(156, 218);
            cbTitel.Name = "cbTitel";
            cbTitel.Size = new System.Drawing.Size(190, 21);
            cbTitel.TabIndex = 9;
            cbTitel.Tag = "Titel";
            //
            // cbNachname
            //
            cbNachname.FormattingEnabled = true;
            cbNachname.Location = new System.Drawing.Point(520, 110);
            cbNachname.Name = "cbNachname";
            cbNachname.Size = new System.Drawing.Size(190, 21);
            cbNachname.TabIndex = 11;
            cbNachname.Tag = "Nachname";
            //
            // lbCompanyOrganizationalUnit2
            //
            lbCompanyOrganizationalUnit2.AutoSize = true;
            lbCompanyOrganizationalUnit2.Location = new System.Drawing.Point(11, 22);
            lbCompanyOrganizationalUnit2.Name = "lbCompanyOrganizationalUnit2";
            lbCompanyOrganizationalUnit2.Size = new System.Drawing.Size(139, 13);
            lbCompanyOrganizationalUnit2.TabIndex = 5;
            lbCompanyOrganizationalUnit2.Text = "Firma Organisationseinheit 2";
            //
            // lbCompanyOrganizationalUnit5
            //
            lbCompanyOrganizationalUnit5.AutoSize = true;
            lbCompanyOrganizationalUnit5.Location = new System.Drawing.Point(375, 22);
            lbCompanyOrganizationalUnit5.Name = "lbCompanyOrganizationalUnit5";
            lbCompanyOrganizationalUnit5.Size = new System.Drawing.Size(139, 13);
            lbCompanyOrganizationalUnit5.TabIndex = 17;
            lbCompanyOrganizationalUnit5.Text = "Firma Organisationseinheit 5";
            //
            // label5
            //
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(12, 248);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(49, 13);
            label5.TabIndex = 15;
            label5.Text = "Vorname";
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(376, 113);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(59, 13);
            label6.TabIndex = 17;
            label6.Text = "Nachname";
            //
            // cbVorname
            //
            cbVorname.FormattingEnabled = true;
            cbVorname.Location = new System.Drawing.Point(156, 245);
            cbVorname.Name = "cbVorname";
            cbVorname.Size = new System.Drawing.Size(190, 21);
            cbVorname.TabIndex = 10;
            cbVorname.Tag = "Vorname";
            //
            // gbLdapFilter
            //
            gbLdapFilter.Controls.Add(label13);
            gbLdapFilter.Controls.Add(cbSearchScope);
            gbLdapFilter.Controls.Add(lblBaseDN);
            gbLdapFilter.Controls.Add(lblLdapFilter);
            gbLdapFilter.Controls.Add(tbLdapFilter);
            gbLdapFilter.Controls.Add(tbBaseDn);
            gbLdapFilter.Controls.Add(bnLdapSearch);
            gbLdapFilter.Dock = DockStyle.Top;
            gbLdapFilter.Location = new System.Drawing.Point(3, 64);
            gbLdapFilter.Name = "gbLdapFilter";
            gbLdapFilter.Size = new System.Drawing.Size(724, 107);
            gbLdapFilter.TabIndex = 1;
            gbLdapFilter.TabStop = false;
            gbLdapFilter.Text = "LDAP-Filter";
            //
            // label13
            //
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(9, 80);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(67, 13);
            label13.TabIndex = 6;
            label13.Text = "Suchbereich";
            //
            // cbSearchScope
            //
            cbSearchScope.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSearchScope.FormattingEnabled = true;
            cbSearchScope.Location = new System.Drawing.Point(108, 77);
            cbSearchScope.Name = "cbSearchScope";
            cbSearchScope.Size = new System.Drawing.Size(190, 21);
            cbSearchScope.TabIndex = 2;
            //
            // lblBaseDN
            //
            lblBaseDN.AutoSize = true;
            lblBaseDN.Location = new System.Drawing.Point(9, 28);
            lblBaseDN.Name = "lblBaseDN";
            lblBaseDN.Size = new System.Drawing.Size(51, 13);
            lblBaseDN.TabIndex = 2;
            lblBaseDN.Text = "Basis DN";
            //
            // lblLdapFilter
            //
            lblLdapFilter.AutoSize = true;
            lblLdapFilter.Location = new System.Drawing.Point(9, 54);
            lblLdapFilter.Name = "lblLdapFilter";
            lblLdapFilter.Size = new System.Drawing.Size(60, 13);
            lblLdapFilter.TabIndex = 0;
            lblLdapFilter.Text = "LDAP Filter";
            //
            // tbLdapFilter
            //
            tbLdapFilter.Location = new System.Drawing.Point(109, 51);
            tbLdapFilter.Name = "tbLdapFilter";
            tbLdapFilter.Size = new System.Drawing.Size(601, 20);
            tbLdapFilter.TabIndex = 1;
            tbLdapFilter.Tag = "LdapFilter";
            //
            // tbBaseDn
            //
            tbBaseDn.Location = new System.Drawing.Point(109, 25);
            tbBaseDn.Name = "tbBaseDn";
            tbBaseDn.Size = new System.Drawing.Size(601, 20);
            tbBaseDn.TabIndex = 0;
            tbBaseDn.Tag = "BaseDn";
            //
            // bnLdapSearch
            //
            bnLdapSearch.Location = new System.Drawing.Point(525, 75);
            bnLdapSearch.Name = "bnLdapSearch";
            bnLdapSearch.Size = new System.Drawing.Size(186, 23);
            bnLdapSearch.TabIndex = 3;
            bnLdapSearch.Text = "Spaltenbezeichnungen abrufen";
            bnLdapSearch.Click += new EventHandler(bnLdapSearch_Click);
            //
            // gbWertelistenauswahl
            //
            gbWertelistenauswahl.Controls.Add(cbIsActive);
            gbWertelistenauswahl.Controls.Add(lblValuelistSelect);
            gbWertelistenauswahl.Controls.Add(cbValueListNames);
            gbWertelistenauswahl.Dock = DockStyle.Top;
            gbWertelistenauswahl.Location = new System.Drawing.Point(3, 3);
            gbWertelistenauswahl.Name = "gbWertelistenauswahl";
            gbWertelistenauswahl.Size = new System.Drawing.Size(724, 61);
            gbWertelistenauswahl.TabIndex = 0;
            gbWertelistenauswahl.TabStop = false;
            gbWertelistenauswahl.Text = "Auswahl";
            //
            // cbIsActive
            //
            cbIsActive.AutoSize = true;
            cbIsActive.Location = new System.Drawing.Point(238, 24);
            cbIsActive.Name = "cbIsActive";
            cbIsActive.Size = new System.Drawing.Size(142, 17);
            cbIsActive.TabIndex = 1;
            cbIsActive.Tag = "IsActive";
            cbIsActive.Text = "Import für Feld aktivieren";
            //
            // lblValuelistSelect
            //
            lblValuelistSelect.AutoSize = true;
            lblValuelistSelect.Location = new System.Drawing.Point(9, 25);
            lblValuelistSelect.Name = "lblValuelistSelect";
            lblValuelistSelect.Size = new System.Drawing.Size(27, 13);
            lblValuelistSelect.TabIndex = 1;
            lblValuelistSelect.Text = "Feld";
            //
            // cbValueListNames
            //
            cbValueListNames.DropDownStyle = ComboBoxStyle.DropDownList;
            cbValueListNames.FormattingEnabled = true;
            cbValueListNames.Location = new System.Drawing.Point(42, 22);
            cbValueListNames.Name = "cbValueListNames";
            cbValueListNames.Size = new System.Drawing.Size(190, 21);
            cbValueListNames.TabIndex = 0;
            cbValueListNames.SelectedIndexChanged += new EventHandler(cbValueListNames_SelectedIndexChanged);
            //
            // FrmLdapMappingAdmin
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = bnCancel;
            this.ClientSize = new System.Drawing.Size(730, 515);
            this.ControlBox = false;
            this.Controls.Add(panMain);
            this.Controls.Add(panButtons);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FrmLdapMappingAdmin";
            this.Text = "LDAP Spaltenzuordnung";
            panButtons.ResumeLayout(false);
            panMain.ResumeLayout(false);
            gbSpaltenzuordnung.ResumeLayout(false);
            gbSpaltenzuordnung.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            gbLdapFilter.ResumeLayout(false);
            gbLdapFilter.PerformLayout();
            gbWertelistenauswahl.ResumeLayout(false);
            gbWertelistenauswahl.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Designer

        #region Nested Types

        /// <summary>
        /// Item of cbValueListNames: Name is the field's display name shown in the list, and Value
        /// is the mapping config that is edited, validated and serialized.
        /// </summary>
        private class ComboBoxItemValuelistConfig
        {
            public string Name { get; set; }

            public LdapFieldMappingConfig Value { get; set; }
        }

        /// <summary>
        /// Item of cbSearchScope that pairs a label with the SearchScope passed to the LDAP search.
        /// </summary>
        private class ComboBoxItemSearchScope
        {
            public string Name { get; set; }

            public SearchScope Value { get; set; }
        }

        #endregion Nested Types
    }
}
