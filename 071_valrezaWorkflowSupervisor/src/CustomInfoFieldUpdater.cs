/*
 * Copies up to ten document values, chosen per profile, into the columns CustomInfoField1 to
 * CustomInfoField10 of the document's row. UpdateCustomInfoFields resolves the assigned profile
 * through the IoC kernel, first by id and then by name. It goes on only when the profile's
 * custom-info setting is enabled. For each column, ReadFieldValue reads which internal field name
 * the profile maps to it, takes that value from the document, normalises it and appends a
 * name/value pair to two parallel lists. All pairs are then written in one SaveDocument call, and
 * any exception is logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Workflow.Supervisor
{
    public class CustomInfoFieldUpdater
    {
        private static readonly ILog _log =
           LogManager.GetLogger(typeof (CustomInfoFieldUpdater));

        public void UpdateCustomInfoFields(ISupervisorSqlQueries sqlQueries, DocumentContainer docIn)
        {

            string documentId = docIn.Header.DocumentId.ToString();


            var customInfoField_names = new List<string>();
            var customInfoField_values = new List<object>();

            var svProfileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile assignedProfile = null;

            // Negative ids are treated as unassigned and skip the id lookup; id 0 is still looked
            // up.
            if (docIn.Header.AssignedProfileId > -1)
                assignedProfile = svProfileService.GetById(docIn.Header.AssignedProfileId);

            if (assignedProfile == null)
                //fallback...if the profile does no longer exists then find by name (should happen only after a profile switch)
                assignedProfile = svProfileService.GetByName(docIn.Header.AssignedProfileName);

            // A profile lookup that finds nothing by id or by name leaves null here, and then no
            // column is written.
            bool customInfoFieldsEnabled = assignedProfile != null &&
                assignedProfile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_ENABLE_CUSTOMINFOFIELDS, false);

            if (customInfoFieldsEnabled)
            {

                // A failure in any column or in the save abandons all ten columns. The method
                // still returns normally.
                try
                {

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField1",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField2",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField3",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField4",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField5",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField6",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField7",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField8",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField9",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME, customInfoField_names, customInfoField_values);

                    ReadFieldValue(assignedProfile, docIn, "CustomInfoField10",
                        ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME, customInfoField_names, customInfoField_values);


                    // ReadFieldValue appends exactly one pair per call, so ten names and ten
                    // values arrive here. A column with no mapping or no value carries DBNull and
                    // overwrites whatever the row held.
                    sqlQueries.SaveDocument(customInfoField_names.ToArray(),
                                            customInfoField_values.ToArray(),
                                            documentId);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }


        }

        /// <summary>
        /// Resolves one column and appends one name/value pair to the lists. The profile setting
        /// gives an internal field name. "Dokumenttyp" or "DocType", in any case, select the
        /// workflow document type instead of a field. Any other name is mapped to a field's display
        /// name via IFieldService, or used as it is when no field is found.
        /// </summary>
        private static void ReadFieldValue(Profile profile, DocumentContainer documentContainer, string custominfoFieldColumn,
            string profileKeyForInternalFieldName, List<string> customInfoField_names, List<object> customInfoField_values)
        {

            object value = null;


            //docType ist kein Feld...ist Workflow-Doctype
            string internalFieldName =
                profile.GetCustomSettingValue(profileKeyForInternalFieldName, "");

            // An empty or missing setting leaves value null, which becomes DBNull below.
            if (!string.IsNullOrWhiteSpace(internalFieldName))
            {

                var fieldIsDocType = false;

                Field field = null;
                string fieldName;
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                if (string.Equals(internalFieldName, "Dokumenttyp", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(internalFieldName, "DocType", StringComparison.OrdinalIgnoreCase))
                {
                    fieldName = "Dokumenttyp";
                    fieldIsDocType = true;
                }
                else
                {
                    field = fieldService.GetFieldByInternalName(internalFieldName);

                    if (field != null)
                    {
                        fieldName = field.Name;
                    }
                    else
                    {
                        // An unknown internal name is only warned about. The document is then
                        // searched for a result under that internal name itself.
                        _log.WarnFormat("Feld: " + internalFieldName + " nicht gefunden");
                        fieldName = internalFieldName;
                    }
                }

                if (!string.IsNullOrWhiteSpace(fieldName))
                {
                    DocumentField docField;
                    if (fieldIsDocType)
                    {
                        // The document type comes from its own doctype field, not from a named
                        // result.
                        docField = documentContainer.GetDoctypeField();
                    }
                    else
                    {
                        docField = documentContainer.GetResult(fieldName);
                    }
                    if (docField != null)
                    {

                        object internalValue = docField.InternalValue;


                        // Typed internal values are formatted through GetStringValue. The doctype
                        // field always uses its Text, as does any field without an internal value.
                        // Empty Text leaves value null.
                        if ((internalValue != null) && (!fieldIsDocType))
                        {
                            value = GetStringValue(internalValue);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(docField.Text))
                            {
                                if ((field != null) && field.IsFormatField())
                                {
                                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Hier sollte ggf. kein Wert verwendet werden?");
                                }

                                value = docField.Text;
                            }
                            else
                            {
                                value = null;
                            }
                        }
                    }
                    else
                    {
                        _log.WarnFormat("No result for {0}", fieldName);
                    }
                }


            }

            // Null becomes DBNull, so absent values are stored as database nulls.
            if (value == null)
                value = DBNull.Value;
            else
            {
                if (value is string)
                {
                    // Strings are made single-line. Leading and trailing CR/LF are trimmed, each
                    // Environment.NewLine becomes a space, and double spaces are halved in one
                    // pass. The result then goes to Truncate4Datebase with limit 1000. Example on
                    // Windows: "A\r\nB  C\r\n" becomes "A\r\nB  C", then "A B  C", then "A B C".
                    // In that one pass, four spaces become two.
                    value =
                        (value?.ToString() ?? "").Trim(new char[]
                        {
                            '\r', '\n'
                        }).Replace(Environment.NewLine, " ").Replace("  ", " ").Truncate4Datebase(1000);
                }

            }

            // The pair is appended even when the value is DBNull, which keeps both lists aligned.
            customInfoField_names.Add(custominfoFieldColumn);
            customInfoField_values.Add(value);

        }

        /// <summary>
        /// Every non-doctype internal value goes through the same default-format string conversion.
        /// </summary>
        private static object GetStringValue(object internalValue)
        {
            return internalValue.ToStringByDefaultFormat();
        }

    }
}
