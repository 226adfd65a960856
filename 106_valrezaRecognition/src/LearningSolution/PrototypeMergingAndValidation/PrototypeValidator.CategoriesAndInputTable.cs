/*
 * Turns the recognition results of a document into validation containers, validates them, and
 * picks one container per document through a fixed cascade of recognition sources. It then writes
 * the chosen container's fields and line-item status back into the document. In the final pass it
 * can also reset unsafe, non-learning amount results once a computed Gross is safe. Line-item
 * tables become ValidationInputTable rows through CreateInputTableFromLineItemTable. That method
 * parses each cell with GetParsedValueForColumn, which also rewrites the cell's text, value and
 * matched formats as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Validation;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using Ninject;
using pre = valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public partial class PrototypeValidator
    {
        /// <summary>
        /// Returns the chosen validated container, or preFilledContainer unchanged when no
        /// containers could be built. Only the chosen container is written into the document; the
        /// others are discarded.
        /// </summary>
        private ValidationInputContainer Validate(RecognitionDocument document, ValidationCategory validationCategory, ValidationInputContainer preFilledContainer, Profile profile, bool final, int clientId, params RecognitionSource[] recognitionSources)
        {
            SetNetTotal(document);
            var containers = CreateValidationInputContainers(document, preFilledContainer, recognitionSources, profile, final);

            ValidationInputContainer result;
            if (containers != null && containers.Any())
            {
                foreach (var container in containers)
                {
                    // IsFinal is set before the line items are filled, and the same flag is passed
                    // on to FillLineItemsInInputContainer.
                    container.IsFinal = final;

                    FillLineItemsInInputContainer(document, container, final);

                    UpdateDisplayNames(container);
                }

                // Each container is validated for the one category and then sorted by FieldSource.
                // Because LINQ ordering is stable, each FirstOrDefault/First below picks the
                // lowest FieldSource among equally ranked candidates.
                var validatedContainers = containers.Select(item => _executer.Validate(item, validationCategory)).OrderBy(c => c.FieldSource).ToList();

                if (validatedContainers.Any())
                {
                    foreach (var container in validatedContainers)
                    {
                        // These counts must be computed after validation, because every later
                        // selection step ranks containers by them.
                        container.SafeFieldCount = container.GetSafeFieldCountFor(validationCategory);
                        container.SafeAmountFieldCount = container.GetSafeFieldCountForAmount();
                    }

                    //1. Niedrig + Gross Ok
                    var finalContainer = validatedContainers.FirstOrDefault(x => x.FieldSource == RecognitionSource.Lowio && x.GrossTotal.Validity.IsSafe());

                    // Second step: it applies only when no Lowio container has a safe gross. Any
                    // Lowio container with at least one non-empty amount field is enough for Lowio
                    // to win. For example, Lowio with an unsafe gross and one filled amount beats
                    // an AI container whose gross is safe.
                    if (finalContainer == null)
                    {
                        //2. Niedrig + Effizienteste Felder
                        if (validatedContainers.Any(x => x.FieldSource == RecognitionSource.Lowio && x.GetAmountFields().Any(y => y.IsEmpty == false)))
                        {
                            // Lowio containers are ranked by safe field count, then by safe amount
                            // count. With 4/1 against 4/2, the 4/2 container is chosen.
                            var lowContainer = validatedContainers.Where(x => x.FieldSource == RecognitionSource.Lowio).OrderByDescending(v => v.SafeFieldCount).ThenByDescending(v => v.SafeAmountFieldCount);
                            finalContainer = lowContainer.First();
                        }
                        else
                        {
                            //3. KI + Gross Ok
                            finalContainer = validatedContainers.FirstOrDefault(x => x.FieldSource == RecognitionSource.AI && x.GrossTotal.Validity.IsSafe());

                            // Last step: every container competes, whatever its source, once
                            // neither Lowio nor AI produced a usable result.
                            if (finalContainer == null)
                            {
                                //4. Effizienteste Felder

                                var orderedRecognitionSourcesByPriority = profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

                                // A tie on both counts is broken by the profile's source priority
                                // list, where a lower index wins. For example, AI 5/2 and Lowio
                                // 5/2 are resolved by whichever source appears first in
                                // OrderedRecognitionSourcesByPriority.
                                var pevtioContainers = validatedContainers.OrderByDescending(v => v.SafeFieldCount).ThenByDescending(v => v.SafeAmountFieldCount).ThenBy(v => v.FieldSource.GetPrioIndex(orderedRecognitionSourcesByPriority));

                                finalContainer = pevtioContainers.First();
                            }
                        }
                    }

                    _log.InfoFormat("Verwende Ergebnisse aus {0} > Brutto: {1}", finalContainer.FieldSource, finalContainer.GrossTotal);
                    if (_log.IsDebugEnabled && finalContainer.SafeFieldCount <= 0)
                    {
                        _log.DebugFormat("Es sind KEINE sicheren Felder vorhanden!");
                    }

                    // Fields are written before the reset step, so
                    // RemoveWrongFFValuesIfLearningIsSafe sees the final results that were just
                    // written.
                    WriteAllFieldsToDocument(finalContainer, document, profile, final);

                    if (final)
                    {
                        // The reset of unsafe amount values runs only in the final pass.
                        this.RemoveWrongFFValuesIfLearningIsSafe(document, profile);
                    }

                    WriteLineItemStatusToDocument(finalContainer, document, clientId, final);

                    result = finalContainer;
                }
                else
                {
                    result = preFilledContainer;
                }
            }
            else
            {
                result = preFilledContainer;
            }


            return result;
        }

        /// <summary>
        /// Gives each field the display name registered for its internal name in the field service,
        /// or the internal name itself when none is registered. Fields named "Doctype" keep
        /// whatever display name they already have.
        /// </summary>
        private static void UpdateDisplayNames(ValidationInputContainer input)
        {
            var allFields = input.GetAllFields();

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            foreach (var field in allFields)
            {
                var internalName = field.Name;

                if (internalName == "Doctype")
                {
                    continue;
                }

                var saFieldContext = fieldService.GetFieldByInternalName(internalName);

                if (saFieldContext != null)
                {
                    field.DisplayName = saFieldContext.DisplayName;
                }
                else {

                    field.DisplayName = internalName;
                }
            }
        }

        /// <summary>
        /// Runs only when the profile setting is on; a missing setting counts as on. Any exception
        /// is logged and swallowed, so a failure midway can leave some amount fields reset and
        /// others not.
        /// </summary>
        private void RemoveWrongFFValuesIfLearningIsSafe(RecognitionDocument document, Profile profile)
        {
            try
            {
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.VALIDATION_RESET_WRONG_NON_LEARNING_RESULTS_IF_GROSS_IS_SAFE, true))
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                    var field = fieldService.GetFieldByInternalName("Gross");

                    RecognitionResult grossResult = null;

                    if (field != null)
                    {
                        // The final Gross result is preferred; otherwise the first safe Gross
                        // result from the training data is used.
                        grossResult = document.GetFinalResult(field) ?? document.XmlTrainingData.GetAllRecognitionResultsByFieldId(field.Id).FirstOrDefault(item => item.Validity.IsSafe());
                    }

                    if (grossResult == null)
                    {
                        return;
                    }

                    // Gross counts as safe only if its validity is safe, was computed, and came
                    // either from summing line items or from a learning source. A safe Gross that
                    // was merely recognized does not qualify.
                    bool isGrossSafe = grossResult.Validity.IsSafe() && grossResult.Validity.Source == ValiditySource.Computed
                                  && (grossResult.RecognitionSource == RecognitionSource.SumByLineItems || grossResult.RecognitionSource.IsLearning());

                    if (!isGrossSafe)
                    {
                        _log.InfoFormat("Gross is not safe!");
                        return;
                    }

                    _log.InfoFormat("Gross is safe: {0}", grossResult);

                    // Only the amount-typed entries of _fieldsToInput are considered.
                    var amountFields = _fieldsToInput.Where(x => x.Value.IsAmountType()).Select(x => x.Value).ToList();

                    foreach (var field2 in amountFields)
                    {
                        var result = document.GetFinalResult(field2);

                        // Learning results are never touched, and safe non-learning results are
                        // kept as well.
                        if ((result != null) && (!result.RecognitionSource.IsLearning()))
                        {

                            if (result.Validity.IsSafe())
                            {
                                continue;
                            }

                            _log.InfoFormat("Reset {0}", result);

                            result.Reset();

                            // Besides the final result, the field's unsafe, non-learning
                            // candidates in the default mapping data are reset too.
                            var resultsNotSafeAndNotLearning = document.XmlDefaultMappingData.GetAllRecognitionResultsByFieldId(field2.Id)
                                                   .Where(item => !item.Validity.IsSafe() && !item.RecognitionSource.IsLearning());

                            foreach (var notSafeAndNotLearning in resultsNotSafeAndNotLearning)
                            {
                                notSafeAndNotLearning.Reset();
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {

                _log.Error(ex);
            }
        }

        private static void SetNetTotal(RecognitionDocument document)
        {
        }

        private void WriteAllFieldsToDocument(ValidationInputContainer container, RecognitionDocument document, Profile profile, bool final)
        {
            this.WriteFields(container, document, profile, final);
            this.WriteMappedFields(container, document, profile, final);
        }

        /// <summary>
        /// Upper-cases the profile name and maps it to exactly one category. An unknown name throws
        /// NotSupportedException carrying the upper-cased name, and a null name fails already at
        /// ToUpper.
        /// </summary>
        private static List<ValidationCategory> GetValidationsToExecute(string profileName)
        {
            profileName = profileName.ToUpper();

            var validationsList = new List<ValidationCategory>();

            if (profileName == ProfileNameConstants.BUCHHALTUNG)
            {
                validationsList.Add(ValidationCategory.Buchhaltung);
            }
            else if (profileName == ProfileNameConstants.ZAHLUNGSAVIS)
            {
                validationsList.Add(ValidationCategory.Zahlungsavis);
            }
            else if (profileName == ProfileNameConstants.POSTVERTEILER)
            {
                validationsList.Add(ValidationCategory.Postverteiler);
            }
            else
            {
                throw new NotSupportedException(profileName);
            }

            return validationsList;
        }

        /// <summary>
        /// A null table yields an empty ValidationInputTable with default values. If no linked
        /// line-item table can be resolved, the result gets a placeholder name and no rows.
        /// </summary>
        public ValidationInputTable CreateInputTableFromLineItemTable(LineItemDataTable table, int clientId)
        {
            var retVal = new ValidationInputTable();

            if (table != null)
            {
                retVal.Identity = table.Identity;
                retVal.RecognitionSource = table.RecognitionSource;

                var linkedLineItemTable = table.LinkedLineItemTable as LineItemTable;

                // When the data table carries no linked table object, it is loaded by TableId, but
                // only for positive ids.
                if (linkedLineItemTable == null && table.TableId > 0)
                {
                    var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                    linkedLineItemTable = lineItemService.GetTable(table.TableId);
                }

                if (linkedLineItemTable != null)
                {
                    retVal.Name = linkedLineItemTable.InternalName;

                    var lineItemTypeService = IoC_Kernel.Kernel.Instance.Get<ILineItemTypeService>();
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                    foreach (var row in table.Rows)
                    {
                        var linkedRowType = lineItemTypeService.GetLineItemType(row.LineItemTypeId);

                        // Rows whose type resolves to anything other than "Data" are skipped. Rows
                        // with an unknown type id (null type) are kept.
                        if (linkedRowType != null && linkedRowType.InternalName != "Data")
                        {
                            continue;
                        }

                        var retValRow = new ValidationInputRow(row.Id);

                        try
                        {
                            var recognitionSource = row.RecognitionSource;

                            // The cells come from ValidationInputRow itself, so the set of columns
                            // is fixed by that row type and not by the source table.
                            List<ISimpleValidationInputField> cells = retValRow.GetCells();

                            foreach (var inputField in cells)
                            {
                                inputField.BeginInitialisation();
                                try
                                {
                                    // A cell name is looked up first among the table's columns and
                                    // then among the global fields, so a table column overrides a
                                    // global field with the same internal name.
                                    var matchingColumn = linkedLineItemTable.GetColumnByInternalName(inputField.Name) ??
                                                    fieldService.GetFieldByInternalName(inputField.Name);

                                    if (matchingColumn != null)
                                    {

                                        inputField.DisplayName = matchingColumn.DisplayName;

                                        ValidityContainer columnValidity;
                                        // GetParsedValueForColumn may also rewrite the source
                                        // cell's text and internal value while producing this
                                        // value.
                                        var cellValue = GetParsedValueForColumn(row, matchingColumn, out columnValidity, clientId);
                                        inputField.Value = cellValue;

                                        // The setter can refuse a value of the wrong type; reading
                                        // back null after a non-null assignment detects that case,
                                        // which is logged.
                                        if (cellValue != null && inputField.Value == null)
                                        {
                                            _log.ErrorFormat("Schreiben von {0} nach {1} ist fehlgeschlagen!", cellValue, retValRow.RowDisplayText);
                                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(string.Format("Umwandlung für {0} muss geprüft werden", matchingColumn));
                                        }
                                        else
                                        {
                                            // Only the user-validated state marks the cell as user
                                            // input; any other validity leaves it false.
                                            inputField.IsUserInput = columnValidity == ValidityContainer.ValidatedByUser;

                                            if (!inputField.IsEmpty)
                                            {
                                                inputField.RecognitionSource = recognitionSource;
                                            }
                                            else
                                            {
                                                // Empty cells are tagged DataNotFound instead of the
                                                // row's source.
                                                inputField.RecognitionSource = RecognitionSource.DataNotFound;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _log.DebugFormat("Field with InternalName " + inputField.Name + " not found!");
                                    }

                                    // Clears change tracking so that values set during
                                    // initialisation are not reported as changes.
                                    inputField.ResetChangedProperties();
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
                                // EndInitialisation also runs after a failure in the block above,
                                // because that catch swallows the exception.
                                inputField.EndInitialisation();
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }

                        // The row is added even if filling its cells threw, so it may be only
                        // partly filled.
                        retVal.Rows.Add(retValRow);
                    }
                }
                else
                {
                    retVal.Name = "No InternalName defined!";
                }
            }

            return retVal;
        }

        /// <summary>
        /// Resolves a cell value in a fixed order: typed internal values (decimal, double,
        /// DateTime) are returned directly; otherwise the text is parsed. Failing that, the
        /// unparsed internal value is returned, then the trimmed text, then null. validityState is
        /// always assigned, taken from the cell when the column exists.
        /// </summary>
        private object GetParsedValueForColumn(LineItemDataRow row, Field field, out ValidityContainer validityState, int clientId)
        {

            if (row == null) throw new ArgumentNullException("row");

            // A missing column returns null with a fresh ValidityContainer.
            var cell = row.ContainsColumn(field.Name) ? row[field.Name] : null;

            if (cell != null)
            {
                // The cell's FieldId is overwritten with the matched field's id; the completion
                // service call further down relies on it.
                cell.FieldId = field.Id;

                try
                {
                    var sourceText = cell.Text;
                    validityState = cell.Validity;

                    if (cell.InternalValue != null)
                    {
                        var lowIoTermRow = cell.InternalValue as IValueRow;
                        if (lowIoTermRow != null)
                        {
                            // For value-list rows, the row's Key is parsed instead of the cell
                            // text.
                            sourceText = lowIoTermRow.Key;
                        }
                        else
                        {
                            switch (cell.InternalValue)
                            {
                                case decimal decimalValue:
                                    return decimalValue;
                                case double doubleValue:
                                    return doubleValue;
                                case DateTime dateTimeValue:
                                    return dateTimeValue;
                                default:
                                    {
                                        // Other internal values are turned into text and parsed
                                        // like the cell text.
                                        sourceText = cell.InternalValue.ToStringByDefaultFormat();
                                        break;
                                    }
                            }

                        }
                    }

                    var parser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();

                    var parseResult = parser.Parse(field, sourceText, clientId);

                    if (cell.InternalValue is valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow)
                    {
                        // A ValueRow internal value replaces the parser's value, so the cell keeps
                        // the row object itself.
                        parseResult.ParsedValue = (cell.InternalValue as valreza.Learning.Domain.ValueObjects.ValueLists.ValueRow);
                    }

                    if (parseResult.Matched)
                    {
                        // Both operands are object, so this is a reference comparison. In the
                        // ValueRow case they are the same instance, and the cell's text and
                        // formats stay untouched.
                        if (cell.InternalValue != parseResult.ParsedValue)
                        {
                            var completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

                            var parsedText = completionFieldBehaviorService.GetFormatedText(cell.FieldId, row.DataTable.TableId, RecognitionRole.INVALID, parseResult.ParsedValue);

                            // Falls back to the parser's own text when the completion service
                            // returns no formatted text.
                            if (string.IsNullOrWhiteSpace(parsedText))
                            {
                                parsedText = parseResult.ParsedText;
                            }

                            cell.Text = parsedText;
                            cell.InternalValue = parseResult.ParsedValue;

                            cell.MatchedFormats = parseResult.MatchedFormatIds.ToList();
                        }
                        return cell.InternalValue;
                    }

                    if (cell.InternalValue != null)
                    {
                        _log.InfoFormat("Interner Wert für '{0}' in Zeile '{1}' konnte nicht umgewandelt werden. Es wird der Text Wert '{2}' verwendet!", field.Name, row.Index, sourceText);

                        // Parsing failed, but the existing internal value is still returned
                        // unchanged.
                        return cell.InternalValue;

                    }

                    if (!string.IsNullOrWhiteSpace(sourceText))
                    {
                        _log.WarnFormat("Interner Wert für '{0}' in Zeile '{1}' konnte nicht umgewandelt werden. Es wird der Text Wert '{2}' verwendet!", field.Name, row.Index, sourceText);

                        // Only text is left at this point; for example "  12,50 " comes back as
                        // the string "12,50", not as a number.
                        return sourceText.Trim();
                    }

                    return null;

                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            else
            {
                _log.DebugFormat("Column '{0}' not found!", field.Name);
            }

            // Exceptions from the block above also end here, so validityState is reset to a new
            // container even if the cell's validity was read.
            validityState = new ValidityContainer();

            return null;

        }

    }
}
