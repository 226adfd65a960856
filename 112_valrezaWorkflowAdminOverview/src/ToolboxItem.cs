/*
 * A content control that can be dragged out of a toolbox. A mouse press records the start point,
 * and the next move with the left button still down serializes the content to XAML and starts a
 * copy drag that carries a DragObject.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;


namespace valreza.Workflow.Admin.Overview
{
    public class ToolboxItem : ContentControl
    {
        private Point? dragStartPoint = null;

        static ToolboxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem),
                new FrameworkPropertyMetadata(typeof(ToolboxItem)));
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            dragStartPoint = e.GetPosition(this);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Clearing the start point once the left button is up stops a later move from starting
            // a drag without a new press.
            if (e.LeftButton != MouseButtonState.Pressed)
                dragStartPoint = null;
            if (dragStartPoint != null)
            {
                string xaml = XamlWriter.Save(Content);
                DragObject dragObject = new DragObject();
                dragObject.Xaml = xaml;

                if (VisualTreeHelper.GetParent(this) is WrapPanel wp)
                {
                    // Inside a WrapPanel the payload asks for 1.3 times the panel's item size, so
                    // 100 by 80 becomes 130 by 104; anywhere else DesiredSize stays null.
                    double dc = 1.3;
                    dragObject.DesiredSize = new Size(wp.ItemWidth * dc, wp.ItemHeight * dc);
                }

                DragDrop.DoDragDrop(this, dragObject, DragDropEffects.Copy);

                e.Handled = true;
            }
        }

        public override string ToString()
        {
            string xaml = XamlWriter.Save(Content);
            return xaml;
        }
    }
}
