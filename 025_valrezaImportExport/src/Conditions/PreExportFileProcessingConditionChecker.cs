/*
 * Decides whether an export step should be skipped for a document. Initialize fills the condition
 * list from the profile, with built-in conditions first and then conditions created from type
 * names. SkipExport asks those conditions in that order. When none of them says skip, it reads
 * profile settings whose keys start with SkipExportTo and matches each key's suffix against the
 * export type's full name. It then tests that key's field=value conditions against the container,
 * skipping on the first hit. Errors are logged and end in a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;

// ReSharper disable HeuristicUnreachableCode
#pragma warning disable 162

namespace valreza.ImportExport.Conditions
{
    public class PreExportFileProcessingConditionChecker
    {
        /// <summary>
        /// Rebuilt by each Initialize call and empty until then, in which case SkipExport relies on
        /// the SkipExportTo settings alone.
        /// </summary>
        private readonly List<IPreExportFileProcessingCondition> _conditions = new List<IPreExportFileProcessingCondition>();

        private static readonly ILog _log = LogManager.GetLogger(typeof(PreExportFileProcessingConditionChecker));

        /// <summary>
        /// Returns true to skip. SkipExportTo settings come from the profile passed here, not from
        /// the one given to Initialize.
        /// </summary>
        public bool SkipExport(Profile profile, DocumentContainer container, IPreExportFileProcessing exportFileProcessing, WriteLog writeLog)
        {
            try
            {
                // Any stops at the first condition returning true, so later conditions are not
                // called. An exception here reaches the outer catch and yields false.
                bool skipExport = _conditions.Any(preExportFileProcessingCondition => preExportFileProcessingCondition.MustSkipExport(profile, container, exportFileProcessing, writeLog));
                if (!skipExport)
                {
                    try
                    {
                        string prefixForExportSkip = $"SkipExportTo";
                        // This is the namespace-qualified name, so a setting suffix can match any
                        // part of it, not only the class name.
                        string exportTypeName = exportFileProcessing.GetType().FullName ?? "";

                        var msg = $"Check ExportType: '{exportTypeName}'";
                        writeLog(msg, "Debug");
                        _log.InfoFormatOrConsole(msg);

                        // Generate | CSV Export: SkipExportTo: DeliveryNoteForNotTreatedValid=true,Auftragserfassung=true OR Doctype=Auftragserfassung,DeliveryNoteForNotTreatedValid=true OR Doctype=Lieferschein,OrderNoOK=false
                        var list = profile.CustomSettings.Keys.Where(x => x.StartsWith(prefixForExportSkip)).ToList();
                        // Example: key SkipExportToStandardXmlExportV16 with value
                        // Doctype=Lieferschein,OrderNoOK=false skips when the doctype name is
                        // Lieferschein or the OrderNoOK field text is false.
                        foreach (string exportSkipPrefix in list)
                        {
                            msg = $"Check SkipExportToKey: " + exportSkipPrefix;
                            _log.InfoFormatOrConsole(msg);
                            // Replace removes every occurrence of the prefix, not just the leading
                            // one. A key that is exactly SkipExportTo leaves an empty suffix.
                            var exportTypeShortName = exportSkipPrefix.Replace(prefixForExportSkip, "");
                            // This is a case-insensitive substring test: suffix
                            // StandardXmlExportV1 matches every V1x type, and an empty suffix
                            // matches every export type.
                            if (!exportTypeName.ToUpper().Contains(exportTypeShortName.ToUpper())) continue;

                            var skipExportCustomValue = profile.GetCustomSettingValue<string>(exportSkipPrefix, string.Empty);
                            if (string.IsNullOrWhiteSpace(skipExportCustomValue))
                            {
                                writeLog($"No Value for '{exportSkipPrefix}' for Export: '{exportTypeName}'", "Warning");
                                continue;
                            }

                            // Commas and semicolons both separate conditions, and the conditions
                            // are ORed. Empty pieces from doubled separators are dropped.
                            var conditions = skipExportCustomValue.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (var condition in conditions)
                            {
                                try
                                {

                                    if (!condition.Contains("="))
                                    {
                                        writeLog($"SkipExportTo: {condition} funktioniert aktuell nur mit '='", "Error");
                                        continue;
                                    }

                                    // Text before the first '=' is the field name and text after
                                    // it is the expected value, with no trimming. So 'OrderNoOK =
                                    // false' looks up 'OrderNoOK ' and expects ' false'. Anything
                                    // after a second '=' is ignored.
                                    var keyAndVal = condition.Split('=');
                                    var INTERNALFIELDNAME = keyAndVal[0] ?? "";
                                    var VALUE = keyAndVal[1] ?? "";

                                    DocumentField field;
                                    string doctypeName = null;
                                    // For the key Doctype, the doctype name is looked up from the
                                    // field so it can be compared with a name. The container field
                                    // itself keeps its id.
                                    if (INTERNALFIELDNAME == "Doctype")
                                    {
                                        // A numeric text on the doctype field is taken as the id
                                        // first. Failing that, a positive DoctypeId on the field
                                        // is used. Otherwise doctypeName stays null and the raw
                                        // field text is compared.
                                        field = container.GetDoctypeField();
                                        if (field != null && IsNumeric(field.Text))
                                        {
                                            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                                            var doctypeByField = doctypeService.GetDoctype(int.Parse(field.Text));
                                            doctypeName = doctypeByField.Name;
                                        }
                                        else if (field != null && field.DoctypeId > 0)
                                        {
                                            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                                            var doctypeByField = doctypeService.GetDoctype(field.DoctypeId);
                                            doctypeName = doctypeByField.Name;
                                        }
                                    }
                                    else
                                    {
                                        field = container.GetResultByInternalName(INTERNALFIELDNAME);
                                    }

                                    if (field == null)
                                    {
                                        // This fallback also covers a Doctype key when the
                                        // container has no doctype field, since GetResult is then
                                        // tried with the literal name Doctype.
                                        field = container.GetResult(INTERNALFIELDNAME);
                                    }

                                    var fieldText = doctypeName ?? field?.Text;
                                    msg = $"SkipExportTo: InternalFieldName: {INTERNALFIELDNAME} | Value: {VALUE} | Text: {fieldText}";
                                    _log.Debug(msg);

                                    // The comparison uses the invariant culture and ignores case,
                                    // so Doctype=lieferschein matches a doctype named
                                    // Lieferschein.
                                    if (field != null && string.Equals(fieldText, VALUE, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        skipExport = true;
                                        writeLog($"SkipExportTo: {exportTypeName}={skipExport} by InternalFieldName: {INTERNALFIELDNAME} | Value: {VALUE} | Text: {field?.Text}", "Debug");
                                        return skipExport;
                                    }

                                    // A condition such as 'OrderNoOK=' skips when no field is
                                    // found. If the field exists, the empty value matches only
                                    // empty text, not null.
                                    if (field == null && string.IsNullOrWhiteSpace(VALUE))
                                    {
                                        skipExport = true;
                                        writeLog($"SkipExportTo: {exportTypeName}={skipExport} by InternalFieldName: {INTERNALFIELDNAME} | Value: {VALUE} | Text: {field?.Text}", "Debug");
                                        return skipExport;
                                    }
                                }
                                catch (Exception _e)
                                {
                                    // An error in one condition is logged, and the next condition
                                    // is still tried.
                                    _log.Error(_e);
                                }
                            }
                        }

                        writeLog("Do not SkipExportTo: " + exportTypeName, "Debug");
                    }
                    catch (Exception _e)
                    {
                        // On an error outside the per-condition try, skipExport is still false at
                        // this point, so the export proceeds.
                        _log.Error(_e);
                    }
                }

                return skipExport;
            }
            catch (Exception e)
            {
                _log.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Must run before SkipExport for the profile-driven conditions to take effect. Calling it
        /// again replaces the list instead of appending to it.
        /// </summary>
        public void Initialize(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            _conditions.Clear();
            // Both built-in conditions are opt-in through boolean settings that default to false.
            // They are always added in this order, ahead of any named type.
            if (profile.GetCustomSettingValue<bool>("Disable_StandardExport_If_OrderNoOK_fail", false))
            {
                _conditions.Add(new PreExportFileProcessingOrderNoOKCondition());
            }

            if (profile.GetCustomSettingValue<bool>("Disable_StandardExport_If_DeliveryNoteNumberOK_fail", false))
            {
                _conditions.Add(new PreExportFileProcessingDeliveryNoteNoCondition());
            }

            if (profile.PreExportFileConditionTypeNames.Any())
            {
                var assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();
                foreach (var preExportFileProcessingTypeName in profile.PreExportFileConditionTypeNames)
                {
                    // An unresolvable type name aborts Initialize with an exception and leaves
                    // only the entries added so far.
                    var preExportFileProcessingCondition = assemblyService.GetInterfaceObject<IPreExportFileProcessingCondition>(preExportFileProcessingTypeName);
                    if (preExportFileProcessingCondition == null)
                    {
                        throw new ArgumentNullException("Fehler. IPreExportFileProcessingCondition Typ konnte nicht erstellt werden");
                    }

                    // List.Contains uses the instance's equality, so a name listed twice is kept
                    // once only if both calls yield equal objects.
                    if (!_conditions.Contains(preExportFileProcessingCondition))
                    {
                        _conditions.Add(preExportFileProcessingCondition);
                    }
                }
            }
        }

        /// <summary>
        /// With the default style, int.TryParse accepts surrounding whitespace and a sign, so ' 12'
        /// and '-3' count as numeric. Values beyond the int range do not.
        /// </summary>
        private static bool IsNumeric(string value)
        {
            return int.TryParse(value, out _);
        }
    }
}
#pragma warning restore 162
