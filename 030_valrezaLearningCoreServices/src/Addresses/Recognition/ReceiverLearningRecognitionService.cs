/*
 * Recognizes the receiver of a document from the trained regions of the ReceiverRegion field and
 * collects the matches in one AddressResultContainer. Recognize first checks two profile switches,
 * then makes sure the field allows multi-line text, loads its trained regions and sets up a
 * database search cache, falling back from receiver to client addresses when that setup fails.
 * Each region's OCR items are then handed to a ReceiverWordComparer, which writes into the shared
 * container under one stopwatch and the profile's time limits. Exceptions are logged and the
 * container is returned as it stands, empty if recognition stopped early.
 */
namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using valreza.AF.Common;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.Logging;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses;
    using valreza.Learning.Core.IServices.Addresses.Clients;
    using valreza.Learning.Core.IServices.Addresses.Recognition;
    using valreza.Learning.Core.IServices.Log;
    using valreza.Learning.Domain.Entities.Addresses;
    using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.ValueObjects.Recognition;

    using valreza.CaptureThis.Common.Addresses;
    using valreza.CaptureThis.Common.Enums;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Tools;

    using Ninject;

    /// <summary>
    /// Builds on ReceiverRecognitionServiceBase, whose InitializeAddressConfiguration and
    /// Initialize prepare the address search; the services used here are fetched from the Ninject
    /// kernel on each call.
    /// </summary>
    public class ReceiverLearningRecognitionService : ReceiverRecognitionServiceBase, IReceiverLearningRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReceiverLearningRecognitionService));

        /// <summary>
        /// Returns an empty container when both switches are off, when no trained region exists or
        /// when no search cache can be set up; the outer catch means callers never see an exception
        /// from here.
        /// </summary>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            var arc = new AddressResultContainer();

            try
            {
                var profile = recognitionContainer.Profile;

                // Either setting is enough to run recognition; both default to false, so a profile
                // that has neither returns at once.
                var useClientRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);
                var useReceiverInsteadOfClientOnIncomingDocumentsForValues = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseReceiverInsteadOfClientOnIncomingDocuments4Values, false);

                if (!useClientRecognition && !useReceiverInsteadOfClientOnIncomingDocumentsForValues)
                {
                    return arc;
                }

                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var rfTrainingField = fieldService.GetFieldByInternalName("ReceiverRegion");

                // The changed flag is saved through the field service, so later calls find it
                // already set and skip this update.
                if (!rfTrainingField.AllowMultiLine)
                {
                    _log.InfoFormat("Empfängerregion ist nicht auf Multiline eingestellt. Feld wird aktualisiert!");
                    rfTrainingField.AllowMultiLine = true;
                    fieldService.Update(rfTrainingField);
                }

                var fieldRegionRecognition = IoC_Kernel.Kernel.Instance.Get<IFieldRegionRecognition>();
                var recognitionResults = fieldRegionRecognition.GetTrainedRegionsForField(recognitionContainer, rfTrainingField);


                // A document with no trained region for this field has nothing to compare against
                // the address data.
                if (!recognitionResults.Any())
                {
                    return arc;
                }

                var addressType = AddressTypeForReceiverRecognition(recognitionContainer);


                InitializeAddressConfiguration(recognitionContainer.Profile, addressType, recognitionContainer.Client);
                IDatabaseSearchCache dsc;

                // -1 is passed when the container carries no client.
                var clientId = recognitionContainer.Client != null ? recognitionContainer.Client.Id : -1;

                // Initialize reports success and hands back the cache through the out parameter;
                // only a failed receiver setup is retried as client, and a failed client setup
                // moves on to the null check below.
                if (!this.Initialize(recognitionContainer.Profile, clientId, out dsc, addressType))
                {
                    if (addressType == AddressType.Receiver)
                    {
                        //ScanSnap Learning funktioniert aktuell nur mit Adressen vom Mandanten.
                        //Der Fallback würde hier dazu führen, dass ein komplettes Empfängeradressbuch importiert wird, obwohl der Nutzer den Mandanten einstellt.
                        DebugCTTools.BreakIfDebuggerIsAttached("Wechsel vom Receiver auf Client!");
                        addressType = AddressType.Client;
                        if (!this.Initialize(recognitionContainer.Profile, clientId, out dsc, addressType))
                        {
                            _log.Error("Initialize of IDatabaseSearchCache failed!");
                            return arc;
                        }
                    }
                }

                // Taken after the possible fallback, so it describes the address type that was
                // actually initialized.
                var databaseCacheTypeIsClient = addressType == AddressType.Client;

                // A null cache always ends recognition; the more specific message is written only
                // when no client is set.
                if (dsc == null)
                {
                    if (recognitionContainer.Client == null)
                    {
                        if (addressType == AddressType.Client)
                        {
                            _log.WarnFormat("Mandanten Adressen konnten nicht geladen werden!");
                        }
                        else if (addressType == AddressType.Receiver)
                        {
                            _log.Error("Empfänger Adressen konnten nicht geladen werden!");
                        }
                    }
                    _log.Error("DatabaseSearchCache is null!");
                    return arc;
                }


                // One stopwatch spans all regions and is passed to the comparer together with the
                // page and document limits.
                var stopwatch = new Stopwatch();
                stopwatch.Start();


                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

                List<Address> clientAddresses = null;

                // Stays null without a client, and the comparer then gets no client addresses.
                if (recognitionContainer.Client != null)
                {
                    //Notwendig!
                    //Zugrundeliegend seltsames Verhalten von ef DbContext .Include("Contact")
                    clientAddresses = clientService.GetAddressesForClient(recognitionContainer.Client.Id);
                }

                var clients = clientService.GetClients();

                var comparer = new ReceiverWordComparer();
                // Built once and reused for every region, matching on the "Name" and
                // "NameSynonyms" columns of the client data.
                var helper = new CheckMatchingWordHelper(dsc, clients, "Name", "NameSynonyms", clientId);


                // The time limit is on by default unless a debugger is attached; defaults are 1
                // minute per page, 5 minutes per document, Levenshtein matching on and a minimum
                // of 80 percent.
                var maxTime = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseMaxAddressRecognitionTime, !Debugger.IsAttached);
                var maxTimeOfPage = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_MaxAddressRecognitionTimeForPageInMinutes, 1);
                var maxTimeOfDoc = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_MaxAddressRecognitionTimeForDocumentInMinutes, 5);
                var useLevenshtein = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ReceiverRecognition_UseLevenshtein, true);
                var minLevenshteinPercentage  = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ReceiverRecognition_Levenshtein_MinPercentage, 80);

                var fieldForReceiverResult = GetFieldForReceiverResult(profile);

                foreach (var result in recognitionResults)
                {
                    try
                    {
                        // Regions with blank text are skipped before any time check or comparison.
                        if (string.IsNullOrWhiteSpace(result.Text))
                        {
                            continue;
                        }

                        if (maxTime)
                        {
                            // With the default of 5, the check passes while the minutes part of
                            // the elapsed time is 0 to 5 and breaks before the next region once it
                            // reaches 6.
                            if (stopwatch.Elapsed.Minutes > maxTimeOfDoc)
                            {
                                logService.WriteLog(recognitionContainer, $"Break Receiver Recognition after {stopwatch.Elapsed.TotalSeconds}", "Error");
                                break;
                            }
                        }


                        var msg = $"Check ReceiverRegion:{result.Text}";
                        _log.InfoFormat(msg);

                        var ocrItemList = result.LinkedOcrItem.InnerItems;

                        // The region's inner OCR items are combined with ConnectItems2, and the
                        // page reader is taken from the page of the region's linked item.
                        var ocrItemListConnected = ocrItemList.ConnectItems2();

                        var reader = recognitionContainer.MultiPageResultReader.GetPage(result.LinkedOcrItem.Page);

                        // Matches are written into arc, so results from all regions pile up in the
                        // same container that Recognize returns.
                        comparer.AnalyseWordsForReceiver(recognitionContainer,
                            reader,
                            ocrItemListConnected,
                            ReceiverWordComparer.SearchMode.TrainedRegion,
                            dsc,
                            clients,
                            "Name",
                            "NameSynonyms",
                            useLevenshtein,
                            minLevenshteinPercentage,
                            helper,
                            databaseCacheTypeIsClient,
                            clientAddresses,
                            addressType,
                            arc,
                            fieldForReceiverResult,
                            rfTrainingField,
                            maxTime,
                            maxTimeOfPage,
                            stopwatch,
                            maxTimeOfDoc,
                            clientId,
                            false);

                    }
                    catch (Exception exceptionAddress)
                    {
                        // A failure in one region is logged and the loop moves on to the next
                        // region.
                        _log.Error(exceptionAddress);
                    }
                }

                // Every number result collected is tagged with the SenderTraining source; if none
                // was found, a warning goes to the document's log instead.
                if (arc.NumberResults.Any())
                {
                    foreach (var dr in arc.NumberResults)
                    {
                        dr.RecognitionSource = RecognitionSource.SenderTraining;
                        _log.InfoFormat("{0} {1}", dr.Text, dr.LinkedOcrItem);
                    }
                }
                else
                {
                    logService.WriteLog(recognitionContainer, Translation.TranslationKeys.Empfanger_nicht_ueber_Training, "Warning");
                }
            }
            catch (Exception exc)
            {
                // Errors from setup or from the final tagging end up here, and whatever arc holds
                // by then is returned.
                _log.Error(exc);
            }

            return arc;
        }

        /// <summary>
        /// Reads the same setting as Recognize: when it is on, results go to DebitorNumber,
        /// otherwise to ExternalClientNumber.
        /// </summary>
        private static Field GetFieldForReceiverResult(valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            var useReceiverInsteadOfClientOnIncomingDocumentsForValues = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseReceiverInsteadOfClientOnIncomingDocuments4Values, false);
            var fieldForReceiverResult = useReceiverInsteadOfClientOnIncomingDocumentsForValues ? fieldService.GetFieldByInternalName("DebitorNumber") : fieldService.GetFieldByInternalName("ExternalClientNumber");
            
            return fieldForReceiverResult;
        }
    }
}
