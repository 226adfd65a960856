/*
 * Turns a field's internal value into display text, using the display format that a doctype
 * assigns to that field. The formatting path looks up the field's display setting by field id and
 * doctype id. It then applies that setting's format provider. In every other case it falls back to
 * ToStringByDefaultFormat: the field is not a format field, no setting or format exists, or
 * formatting throws. The lookup helpers find a field by internal name, first within the doctype
 * and then globally, and pick the doctype-specific setting or else the first one available.
 */
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using Ninject;
using valreza.AF.Common;

namespace valreza.Learning.Core.Services.Booking
{
    public static class ColumnFormatterService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ColumnFormatterService));

        /// <summary>
        /// The doctype is loaded through the IoC kernel only for a positive id; zero or a negative
        /// id formats with no doctype, which later counts as doctype -1.
        /// </summary>
        public static string GetFormattedTextForColumn(Field field, object internalObject, int doctypeId)
        {
            Doctype doctype = null;
            if (doctypeId > 0)
            {
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                doctype = doctypeService.GetDoctype(doctypeId);
            }
            var result = GetFormattedTextForColumn(field, internalObject, doctype);

            return result;
        }

        public static string GetFormattedTextForColumn(Field field, object internalObject, Doctype doctype)
        {
            string resultText;
            // Fields that are not format fields skip the display-setting lookup entirely and
            // always use the default format.
            if (field.IsFormatField())
            {
                try
                {
                    // Passing -1 makes the positive-id check in GetDoctypeDisplaySettingForField
                    // fail, so the first setting in the container is used.
                    var typeId = (doctype != null ? doctype.Id : -1);
                    var displaySetting = GetDoctypeDisplaySettingForField(field.Id, typeId);
                    if (displaySetting != null)
                    {
                        var format = displaySetting.DisplayFormat;
                        if (format != null)
                        {
                            // The cast assumes every FormatProvider implements
                            // IFormatProviderBase; a failed cast lands in the catch below and
                            // falls back to default formatting.
                            resultText = ((IFormatProviderBase)format.FormatProvider).ToString(internalObject);
                            // A non-null, non-string value that formats to blank text is only
                            // logged as an error; the blank resultText is still returned.
                            if (internalObject != null && !(internalObject is string) && string.IsNullOrWhiteSpace(resultText))
                            {
                                _log.ErrorFormat("Fehler beim Formatieren von: {0}", internalObject);
                            }
                            else
                            {
                                // Null on either side compares as empty text, so a debug entry is
                                // written only when formatting actually changed the text, for
                                // example 5 becoming "5,00".
                                if ((internalObject?.ToString() ?? "") != (resultText ?? ""))
                                {
                                    if (_log.IsDebugEnabled)
                                    {
                                        _log.DebugFormat("{0} wurde in {1} umgewandelt!", internalObject, resultText);
                                    }

                                }

                            }
                        }
                        else
                        {
                            _log.WarnFormat("Für das Feld {0} ist kein Anzeigeformat definiert!", field.Name);
                            resultText = internalObject.ToStringByDefaultFormat();
                        }
                    }
                    else
                    {
                        _log.WarnFormat("Für das Feld {0} ist kein Dokumenttyp Setting fuer '{1}' definiert!", field.Name, (doctype != null ? doctype.Name : "Unbekannt"));
                        resultText = internalObject.ToStringByDefaultFormat();
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    // Any exception in the lookup or the formatting yields the default format
                    // rather than propagating.
                    resultText = internalObject.ToStringByDefaultFormat();
                    return resultText;
                }
            }
            else
            {
                resultText = internalObject.ToStringByDefaultFormat();
            }

            return resultText;
        }

        /// <summary>
        /// Without a doctype there is nothing to search, so an empty list is returned instead of
        /// null, and callers can rely on FirstOrDefault.
        /// </summary>
        public static List<Field> GetFieldsByInternalName(string internalNameOfField, Doctype doctype)
        {
            if (doctype != null)
            {
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                return doctypeService.GetFieldsByInternalName(internalNameOfField, doctype);
            }
            return new List<Field>();
        }

        public static DoctypeDisplaySetting GetDoctypeDisplaySettingForField(string internalNameOfField, Doctype chosenDoctype)
        {
            if (chosenDoctype != null)
            {
                var foundFields = GetFieldsByInternalName(internalNameOfField, chosenDoctype);

                // If several fields share the internal name, the first one returned by the service
                // is used.
                Field checkField = foundFields.FirstOrDefault();

                //falls im Dokumenttyp kein Feld gefunden wurde, nehmen wir das Feld über den InternalName
                if (checkField == null)
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    checkField = fieldService.GetFieldByInternalName(internalNameOfField);
                }

                // A null doctype or an unknown internal name gives null, which callers treat as
                // "no display setting".
                if (checkField != null)
                    return GetDoctypeDisplaySettingForField(checkField.Id, chosenDoctype.Id);
            }

            return null;
        }

        /// <summary>
        /// Example: the container holds settings for doctypes 3 and 7; doctypeId 7 returns the
        /// doctype-7 setting, while doctypeId 9 or -1 returns the doctype-3 setting because it is
        /// first. A container that is null or has no settings returns null.
        /// </summary>
        public static DoctypeDisplaySetting GetDoctypeDisplaySettingForField(int fieldId, int doctypeId)
        {
            var fieldDefinitionService = IoC_Kernel.Kernel.Instance.Get<IServices.Completion.ICompletionFieldBehaviorService>();

            DoctypeDisplaySettingContainer displaySettingContainer = fieldDefinitionService.GetSettingContainer(fieldId); //Der Container kann null sein, wenn er noch nicht upgedatet ist
            DoctypeDisplaySetting settingByDoctypeId = null;

            if (displaySettingContainer?.DoctypeSettings != null)
            {
                if (doctypeId > 0)
                {
                    settingByDoctypeId = displaySettingContainer.DoctypeSettings.FirstOrDefault(x => x.DoctypeId == doctypeId);
                }

                if (settingByDoctypeId == null)
                {
                    settingByDoctypeId = displaySettingContainer.DoctypeSettings.FirstOrDefault();
                }
            }

            return settingByDoctypeId;
        }
    }
}
