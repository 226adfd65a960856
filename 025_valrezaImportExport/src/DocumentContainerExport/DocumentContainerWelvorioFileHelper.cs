/*
 * Sets container fields from imported text and saves containers as ".welvorio" XML. AddField looks
 * up the matching domain field through services from the IoC kernel, creates the document field if
 * there is none, and stores the text. It then refines the value through a value list lookup or the
 * field format parser, setting validity as it goes. The service lookups are optional: if a service
 * is missing or a lookup throws, the field is still added with its plain text. SaveToWelvorioFile
 * sets up an XmlExportToSingleFile and hands the work to its Export.
 */
using System;
using System.IO;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Extension helpers that fill container fields from imported text and save containers as
    /// ".welvorio" XML.
    /// </summary>
    public static class DocumentContainerWelvorioFileHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentContainerWelvorioFileHelper));

        public static void AddFieldByImport(this DocumentContainer container, string internalName, string textValue)
        {
            // Imported values start out with SafeByImport and drop to UnsafeByImport only if
            // format parsing throws.
            AddField(container, internalName, textValue, ValidityContainer.SafeByImport, ValidityContainer.UnsafeByImport);
        }

        public static void AddField(this DocumentContainer container, string internalName, string textValue)
        {
            AddField(container, internalName, textValue, ValidityContainer.Default, ValidityContainer.Default);
        }

        public static void AddField(this DocumentContainer container, string internalName, string textValue, ValidityContainer validitySafe, ValidityContainer validityUnsafe)
        {
            // An existing result with this internal name is reused, so a repeated call updates
            // that field object instead of building a new one.
            var field = container.GetResultByInternalName(internalName);

            Field domainField = null;
            try
            {
                // TryGet lets the method run without a registered field service. The lookup tries
                // the field's stored FieldId first and falls back to the internal name; errors are
                // logged and swallowed, which leaves domainField null.
                var svc = IoC_Kernel.Kernel.Instance.TryGet<IFieldService>();
                if (svc != null)
                {
                    if (field != null && field.FieldId > 0)
                    {
                        domainField = svc.GetField(field.FieldId);
                    }
                    if (domainField == null)
                    {
                        domainField = svc.GetFieldByInternalName(internalName);
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            if (field == null)
            {
                if (domainField != null)
                {
                    field = new DocumentField(domainField.Id, domainField.Name, domainField.InternalName);
                }
                else
                {
                    // Without a domain field the id is -1, and the internal name is also used as
                    // the display name.
                    field = new DocumentField(-1, internalName, internalName);
                }
                // Only newly created fields are marked as coming from XML import; a reused field
                // keeps its existing source.
                field.RecognitionSource = RecognitionSource.XmlImport;
            }

            // The field takes the id of whichever domain field was found, even when it was found
            // through the internal name.
            if (domainField != null)
                field.FieldId = domainField.Id;

            // The raw text is set first, so it stays as the value when neither the value list nor
            // the parser supplies anything.
            field.Set(textValue);
            field.Validity = validitySafe;

            if (domainField != null)
            {
                // For value list fields, the text is used as a key in the first of the field's
                // value lists. A hit replaces the field content with that entry; a miss keeps the
                // raw text and leaves validity unchanged.
                if (domainField.IsValueList)
                {
                    var svc = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    var cache = svc.CreateDatabaseSearchCache(domainField.ValueLists[0], false);
                    // The client filter is skipped when the field asks for it or when the header's
                    // client is Client.ValbeNorlientId.
                    var ignoreClientFilter = (domainField.IgnoreClientFilter || container.Header.ClientId == Client.ValbeNorlientId);
                    var tupel = cache.GetEntryByKey(textValue, container.Header.ClientId, null, ignoreClientFilter);
                    if (tupel != null)
                    {
                        field.Set(tupel);
                    }
                }
                else
                {
                    try
                    {
                        var formatparser = IoC_Kernel.Kernel.Instance.TryGet<IFieldFormatParser>();
                        if (formatparser != null)
                        {
                            var parseResult = formatparser.Parse(domainField, textValue, container.Header.ClientId);
                            // Only a matched parse sets InternalValue. An unmatched parse keeps
                            // the value from Set and the safe validity, and only calls the debug
                            // helper.
                            if (parseResult.Matched)
                            {
                                field.InternalValue = parseResult.ParsedValue;
                            }
                            else
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Format !?");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        // Only an exception thrown during parsing gives the field the unsafe
                        // validity.
                        field.Validity = validityUnsafe;
                    }
                }
            }
            _log.Info($"Set {field.InternalNameOfField} to {field.Text}/{field.InternalValue}");

            // AddResult is called both for a newly created field and for a reused one.
            container.AddResult(field);
        }

        /// <summary>
        /// The extension is forced to ".welvorio", for example "inv.pdf" becomes "inv.welvorio". Unless
        /// all properties are requested, only field values are kept.
        /// </summary>
        public static void SaveToWelvorioFile(this DocumentContainer container, string fullDir, string fileName, Profile profile = null, bool withAllProperties = false)
        {
            var xmlExportToSingleFile = new XmlExportToSingleFile(true);

            if (!withAllProperties)
            {
                xmlExportToSingleFile.PropertiesToExport.Remove(PropertyToExport.ProfileName);
                xmlExportToSingleFile.PropertiesToExport.Remove(PropertyToExport.DocumentFileName);
                xmlExportToSingleFile.PropertiesToExport.Remove(PropertyToExport.DocumentId);
                xmlExportToSingleFile.PropertiesToExport.Remove(PropertyToExport.Page);
                xmlExportToSingleFile.PropertiesToExport.Remove(PropertyToExport.Region);
            }

            // Export receives null as the field list and the file name with its extension forced.
            SaveToWelvorioFile(container, xmlExportToSingleFile, fullDir, Path.ChangeExtension(fileName, "welvorio"), null, profile);
        }

        public static void SaveToWelvorioFile(this DocumentContainer container, XmlExportToSingleFile xmlExportToSingleFile, string fullDir, string fileNameWithExtension, System.Collections.Generic.List<string> fieldNamesToExport = null, Profile profile = null)
        {
            // fileNameWithExtension is passed to Export as its target meta file name; profile may
            // be null.
            xmlExportToSingleFile.Export(container, profile, fieldNamesToExport, fullDir, fileNameWithExtension);
        }
   }
}
