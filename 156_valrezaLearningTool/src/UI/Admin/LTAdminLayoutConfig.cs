using System.Windows.Forms;
using valreza.AF.Common.Extensions;

namespace valreza.LearningTool.UI.Admin
{
    /// <summary>
    /// Ellaborate administration layout for LearningTool
    /// </summary>
    public static class LTAdminLayoutConfig
    {
        #region Table Config/Details

        #region DetailBorder

        /// <summary>
        /// The details table is drawn without a border.
        /// </summary>
        public const BorderStyle DetailBorderStyle = BorderStyle.None;           // Style of details table boarders

        #endregion DetailBorder

        #endregion Table Config/Details
    }
}
