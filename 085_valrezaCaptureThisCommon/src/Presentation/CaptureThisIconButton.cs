/*
 * A small flat icon button that starts from fixed colours and sizes and, at run time, takes its
 * style from the current LayoutContainer. Image and BackgroundImage are kept mutually exclusive:
 * assigning a non-null picture to one clears the other.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using valreza.AF.Common.Tools;

namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Base button of CaptureThis
    /// </summary>
    public sealed class CaptureThisIconButton : System.Windows.Forms.Button
    {
        /// <summary>
        /// Constructor of CaptureThisButton initializes the own propertyies
        /// </summary>
        public CaptureThisIconButton (): base()
        {
            // Fixed defaults apply first, so the designer and a run without a LayoutContainer
            // still get a fully styled button.
            this.BackgroundImageLayout = ImageLayout.Center;
            this.ImageAlign = ContentAlignment.MiddleCenter;
            this.BackColor = Color.FromArgb(230, 230, 230);
            this.ForeColor = Color.Black;
            this.FlatAppearance.BorderColor = Color.FromArgb(156, 154, 151);
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 1;
            // The Point casts to Size 20x20; the 25x25 default lies between this minimum and the
            // 32x25 maximum, which caps the height at 25.
            this.MinimumSize = (Size) new Point(20, 20);
            this.Size = (Size) new Point(25, 25);
            this.MaximumSize = new Size(32, 25);

            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                // Only in this branch are the pressed and checked back colours set; without a
                // current container they stay at the Button defaults.
                if (LayoutContainer.CurrentLayoutContainer != null)
                {
                    this.FlatStyle = LayoutContainer.CurrentLayoutContainer.DefaultButtonFlatStyle;
                    this.BackColor = LayoutContainer.CurrentLayoutContainer.DefaultButtonBackColor;
                    this.ForeColor = LayoutContainer.CurrentLayoutContainer.DefaultButtonForeColor;
                    this.FlatAppearance.BorderColor = LayoutContainer.CurrentLayoutContainer.DefaultButtonBorderColor;

                    this.FlatAppearance.MouseDownBackColor = Color.FromArgb(117, 115, 115);
                    this.FlatAppearance.CheckedBackColor = Color.FromArgb(117, 115, 115);
                }
            }
        }

        public sealed override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
                // Clearing passes null to the Image setter, whose null check stops it from
                // clearing back, so the two setters cannot recurse.
                if (value != null) this.Image = null;
            }
        }

        /// <summary>
        /// Gets/sets the Image property
        /// </summary>
        public new Image Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                base.Image = value;
                // Image hides the base member with new, so this clearing runs only when the
                // property is set through a CaptureThisIconButton reference.
                if (value != null) this.BackgroundImage = null;
            }
        }
    }
}
