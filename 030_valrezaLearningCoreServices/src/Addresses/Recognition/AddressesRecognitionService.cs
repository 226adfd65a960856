namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Tools;
    using valreza.CaptureThis.Common.Addresses;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices.Addresses;
    using valreza.Learning.Core.IServices.Addresses.Clients;
    using valreza.Learning.Core.IServices.Log;
    using valreza.Learning.Core.IServices.OrganizationLevel;
    using valreza.Learning.Core.IServices.Recognition;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Translation;
    using Ninject;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IoC_Kernel = valreza.AF.Common.IoC_Kernel;

    /// <summary>
    /// Addresses recognition main service implementing IAddressesRecognitionService.
    /// Implemented to check the addresses recognitions in one place.
    /// </summary>
    public class AddressesRecognitionService : ServiceBase, IAddressesRecognitionService
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(AddressesRecognitionService));

        /// <summary>
        /// The organizational level recognition service.
        /// </summary>
        private readonly IOrganizationvalreZaRecognitionService _organizationvalreZaRecognitionService;

        /// <summary>
        /// The relevant field service.
        /// </summary>
        private readonly IRelevantFieldService _relevantFieldService;

        /// <summary>
        /// The log service.
        /// </summary>
        private readonly ILogService _logService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressesRecognitionService"/> class.
        /// </summary>
        /// <param name="organizationvalreZaRecognitionService">The organizational level recognition service.</param>
        /// <param name="relevantFieldService">The relevant field service.</param>
        /// <param name="logService">The log service.</param>
        public AddressesRecognitionService(IOrganizationvalreZaRecognitionService organizationvalreZaRecognitionService,
                                           IRelevantFieldService relevantFieldService, ILogService logService)
        {
            this._organizationvalreZaRecognitionService = organizationvalreZaRecognitionService ?? throw new ArgumentNullException(nameof(organizationvalreZaRecognitionService));
            this._relevantFieldService = relevantFieldService ?? throw new ArgumentNullException(nameof(relevantFieldService));
            this._logService = logService ?? throw new ArgumentNullException(nameof(logService));
        }

        /// <summary>
        /// Recognizes the sender.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <param name="recognitionAddressTypes">The list with recognition address types.</param>
        /// <exception cref="ArgumentNullException">If recognitionContainer is null.</exception>
        public void RecognizeSender(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            if (recognitionContainer == null)
            {
                throw new ArgumentNullException(nameof(recognitionContainer));
            }

            // Failures in sender recognition are logged and written to the document log but not
            // rethrown, so later recognition steps still run.
            try
            {
                this.WriteLog(recognitionContainer, TranslationKeys.Absenderkennung_wird_ausgefuehrt, "Info");

                var senderRecognitionService = IoC_Kernel.Kernel.Instance.Get<ISenderMainRecognitionService>();
                var senderAddressResultContainer = senderRecognitionService.Recognize(recognitionContainer, recognitionAddressTypes);
                // A null container or one with no number results leaves the supplier number field
                // unchanged.
                if (senderAddressResultContainer != null && senderAddressResultContainer.NumberResults.Count > 0)
                {
                    var bestSenderResult = this.PriorizeSender(senderAddressResultContainer, recognitionContainer);
                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                    var supplierNumberField = clientService.GetSupplierNumberField(recognitionContainer.Profile.Id);
                    recognitionContainer.RecognitionDocument.AddFinalResult(supplierNumberField, bestSenderResult);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                this.WriteLog(recognitionContainer, e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Recognizes the receiver.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <param name="recognitionAddressTypes">The list with recognition address types.</param>
        /// <exception cref="ArgumentNullException">Thrown when recognitionContainer is null.</exception>
        public void RecognizeReceiver(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            if (recognitionContainer == null)
            {
                throw new ArgumentNullException(nameof(recognitionContainer));
            }

            try
            {
                // Receiver recognition runs unless the profile explicitly disables it; a missing
                // setting counts as enabled.
                if (recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableReceiverRecognition, true))
                {
                    this._organizationvalreZaRecognitionService.Recognize(recognitionContainer, OrganizationvalreZaRecognitionTarget.Receiver, recognitionAddressTypes);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                this.WriteLog(recognitionContainer, e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Recognizes the receiver of goods.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <exception cref="ArgumentNullException">Thrown when recognitionContainer is null.</exception>
        public void RecognizeReceiverOfGoods(RecognitionContainer recognitionContainer)
        {
            if (recognitionContainer == null)
            {
                throw new ArgumentNullException(nameof(recognitionContainer));
            }

            try
            {
                // Only value-list fields are considered; goods-receiver recognition runs only when
                // the profile has a relevant field for it, matched either by data-field kind or by
                // internal name.
                var relevantFields = this._relevantFieldService.GetRelevantFields(recognitionContainer.RecognitionDocument, recognitionContainer.Profile)
                    .Where(x => x.IsValueList)
                    .ToList();

                if (relevantFields.Any(x => x.IsReceiverOfGoodsDataField() || x.InternalName == "ReceiverOfGoods"))
                {
                    // An empty address type list is passed, unlike the sender and receiver calls,
                    // which take their list from the caller.
                    this._organizationvalreZaRecognitionService.Recognize(recognitionContainer, OrganizationvalreZaRecognitionTarget.ReceiverOfGoods, new List<OrganizationvalreZaAddressType>());
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                this.WriteLog(recognitionContainer, e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Recognizes the receiver of invoice.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <exception cref="ArgumentNullException">Thrown when recognitionContainer is null.</exception>
        public void RecognizeReceiverOfInvoice(RecognitionContainer recognitionContainer)
        {
            if (recognitionContainer == null)
            {
                throw new ArgumentNullException(nameof(recognitionContainer));
            }

            try
            {
                // Same gate as the goods receiver: invoice-receiver recognition runs only when a
                // relevant value-list field for it exists.
                var relevantFields = this._relevantFieldService.GetRelevantFields(recognitionContainer.RecognitionDocument, recognitionContainer.Profile)
                    .Where(x => x.IsValueList)
                    .ToList();

                if (relevantFields.Any(x => x.IsReceiverOfInvoiceDataField() || x.InternalName == "ReceiverOfInvoice"))
                {
                    this._organizationvalreZaRecognitionService.Recognize(recognitionContainer, OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice, new List<OrganizationvalreZaAddressType>());
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                this.WriteLog(recognitionContainer, e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Recognizes the sender of goods.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <exception cref="ArgumentNullException">Thrown when recognitionContainer is null.</exception>
        public void RecognizeSenderOfGoods(RecognitionContainer recognitionContainer)
        {
            if (recognitionContainer == null)
            {
                throw new ArgumentNullException(nameof(recognitionContainer));
            }

            try
            {
                // Same gate for the sender of goods: without a matching relevant value-list field
                // nothing is recognized.
                var relevantFields = this._relevantFieldService.GetRelevantFields(recognitionContainer.RecognitionDocument, recognitionContainer.Profile)
                    .Where(x => x.IsValueList)
                    .ToList();

                if (relevantFields.Any(x => x.IsSenderOfGoodsDataField() || x.InternalName == "SenderOfGoods"))
                {
                    this._organizationvalreZaRecognitionService.Recognize(recognitionContainer, OrganizationvalreZaRecognitionTarget.SenderOfGoods, new List<OrganizationvalreZaAddressType>());
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
                this.WriteLog(recognitionContainer, e.ToString(), "Error");
            }
        }

        /// <summary>
        /// Chooses the correct sender.
        /// </summary>
        /// <param name="senderResultContainer">The sender result container.</param>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <returns>The result of choosing the correct sender.</returns>
        private RecognitionResult PriorizeSender(AddressResultContainer senderResultContainer, RecognitionContainer recognitionContainer)
        {
            // Picks the highest threshold points, then the earliest page, then results with an
            // empty region before ones with a region, then the topmost region; returns null only
            // when there are no results.
            var bestSender = senderResultContainer.NumberResults
                .OrderByDescending(x => x.TresholdPoints)
                .ThenBy(x => x.Page)
                .ThenBy(x => !x.Region.IsEmpty)
                .ThenBy(x => x.Region.Top)
                .FirstOrDefault();

            return bestSender;
        }

        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <param name="message">The message to write in the log.</param>
        /// <param name="logEntryType">Log entry type.</param>
        private void WriteLog(RecognitionContainer recognitionContainer, string message, string logEntryType)
        {
            // The message goes to both the file logger and the document log entry keyed by archive
            // id, barcode, user and station.
            _log.InfoFormat(message);

            var documentGuid = recognitionContainer.RecognitionDocument.GetBarcode();
            var station = LogServiceStationNames.GetStationNameByManagerMode(recognitionContainer.Mode);

            this._logService.Insert(recognitionContainer.RecognitionDocument.ArchiveId, message, documentGuid, logEntryType, EnvironmentTools.UserName, station);
        }

        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="recognitionContainer">The recognition container.</param>
        /// <param name="message">The message to write in the log.</param>
        /// <param name="messageParameter">The message parameter.</param>
        /// <param name="logEntryType">Log entry type.</param>
        /// <param name="messagePrefix">The message prefix.</param>
        /// <param name="documentIssueClass">Document issue class.</param>
        /// <param name="documentResolveIssueAction">Document resolve issue action type.</param>
        private void WriteLog(RecognitionContainer recognitionContainer, string message, string[] messageParameter, string logEntryType, string messagePrefix, string documentIssueClass = null, string documentResolveIssueAction = null)
        {
            // A null parameter array becomes one empty string so that the format call below and
            // the stored entry always have an array.
            messageParameter = messageParameter ?? new string[] { "" };

            // The formatted text goes only to the file logger; the log service receives the raw
            // message with its parameters separately.
            _log.InfoFormat(string.Format(message, messageParameter));

            var documentGuid = recognitionContainer.RecognitionDocument.GetBarcode();
            var station = LogServiceStationNames.GetStationNameByManagerMode(recognitionContainer.Mode);

            this._logService.Insert(recognitionContainer.RecognitionDocument.ArchiveId, message, documentGuid, logEntryType, EnvironmentTools.UserName, station, messageParameter, messagePrefix, documentIssueClass, documentResolveIssueAction);
        }
    }
}
