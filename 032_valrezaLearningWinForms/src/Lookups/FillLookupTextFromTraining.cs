using System.Linq;
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;

namespace valreza.Learning.WinForms.Lookups
{
    /// <summary>
    /// Klasse übtimmt den Wert, der bei einer Lookup-Befüllung aus dem Training gesetzt werden soll.
    /// Diese Klasse ist von aussen erreichbar
    /// </summary>
    public class FillLookupTextFromTraining
    {
        /// <summary>
        ///Die Methode GetValueFromCompletedField bestimmt den Wert, der 
        ///bei dem Lookup gesetzt werden soll.
        /// </summary>
        /// <param name="e">
        /// Aktuell aufgerufenes Event aus der Trainings-Completion.
        /// Die benötigten Informationen sind, die TableId und RowId
        /// </param>
        /// <param name="fieldId">
        /// Die Variable fieldid gibt den Wert an, wonach im
        /// Completion-Programmablilty-Interface gesucht werden soll.
        /// </param>
        /// <param name="completionProgrammability">
        /// Das Completion-Programmability(ICompletionProgrammability)-Interface
        /// liefert den Wert in der Datenbank vom Completion-Training zurück.
        /// </param>
        public string GetValueFromCompletedField(OnLookupTableForTrainingChosenEventArgs e, int fieldId, ICompletionProgrammability completionProgrammability)
        {

            // Stays null when no completion interface is given, which makes the method return an
            // empty string.
            object value = null;
            if (completionProgrammability != null)
            {
                // Looks up the trained value of the field by row and table from the chosen lookup
                // event.
                value = completionProgrammability.GetFieldValue(fieldId, e.RowId, e.TableId);
            }

            if (value != null)
            {

                // Value rows return their Key rather than their string form, so the lookup is
                // filled with the key.
                if (value is valreza.CaptureThis.Common.Recognition.IValueRow)
                {
                    return (value as valreza.CaptureThis.Common.Recognition.IValueRow).Key;
                }
                else
                    return value.ToString();

            }
            else
                return "";
        }
    }
}
