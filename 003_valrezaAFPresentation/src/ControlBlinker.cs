/*
 * Flashes a control through four background colors, showing and hiding it for each one. The call
 * blocks the calling thread for about two seconds (4 colors × 2 sleeps × 250 ms) and pumps
 * messages so every change is painted.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
    public static class ControlBlinker
    {
        private static readonly Color[] Colors = new[]
        {
            Color.Yellow,
            Color.Red,
            Color.Blue,
            Color.Green
        };

        public static void BlinkControl(Control controlToAnalyze)
        {
            // Visibility and back color are saved here so the control ends up as it was before the
            // blink.
            bool visible = controlToAnalyze.Visible;
            controlToAnalyze.Visible = true;

            var backColor = controlToAnalyze.BackColor;

            foreach (var c in Colors)
            {
                controlToAnalyze.Visible = true;
                controlToAnalyze.BackColor = c;
                // DoEvents lets the pending repaint run before Sleep blocks the UI thread; without
                // it nothing would be shown.
                Application.DoEvents();
                Thread.Sleep(250);
                controlToAnalyze.Visible = false;

                Application.DoEvents();
                Thread.Sleep(250);
            }

            controlToAnalyze.Visible = visible;
            controlToAnalyze.BackColor = backColor;
            Application.DoEvents();
        }
    }
}
