/*
 * Holds the images used by toolbar and dialog controls as static, settable properties, so every
 * reader in the process shares one set. Most properties load an embedded resource when the class
 * is first used. PrevPageImage, NextPageImage, RefreshIcon and their disabled partners have no
 * initializer and stay null until code assigns them. Assigning a property later changes what later
 * readers get, but not images already handed out.
 */
using System.Drawing;

namespace valreza.AF.Presentation.Layout {
    public static class BitmapRessourceContainer {
        #region Tool Bar
        /// <summary>
        /// Null until assigned; the Blue, White and Orange pairs below offer ready images for the
        /// same role, with enabled and disabled kept as matching pairs.
        /// </summary>
        public static Image PrevPageImage { get; set; }
        public static Image PrevPageImageDisabled { get; set; }

        public static Image PrevPageBlueImage { get; set; } = Presentation.Properties.Resources.Angle_left_Blue_16;
        /// <summary>
        /// Each color's disabled page image is a cross, and the next-page disabled properties load
        /// the same cross resource per color, so both directions look alike when disabled.
        /// </summary>
        public static Image PrevPageBlueImageDisabled { get; set; } = Presentation.Properties.Resources.Cross_Blue_16;

        public static Image PrevPageWhiteImage { get; set; } = Presentation.Properties.Resources.Angle_left_White_16;
        public static Image PrevPageWhiteImageDisabled { get; set; } = Presentation.Properties.Resources.Cross_White_16;
        public static Image PrevPageOrangeImage { get; set; } = Presentation.Properties.Resources.Angle_left_Orange_16;
        public static Image PrevPageOrangeImageDisabled { get; set; } = Presentation.Properties.Resources.Cross_Orange_16;



        /// <summary>
        /// Null until assigned, like PrevPageImage, so a reader that runs before assignment gets
        /// null.
        /// </summary>
        public static Image NextPageImage { get; set; }
        public static Image NextPageImageDisabled { get; set; }

        public static Image NextPageBlueImage { get; set; } = Presentation.Properties.Resources.Angle_right_Blue_16;
        public static Image NextPageBlueImageDisabled { get; set; } = Presentation.Properties.Resources.Cross_Blue_16;

        public static Image NextPageWhiteImage { get; set; } = Presentation.Properties.Resources.Angle_right_White_16;
        public static Image NextPageWhiteImageDisabled { get; set; } = Presentation.Properties.Resources.Cross_White_16;

        public static Image NextPageOrangeImage { get; set; } = Presentation.Properties.Resources.Angle_right_Orange_16;
        public static Image NextPageOrangeImageDisabled { get; set; } = Presentation.Properties.Resources.Cross_Orange_16;

        /// <summary>
        /// Enabled actions load Orange resources and their disabled counterparts load the Blue
        /// versions, so the color marks the disabled state.
        /// </summary>
        public static Image NewIcon { get; set; } = Presentation.Properties.Resources.Document_Orange_16;
        public static Image CopyIcon { get; set; } = Presentation.Properties.Resources._2_Documents_Orange_16;
        public static Image SaveIcon { get; set; } = Presentation.Properties.Resources.floppy_disk_Orange_16;
        public static Image RevertIcon { get; set; } = Presentation.Properties.Resources.History_Orange_16;
        public static Image DeleteIcon { get; set; } = Presentation.Properties.Resources.Trash_Orange_16;
        /// <summary>
        /// RefreshIcon and RefreshIconDisabled have no initializer and stay null until assigned.
        /// </summary>
        public static Image RefreshIcon { get; set; }

        public static Image NewIconDisabled { get; set; } = Presentation.Properties.Resources.Document_Blue_16;
        public static Image CopyIconDisabled { get; set; } = Presentation.Properties.Resources._2_Documents_Blue_16;
        public static Image SaveIconDisabled { get; set; } = Presentation.Properties.Resources.floppy_disk_Blue_16;
        public static Image RevertIconDisabled { get; set; } = Presentation.Properties.Resources.History_Blue_16;
        public static Image DeleteIconDisabled { get; set; } = Presentation.Properties.Resources.Trash_Blue_16;
        public static Image RefreshIconDisabled { get; set; }
        #endregion

        #region Dialog
        public static Image ErrorIcon { get; set; } = Presentation.Properties.Resources.Status_Error_16;
        public static Image WarningIcon { get; set; } = Presentation.Properties.Resources.Circle_exclamation_mark_Blue_24;
        public static Image InfoIcon { get; set; } = Presentation.Properties.Resources.Circle_Information_Blue_24;
        /// <summary>
        /// QuestionIcon is loaded from the same resource as InfoIcon, so both show the same picture
        /// unless one is reassigned.
        /// </summary>
        public static Image QuestionIcon { get; set; } = Presentation.Properties.Resources.Circle_Information_Blue_24;
        #endregion
    }
}
