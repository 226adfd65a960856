/*
 * A dialog in which the user picks one processing station. Initialize must run first: it adds one
 * StationCheckbox per workflow processing step, filtered by two flags. Checking a box unchecks all
 * the others, so at most one box is checked. On OK, the step of the checked box is stored in
 * StationId and the dialog closes with DialogResult.OK. If no box is checked, the user is asked to
 * choose one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Domain;
using Ninject;

namespace valreza.Completion.DocumentMonitor.Controls
{
    public class frmStationSelect : FormBaseWithServices
    {

        /// <summary>
        /// Guards chk_CheckedChanged against itself. Unchecking the other boxes raises their
        /// CheckedChanged events, and those calls return at once while events are disabled.
        /// </summary>
        private readonly IEventController _eventController;

        /// <summary>
        /// btnOK_Click reads 0 as no station chosen.
        /// </summary>
        public int StationId { get; set; }

        private void Translate()
        {
            TranslationService.Translate(btnOK);
            this.Text = TranslationService.Translate(TranslationKeys.Station_Auswahl, this.Text);
        }

        public frmStationSelect()
        {
            InitializeComponent();
            // Translation is skipped in the designer.
            if (!this.DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
            }
            _eventController = new EventController(this, "");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // If several boxes were checked, the last one would win. The exclusive handler keeps
            // the count at one or none.
            foreach (StationCheckbox checkbox in flpStations.Controls)
            {
                if (checkbox.Checked)
                {
                    StationId = checkbox.ProcessingStep;
                }
            }

            if (StationId == 0)
            {
                var translations = Kernel.Instance.Get<ITranslationService>();
                MessageBoxAdapter.Show(translations.Translate(TranslationKeys.Station_Auswahl_aufforderung, "Bitte wählen Sie eine Station"));
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// With both flags true, every step except Recognition is offered.
        /// </summary>
        public void Initialize(WorkflowFullConfigData stationSettings)
        {
            this.Initialize(stationSettings, true, true);
        }

        /// <summary>
        /// Recognition steps are never offered. Other steps are offered if canChangeStation is
        /// true; otherwise only PackageOpenStation steps, and only when canMoveDocToRec is true.
        /// For example, flags false and true offer only PackageOpenStation steps.
        /// </summary>
        public void Initialize(WorkflowFullConfigData stationSettings, bool canChangeStation, bool canMoveDocToRec)
        {
            foreach (KeyValuePair<int, List<WorkstationConfigData>> stationDataByStep in stationSettings.ProcessingConfigDataByStep)
            {
                // The first configuration of each step decides its type and label. ElementAt
                // throws if a step has an empty list.
                WorkstationConfigData stationData = stationDataByStep.Value.ElementAt(0);

                if (stationData.Type != StationType2.Recognition
                    && (canChangeStation || (stationData.Type == StationType2.PackageOpenStation & canMoveDocToRec)))
                {
                    var item = new StationCheckbox();
                    item.ProcessingStep = stationDataByStep.Key;
                    // The configuration's ToString() is the translation key, and Name is the
                    // fallback text.
                    item.Text = TranslationService.Translate(stationData.ToString(), stationData.Name);
                    item.CheckedChanged += chk_CheckedChanged;
                    flpStations.Controls.Add(item);
                }
            }
        }

        private void chk_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;

            try
            {
                _eventController.DisableEvents();
                foreach (StationCheckbox checkbox in flpStations.Controls)
                {
                    if (checkbox != sender)
                    {
                        checkbox.Checked = false;
                    }
                }
            }
            finally
            {
                // In finally, so events come back on even if unchecking a box throws.
                _eventController.EnableEvents();
            }
        }

        #region Designer code stuff
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        private SimpleButton btnOK;
        private FlowLayoutPanel flpStations;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStationSelect));
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.flpStations = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(353, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // flpStations
            // 
            this.flpStations.Location = new System.Drawing.Point(12, 3);
            this.flpStations.Name = "flpStations";
            this.flpStations.Size = new System.Drawing.Size(416, 121);
            this.flpStations.TabIndex = 1;
            // 
            // frmStationSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 165);
            this.Controls.Add(this.flpStations);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmStationSelect";
            this.Text = "Station wählen";
            this.ResumeLayout(false);

        }

        #endregion

    }

    /// <summary>
    /// A DevExpress check box that carries the key of the processing step it stands for.
    /// </summary>
    public class StationCheckbox : CheckEdit
    {
        public int ProcessingStep
        { get; set; }
    }
}
