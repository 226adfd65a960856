/*
 * Subclasses fill the list through Fill and read the result through CheckedItems inside TakeOver.
 * TakeOver runs while the form closes, and only if the result is OK.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.LearningTool.UI.BaseClasses;
using valreza.Translation;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Dialog with a checked list and OK/Abbrechen: the base of the client and user filters of the
    /// training list.
    /// </summary>
    public class CheckedSelectionForm : DevExpressFormBase
    {
        /// <summary>
        /// Protected so subclasses can work with the list directly.
        /// </summary>
        protected readonly CheckedListBox lstItems = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public CheckedSelectionForm()
        {
            // Both buttons dock right; Cancel, added later, docks first and takes the far right,
            // with OK to its left.
            var btnOk = new Button { DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var btnCancel = new Button { DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 30, Padding = new Padding(3) };
            btnOk.Text = TranslationService.Translate(TranslationKeys.OK, "OK");
            btnCancel.Text = TranslationService.Translate(TranslationKeys.Abbrechen, "Abbrechen");
            pnlButtons.Controls.Add(btnOk);
            pnlButtons.Controls.Add(btnCancel);
            Controls.Add(lstItems);
            Controls.Add(pnlButtons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(360, 420);
            // Runs TakeOver only when the form closes with OK; Cancel or closing the window skips
            // it.
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK) TakeOver(); };
        }

        protected void Fill<T>(IEnumerable<T> items, IEnumerable<T> checkedItems)
        {
            // Ticked state uses T's equality; null checkedItems ticks nothing, and checked values
            // that are not among items are ignored.
            var selected = new HashSet<T>(checkedItems ?? Enumerable.Empty<T>());
            foreach (var item in items)
            {
                // Items appear in the order given.
                lstItems.Items.Add(item, selected.Contains(item));
            }
        }

        protected List<T> CheckedItems<T>()
        {
            // Cast requires every checked item to be a T.
            return lstItems.CheckedItems.Cast<T>().ToList();
        }

        /// <summary>
        /// Stores the checked entries (on OK).
        /// </summary>
        protected virtual void TakeOver()
        {
        }
    }
}
