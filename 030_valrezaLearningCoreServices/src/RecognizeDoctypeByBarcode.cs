/*
 * Sets a document's type from its barcode, using profile settings that map a doctype name to a
 * barcode pattern. Each setting entry has the form "doctype=pattern"; the doctype is looked up by
 * name or internal name in the list passed in, and the pattern is tested as a prefix or a suffix
 * of the barcode. The first entry that matches adds a doctype recognition result to the document
 * and ends the search with true. No barcode, no matching entry or any exception gives false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;


using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// The recognize doctype by barcode service.
    /// </summary>
    public class RecognizeDoctypeByBarcode : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognizeDoctypeByBarcode
    {

        /// <summary>
        /// The _log.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(RecognizeDoctypeByBarcode));

        /// <summary>
        /// Sets the doctype by barcode.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool SetDoctypeByBarcode(RecognitionContainer container, List<Doctype> doctypesForProfile)
        {
            // Any exception inside is logged and turned into false, so callers only see success or
            // no match.
            try
            {
                // Barcodes erkennen
                var barcode = container.RecognitionDocument.GetBarcode();

                // Without a barcode no settings are read.
                if (!string.IsNullOrWhiteSpace(barcode))
                {
                    string[] setDoctypePerBarcodeImportSyntaxKeyValuePair = container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.SetDoctypePerBarcodeOnImportSyntax, new string[] { "" });

                    if (setDoctypePerBarcodeImportSyntaxKeyValuePair != null && setDoctypePerBarcodeImportSyntaxKeyValuePair.Any())
                    {

                        foreach (string s in setDoctypePerBarcodeImportSyntaxKeyValuePair)
                        {
                            // Blank entries, like the single one in the supplied default, are
                            // skipped.
                            if (string.IsNullOrWhiteSpace(s))
                            {
                                continue;
                            }

                            // For example "Invoice=INV*" gives the two parts "Invoice" and "INV*";
                            // "Invoice=" leaves one part and "a=b=c" three, and both are skipped.
                            var split = s.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                            if (split.Length != 2)
                            {
                                continue;
                            }

                            string doctypeName = split[0];
                            string barcodeSyntax = split[1];

                            // The first doctype whose display name or internal name equals the
                            // left part is used.
                            var doc = doctypesForProfile.FirstOrDefault(x => x.Name == doctypeName || x.InternalName == doctypeName);
                            if (doc == null)
                            {
                                _log.WarnFormat("Doctype '{0}' not found on Profile!", doctypeName);
                                continue;
                            }

                            if (barcodeSyntax != null && string.IsNullOrWhiteSpace(barcodeSyntax))
                            {
                                _log.WarnFormat("Keine Barcodesyntax hinterlegt!");
                                continue;
                            }

                            // A pattern without a star is treated as a prefix, so "INV" becomes
                            // "INV*".
                            if (!barcodeSyntax.Contains("*"))
                                barcodeSyntax = barcodeSyntax + "*";

                            // With "INV*" the barcode "INV123" matches because it starts with
                            // "INV"; with "*XYZ" the next test matches any barcode ending in
                            // "XYZ".
                            bool amEnd = barcodeSyntax.EndsWith("*") && barcode.StartsWith(barcodeSyntax.TrimEnd('*'));
                            bool amAnfang = barcodeSyntax.StartsWith("*") && barcode.EndsWith(barcodeSyntax.TrimStart('*'));

                            // Entries are tried in setting order and the first match wins, so
                            // order decides between overlapping patterns.
                            if (amEnd || amAnfang)
                            {
                                _log.InfoFormat("Dokumenttyp {0} durch Barcode {1} (mit der Syntax {2}) erkannt!", doc, barcode, barcodeSyntax);
                                // The result needs the id of the doctype field, read through the
                                // field service.
                                var fieldService = ServiceFactory.Get<IFieldService>();
                                Field field = fieldService.GetDoctypeField(doc.Id);
                                var recRes = new RecognitionResult();
                                recRes.Text = doc.Name;
                                recRes.InternalValue = doc.Id;
                                recRes.FieldId = field.Id;
                                recRes.FieldName = "Dokumenttyp";
                                recRes.DoctypeId = doc.Id;
                                recRes.RecognitionSource = RecognitionSource.Validation;
                                // The result is marked as validated and secured on import.
                                recRes.Validity = ValidityContainer.SafeByImport;
                                container.RecognitionDocument.AddFinalResult(recRes);
                                // Besides being added as a final result, it is stored under the
                                // key "Dokumenttyp", replacing any earlier entry there.
                                container.RecognitionDocument.Results["Dokumenttyp"] = recRes;
                                return true;
                            }
                        }

                    }
                }
                return false;
            }
            catch (Exception e)
            {
                _log.Error(e);
                return false;
            }
        }

    }
    
}
