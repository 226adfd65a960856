/*
 * Resolves export values for a document container: the barcode through a chain of fallbacks, and
 * the sender's VAT ID together with a validity describing where it came from. Field and address
 * services are pulled from the IoC kernel and may be missing, in which case the lookups that need
 * them are skipped. The instance methods test document properties to tell whether a document was
 * exported by a batch export.
 */
using System;

namespace valreza.ImportExport
{
    using AF.Common.IoC_Kernel;
    using AF.Common.Logging;
    using CaptureThis.Common.Recognition;
    using Learning.Core.IServices;
    using Learning.Domain.Entities.Addresses.AddressConnections;
    using Learning.Domain.Entities.Profiles;

    public class ExportHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (ExportHelper));

        /// <summary>
        /// Fetches the field service itself, then overwrites doc.Barcode with the resolved value,
        /// even when the inner overload logged that the two differ.
        /// </summary>
        public static string SetupBarcode(Workflow.Core.DocumentContainer doc)
        {
            var fieldService = Kernel.Instance.TryGet<IFieldService>();
            var barcode = SetupBarcode(doc, fieldService);
            doc.Barcode = barcode;
            return barcode;
        }

        /// <summary>
        /// Tries three sources in order until one is non-blank: the field whose internal name is
        /// "Barcode", read by its configured name; the document's own Barcode property; then a
        /// field literally named "Barcode". Only the first lookup is guarded, and its errors are
        /// logged before the chain goes on. doc.Barcode is filled only if it was blank, and any
        /// remaining difference is logged as a warning.
        /// </summary>
        public static string SetupBarcode(Workflow.Core.DocumentContainer doc, IFieldService fieldService)
        {
            var barcode = "";
            try
            {
                var barcodeField = fieldService?.GetFieldByInternalName("Barcode");
                if (barcodeField != null)
                {
                    barcode = ParserTools.GetFieldValueForExport<string>(doc, barcodeField.Name);
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
            if (string.IsNullOrWhiteSpace(barcode))
            {
                barcode = doc.Barcode;
            }
            if (string.IsNullOrWhiteSpace(barcode))
            {
                barcode = ParserTools.GetFieldValueForExport<string>(doc, "Barcode");
            }
            if (string.IsNullOrWhiteSpace(doc.Barcode))
            {
                doc.Barcode = barcode;
            }
            if (doc.Barcode != barcode)
            {
                _log.WarnFormat("doc.Barcode({0}) != barcode({1})", doc.Barcode, barcode);
            }

            return barcode;
        }

        /// <summary>
        /// provides the current VatId or UStdNr of the Sender
        /// </summary>
        public static string GetSenderVatIdToExport(Workflow.Core.DocumentContainer container, Profile profile, out CaptureThis.Common.Recognition.ValidityContainer validityContainer)
        {
            // Starts as an empty ID with the default validity, which is what comes back when no
            // source below supplies a value.
            validityContainer = CaptureThis.Common.Recognition.ValidityContainer.Default;
            string senderVatId = "";

            // The learning sources are consulted only when this profile setting is on; otherwise
            // only the address lookup below can supply an ID.
            bool useVatIdFromLearning = profile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.EXPORT_SENDERVATID_SOURCE_TRAINING_FF, false);
            if (useVatIdFromLearning)
            {
                var valId = container.GetResultByFieldName("VatIdOfSender");
                // The VAT ID field is used only when filled and its recognition source is
                // learning.
                var vatLearnTrained = valId != null && !valId.IsEmpty && valId.RecognitionSource.IsLearning();
                if (vatLearnTrained)
                {
                    senderVatId = valId.Text;
                    validityContainer = CaptureThis.Common.Recognition.ValidityContainer.SafeByLearning;
                }
                else if (vatLearnTrained == false)
                {
                    // Falls back to the sales tax number when the learned VAT ID is not usable;
                    // that value is marked unsafe with a calculation source.
                    var valStLId = container.GetResultByFieldName("SalesTaxNo");
                    var learnTrained = valStLId != null && !valStLId.IsEmpty;
                    if (learnTrained)
                    {
                        senderVatId = valStLId.Text;
                        validityContainer = new CaptureThis.Common.Recognition.ValidityContainer(CaptureThis.Common.Recognition.ValidityState.Unsafe, CaptureThis.Common.Recognition.ValiditySource.Calculation,
                                                                  CaptureThis.Common.Recognition.MatchingValidity.None, null);
                    }
                }
            }
            AddressType senderAddressType = AddressType.SenderOrReceiver;

            // A sender address from the address service takes precedence over both learning
            // sources whenever it carries a VAT ID.
            var provider = Kernel.Instance.TryGet<valreza.Learning.Core.IServices.Addresses.IAddressService>();
            var senderAddress = provider?.GetAddressByAddressTypeFromDocumentContainer(container, senderAddressType);
            if (senderAddress != null)
            {
                if (string.IsNullOrWhiteSpace(senderAddress.VatId) == false)
                {
                    // Spaces are removed and letters upper-cased, so "de 123 456" becomes
                    // "DE123456".
                    senderVatId = senderAddress.VatId.Replace(" ", "").ToUpper();
                    validityContainer = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }
            else
            {
                // With no address but a sender number set, only a debugger break is raised; any
                // learned value stays.
                if (string.IsNullOrWhiteSpace(container.SenderNumber) == false)
                {
                    CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Absender Addresse nicht vorhanden!?");
                }
            }
            return senderVatId;
        }

        public bool IsExportedByBatchExport(Workflow.Core.DocumentContainer container)
        {
            bool isExported = false;
            bool isBatchExport = false;
            isExported = CheckProperty(container, Workflow.Core.DocumentPropertyConstants.DocumentStatus, Workflow.Core.DocumentStatus.Exported.ToString());
            isBatchExport = CheckProperty(container, Workflow.Core.DocumentPropertyConstants.ExportType, "DocumentBatchExport");
            // Both properties must match; & evaluates both checks, which only read properties.
            return isExported & isBatchExport;
        }

        public bool CheckProperty(Workflow.Core.DocumentContainer container, string key, string value)
        {
            bool result = false;
            object property = container.getProperty(key);
            // A missing or blank property counts as no match; otherwise its string form must equal
            // value exactly, case included.
            if (property != null && !string.IsNullOrWhiteSpace(property.ToString()))
            {
                result = property.ToString() == value;
            }
            return result;
        }
    }
}
