/*
 * Lets the user maintain the set of cultures stored by the CI service and pick one default
 * culture. Initialize fills the list box and the default combo box with the stored cultures, and
 * fills the add combo box with every other culture .NET knows. The + button and the Delete key
 * move the same CultureContainer instances between these controls. Nothing is written until Save,
 * which compares the list box against the cached cultures field: it deletes entries that are
 * missing, inserts new ones, then moves the IsDefault flag. Initialize must run before Save,
 * because the cache starts as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.CI;
using System.Globalization;
using valreza.CaptureThis.Common.Presentation;
using valreza.LearningTool;

namespace valreza.LearningTest.Formats
{
    public class CountryConfiguration : ControlBase
    {
        private ListBox lstCountry;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private ComboBox cbCountries;
        private Label label2;
        private ComboBox cbDefaultCountry;
        /// <summary>
        /// Holds the stored cultures from the last Initialize. btnSave_Click adds and removes
        /// entries as it writes them, so a second save compares against what was last written.
        /// </summary>
        private List<Culture> cultures = null;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private List<CultureInfo> newCultures = new List<CultureInfo>();
        public CountryConfiguration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All three controls are cleared first, so calling this again rebuilds the lists instead
        /// of duplicating them. Stored cultures get a container with both Info and Culture set,
        /// while the other cultures get Info only.
        /// </summary>
        public void Initialize(WorkingObject workingObject)
        {
            lstCountry.Items.Clear();
            cbCountries.Items.Clear();
            cbDefaultCountry.Items.Clear();
            CultureInfo[] allCultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            this.cultures = workingObject.MainManager.CIService.GetCultures();
            CultureContainer cultureContainer = null;
            // Stored cultures are left out of the add list. For example, if de-DE and en-US are
            // stored, cbCountries offers every other culture from GetCultures.
            List<CultureInfo> addedCul = new List<CultureInfo>();
            foreach (var culture in cultures)
            {
                CultureContainer container = new CultureContainer();
                container.Info = culture.CultureInfo;
                container.Culture = culture;
                lstCountry.Items.Add(container);
                cbDefaultCountry.Items.Add(container);
                addedCul.Add(culture.CultureInfo);
                // If several stored cultures are flagged as default, the last one in the list
                // becomes the selection. If none is flagged, the default combo box shows no
                // selection.
                if (culture.IsDefault)
                    cultureContainer = container;
            }
            foreach (var c in allCultures
                .Where(c => !addedCul.Contains(c))
                .ToArray())
            {
                CultureContainer container = new CultureContainer();
                container.Info = c;
                cbCountries.Items.Add(container);
            }

            cbDefaultCountry.SelectedItem = cultureContainer;
        }

        /// <summary>
        /// The same container instance goes into both lstCountry and cbDefaultCountry, so the
        /// Delete key can later remove it from both by reference.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (cbCountries.SelectedItem == null)
                return;
            CultureContainer container = cbCountries.SelectedItem as CultureContainer;
            if (container != null)
            {
                cbCountries.Items.Remove(container);
                lstCountry.Items.Add(container);
                cbDefaultCountry.Items.Add(container);
            }
        }

        /// <summary>
        /// Runs in a fixed order: deletions, then insertions, then the default. Deleted entries are
        /// collected in toRemove and removed afterwards, because removing from cultures while
        /// enumerating it would throw.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            var selectedCulutres = new List<CultureInfo>();
            foreach (object obj in lstCountry.Items)
            {
                selectedCulutres.Add((obj as CultureContainer).Info);
            }
            var toRemove = new List<Culture>();
            foreach (var c in this.cultures)
            {
                if (!selectedCulutres.Contains(c.CultureInfo))
                {
                    WorkingObject.Instance.MainManager.CIService.DeleteCulture(c);
                    toRemove.Add(c);
                }
            }
            foreach (var c in toRemove)
                this.cultures.Remove(c);
            foreach (var item in selectedCulutres)
            {
                // A culture that is still cached after the deletions is not inserted again.
                if (!this.cultures.Any(c => c.CultureInfo == item))
                {
                    Culture culture = new Culture();
                    // The Lcid is copied here because the default lookup below matches cultures by
                    // Lcid.
                    culture.Lcid = item.LCID;
                    culture.CultureInfo = item;
                    WorkingObject.Instance.MainManager.CIService.InsertCulture(culture);
                    this.cultures.Add(culture);
                }
            }

            // The default is only rewritten when the chosen container has no stored Culture (it
            // was added in this session) or its Culture is not already the default. For example,
            // if de-DE is stored as default and en-US is picked, de-DE is updated with false and
            // en-US with true.
            CultureContainer defaultC = cbDefaultCountry.SelectedItem as CultureContainer;
            if (defaultC != null)
            {
                if (defaultC.Culture == null || !defaultC.Culture.IsDefault)
                {
                    // Containers added in this session keep a null Culture, so the matching
                    // Culture is looked up by LCID in the refreshed cache, which includes the
                    // entries just inserted.
                    var by = this.cultures.FirstOrDefault(x => x.Lcid == defaultC.Info.LCID);
                    foreach (var ch in this.cultures)
                    {
                        // The chosen culture is skipped here so it is not cleared and then updated
                        // a second time.
                        if (ch != by && ch.IsDefault)
                        {
                            ch.IsDefault = false;
                            WorkingObject.Instance.MainManager.CIService.UpdateCulture(ch);
                        }
                    }
                    by.IsDefault = true;
                    WorkingObject.Instance.MainManager.CIService.UpdateCulture(by);
                }
            }
        }

        private void lstCountry_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// The Delete key moves the selected container back to the add combo box and out of the
        /// default combo box. The item is kept in remCul first because removing it clears
        /// SelectedItem. The change is only stored on Save.
        /// </summary>
        private void lstCountry_KeyDown(object sender, KeyEventArgs e)
        {
            if (lstCountry.SelectedItem == null)
                return;
            if( e.KeyCode == Keys.Delete)
            {
                var remCul = lstCountry.SelectedItem;
                lstCountry.Items.Remove(lstCountry.SelectedItem);
                cbDefaultCountry.Items.Remove(remCul);
                cbCountries.Items.Add(remCul);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lstCountry = new System.Windows.Forms.ListBox();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cbCountries = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbDefaultCountry = new System.Windows.Forms.ComboBox();
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lstCountry
            // 
            this.lstCountry.FormattingEnabled = true;
            this.lstCountry.Location = new System.Drawing.Point(3, 22);
            this.lstCountry.Name = "lstCountry";
            this.lstCountry.Size = new System.Drawing.Size(237, 134);
            this.lstCountry.TabIndex = 0;
            this.lstCountry.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstCountry_KeyDown);
            this.lstCountry.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstCountry_KeyPress);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(186, 160);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(54, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "+";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Definierte Länder:";
            // 
            // cbCountries
            // 
            this.cbCountries.FormattingEnabled = true;
            this.cbCountries.Location = new System.Drawing.Point(3, 162);
            this.cbCountries.Name = "cbCountries";
            this.cbCountries.Size = new System.Drawing.Size(177, 21);
            this.cbCountries.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 191);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(131, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Standard Land für Dokumente:";
            // 
            // cbDefaultCountry
            // 
            this.cbDefaultCountry.FormattingEnabled = true;
            this.cbDefaultCountry.Location = new System.Drawing.Point(7, 207);
            this.cbDefaultCountry.Name = "cbDefaultCountry";
            this.cbDefaultCountry.Size = new System.Drawing.Size(233, 21);
            this.cbDefaultCountry.TabIndex = 6;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(144, 234);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(96, 23);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "Übernehmen";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // CountryConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.cbDefaultCountry);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbCountries);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lstCountry);
            this.Name = "CountryConfiguration";
            this.Size = new System.Drawing.Size(256, 269);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Pairs a CultureInfo with its stored Culture, if one exists. ToString returns the display
    /// name that the list box and combo boxes show.
    /// </summary>
    public class CultureContainer
    {
        private CultureInfo info;
        private Culture culture;

        public override string ToString()
        {
            return info.DisplayName;
        }

        public CultureInfo Info
        {
            get
            {
                return info;
            }

            set
            {
                info = value;
            }
        }

        public Culture Culture
        {
            get
            {
                return culture;
            }

            set
            {
                culture = value;
            }
        }
    }
}
