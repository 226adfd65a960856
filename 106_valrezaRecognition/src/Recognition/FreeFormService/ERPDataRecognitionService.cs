/*
 * Runs keyword-based free-form recognition for three ERP reference fields on one recognition
 * container: job number, order number and delivery note number. All three searches share a single
 * FreeFormValueByKeywordFinder. A field is searched only when the profile's disable setting does
 * not list it, and job and order numbers are also searched only when they are relevant for the
 * profile. The two keyword lists can each serve the other field as a fallback when a profile
 * setting turns this on. Exceptions are logged and swallowed, so results written before a failure
 * stay in the container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.FieldValidator;
using valreza.ValbeNor.Recognition.FieldValidator;
using Ninject;

namespace valreza.Recognition.Recognition.FreeFormService
{
    public class ERPDataRecognitionService : FreeFormRecognitionService
    {
        /// <summary>
        /// Copied onto the finder before any search, which passes it on to the KeywordFieldFinder
        /// it builds for each field.
        /// </summary>
        public bool UseCleanOcrWhenNoResult { get; set; } = false;

        public override void Recognize(RecognitionContainer container)
        {
            try
            {
                // When the container, its OCR reader or its recognition document is missing, the
                // method returns without searching and without logging.
                if (container != null && container.MultiPageResultReader != null && container.RecognitionDocument != null)
                {
                    _log.InfoFormat("Start ERPDataRecognitionService");

                    var sw = new Stopwatch();
                    sw.Start();
                    // Holds internal field names, such as "JobNumber", for which free-form
                    // recognition is switched off in this profile.
                    var profileSettings = container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Disable_FF_Recognition_For_InternalFieldNameList);
                    var valueByKeywordFinder = new FreeFormValueByKeywordFinder();
                    valueByKeywordFinder.UseCleanOcrWhenNoResult = UseCleanOcrWhenNoResult;
                    var profileService = Kernel.Instance.Get<IProfileService>();
                    var fields = profileService.GetRelevantFieldsForProfile(container.Profile);

                        // Order keywords: the main list for OrderNo, and the fallback list for
                        // JobNumber when the order-keyword setting is enabled.
                        var keywords = new List<string>()
                        {
                            "Ihre Bestell-Nr.",
                            "Bestell Nr.:",
                            "Bestellnr",
                            "Bestell-Nummer",
                            "Bestellnummer",
                            "Order-No",
                            "Ordernumber",
                            "Ihre Best.",
                            "Ihre Bestellung",
                            "Bestellung:",
                            "Order:"
                        };

                        // Job keywords: the main list for JobNumber, and the fallback list for
                        // OrderNo when the job-keyword setting is enabled.
                        var keywords2 = new List<string>()
                        {
                            "Auftragsnr",
                            "Auftrags-Nummer",
                            "Auftragsnummer",
                            "Auftrags-No",
                            "Jobnummer:",
                            "Aufnr.:",
                            "Ihr Auftr.",
                            "Auftrag:",
                            "Ihr Auftrag",
                        };

                        // Skips the job search when JobNumber is not among the profile's relevant
                        // fields; the finder would also return false in that case.
                        var field = fields.FirstOrDefault(x=>x.InternalName == "JobNumber");
                        var jobNumberIsActive = field != null;
                        if (jobNumberIsActive)
                        {
                            if (!profileSettings.Contains("JobNumber"))
                            {
                                // The finder returns true only when it has accepted and stored a
                                // value, so the fallback below runs only when nothing was found.
                                var jobFound = valueByKeywordFinder.Recognize(container, "JobNumber", keywords2, new ValidationERPNo());
                                if (!jobFound)
                                {
                                    // Defaults to false, so the order keywords are tried for
                                    // JobNumber only when the profile explicitly enables this.
                                    var activate = container.Profile.GetCustomSettingValue(
                                        ProfileCustomSettingConstants.Activate_FF_Recognition_For_Jobs_By_Order_Keywords, false);
                                    if (activate)
                                    {
                                        valueByKeywordFinder.Recognize(container, "JobNumber", keywords, new ValidationERPNo());
                                    }
                                }
                            }
                        }


                        // Despite the names field3 and jobIsActive, this block handles the OrderNo
                        // field.
                        var field3 = fields.FirstOrDefault(x => x.InternalName == "OrderNo");
                        var jobIsActive = field3 != null;
                        if (jobIsActive)
                        {
                            if (!profileSettings.Contains("OrderNo"))
                            {
                                var orderFound = valueByKeywordFinder.Recognize(container, "OrderNo", keywords, new ValidationERPNo());

                                if (!orderFound)
                                {
                                    var activate = container.Profile.GetCustomSettingValue(
                                        ProfileCustomSettingConstants.Activate_FF_Recognition_For_Orders_By_Job_Keywords, false);
                                    if (activate)
                                    {
                                        valueByKeywordFinder.Recognize(container, "OrderNo", keywords2, new ValidationERPNo());
                                    }
                                }
                            }
                        }

                    // No relevance check here; for a field that is not relevant to the profile,
                    // the finder looks it up itself and returns false. Delivery notes are
                    // validated with ValidationInvoiceNo rather than ValidationERPNo.
                    if (!profileSettings.Contains("DeliveryNoteNumber"))
                    {
                        valueByKeywordFinder.Recognize(container, "DeliveryNoteNumber",
                        new[] { "Lieferschein", "Lieferscheinnr", "Lieferschein-Nummer", "Lieferscheinnummer", "LS-Nummer", "DeliverynoteNumber" },
                        new ValidationInvoiceNo());
                    }

                    sw.Stop();
                    _log.InfoFormat("Finished ERPDataRecognitionService in {0} ms", sw.ElapsedMilliseconds);
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, and the timing log above is skipped.
                _log.Error(ex);
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ERPDataRecognitionService));
    }
}
