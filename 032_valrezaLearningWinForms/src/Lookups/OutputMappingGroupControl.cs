/*
 * Manages one output group as a stack of row controls. LoadGroup rebuilds the rows: active
 * mappings get a row, and inactive ones go into _inactiveOutputMappings. The add panel is enabled
 * only while that list is non-empty. Clicking it reactivates the first inactive mapping as a new
 * row and raises OutputMappingChanged. Changes inside a row are re-raised from this control, so a
 * listener needs only one subscription per group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.WinForms.Lookups.V2;

namespace valreza.Learning.WinForms.Lookups
{
    /// <summary>
    /// The outputs ("Dann") of one output group of a lookup rule: a row for each active output
    /// mapping. A removed row's mapping becomes inactive and can be added again through the
    /// "add output" panel, which is enabled only while inactive mappings exist.
    /// </summary>
    public class OutputMappingGroupControl : UserControl
    {
        /// <summary>
        /// Mappings that can be offered again through the add panel; the order they were added
        /// decides which one returns first.
        /// </summary>
        private readonly List<OutputMapping> _inactiveOutputMappings = new List<OutputMapping>();
        private readonly Panel _pnlAddNew;
        private OutputMappingGroup _group;
        private int _profileId;
        private int _lookupTableId;
        private ICompletionProgrammability _completionProgrammability;

        public OutputMappingGroupControl()
        {
            AutoSize = true;
            Dock = DockStyle.Top;
            // The add panel is created once and stays among the controls across every LoadGroup.
            _pnlAddNew = RulePanelHelper.Create("OutputMapping", 0, 0, "Ausgabe hinzufügen", (sender, e) => AddFirstInactiveOutputMapping());
            Controls.Add(_pnlAddNew);
        }

        public event OutputMappingChangedEventHandler OutputMappingChanged;

        public IEnumerable<OutputMappingControlV2> OutputMappingControls => Controls.OfType<OutputMappingControlV2>();

        internal void LoadGroup(OutputMappingGroup group, int profileId, int lookupTableId, ICompletionProgrammability completionProgrammability)
        {
            _group = group;
            _profileId = profileId;
            _lookupTableId = lookupTableId;
            _completionProgrammability = completionProgrammability;
            // The list is copied first because disposing a child removes it from Controls while
            // the loop runs.
            foreach (var control in OutputMappingControls.ToList()) control.Dispose();
            // Cleared so that a reload does not keep mappings from the group shown before.
            _inactiveOutputMappings.Clear();
            // Every mapping of the group ends up either as a row or in the inactive list, never in
            // both.
            foreach (var outputMapping in group.OutputMappings)
            {
                if (outputMapping.IsActive) AddRow(outputMapping);
                else _inactiveOutputMappings.Add(outputMapping);
            }
            CheckPanelState();
        }

        /// <summary>
        /// Takes a mapping whose row was removed into the list that the add panel offers.
        /// </summary>
        public void AddInactiveOutputMapping(OutputMapping outputMapping, string displayName)
        {
            // The Contains check keeps a mapping from being offered twice. The panel state is not
            // updated here; CheckPanelState does that.
            if (!_inactiveOutputMappings.Contains(outputMapping)) _inactiveOutputMappings.Add(outputMapping);
        }

        public void CheckPanelState()
        {
            RulePanelHelper.SetPanelState(_pnlAddNew, _inactiveOutputMappings.Any());
        }

        private void AddFirstInactiveOutputMapping()
        {
            // The first inactive mapping returns first: with [A, B] inactive, A gets the row and B
            // stays offered.
            var outputMapping = _inactiveOutputMappings.FirstOrDefault();
            if (outputMapping == null) return;
            _inactiveOutputMappings.Remove(outputMapping);
            // The mapping is marked active before its row is built, so the row loads an active
            // mapping.
            outputMapping.IsActive = true;
            AddRow(outputMapping);
            // Disables the panel once the last inactive mapping has been taken.
            CheckPanelState();
            OutputMappingChanged?.Invoke(this, new OutputMappingChangedEventArgs());
        }

        private void AddRow(OutputMapping outputMapping)
        {
            // Only the first row in this control is flagged as first.
            var first = !OutputMappingControls.Any();
            // The control count before the add, the add panel included, is passed to the row.
            var control = new OutputMappingControlV2(this, true, Controls.Count);
            control.LoadMapping(outputMapping, first, _profileId, _lookupTableId, _completionProgrammability);
            // Row changes are re-raised with this group control as the sender.
            control.OutputMappingChanged += (sender, e) => OutputMappingChanged?.Invoke(this, e);
            Controls.Add(control);
            control.BringToFront();
        }
    }
}
