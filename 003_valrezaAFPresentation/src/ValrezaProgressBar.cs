/*
 * A ProgressBar that paints itself completely, filling its own background and then a bar in
 * BrushColor. In Marquee style, a timer moves a fixed-width block from left to right and wraps it
 * around. Otherwise, the bar width follows Value divided by Maximum. OnPaint decides the mode from
 * whether marqueeTimer exists, not from base.Style, so the style has to be set through this
 * class's Style property. Setting it through a ProgressBar reference skips this property.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace valreza.AF.Presentation
{
    public class ValrezaProgressBar : ProgressBar
    {
        private readonly Color backColor = Color.FromArgb(193, 237, 255);

        public Color BrushColor { get; set; } = Color.FromArgb(255, 98, 0);

        private const int marqueeWidth = 100;

        private const int marqueeTimerTicks = 25;

        private Timer marqueeTimer;

        /// <summary>
        /// The block starts completely left of the control and then slides in.
        /// </summary>
        private int marqueeOffset = -marqueeWidth;

        public ValrezaProgressBar()
        {
            // UserPaint hands all drawing to OnPaint, and double buffering keeps the constant
            // repaints from flickering.
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public new ProgressBarStyle Style
        {
            get => base.Style;
            set
            {
                base.Style = value;
                if (value == ProgressBarStyle.Marquee)
                {
                    if (marqueeTimer == null)
                    {
                        marqueeTimer = new Timer();
                        marqueeTimer.Interval = marqueeTimerTicks;
                        marqueeTimer.Tick += (sender, e) =>
                        {
                            // With integer arithmetic, 25 / 5 * 2 = 10 pixels per 25 ms tick. On a
                            // 300-pixel-wide bar, the block goes from -100 to 300 in 40 ticks
                            // (about one second) before it restarts.
                            marqueeOffset += marqueeTimerTicks / 5 * 2;
                            if (marqueeOffset >= Width)
                            {
                                marqueeOffset = -marqueeWidth;
                            }
                            Invalidate();
                        };
                    }
                    marqueeTimer.Start();
                }
                else
                {
                    marqueeTimer?.Stop();
                    // Setting the timer to null switches OnPaint to the value fill, and it makes a
                    // later switch to Marquee create a new timer.
                    marqueeTimer = null;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.Clear(backColor);

            if (marqueeTimer != null)
            {
                var marqueeRect = new Rectangle(marqueeOffset, 0, marqueeWidth, Height);
                using (var brush = new SolidBrush(BrushColor))
                {
                    e.Graphics.FillRectangle(brush, marqueeRect);
                }
            }
            else
            {
                var rec = ClientRectangle;
                // The fill is a fraction of the control's width. For example, width 200 with Value 30
                // and Maximum 100 gives 60 pixels.
                rec.Width = (int) (rec.Width * ((double) Value / Maximum));
                using (var brush = new SolidBrush(BrushColor))
                {
                    e.Graphics.FillRectangle(brush, 0, 0, rec.Width, rec.Height);
                }
            }
        }
    }
}
