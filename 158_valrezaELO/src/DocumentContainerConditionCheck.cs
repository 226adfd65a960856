/*
 * Decides whether a document, or one line-item row of it, meets a text condition such as "Currency
 * = 'US Dollar', Status != Draft". IsConditionOK rejects a null container and treats a blank
 * condition as met. Otherwise GetValueChecks turns the text into field, operator and value
 * triples, and Check tests them in order against recognised field results. All comma-separated
 * checks must hold: the first failing check, unsupported operator or missing field ends the loop
 * with false. CheckTypeParser maps operator strings to CheckType, and each outcome is logged.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.ELO
{
    public class DocumentContainerConditionCheck
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerConditionCheck));

        /// <summary>
        /// When a row is given, it is searched first for each field, so a line-item cell overrides
        /// a document-level value with the same internal name. Throws InvalidDataException when a
        /// non-blank condition yields no complete check; for example, "Status =" has no value, so
        /// no check is stored.
        /// </summary>
        public bool IsConditionOK(string condition, DocumentContainer documentContainer, LineItemDataRow row = null)
        {
            if (documentContainer == null) throw new ArgumentNullException(nameof(documentContainer));

            if (string.IsNullOrWhiteSpace(condition))
            {
                return true;
            }

            List<ValueCheck> listOfConditions = GetValueChecks(condition);

            if (listOfConditions.Count == 0)
            {
                string msg = "Parse of " + condition + " failed";
                _log.ErrorFormatOrConsole(msg);
                throw new InvalidDataException(msg);
            }

            bool resultOk = Check(listOfConditions, documentContainer, row);

            string checkMsg = $"CheckCondition '{condition}' ({listOfConditions.Count}) for {documentContainer.Barcode} Result={resultOk}";
            _log.InfoFormatOrConsole(checkMsg);
            DebugCTTools.WriteLine4Debug(checkMsg);

            return resultOk;
        }

        private static bool Check(
            List<ValueCheck> listOfConditions, DocumentContainer documentContainer, LineItemDataRow row = null)
        {
            bool result = true;

            // Loaded on each call and used only to add an error log when a missing field's name is
            // not among the standard internal names.
            List<string> standardNames = InternalNameFieldMapper.GetAllInternalNames();

            foreach (ValueCheck valueCheck in listOfConditions)
            {
                string internalFieldName = valueCheck.FieldName;
                string fieldValue = valueCheck.Value;

                // Lookup order is the row cell by internal name, then the document result by
                // internal name, then the document result by the name as given. The first non-null
                // result wins.
                ISimpleRecognitionResult fieldResult = null;
                if (row != null)
                {
                    fieldResult = row.GetCellByInternalName(internalFieldName);
                }
                if (fieldResult == null)
                {
                    // FieldResult -> GetResultByInternalName
                    fieldResult = documentContainer.GetResultByInternalName(internalFieldName);
                    if (fieldResult == null)
                    {
                        fieldResult = documentContainer.GetResult(internalFieldName);
                    }
                }
                string log1 = "internalFieldName: " + internalFieldName + " | fieldValue: " + fieldValue + " | result.Text: " + fieldResult?.Text;
                _log.Debug(log1);
                if (fieldResult != null)
                {
                    CheckType checkType = CheckTypeParser.Parse(valueCheck.Operator);
                    // The typed internal value in its default string form. When that is blank, the
                    // recognised text is used instead, so a comparison can still succeed on a
                    // field whose internal value is empty.
                    string internalValueAsString = fieldResult.InternalValue.ToStringByDefaultFormat();

                    if (string.IsNullOrWhiteSpace(internalValueAsString))
                    {
                        internalValueAsString = fieldResult.Text;
                    }
                    string resultAsInExportString = fieldResult.Text;
                    // Equal succeeds if either the exported text or the internal value string
                    // matches, ignoring case. NotEquals needs both to differ. For example, text
                    // "EUR", internal value "eur" and condition value "Eur" make Equal true and
                    // NotEquals false.
                    if (checkType == CheckType.Equal)
                    {
                        result =
                            String.Equals(resultAsInExportString, fieldValue, StringComparison.InvariantCultureIgnoreCase) ||
                            String.Equals(internalValueAsString, fieldValue, StringComparison.InvariantCultureIgnoreCase);
                    }
                    else if (checkType == CheckType.NotEquals)
                    {
                        result =
                            !string.Equals(resultAsInExportString, fieldValue, StringComparison.InvariantCultureIgnoreCase) &&
                            !string.Equals(internalValueAsString, fieldValue, StringComparison.InvariantCultureIgnoreCase);
                    }
                    else
                    {
                        // An operator that CheckTypeParser does not know maps to Unkown, which
                        // fails the whole condition at once.
                        _log.Error("Unsupported CheckType " + valueCheck.Operator);
                        result = false;
                        break;
                    }

                    string resultMsg = $"Check of '{internalFieldName}' with '{resultAsInExportString}/{internalValueAsString}' {checkType} '{fieldValue}' => {result}";
                    DebugCTTools.WriteLine4Debug(resultMsg);
                    _log.Info(resultMsg);
                    // Because any failure breaks out of the loop, the result after the loop is the
                    // conjunction of all checks. With a single check, the loop ends here anyway.
                    if (!result && (listOfConditions.Count > 1))
                    {
                        _log.InfoFormatOrConsole("Break Loop by failed ConditionCheck");
                        break;
                    }
                }
                else
                {
                    // no value for Field
                    if (!string.IsNullOrWhiteSpace(internalFieldName))
                    {
                        _log.Info("Result for " + internalFieldName + " is missing");
                        if (!standardNames.Contains(internalFieldName))
                        {
                            _log.Error("InternalFieldName " + internalFieldName + " is not a Standard Name");
                        }
                    }
                    else
                    {
                        _log.Error($"InternalFieldName is empty for {valueCheck}");
                    }

                    // A field with no result in either the row or the document counts as failed
                    // and stops the loop, whatever the operator. So even "X != Y" is false when X
                    // has no result.
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Operators are padded with spaces before splitting on spaces, so "A=B" and "A = B" parse
        /// the same way. All operators are padded in one pass, so "==" and "!=" stay whole,
        /// and empty words never fill a slot. A part missing its value adds no check.
        /// </summary>
        private static List<ValueCheck> GetValueChecks(string condition)
        {
            // Commas split the parts before quotes are looked at, so a quoted value cannot contain
            // a comma.
            string[] parts = condition.Split(',');

            List<ValueCheck> result = new List<ValueCheck>();
            foreach (string condPart in parts)
            {
                string condPartReplaced = Regex.Replace(condPart, "!=|<>|==|=", " $0 ");

                string[] words = condPartReplaced.Split(' ');

                ValueCheck valueCheck = new ValueCheck();
                // Words fill FieldName, then Operator, then Value. Once a value is set, the check
                // is stored and a new one begins, so further words in the same part start another
                // check.
                for (int index = 0; index < words.Length; index++)
                {
                    string str = words[index];
                    if (string.IsNullOrEmpty(str))
                    {
                        continue;
                    }
                    if (string.IsNullOrWhiteSpace(valueCheck.FieldName))
                    {
                        valueCheck.FieldName = str;
                        continue;
                    }
                    if (string.IsNullOrWhiteSpace(valueCheck.Operator))
                    {
                        valueCheck.Operator = str;
                        continue;
                    }

                    string valueStr = str;
                    // A value that opens with a quote but does not close it absorbs the following
                    // words, rejoined with single spaces, until one ends the quote. For example,
                    // "'US" and "Dollar'" become "'US Dollar'". Without a closing quote, it takes
                    // every remaining word of the part.
                    if (valueStr.StartsWith("'"))
                    {
                        if (!valueStr.EndsWith("'"))
                        {
                            // search end
                            index++;
                            for (; index < words.Length; index++)
                            {
                                str = words[index];
                                valueStr += (" " + str);
                                if (valueStr.EndsWith("'"))
                                {
                                    break;
                                }
                            }
                        }
                    }


                    // Trim removes every leading and trailing quote character, so both "'x'" and
                    // "''x''" give "x".
                    valueCheck.Value = valueStr.Trim('\'');
                    result.Add(valueCheck);
                    valueCheck = new ValueCheck();
                }
            }
            return result;
        }

        /// <summary>
        /// One parsed comparison; ToString rebuilds it with single spaces for log messages.
        /// </summary>
        public class ValueCheck
        {
            public string FieldName { get; set; }
            public string Operator { get; set; }
            public string Value { get; set; }

            public ValueCheck()
            { }

            public ValueCheck(string fieldName, string @operator, string value)
                : this()
            {
                FieldName = fieldName;
                Operator = @operator;
                Value = value;
            }

            public override string ToString()
            {
                return FieldName + " " + Operator + " " + Value;
            }
        }

        public enum CheckType
        {
            Unkown = 0,
            Equal = 1,
            NotEquals = 2
        }

        public static class CheckTypeParser
        {
            /// <summary>
            /// "=" and "==" both mean Equal, and "!=" and "&lt;&gt;" both mean NotEquals. Anything
            /// else, including null, falls to the default and gives Unkown.
            /// </summary>
            public static CheckType Parse(string str)
            {
                switch (str)
                {
                    case "=":
                    case "==":
                        return CheckType.Equal;
                    case "!=":
                    case "<>":
                        return CheckType.NotEquals;
                    default:
                        return CheckType.Unkown;
                }
            }
        }
    }
}
