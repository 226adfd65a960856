/*
 * Builds the Details view from the manager set in CurrentManager. InitializeControls discards the
 * previous panels and adds one group box with a count control per column result. It must be called
 * again after the manager or its result changes.
 */
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.LineItemQs;
using valreza.LineItemQs.Manager;

namespace valreza.QualityAssurance.LineItems
{
    /// <summary>
    /// The "Details" tab of the line-item QS: one count panel per configured column of the
    /// manager's result.
    /// </summary>
    public class LineItemQsDetailControl : ControlBase
    {
        private readonly FlowLayoutPanel panelColumns = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };

        public LineItemQsDetailControl()
        {
            Controls.Add(panelColumns);
        }

        public LineItemQsManager CurrentManager { get; set; }

        public void InitializeControls()
        {
            // Cleared first so that a missing manager leaves the panel empty rather than showing
            // stale columns.
            panelColumns.Controls.Clear();
            if (CurrentManager == null)
                return;
            foreach (var columnResult in CurrentManager.QsResult.ColumnResults.Values)
            {
                var group = new GroupBox { Text = columnResult.ColumnName, Width = 240, Height = 260 };
                group.Controls.Add(new QsColumnCountControl { ColumnResult = columnResult, Dock = DockStyle.Fill });
                panelColumns.Controls.Add(group);
            }
        }
    }
}
