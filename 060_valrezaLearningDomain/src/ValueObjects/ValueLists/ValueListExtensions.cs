/*
 * Decides per column whether a value list column's values feed recognition, and formats a value
 * list's names for log output.
 */
using System.Diagnostics;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    public static class ValueListExtensions
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListExtensions));

        /// <summary>
        /// If the flag UseColumnValueForRecognition is configure it has the highest priority. 
        /// Otherwise we use a hardcoded default.
        /// </summary>
        public static bool UseColumnValueForRecognition(this ValueListColumnDescription valueListColumnDescription, IValueList valueList)
        {
            // Column types flagged as ignored return false first, even when the column's own flag
            // says true.
            if (valueListColumnDescription.ValueListColumnType.IgnoreForRecognitionAndCompletion()) return false;

            var res = false;
            // An explicit UseForColumnValueForRecognition wins; only when it is null do the
            // name-based defaults apply, with names compared exactly and case-sensitively.
            if (valueListColumnDescription.UseForColumnValueForRecognition == null)
            {
                // Key and Value columns of the list named Zahlungskonditionen are excluded by
                // default.
                if (valueList.Name == "Zahlungskonditionen" && (valueListColumnDescription.ValueListColumnType == ValueListColumnType.Key ||
                                                                valueListColumnDescription.ValueListColumnType == ValueListColumnType.Value))
                {
                    res = false;
                }
                else if ((valueList.Name == "Lieferscheinnummer" || valueList.Name == "Bestellnummer" || valueList.Name == "JobNumber")  && valueListColumnDescription.ValueListColumnType == ValueListColumnType.Value)
                {
                    res = false;
                }
                else if (valueListColumnDescription.ValueListColumnType.UseForRecognition())
                {
                    // Reading the default here also mutates the column, setting ConfigRequired to
                    // true, and logs a warning only when a debugger is attached.
                    if (valueListColumnDescription.ConfigRequired != true)
                    {
                        if (Debugger.IsAttached)
                        {
                            _log.WarnFormat("Sollte nicht auftreten -> Konfiguration für {0} Spalte {1} erforderlich!",
                                valueList.Name, valueListColumnDescription.ColumnName);    
                        }
                        valueListColumnDescription.ConfigRequired = true;
                    }

                    res = true;
                }
                else
                {
                    res = false;
                }
            }
            else
            {
                res = valueListColumnDescription.UseForColumnValueForRecognition.Value;
            }
            return res;
        }

        public static string GetFullNameForLog(this IValueList valueList)
        {
            // Example: Displayname "Orders" and InternalName "ord" give "Orders (ord)"; a null
            // part leaves an empty spot.
            return valueList.Displayname + " (" + valueList.InternalName + ")";
        }
    }
}
