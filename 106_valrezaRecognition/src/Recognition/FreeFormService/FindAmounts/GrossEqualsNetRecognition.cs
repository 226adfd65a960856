/*
 * Decides whether a document falls under the reverse-charge rule of § 13b UStG, stores that answer
 * in the GrossEqualsNet field and, when it holds, rewrites the amount fields so gross and net
 * match and the tax fields hold zero. RecognizeAndAdjustAmounts drives the flow:
 * RecognizeAndSetHasTaxFreeKeyword either reuses a stored GrossEqualsNet result or scans the OCR
 * lines for German keywords, SetGrossEqualsNet writes a true answer, and
 * SyncAmountsForGrossEqualsNet then adjusts the amounts. Services are resolved from the Ninject
 * kernel at the moment they are used. IsSameCountry is separate: it compares the country prefixes
 * of the client's and the supplier's VAT ids. Most paths log exceptions and return null or stop,
 * rather than throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Recognition.Recognition.FreeFormService.FindAmounts;

public class GrossEqualsNetRecognition
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(GrossEqualsNetRecognition));

    /// <summary>
    /// A stored result counts only when it reads "true", either as an IValueRow key or as a string,
    /// compared case-sensitively. Any other stored value, including "false", falls through to the
    /// keyword scan. The result is null only when that scan fails.
    /// </summary>
    public bool? RecognizeAndSetHasTaxFreeKeyword(RecognitionContainer container, bool useExistingResult = true)
    {
        bool? resultHasTaxFreeKeyword = null;
        if (useExistingResult)
        {
            var recognitionResult = container.RecognitionDocument.GetFinalResultByInternalNameOrFieldName("GrossEqualsNet");
            if (recognitionResult != null && recognitionResult.HasValue)
            {
                if (recognitionResult.InternalValue is IValueRow valueRow && valueRow.Key == "true")
                {
                    resultHasTaxFreeKeyword = true;
                }
                else if (recognitionResult.InternalValue is string text && text == "true")
                {
                    resultHasTaxFreeKeyword = true;
                }
            }
        }

        if (resultHasTaxFreeKeyword == null)
        {
            resultHasTaxFreeKeyword = HasTaxFreeKeyword(container);
        }

        // A false answer also reaches SetGrossEqualsNet, which ignores it, so an existing
        // GrossEqualsNet value is left as it is.
        if (resultHasTaxFreeKeyword != null)
        {
            SetGrossEqualsNet(container, resultHasTaxFreeKeyword.Value);
        }

        return resultHasTaxFreeKeyword;
    }
    
    /// <summary>
    /// Passing false for useExistingResult forces a new keyword scan. Any exception is logged and
    /// swallowed, so changes made before the throw stay in place.
    /// </summary>
    public void RecognizeAndAdjustAmounts(RecognitionContainer container, bool useExistingResult = true)
    {
        try
        {
            var hasTaxFreeKeyword = RecognizeAndSetHasTaxFreeKeyword(container, useExistingResult);

            // The is-true pattern skips both false and null, so an unknown result leaves the
            // amounts untouched.
            if (hasTaxFreeKeyword is true)
            {
                // Beträge müssen Ausgerichtet werden, da vorher die Steuern in die Beträge gerechnet wurden
                // 1. Netto = Gross  netto ist außerdem optional
                // 2. Tax Betrag löschen
                // 3. Tax rate löschen
                // 4. UsedPartsTax löschen
                SyncAmountsForGrossEqualsNet(container);
            }
        }
        catch (Exception exc)
        {
            _log.Error(exc);
        }
    }

    /// <summary>
    /// Fields are looked up by internal name in the profile's relevant fields, so any of them can
    /// be null when the profile lacks it. The order matters: gross and NetTotal are aligned first,
    /// Net3 is then copied from gross, and the tax fields are zeroed last.
    /// </summary>
    private void SyncAmountsForGrossEqualsNet(RecognitionContainer container)
    {
        var fieldService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
        var fields = fieldService.GetRelevantFieldsForProfile(container.Profile);
        var fieldNetTotal = fields.FirstOrDefault(c => c.InternalName == "NetTotal");
        var fieldGross = fields.FirstOrDefault(c => c.InternalName == "Gross");
        var fieldNet = fields.FirstOrDefault(c => c.InternalName == "Net");
        var fieldNet2 = fields.FirstOrDefault(c => c.InternalName == "Net2");
        var fieldNet3 = fields.FirstOrDefault(c => c.InternalName == "Net3");
        var fieldVat = fields.FirstOrDefault(c => c.InternalName == "VAT");
        var fieldVat2 = fields.FirstOrDefault(c => c.InternalName == "VAT2");

        var recoResultNetTotal = container.RecognitionDocument.GetOrCreateFinalResult(fieldNetTotal);
        var recoResultGross = container.RecognitionDocument.GetOrCreateFinalResult(fieldGross);
        var recoResultNet3 = container.RecognitionDocument.GetOrCreateFinalResult(fieldNet3);
        // This guard applies only when gross came from learning. In that case, a learning-sourced
        // value in NetTotal, Net, Net2, VAT or VAT2 ends the method, so learned amounts are not
        // overwritten. If gross did not come from learning, none of these checks run.
        if (recoResultGross.HasValue && recoResultGross.RecognitionSource.IsLearning())
        {
            if (recoResultNetTotal.HasValue && recoResultNetTotal.RecognitionSource.IsLearning())
            {
                return;
            }

            var recoResultNet = container.RecognitionDocument.GetOrCreateFinalResult(fieldNet);
            if (recoResultNet.HasValue && recoResultNet.RecognitionSource.IsLearning())
            {
                return;
            }

            var recoResultNet2 = container.RecognitionDocument.GetOrCreateFinalResult(fieldNet2);
            if (recoResultNet2.HasValue && recoResultNet2.RecognitionSource.IsLearning())
            {
                return;
            }

            var recoResultVat = container.RecognitionDocument.GetOrCreateFinalResult(fieldVat);
            if (recoResultVat.HasValue && recoResultVat.RecognitionSource.IsLearning())
            {
                return;
            }

            var recoResultVat2 = container.RecognitionDocument.GetOrCreateFinalResult(fieldVat2);
            if (recoResultVat2.HasValue && recoResultVat2.RecognitionSource.IsLearning())
            {
                return;
            }
        }

        // Gross wins when both are non-zero. If gross is empty or zero but NetTotal is, say,
        // 119.00, gross takes NetTotal's values, so the check below passes and Net3 also gets
        // 119.00.
        if (recoResultGross.HasValue && recoResultGross.GetDecimal() != 0)
        {
            recoResultNetTotal.FillWithDocumentValuesFrom(recoResultGross);
        }
        else if (recoResultNetTotal.HasValue && recoResultNetTotal.GetDecimal() != 0)
        {
            recoResultGross.FillWithDocumentValuesFrom(recoResultNetTotal);
        }

        // Reaching the else branch means both gross and NetTotal were empty or zero; the method
        // returns before the clearing loop, so the tax fields keep their values.
        if (recoResultGross.HasValue && recoResultGross.GetDecimal() != 0)
        {
            recoResultNet3.FillWithDocumentValuesFrom(recoResultGross);
        }
        else
        {
            _log.Warn("Gross Value not found for GrossEqualsNet");
            return;
        }

        var fieldVatTotal = fields.FirstOrDefault(c => c.InternalName == "VatTotal");
        var fieldUsedPartsTax = fields.FirstOrDefault(c => c.InternalName == "UsedPartsTax");

        // Entries that the profile lacks are null and are skipped; each remaining field is cleared
        // and then set to 0.00, so it ends up holding zero rather than being empty.
        var removeFields = new List<Field> { fieldNet, fieldNet2, fieldVat, fieldVat2, fieldVatTotal, fieldUsedPartsTax };
        foreach (var field in removeFields)
        {
            if (field != null)
            {
                var recoResult = container.RecognitionDocument.GetOrCreateFinalResult(field);
                recoResult.ClearData(false);
                recoResult.Set(0.00m);
            }
        }
    }

    /// <summary>
    /// Returns true on the first OCR line that contains any keyword, false if no scanned line does,
    /// and null if the scan throws.
    /// </summary>
    private bool? HasTaxFreeKeyword(RecognitionContainer container)
    {
        // Existenz des Schluesselwortes: — die Steuerschuldnerschaft des Leistungsempfängers
        // gemäß § 13b UStG
        
        // Die Schriftform dieser Rechnung entspricht nicht aller Voraussetzungen des § 14 Ab...
        // Leistungsempfängers gemäß § 13b Umsatzsteuergesetz.
        // ""Übernahme der Steuerschuldnerschaft des Leistungsempfängers gemäß § 13b UStG"

        try
        {
            var rcTestList = new List<string>();
            rcTestList.Add("Steuerschuldnerschaft des Leistungsempfängers");
            rcTestList.Add("Leistungsempfänger als Steuerschuldner");
            rcTestList.Add("Leistungsempfänger geschuldet");
            rcTestList.Add("von der Steuer befreite Füllung");
            rcTestList.Add("nach § 13b");
            rcTestList.Add("13 b UStG");
            rcTestList.Add("UStG 13 b");
            rcTestList.Add("13b (Abs");
            rcTestList.Add("gemäß 13b");
            rcTestList.Add("Umsatzsteuer befreit");
            rcTestList.Add("Reverse Charge Verfahren");
            rcTestList.Add("Steuerschuldnerschaft");
            rcTestList.Add("auf den Leistungsempfänger über");
            rcTestList.Add("Die Steuerschuld geht nach");

            // Keywords and line texts go through the same removal of special characters and
            // whitespace and the same lowercasing, so both sides are compared in one form.
            var rcTestNormalizedList = rcTestList.Select(x => x.RemoveSpecialCharsAndWhitespaces().ToLower()).ToList();

            // Pages for which MustSkip returns true, given the page number and the page count, are
            // not scanned.
            var pageSkipChecker = new PageSkipChecker(2, 2);

            var multiPageResultReader = container.MultiPageResultReader;
            foreach (var singlePageResultReader in multiPageResultReader.OcrPages)
            {
                // A reader that is not a SinglePageResultReaderBase gives null here; reading Page
                // on it then throws, and the catch below turns that into a null result.
                if (pageSkipChecker.MustSkip((singlePageResultReader as SinglePageResultReaderBase).Page, multiPageResultReader.PageCount))
                    continue;

                foreach (var ocrLine in singlePageResultReader.OcrLines)
                {
                    var normalizedLineText = ocrLine.Text.RemoveSpecialCharsAndWhitespaces().ToLower();

                    // The debug log records the raw line text with its page and line index before
                    // the early return.
                    if (rcTestNormalizedList.Any(x => normalizedLineText.Contains(x)))
                    {
                        var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                        logService.WriteLog(container, $"Found HasTaxFreeKeyword in '{ocrLine.Text}' on Page: {ocrLine.Page} LN:{ocrLine.LineIndex}", "Debug");
                        return true;
                    }
                }
            }

            return false;
        }
        catch (Exception exc)
        {
            _log.Error(exc);
            return null;
        }
    }

    /// <summary>
    /// Acts only on true, so a false argument writes nothing. The field is looked up globally by
    /// internal name rather than from the profile. A plain field gets the string "true"; a
    /// value-list field gets "true" parsed for the container's client. These are the two shapes
    /// RecognizeAndSetHasTaxFreeKeyword checks when it rereads the field.
    /// </summary>
    public void SetGrossEqualsNet(RecognitionContainer container, bool isGrossEqualsNet)
    {
        if (isGrossEqualsNet)
        {
            try
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetFieldByInternalName("GrossEqualsNet");
                if (field != null)
                {
                    var recoResultTaxFree = container.RecognitionDocument.GetOrCreateFinalResult(field);
                    if (!field.IsValueList)
                    {
                        recoResultTaxFree.Set("true");
                    }
                    else
                    {
                        var fieldFormatParser = IoC_Kernel.Kernel.Instance.Get<IFieldFormatParser>();
                        ParseResult parseResult =
                            fieldFormatParser.Parse(field, "true", container.ClientId);

                        recoResultTaxFree.Set(parseResult.ParsedValue);
                    }
                }
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }
        }
    }

    /// <summary>
    /// Returns null whenever the client, its first address, the sender result or the supplier
    /// address is missing, when either VAT id is blank or shorter than four characters, or on any
    /// exception. Otherwise it returns the outcome of the prefix comparison.
    /// </summary>
    public bool? IsSameCountry(RecognitionContainer container)
    {
        try
        {
            var client = container.Client;
            if (client == null)
            {
                _log.Info("No Client recognized");
                return null;
            }

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

            // Only the client's first address is consulted.
            var clientAddress = clientService.GetAddressesForClient(client.Id).FirstOrDefault();
            if (clientAddress == null)
            {
                _log.Error("No Address for Client:" + client.ExternalNumber + " set");
                return null;
            }

            int charLength = 4;

            var vatId = clientAddress.VatId;
            if (string.IsNullOrWhiteSpace(vatId))
            {
                _log.Warn("VatId is not set for Client: " + client.ExternalNumber);
                return null;
            }

            if (vatId.Length < charLength)
            {
                _log.Error("VatId Length is not correct Client: " + client.ExternalNumber + " = " +vatId);
                return null;
            }

            var recognitionDocument = container.RecognitionDocument;
            var recognitionResultSender =
                recognitionDocument.GetFinalResultByInternalNameOrFieldName("SupplierRefId");
            if (recognitionResultSender is null || recognitionResultSender.IsEmpty)
            {
                _log.Info("No Sender recognized");
                return null;
            }

            var addressService = IoC_Kernel.Kernel.Instance.Get<IAddressService>();
            // The supplier is found from the text of the SupplierRefId result, as a sender address
            // of email input type, scoped to the container's client and profile.
            var supplierAddress = addressService.GetAddressByExternalNumber(recognitionResultSender.Text,
                AddressType.Sender, DocumentInputType.Email, container.ClientId,
                container.Profile.Id);

            if (supplierAddress == null)
            {
                _log.Error("No Address for " + recognitionResultSender.Text + " set");
                return null;
            }

            var vatId2 = supplierAddress.VatId;
            if (string.IsNullOrWhiteSpace(vatId2))
            {
                _log.Warn("VatId is not set for Sender: " + recognitionResultSender.Text);
                return null;
            }

            if (vatId2.Length < charLength)
            {
                _log.Error("VatId Length is not correct Sender: " + recognitionResultSender.Text + " = " + vatId2);
                return null;
            }

            var isSameCountryInVatId = IsSameCountryInVatId(vatId2, vatId);
            return isSameCountryInVatId;
        }
        catch (Exception exc)
        {
            _log.Error(exc);
            return null;
        }
    }

    /// <summary>
    /// Takes the first two characters after Trim and passes them through RemoveNumberChars; unless
    /// two characters remain, the result is null. For example, "DE123456789" and "de987654321" both
    /// give a two-letter prefix and compare equal, because the comparison ignores case. An id that
    /// is shorter than two characters once trimmed makes Substring throw, which IsSameCountry
    /// catches and turns into null.
    /// </summary>
    private static bool? IsSameCountryInVatId(string firstVatId, string secondVatId)
    {
        var beginningOfFirstVat = firstVatId.Trim().Substring(0, 2).RemoveNumberChars();
        if (beginningOfFirstVat.Length != 2)
        {
            return null;
        }

        var beginningOfSecondVat = secondVatId.Trim().Substring(0, 2).RemoveNumberChars();
        if (beginningOfSecondVat.Length != 2)
        {
            return null;
        }

        return string.Equals(beginningOfFirstVat, beginningOfSecondVat,
            StringComparison.InvariantCultureIgnoreCase);
    }
}
