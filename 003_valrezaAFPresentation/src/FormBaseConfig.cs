using System.Drawing;

namespace valreza.AF.Presentation
{
    /// <summary>
    /// The icon that every FormBase shows, set once by the program's layout at start.
    /// </summary>
    public static class FormBaseConfig
    {
        public static Icon Icon { get; set; }

        public static bool ShowIcon { get; set; }
    }
}
