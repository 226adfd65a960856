/*
 * Positions dialog forms in screen coordinates, either around the session's preferred dialog point
 * or directly under an anchor control. Each method switches the form to manual or parent-centered
 * start positioning, which only affects how the form is first shown.
 */
using valreza.CompletionV2.Services;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Base.Layout
{
    public static class FormPositionizer
    {
        public static void SetFormPosition(Form form)
        {
            Point points = CompletionSession.Instance.PreferedPositionForDialogForms;
            // An empty point means no center was published, so the form falls back to centering on
            // its parent.
            if (points.IsEmpty)
                form.StartPosition = FormStartPosition.CenterParent;
            else
            {
                form.StartPosition = FormStartPosition.Manual;
                // Centers the form on the point and clamps at zero: point (500,400) with a 200x100
                // form gives (400,350), and point (50,30) gives (0,0).
                int x = Math.Max(points.X - (form.Width / 2), 0);
                int y = Math.Max(points.Y - (form.Height / 2), 0);
                form.Location = new Point(x, y);
            }
        }

        public static void SetPosition(Control parent, Form form)
        {
            var scr = Screen.FromControl(parent);

            form.StartPosition = FormStartPosition.Manual;
            // Converts the parent's client origin to screen coordinates.
            var pp = parent.PointToScreen(Point.Empty);
            // Space between the parent's bottom edge and the working-area height. When the form
            // fits, it opens below the parent; otherwise its bottom aligns with the parent's
            // bottom, so it overlaps the parent.
            var db = scr.WorkingArea.Height - (pp.Y + parent.Height);
            if (db > form.Height)
            {
                form.Location = new Point(pp.X, pp.Y + parent.Height);
            }
            else
            {
                form.Location = new Point(pp.X, pp.Y + parent.Height - form.Height);
            }
        }

        public static void SetPosition2(Control parent, Form form)
        {
            var scr = Screen.FromControl(parent);

            form.StartPosition = FormStartPosition.Manual;
            // Same as SetPosition except that the anchor is client point (1,1), which moves the
            // form one pixel right and down.
            var pp = parent.PointToScreen(new Point(1, 1));
            var db = scr.WorkingArea.Height - (pp.Y + parent.Height);
            if (db > form.Height)
            {
                form.Location = new Point(pp.X, pp.Y + parent.Height);
            }
            else
            {
                form.Location = new Point(pp.X, pp.Y + parent.Height - form.Height);
            }
        }
    }
}
