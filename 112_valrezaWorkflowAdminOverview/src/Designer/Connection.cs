using System.Windows.Media;
using System.Windows.Shapes;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// A line on the DesignerCanvas from the source connector to the sink connector.
    /// </summary>
    public class Connection : Shape
    {
        public Connector Source { get; }

        public Connector Sink { get; }

        public Connection(Connector source, Connector sink)
        {
            Source = source;
            Sink = sink;
            Stroke = Brushes.Gray;
            StrokeThickness = 2;
            IsHitTestVisible = false;
        }

        protected override Geometry DefiningGeometry => new LineGeometry(Source.Position, Sink.Position);
    }
}
