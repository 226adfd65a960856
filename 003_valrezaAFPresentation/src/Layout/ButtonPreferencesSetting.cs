using System;
using System.Drawing;
using System.Windows.Forms;

namespace valreza.AF.Presentation.Layout
{
    /// <summary>
    /// Allows you to define a set of preferences for <see cref="Button"/> class instances
    /// and to apply them to all buttons on a <see cref="Control"/>
    /// or <see cref="Form"/>.
    /// </summary>
    public class ButtonPreferencesSetting
    {
        #region Static members

        /// <summary>
        /// Null by default; then the overload without a setting changes no button.
        /// </summary>
        private static ButtonPreferencesSetting _default;

        /// <summary>
        /// Gets or sets the default button preferences.
        /// </summary>
        public static ButtonPreferencesSetting Default
        {
            get
            {
                return _default;
            }
            set
            {
                _default = value;
            }
        }

        /// <summary>
        /// Sets the button preferences on all <see cref="Button"/>s causes by
        /// the <see cref="Default"/> setting.
        /// </summary>
        /// <param name="parentControl">
        /// The parent control. All <see cref="Button"/>s within this
        /// <see cref="Control"/> are affected.
        /// </param>
        public static void SetButtonPreferences(Control parentControl)
        {
            // Null selects the Default setting.
            SetButtonPreferences(null, parentControl);
        }

        /// <summary>
        /// Sets the button preferences on all <see cref="Button"/>s qith the
        /// preferences defined in the given settings instance.
        /// </summary>
        /// <param name="setting">
        /// The setting that has to be applied to the <see cref="Button"/>s of
        /// the given <see cref="Control"/>.
        /// </param>
        /// <param name="parentControl">
        /// The parent container whose child <see cref="Button"/>s are affected.
        /// </param>
        public static void SetButtonPreferences(
            ButtonPreferencesSetting setting, Control parentControl)
        {
            // The control is checked first, so a missing control throws even when no setting
            // exists.
            if (parentControl == null) throw new ArgumentNullException("parentControl");

            if (setting == null) setting = Default;
            // With neither a setting nor a Default, buttons stay as they are.
            if (setting == null) return;

            // Only properties with a value are applied; a null property leaves that button
            // property unchanged, so settings can be partial.
            foreach (Button button in ControlTools.GetListOfControls<Button>(parentControl))
            {
                if (setting.Size.HasValue)
                    button.Size = setting.Size.Value;

                if (setting.FlatStyle.HasValue)
                    button.FlatStyle = setting.FlatStyle.Value;

                // The FlatAppearance values only have a visible effect when the button's FlatStyle
                // is Flat.
                if (setting.BorderColor.HasValue)
                    button.FlatAppearance.BorderColor = setting.BorderColor.Value;

                if (setting.BorderSize.HasValue)
                    button.FlatAppearance.BorderSize = setting.BorderSize.Value;

                if (setting.CheckedBackColor.HasValue)
                    button.FlatAppearance.CheckedBackColor = setting.CheckedBackColor.Value;

                if (setting.BackgroundImageLayout.HasValue)
                    button.BackgroundImageLayout = setting.BackgroundImageLayout.Value;

                if (setting.UseVisualStyleBackColor.HasValue)
                    button.UseVisualStyleBackColor = setting.UseVisualStyleBackColor.Value;

                // Applied after UseVisualStyleBackColor, so an explicit BackColor is the last
                // value written.
                if (setting.BackColor.HasValue)
                    button.BackColor = setting.BackColor.Value;

                if (setting.ForeColor.HasValue)
                    button.ForeColor = setting.ForeColor.Value;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="Button.Size"/>.
        /// </summary>
        public Size? Size
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="Button.FlatStyle"/>.
        /// </summary>
        public FlatStyle? FlatStyle
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the border color that gets applied to the
        /// <see cref="FlatButtonAppearance.BorderColor"/>.
        /// </summary>
        public Color? BorderColor
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the border size that gets applied to the
        /// <see cref="FlatButtonAppearance.BorderSize"/>.
        /// </summary>
        public int? BorderSize
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the back color that gets applied to the
        /// <see cref="FlatButtonAppearance.CheckedBackColor"/>.
        /// </summary>
        public Color? CheckedBackColor
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="Button.BackgroundImageLayout"/>.
        /// </summary>
        public ImageLayout? BackgroundImageLayout
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="Button.UseVisualStyleBackColor"/>.
        /// </summary>
        public bool? UseVisualStyleBackColor
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="Control.BackColor"/> of the button.
        /// </summary>
        public Color? BackColor
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the <see cref="Control.ForeColor"/> of the button.
        /// </summary>
        public Color? ForeColor
        {
            get; set;
        }

        #endregion
    }
}
