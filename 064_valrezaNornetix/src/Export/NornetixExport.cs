/*
 * Writes the per-document variable file for the XtCon handoff as key=value lines: first the image
 * path, the Nornetix document type and the sender name, optionally a GLN, then at most one line
 * per field group from the base class's grouping. CreateIniFile relies on helpers inherited from
 * NornetixExportBase for grouping, tax presets, client and sender lookup and text preparation, and
 * adds only the line layout and the validity flags itself. CheckAndAdjustLength normalizes
 * delivery note numbers and cuts each one to 16 characters.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using valreza.Translation;
using Ninject;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.DocumentContainerExport;
using valreza.CaptureThis.Common.SQL;

namespace valreza.Nornetix.Export
{
    /// <summary>
    /// Nornetix export "NornetixExport", PreExportPosition.APPEND_LATE
    /// </summary>
    [Programmability("XtCon für Rechnungen an Nscale V1 (VERALTET -> NICHT VERWENDEN!!)", PreExportPosition.APPEND_LATE)]
    public class NornetixExport : NornetixExportBase, IPreExportFileProcessing
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(NornetixExport));
        #endregion

        protected override void CreateIniFile(Profile profile, string fullVarFileName, DocumentContainer doc, DocumentContainerFile documentContainerFile,
        string fullImageFileName, List<Field> fields, string externalClientNumber)
        {
            _log.InfoFormat("CreateIniFile: {0}", fullVarFileName);
            // The false argument overwrites any existing file, and Encoding.Unicode writes UTF-16
            // little endian with a byte order mark.
            using (StreamWriter w = new StreamWriter(fullVarFileName, false, Encoding.Unicode))
            {

                w.WriteLine("Dateipfad=" + fullImageFileName);

                int doctypeId = doc.GetDoctypeId();

                var groupedFieldsz = GetGroupedFields(profile, fields, doctypeId);
                PresetTaxFields(groupedFieldsz, doc);

                // The line carries the Nornetix document type mapped through the profile, not the
                // raw doctypeId read above.
                int doctypeIdNornetix = GetDoctypeId4Nornetix(profile, doctypeId);
                w.WriteLine("CIM_IN_Dokumenttyp=" + doctypeIdNornetix);

                //Client ID, also unsere Firmennummer bestimmen
                int clientId = GetClientId(doc, fields);

                //Absender bestimmen ZZ349
                string senderExternalNumber = GetExternalNumberOfSender(doc, fields);
                string senderName = WriteSenderName(clientId, profile.Id, senderExternalNumber);

                w.WriteLine("CIM_IN_SenderName=" + senderName);

                // The GLN line is added only for profiles whose display name contains the marker
                // text; comparing upper-cased makes the match ignore case.
                if (profile.DisplayName.ToUpper().Contains("BEISPIELKUNDE"))
                {
                    string gln = GetGLN(senderExternalNumber, clientId);
                    w.WriteLine("CIM_IN_GLN=" + gln);
                }

                // Each group's key is the target attribute name and its value the list of fields
                // feeding it; a group yields at most one attribute line, built up in
                // multiValueValueString and written after the inner loop.
                foreach (var field in groupedFieldsz)
                {
                    string multiValueValueString = "";
                    foreach (Field inField in field.Value)
                    {
                        if (inField.IsDoctypeField)
                        { }
                        else
                        {
                            string thisFieldName = inField.Name;
                            _log.DebugFormat("Write {0}", thisFieldName);
                            if (doc.FieldCollection.ContainsKey(thisFieldName))
                            {
                                var docFieldValue = doc.FieldCollection[thisFieldName];

                                var validity = docFieldValue.Validity;
                                // The gross and PO fields also emit a TRUE or FALSE validity line
                                // from their Validity; this happens before the attribute prefix
                                // check, so the flag is written even when the group itself is not
                                // exported.
                                if (thisFieldName == Constants._grossFieldName)
                                {
                                    if (validity != null && validity.IsSafe())
                                    {
                                        w.WriteLine("CIM_IN_CALC_VALIDE=TRUE");
                                    }
                                    else
                                    {
                                        w.WriteLine("CIM_IN_CALC_VALIDE=FALSE");
                                    }
                                }
                                else
                                {
                                    if (thisFieldName == Constants.PONumberFieldName)
                                    {
                                        if (validity != null && validity.IsSafe())
                                        {
                                            w.WriteLine("CIM_IN_ERP_VALIDE=TRUE");
                                        }
                                        else
                                        {
                                            w.WriteLine("CIM_IN_ERP_VALIDE=FALSE");
                                        }
                                    }
                                }
                                bool isMultiValueField = IsMultiValueField(inField);
                                string textValueToWrite = PrepareText(docFieldValue, isMultiValueField);

                                // Once the group's line has started, later fields append with a
                                // semicolon; for example a group MV_X whose fields hold 1 and 2
                                // gives MV_X=1;2.
                                if (!string.IsNullOrEmpty(multiValueValueString))
                                {
                                    multiValueValueString += ";" + textValueToWrite;
                                }
                                else
                                {
                                    string attributeName = field.Key;
                                    // Only attributes starting with MV_ or CIM_IN_ are exported;
                                    // any other key ends the group at its first field through the
                                    // break below.
                                    if (attributeName.StartsWith("MV_") ||
                                        attributeName.StartsWith("CIM_IN_"))
                                    {
                                        // A blank value still starts the line when the group has
                                        // more than one field, so later values keep their
                                        // positions, as in MV_X=;2; a blank value in a
                                        // single-field group produces no line.
                                        if (!string.IsNullOrWhiteSpace(textValueToWrite) || field.Value.Count > 1)
                                        {
                                            // Only the first value of the delivery note attribute
                                            // is length-checked; values appended from further
                                            // fields of the group are not.
                                            if (attributeName == "CIM_IN_Lieferscheinnummer" && !string.IsNullOrWhiteSpace(textValueToWrite))
                                            {
                                                textValueToWrite = CheckAndAdjustLength(attributeName, textValueToWrite);
                                            }
                                            multiValueValueString = attributeName + "=" + textValueToWrite;
                                        }
                                        else
                                        {
                                            _log.DebugFormat("Leerer Wert für {0} wird nicht geschrieben! Achtung Attribut müssen in nScale als optional markiert sein",attributeName);
                                        }
                                    }
                                    else
                                    {
                                        _log.DebugFormat("{0} wird nicht exportiert -> Nächstes Feld", attributeName);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // A gross or PO field missing from the document is reported as not
                                // valid; any other missing field is only logged and adds nothing
                                // to the line.
                                if (thisFieldName == Constants.PONumberFieldName)
                                {
                                    w.WriteLine("CIM_IN_ERP_VALIDE=FALSE");
                                }
                                else if (thisFieldName == Constants._grossFieldName)
                                {
                                    w.WriteLine("CIM_IN_CALC_VALIDE=FALSE");
                                }
                                else
                                {
                                    _log.WarnFormat("{0} wurde nicht im export gefunden!", thisFieldName);
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(multiValueValueString))
                        w.WriteLine(multiValueValueString);
                }

                w.Flush();
            }
        }


        /// <summary>
        /// Removes spaces, turns |, comma, slash and hyphen into semicolons, splits on semicolons
        /// while dropping empty parts, and cuts each part to 16 characters. Example:
        /// "ABCDEFGHIJKLMNOPQRS / 123" becomes "ABCDEFGHIJKLMNOPQRS;123"; its first part has 19
        /// characters, so the result is "ABCDEFGHIJKLMNOP;123".
        /// </summary>
        private static string CheckAndAdjustLength(string attributeName, string textValueToWrite)
        {
            // 1 String in Teile zerlegen
            textValueToWrite = textValueToWrite.Replace(" ", "");
            textValueToWrite = textValueToWrite.Replace("|", ";");
            textValueToWrite = textValueToWrite.Replace(",", ";");
            textValueToWrite = textValueToWrite.Replace("/", ";");
            textValueToWrite = textValueToWrite.Replace("-", ";");
            var x = textValueToWrite.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            var wasTooLong = false;
            for (var i = 0; i < x.Length; i++)
            {
                var a = x[i];
                if (a.Length > 16)
                {
                    wasTooLong = true;
                    //Trunc um die ersten 16 Zeichen
                    x[i] = a.Substring(0, 16);
                    _log.ErrorFormat("{0}={1} is too long! ({2}) > Reduced to {3}", attributeName, textValueToWrite, textValueToWrite.Length, x[i]);
                }
            }

            // Parts are rejoined only when one was cut; otherwise the normalized string is
            // returned as it is, so empty parts the split dropped remain, as in 12;;34.
            if (wasTooLong)
                textValueToWrite = string.Join(";", x);
            return textValueToWrite;
        }
    }
}
