/*
 * Lets a user map LDAP attribute names to the import fields of one LDAP data-source row. The
 * constructor snapshots the row model, builds an LDAP service from the data source's connection
 * settings, binds the base DN, filter and scope controls to the row, and loads the stored mappings
 * into the tagged combo boxes. The search button asks the LDAP service for attribute names and
 * offers them, plus "[DN]", in every mapping combo box. OK writes each combo box's text into the
 * row's mapping list, keyed by the box's Tag, validates and closes; Cancel restores the row from
 * the snapshot. The row's ImportTable decides which organisational-unit boxes are enabled and
 * which labels carry the mandatory star.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Ldap;
using valreza.Learning.WinForms.CommonDataSync.Models;
using DevExpress.XtraEditors;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Windows.Forms;

namespace valreza.Learning.WinForms.CommonDataSync
{
    /// <summary>
    /// Modal editor for one row model; it edits the model passed in directly rather than returning
    /// a new one, so the caller's object is changed on OK and restored on Cancel.
    /// </summary>
    public class ExternalDataImportLdapMappingConfiguration : Form
    {
        /// <summary>
        /// Connection settings only; they are copied once into the LDAP service in
        /// InitializeLdapService.
        /// </summary>
        private readonly LdapDatasourceConfigModel _datasourceConfigModel;
        /// <summary>
        /// Live row model: the text box bindings and SetRowConfigModelValuesFromComboBoxes write
        /// into it while the dialog is open.
        /// </summary>
        private readonly LdapDatasourceRowConfigModel _rowConfigModel;
        /// <summary>
        /// LDAP presence filter on objectClass, put into an empty filter box so a search has a
        /// filter that matches every entry.
        /// </summary>
        private const string DefaultFilter = "(objectClass=*)";
        private ILdapService _ldapService;
        private readonly bool _isInitialized;
        private readonly BindingSource _bsRowConfigModel = new BindingSource();
        /// <summary>
        /// Snapshot taken before any binding or mapping write touches the row; FormClosing hands it
        /// back to the row on Cancel.
        /// </summary>
        private readonly LdapDatasourceRowConfigModel _rowConfigModelClone;
        /// <summary>
        /// One list shared by all mapping combo boxes: "[DN]" first, then the attribute names of
        /// the last search. It is empty until the search button is used.
        /// </summary>
        private readonly BindingList<string> _attributeNames = new BindingList<string>();

        private Panel panButtons;
        private Panel panMain;
        private TextBox tbLdapFilter;
        private Label lblLdapFilter;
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
        private Label label12;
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
        private IContainer components = null;

        /// <summary>
        /// The clone must be taken before InitializeComponent and Initialize, because data binding
        /// can already write into the row model during setup.
        /// </summary>
        public ExternalDataImportLdapMappingConfiguration(LdapDatasourceConfigModel datasourceConfigModel, LdapDatasourceRowConfigModel rowConfigModel)
        {
            _isInitialized = false;

            _datasourceConfigModel = datasourceConfigModel;
            _rowConfigModel = rowConfigModel;
            _rowConfigModelClone = (LdapDatasourceRowConfigModel)rowConfigModel.Clone();

            var resolvedValuelistService = IoC_Kernel.Kernel.Instance.Get<IValueListService>(); //force dependency injection
            var resolvedFieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();         //force dependency injection

            InitializeComponent();

            Initialize();
            _isInitialized = true;
        }

        /// <summary>
        /// Copies the data source's connection fields into a container and hands it to a service
        /// resolved from the kernel. The search button later uses this service.
        /// </summary>
        private void InitializeLdapService()
        {
            var connectionInfo = new LdapConnectionConfigurationContainer
            {
                AuthType = _datasourceConfigModel.AuthType,
                BindDn = _datasourceConfigModel.BindDn,
                BindPassword = _datasourceConfigModel.BindPassword,
                Port = _datasourceConfigModel.ServerPort,
                Protcollversion = _datasourceConfigModel.ProtocolVersion,
                ServerName = _datasourceConfigModel.ServerName,
                TrustAllCertificates = _datasourceConfigModel.TrustAllCertificates,
                UseSsl = _datasourceConfigModel.UseSsl
            };

            _ldapService = IoC_Kernel.Kernel.Instance.Get<ILdapService>();
            _ldapService.InitializeByContainer(connectionInfo);
        }

        /// <summary>
        /// Yields only the direct children of the collection that are combo boxes with a non-null
        /// Tag, in the collection's order. Boxes nested in child panels are not reached, and
        /// untagged boxes such as cbSearchScope are skipped.
        /// </summary>
        private IEnumerable<ComboBox> GetAllComboBoxesWithTag(Control.ControlCollection controlCollection)
        {
            foreach (Control control in controlCollection)
            {
                if (control.Tag != null && control is ComboBox comboBox)
                {
                    yield return comboBox;
                }
            }
        }

        /// <summary>
        /// Order matters: the scope list must have its DataSource and ValueMember before its
        /// SelectedValue is bound. Tags must be set before any tagged-box scan, and the bindings
        /// must be live before SetDefaultValues writes the filter back.
        /// </summary>
        private void Initialize()
        {
            InitializeLdapService();
            InitializeCbSearchScope();
            InitializeControlTags();

            DataBindControls();

            UpdateComboboxItems();
            FillAndSetControlState();
        }

        /// <summary>
        /// Refills every mapping box from _attributeNames and then puts the old text back, so a
        /// mapping that was loaded or typed earlier is kept even when the new list lacks it. At
        /// startup the list is empty, so the boxes end up with no items but keep their text.
        /// </summary>
        private void UpdateComboboxItems()
        {
            foreach (var comboBox in GetAllComboBoxesWithTag(gbSpaltenzuordnung.Controls))
            {
                var currentText = comboBox.Text;
                comboBox.Items.Clear();
                comboBox.Items.AddRange(_attributeNames.ToArray());
                comboBox.Text = currentText;
            }
        }

        /// <summary>
        /// Binding is suspended while the data source and three bindings are attached.
        /// ResetCurrentItem then pushes the row's current BaseDn, LdapFilter and SearchScope into
        /// the controls. SearchScope goes through SelectedValue, so it replaces the index-0 default
        /// set earlier.
        /// </summary>
        private void DataBindControls()
        {
            _bsRowConfigModel.SuspendBinding();
            _bsRowConfigModel.DataSource = _rowConfigModel;

            tbBaseDn.DataBindings.Add("Text", _bsRowConfigModel, nameof(LdapDatasourceRowConfigModel.BaseDn));
            tbLdapFilter.DataBindings.Add("Text", _bsRowConfigModel, nameof(LdapDatasourceRowConfigModel.LdapFilter));
            cbSearchScope.DataBindings.Add("SelectedValue", _bsRowConfigModel, nameof(LdapDatasourceRowConfigModel.SearchScope));

            _bsRowConfigModel.ResumeBinding();
            _bsRowConfigModel.ResetCurrentItem();
        }

        /// <summary>
        /// Each Tag is the FieldName key used to find a mapping entry in the row's list. Changing a
        /// tag string detaches the box from mappings already stored under the old name.
        /// </summary>
        private void InitializeControlTags()
        {
            cbCompanyOrganizationalUnit2.Tag = "Firma Organisationseinheit 2";
            cbCompanyOrganizationalUnit3.Tag = "Firma Organisationseinheit 3";
            cbCompanyOrganizationalUnit4.Tag = "Firma Organisationseinheit 4";
            cbCompanyOrganizationalUnit5.Tag = "Firma Organisationseinheit 5";
            cbCompanyOrganizationalUnit6.Tag = "Firma Organisationseinheit 6";
            cbCompanyOrganizationalUnit7.Tag = "Firma Organisationseinheit 7";
            cbNummer.Tag = "Nummer";
            cbBeschriftung.Tag = "Beschriftung";
            cbFirma.Tag = "Firma";
            cbAnrede.Tag = "Anrede";
            cbTitel.Tag = "Titel";
            cbVorname.Tag = "Vorname";
            cbNachname.Tag = "Nachname";
            cbEmail.Tag = "Email";
            cbStrasse.Tag = "Strasse";
            cbPlz.Tag = "Plz";
            cbOrt.Tag = "Ort";
            cbLand.Tag = "Land";
        }

        /// <summary>
        /// Pairs a display text with a SearchScope value. Index 0 (Base) is only a default until
        /// DataBindControls applies the row's stored scope.
        /// </summary>
        private void InitializeCbSearchScope()
        {
            List<ComboBoxItemSearchScope> items = new List<ComboBoxItemSearchScope> {
                new ComboBoxItemSearchScope{Name = "Gleiche Ebene", Value = SearchScope.Base },
                new ComboBoxItemSearchScope{Name = "Eine Ebene tiefer", Value = SearchScope.OneLevel },
                new ComboBoxItemSearchScope{Name = "Alle unteren Ebenen", Value = SearchScope.Subtree }
            };

            cbSearchScope.DisplayMember = nameof(ComboBoxItemSearchScope.Name);
            cbSearchScope.ValueMember = nameof(ComboBoxItemSearchScope.Value);
            cbSearchScope.DataSource = items;
            if (items.Count > 0)
            {
                cbSearchScope.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// For each tagged box, the first mapping entry whose FieldName equals the Tag supplies the
        /// text, so with duplicate entries the later ones are ignored. Boxes with no entry keep
        /// their designer text. The group adds cbCompanyOrganizationalUnit3 before cbNummer, so at
        /// level 3 the mirror copy into cbNummer runs first, and a stored Nummer mapping then
        /// overwrites it.
        /// </summary>
        private void SetComboBoxValuesFromRowConfigModel()
        {
            foreach (var comboBox in GetAllComboBoxesWithTag(gbSpaltenzuordnung.Controls))
            {
                var ldapConfigurationModel = _rowConfigModel.LdapFieldMappingConfigurationConfigModelList.FirstOrDefault(x => x.FieldName == comboBox.Tag.ToString());
                if (ldapConfigurationModel == null)
                {
                    continue;
                }

                comboBox.Text = ldapConfigurationModel.Value;
            }
        }

        /// <summary>
        /// Every tagged box gets an entry, including disabled and empty ones; an empty box stores
        /// an empty string. A missing field gets a new entry with Id 0, linked to the row through
        /// its Id. For example, a row with no "Email" entry gains one whose Value is cbEmail's
        /// text.
        /// </summary>
        private void SetRowConfigModelValuesFromComboBoxes()
        {
            foreach (var comboBox in GetAllComboBoxesWithTag(gbSpaltenzuordnung.Controls))
            {
                var ldapConfigurationModel = _rowConfigModel.LdapFieldMappingConfigurationConfigModelList.FirstOrDefault(x => x.FieldName == comboBox.Tag.ToString());
                if (ldapConfigurationModel == null)
                {
                    ldapConfigurationModel = new LdapFieldMappingConfigurationConfigModel
                    {
                        Id = 0,
                        FieldName = comboBox.Tag.ToString(),
                        LdapDatasourceRowId = _rowConfigModel.Id
                    };
                    _rowConfigModel.LdapFieldMappingConfigurationConfigModelList.Add(ldapConfigurationModel);
                }
                ldapConfigurationModel.Value = comboBox.Text;
            }
        }

        /// <summary>
        /// Stored values are loaded before SetDefaultValues, so only an empty filter from the model
        /// is replaced, and both state methods read ImportTable afterwards.
        /// </summary>
        private void FillAndSetControlState()
        {
            SetComboBoxValuesFromRowConfigModel();
            SetDefaultValues();
            SetEnabledState();
            SetMandatoryIndicator();
        }

        /// <summary>
        /// Stars are trimmed first so repeated calls do not stack them: "Nummer*" becomes "Nummer"
        /// and then "Nummer*" again. Only levels 2 and 3 mark Nummer as mandatory. The switch
        /// compares exact strings, so any other ImportTable value leaves every label without a
        /// star.
        /// </summary>
        private void SetMandatoryIndicator()
        {
            lbCompanyOrganizationalUnit2.Text = lbCompanyOrganizationalUnit2.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit3.Text = lbCompanyOrganizationalUnit3.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit4.Text = lbCompanyOrganizationalUnit4.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit5.Text = lbCompanyOrganizationalUnit5.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit6.Text = lbCompanyOrganizationalUnit6.Text.TrimEnd('*');
            lbCompanyOrganizationalUnit7.Text = lbCompanyOrganizationalUnit7.Text.TrimEnd('*');
            lbNummer.Text = lbNummer.Text.TrimEnd('*');

            switch (_rowConfigModel.ImportTable)
            {
                case "FIRMAORGANISATIONSEBENE2":
                    lbCompanyOrganizationalUnit2.Text += "*";
                    lbNummer.Text += "*";
                    break;
                case "FIRMAORGANISATIONSEBENE3":
                    lbCompanyOrganizationalUnit3.Text += "*";
                    lbNummer.Text += "*";
                    break;
                case "FIRMAORGANISATIONSEBENE4":
                    lbCompanyOrganizationalUnit4.Text += "*";
                    break;
                case "FIRMAORGANISATIONSEBENE5":
                    lbCompanyOrganizationalUnit5.Text += "*";
                    break;
                case "FIRMAORGANISATIONSEBENE6":
                    lbCompanyOrganizationalUnit6.Text += "*";
                    break;
                case "FIRMAORGANISATIONSEBENE7":
                    lbCompanyOrganizationalUnit7.Text += "*";
                    break;
            }
        }

        /// <summary>
        /// Level N enables unit boxes 2 through N; for example, level 5 enables 2, 3, 4 and 5. An
        /// unmatched ImportTable leaves all unit boxes disabled and Nummer enabled.
        /// </summary>
        private void SetEnabledState()
        {
            cbCompanyOrganizationalUnit2.Enabled = false;
            cbCompanyOrganizationalUnit3.Enabled = false;
            cbCompanyOrganizationalUnit4.Enabled = false;
            cbCompanyOrganizationalUnit5.Enabled = false;
            cbCompanyOrganizationalUnit6.Enabled = false;
            cbCompanyOrganizationalUnit7.Enabled = false;
            cbNummer.Enabled = true;

            switch (_rowConfigModel.ImportTable)
            {
                case "FIRMAORGANISATIONSEBENE2":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    break;
                case "FIRMAORGANISATIONSEBENE3":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    // For level 3, Nummer is disabled because it mirrors the level 3 unit, as
                    // handled in cbCompanyOrganizationalUnit3_TextChanged.
                    cbNummer.Enabled = false;
                    break;
                case "FIRMAORGANISATIONSEBENE4":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbCompanyOrganizationalUnit4.Enabled = true;
                    break;
                case "FIRMAORGANISATIONSEBENE5":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbCompanyOrganizationalUnit4.Enabled = true;
                    cbCompanyOrganizationalUnit5.Enabled = true;
                    break;
                case "FIRMAORGANISATIONSEBENE6":
                    cbCompanyOrganizationalUnit2.Enabled = true;
                    cbCompanyOrganizationalUnit3.Enabled = true;
                    cbCompanyOrganizationalUnit4.Enabled = true;
                    cbCompanyOrganizationalUnit5.Enabled = true;
                    cbCompanyOrganizationalUnit6.Enabled = true;
                    break;
                case "FIRMAORGANISATIONSEBENE7":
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
        /// WriteValue pushes the default into the row at once. The search reads
        /// _rowConfigModel.LdapFilter rather than the text box, and the binding would otherwise
        /// update the row only when the control validates.
        /// </summary>
        private void SetDefaultValues()
        {
            if (string.IsNullOrEmpty(tbLdapFilter.Text))
            {
                tbLdapFilter.Text = DefaultFilter;
                tbLdapFilter.DataBindings["Text"]?.WriteValue();
            }
        }

        /// <summary>
        /// The search uses the row's BaseDn, LdapFilter and SearchScope, not the control texts.
        /// "[DN]" is added as a choice that is not a returned attribute, so the message subtracts
        /// one: five attribute names give a list of six and a reported count of 5.
        /// </summary>
        private void bnLdapSearch_Click(object sender, EventArgs e)
        {
            _attributeNames.Clear();
            _attributeNames.Add("[DN]");
            foreach (var attributeName in _ldapService.GetAttributeNamesFromSearch(_rowConfigModel.BaseDn, _rowConfigModel.LdapFilter, _rowConfigModel.SearchScope))
            {
                _attributeNames.Add(attributeName);
            }

            UpdateComboboxItems();

            MessageBox.Show(string.Format("Die Abfrage lieferte {0} Spaltenbezeichnungen", _attributeNames.Count() - 1), //-1 due to [DN] attribute
                            "LDAP-Abfrage", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Mappings are written into the row before validation so the validator sees the current
        /// combo box texts. If validation fails, the dialog stays open with the row already
        /// changed, and a later Cancel undoes that through the snapshot.
        /// </summary>
        private void bnOkay_Click(object sender, EventArgs e)
        {
            SetRowConfigModelValuesFromComboBoxes();

            if (ValidateConfigurations() == false)
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Shows the validator's message in a modal box only on failure and returns the validator's
        /// flag unchanged.
        /// </summary>
        private bool ValidateConfigurations()
        {
            LdapDatasourceRowConfigModelValidator.Validate(_rowConfigModel, out var validationSuccessful, out var validationMessage);
            if (validationSuccessful == false)
            {
                MessageBoxAdapter.Show(this, validationMessage, "Validierung", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }

            return validationSuccessful;
        }

        private void cbCompanyOrganizationalUnit3_TextChanged(object sender, EventArgs e)
        {
            // Unit 3 is mirrored into Nummer only when the target is level 3. This also fires when
            // the mapping is loaded at startup, and it would throw if ImportTable were null.
            if (_rowConfigModel.ImportTable.Equals("FIRMAORGANISATIONSEBENE3", StringComparison.CurrentCultureIgnoreCase))
            {
                // Because cbNummer is disabled at level 3, this copy is how its text follows unit
                // 3 there; Refresh repaints it at once.
                cbNummer.Text = cbCompanyOrganizationalUnit3.Text;
                cbNummer.Refresh();
            }
        }

        /// <summary>
        /// Item type for cbSearchScope: Name is shown, and Value is the enum that the SelectedValue
        /// binding writes to the row's SearchScope.
        /// </summary>
        private class ComboBoxItemSearchScope
        {
            public string Name { get; set; }
            public SearchScope Value { get; set; }
        }

        /// <summary>
        /// DialogResult is Cancel when the cancel button or Escape (the form's CancelButton) closes
        /// the dialog. Since the bindings and mapping writes changed the row in place, Import is
        /// given the constructor's snapshot. bnOkay_Click sets OK before Close, so that path keeps
        /// the edits.
        /// </summary>
        private void ExternalDataImportLdapMappingConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.Cancel)
            {
                _rowConfigModel.Import(_rowConfigModelClone);
            }
        }

        /// <summary>
        /// Disposes the designer container only when called from Dispose(), then lets the base Form
        /// release its controls.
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
        /// Builds the layout and wires four handlers: OK and search clicks, unit 3's TextChanged,
        /// and FormClosing. The cancel button has no Click handler; its DialogResult closes the
        /// dialog. The Tags set here are set again by InitializeControlTags.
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
            panButtons.SuspendLayout();
            panMain.SuspendLayout();
            gbSpaltenzuordnung.SuspendLayout();
            panel1.SuspendLayout();
            gbLdapFilter.SuspendLayout();
            SuspendLayout();
            // 
            // panButtons
            // 
            panButtons.Controls.Add(bnCancel);
            panButtons.Controls.Add(bnOkay);
            panButtons.Dock = DockStyle.Bottom;
            panButtons.Location = new System.Drawing.Point(0, 423);
            panButtons.Name = "panButtons";
            panButtons.Size = new System.Drawing.Size(730, 38);
            panButtons.TabIndex = 0;
            // 
            // bnCancel
            // 
            bnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bnCancel.DialogResult = DialogResult.Cancel;
            bnCancel.Location = new System.Drawing.Point(629, 6);
            bnCancel.Name = "bnCancel";
            bnCancel.Size = new System.Drawing.Size(84, 23);
            bnCancel.TabIndex = 0;
            bnCancel.Text = "Abbrechen";
            // 
            // bnOkay
            // 
            bnOkay.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bnOkay.Location = new System.Drawing.Point(539, 6);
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
            panMain.Dock = DockStyle.Fill;
            panMain.Location = new System.Drawing.Point(0, 10);
            panMain.Name = "panMain";
            panMain.Padding = new Padding(3);
            panMain.Size = new System.Drawing.Size(730, 413);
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
            gbSpaltenzuordnung.Location = new System.Drawing.Point(3, 110);
            gbSpaltenzuordnung.Name = "gbSpaltenzuordnung";
            gbSpaltenzuordnung.Size = new System.Drawing.Size(724, 300);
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
            gbLdapFilter.Location = new System.Drawing.Point(3, 3);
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
            // ExternalDataImportLdapMappingConfiguration
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = bnCancel;
            ClientSize = new System.Drawing.Size(730, 461);
            ControlBox = false;
            Controls.Add(panMain);
            Controls.Add(panButtons);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "ExternalDataImportLdapMappingConfiguration";
            Padding = new Padding(0, 10, 0, 0);
            Text = "LDAP Spaltenzuordnung";
            FormClosing += new FormClosingEventHandler(ExternalDataImportLdapMappingConfiguration_FormClosing);
            panButtons.ResumeLayout(false);
            panMain.ResumeLayout(false);
            gbSpaltenzuordnung.ResumeLayout(false);
            gbSpaltenzuordnung.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            gbLdapFilter.ResumeLayout(false);
            gbLdapFilter.PerformLayout();
            ResumeLayout(false);
        }
    }
}
