/*
 * Builds a posting text from the document's final order number and a shortened sender name, and
 * writes it into the PostingText field and into the PostingText column of each final table.
 * Process resolves the field service from the IoC kernel, gets both parts through the two static
 * helpers, and joins them with spaces. Values whose recognition source is Lookups are kept and not
 * overwritten. Any exception is logged rather than thrown, so changes made before it remain in
 * place.
 */
namespace Garnerix
{
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Assemblies;
    using valreza.CaptureThis.Common.Doctypes;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses;
    using valreza.Learning.Core.IServices.Programmability;
    using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using Ninject;
    using System;
    using System.Text;
    

    /// <summary>
    /// Projekt spezifisches PostProcessing für Garnerix
    /// </summary>
    [Programmability("Projekt spezifisches PostProcessing für Garnerix", CaptureThisProgrammabilityLife.ENDLESS)]
    public class GarnerixPostProcessing : IPostProcessing
    {
        /// <summary>
        /// Log
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(GarnerixPostProcessing));
                
        /// <summary>
        /// Project-specific PostProcessing
        /// - Add the OrderNo and the Supplier (if available) to the PostingText Field.
        /// </summary>
        public void Process(RecognitionDocument recognitionDocument, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            // Failures below are only logged, so this method does not pass exceptions on to its
            // caller.
            try
            {
                var fieldService = Kernel.Instance.Get<IFieldService>();
                var postingField = fieldService.GetFieldByInternalName("PostingText");
                // Without a PostingText field definition nothing is changed, not even the table
                // columns.
                if (postingField != null)
                {
                    var shortSendername = GetShortSenderName(recognitionDocument, profile, fieldService);
                    var orderNo = GetOrderNo(recognitionDocument, fieldService);

                    // Each part gets a trailing space; order "4711" and sender "Muster" give "4711
                    // Muster " before trimming. The capacity of 30 is only an initial size, not a
                    // limit.
                    var sb = new StringBuilder(30);
                    if (!string.IsNullOrWhiteSpace(orderNo)) sb.AppendFormat("{0} ", orderNo);
                    if (!string.IsNullOrWhiteSpace(shortSendername)) sb.AppendFormat("{0} ", shortSendername);

                    // Trimming drops the trailing separator; if both parts are empty the result is
                    // an empty string, and that empty string is still written below.
                    var newPostingText = sb.ToString().Trim(',', ' ');
                    var finalResult = recognitionDocument.GetOrCreateFinalResult(postingField);
                    // A value set by the if-then lookup rules takes precedence; only a warning
                    // with both texts is logged.
                    if (finalResult.RecognitionSource == RecognitionSource.Lookups)
                    {
                        _log.WarnFormat("'{0}' wird nicht mit '{1}' überschrieben da der vorhandene Wert aus den Wenn-Dann-Regeln stammt.", finalResult.Text, newPostingText);
                    }
                    else
                    {
                        finalResult.Set(newPostingText);
                    }

                    // Each cell is checked on its own, regardless of whether the header field
                    // above was overwritten.
                    foreach (var dataTable in recognitionDocument.GetFinalTables())
                    {
                        var column = dataTable.GetColumnByInternalNameOrName("PostingText");
                        if (column != null)
                        {
                            foreach (var row in dataTable)
                            {
                                // Rows that lack a cell for the column get one created, so every
                                // row ends up with the posting text unless its cell came from
                                // lookups.
                                var cell = row.GetOrCreateCell(column.ColumnName);
                                if (cell.RecognitionSource != RecognitionSource.Lookups)
                                {
                                    cell.Set(newPostingText);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Ermittle die OrderNo aus den Erkennungsdaten
        /// </summary>
        /// <param name="document"></param>
        /// <param name="fieldService"></param>
        /// <returns></returns>
        private static string GetOrderNo(
            RecognitionDocument document,
            IFieldService fieldService)
        {
            // Stays empty when the OrderNo field is not defined or has no final result; the caller
            // checks with IsNullOrWhiteSpace, so a null Text is also handled.
            var orderNo = "";
            var orderNoField = fieldService.GetFieldByInternalName("OrderNo");
            if (orderNoField != null)
            {
                // Finale Erkennung
                var orderNoResult = document.GetFinalResult(orderNoField);   
                if (orderNoResult != null) orderNo = orderNoResult.Text;
            }

            return orderNo;
        }

        /// <summary>
        /// Kurzform des Sendernamen für den PostingText
        /// </summary>
        /// <param name="document"></param>
        /// <param name="profile"></param>
        /// <param name="fieldService"></param>
        /// <returns></returns>
        private static string GetShortSenderName(
            RecognitionDocument document, 
            valreza.Learning.Domain.Entities.Profiles.Profile profile,
            IFieldService fieldService)
        {
            var result = "";
            var supplierRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");
            if (supplierRefIdField != null)
            {
                // The supplier reference text is used as the external number of a sender address
                // for incoming documents, scoped to the document's client and the profile.
                var supplierRefId = document.GetFinalResult(supplierRefIdField);
                if (supplierRefId != null)
                {
                    var addressService = Kernel.Instance.Get<IAddressService>();
                    var address = addressService.GetAddressByExternalNumber(
                        supplierRefId.Text, 
                        AddressType.Sender, 
                        DocumentInputType.Incoming, 
                        document.ClientId, 
                        profile.Id);
                    if (address != null)
                    {
                        // A missing name is treated as empty, which yields an empty result.
                        var name = address.Name ?? "";
                        var minLength = 5;
                        var maxLength = 15;

                        if (name.Length > minLength)
                        {
                            // The search for a space starts at index 5. "Muster Handel GmbH" has
                            // its first space at 6, so len is 6 and the result is "Muster". "Alpha
                            // Beta" has a space at 5, giving "Alpha".
                            var idx = name.IndexOf(' ', minLength);
                            // With no space found, idx is -1 and the full length is used, capped
                            // at 15: "Beispielunternehmen" becomes "Beispielunterne".
                            var len = Math.Min(maxLength, idx >= minLength ? idx : name.Length);
                            result = name.Substring(0, len);
                        }
                        else
                        {
                            // Names of five characters or fewer are used unchanged.
                            result = name;
                        }
                    }
                }
            }

            return result;
        }
    }
}
