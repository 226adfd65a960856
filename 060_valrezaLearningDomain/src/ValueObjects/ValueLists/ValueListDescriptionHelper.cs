/*
 * Looks up a column description by column type, falling back to the first match, with a warning
 * logged once per distinct message, when several columns share the type and the single-match
 * lookup yields nothing.
 */
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    public static class ValueListDescriptionHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueListDescriptionHelper));

        /// <summary>
        /// Shared by all calls; a warning is logged only when its text differs from the previous
        /// one, so a repeated duplicate doesn't flood the log.
        /// </summary>
        private static string _lastError = string.Empty;

        public static ValueListColumnDescription GetByColumnType(this ValueListDescription description, ValueListColumnType type)
        {
            ValueListColumnDescription valueListColumnDescription = null;
            valueListColumnDescription = description.ValueListColumnDescriptions.SingleOrDefaultSilent(x => x.ValueListColumnType == type);

            //quick "fix" -> needed by some old valueLists
            if (valueListColumnDescription == null)
            {
                // Reached only when the single lookup yielded null; with zero matches the result
                // stays null, with several the first is taken.
                var matches = description.ValueListColumnDescriptions.Where(x => x.ValueListColumnType == type);
                if (matches.Count() > 1)
                {
                    var msg = string.Format("Achtung es gibt mehrere mögliche Spalten für {0} ({1})",type, string.Join(",", matches.Select(x => x.ColumnName)));
                    if (_lastError != msg)
                    {
                        _log.WarnFormat(msg);
                        _lastError = msg;
                    }
                    valueListColumnDescription = matches.FirstOrDefault();
                }
            }

            return valueListColumnDescription;
        }
    }
}
