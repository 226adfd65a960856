/*
 * Shows one fingerprint's name beside an owner-drawn combo box that lists a placeholder string
 * followed by the given parameter sets, and reports the user's pick through SelectionChanged.
 * Initialize fills the list, preselects the fingerprint's current parameter set and marks it green
 * in drawColors. The DrawItem handler reads drawColors to colour each entry, so Initialize must
 * run before items are painted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.CaptureThis.Common.Fingerprints;


namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    using Translation;
    using CaptureThis.Common.Presentation;

    public partial class FingerprintParameterSelectionControl : ControlBase
    {
        private DmsVectorFingerprintV2 _fp;
        /// <summary>
        /// Holds the text brush for each parameter item: white by default, green for the
        /// fingerprint's current set.
        /// </summary>
        private Dictionary<DmsParametersV2, Brush> drawColors;
        private List<DmsParametersV2> _parameters;

        public FingerprintParameterSelectionControl()
        {
            InitializeComponent();
            TranslationService.Translate(lbFingerprintName);

            // The designer sets cmbParam to OwnerDrawFixed, so items get painted only through this
            // handler.
            this.cmbParam.DrawItem += new DrawItemEventHandler(cmbParam_DrawItem);
        }

        private void cmbParam_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            // An index of -1 means there is no item, so only the background is painted.
            if (e.Index < 0)
                return;

            string text = ((System.Windows.Forms.ComboBox)sender).Items[e.Index].ToString();
            Brush brush;

            object obj = ((System.Windows.Forms.ComboBox)sender).Items[e.Index];

            // The exact-type check sends the placeholder string, and any item of a derived type,
            // to the else branch.
            if ((obj.GetType() == typeof(DmsParametersV2)) && (this.drawColors.ContainsKey((DmsParametersV2)((System.Windows.Forms.ComboBox)sender).Items[e.Index])))
                brush = this.drawColors[(DmsParametersV2)cmbParam.Items[e.Index]];
            else
            {
                // The placeholder is drawn green when the fingerprint has no own parameter set.
                if (Fp.Param == null)
                    brush = Brushes.Green;
                else
                    brush = Brushes.White;
            }

            e.Graphics.DrawString(text, ((Control)sender).Font, brush, e.Bounds.X, e.Bounds.Y);

        }

        #region Properties

        /// <summary>
        /// Setting Fp or Parameters directly does not refill the combo box; only Initialize does
        /// that.
        /// </summary>
        public DmsVectorFingerprintV2 Fp
        {
            get { return _fp; }
            set { _fp = value; }
        }

        public List<DmsParametersV2> Parameters
        {
            get
            {
                return this._parameters;
            }
            set
            {
                this._parameters = value;
            }
        }

        #endregion 

        #region public methods

        public void Initialize(DmsVectorFingerprintV2 fp, List<DmsParametersV2> parameters)
        {
            this.drawColors = new Dictionary<DmsParametersV2, Brush>();

            if (fp == null)
                throw new ArgumentException(TranslationService.Translate(
                    TranslationKeys.Fingerprint_darf_nicht_null_sein,
                    "Fingerprint darf nicht null sein."));

            if (parameters == null)
                throw new ArgumentException(TranslationService.Translate(
                    TranslationKeys.Fingerprint_Lister_darf_nicht_null_sein,
                    "Die Liste der Fingerprint-Parameter darf nicht null sein"));

            this._fp = fp;
            this._parameters = parameters;

            cmbParam.Items.Clear();
            // Index 0 is always the placeholder, so parameter sets occupy indices 1 to n.
            cmbParam.Items.Add(TranslationService.Translate(
                TranslationKeys.Keine_eigenen_Parameter,
                "keine eigenen Parameter"));

            foreach (DmsParametersV2 param in this._parameters)
            {
                cmbParam.Items.Add(param);
                // Dictionary.Add throws if the list contains the same set twice.
                this.drawColors.Add(param, Brushes.White);
            }

            lbFingerprintName.Text = fp.Name;

            bool exists = false;
            if (fp.Param != null)
            {
                // Starts at 1 to skip the placeholder. The loop does not stop at a match, so if
                // several items are equal the last one stays selected and all of them are green.
                for (int i = 1; i < cmbParam.Items.Count; i++)
                {
                    if (cmbParam.Items[i].Equals(fp.Param))
                    {
                        cmbParam.SelectedIndex = i;
                        this.drawColors[(DmsParametersV2)cmbParam.Items[i]] = Brushes.Green;
                        exists = true;
                    }

                }
                // When fp.Param is not among the offered sets, it is appended and marked green but
                // not selected, so the box stays without a selection after Items.Clear. The cast
                // through object requires fp.Param to be a DmsParametersV2 at run time.
                if (!exists)
                {
                    cmbParam.Items.Add(fp.Param);
                    this.drawColors.Add((DmsParametersV2)(object)fp.Param, Brushes.Green);
                }
            }
            else
            {
                // Like the SelectedIndex assignment above, this raises SelectedIndexChanged, which
                // leads to SelectionChanged with a null set.
                cmbParam.SelectedIndex = 0;
            }


            this.Refresh();
        }

        #endregion

        #region events
        public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
        public event SelectionChangedEventHandler SelectionChanged;

        private void OnSelectionChanged(DmsVectorFingerprintV2 fp, DmsParametersV2 param)
        {
            if (SelectionChanged != null)
            {
                SelectionChangedEventArgs e = new SelectionChangedEventArgs();
                e.fp = fp;
                e.param = param;

                SelectionChanged(this, e);
            }
        }

        private void cmbParam_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null after Items.Clear, and nothing is reported then.
            if (this.cmbParam.SelectedItem != null)
            {
                // Only the placeholder is a string, so picking it reports a null parameter set.
                if (this.cmbParam.SelectedItem.GetType() == typeof(string))
                    OnSelectionChanged(this._fp, null);
                else
                    OnSelectionChanged(this._fp, (DmsParametersV2)cmbParam.SelectedItem);
            }
        }

        public class SelectionChangedEventArgs : EventArgs
        {
            private DmsVectorFingerprintV2 arg1;
            private DmsParametersV2 arg2;

            public DmsVectorFingerprintV2 fp
            {
                get { return arg1; }
                set { arg1 = value; }
            }

            public DmsParametersV2 param
            {
                get { return arg2; }
                set { arg2 = value; }
            }
        }

        #endregion //events
    }
}
