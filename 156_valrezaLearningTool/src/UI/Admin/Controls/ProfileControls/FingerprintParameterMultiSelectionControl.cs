/*
 * Shows one FingerprintParameterSelectionControl per fingerprint, stacked in a scrolling area with
 * alternating gray backgrounds, and collects the parameter set the user picks for each. Initialize
 * builds these rows and resets the selection dictionary. Each row's SelectionChanged event then
 * writes into that dictionary, which FpParamSelection exposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.CaptureThis.Common.Fingerprints;


namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    using CaptureThis.Common.Presentation;

    public partial class FingerprintParameterMultiSelectionControl : ControlBase
    {
        /// <summary>
        /// Maps a fingerprint to its chosen parameter set, and a null value means the placeholder
        /// entry was picked. It is null until Initialize runs, and each Initialize replaces it with
        /// an empty dictionary.
        /// </summary>
        private Dictionary<DmsVectorFingerprintV2, DmsParametersV2> _fpParamSelection;

        public FingerprintParameterMultiSelectionControl()
        {
            InitializeComponent();            
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<DmsVectorFingerprintV2, DmsParametersV2> FpParamSelection
        {
            get { return _fpParamSelection; }
            set { _fpParamSelection = value; }
        }
                
        public void Initialize(List<DmsVectorFingerprintV2> fps, List<DmsParametersV2> parameters)
        {
            bool draw_light = false;
            this._fpParamSelection = new Dictionary<DmsVectorFingerprintV2, DmsParametersV2>();
            List<DmsVectorFingerprintV2> fpsReverse = new List<DmsVectorFingerprintV2>();
            fpsReverse.AddRange(fps);

            // Controls docked to Top stack with the last one added at the top, so adding them in
            // reverse order puts the first fingerprint at the top.
            fpsReverse.Reverse();

            foreach (DmsVectorFingerprintV2 fp in fpsReverse)
            {
                FingerprintParameterSelectionControl ctrl = new FingerprintParameterSelectionControl();

                ctrl.Initialize(fp, parameters);
                // Subscribed only after ctrl.Initialize, so the preselection made there raises no
                // event here and the dictionary holds only choices changed afterwards.
                ctrl.SelectionChanged += new FingerprintParameterSelectionControl.SelectionChangedEventHandler(ctrl_SelectionChanged);
                ctrl.Dock = DockStyle.Top;
                if (draw_light)
                    ctrl.BackColor = Color.DarkGray;
                else
                    ctrl.BackColor = Color.LightGray;

                draw_light = !draw_light;

                this.Controls.Add(ctrl);
            }
        }

        private void ctrl_SelectionChanged(object sender, FingerprintParameterSelectionControl.SelectionChangedEventArgs e)
        {
            // Inserts or overwrites, so only the latest pick per fingerprint is kept.
            if (!this._fpParamSelection.ContainsKey(e.fp))
                this._fpParamSelection.Add(e.fp, e.param);
            else
                this._fpParamSelection[e.fp] = e.param;
        }

       
    }
}
