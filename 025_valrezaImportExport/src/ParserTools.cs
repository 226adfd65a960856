/*
 * Reads document fields and line-item cells for export and converts their values to a requested
 * type, falling back to the displayed text when no internal value was set. Conversion errors
 * inside the readers are caught, logged and turned into default(T). All readers funnel into
 * InternalValueParserForExport, which handles strings itself, passes other types to GenericParser
 * and drops dates outside the allowed range.
 */
namespace valreza.ImportExport
{
    using System;

    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Parser;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Workflow.Core;

    public static class ParserTools
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ParserTools));

        /// <summary>
        /// A field that is missing, or a lookup that throws, is reported as wrong by calculation
        /// rather than as absent.
        /// </summary>
        public static ValidityContainer GetValidityContainer(this DocumentContainer doc, string fieldName)
        {
            try
            {
                if (doc.FieldCollection.TryGetValue(fieldName, out var _documentField))
                {
                    return _documentField.Validity;
                }
                return ValidityContainer.WrongByCalculation;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                return ValidityContainer.WrongByCalculation;
            }
        }

        /// <summary>
        /// Gets the value to export from a document-field by internal name
        /// - gets internalValue or text from document-field
        /// - tries to convert the internalValue to a given type
        /// </summary>
        public static T GetFieldValueForExport<T>(this DocumentContainer doc, string fieldName)
        {
            try
            {
                // An unknown field name yields default(T), e.g. null for string or 0 for int.
                if (doc.FieldCollection.TryGetValue(fieldName, out var documentField))
                {
                    return GetFieldValueForExport<T>(documentField);
                }

                return default(T);
            }
            catch (Exception exception)
            {
                _log.ErrorFormat("{0}: at {1} ", exception.Message, fieldName);
                return default(T);
            }
        }

        /// <summary>
        /// Gets the value to export from a document-field 
        /// - gets internalValue or text from document-field
        /// - tries to convert the internalValue to a given type
        /// </summary>
        public static T GetFieldValueForExport<T>(this DocumentField documentField)
        {
            // Read before the try block so the value is available to the error log.
            var internalValue = documentField.InternalValue;
            try
            {
                // Whitespace-only text does not count; the field then converts as null and yields
                // default(T).
                if (internalValue == null && !string.IsNullOrWhiteSpace(documentField.Text))
                {
                    _log.WarnFormat("InternalValue war nicht gesetzt: {0} verwende: {1}", documentField.FieldName, documentField.Text);
                    internalValue = documentField.Text;
                }

                return (T)InternalValueParserForExport<T>(internalValue);
            }
            catch (Exception exception)
            {
                _log.ErrorFormat("{0}: {1} for {2}", exception.Message, internalValue, documentField.FieldName);
                return default(T);
            }
        }

        /// <summary>
        /// Gets the value to export from a document-cell by columnName
        /// - gets internalValue or text from document-cell
        /// - tries to convert the internalValue to a given type
        /// </summary>
        public static T GetCellValue4Export<T>(this LineItemDataRow row, string columnName)
        {
            object internalValue = null;
            try
            {
                // A missing cell leaves internalValue null, so the result is default(T).
                var cell = row[columnName];
                if (cell != null)
                {
                    internalValue = cell.InternalValue;
                    if (internalValue == null && !string.IsNullOrWhiteSpace(cell.Text))
                    {
                        _log.WarnFormat("InternalValue war nicht gesetzt: {0} verwende: {1}", columnName, cell.Text);
                        internalValue = cell.Text;
                    }
                }

                return (T)InternalValueParserForExport<T>(internalValue);
            }
            catch (Exception exception)
            {
                _log.ErrorFormat("{0}: {1} for {2}", exception.Message, internalValue, columnName);
                return default(T);
            }
        }

        /// <summary>
        /// Tries to convert the internalValue to a given type
        /// </summary>
        public static object InternalValueParserForExport<T>(object internalValue)
        {
            object retVal = internalValue;

            Type targetType = typeof(T);

            // For value types default(T) comes back boxed, e.g. 0 for int, so the callers' (T)
            // cast succeeds.
            if (internalValue == null) return default(T);
            if (internalValue == DBNull.Value) return default(T);
            if (targetType == typeof(string))
            {
                // Values implementing IValueRow export their ExportValue rather than their
                // ToString form.
                retVal = internalValue is IValueRow ? ((IValueRow)internalValue).ExportValue : internalValue?.ToString() ?? "";
            }
            else
            {
                retVal = GenericParser.InternalValueParser<T>(internalValue);
            }

            if (retVal != null)
            {
                // The range test applies to DateTime results of either branch. An out-of-range
                // date becomes null: callers asking for DateTime? get null, while for DateTime the
                // (T) cast of null throws and their catch returns default(DateTime).
                DateTime? validRetValKey = retVal as DateTime?;
                if (validRetValKey.HasValue)
                {
                    if (DateTimeMinMaxHelper.IsDateTimeInValidRange(validRetValKey.Value) == false)
                    {
                        _log.ErrorFormat($"{validRetValKey} is not an allowed Date!");
                        retVal = null;
                    }
                }
            }

            return retVal;
        }
    }
}
