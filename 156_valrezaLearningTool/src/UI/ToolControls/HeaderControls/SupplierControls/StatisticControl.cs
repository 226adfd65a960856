using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.Translation;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    /// <summary>
    /// Statistic details of the sender in training: one <see cref="FieldStatisticControl"/> per
    /// document field and line-item table, and the quotes over the training documents: document
    /// fields (DF), rule fields (RF) and automatic exports (AE).
    /// </summary>
    public class StatisticControl : ControlBaseWithServices
    {
        private StatisticOverviewDataContainer _container;
        private IContainer components = null;

        public StatisticControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Percentage of recognized document field values; 0 before the first Initialize.
        /// </summary>
        public double DocumentFieldQuote => _container?.DocumentFieldPercent ?? 0;

        public string DocumentFieldQuoteDetails => _container == null
            ? string.Empty
            : FormatDetails(_container.DocumentFieldValueCountRecognized, _container.DocumentFieldValueCountToRecognize);

        /// <summary>
        /// Percentage of recognized rule (line-item) field values; 0 before the first Initialize.
        /// </summary>
        public double RuleFieldQuote => _container?.RuleFieldPercent ?? 0;

        public string RuleFieldQuoteDetails => _container == null
            ? string.Empty
            : FormatDetails(_container.RuleFieldValueCountRecognized, _container.RuleFieldValueCountToRecognize);

        /// <summary>
        /// Percentage of the training documents that were exported automatically (dark processing).
        /// </summary>
        public double AutomaticExportQuote { get; private set; }

        public string AutomaticExportDetails { get; private set; } = string.Empty;

        /// <summary>
        /// Loads the statistic of the sender in training over the documents of the training. Without
        /// refresh, data that is already loaded is kept; with refresh it is loaded again.
        /// </summary>
        public void Initialize(bool refresh)
        {
            if (!refresh && _container != null)
                return;

            var trainingSession = TrainingSession.Instance;
            var supplier = trainingSession.CurrentSupplierInTraining;
            var profile = WorkingObject.Instance.ChosenProfile;

            ClearFieldControls();
            _container = null;
            AutomaticExportQuote = 0;
            AutomaticExportDetails = string.Empty;

            if (supplier == null || profile == null)
                return;

            var archiveIds = trainingSession.LearningFileContainer?.ArchiveIds ?? new List<string>();
            var statisticService = Kernel.Instance.Get<IStatisticService>();
            _container = statisticService.GetStatisticOverviewDataForLearningTool(supplier, profile.Id, trainingSession.ClientId, trainingSession.AddressType, archiveIds);

            if (archiveIds.Count > 0)
            {
                int processedDark = statisticService.GetProcessedDark(archiveIds);
                AutomaticExportQuote = processedDark * 100.0 / archiveIds.Count;
                AutomaticExportDetails = FormatDetails(processedDark, archiveIds.Count);
            }

            // Docked to the top, so the control added last shows first: fields before tables.
            SuspendLayout();
            var datas = (_container.Fields ?? new List<StatisticOverviewData>())
                .Concat(_container.Tables ?? new List<StatisticOverviewData>())
                .Reverse();
            foreach (var data in datas)
            {
                var fieldStatisticControl = new FieldStatisticControl { Dock = DockStyle.Top };
                fieldStatisticControl.Initialize(data);
                Controls.Add(fieldStatisticControl);
            }
            ResumeLayout(true);
        }

        private string FormatDetails(int recognized, int total)
        {
            string recognizedText = TranslationService != null ? TranslationService.Translate(TranslationKeys.Erkannt, "Erkannt") : "Erkannt";
            return $"{recognizedText}: {recognized} / {total}";
        }

        private void ClearFieldControls()
        {
            foreach (var control in Controls.OfType<FieldStatisticControl>().ToList())
            {
                Controls.Remove(control);
                control.Dispose();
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
            this.SuspendLayout();
            // 
            // StatisticControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "StatisticControl";
            this.Size = new System.Drawing.Size(616, 505);
            this.ResumeLayout(false);
        }
    }
}
