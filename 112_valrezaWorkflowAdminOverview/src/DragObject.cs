/*
 * Holds the serialized XAML and the optional size that a toolbox item sends as its drag-and-drop
 * payload.
 */
using System.Windows;


namespace valreza.Workflow.Admin.Overview
{
    public class DragObject
    {
        public string Xaml
        {
            get;
            set;
        }
        public Size? DesiredSize
        {
            get;
            set;
        }
    }
}
