using System.Windows.Forms;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls
{
    /// <summary>
    /// Turns a pressed key into the text it types, so that typing into a read-only box can start a
    /// search with that character.
    /// </summary>
    public static class KeyInputConverter
    {
        /// <summary>
        /// The character of a letter, digit or space key (letters upper case with Shift); null for
        /// every other key and for keys pressed with Ctrl or Alt.
        /// </summary>
        public static string ConvertToString(KeyEventArgs e)
        {
            if (e == null || e.Control || e.Alt)
                return null;

            Keys key = e.KeyCode;
            if (key >= Keys.A && key <= Keys.Z)
            {
                string letter = ((char)('a' + (key - Keys.A))).ToString();
                return e.Shift ? letter.ToUpperInvariant() : letter;
            }
            if (key >= Keys.D0 && key <= Keys.D9 && !e.Shift)
                return ((char)('0' + (key - Keys.D0))).ToString();
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
                return ((char)('0' + (key - Keys.NumPad0))).ToString();
            if (key == Keys.Space)
                return " ";

            return null;
        }
    }
}
