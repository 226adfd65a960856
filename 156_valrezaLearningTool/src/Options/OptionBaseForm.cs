using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.LearningTool.Options
{
    /// <summary>
    /// Base of the option pages that edit one part of a learning profile.
    /// </summary>
    public abstract class OptionBaseForm : Form
    {
        /// <summary>
        /// Shows the settings of the given profile on the page.
        /// </summary>
        public abstract void Initialize(Profile profile);
    }
}
