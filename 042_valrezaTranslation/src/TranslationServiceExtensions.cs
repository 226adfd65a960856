using System.Windows.Forms;
using valreza.Translation.Service;

namespace valreza.Translation
{
    /// <summary>
    /// Translates the texts of a window's controls and menu entries in place: each text is its own key and,
    /// when no translation exists, its own default; containers and menus translate what they hold.
    /// </summary>
    public static class TranslationServiceExtensions
    {
        public static void Translate(this ITranslationService translationService, Control control)
        {
            if (translationService == null || control == null) return;
            if (!string.IsNullOrEmpty(control.Text))
                control.Text = translationService.Translate(control.Text, control.Text);
            var toolStrip = control as ToolStrip;
            if (toolStrip != null)
            {
                foreach (ToolStripItem item in toolStrip.Items)
                    translationService.Translate(item);
            }
            foreach (Control child in control.Controls)
                translationService.Translate(child);
        }

        public static void Translate(this ITranslationService translationService, ToolStripItem item)
        {
            if (translationService == null || item == null) return;
            if (!string.IsNullOrEmpty(item.Text))
                item.Text = translationService.Translate(item.Text, item.Text);
            var dropDownItem = item as ToolStripDropDownItem;
            if (dropDownItem != null)
            {
                foreach (ToolStripItem child in dropDownItem.DropDownItems)
                    translationService.Translate(child);
            }
        }
    }
}
