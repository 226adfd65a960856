/*
 * Collects test-license settings from a dialog: an expiration date and a set of checked feature
 * boxes. Clicking OK reads the picker, builds a new dictionary with one active Feature per checked
 * box, sets DialogResult to OK and closes the form. The caller reads TestFeatures and
 * ExpirationDate afterwards. If the form closes any other way, the date keeps its one-year default
 * and the dictionary stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace valreza.Licensing.Presentation
{
    public partial class frmTestFeatures : Form
    {
        /// <summary>
        /// A new random Guid per form instance, unless the caller assigns another one.
        /// </summary>
        public Guid Key
        {
            get { return _key; }
            set { _key = value;}
        }

        private Guid _key = Guid.NewGuid();
        /// <summary>
        /// Null until OK is clicked or a caller assigns it. After OK it holds a fresh dictionary,
        /// which is empty if no box was checked.
        /// </summary>
        public Dictionary<string, Feature> TestFeatures
        {
            get { return _testFeatures; }
            set { _testFeatures = value; }
        }

        private Dictionary<string, Feature> _testFeatures;

        /// <summary>
        /// Defaults to one year after construction; OK overwrites it with the picker value.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return _expirationDate; }
            set { _expirationDate = value; }
        }

        private DateTime _expirationDate;

        public frmTestFeatures()
        {
            InitializeComponent();
            // The field and the picker get the same value, so the date is defined even when OK is
            // never clicked.
            var expDate = DateTime.Now.AddYears(1);
            _expirationDate = expDate;
            dateTimePicker1.Value = expDate;

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            _expirationDate = dateTimePicker1.Value;
            // A new dictionary on each click, so earlier results are replaced rather than merged.
            _testFeatures = new Dictionary<string, Feature>();
            // Keys are the literal strings written here and often differ from the checkbox
            // captions; for example, the "Docs / 10" box adds "Mandanten-Version".
            if(Upgrade.Checked) AddTestFeatue(_testFeatures, "Upgrade");
            if(Downgrade.Checked) AddTestFeatue(_testFeatures, "Downgrade");

            if (Bit1.Checked) AddTestFeatue(_testFeatures, "Bit1");
            if (Bit2.Checked) AddTestFeatue(_testFeatures, "Bit2");
            if (Bit3.Checked) AddTestFeatue(_testFeatures, "Bit3");
            if (Bit4.Checked) AddTestFeatue(_testFeatures, "Bit4");
            if (Bit5.Checked) AddTestFeatue(_testFeatures, "Bit5");
            if (Bit6.Checked) AddTestFeatue(_testFeatures, "Bit6");
            if (Bit7.Checked) AddTestFeatue(_testFeatures, "Bit7");
            if (Bit8.Checked) AddTestFeatue(_testFeatures, "Bit8");
            if (Bit9.Checked) AddTestFeatue(_testFeatures, "Bit9");
            if (Bit10.Checked) AddTestFeatue(_testFeatures, "Bit10");
            if (Bit11.Checked) AddTestFeatue(_testFeatures, "Bit11");
            if (Bit12.Checked) AddTestFeatue(_testFeatures, "Bit12");
            if (kreditorTraining.Checked) AddTestFeatue(_testFeatures, "Kreditor-Training");
            if (DMSTraining.Checked) AddTestFeatue(_testFeatures, "DMS-Training");
            if (LookupTraining.Checked) AddTestFeatue(_testFeatures, "Lookup-Training");
            if (Positionsdaten.Checked) AddTestFeatue(_testFeatures, "Positionsdaten-Training");
            if (Reports.Checked) AddTestFeatue(_testFeatures, "Reports");
            if (Erkennung.Checked) AddTestFeatue(_testFeatures, "Erkennung");
            if (Erfassung.Checked) AddTestFeatue(_testFeatures, "Erfassung");
            if (Vollversion.Checked) AddTestFeatue(_testFeatures, "Vollversion");
            if (Dokumenttyp.Checked) AddTestFeatue(_testFeatures, "Dokumenttyp-Erkennung");
            if (Workflow.Checked) AddTestFeatue(_testFeatures, "Workflow");
            if (Demo.Checked) AddTestFeatue(_testFeatures, "Demo");
            if (DevideDocumentCountBy10.Checked) AddTestFeatue(_testFeatures, "Mandanten-Version");
            if (SalesVersionFeature.Checked) AddTestFeatue(_testFeatures, "SalesVersion");
            if (FileBasedAccounting.Checked) AddTestFeatue(_testFeatures, "Expert-Version");
            if (SDK.Checked) AddTestFeatue(_testFeatures, "SDK");
            if (Jahreslizenz.Checked) AddTestFeatue(_testFeatures, "Vorauszahlung");
            if (Monatslizenz.Checked) AddTestFeatue(_testFeatures, "Monatlich");
            if (Projektlizenz.Checked) AddTestFeatue(_testFeatures, "Projeklizenz");

            Close();
        }

        /// <summary>
        /// Creates an active Feature named by the key. Indexer assignment replaces an existing
        /// entry with the same key instead of throwing.
        /// </summary>
        private void AddTestFeatue(Dictionary<string, Feature> testFeatures, string empty)
        {
            var f = new Feature(empty) {IsActive = true};
            testFeatures[empty] = f;
        }
    }
}
