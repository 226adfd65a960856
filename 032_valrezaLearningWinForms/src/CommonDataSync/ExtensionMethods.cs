/*
 * Removes every control from a collection, back to front, optionally disposing each one after
 * removal.
 */
using System.Windows.Forms;

namespace valreza.Learning.WinForms.CommonDataSync
{
    public static class ExtensionMethods
    {
        public static void Clear(this Control.ControlCollection controls, bool dispose)
        {
            // Iterating from the end keeps the remaining indices valid, because each RemoveAt
            // shifts only later items down.
            for (int c = controls.Count - 1; c >= 0; c--)
            {
                var control = controls[c]; controls.RemoveAt(c);
                if (dispose)
                    control.Dispose();
            }
        }
    }
}
