/*
 * Provides a settings form for editing a NameConfiguration, which sets how output file names are
 * composed. LoadForm binds the six part combo boxes to the PartType values and copies the stored
 * profile into the controls. The selection and enable handlers then keep the chosen parts as an
 * unbroken run from row 1 downward. GetNameConfiguration reads the controls back into a new
 * NameConfiguration. The profile has to be supplied through Initialize or CurrentProfile before
 * LoadForm runs, or the layout group stays disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.BarcodeRecognition;
using valreza.BarcodeRecognition.Profiles;
using System.Text.RegularExpressions;

namespace valreza.BarcodeRecognizer
{
    [Obsolete]
    public class frmFilenameSettings : frmSettings
    {
        private List<PartTypeValuePair> parts;
        /// <summary>
        /// Read only by LoadForm; GetNameConfiguration builds a fresh object and never writes back
        /// into this instance.
        /// </summary>
        private NameConfiguration currentprofile;

        private IContainer components = null;
        private CheckBox chkbxDynamicFileName;
        private GroupBox grpbxFilenameLayout;
        private Label lbPartValue5;
        private TextBox txtPart5;
        private Label lbPart5;
        private ComboBox cbxPart5;
        private Label lbPartValue4;
        private TextBox txtPart4;
        private Label lbPart4;
        private ComboBox cbxPart4;
        private Label lbPartValue3;
        private TextBox txtPart3;
        private Label lbPart3;
        private ComboBox cbxPart3;
        private Label lbPartValue2;
        private TextBox txtPart2;
        private Label lbPart2;
        private ComboBox cbxPart2;
        private Label lbPartValue1;
        private TextBox txtPart1;
        private Label lbFieldSeperator;
        private ComboBox cbxFieldSeperator;
        private Label lbPart1;
        private Label lbPart;
        private ComboBox cbxPart1;
        private CheckBox chkbxBarcodeInOutput;
        private CheckBox chkbxFileNameInOutput;
        private Label lbPreview;
        private TextBox txtPreview;
        private Label lbPartValue6;
        private TextBox txtPart6;
        private Label lbPart6;
        private ComboBox cbxPart6;
        private ErrorProvider errIllegalCharInFreeText;
        private Button btnDeleteCounters;

        public NameConfiguration CurrentProfile
        {
            get { return currentprofile; }
            set { currentprofile = value; }
        }

        /// <summary>
        /// Sets the same field as the CurrentProfile setter; passing null makes LoadForm leave the
        /// layout group disabled.
        /// </summary>
        public void Initialize(NameConfiguration config)
        {
            this.currentprofile = config;
        }

        public frmFilenameSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edits the preview text in place instead of rebuilding it. With the original-name prefix
        /// shown, the token goes after the first underscore, so "Scan01_1.tif" becomes
        /// "Scan01_99000000057845_1.tif". Unchecking removes the first occurrence of the token.
        /// </summary>
        private void chkbxBarcodeInOutput_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbxBarcodeInOutput.Checked)
            {
                if (chkbxFileNameInOutput.Checked)
                {
                    txtPreview.Text = txtPreview.Text.Substring(0, txtPreview.Text.IndexOf('_') + 1) + "99000000057845_" + txtPreview.Text.Substring(txtPreview.Text.IndexOf('_') + 1);
                }
                else
                {
                    txtPreview.Text = "99000000057845_" + txtPreview.Text;
                }
            }
            else
            {
                txtPreview.Text = txtPreview.Text.Substring(0, txtPreview.Text.IndexOf("99000000057845_")) + txtPreview.Text.Substring(txtPreview.Text.IndexOf("99000000057845_") + "99000000057845_".Length);
            }
        }

        /// <summary>
        /// Prepends or strips the fixed "Scan01_" prefix. Stripping always drops the first seven
        /// characters, so it relies on the prefix still being at the start of the preview.
        /// </summary>
        private void chkbxFileNameInOutput_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbxFileNameInOutput.Checked)
            {
                txtPreview.Text = "Scan01_" + txtPreview.Text;
            }
            else
            {
                txtPreview.Text = txtPreview.Text.Substring("Scan01_".Length);
            }
        }

        /// <summary>
        /// Dynamic naming and the two fixed-name options exclude each other. Only the first part
        /// box is enabled here; later boxes open one at a time as earlier ones get a non-None
        /// selection.
        /// </summary>
        private void chkbxDynamicFileName_CheckedChanged(object sender, EventArgs e)
        {
            grpbxFilenameLayout.Enabled = chkbxDynamicFileName.Checked;
            chkbxBarcodeInOutput.Enabled = !chkbxDynamicFileName.Checked;
            chkbxFileNameInOutput.Enabled = !chkbxDynamicFileName.Checked;
            cbxPart1.Enabled = chkbxDynamicFileName.Checked;
        }

        /// <summary>
        /// Selecting None disables the box found by Next() of this box's name, and that box's
        /// EnabledChanged handler continues the chain downward. Any other selection re-enables that
        /// next box. Only Freetext keeps the paired text box usable; other types disable and clear
        /// it, so their stored value ends up empty.
        /// </summary>
        private void cbxPart_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((ComboBox)sender).Text == PartType.None.ToString())
            {
                ComboBox next = (ComboBox)grpbxFilenameLayout.Controls[((ComboBox)sender).Name.Next()];
                if ((next != null) && (next.Enabled == true)) next.Enabled = false;
            }
            else
            {
                ComboBox next = (ComboBox)grpbxFilenameLayout.Controls[((ComboBox)sender).Name.Next()];
                if ((next != null) && (next.Enabled == false)) next.Enabled = true;
            }

            if (((ComboBox)sender).Text == PartType.Freetext.ToString())
            {
                TextBox t = (TextBox)grpbxFilenameLayout.Controls[((ComboBox)sender).Name.ToTextBox()];
                if (t != null) t.Enabled = true;
            }
            else
            {
                TextBox t = (TextBox)grpbxFilenameLayout.Controls[((ComboBox)sender).Name.ToTextBox()];
                if (t != null) { t.Enabled = false; t.Text = ""; }
            }
        }

        /// <summary>
        /// Acts only on disabling. It resets the box to None and disables the following box,
        /// cascading to row 6. There the lookup by name finds no control and returns null, which
        /// ends the chain.
        /// </summary>
        private void cbxPart_EnabledChanged(object sender, EventArgs e)
        {
            if (((ComboBox)sender).Enabled == false)
            {
                ((ComboBox)sender).Enabled = false;
                ((ComboBox)sender).SelectedItem = PartType.None;
                ComboBox next = (ComboBox)grpbxFilenameLayout.Controls[((ComboBox)sender).Name.Next()];
                if ((next != null) && (next.Enabled == true)) next.Enabled = false;
            }
        }

        /// <summary>
        /// Validates only after a separator is chosen. Letters, digits and + - _ ( ) are allowed.
        /// With separator "-", the text "A-1" passes the character check but is flagged for
        /// containing the separator. "." and ";" already fail the character check.
        /// </summary>
        private void txtPart_TextChanged(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;

            if (cbxFieldSeperator.Text != "")
            {
                Regex r = new Regex(@"[^a-zA-Z0-9+\-_()]");
                Match m = r.Match(t.Text);

                if (m.Success)
                {
                    errIllegalCharInFreeText.SetError(t, "Der Freitext enthält illegale Zeichen!");
                }
                else
                {
                    if (t.Text.Contains(cbxFieldSeperator.Text))
                    {
                        errIllegalCharInFreeText.SetError(t, "Der Freitext enthält das eingestellte Trennzeichen!");
                    }
                    else
                    {
                        errIllegalCharInFreeText.SetError(t, null);
                    }
                }
            }
        }

        /// <summary>
        /// The name filter is case-sensitive, so "cbxFieldSeperator" (lowercase p) keeps its fixed
        /// separator items and only cbxPart1 to cbxPart6 get the enum values.
        /// </summary>
        protected override void LoadForm()
        {
            parts = new List<PartTypeValuePair>();

            foreach (Control c in grpbxFilenameLayout.Controls)
            {
                if ((c is ComboBox) && (c.Name.Contains("P")))
                {
                    ((ComboBox)c).DataSource = Enum.GetValues(typeof(PartType));
                }
            }

            if (currentprofile != null)
            {
                NameConfiguration config = (NameConfiguration)currentprofile;

                // In dynamic mode the fixed-name checkboxes keep their designer values but are
                // disabled, which makes GetNameConfiguration report them as false.
                if (config.PartsEnabled)
                {
                    chkbxBarcodeInOutput.Enabled = false;
                    chkbxFileNameInOutput.Enabled = false;
                    chkbxDynamicFileName.Checked = true;
                    cbxFieldSeperator.SelectedItem = (string)config.Delimiter;
                }
                else
                {
                    chkbxBarcodeInOutput.Checked = (config.ExportBarcodeInName);
                    chkbxFileNameInOutput.Checked = config.ExportOriginalName;
                    chkbxDynamicFileName.Checked = false;
                    grpbxFilenameLayout.Enabled = false;
                }

                // Rows below NameParts.Count receive their stored type. Setting SelectedItem fires
                // the selection handler, which enables the next row before the loop reaches it.
                // The remaining rows are reset to None, disabled and cleared.
                for (int i = 0; i < 6; i++)
                {
                    if (i < config.NameParts.Count)
                    {
                        NamePart p = config.NameParts[i];
                        ComboBox c = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + (i + 1)];
                        c.SelectedItem = p.Type;
                        c.Enabled = true;

                        if (p.Type == PartType.Freetext)
                        {
                            TextBox t = (TextBox)grpbxFilenameLayout.Controls[c.Name.ToTextBox()];
                            t.Enabled = true;
                            t.Text = p.Value;
                        }
                    }
                    else
                    {
                        ComboBox cbx = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + (i + 1)];
                        cbx.SelectedItem = PartType.None;
                        cbx.Enabled = false;
                        TextBox t = (TextBox)grpbxFilenameLayout.Controls[cbx.Name.ToTextBox()];
                        t.Text = "";
                        t.Enabled = false;
                    }
                }

                // Opens the first empty row so another part can be appended. For example, with 2
                // stored parts, cbxPart3 is enabled. With 6 parts there is no free row.
                if (config.NameParts.Count != 6)
                {
                    ((ComboBox)grpbxFilenameLayout.Controls["cbxPart" + (config.NameParts.Count + 1)]).Enabled = true;
                }
            }
            else
            {
                grpbxFilenameLayout.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a new configuration from the current control state. If no separator is chosen,
        /// the delimiter is an empty string.
        /// </summary>
        public NameConfiguration GetNameConfiguration()
        {
            NameConfiguration result = new NameConfiguration();
            if (cbxFieldSeperator.SelectedItem == null)
                result.Delimiter = string.Empty;
            else
                result.Delimiter = cbxFieldSeperator.SelectedItem.ToString();

            // A checkbox counts only while enabled, so both flags are false whenever dynamic
            // naming is on.
            result.ExportBarcodeInName = chkbxBarcodeInOutput.Enabled && chkbxBarcodeInOutput.Checked;
            result.ExportOriginalName = chkbxFileNameInOutput.Enabled && chkbxFileNameInOutput.Checked;
            result.PartsEnabled = chkbxDynamicFileName.Checked;
            // Parts are collected in row order, skipping disabled rows and rows set to None. The
            // enum round-trips through its name via Parse, and the text box value is stored for
            // every type.
            for (int i = 0; i < 6; i++)
            {
                ComboBox cbx = (ComboBox)grpbxFilenameLayout.Controls["cbxPart" + (i + 1)];
                TextBox t = (TextBox)grpbxFilenameLayout.Controls[cbx.Name.ToTextBox()];
                if (cbx.Enabled && ((PartType)cbx.SelectedItem) != PartType.None)
                {
                    NamePart p = new NamePart();
                    p.Type = (PartType)PartType.Parse(typeof(PartType), cbx.SelectedItem.ToString());
                    p.Value = t.Text;
                    result.NameParts.Add(p);
                }
            }
            return result;
        }

        /// <summary>
        /// Resets counters through the static CounterManager immediately. This is independent of
        /// the returned configuration.
        /// </summary>
        private void btnDeleteCounters_Click(object sender, EventArgs e)
        {
            CounterManager.ResetCounters();
        }

        /// <summary>
        /// Disposes the designer container, which owns the ErrorProvider, before the base form
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All part boxes and value boxes start disabled, and the six rows share the same three
        /// handlers. The preview text matches both fixed-name checkboxes starting checked, which
        /// the in-place preview edits depend on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmFilenameSettings));
            this.chkbxDynamicFileName = new CheckBox();
            this.grpbxFilenameLayout = new GroupBox();
            this.lbPartValue6 = new Label();
            this.txtPart6 = new TextBox();
            this.lbPart6 = new Label();
            this.cbxPart6 = new ComboBox();
            this.lbPartValue5 = new Label();
            this.txtPart5 = new TextBox();
            this.lbPart5 = new Label();
            this.cbxPart5 = new ComboBox();
            this.lbPartValue4 = new Label();
            this.txtPart4 = new TextBox();
            this.lbPart4 = new Label();
            this.cbxPart4 = new ComboBox();
            this.lbPartValue3 = new Label();
            this.txtPart3 = new TextBox();
            this.lbPart3 = new Label();
            this.cbxPart3 = new ComboBox();
            this.lbPartValue2 = new Label();
            this.txtPart2 = new TextBox();
            this.lbPart2 = new Label();
            this.cbxPart2 = new ComboBox();
            this.lbPartValue1 = new Label();
            this.txtPart1 = new TextBox();
            this.lbFieldSeperator = new Label();
            this.cbxFieldSeperator = new ComboBox();
            this.lbPart1 = new Label();
            this.lbPart = new Label();
            this.cbxPart1 = new ComboBox();
            this.chkbxBarcodeInOutput = new CheckBox();
            this.chkbxFileNameInOutput = new CheckBox();
            this.lbPreview = new Label();
            this.txtPreview = new TextBox();
            this.errIllegalCharInFreeText = new ErrorProvider(this.components);
            this.btnDeleteCounters = new Button();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.grpbxFilenameLayout.SuspendLayout();
            ((ISupportInitialize)(this.errIllegalCharInFreeText)).BeginInit();
            this.SuspendLayout();
            //
            // splitContainer
            //
            this.splitContainer.Panel1.Controls.Add(this.btnDeleteCounters);
            this.splitContainer.Panel1.Controls.Add(this.txtPreview);
            this.splitContainer.Panel1.Controls.Add(this.chkbxDynamicFileName);
            this.splitContainer.Panel1.Controls.Add(this.grpbxFilenameLayout);
            this.splitContainer.Panel1.Controls.Add(this.chkbxBarcodeInOutput);
            this.splitContainer.Panel1.Controls.Add(this.chkbxFileNameInOutput);
            this.splitContainer.Panel1.Controls.Add(this.lbPreview);
            this.splitContainer.Size = new Size(436, 420);
            this.splitContainer.SplitterDistance = 358;
            //
            // chkbxDynamicFileName
            //
            this.chkbxDynamicFileName.AutoSize = true;
            this.chkbxDynamicFileName.Location = new Point(12, 102);
            this.chkbxDynamicFileName.Name = "chkbxDynamicFileName";
            this.chkbxDynamicFileName.Size = new Size(183, 17);
            this.chkbxDynamicFileName.TabIndex = 13;
            this.chkbxDynamicFileName.Text = "Dateinamen dynamisch erzeugen";
            this.chkbxDynamicFileName.UseVisualStyleBackColor = true;
            this.chkbxDynamicFileName.CheckedChanged += new EventHandler(this.chkbxDynamicFileName_CheckedChanged);
            //
            // grpbxFilenameLayout
            //
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue6);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart6);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart6);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart6);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue5);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart5);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart5);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart5);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue4);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart4);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart4);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart4);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue3);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart3);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart3);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart3);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue2);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart2);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart2);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart2);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue1);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart1);
            this.grpbxFilenameLayout.Controls.Add(this.lbFieldSeperator);
            this.grpbxFilenameLayout.Controls.Add(this.cbxFieldSeperator);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart1);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart1);
            this.grpbxFilenameLayout.Enabled = false;
            this.grpbxFilenameLayout.Location = new Point(12, 125);
            this.grpbxFilenameLayout.Name = "grpbxFilenameLayout";
            this.grpbxFilenameLayout.Size = new Size(410, 207);
            this.grpbxFilenameLayout.TabIndex = 12;
            this.grpbxFilenameLayout.TabStop = false;
            this.grpbxFilenameLayout.Text = "Aufbau des Dateinamens";
            //
            // lbPartValue6
            //
            this.lbPartValue6.AutoSize = true;
            this.lbPartValue6.Location = new Point(243, 157);
            this.lbPartValue6.Name = "lbPartValue6";
            this.lbPartValue6.Size = new Size(33, 13);
            this.lbPartValue6.TabIndex = 26;
            this.lbPartValue6.Text = "Wert:";
            //
            // txtPart6
            //
            this.txtPart6.Enabled = false;
            this.txtPart6.Location = new Point(282, 154);
            this.txtPart6.Name = "txtPart6";
            this.txtPart6.Size = new Size(100, 20);
            this.txtPart6.TabIndex = 25;
            this.txtPart6.TextChanged += new EventHandler(this.txtPart_TextChanged);
            //
            // lbPart6
            //
            this.lbPart6.AutoSize = true;
            this.lbPart6.Location = new Point(84, 157);
            this.lbPart6.Name = "lbPart6";
            this.lbPart6.Size = new Size(16, 13);
            this.lbPart6.TabIndex = 24;
            this.lbPart6.Text = "6:";
            //
            // cbxPart6
            //
            this.cbxPart6.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxPart6.Enabled = false;
            this.cbxPart6.FormattingEnabled = true;
            this.cbxPart6.Location = new Point(106, 154);
            this.cbxPart6.Name = "cbxPart6";
            this.cbxPart6.Size = new Size(121, 21);
            this.cbxPart6.TabIndex = 23;
            this.cbxPart6.SelectedIndexChanged += new EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart6.EnabledChanged += new EventHandler(this.cbxPart_EnabledChanged);
            //
            // lbPartValue5
            //
            this.lbPartValue5.AutoSize = true;
            this.lbPartValue5.Location = new Point(243, 130);
            this.lbPartValue5.Name = "lbPartValue5";
            this.lbPartValue5.Size = new Size(33, 13);
            this.lbPartValue5.TabIndex = 22;
            this.lbPartValue5.Text = "Wert:";
            //
            // txtPart5
            //
            this.txtPart5.Enabled = false;
            this.txtPart5.Location = new Point(282, 127);
            this.txtPart5.Name = "txtPart5";
            this.txtPart5.Size = new Size(100, 20);
            this.txtPart5.TabIndex = 21;
            this.txtPart5.TextChanged += new EventHandler(this.txtPart_TextChanged);
            //
            // lbPart5
            //
            this.lbPart5.AutoSize = true;
            this.lbPart5.Location = new Point(84, 130);
            this.lbPart5.Name = "lbPart5";
            this.lbPart5.Size = new Size(16, 13);
            this.lbPart5.TabIndex = 20;
            this.lbPart5.Text = "5:";
            //
            // cbxPart5
            //
            this.cbxPart5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxPart5.Enabled = false;
            this.cbxPart5.FormattingEnabled = true;
            this.cbxPart5.Location = new Point(106, 127);
            this.cbxPart5.Name = "cbxPart5";
            this.cbxPart5.Size = new Size(121, 21);
            this.cbxPart5.TabIndex = 19;
            this.cbxPart5.SelectedIndexChanged += new EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart5.EnabledChanged += new EventHandler(this.cbxPart_EnabledChanged);
            //
            // lbPartValue4
            //
            this.lbPartValue4.AutoSize = true;
            this.lbPartValue4.Location = new Point(243, 103);
            this.lbPartValue4.Name = "lbPartValue4";
            this.lbPartValue4.Size = new Size(33, 13);
            this.lbPartValue4.TabIndex = 18;
            this.lbPartValue4.Text = "Wert:";
            //
            // txtPart4
            //
            this.txtPart4.Enabled = false;
            this.txtPart4.Location = new Point(282, 100);
            this.txtPart4.Name = "txtPart4";
            this.txtPart4.Size = new Size(100, 20);
            this.txtPart4.TabIndex = 17;
            this.txtPart4.TextChanged += new EventHandler(this.txtPart_TextChanged);
            //
            // lbPart4
            //
            this.lbPart4.AutoSize = true;
            this.lbPart4.Location = new Point(84, 103);
            this.lbPart4.Name = "lbPart4";
            this.lbPart4.Size = new Size(16, 13);
            this.lbPart4.TabIndex = 16;
            this.lbPart4.Text = "4:";
            //
            // cbxPart4
            //
            this.cbxPart4.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxPart4.Enabled = false;
            this.cbxPart4.FormattingEnabled = true;
            this.cbxPart4.Location = new Point(106, 100);
            this.cbxPart4.Name = "cbxPart4";
            this.cbxPart4.Size = new Size(121, 21);
            this.cbxPart4.TabIndex = 15;
            this.cbxPart4.SelectedIndexChanged += new EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart4.EnabledChanged += new EventHandler(this.cbxPart_EnabledChanged);
            //
            // lbPartValue3
            //
            this.lbPartValue3.AutoSize = true;
            this.lbPartValue3.Location = new Point(243, 76);
            this.lbPartValue3.Name = "lbPartValue3";
            this.lbPartValue3.Size = new Size(33, 13);
            this.lbPartValue3.TabIndex = 14;
            this.lbPartValue3.Text = "Wert:";
            //
            // txtPart3
            //
            this.txtPart3.Enabled = false;
            this.txtPart3.Location = new Point(282, 73);
            this.txtPart3.Name = "txtPart3";
            this.txtPart3.Size = new Size(100, 20);
            this.txtPart3.TabIndex = 13;
            this.txtPart3.TextChanged += new EventHandler(this.txtPart_TextChanged);
            //
            // lbPart3
            //
            this.lbPart3.AutoSize = true;
            this.lbPart3.Location = new Point(84, 76);
            this.lbPart3.Name = "lbPart3";
            this.lbPart3.Size = new Size(16, 13);
            this.lbPart3.TabIndex = 12;
            this.lbPart3.Text = "3:";
            //
            // cbxPart3
            //
            this.cbxPart3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxPart3.Enabled = false;
            this.cbxPart3.FormattingEnabled = true;
            this.cbxPart3.Location = new Point(106, 73);
            this.cbxPart3.Name = "cbxPart3";
            this.cbxPart3.Size = new Size(121, 21);
            this.cbxPart3.TabIndex = 11;
            this.cbxPart3.SelectedIndexChanged += new EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart3.EnabledChanged += new EventHandler(this.cbxPart_EnabledChanged);
            //
            // lbPartValue2
            //
            this.lbPartValue2.AutoSize = true;
            this.lbPartValue2.Location = new Point(243, 49);
            this.lbPartValue2.Name = "lbPartValue2";
            this.lbPartValue2.Size = new Size(33, 13);
            this.lbPartValue2.TabIndex = 10;
            this.lbPartValue2.Text = "Wert:";
            //
            // txtPart2
            //
            this.txtPart2.Enabled = false;
            this.txtPart2.Location = new Point(282, 46);
            this.txtPart2.Name = "txtPart2";
            this.txtPart2.Size = new Size(100, 20);
            this.txtPart2.TabIndex = 9;
            this.txtPart2.TextChanged += new EventHandler(this.txtPart_TextChanged);
            //
            // lbPart2
            //
            this.lbPart2.AutoSize = true;
            this.lbPart2.Location = new Point(84, 49);
            this.lbPart2.Name = "lbPart2";
            this.lbPart2.Size = new Size(16, 13);
            this.lbPart2.TabIndex = 8;
            this.lbPart2.Text = "2:";
            //
            // cbxPart2
            //
            this.cbxPart2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxPart2.Enabled = false;
            this.cbxPart2.FormattingEnabled = true;
            this.cbxPart2.Location = new Point(106, 46);
            this.cbxPart2.Name = "cbxPart2";
            this.cbxPart2.Size = new Size(121, 21);
            this.cbxPart2.TabIndex = 7;
            this.cbxPart2.SelectedIndexChanged += new EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart2.EnabledChanged += new EventHandler(this.cbxPart_EnabledChanged);
            //
            // lbPartValue1
            //
            this.lbPartValue1.AutoSize = true;
            this.lbPartValue1.Location = new Point(243, 22);
            this.lbPartValue1.Name = "lbPartValue1";
            this.lbPartValue1.Size = new Size(33, 13);
            this.lbPartValue1.TabIndex = 6;
            this.lbPartValue1.Text = "Wert:";
            //
            // txtPart1
            //
            this.txtPart1.Enabled = false;
            this.txtPart1.Location = new Point(282, 19);
            this.txtPart1.Name = "txtPart1";
            this.txtPart1.Size = new Size(100, 20);
            this.txtPart1.TabIndex = 5;
            this.txtPart1.TextChanged += new EventHandler(this.txtPart_TextChanged);
            //
            // lbFieldSeperator
            //
            this.lbFieldSeperator.AutoSize = true;
            this.lbFieldSeperator.Location = new Point(39, 183);
            this.lbFieldSeperator.Name = "lbFieldSeperator";
            this.lbFieldSeperator.Size = new Size(63, 13);
            this.lbFieldSeperator.TabIndex = 4;
            this.lbFieldSeperator.Text = "Feldtrenner:";
            //
            // cbxFieldSeperator
            //
            this.cbxFieldSeperator.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxFieldSeperator.FormattingEnabled = true;
            this.cbxFieldSeperator.Items.AddRange(new object[] {
            "_",
            "-",
            ".",
            ";"});
            this.cbxFieldSeperator.Location = new Point(106, 180);
            this.cbxFieldSeperator.Name = "cbxFieldSeperator";
            this.cbxFieldSeperator.Size = new Size(121, 21);
            this.cbxFieldSeperator.TabIndex = 3;
            //
            // lbPart1
            //
            this.lbPart1.AutoSize = true;
            this.lbPart1.Location = new Point(84, 22);
            this.lbPart1.Name = "lbPart1";
            this.lbPart1.Size = new Size(16, 13);
            this.lbPart1.TabIndex = 2;
            this.lbPart1.Text = "1:";
            //
            // lbPart
            //
            this.lbPart.AutoSize = true;
            this.lbPart.Location = new Point(17, 22);
            this.lbPart.Name = "lbPart";
            this.lbPart.Size = new Size(27, 13);
            this.lbPart.TabIndex = 1;
            this.lbPart.Text = "Teil:";
            //
            // cbxPart1
            //
            this.cbxPart1.BackColor = SystemColors.Window;
            this.cbxPart1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxPart1.Enabled = false;
            this.cbxPart1.FormattingEnabled = true;
            this.cbxPart1.Location = new Point(106, 19);
            this.cbxPart1.Name = "cbxPart1";
            this.cbxPart1.Size = new Size(121, 21);
            this.cbxPart1.TabIndex = 0;
            this.cbxPart1.SelectedIndexChanged += new EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart1.EnabledChanged += new EventHandler(this.cbxPart_EnabledChanged);
            //
            // chkbxBarcodeInOutput
            //
            this.chkbxBarcodeInOutput.AutoSize = true;
            this.chkbxBarcodeInOutput.Checked = true;
            this.chkbxBarcodeInOutput.CheckState = CheckState.Checked;
            this.chkbxBarcodeInOutput.Location = new Point(12, 35);
            this.chkbxBarcodeInOutput.Name = "chkbxBarcodeInOutput";
            this.chkbxBarcodeInOutput.Size = new Size(197, 17);
            this.chkbxBarcodeInOutput.TabIndex = 10;
            this.chkbxBarcodeInOutput.Text = "Barcode für Dateinamen verwenden";
            this.chkbxBarcodeInOutput.UseVisualStyleBackColor = true;
            this.chkbxBarcodeInOutput.CheckedChanged += new EventHandler(this.chkbxBarcodeInOutput_CheckedChanged);
            //
            // chkbxFileNameInOutput
            //
            this.chkbxFileNameInOutput.AutoSize = true;
            this.chkbxFileNameInOutput.Checked = true;
            this.chkbxFileNameInOutput.CheckState = CheckState.Checked;
            this.chkbxFileNameInOutput.Location = new Point(12, 12);
            this.chkbxFileNameInOutput.Name = "chkbxFileNameInOutput";
            this.chkbxFileNameInOutput.Size = new Size(227, 17);
            this.chkbxFileNameInOutput.TabIndex = 9;
            this.chkbxFileNameInOutput.Text = "Original Dateinamen für Output verwenden";
            this.chkbxFileNameInOutput.UseVisualStyleBackColor = true;
            this.chkbxFileNameInOutput.CheckedChanged += new EventHandler(this.chkbxFileNameInOutput_CheckedChanged);
            //
            // lbPreview
            //
            this.lbPreview.AutoSize = true;
            this.lbPreview.Location = new Point(9, 55);
            this.lbPreview.Name = "lbPreview";
            this.lbPreview.Size = new Size(55, 13);
            this.lbPreview.TabIndex = 8;
            this.lbPreview.Text = "Vorschau:";
            //
            // txtPreview
            //
            this.txtPreview.Location = new Point(32, 76);
            this.txtPreview.Name = "txtPreview";
            this.txtPreview.ReadOnly = true;
            this.txtPreview.Size = new Size(264, 20);
            this.txtPreview.TabIndex = 14;
            this.txtPreview.Text = "Scan01_99000000057845_1.tif";
            //
            // errIllegalCharInFreeText
            //
            this.errIllegalCharInFreeText.ContainerControl = this;
            //
            // btnDeleteCounters
            //
            this.btnDeleteCounters.Location = new Point(304, 35);
            this.btnDeleteCounters.Name = "btnDeleteCounters";
            this.btnDeleteCounters.Size = new Size(120, 23);
            this.btnDeleteCounters.TabIndex = 15;
            this.btnDeleteCounters.Text = "Zählerstände löschen";
            this.btnDeleteCounters.UseVisualStyleBackColor = true;
            this.btnDeleteCounters.Click += new EventHandler(this.btnDeleteCounters_Click);
            //
            // frmFilenameSettings
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(436, 420);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmFilenameSettings";
            this.Text = "Dateinamen Einstellungen";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            this.grpbxFilenameLayout.ResumeLayout(false);
            this.grpbxFilenameLayout.PerformLayout();
            ((ISupportInitialize)(this.errIllegalCharInFreeText)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
