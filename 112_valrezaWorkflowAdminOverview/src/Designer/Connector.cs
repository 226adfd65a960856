using System.Windows;
using System.Windows.Controls;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// A named point on one side of a DesignerItem ("Left", "Top", "Right", "Bottom").
    /// </summary>
    public class Connector
    {
        public DesignerItem ParentDesignerItem { get; }

        public string Name { get; }

        public Connector(DesignerItem parentDesignerItem, string name)
        {
            ParentDesignerItem = parentDesignerItem;
            Name = name;
        }

        /// <summary>
        /// The connector's point on the canvas, the middle of its side of the item.
        /// </summary>
        public Point Position
        {
            get
            {
                var item = ParentDesignerItem;
                double left = Canvas.GetLeft(item), top = Canvas.GetTop(item);
                switch (Name)
                {
                    case "Left": return new Point(left, top + item.Height / 2);
                    case "Right": return new Point(left + item.Width, top + item.Height / 2);
                    case "Top": return new Point(left + item.Width / 2, top);
                    default: return new Point(left + item.Width / 2, top + item.Height);
                }
            }
        }
    }
}
