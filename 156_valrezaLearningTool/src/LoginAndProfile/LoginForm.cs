using System.Windows.Forms;

namespace valreza.LearningTool.LoginAndProfile
{
    /// <summary>
    /// Class for easier storage access
    /// </summary>
    public static class LoginForm
    {
        /// <summary>
        /// Static instance of the form
        /// </summary>
        /// <remarks><para>Necessary to have only one instance over the entire session</para></remarks>
        public static Form Instance;
    }
}
