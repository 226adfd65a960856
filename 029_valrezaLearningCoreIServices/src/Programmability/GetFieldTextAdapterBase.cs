/*
 * Turns a field expression into text. Static placeholders such as date parts are tried first.
 * Otherwise an optional "name:format" form is split, the name is resolved to a field name through
 * the IoC field service, and the value comes from the subclass's GetObject or GetTextInternal. The
 * resolved name is left in FieldName, which GetParsedFieldName returns, so read it only after
 * GetText.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Learning.Core.IServices.Programmability
{
    public abstract class GetFieldTextAdapterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GetFieldTextAdapterBase));

        public abstract object GetObject(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null);

        protected abstract string GetTextInternal(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null);

        public string StationName => string.Empty;


        public string GetParsedFieldName()
        {
            return FieldName;
        }

        public string GetText(string fieldNameOrInternalFieldName, ISimpleRecognitionRowResult row = null)
        {
            string str = null;
            // Null or whitespace input returns null and leaves FieldName as it was.
            if (!string.IsNullOrWhiteSpace(fieldNameOrInternalFieldName))
            {
                str = StaticPropertySolver.GetStaticValue(fieldNameOrInternalFieldName);
                if (!string.IsNullOrWhiteSpace(str))
                {
                    // On a static hit, FieldName keeps the raw expression, for example "yyyy".
                    FieldName = fieldNameOrInternalFieldName;
                    return str;
                }

                // Only the first colon splits: "Date:HH:mm" gives the name "Date" and the format
                // "HH:mm". A leading colon (index 0) falls through to the plain branch.
                int length = fieldNameOrInternalFieldName.IndexOf(":");
                string fieldName;
                if (length > 0)
                {
                    fieldName = fieldNameOrInternalFieldName.Substring(0, length);
                    string format = fieldNameOrInternalFieldName.Substring(length + 1);
                    fieldName = GetFieldName(fieldName);
                    if (!string.IsNullOrWhiteSpace(fieldName))
                    {
                        object obj = GetObject(fieldName, row);
                        if (obj != null)
                        {
                            try
                            {
                                // The format becomes a composite format item, for example
                                // "{0:dd.MM.yyyy}". An invalid format throws, and the catch below
                                // handles it.
                                str = string.Format("{0:" + format + "}", obj);
                            }
                            catch (Exception ex)
                            {
                                _log.Error((object)ex);
                                // After logging, the value falls back to ToStringByDefaultFormat
                                // instead of being lost.
                                str = obj.ToStringByDefaultFormat();
                            }
                        }
                    }
                }
                else
                {
                    fieldName = GetFieldName(fieldNameOrInternalFieldName);
                    if (!string.IsNullOrWhiteSpace(fieldName))
                        str = GetTextInternal(fieldName, row);
                }

                // Stored even when no value was found, so FieldName always holds the last name
                // tried.
                FieldName = fieldName;
            }
            return str;
        }

        public string FieldName { get; set; }

        /// <summary>
        /// Tries the exact name, then the internal name, then any display-name translation text,
        /// and returns the matching field's Name. With no service, no match or an exception, the
        /// input comes back unchanged.
        /// </summary>
        private static string GetFieldName(string fieldNameOrInternalFieldName)
        {
            try
            {
                // TryGet gives null when no service is bound, which skips resolution entirely.
                IFieldService fieldService = IoC_Kernel.Kernel.Instance.TryGet<IFieldService>();
                if (fieldService != null)
                {
                    Field field = fieldService.GetField(fieldNameOrInternalFieldName);
                    if (field != null)
                    {
                        return field.Name;
                    }

                    field = fieldService.GetFieldByInternalName(fieldNameOrInternalFieldName);
                    if (field != null)
                    {
                        return field.Name;
                    }

                    // Scans the translations of every field, so cost grows with the number of
                    // fields.
                    field = fieldService.GetFields().FirstOrDefault((x => x.DisplayNameTranslationContainer.Any((y => y.Text == fieldNameOrInternalFieldName))));
                    if (field != null)
                    {
                        return field.Name;
                    }

                    _log.WarnFormat("Feld mit dem Namen '{0}' nicht gefunden! - Use {0} als PropertyToRead", (object)fieldNameOrInternalFieldName);
                }
            }
            catch (Exception ex)
            {
                _log.Error((object)ex);
            }
            return fieldNameOrInternalFieldName;
        }
    }
}
