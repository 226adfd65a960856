/*
 * Decides whether a document satisfies a custom-setting condition on a single field.
 * CheckCondition reads a field id from the condition's Settings and loads that field, the assigned
 * profile and the doctype. It then either checks the field's cells in the linked line-item tables
 * (CheckTable) or checks the header field (CheckField). Both paths prepare the expected value with
 * PrepareCheckValue and pass the comparison to IValueService.
 * InternalCustomSettingsResult.ConditionResults carries found rows and table ids between
 * conditions, so later table checks are narrowed to what earlier ones matched. GetText and
 * GetTextForDataTable build readable text for a condition.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// Abstract base for field conditions; subclasses only decide through CheckAllTableRows whether
    /// a table check needs every row to match or just one.
    /// </summary>
    public abstract class FieldConditionBase : CustomSettingConditionBase
    {
        #region Logger

        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldCondition));

        #endregion Logger

        /// <summary>
        /// Sollen bei Tabellen alle Zeilen die Bedingung erfüllen?
        /// </summary>
        protected abstract bool CheckAllTableRows { get; }

        #region public methods

        /// <summary>
        /// Prüft, ob das in Settings angegebene Feld bzw. die Tabellenzellen dieses Feldes die Bedingung erfüllen.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="customSettingCondition"></param>
        /// <param name="internalResult"></param>
        /// <returns></returns>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition customSettingCondition, InternalCustomSettingsResult internalResult)
        {
            // Any exception thrown while evaluating, including inside CheckField or CheckTable, is
            // logged below and turns into a false result.
            try
            {
                if (customSettingCondition != null)
                {
                    // Settings holds the id of the field to check; an empty value is logged as an
                    // error and the condition fails.
                    if (string.IsNullOrWhiteSpace(customSettingCondition.Settings))
                    {
                        WriteLog(string.Format("Settings für {0} ist nicht definiert!", customSettingCondition), "Error");
                        return false;
                    }

                    int fieldId;
                    // A non-numeric id, an id of zero or less, or an id with no matching field
                    // falls through to the final return false without any log entry.
                    if (int.TryParse(customSettingCondition.Settings, out fieldId))
                    {
                        if (fieldId > 0)
                        {
                            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                            Field field = fieldService.GetField(fieldId);
                            if (field != null)
                            {
                                // A condition without CheckType is rejected here, although the
                                // comparison type itself is read from RuleName further down.
                                if (string.IsNullOrWhiteSpace(customSettingCondition.CheckType))
                                {
                                    WriteLog(TranslationKeys.Pruefung_p0_kein_Vergleichstyp, [field.InternalName], "Error", "AE", DocumentIssueConstants.AE_ResolveAction_1);
                                    return false;
                                }

                                // Supplier-related fields are never looked up in tables
                                // (linkedTables stays empty for them) and, like the other special
                                // conditions, return their result without a success or failure
                                // log.
                                bool isSupplierCondition = field.InternalName == "SenderGroup"
                                                           || field.InternalName == "Dokumentenabsender"
                                                           || field.InternalName == "DocumentSenderFingerprint"
                                                           || field.InternalName == "SupplierRefId"
                                                           || field.InternalName == "SenderNumber2" // ExternalNumber Absender
                                                           || field.InternalName == "PersonalAccount"; // Kontoinhaber beim Lieferanten wird als Lieferant mit Ausnahme hinterlegt!

                                // Receiver and company fields are recognised both by fixed
                                // internal names and by the mapper's organisation field lists.
                                bool isReceiverOrCompanyCondition = field.InternalName == "ExternalClientNumber"
                                                                    || InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(field.InternalName)
                                                                    || InternalNameFieldMapper.IsReceiverOrganizationvalreZaField(field.InternalName) // besser wäre hier die Beizug aus den "OECompare" Feldern!! Diese sind aber nicht mehr für Empfänger im Einsatz..
                                                                    || field.InternalName == "MandantNo";

                                bool isDoctypeCondition = field.InternalName == "Doctype" || field.InternalName == "SubDoctype";

                                // Any special condition returns its raw result before the
                                // success/failure logging further down.
                                bool isSpecialCondition = isSupplierCondition || isReceiverOrCompanyCondition || isDoctypeCondition;
                                CheckType checkType = customSettingCondition.RuleName.GetCheckTypeFromString();

                                ILineItemService lineItemService = Kernel.Instance.Get<ILineItemService>();
                                IProfileService profileService = Kernel.Instance.Get<IProfileService>();
                                // The profile comes from the container's assigned profile name and
                                // supplies both the relevant tables and the relevant header
                                // fields.
                                Profile profile = profileService.GetByName(container.Header.AssignedProfileName);

                                int doctypeId = container.GetDoctypeId();
                                var tables = profileService.GetRelevantTablesForProfile(profile, false);
                                var fields = profileService.GetRelevantFieldsForProfile(profile);
                                // With a known doctype only its active tables are kept; a doctype
                                // id of zero or less leaves every table of the profile in the
                                // list.
                                if (doctypeId > 0)
                                {
                                    var doctypeService = Kernel.Instance.Get<IDoctypeService>();
                                    Doctype doctype = doctypeService.GetDoctype(doctypeId);
                                    var tableIds = doctype.ActiveTableIds;
                                    tables = tables.Where(x => tableIds.Contains(x.Id)).ToList();
                                }

                                // For non-supplier fields, this collects every remaining table to
                                // which the field is attached as a column.
                                List<LineItemTable> linkedTables = isSupplierCondition ? [] : tables.Where(x => lineItemService.IsAttachedToTable(field, x)).ToList(); // Relevant tables are already filtered depending on the doctype/No
                                ConditionResult condResult = new ConditionResult();
                                condResult.CheckedFieldNames.Add(field.Name);
                                condResult.CheckedFieldIsAmount.Add(field.IsAmountType());

                                // The first positive TableId left by earlier conditions in the
                                // same rule decides whether a header-relevant field is checked in
                                // a table instead.
                                var tableId = internalResult.ConditionResults.Select(c => c.TableId).FirstOrDefault(x => x > 0);

                                bool hasLinkedTables = linkedTables.Count > 0;
                                bool hasTableId = tableId > 0;

                                bool fieldIsRelevant = fields.Any(x => x.Id == fieldId);
                                string fieldType = "";
                                string fieldValue = "";
                                string resultText;
                                bool result;

                                // Example: a field attached to a table and also relevant as a
                                // header field is checked in the table only if an earlier
                                // condition fixed a table. A table-only field always goes to the
                                // table check, and a header-only field goes to the field check.
                                if (hasLinkedTables && (!fieldIsRelevant || hasTableId))
                                {
                                    bool checkAllRows = CheckAllTableRows;
                                    result = this.CheckTable(container, customSettingCondition, checkType, field, linkedTables, internalResult, condResult, checkAllRows);
                                    resultText = TranslationKeys.Tabellen;
                                }
                                else if (fieldIsRelevant)
                                {
                                    result = this.CheckField(container, customSettingCondition, checkType, field, condResult);
                                    resultText = TranslationKeys.Felder;
                                    // Only the field branch fills type and value, so table results
                                    // are logged without the expected value.
                                    fieldType = customSettingCondition.CheckType;
                                    fieldValue = customSettingCondition.CheckValue;
                                }
                                // Feld/Wert nicht relevant für diesen Dokumenttyp oder das Profil, dann hier auslassen, wird sonst ausgewertet!
                                else
                                {
                                    // A field that is neither in a linked table nor relevant to
                                    // the profile is logged as an error; the empty resultText also
                                    // suppresses the result logging below.
                                    WriteLog(TranslationKeys.Pruefung_p0_nicht_erfolgreich_Dokumenttyp, [field.InternalName], "Error", "KU", ResolveAction.KU_Feld_Dokumenttyp);
                                    resultText = string.Empty;
                                    result = false;
                                }

                                // resultText is empty only in the "not relevant" branch above,
                                // which has already logged.
                                if (!string.IsNullOrWhiteSpace(resultText)) // log only if Feldtyp or Tabellentyps wurde gefunden?!
                                {
                                    if (isSpecialCondition)
                                    {
                                        return result;
                                    }
                                    else
                                    {
                                        // The resolve action and report text returned here are
                                        // attached only to the failure log entries.
                                        bool alreadyHasError = DocumentIssueByFieldHelper.GetDocumentIssueClassAndResolveAction(field, out string resolveAction, out string iTextReport);
                                        var checkValueSet = !string.IsNullOrWhiteSpace(fieldValue) && !string.IsNullOrWhiteSpace(fieldType);

                                        if (result)
                                        {
                                            string logtype = "Info";
                                            if (checkValueSet)
                                            {
                                                WriteLog(TranslationKeys.p0_Pruefung_p1_auf_p2_p3_erfolgreich, [resultText, field.InternalName, fieldType, fieldValue], logtype);
                                            }
                                            else
                                            {
                                                WriteLog(TranslationKeys.p0_Pruefung_p1_erfolgreich, [resultText, field.InternalName], logtype);
                                            }
                                        }
                                        else
                                        {
                                            string logtype = "Error";
                                            if (isSupplierCondition | isReceiverOrCompanyCondition | isDoctypeCondition)
                                            {
                                                logtype = "Info";
                                            }

                                            if (checkValueSet)
                                            {
                                                WriteLog(TranslationKeys.p0_Pruefung_p1_auf_p2_p3_nicht_erfolgreich, [resultText, field.InternalName, fieldType, fieldValue], logtype, resolveAction, iTextReport);
                                            }
                                            else
                                            {
                                                WriteLog(TranslationKeys.p0_Pruefung_p1_nicht_erfolgreich, [resultText, field.InternalName], logtype, resolveAction, iTextReport);
                                            }
                                        }
                                    }
                                }

                                return result;
                            }
                        }
                    }
                }
                else
                {
                    // A missing condition is logged and ends in the final return false.
                    WriteLog("CustomSettingCondition ist nicht definiert!", "Error");
                }
            }
            catch (Exception ex)
            {
                // The exception goes both to the technical log and to the condition log.
                _log.Error(ex);
                WriteLog(ex.ToString(), "Error");
            }
            return false;
        }

        #endregion public methods

        #region Table Checks

        /// <summary>
        /// Compares one header field of the document with the expected value. Unlike CheckTable,
        /// this does not add condResult to internalResult.ConditionResults; it only stores the
        /// document field in it.
        /// </summary>
        private bool CheckField(
            DocumentContainer container,
            CustomSettingCondition settings,
            CheckType checkType,
            Field field,
            ConditionResult condResult)
        {
            // When the field is missing from the collection or is null, an empty string is
            // compared instead.
            object internalValue = "";
            if (container.FieldCollection.ContainsKey(field.Name))
            {
                DocumentField docField = container.FieldCollection[field.Name];
                if (docField != null)
                {
                    condResult.DocumentField = docField;
                    if (docField.InternalValue != null)
                    {
                        internalValue = docField.InternalValue;
                    }
                    else
                    {
                        internalValue = docField.Text;
                    }
                }
            }

            string checkValue = settings.CheckValue;

            // Use the independent utility method to prepare the check value
            checkValue = PrepareCheckValue(checkType, checkValue);

            IValueService valueService = Kernel.Instance.Get<IValueService>();
            // IValueService does the actual comparison for the given CheckType, using the field's
            // definition to interpret the value.
            var result = valueService.CheckCheckTypeTranslateCheckValue(internalValue, checkValue, checkType, field);
            return result;
        }

        /// <summary>
        /// Prüft Condition für Table
        /// </summary>
        /// <param name="container"></param>
        /// <param name="settings"></param>
        /// <param name="checkType"></param>
        /// <param name="field"></param>
        /// <param name="tables"></param>
        /// <param name="internalResult"></param>
        /// <param name="condResult"></param>
        /// <param name="checkAllRows"></param>
        /// <returns></returns>
        private bool CheckTable(
            DocumentContainer container,
            CustomSettingCondition settings,
            CheckType checkType,
            Field field,
            List<LineItemTable> tables,
            InternalCustomSettingsResult internalResult,
            ConditionResult condResult,
            bool checkAllRows = false)
        {
            // result becomes true as soon as any row matches; resultForAllRows holds only while
            // every examined row matches.
            bool result = false;
            // Starting false means that if no table or no rows are found, an "all rows" check
            // fails as well.
            bool resultForAllRows = false;
            // A table id set by an earlier condition restricts the check to that single table.
            var tableId = internalResult.ConditionResults.Select(c => c.TableId).FirstOrDefault(x => x > 0);
            if (tableId > 0)
            {
                // If that table is not among the linked tables, the list becomes empty and both
                // results stay false.
                tables = tables.Where(c => c.Id == tableId).ToList(); // just check the table from one of the previous scripts!
            }
            else { /* no previous result, every tables should be checked! */ }

            // is added now, because the previous rule could already add own conditions!
            internalResult.ConditionResults.Add(condResult);

            // condResult was appended last, so the search for previous matches below finds earlier
            // conditions first. Its FoundRows fill up as rows match, and later conditions in the
            // rule can see them.
            if (tables.Any())
            {
                string checkValue = settings.CheckValue;

                // Use the independent utility method to prepare the check value
                checkValue = PrepareCheckValue(checkType, checkValue);

                IValueService valueService = Kernel.Instance.Get<IValueService>();
                foreach (LineItemTable lineItemTable in tables)
                {
                    // A linked table with no data in the container is only reported as a warning
                    // and does not affect either result.
                    bool hasThisLineItemTable = container.LineItemData.ContainsKey(lineItemTable.Id);
                    if (hasThisLineItemTable)
                    {
                        WriteLog($"Prüfe Tabelle : {lineItemTable.DisplayName}", "Info");
                        // Example: if an earlier condition matched rows 2 and 5 of this table,
                        // only those two rows are checked, not the whole table.
                        var prevCheckMatches = internalResult.ConditionResults.FirstOrDefault(c => c.FoundRows.Count > 0 && c.FoundRows.Any(x => x.DataTable.TableId == lineItemTable.Id));
                        LineItemDataTable lineItemData = container.LineItemData[lineItemTable.Id];
                        var rows = new List<LineItemDataRow>();
                        if (prevCheckMatches != null)
                        {
                            rows.AddRange(prevCheckMatches.FoundRows);
                        }
                        else
                        {
                            rows.AddRange(lineItemData.Rows);
                        }

                        // A table without rows leaves both results untouched.
                        if (rows.Any())
                        {
                            resultForAllRows = true;
                            foreach (var row in rows)
                            {
                                // Each row gets its table and table id set; the search for
                                // previous matches depends on DataTable.TableId when later
                                // conditions run.
                                row.DataTable = lineItemData;
                                row.DataTable.TableId = lineItemTable.Id;
                                // The cell is looked up by the field's Name; a row without that
                                // cell counts as a non-match.
                                LineItemDataCell currentCell = row[field.Name];
                                bool cellCheck = false;

                                if (currentCell != null)
                                {
                                    object fieldValue = GetFieldValue(currentCell);

                                    cellCheck = valueService.CheckCheckTypeTranslateCheckValue(fieldValue, checkValue, checkType, field);
                                    if (cellCheck)
                                    {
                                        // Rows taken from earlier matches may already be present,
                                        // so duplicates are skipped.
                                        if (!condResult.FoundRows.Contains(row))
                                            condResult.FoundRows.Add(row);  // just add relevant rows!
                                        result = true;
                                    }
                                }
                                // Writes a per-cell trace only on developer machines.
                                if (DebugTools.IsDeveloperPC())
                                {
                                    var infoOnly = $"Bedingung {checkType} {checkValue} für Zelle {field.DisplayName} in {row.Index}: {cellCheck}! (DEV-ONLY)";
                                    WriteLog(infoOnly, "Debug");
                                }

                                if (!cellCheck)
                                {
                                    // if one!!! row does not match, the result should be false!
                                    resultForAllRows = false;
                                }
                            }
                        }
                    }
                    else { WriteLog($"Tabelle : {lineItemTable.DisplayName} nicht gefunden/nicht erkannt", "Warning"); }
                }
            }
            // Example: three rows with two matches return true for "any row" but false when
            // CheckAllTableRows asks for all rows.
            return checkAllRows ? resultForAllRows : result;
        }

        #endregion Table Checks

        #region Private methods

        /// <summary>
        /// Get field value from cell
        /// </summary>
        /// <param name="lineItemDataCell"></param>
        /// <returns></returns>
        private static object GetFieldValue(LineItemDataCell lineItemDataCell)
        {
            // Callers only pass cells they have already checked for null, so this guard fails only
            // on misuse.
            if (lineItemDataCell == null) throw new ArgumentNullException(nameof(lineItemDataCell));

            object result;
            // An IValueRow internal value is passed on as the row object itself; any other
            // internal value is passed on unchanged.
            if (lineItemDataCell.InternalValue is IValueRow valueRow)
            {
                result = valueRow;
            }
            else
            {
                result = lineItemDataCell.InternalValue;
            }

            // Reference fields have usually no internal values
            if (result == null)
            {
                // Without an internal value the cell's text is compared, which can be null as
                // well.
                result = lineItemDataCell.Text;

                // The warning and break happen only with an attached debugger, and only when text
                // is available.
                if (Debugger.IsAttached)
                {
                    if (result != null)
                    {
                        string message = string.Format("InternalValue für {0} ist nicht gesetzt!", result);
                        _log.WarnFormat(message);
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Prepares the check value based on the check type
        /// </summary>
        private static string PrepareCheckValue(CheckType checkType, string checkValue)
        {
            // Only RegExIsInListNew changes the value: it is upper-cased and turned into a regex
            // list. A null CheckValue with this type throws, and CheckCondition catches that and
            // returns false.
            if (checkType is CheckType.RegExIsInListNew)
            {
                // Use ToRegexForRegexList() extension method for CheckType RegExIsInListNew
                string checkValueList = checkValue.ToUpper().ToRegexForRegexList();
                checkValue = checkValueList;
            }
            return checkValue;
        }

        #endregion Private methods

        /// <summary>
        /// Ist dieses CustomSettingCondition relevant für diesen Typ
        /// </summary>
        /// <param name="type">Typ des Objekts</param>
        /// <returns></returns>
        public override bool IsRelevantType(Type type)
        {
            // Only the Field type is served by this condition.
            if (type == typeof(Field))
                return true;
            return false;
        }

        /// <summary>
        /// Erstellt anhand von Settings einen String mit dem Text der daruf zugreift.
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public override string GetText(string settings)
        {
            // A null or empty value throws, so the whitespace test below only filters out
            // whitespace-only settings.
            if (string.IsNullOrEmpty(settings))
                throw new ArgumentNullException(nameof(settings));

            string text = string.Empty;
            if (!string.IsNullOrWhiteSpace(settings))
            {
                int id;
                if (int.TryParse(settings, out id))
                {
                    // Example: "42" returns the cached display name of field 42. A non-numeric
                    // value is looked up by name, and an unknown name such as "Foo" is returned as
                    // "Foo".
                    text = FieldNameConditionCache.GetDisplayNameForField(id);
                }
                else
                {
                    IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                    Field field = fieldService.GetField(settings);
                    if (field == null)
                    {
                        text = settings;
                    }
                    else
                    {
                        text = field.DisplayName;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Get Text for datatable
        /// </summary>
        /// <param name="fieldDisplayNames"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public override string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition)
        {
            // Passes an empty client list, so the value-list lookup below is skipped; supplier ids
            // are still turned into names.
            string result = "";
            result = GetTextForDataTable(fieldDisplayNames, condition, new List<Client>());
            return result;
        }

        /// <summary>
        /// Get Text for datatable
        /// </summary>
        /// <param name="fieldDisplayNames"></param>
        /// <param name="condition"></param>
        /// <param name="clients"></param>
        /// <returns></returns>
        public string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingCondition condition, List<Client> clients)
        {
            string checkValue = condition.CheckValue;
            if (string.IsNullOrEmpty(condition.Settings))
                return TranslationKeys.Kein_Feld_ausgewaehlt;

            // Settings must be numeric here; a non-numeric value throws a FormatException that
            // this method does not catch.
            int fieldId = int.Parse(condition.Settings);
            if (!fieldDisplayNames.ContainsKey(fieldId))
                return TranslationKeys.Kein_Feld_gefunden;
            string fieldName = fieldDisplayNames[fieldId];

            string operatorName = condition.RuleName;

            if (!string.IsNullOrWhiteSpace(operatorName))
            {
                try
                {
                    // If RuleName cannot be turned into a CheckType, the catch keeps the raw
                    // RuleName as the operator text.
                    var checkType = operatorName.GetCheckTypeFromString();
                    operatorName = checkType.GetTranslatedName();

                    if (checkType.Equals(CheckType.ValueListByClientFields) || checkType.Equals(CheckType.NotInValueListByClientFields))
                    {
                        // Example: "A\r\nB\r\n" is trimmed to "A\r\nB", becomes "A\r, B" and then
                        // "A, B".
                        checkValue = checkValue.Trim(['\r', '\n']).Replace("\n", ", ").Replace("\r", "").Replace(Environment.NewLine, ", ");
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    operatorName = condition.RuleName;
                }
            }
            else
            {
                // Conditions without an operator show "?" in its place.
                operatorName = "?";
            }

            // Werte des Kundenreiters werden hier anstelle der Mandantenfelder angezeigt
            if (!string.IsNullOrWhiteSpace(checkValue) && fieldId > 0)
            {
                List<string> values = [];
                IFieldService service = Kernel.Instance.Get<IFieldService>();
                Field field = service.GetField(fieldId);

                // The check value holds comma-separated supplier ids. Example: "12,abc,7" lists
                // the names of suppliers 12 and 7, because "abc" is skipped, and an unknown id is
                // shown as a "missing" message.
                if (field.InternalName.Equals("SenderGroup") || field.InternalName.Equals("DMS"))
                {
                    ISupplierService supplierService = Kernel.Instance.Get<ISupplierService>();
                    var supplierIds = checkValue.Split(',').ToList();
                    foreach (var supplierId in supplierIds)
                    {
                        if (int.TryParse(supplierId, out int id))
                        {
                            Supplier supplier = supplierService.GetSupplier(id, true);
                            if (supplier != null)
                            {
                                values.Add(supplier.Name);
                            }
                            else
                            {
                                string message = $"SenderId: {id} is missing";
                                _log.ErrorFormat(message);
                                values.Add(message);
                            }
                        }
                    }
                }
                else if (clients != null && clients.Any() && (field.IsValueList
                                                               || field.InternalName.Equals("ContactAtReceiver")
                                                               || field.InternalName.Equals("ContactAtSender")
                                                               || field.InternalName.Equals("WorkflowStep1User")
                                                               || field.InternalName.Equals("WorkflowStep2User")
                                                               || field.InternalName.Equals("WorkflowStep3User")))
                {
                    // Value lists and contact/workflow user fields are shown through the lookup
                    // rules of the first client. When more than one client was passed, a warning
                    // is written for each value.
                    ILookupRuleService lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
                    var valueList = SplitCheckStringForValueLists(checkValue, condition.RuleName);
                    foreach (string value in valueList)
                    {
                        if (clients.Count > 1)
                        {
                            _log.WarnFormatOrConsole("Client wurde nicht gefiltert! " + string.Join(",", clients.Select(x => x.ExternalNumber)));
                        }
                        var client = clients.FirstOrDefault();

                        // Values for which the lookup rules return no text are left out of the
                        // display.
                        string text = lookupRuleService.GetTextToShow(client.Id, value, fieldId);
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            values.Add(text);
                        }
                    }
                }

                // When nothing could be resolved, the raw check value is shown unchanged.
                if (values.Any())
                    checkValue = string.Join(", ", values);
            }

            // Builds "field operator value"; a null check value is shown as "...".
            string result = fieldName + " " + operatorName + " " + (checkValue ?? "...");

            return result;
        }

        /// <summary>
        /// Filter check string to an array of values
        /// old: Kunde9999999999miete,Miete9999999999,namensteil9999999999
        /// new: "Kunde9999999999miete", "Miete9999999999", "namensteil9999999999"
        /// </summary>
        /// <param name="checkValue">Value</param>
        /// <param name="checkOperator">optional not used - can be used when Check with list will be implemented</param>
        /// <returns></returns>
        private static List<string> SplitCheckStringForValueLists(string checkValue, string checkOperator)
        {
            // Cuts the text at every second comma and keeps the first comma inside each part.
            // Example: "a,b,c,d" gives "a,b" and "c,d", and "a,b,c" gives "a,b" and "c".
            List<string> result = new List<string>();

            int count = 0;
            string accumulate = "";

            foreach (char c in checkValue)
            {
                int order = 0;
                if (c.Equals(','))
                {
                    order++;
                }
                count += order;

                // count reaches 2 exactly at the second comma after a cut; that comma is dropped
                // and the counter restarts.
                if (count != 0 && count % 2 == 0)
                {
                    result.Add(accumulate);
                    accumulate = "";
                    count = 0;
                }
                else
                {
                    accumulate += c.ToString();
                }
            }

            // Text left after the last cut, or a text that was not cut at all, is returned as the
            // last value.
            if (accumulate.Length > 0 || accumulate.Equals(checkValue))
            {
                // For an empty input the second test adds one empty string, so the list is never
                // empty.
                result.Add(accumulate);
            }

            return result;
        }
    }
}
