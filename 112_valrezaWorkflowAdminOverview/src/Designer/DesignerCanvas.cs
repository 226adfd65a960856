using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// Canvas of the workflow view: holds the DesignerItems (stations, info trays) and the
    /// Connections between their connectors, and keeps the selected items.
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        public SelectionService SelectionService { get; } = new SelectionService();

        public DesignerCanvas()
        {
            // A background makes the empty canvas hit-testable, so a click beside the items clears
            // the selection; documents are dropped on the items.
            Background = Brushes.Transparent;
            AllowDrop = true;
        }

        /// <summary>
        /// Gives the item its connectors, named by the side they sit on.
        /// </summary>
        public void SetConnectorDecoratorTemplate(DesignerItem item)
        {
            item.Connectors.Clear();
            foreach (var name in new[] {"Left", "Top", "Right", "Bottom"})
                item.Connectors[name] = new Connector(item, name);
        }

        public Connector GetConnector(Guid itemID, string connectorName)
        {
            var item = Children.OfType<DesignerItem>().FirstOrDefault(x => x.ID == itemID);
            Connector connector = null;
            item?.Connectors.TryGetValue(connectorName, out connector);
            return connector;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (ReferenceEquals(e.Source, this))
            {
                SelectionService.ClearSelection();
                Focus();
            }
        }
    }
}
