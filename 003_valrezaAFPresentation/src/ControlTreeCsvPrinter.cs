/*
 * Builds a text table describing a control and all of its descendants, one row per control, with
 * the delimiter chosen through Setup (';' by default). Execute writes the header row and then
 * walks the tree depth-first, printing a parent before its children. Each data row has the same
 * nine columns as the header, and every row ends with a trailing delimiter before the line break.
 */
using System.Text;
using System.Windows.Forms;

namespace valreza.AF.Presentation
{
    public class ControlTreeCsvPrinter
    {
        private char _paddingChar = ';';

        public ControlTreeCsvPrinter()
        {
        }

        /// <summary>
        /// Returns this so calls can be chained, e.g. new
        /// ControlTreeCsvPrinter().Setup(',').Execute(form). Setup has to come before Execute to
        /// take effect.
        /// </summary>
        public ControlTreeCsvPrinter Setup(char paddingChar)
        {
            _paddingChar = paddingChar;
            return this;
        }

        public string Execute(Control control)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Level").Append(_paddingChar)
                .Append("Name").Append(_paddingChar)
                .Append("Text").Append(_paddingChar)
                .Append("Type").Append(_paddingChar)
                .Append("Assembly").Append(_paddingChar)
                .Append("TAB").Append(_paddingChar)
                .Append("Parent").Append(_paddingChar)
                .Append("Parent-Type").Append(_paddingChar)
                .Append("Parent-Assembly").Append(_paddingChar)
                .AppendLine();

            // The root is level 0. For a form holding a panel that holds a button, the levels are
            // 0, 1 and 2.
            PrintControlTree(sb, control, 0);

            return sb.ToString();
        }

        private void PrintControlTree(StringBuilder sb, Control control, int level)
        {
            // A control without a parent, such as a top-level form, gets empty strings in all
            // three parent columns.
            sb.Append(level).Append(_paddingChar)
                .Append(control.Name).Append(_paddingChar)
                .Append(control.Text).Append(_paddingChar)
                .Append(control.GetType()).Append(_paddingChar)
                .Append(control.GetType()?.Assembly.FullName ?? "").Append(_paddingChar)
                .Append(control.TabIndex).Append(_paddingChar)
                .Append(control.Parent?.Name ?? "").Append(_paddingChar)
                .Append(control.Parent?.GetType()?.ToString() ?? "").Append(_paddingChar)
                .Append(control.Parent?.GetType()?.Assembly.FullName ?? "").Append(_paddingChar)
                .AppendLine();

            // The recursion goes as deep as the controls are nested, and every child row follows
            // its parent's row.
            foreach (Control child in control.Controls)
            {
                PrintControlTree(sb, child, level + 1);
            }
        }
    }
}
