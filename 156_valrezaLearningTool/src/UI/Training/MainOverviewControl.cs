/*
 * Builds a rule overview as one scrolling column of groups. Initialize decides whether to reload,
 * fetches a statistics container for the session's sender, the chosen profile, client, address
 * type and archive ids, and passes it to Fill. Fill discards the old groups and rebuilds them.
 * Sender rows come from a separate field-statistic call and doctype rows from the container. The
 * container's fields are split among the address areas by name prefix, and whatever is left goes
 * to the fields group. Each visibility flag decides only whether a group is shown, not which
 * fields an area takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTool.UI.ToolControls.OverviewControlsNew;
using valreza.Translation;
using Ninject;

namespace valreza.LearningTool.UI.Training
{
    /// <summary>
    /// The training rule management ("Trainingsregelverwaltung"): the rule statistics of the
    /// sender in training, a group for each area that is set visible (sender, doctype, the
    /// address parts, the fields), a row for each field with rules. The statistics are read again
    /// when the working object says the overview must be reloaded.
    /// </summary>
    public class MainOverviewControl : ControlBaseWithServices
    {
        /// <summary>
        /// TopDown without wrapping keeps all groups in one column; AutoScroll scrolls them when
        /// they overflow.
        /// </summary>
        private readonly FlowLayoutPanel _pnlGroups = new FlowLayoutPanel { Name = "pnlGroups", Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };

        /// <summary>The field name parts of each address area; the fields group holds the rest.</summary>
        private static readonly (string Key, Func<MainOverviewControl, bool> Visible, string[] Prefixes)[] Areas =
        {
            (TranslationKeys.Empfänger, c => c.ReceiverVisible, new[] { "ReceiverRegion", "Receiver_", "ReceiverName" }),
            (TranslationKeys.Warenempfaenger, c => c.GoodsVisible, new[] { "ReceiverOfGoods", "SenderOfGoods" }),
            (TranslationKeys.Rechnungsempfaenger, c => c.InvoiceAddressVisible, new[] { "ReceiverOfInvoice" }),
            (TranslationKeys.Firma, c => c.CompanyVisible, new[] { "CompanyOrganizationvalreZa" }),
            (TranslationKeys.Personenkonto, c => c.PersonalAccountVisible, new[] { "PersonalAccount" }),
            (TranslationKeys.Dokumentenrichtung, c => c.DocumentDirectionVisible, new[] { "DocumentDirection" }),
            ("Unterdokumenttyp / Geschäftsvorfall", c => c.SubDoctypeOrTransactionTypeVisible, new[] { "SubDoctype", "TransactionType" }),
        };

        public MainOverviewControl()
        {
            Controls.Add(_pnlGroups);
            // Keeps existing groups at the same width AddGroup gives new ones, 25 px narrower than
            // the client area, whenever the panel resizes.
            _pnlGroups.SizeChanged += (sender, e) => { foreach (Control c in _pnlGroups.Controls) c.Width = _pnlGroups.ClientSize.Width - 25; };
        }

        public bool SenderVisible { get; set; }
        public bool DoctypeVisible { get; set; }
        public bool FieldsVisible { get; set; }
        public bool ReceiverVisible { get; set; }
        public bool GoodsVisible { get; set; }
        public bool InvoiceAddressVisible { get; set; }
        public bool CompanyVisible { get; set; }
        public bool PersonalAccountVisible { get; set; }
        public bool DocumentDirectionVisible { get; set; }
        public bool SubDoctypeOrTransactionTypeVisible { get; set; }

        /// <summary>Set when the statistics are to be read on the next Initialize; cleared once read.</summary>
        public bool MustLoadFieldOverview { get; set; } = true;

        public void Initialize(WorkingObject workingObject)
        {
            if (workingObject == null) throw new ArgumentNullException(nameof(workingObject));
            // Reloads when either this control's flag or the working object's flag is set. When
            // both are clear, the current groups stay. The working object's flag is not cleared
            // here.
            if (!MustLoadFieldOverview && !workingObject.MustLoadFieldOverview) return;
            var session = TrainingSession.Instance;
            // With no sender in training or no chosen profile, nothing is read and
            // MustLoadFieldOverview stays set, so the next call tries again.
            if (session.CurrentSupplierInTraining == null || workingObject.ChosenProfile == null) return;
            var container = Kernel.Instance.Get<IStatisticService>().GetStatisticOverviewDataForLearningTool(session.CurrentSupplierInTraining,
                workingObject.ChosenProfile.Id, session.ClientId, session.AddressType, session.LearningFileContainer?.ArchiveIds ?? new List<string>());
            Fill(container ?? new StatisticOverviewDataContainer());
            // Cleared only after Fill succeeds; if fetching or filling throws, the next Initialize
            // reloads.
            MustLoadFieldOverview = false;
        }

        private void Fill(StatisticOverviewDataContainer container)
        {
            _pnlGroups.SuspendLayout();
            // Copied to a list first, because disposing a child removes it from the collection
            // being looped over.
            foreach (Control control in _pnlGroups.Controls.Cast<Control>().ToList()) control.Dispose();
            _pnlGroups.Controls.Clear();
            // The sender rows carry the sender's fingerprint rules, as a row reloads them.
            var session = TrainingSession.Instance;
            // Reads the profile from WorkingObject.Instance, not from the object passed to
            // Initialize.
            if (SenderVisible) AddGroup(TranslationKeys.Absender, Kernel.Instance.Get<IFieldStatisticService>().GetOverviewDatasForSupplier(session.CurrentSupplierInTraining,
                WorkingObject.Instance.ChosenProfile, session.ClientId, session.AddressType, false, session.LearningFileContainer?.ArchiveIds));
            if (DoctypeVisible) AddGroup(TranslationKeys.Dokumenttyp, container.Doctype);
            var fields = container.Fields ?? new List<StatisticOverviewData>();
            foreach (var area in Areas)
            {
                // Matching ignores case, and a field without InternalName never matches an area.
                // For example, "SenderOfGoodsRegion" matches "SenderOfGoods" and goes to the goods
                // area.
                var areaFields = fields.Where(f => area.Prefixes.Any(p => f.InternalName != null && f.InternalName.StartsWith(p, StringComparison.OrdinalIgnoreCase))).ToList();
                // Areas are checked in table order, and matched fields are removed, so a field
                // belongs only to the first area that matches. Except also yields each remaining
                // element once, as StatisticOverviewData compares them.
                fields = fields.Except(areaFields).ToList();
                // Fields are removed before the visibility check, so a hidden area's fields still
                // leave the fields group.
                if (area.Visible(this)) AddGroup(area.Key, areaFields);
            }
            if (FieldsVisible) AddGroup(TranslationKeys.Felder, fields);
            _pnlGroups.ResumeLayout();
        }

        private void AddGroup(string headerKey, List<StatisticOverviewData> datas)
        {
            datas = datas ?? new List<StatisticOverviewData>();
            // HasRules is true when any row has a RuleCount above 0; an empty list gives an empty
            // group with HasRules false.
            var group = new MainOverviewHeaderedElementsControl { Header = TranslationService.Translate(headerKey, headerKey), HasRules = datas.Any(d => d.RuleCount > 0), Width = _pnlGroups.ClientSize.Width - 25 };
            // Top-docked rows stack with the last added on top, so adding them in reverse keeps
            // datas[0] at the top and the list order from top to bottom.
            for (var i = datas.Count - 1; i >= 0; i--)
            {
                var row = new FieldOverviewElementControl { Dock = DockStyle.Top };
                row.Initialize(datas[i], true);
                group.ElementsPanel.Controls.Add(row);
            }
            _pnlGroups.Controls.Add(group);
        }
    }
}
