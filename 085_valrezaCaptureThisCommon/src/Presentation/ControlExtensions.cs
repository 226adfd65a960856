using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
// ReSharper disable once IdentifierTypo
namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Erweiterungen, um Steuerelemente und Formulare zu verwalten und zu bearbeiten.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Ordnet die untergeordnete Steuerelemente eines angegebenen Steuerelements in der Reihenfolge des Reiter-Index.
        /// </summary>
        //// <param name="parent">Das übergeordnete Steuerelement, dessen untergeordnete Elemente nach dem Reiter-Index geordnet werden sollen.</param>
        public static void OrderChildsByTabIndex(this Control parent)
        {
            // Liste der Child Controls erstellen
            var childs = parent.Controls.OfType<Control>().OrderBy(x => x.TabIndex).ToList();
            // Controls umsortieren
            for (var index = 0; index < childs.Count; index++)
            {
                // Controls are taken in ascending TabIndex order, so index 0 goes to the lowest
                // TabIndex. Equal TabIndex values keep their current relative order, because
                // OrderBy is a stable sort.
                var child = childs[index];
                // The list is a snapshot taken before the loop, so moving children inside the live
                // collection does not disturb the iteration.
                parent.Controls.SetChildIndex(child, index);
            }
        }

        /// <summary>
        /// Aktualisiert die <code>ListBox</code>, indem alle Einträge durch den Einträgen selbst ersetzt, und somit erneut durch die <code>ToString</code>-Methode ausgegeben werden.
        /// </summary>
        /// <param name="listBox">Die zu aktualisierende <code>ListBox</code>.</param>
        /// <remarks>
        /// Dies ist notwendig, wenn die Artikel in der <code>ListBox</code> geändert wurden, und sie erneut durch ihre <code>ToString</code>-Methode ausgegeben werden sollen.
        /// </remarks>
        public static void RefreshToStringItems(this ListBox listBox)
        {
            // The count is read once. The loop only reassigns entries and never adds or removes
            // them, so the count stays valid throughout.
            var count = listBox.Items.Count;
            listBox.SuspendLayout();
            for (var i = 0; i < count; i++)
            {
                // Assigning an item back to its own slot makes the ListBox call ToString again and
                // redraw that entry. Reading the value alone would not refresh the text.
                listBox.Items[i] = listBox.Items[i];
            }
            listBox.ResumeLayout();
        }

        /// <summary>
        /// Setzt die Datenquelle der <c>TextBox</c> in der angegebenen Reihenfolge.
        /// </summary>
        /// <param name="textBox">Die <c>TextBox</c></param>
        /// <param name="data">Die Menge</param>
        public static void SetAutoCompleteSource(this TextBox textBox, IEnumerable<string> data)
        {
            // The items are added to the existing source and nothing is cleared first. Calling
            // this twice keeps the earlier entries and may duplicate them.
            textBox.AutoCompleteCustomSource.AddRange(data.ToArray());
            textBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
        }

        /// <summary>
        /// Innerhalb eines UI-Threads eine bestimmte Aktion ausführen (zB zum Abändern von GUI-Elementen).
        /// </summary>
        /// <param name="control">Das Steuerelement, welches den UI-Thread kontrolliert</param>
        /// <param name="action">Die Aktion, die innerhalb des Aufrufs mittels <code>Control.Invoke</code> ausgeführt werden soll</param>
        public static void RunOnUiThread(this Control control, Action action)
        {
            // When the call comes from another thread, Invoke marshals the action to the thread
            // that owns the handle and blocks until it finishes.
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                // On the owning thread the action runs directly, so any exception reaches the
                // caller without wrapping.
                action();
            }
        }
    }
}
