/*
 * Copies recognized values from one field to another, following a mapping read from the profile,
 * and works for both a RecognitionDocument and a DocumentContainer. Both the target and the source
 * field of each mapping entry are looked up by internal name through the given field service. A
 * non-empty source header value is copied onto the target, and then every line item table gets the
 * same column-to-column copy through UpdateTable. An entry that fails, through an unknown field or
 * any exception, is logged and skipped, and the remaining entries still run.
 */
using System;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;

namespace valreza.Recognition.LearningSolution
{
    public class MappedFieldsWriter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MappedFieldsWriter));

        /// <summary>
        /// Only the three null arguments throw. Any later exception is logged and swallowed, so
        /// callers get no signal that a mapping failed.
        /// </summary>
        public void WriteMappedFields(RecognitionDocument recognitionDocument, IFieldService fieldService, Profile profile)
        {
            if (recognitionDocument == null) throw new ArgumentNullException(nameof(recognitionDocument));
            if (fieldService == null) throw new ArgumentNullException(nameof(fieldService));
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            try
            {
                // Entries have the form target=source. For example, UserDefined2=CurrencyUnit
                // copies CurrencyUnit into UserDefined2.
                var parts = GetMappedFields(profile);

                foreach (var part in parts)
                {
                    try
                    {
                        // An entry without '=' gives a one-element array, so pair[1] throws and
                        // the inner catch logs the entry and skips it. Any text after a second '='
                        // is ignored.
                        var pair = part.Split(new[] { '=' });
                        var sourceFieldName = pair[1].Trim();

                        // The source is resolved first, so a missing source is reported even when
                        // the target is missing as well.
                        var sourceField = fieldService.GetFieldByInternalName(sourceFieldName);
                        if (sourceField == null)
                        {
                            _log.Error(sourceFieldName + " existiert nicht als Feld mit diesem InternalName");
                            continue;
                        }

                        var targetFieldName = pair[0].Trim();
                        var targetField = fieldService.GetFieldByInternalName(targetFieldName);
                        if (targetField == null)
                        {
                            _log.Error(targetFieldName + " existiert nicht als Feld mit diesem InternalName");
                            continue;
                        }

                        {
                            var copy = recognitionDocument.GetFinalResult(sourceField);
                            // A missing or empty source leaves the target header result as it was
                            // instead of clearing it. The target result is only fetched or created
                            // when there is a value to copy.
                            if (copy != null && !copy.IsEmpty)
                            {
                                // Every listed property is overwritten, so whatever the target
                                // held before is replaced as a whole.
                                var set = recognitionDocument.GetOrCreateFinalResult(targetField);
                                set.InternalValue = copy.InternalValue;
                                set.Text = copy.Text;
                                set.Page = copy.Page;
                                set.Region = copy.Region;
                                set.RecognitionSource = copy.RecognitionSource;
                                set.IsLineItemResult = copy.IsLineItemResult;
                                set.Validity = copy.Validity.Copy();
                            }

                            // Tables are updated even when the header value was empty, so line
                            // item columns are mapped on their own.
                            foreach (var table in recognitionDocument.DataTables)
                            {
                                UpdateTable(table, sourceField, targetField);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            
        }

        /// <summary>
        /// The same mapping walk for a DocumentContainer, where document fields are reached by
        /// internal name, name and id. This overload does not copy IsLineItemResult.
        /// </summary>
        public void WriteMappedFields(DocumentContainer recognitionDocument, IFieldService fieldService, Profile profile)
        {
            if (recognitionDocument == null) throw new ArgumentNullException(nameof(recognitionDocument));
            if (fieldService == null) throw new ArgumentNullException(nameof(fieldService));
            if (profile == null) throw new ArgumentNullException(nameof(profile));
            try
            {
                var parts = GetMappedFields(profile);

                foreach (var part in parts)
                {
                    try
                    {
                        var pair = part.Split(new[] { '=' });
                        var sourceFieldName = pair[1].Trim();

                        var sourceField = fieldService.GetFieldByInternalName(sourceFieldName);
                        if (sourceField == null)
                        {
                            _log.Error(sourceFieldName + " existiert nicht als Feld mit diesem InternalName");
                            continue;
                        }

                        var targetFieldName = pair[0].Trim();
                        var targetField = fieldService.GetFieldByInternalName(targetFieldName);
                        if (targetField == null)
                        {
                            _log.Error(targetFieldName + " existiert nicht als Feld mit diesem InternalName");
                            continue;
                        }

                        {
                            // The source is fetched through GetOrCreateDocumentField. The IsEmpty
                            // test is what decides whether anything gets copied.
                            var copy = recognitionDocument.GetOrCreateDocumentField(sourceField.InternalName, sourceField.Name,sourceField.Id);
                            if (copy != null && !copy.IsEmpty)
                            {
                                var set = recognitionDocument.GetOrCreateDocumentField(targetField.InternalName, targetField.Name, targetField.Id);
                                set.InternalValue = copy.InternalValue;
                                set.Text = copy.Text;
                                set.Page = copy.Page;
                                set.Region = copy.Region;
                                set.RecognitionSource = copy.RecognitionSource;
                                set.Validity = copy.Validity.Copy();
                            }

                            // Here the tables are the values of the LineItemData dictionary.
                            foreach (var table in recognitionDocument.LineItemData.Values)
                            {
                                UpdateTable(table, sourceField, targetField);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

        }

        /// <summary>
        /// Returns the profile's MappedFields setting, or an empty array when it is unset. Only a
        /// profile whose DisplayName is exactly FMS falls back to a single built-in entry when the
        /// setting is empty.
        /// </summary>
        private static string[] GetMappedFields(Profile profile)
        {
            var parts = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MappedFields, Array.Empty<string>());
            if (!parts.Any())
            {
                //Hack: irgendwie sind die Kunden an denen wir Feldmapping brauchen immer gleich nummeriert
                if (profile.DisplayName == "FMS")
                {
                    parts = new[] { "UserDefined2=CurrencyUnit" };
                }
            }

            return parts;
        }

        /// <summary>
        /// Copies cell by cell within one table. If either the source field or the target field has
        /// no column in this table, the table is left as it is.
        /// </summary>
        private static void UpdateTable(LineItemDataTable table, Field sourceField, Field targetField)
        {
            var sourceColumns = table.Columns.GetColumnByInternalNameOfField(sourceField.InternalName);
            if (sourceColumns != null)
            {
                var targetColumn = table.Columns.GetColumnByInternalNameOfField(targetField.InternalName);
                if (targetColumn != null)
                {
                    // Rows whose source cell is missing or empty keep whatever target cell they
                    // had. Every other row gets a target cell, created if absent, and that cell is
                    // overwritten.
                    foreach (var row in table.Rows)
                    {
                        var cell = row.GetCellByColumn(sourceColumns);
                        if (cell != null && cell.RecognitionResult != null && !cell.RecognitionResult.IsEmpty)
                        {
                            var set = row.GetOrCreateCell(targetColumn);
                            set.InternalValue = cell.InternalValue;
                            set.Text = cell.Text;
                            set.Page = cell.Page;
                            set.Region = cell.Region;
                            set.RecognitionSource = cell.RecognitionSource;
                            set.IsLineItemResult = cell.IsLineItemResult;
                            set.Validity = cell.Validity.Copy();
                        }
                    }
                }
            }
        }
    }
}
