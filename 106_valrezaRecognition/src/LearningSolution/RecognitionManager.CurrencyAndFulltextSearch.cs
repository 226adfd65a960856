/*
 * Runs recognition steps over a RecognitionContainer: currency recognition, sender and receiver
 * address enrichment, and full-text search over the document's OCR results. Each step is gated by
 * a mode: the container's mode for currency and address work, the manager's own Mode for full-text
 * search. Profile custom settings decide which address lookups run. When timing logs are
 * requested, each log line reports the total elapsed time of a stopwatch shared across the whole
 * document.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Data.ScriptDB;
using valreza.HumanReadableRepresentation.HTML;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Addresses.Recognition;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;
using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace valreza.Recognition.LearningSolution
{
    using System.Linq;
    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.Learning.Core.IServices.Addresses;
    using valreza.Learning.Core.Services;
    using valreza.Learning.Domain.Entities;

    public partial class RecognitionManager : ServiceBase, IRecognitionManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionManager));
        private static readonly TestSetLogic _testSetLogic = new TestSetLogic();

        /// <summary>
        /// Acts only when the container is in Learning mode; in any other mode neither recognition
        /// nor logging happens.
        /// </summary>
        private void RecognizeCurrency(RecognitionContainer recognitionContainer, IUnitOfWork uow, bool writeTimeLog, Stopwatch stopwatchTotalDocument)
        {
            if (recognitionContainer.Mode == ManagerMode.Learning)
            {
                var currencyRecognitionService = ServiceFactory.Get<ICurrencyRecognitionService>(uow);
                currencyRecognitionService.Recognize(recognitionContainer);

                if (writeTimeLog)
                {
                    // The logged value is the stopwatch's total elapsed time since the document
                    // started, not the duration of this step alone.
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms",
                        "Currency Recognition", stopwatchTotalDocument.ElapsedMilliseconds), "Debug");
                }
            }
        }

        private void SearchAndSetSenderAndReceiverDetails(RecognitionContainer container, Profile profile)
        {
            // Runs in every mode, before the mode check, so additional sender fields are written
            // even when the searches below are skipped.
            new AdditionalSenderFieldWriter().WriteAdditionalSenderFieldsToDocument(container);

            if (container.Mode == ManagerMode.Learning || container.Mode == ManagerMode.Scripting)
            {
                // This setting is read with true as the second argument, while the two receiver
                // settings below pass false.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_SearchForAddressValuesBySelectedSenderData, true))
                {
                    var senderItemFinderByAddressData = new SenderItemFinderByAddressData();
                    senderItemFinderByAddressData.SearchForAddressValuesBySelectedSenderData(container);
                    WriteLog("Search for address values by selected sender data", "Debug");
                }

                // Filtering happens before the receiver search, so that search sees only receiver
                // results left inside the receiver region when the setting is on.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AllowReceiverDataOnlyInReceiverRegion, false))
                {
                    ReceiverRegionTools.RemoveReceiverResultsOutsideReceiverRegion(container);
                }

                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_SearchForAddressValuesBySelectedReceiverData, false))
                {
                    var receiverItemFinderByAddressData = new ReceiverItemFinderByAddressData();
                    receiverItemFinderByAddressData.SearchForAddressValuesBySelectedReceiverData(container);
                    WriteLog("Search for address values by selected receiver data", "Debug");
                }
            }
        }

        public void FulltextSearchWithRegexandValueListValuesNew(RecognitionContainer recognitionContainer,
            IUnitOfWork uow)
        {
            // This checks the manager's Mode, not the container's Mode.
            if (Mode == ManagerMode.Scripting)
                return;

            // The reader must point at this document's OCR results before RunFullTextSearch reads
            // the container.
            recognitionContainer.MultiPageResultReader = recognitionContainer.RecognitionDocument.OcrResults;
            RunFullTextSearch(uow, recognitionContainer);
        }

        private void FulltextSearchWithRegexandValueListValues(RecognitionDocument recognitionDocument,
            RecognitionContainer container, IUnitOfWork uow, bool writeTimeLog, Stopwatch stopwatchTotalDocument)
        {
            if (Mode == ManagerMode.Scripting)
                return;

            // Same sequence as the public variant: assign the OCR reader, then search. The only
            // additions are the explicit document argument and the optional timing log.
            container.MultiPageResultReader = recognitionDocument.OcrResults;
            RunFullTextSearch(uow, container);

            if (writeTimeLog)
            {
                WriteLog(string.Format("------------ Timelog: {0} at {1}ms",
                    "FullTextSearch", stopwatchTotalDocument.ElapsedMilliseconds), "Debug");
            }
        }

        internal static bool AddressesHaveSameName(Address addressA, Address addressB)
        {
            // Returns false if either address is null, including when both are null; otherwise it
            // compares only the Name values.
            return addressA != null && addressB != null && addressA.Name == addressB.Name;
        }

        public void AnalyseEntityCache()
        {
            try
            {
                var values = EntityCache.LogEntries.GetValues().ToArray();
                foreach (var value in values)
                {

                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
