/*
 * Transfers a recognition result's automatic-export ("dark processing") decision onto a document
 * container for a given profile. The container's AllValid and CanProcessDark flags are first
 * copied from the RecognitionDocument, then PostRecognition custom settings may change them. Those
 * settings run at most once per recognition document, guarded by CustomSettingsExecuted, and the
 * resulting CanProcessDark is persisted through IDocumentService. Finally the export source and
 * exporting user are stamped on the container, or the export source is cleared. Services come from
 * the Ninject kernel, and errors are logged rather than thrown.
 */
using System;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Workflow.Core;

namespace valreza.Recognition.LearningSolution
{
    public class DarkProcessingHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DarkProcessingHelper));

        /// <summary>
        /// Resolves the profile by id through the kernel's IProfileService and delegates to the
        /// Profile overload.
        /// </summary>
        public static void RunDarkProcessingRules(int profileId,
            RecognitionDocument recognitionDocument,DocumentContainer documentContainer)
        {
            IProfileService _profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile profile = _profileService.GetById(profileId);
            RunDarkProcessingRules(profile, recognitionDocument,documentContainer);      
        }

        public static void RunDarkProcessingRules(Profile profile,
            RecognitionDocument recognitionDocument, DocumentContainer documentContainer)
        {
            // The container's mode is overwritten only while it is still Undefined, and this
            // happens before the null check on recognitionDocument below.
            if (documentContainer == null) return;
            //Moduszuweisung falls Modus bereits gesetzt wurde, wurde nicht richtig gesetzt!
            if (documentContainer.Mode == ManagerMode.Undefined && recognitionDocument != null)
                documentContainer.Mode = recognitionDocument.Mode;                   

            // A null recognition document only logs a warning, so the container keeps whatever
            // flags it already had.
            if (recognitionDocument == null)
            {
                _log.WarnFormat("recognitionDocument is null");
                return;
            }
            // Any exception is logged and swallowed, so callers never see a failure and the
            // container may be left partly updated.
            try
            {
                // Defaults to true when the profile lacks the setting. When it is false, the
                // container flags are not touched at all and only a warning is possibly logged.
                bool enableDarkProcessingFeature = profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.EnableDarkProcessingFeature, true);
                if (!enableDarkProcessingFeature)
                {
                    if (recognitionDocument.CanProcessDark)
                    {
                        _log.WarnFormat("CanProcessDark is true but DarkProcessingFeature is disabled!");
                    }
                }


                if (enableDarkProcessingFeature)
                {
                    // The container starts from the recognition result, and the custom settings
                    // run below may still change CanProcessDark.
                    documentContainer.AllValid = recognitionDocument.AllSafe;
                    documentContainer.CanProcessDark = recognitionDocument.CanProcessDark;

              
                    //PostRecognition nicht erneut ausführen um doppelten ExportTimestamp etc. zu vermeiden
                    if (!recognitionDocument.CustomSettingsExecuted)
                    {
                        // Defaults to false. When true, the PostRecognition rules are skipped and
                        // CustomSettingsExecuted stays false, so a later call can still run them.
                        bool disableCanExport = profile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.DisableDarkProcessingFeatureInRecognitionStation,
                            false);
                        if (!disableCanExport)
                        {    
                            ICustomSettingProcessor _customSettingProcessor = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ICustomSettingProcessor>();
                            int processingStepId = ProcessingStepConstants.Recognition;

                            // The processor receives the container itself, so any change it makes
                            // to CanProcessDark is what the following check reads.
                            CustomSettingReaction reaction = _customSettingProcessor.RunCustomSettings(CustomSettingEventNameConstants.PostRecognition, processingStepId, documentContainer);

                            // When the rules leave CanProcessDark true, AllValid is forced true
                            // and both flags are copied back to the recognition document. When it
                            // is false, the recognition document keeps its earlier values.
                            if (documentContainer.CanProcessDark)
                            {
                                _log.InfoFormat(
                                    "Dokument {0} wird durch die Reglen für den automatischen Export in der Erkennungsstation für den Export markiert", documentContainer.Barcode);

                                documentContainer.AllValid = true;
                                recognitionDocument.AllSafe =
                                    documentContainer.AllValid;
                                recognitionDocument.CanProcessDark =
                                    documentContainer.CanProcessDark;
                            }

                            //doppelte CustomSettings vermeiden
                            try
                            {
                                // The flag is set before the service call, so even if the update
                                // below throws, the rules are not run again for this document.
                                recognitionDocument.CustomSettingsExecuted = true;

                                //CanProcessDark unter neuer Bedingung im Learning updaten
                                IDocumentService _documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                                // Stores the container's final CanProcessDark under the document's
                                // ArchiveId, not the recognition document's value.
                                _documentService.UpdateCanProcessDark(recognitionDocument.ArchiveId,
                                    documentContainer.CanProcessDark);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                        else
                        {
                            _log.WarnFormat("Automatischer Export für Erkennungsstation deaktiviert");
                        }
                    }
                    else
                    {
                        DebugCTTools.WriteLine4Debug("RecognitionDocument.CustomSettingsExecuted=true");
                    }

                    //Setze ExportOrigin auf Erkennung
                    try
                    {
                        // This block runs whether or not the rules executed in this call. A
                        // dark-processable container gets the export source and a user stamp;
                        // otherwise the export source is reset to an empty string. Its own try
                        // means a failure here is logged without undoing the flag changes above.
                        if (documentContainer.CanProcessDark)
                        {
                            documentContainer.DocumentExportSource = "Volldurchlauf";

                            DocumentField ExportedByUserField =
                                documentContainer.GetOrCreateDocumentField("ExportedByUser");
                            // The user name is written only into an empty field, so an existing
                            // ExportedByUser value is kept.
                            if (ExportedByUserField.IsEmpty)
                            {
                                string userFullName = "VALREZA";
                                if (string.IsNullOrWhiteSpace(userFullName))
                                {
                                    userFullName = EnvironmentTools.FullUserName;
                                }
                                ExportedByUserField.Set(userFullName);
                            }
                        }
                        else
                        {
                            //Könnte noch von vorhandenem Export stehen in allen RecognitionDokumente welche gespeichert werden
                            documentContainer.DocumentExportSource = "";
                        }

                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures from the profile lookup of the setting and from the
                // custom-setting processor.
                _log.Error(e);
            }   
        }
    }
}
