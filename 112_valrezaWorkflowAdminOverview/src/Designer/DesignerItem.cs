using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// An element on the DesignerCanvas: shows its content, is selected by a click and carries the
    /// connectors that connections end on.
    /// </summary>
    public class DesignerItem : ContentControl
    {
        public Guid ID { get; } = Guid.NewGuid();

        internal Dictionary<string, Connector> Connectors { get; } = new Dictionary<string, Connector>();

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // A click selects the item alone.
            if (Parent is DesignerCanvas designer)
            {
                designer.SelectionService.ClearSelection();
                designer.SelectionService.AddToSelection(this);
            }
            Focus();
        }

        /// <summary>
        /// The whole area of the item takes clicks and drops, also where its content is not
        /// hit-testable (the station displays) or transparent.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return new Rect(RenderSize).Contains(hitTestParameters.HitPoint)
                ? new PointHitTestResult(this, hitTestParameters.HitPoint)
                : null;
        }
    }
}
