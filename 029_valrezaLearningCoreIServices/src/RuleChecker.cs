/*
 * Evaluates lists of document validation rules against the recognized fields of a
 * DocumentContainer and returns one result per rule with a status, reason, resolve action and the
 * page regions of the values it looked at. The dictionary overload of CheckRules runs the list
 * overload once per category and then builds a translated message for each result. For each field
 * of a rule, the list overload finds a value through several lookups and marks the field okay if
 * its recognition is safe, if it passes IsFormatOrTextValid, or if the rule does not require
 * safety. A matching tax key in the accounting line items can then turn a result back to okay.
 * IsFormatOrTextValid picks a check by field name; receiver fields are compared with the client
 * resolved by GetClient. Services come from the IoC kernel at call time, and the static logger is
 * the only shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using Ninject;
using DocumentInputType = valreza.CaptureThis.Common.Doctypes.DocumentInputType;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Holds no instance state, so one instance can check any number of documents; all data comes
    /// in through the parameters and the kernel services.
    /// </summary>
    [Obsolete("ab CT! v4.11 via Wenn-Dann-Regeln")]
    public class RuleChecker
    {
        /// <summary>
        /// Shared by all instances, for the overall pass/fail summary, warnings about unchecked
        /// fields and swallowed exceptions.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RuleChecker));

        /// <summary>
        /// Produces one RuleResultContainer per category key, in the order the input dictionary
        /// enumerates. Each result gets its Message only after the whole category has been
        /// evaluated. The category keys are copied over unchanged, so callers can look results up
        /// by the same keys they passed in.
        /// </summary>
        [Obsolete("ab CT! v4.11 via Wenn-Dann-Regeln und Validierungen")]
        public IDictionary<string, RuleResultContainer> CheckRules(IDictionary<string, List<DocumentValidationRule>> rulesByCategories, bool documentLoaded, DocumentContainer container, Doctype doctype, Profile profile)
        {
            Dictionary<string, RuleResultContainer> dict = new Dictionary<string, RuleResultContainer>();
            foreach (var kvp in rulesByCategories)
            {
                RuleResultContainer resultContainer = CheckRules(kvp.Value, documentLoaded, container, doctype, profile);
                foreach (RuleResult ruleResult in resultContainer.RuleResults)
                {
                    SetRuleMessage(ruleResult);
                }
                dict.Add(kvp.Key, resultContainer);
            }
            return dict;
        }

        /// <summary>
        /// Builds the text a user sees for one result as the translated rule name, a colon and the
        /// translated reason. The translation service is resolved again for every call.
        /// </summary>
        private static void SetRuleMessage(RuleResult ruleResult)
        {
            ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            string name = translationService.Translate(ruleResult.Name);
            string reason = translationService.Translate(ruleResult.Reason);
            // Parameters are only applied when there are some, so a translated reason that
            // contains braces but has no parameters is used as it is rather than sent through
            // string.Format.
            if (ruleResult.ReasonParameter != null && ruleResult.ReasonParameter.Any())
            {
                // The reason is translated before formatting, so the placeholders in the
                // translation receive the raw parameter text, for example the mismatch text built
                // by CheckReceiverForIncomingDocuments.
                reason = string.Format(reason, ruleResult.ReasonParameter);
            }
            ruleResult.Message = $"{name} : {reason}";
        }

        /// <summary>
        /// Evaluates each rule in order and adds exactly one RuleResult per rule to the returned
        /// container, even when the rule has no fields. Within a rule, the fields are tried in
        /// order, and the LogicalFieldOperator decides when to stop.
        /// </summary>
        public RuleResultContainer CheckRules(List<DocumentValidationRule> rules, bool documentLoaded, DocumentContainer container, Doctype doctype, Profile profile)
        {
            _log.InfoFormatOrConsole("Check {0} Rules", rules.Count);

            RuleResultContainer ruleResultContainer = new RuleResultContainer();
            // Without a loaded document or a doctype, no rule is evaluated, and the caller gets an
            // empty container with no results.
            if (!documentLoaded || doctype == null)
            {
                return ruleResultContainer;
            }
            var log = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // Combined with the validity in the safety test below; while it is false, only the
            // recognized validity decides whether a value counts as safe.
            var thisIsOnlyOneTimeAllowedCheck = false;
            foreach (DocumentValidationRule rule in rules)
            {
                // The result is shared by all fields of the rule. If rule.Fields is empty it stays
                // Unknown with an empty reason, and the switch below logs nothing for it.
                var ruleResult = new RuleResult(rule.Name, rule.InternalNameOfField, "") { RuleCheckResult = RuleCheckResult.Unknown };

                foreach (string internalNameOfField in rule.Fields)
                {
                    // Lookup order: first the recognition result; if that is missing or empty, the
                    // container's field collection under the same internal name.
                    var data = container.GetResultByInternalName(internalNameOfField);
                    // The later fallbacks are only reached when the field collection has the key
                    // at all; a name that is missing from the collection keeps whatever the first
                    // lookup returned.
                    if ((data == null || data.IsEmpty) && container.FieldCollection.ContainsKey(internalNameOfField))
                    {
                        data = container.FieldCollection[internalNameOfField];
                        if (data == null || data.IsEmpty)
                        {
                            var internalNameOfField2 = internalNameOfField;
                            // interne Liste im Dok-Typ Manager aktualisiert die internen Bezeichnungen
                            // im Dokument aber nicht --> Sonderbehandlung
                            var regionField = fieldService.GetField(internalNameOfField2);
                            // The field definition can name the same field three ways. Each later
                            // key is tried only while data is still null, so a non-null but empty
                            // entry found under Name stops the search.
                            if (regionField != null)
                            {
                                // Prüfung auf die verschiedenen Namensfelder (Interner Name, Name, Anzeigename)
                                if (container.FieldCollection.ContainsKey(regionField.Name))
                                {
                                    data = container.FieldCollection[regionField.Name];
                                }
                                if (data == null && container.FieldCollection.ContainsKey(regionField.InternalName))
                                {
                                    data = container.FieldCollection[regionField.InternalName];
                                }
                                if (data == null && container.FieldCollection.ContainsKey(regionField.DisplayName))
                                {
                                    data = container.FieldCollection[regionField.DisplayName];
                                }
                            }
                        }
                    }

                    string reason;
                    string issueResolveAction = "";
                    // Empty text for a missing or empty field, so the length and format checks
                    // further down never see null from here.
                    string resultText = data != null && !data.IsEmpty ? data.Text : string.Empty;

                    // Wenn ReceiverCompany nicht sicher erkannt ist und die Regel Sicherheit verlangt,
                    // wird stattdessen ReceiverName geprüft.
                    if (internalNameOfField.Equals("ReceiverCompany") && rule.MustBeSafe)
                    {
                        // Switches to ReceiverName only when the company value is missing, has
                        // empty text or has unsafe validity. The replacement is taken even if it
                        // is null or empty, and the checks below then judge that field.
                        if (!(data != null && !string.IsNullOrEmpty(resultText) && data.Validity.IsSafe()))
                        {
                            data = container.GetFieldByInternalName("ReceiverName");
                            resultText = data?.Text ?? string.Empty;
                        }
                    }

                    // A field that is present but has neither text nor an internal value fails as
                    // an invalid value rather than as not recognized.
                    if (data != null)
                    {
                        if ((!string.IsNullOrEmpty(resultText) || data.InternalValue != null) && data.Validity != null)
                        {
                            string checkresulttext = "";
                            // When this is true, the format check is skipped because of the
                            // short-circuit OR. Example: safe validity gives okay without calling
                            // IsFormatOrTextValid at all.
                            var currentCheckIsSafe = data.Validity.IsSafe() && !thisIsOnlyOneTimeAllowedCheck;
                            // Three ways to pass: safe recognition, a passing format or text
                            // check, or a rule with MustBeSafe false. With MustBeSafe false, the
                            // format check still runs for unsafe values, but its result only
                            // matters for the mismatch text it may produce.
                            if (currentCheckIsSafe || IsFormatOrTextValid(data.FieldName, internalNameOfField, resultText, profile, container, out checkresulttext) || !rule.MustBeSafe)
                            {
                                ruleResult.RuleCheckResult = RuleCheckResult.Okay;
                                // CheckValue adds each okay value with no separator, so an Or rule
                                // that passes on its second field holds only that field's text,
                                // while an And rule with two okay fields holds both texts run
                                // together.
                                ruleResult.CheckValue += resultText;
                                reason = "Wert wurde erkannt.";
                            }
                            else
                            {
                                ruleResult.RuleCheckResult = RuleCheckResult.Failed;
                                reason = "Die erkannten Werte und das geforderte Format passen nicht zusammen.";
                                issueResolveAction = ResolveAction.P14_Export_manuell;
                            }
                            // Only a non-blank check text becomes a reason parameter. This can be
                            // the receiver mismatch text or an exception message from the format
                            // check, and it may be set even when the result is okay.
                            if (!string.IsNullOrWhiteSpace(checkresulttext))
                            {
                                ruleResult.ReasonParameter = new[] { checkresulttext };
                            }

                        }
                        else
                        {
                            ruleResult.RuleCheckResult = RuleCheckResult.Failed;
                            reason = "Erkannter Wert nicht gültig.";
                            issueResolveAction = ResolveAction.P14_Export_manuell;
                        }
                        // zusätzliche Prüfung auf auszuschließende Steuersätze
                        CheckZeroTaxKeys(container, profile, data, ruleResult, rule, ref reason);


                        // One region is added for every field that had data, so a rule that tries
                        // several fields collects the regions of all of them.
                        var regionContainer = new RegionContainer(data.Page, data.Region);
                        ruleResult.RegionContainers.Add(regionContainer);
                    }
                    else
                    {
                        // No value found at all. Only the two tax-law rules get a resolve action
                        // pointing to master data; every other rule keeps an empty action.
                        ruleResult.RuleCheckResult = RuleCheckResult.Failed;
                        reason = "Wert wurde nicht erkannt.";
                        if (rule.InternalNameOfField.Equals("TAX_LAW_RECEIVER_OK"))
                        {
                            issueResolveAction = ResolveAction.EMP_Stammdaten;
                        }
                        else if (rule.InternalNameOfField.Equals("TAX_LAW_SENDER_OK"))
                        {
                            issueResolveAction = ResolveAction.ABS_Stammdaten;
                        }
                    }
                    // Reason and resolve action are overwritten for each field, so after the loop
                    // they describe the last field that was evaluated.
                    ruleResult.Reason = reason;
                    ruleResult.IssueResolveAction = issueResolveAction;

                    // Or stops at the first okay field. And stops at the first failed field. Any
                    // other operator evaluates every field, and the last one decides the status.
                    // Example: with Or, if fields A and B both fail, B's failure is the final
                    // status.
                    if (ruleResult.IsOk && rule.LogicalFieldOperator == LogicalOperator.Or)
                    {
                        log.WriteLog(container, TranslationKeys.Teilpruefung_p0_erfolgreich_p1, "Debug", new[] { internalNameOfField, resultText });
                        break;
                    }
                    else if (ruleResult.RuleCheckResult == RuleCheckResult.Failed)
                    {
                        log.WriteLog(container, TranslationKeys.Teilpruefung_p0_fehlgeschlagen_p1p2, "Debug", new[] { internalNameOfField, resultText, ruleResult.Reason });
                        if (rule.LogicalFieldOperator == LogicalOperator.And)
                        {
                            break;
                        }
                    }
                }

                // Unknown results, such as a rule with no fields, get no per-rule log entry.
                switch (ruleResult.RuleCheckResult)
                {
                    case RuleCheckResult.Okay:
                        log.WriteLog(container, TranslationKeys.Pruefung_p0_erfolgreich, "Debug", new[] { ruleResult.Name });
                        break;
                    case RuleCheckResult.Failed:
                        log.WriteLog(container, TranslationKeys.Pruefung_p0_fehlgeschlagen, "Debug", new[] { ruleResult.Name });
                        break;
                }

                ruleResultContainer.RuleResults.Add(ruleResult);
            }

            // Only an okay or failed overall result writes a summary line. The overall value is
            // computed by the container from the collected results.
            switch (ruleResultContainer.OverallRuleCheckResult)
            {
                case RuleCheckResult.Okay:
                    _log.InfoFormatOrConsole(TranslationKeys.Formale_Pruefung_erfolgreich);
                    break;
                case RuleCheckResult.Failed:
                    _log.InfoFormatOrConsole(TranslationKeys.Formale_Pruefung_fehlgeschlagen);
                    break;
            }

            return ruleResultContainer;
        }

        /// <summary>
        /// Can only raise a result to okay, never lower it. It applies when the field or rule
        /// concerns tax rates or tax amounts, and the profile lists tax keys that may appear
        /// without a tax value. The first row of the AccountingTable line items whose TaxRateKey
        /// cell contains one of those keys marks the rule okay and clears the reason.
        /// </summary>
        private static void CheckZeroTaxKeys(DocumentContainer container, Profile profile, DocumentField data, RuleResult result, DocumentValidationRule rule, ref string reason)
        {
            if (data.FieldName == TranslationKeys.Steuersatz || data.FieldName == "SteuerSatzUstg14"
                || rule.Name == TranslationKeys.Steuerbetrag
                || InternalNameFieldMapper.IsTaxRate(data.InternalNameOfField))
            {
                // The profile setting is a semicolon-separated list of keys, with "0" as the
                // default. Example: the setting "0;V0" and a row whose tax key cell reads "V0"
                // mark the result okay.
                var taxRatesCentralRule = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TaxRateKeyWithoutTaxValue, "0");
                if (!string.IsNullOrEmpty(taxRatesCentralRule))
                {
                    // Split leaves empty entries in the list, for example after a trailing
                    // semicolon. Contains then compares whole strings exactly, and empty cells are
                    // skipped before the comparison.
                    var taxRatesOK = taxRatesCentralRule.Split(';');

                    // Steuerkennzeichen aus Positionen suchen
                    if (container.LineItemData != null
                        && container.LineItemData.Any())
                    {

                        // Only the table named AccountingTable is checked; documents without it
                        // leave the result as it is.
                        LineItemDataTable accountingTable = container.LineItemData.Values.FirstOrDefault(c => c.TableName == "AccountingTable");
                        if (accountingTable != null)
                        {
                            // Steuerkennzeichen-Spalte finden
                            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                            // The cell is addressed by the field definition's Name, not by the
                            // internal name TaxRateKey, so rows are keyed by that display-side
                            // name.
                            valreza.Learning.Domain.Entities.Recognition.Field field = fieldService.GetFieldByInternalName("TaxRateKey");
                            if (field != null)
                            {
                                // prüfe die Steuerkennzeichen der AccountingPositions
                                foreach (LineItemDataRow dataRow in accountingTable.Rows)
                                {
                                    // A row without that column, or with an empty cell, is skipped
                                    // rather than counted as a mismatch.
                                    LineItemDataCell taxKeyCell = dataRow[field.Name];
                                    if (taxKeyCell != null && !string.IsNullOrEmpty(taxKeyCell.Text))
                                    {
                                        // ist es compliant?
                                        if (taxRatesOK.Contains(taxKeyCell.Text))
                                        {
                                            result.RuleCheckResult = RuleCheckResult.Okay;
                                            reason = string.Empty;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the document text fits the rule for its field. It compares the field
        /// name in lower case and case-insensitively, and sometimes uses the rule's internal name
        /// instead. Fields it does not know return false, so they need manual confirmation. Any
        /// exception returns false, and its message is passed out as the check text.
        /// </summary>
        private bool IsFormatOrTextValid(string fieldName, string internalNameOfField, string textFromDocument, Profile profile, DocumentContainer container, out string checkResultText)
        {
            try
            {
                checkResultText = "";
                // Lowered once here, so the plain == comparison with "rechnungsnummer" and the
                // Contains checks for "date" and "datum" act as case-insensitive matches.
                fieldName = fieldName.ToLower();
                // When this profile flag is on, the receiver street, city and zip are compared
                // with the client's stored addresses instead of just checking their length.
                bool ustg14StrictButRelaxedCheck = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.UstG14Check_CheckReceiverAddress);

                // Text that parses as a boolean is taken as a value the user set directly.
                // bool.TryParse accepts "true" or "false" in any case, and the field then passes
                // or fails with that value.
                bool userRedefinedField = bool.TryParse(textFromDocument, out bool tempVal);
                if (userRedefinedField) return tempVal;

                bool retVal;

                if (string.Equals(fieldName, "SalesTaxNo", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Spaces are removed and the text is lowered before matching. The pattern is
                    // not anchored, so it can match anywhere in the text. Example: "DE 123456789"
                    // becomes "de123456789", where "de" plus nine digits matches.
                    var testdata = textFromDocument.Replace(" ", "").ToLower();
                    retVal = Regex.IsMatch(testdata, @"[a-z]{2}[0-9]{8,10}");
                    if (!retVal)
                    {
                        retVal = Regex.IsMatch(testdata, @"(atu)[0-9]{8,10}");
                    }
                }
                else if (string.Equals(fieldName, "TaxNo", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the length is checked, from 9 to 33 characters inclusive, and any
                    // characters are allowed.
                    retVal = textFromDocument.Length >= 9 && textFromDocument.Length <= 33;
                }
                else if (string.Equals(fieldName, "invoiceno", StringComparison.InvariantCultureIgnoreCase) || fieldName == "rechnungsnummer")
                {
                    retVal = textFromDocument.Length >= 3 && textFromDocument.Length <= 33;
                }
                else if (fieldName.Contains("date") || fieldName.Contains("datum"))
                {
                    // Any field whose name contains date or datum passes only if the helper
                    // returns a real date; DateTime.MinValue stands for a failed parse.
                    DateTime dt = textFromDocument.GetDateFromTextForCompletion();
                    retVal = !dt.Equals(DateTime.MinValue);
                }
                else if (string.Equals(fieldName, "BillCompany", StringComparison.InvariantCultureIgnoreCase) || string.Equals(fieldName, "RecCompany", StringComparison.InvariantCultureIgnoreCase) || string.Equals(fieldName, "RecCompany2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverCompany", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The full receiver company check runs for RecCompany or the ReceiverCompany
                    // rule field. BillCompany and RecCompany2 only need at least three characters.
                    if (string.Equals(fieldName, "RecCompany", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverCompany", StringComparison.InvariantCultureIgnoreCase))
                    {
                        retVal = CheckReceiverForIncomingDocuments(textFromDocument, profile, container, out checkResultText);
                    }
                    else
                    {
                        retVal = textFromDocument.Length >= 3;
                    }
                }
                else if (string.Equals(fieldName, "BillStreet", StringComparison.InvariantCultureIgnoreCase) || string.Equals(fieldName, "RecStreet", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverStreet", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Without the profile flag, the receiver street is checked the same way as the
                    // billing street, by length only.
                    if ((string.Equals(fieldName, "RecStreet", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverStreet", StringComparison.InvariantCultureIgnoreCase))
                        && ustg14StrictButRelaxedCheck)
                    {
                        retVal = CheckClientAddress(container, textFromDocument, "RecStreet");
                    }
                    else
                    {
                        retVal = textFromDocument.Length >= 3;
                    }
                }
                else if (string.Equals(fieldName, "BillCity", StringComparison.InvariantCultureIgnoreCase) || string.Equals(fieldName, "RecCity", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverCity", StringComparison.InvariantCultureIgnoreCase))
                {
                    if ((string.Equals(fieldName, "RecCity", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverCity", StringComparison.InvariantCultureIgnoreCase))
                        && ustg14StrictButRelaxedCheck)
                    {
                        retVal = CheckClientAddress(container, textFromDocument, "RecCity");
                    }
                    else
                    {
                        retVal = textFromDocument.Length >= 3;
                    }
                }
                else if (string.Equals(fieldName, "BillZipCode", StringComparison.InvariantCultureIgnoreCase) || string.Equals(fieldName, "RecZipCode", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverZip", StringComparison.InvariantCultureIgnoreCase))
                {
                    if ((string.Equals(fieldName, "RecZipCode", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "ReceiverZip", StringComparison.InvariantCultureIgnoreCase))
                        && ustg14StrictButRelaxedCheck)
                    {
                        retVal = CheckClientAddress(container, textFromDocument, "RecZipCode");
                    }
                    else
                    {
                        // Outside the client comparison, a zip passes with 4 to 7 characters after
                        // trimming, or with four consecutive digits anywhere. Example:
                        // "1234567890" is too long but contains "1234", so it passes.
                        textFromDocument = textFromDocument.TrimSpecialChars().Trim();
                        retVal = textFromDocument.Length >= 4 && textFromDocument.Length <= 7;
                        if (!retVal)
                        {
                            Regex rex = new Regex(@"\d\d\d\d");
                            Match matcher = rex.Match(textFromDocument);
                            retVal = matcher.Success;
                        }
                    }
                }
                else if (string.Equals(fieldName, "TaxRate", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "TaxRate", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "TaxRate1", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "TaxRate2", StringComparison.InvariantCultureIgnoreCase) || string.Equals(internalNameOfField, "TaxRate3", StringComparison.InvariantCultureIgnoreCase) || string.Equals(fieldName, "SteuerSatzUstg14", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Any non-empty tax rate text passes; the value itself is not parsed.
                    retVal = textFromDocument.Length >= 1;
                }
                else
                {
                    // Nicht geprüfte Felder müssen manuell bestätigt werden!
                    _log.WarnFormatOrConsole("Nicht geprüftes Feld: " + fieldName + " / " + internalNameOfField);
                    retVal = false;
                }
                return retVal;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                checkResultText = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true if any stored address of the resolved client has the given street, city or
        /// zip, selected by checkOption. It only runs when the document has an ExternalClientNumber
        /// result, even though GetClient may find the client another way. Errors are logged and
        /// give false.
        /// </summary>
        private bool CheckClientAddress(DocumentContainer container, string recResultText, string checkOption)
        {
            bool retVal = false;

            try
            {
                var externalClientNumberField = container.GetResultByInternalName("ExternalClientNumber");
                if (externalClientNumberField != null)
                {
                    // Both sides go through the same lowering and
                    // RemoveSpecialCharsAndWhitespaces, so differences in case, spacing or the
                    // characters that helper strips do not cause a mismatch.
                    recResultText = recResultText.ToLower().RemoveSpecialCharsAndWhitespaces();
                    var client = GetClient(container);
                    if (client != null)
                    {
                        IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                        var clientAddresses = clientService.GetAddressesForClient(client.Id);
                        // Stops at the first matching address. A client with no addresses, or an
                        // unknown checkOption, leaves the result false; the unknown option logs
                        // one warning per address.
                        foreach (var address in clientAddresses)
                        {
                            if (string.Equals(checkOption, "RecStreet"))
                            {
                                var street = address.Street.ToLower().RemoveSpecialCharsAndWhitespaces();
                                if (string.Equals(street, recResultText))
                                {
                                    retVal = true;
                                }
                            }
                            else if (string.Equals(checkOption, "RecCity"))
                            {
                                var city = address.City.ToLower().RemoveSpecialCharsAndWhitespaces();
                                if (string.Equals(city, recResultText))
                                {
                                    retVal = true;
                                }
                            }
                            else if (string.Equals(checkOption, "RecZipCode"))
                            {
                                var zip = address.Zip.ToLower().RemoveSpecialCharsAndWhitespaces();
                                if (string.Equals(zip, recResultText))
                                {
                                    retVal = true;
                                }
                            }
                            else
                            {
                                _log.WarnFormatOrConsole("Unknown Field to Check: " + checkOption);
                            }

                            if (retVal)
                            {
                                break;
                            }
                        }

                        // Logs the normalized text, not the original document text.
                        if (!retVal)
                        {
                            _log.InfoFormat("'{0}' konnte nicht mit den Mandantendaten geprüft werden", recResultText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Decides whether the receiver name on the document belongs to the resolved client. It
        /// compares the name with the client's name, then the combined receiver text, the client's
        /// synonyms and the client's address names, and finally the payer found by DebitorNumber.
        /// It stops at the first match. On failure, checkResultText describes the last comparison
        /// that failed.
        /// </summary>
        private bool CheckReceiverForIncomingDocuments(string fullCompanyNameFromDocument, Profile profile,
            DocumentContainer container, out string checkResultText)
        {
            checkResultText = "";
            // The match threshold comes from the profile and defaults to 100. A negative value
            // switches to the client recognition threshold, which defaults to 90.
            decimal minEqualPercentageOfReceiverText = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.UstG14Check_ReceiverPercentMatch, new decimal(100.0));
            if (minEqualPercentageOfReceiverText < 0)
            {
                // Fallback auf den zentralen Schwellwert der Mandantenerkennung
                minEqualPercentageOfReceiverText = profile.GetCustomSettingValue<decimal>(ProfileCustomSettingConstants.ClientRecognition_TresholdPoints, new decimal(90));
            }
            bool retBool = false;
            // Names shorter than three characters fail at once with an empty check text, without
            // resolving a client.
            if (fullCompanyNameFromDocument.Length >= 3)
            {
                // Wer ist der Empfänger?
                Client client = GetClient(container);
                if (client != null)
                {
                    // Hauptfälle
                    var checkClient = true; // Abweichungen vom Mandantennamen prüfen
                    var checkPaying = true; // Prüfung Abweichungen vom Rechnungsempfänger
                    string combinedReceiverText = null;
                    if (checkClient)
                    {
                        // Prüfung gegen Mandantendaten
                        if (!retBool)
                        {
                            // gegen den Hauptnamen
                            string referenceText = client.Name;
                            // The document text must contain the reference text at the given
                            // threshold percentage; how ContainsReferenceText scores the match is
                            // up to that extension.
                            retBool = fullCompanyNameFromDocument.ContainsReferenceText(referenceText, minEqualPercentageOfReceiverText);
                            if (!retBool)
                            {
                                // wenn nicht --> anderweitig prüfen
                                if (combinedReceiverText == null) combinedReceiverText = GetCombinedReceiverText(container);
                                // The combined text is built lazily and only compared when it
                                // differs from the document text, so the same string is not
                                // checked twice.
                                if (fullCompanyNameFromDocument != combinedReceiverText)
                                {
                                    // die Prüfung auf dem kombinierten Namen und nicht auf den Einzelteilen
                                    retBool = combinedReceiverText.ContainsReferenceText(referenceText, minEqualPercentageOfReceiverText);
                                }
                                if (!retBool)
                                {
                                    // gegen Synonyme
                                    var synonyms = client.SynonymesForName.GetSynonyms();
                                    if (synonyms.Any())
                                    {
                                        // Synonyms are compared with the combined text only, not
                                        // with the single document name.
                                        retBool = synonyms.Any(x => combinedReceiverText.ContainsReferenceText(x, minEqualPercentageOfReceiverText));
                                    }

                                }
                                if (!retBool)
                                {
                                    // gegen Mandantenadressen
                                    IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                                    var clientAddresses = clientService.GetAddressesForClient(client.Id);
                                    foreach (Address address in clientAddresses)
                                    {
                                        // Each client address name is compared with the combined
                                        // text, and the first match ends the search.
                                        retBool = combinedReceiverText.ContainsReferenceText(address.Name, minEqualPercentageOfReceiverText);
                                        if (retBool)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // Example of the failure text: combined text "Line A, Line B" and
                                // client name "Line C" give "'Line A, Line B' != 'Line C'", which
                                // SetRuleMessage can insert into the reason.
                                if (!retBool)
                                    checkResultText = $"'{combinedReceiverText}' != '{referenceText}'";
                            }
                        }
                    }
                    if (checkPaying)
                    {
                        // Abzahler bestimmen
                        if (!retBool)
                        {
                            // The payer is only tried when nothing matched so far and the document
                            // has a non-blank DebitorNumber result.
                            var debitorNumberField = container.GetResultByInternalName("DebitorNumber");
                            if (debitorNumberField != null)
                            {
                                string debitorNumber = debitorNumberField.Text;
                                if (!string.IsNullOrWhiteSpace(debitorNumber))
                                {
                                    IAddressService addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                                    // The lookup is limited to receiver addresses of incoming
                                    // documents for this client and its profile, so the same
                                    // external number under another client is not found.
                                    Address paying = addressService.GetAddressByExternalNumber(debitorNumber, AddressType.Receiver, DocumentInputType.Incoming, client.Id, client.ProfileId);
                                    if (paying != null)
                                    {
                                        // comparison with the "paying" company
                                        retBool = fullCompanyNameFromDocument.ContainsReferenceText(paying.Name, minEqualPercentageOfReceiverText);
                                        if (!retBool)
                                        {
                                            if (combinedReceiverText == null)
                                                combinedReceiverText = GetCombinedReceiverText(container);
                                            // If the combined text equals the document text, the
                                            // earlier client mismatch text stays in place;
                                            // otherwise a payer mismatch replaces it.
                                            if (fullCompanyNameFromDocument != combinedReceiverText)
                                            {
                                                retBool = combinedReceiverText.ContainsReferenceText(paying.Name, minEqualPercentageOfReceiverText);

                                                if (!retBool)
                                                    checkResultText = $"'{combinedReceiverText}' != '{paying.Name}'";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    _log.WarnFormatOrConsole("No Company/Client recognized!");
                }
            }
            return retBool;
        }

        private static Client GetClient(DocumentContainer container)
        {
            Client retVal = null;
            // CompanyOrganizationvalreZa3 takes priority over ExternalClientNumber. If neither
            // gives a known client, the header's ClientId is used when it is positive.
            DocumentField companyLevel3 = container.GetResultByInternalName("CompanyOrganizationvalreZa3");
            // One service instance serves all three lookups below; each lookup runs only if the
            // previous source gave no client.
            IClientService clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

            if (companyLevel3 != null)
            {
                string number = companyLevel3.Text;
                if (!string.IsNullOrWhiteSpace(number))
                {
                    retVal = clientService.GetByExternalNumber(number);
                }
            }
            if (retVal == null)
            {
                DocumentField externalClientNumber = container.GetResultByInternalName("ExternalClientNumber");
                if (externalClientNumber != null && !string.IsNullOrWhiteSpace(externalClientNumber.Text))
                {
                    retVal = clientService.GetByExternalNumber(externalClientNumber.Text);
                }
            }
            if (retVal == null && container.Header.ClientId > 0)
            {
                retVal = clientService.Get(container.Header.ClientId);
            }
            return retVal;
        }

        /// <summary>
        /// Joins all receiver company lines into one string in reading order. These are the
        /// non-blank results RecCompany, RecCompany2, RecCompany3 and RecCompany4, and every page's
        /// ReceiverCompany entries. With addSource, each part is prefixed with the short symbol of
        /// its recognition source.
        /// </summary>
        private static string GetCombinedReceiverText(DocumentContainer container, bool addSource = false)
        {
            List<DocumentField> receiverCompanyFields = new List<DocumentField>();

            // The loop runs i = 1 to 4; the first name has no number, so the names are RecCompany,
            // RecCompany2, RecCompany3 and RecCompany4.
            for (int i = 1; i < 5; i++)
            {
                string fieldname = i > 1 ? "RecCompany" + i : "RecCompany";
                DocumentField receiverCompanyField = container.GetResult(fieldname);
                if (receiverCompanyField != null && !string.IsNullOrWhiteSpace(receiverCompanyField.Text))
                {
                    receiverCompanyFields.Add(receiverCompanyField);
                }
            }

            foreach (KeyValuePair<int, DocumentPage> pair in container.PageCollection)
            {
                // Pages without ReceiverCompany entries are skipped. The entries that exist are
                // added without a blank-text check, unlike the results above.
                if (!pair.Value.FieldCollection.TryGetValue("ReceiverCompany", out var fields))
                {
                    continue;
                }
                receiverCompanyFields.AddRange(fields);
            }
            string fullCompanyNameFromDocumentPre = "";
            foreach (DocumentField field in receiverCompanyFields
                .OrderBy(x => x.Page)
                .ThenBy(x => x.OcrLine)
                .ThenBy(x => x.Region.Left))
            {
                // combine all
                if (!string.IsNullOrWhiteSpace(fullCompanyNameFromDocumentPre))
                {
                    fullCompanyNameFromDocumentPre += ", ";
                }
                var recogSrc = field.RecognitionSource.GetShortSymbol();
                // Line breaks are removed so that a field spanning several lines joins as one
                // part; a null text adds nothing.
                var text = field.Text?.RemoveLineBreaks()?.Trim();
                if (addSource && !string.IsNullOrWhiteSpace(recogSrc))
                {
                    recogSrc = recogSrc.SurroundWith();
                    fullCompanyNameFromDocumentPre += $"{recogSrc} {text}";
                }
                else
                {
                    fullCompanyNameFromDocumentPre += text;
                }
            }
            // With no receiver fields at all, the result is an empty string, not null.
            string fullCompanyNameFromDocument = fullCompanyNameFromDocumentPre.Trim();
            return fullCompanyNameFromDocument;
        }
    }
}
