/*
 * Copies values from a matched value-list row into the document fields that the list's columns
 * reference. Each recognition result qualifies if its internal value is a non-dummy IValueRow and
 * its field is a value-list field. For every column of such a result that names a reference
 * target, the target result is found by name or created through the document. The column's cell is
 * parsed with the field format parser and written only if the target's text is empty, taking page
 * and region from the source field. Errors are caught per column, per result and for the whole
 * pass, so a failure skips only that unit.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.Recognition.LearningSolution
{
    public class SetFieldOrCellByValueListEntry
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SetFieldOrCellByValueListEntry));

        public void SetFieldsByValueLists(RecognitionContainer container)
        {
            RecognitionDocument document = container.RecognitionDocument;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {

                IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // The results are copied to a list first, so results added later by
                // GetOrCreateFinalResult do not disturb this loop and are not visited themselves.
                List<RecognitionResult> recognitionResults = document.Results.Values.ToList();

                for (int i = 0; i < recognitionResults.Count; i++)
                {
                    RecognitionResult fieldResult = recognitionResults[i];

                    try
                    {
                        IValueRow valueRowInfo = fieldResult.InternalValue as IValueRow;
                        if (valueRowInfo == null)
                            continue;
                        if (valueRowInfo.IsDummy)
                            continue;

                        // A FieldId of zero or less has no field definition to look up, so such
                        // results are skipped.
                        if (!(fieldResult.FieldId > 0))
                            continue;

                        valreza.Learning.Domain.Entities.Recognition.Field field = fieldService.GetField(fieldResult.FieldId);
                        if (!field.IsValueList)
                            continue;

                        // Single throws unless the field has exactly one value list; the
                        // per-result catch then logs it and moves on to the next result.
                        IValueList valueList = field.ValueLists.Single();

                        // Only columns that name a reference target take part; the others are
                        // display-only for this purpose.
                        List<ValueListColumnDescription> valueListColumnDescriptions =
                         valueList.ValueListDescription.ValueListColumnDescriptions.Where(x => !string.IsNullOrWhiteSpace(x.ReferenceTargetFieldName)).ToList();

                        if (valueListColumnDescriptions.Any())
                        {
                            foreach (ValueListColumnDescription description in valueListColumnDescriptions)
                            {
                                try
                                {
                                    string valueReferenceTargetFieldName = description.ReferenceTargetFieldName;

                                    if (string.IsNullOrWhiteSpace(valueReferenceTargetFieldName))
                                        continue;

                                    _log.InfoFormat("Set {0} by {1} of {2}!", valueReferenceTargetFieldName, valueRowInfo, fieldResult.FieldName);

                                    // The target is matched against either its internal name or
                                    // its field name, and the first match in dictionary order
                                    // wins.
                                    RecognitionResult referenceFieldResult =
                                        document.Results.Values.FirstOrDefault(x => x.InternalNameOfField == valueReferenceTargetFieldName
                                            || x.FieldName == valueReferenceTargetFieldName);


                                    // REFERENCE TARGET FIELD
                                    valreza.Learning.Domain.Entities.Recognition.Field referencedFieldInfo = null;
                                    // The field definition is resolved in this order: the matched
                                    // result's own FieldId, then TryGetField by name, then
                                    // GetFieldByInternalName. The first non-null one is used.
                                    if (referenceFieldResult != null && referenceFieldResult.FieldId > 0)
                                    {
                                        referencedFieldInfo = fieldService.GetField(referenceFieldResult.FieldId);

                                    }
                                    if (referencedFieldInfo == null)
                                    {
                                        referencedFieldInfo =
                                             fieldService.TryGetField(valueReferenceTargetFieldName) ?? fieldService.GetFieldByInternalName(valueReferenceTargetFieldName);
                                    }

                                    // A name that resolves to no field definition at all skips
                                    // this column.
                                    if (referencedFieldInfo == null)
                                    {
                                        continue;
                                    }

                                    // A target that was not recognized yet gets a result created
                                    // from its field definition, so it can be filled from the
                                    // list.
                                    if (referenceFieldResult == null)
                                    {
                                        referenceFieldResult = document.GetOrCreateFinalResult(referencedFieldInfo);
                                    }

                                    if (referenceFieldResult != null)
                                    {
                                        // Existing text is never overwritten: a target already
                                        // holding "4711" stays as it is, and only empty or
                                        // whitespace targets are filled.
                                        if (string.IsNullOrWhiteSpace(referenceFieldResult.Text))
                                        {
                                            // A column described in the list but absent from this
                                            // row's data is logged and skipped, and the debugger
                                            // breaks here once if one is attached.
                                            if (!valueRowInfo.RowData.ContainsKey(description.ColumnName))
                                            {
                                                _log.WarnFormat("");
                                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(string.Format("Spalte {0} nicht vorhanden!", description.ColumnName));
                                                continue;
                                            }

                                            // A null or blank cell yields nothing to parse, so the
                                            // target stays empty.
                                            string stringValue = valueRowInfo.RowData[description.ColumnName]?.ToString();
                                            if (!string.IsNullOrWhiteSpace(stringValue))
                                            {
                                                int clientId = document.ClientId;
                                                var origParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                                                // The cell text is parsed against the target field's
                                                // format using the document's client id; unmatched
                                                // text is logged and not written.
                                                ParseResult result = origParser.Parse(referencedFieldInfo, stringValue, clientId);
                                                if (!result.Matched)
                                                {
                                                    _log.WarnFormat("{0} konnte nicht für {1} umgewandelt werden!", stringValue, referencedFieldInfo.DisplayName);
                                                    continue;
                                                }
                                                // Page and region are copied from the source field,
                                                // so the filled value points at the location where
                                                // the value-list entry was recognized.
                                                referenceFieldResult.Set(result.ParsedText, result.ParsedValue);
                                                referenceFieldResult.Page = fieldResult.Page;
                                                referenceFieldResult.Region = fieldResult.Region;
                                                _log.InfoFormat("{0} wurde für {1} gesetzt!", result.ParsedText, referencedFieldInfo.DisplayName);
                                                referenceFieldResult.RecognitionSource = fieldResult.RecognitionSource;
                                                // The value's recognition source ends as
                                                // ValueListReference, which marks it as derived from
                                                // the list rather than read directly.
                                                referenceFieldResult.RecognitionSource = RecognitionSource.ValueListReference;

                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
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
            // The timing is logged after the try, so it is written even when the pass failed.
            sw.Stop();
            _log.InfoFormat("SetFieldsByValueLists in {0}ms ", sw.ElapsedMilliseconds);
        }

    }
}
