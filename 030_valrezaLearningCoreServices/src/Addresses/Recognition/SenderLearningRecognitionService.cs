/*
 * Finds the sender (a single supplier or a sender group) of a scanned multi-page document. It runs
 * a fingerprint analyzer for the client and profile over each non-empty OCR page and turns each
 * accepted match into a RecognitionResult. The short overload hands default settings to the full
 * Recognize. The full Recognize first has the private helper make sure an initialized analyzer for
 * the client/profile key sits in the shared EntityCache, then reads it back from that cache.
 * Matches and the first conflict are recorded on the recognition document. After the page loop,
 * differing supplier numbers are folded into a synthesized conflict and every result's source is
 * set to XmlTraining.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Imaging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using Ninject;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Uses EntityCache and ServiceFactory from ServiceBase: the cache holds analyzers shared
    /// across calls, and the factory supplies the client service.
    /// </summary>
    public class SenderLearningRecognitionService : valreza.Learning.Core.ServiceBase.ServiceBase, ISenderLearningRecognitionService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderLearningRecognitionService));

        /// <summary>
        /// Convenience overload: the caller only chooses address types; the settings come from
        /// SenderRecognitionSettings.CreateDefault().
        /// </summary>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            return Recognize(recognitionContainer, SenderRecognitionSettings.CreateDefault(), recognitionAddressTypes);
        }

        /// <summary>
        /// A null settings argument is replaced by defaults, while a null recognitionAddressTypes
        /// is passed unchanged to CheckFingerprints. A missing profile, or a cache entry of the
        /// wrong type, throws OperationCanceledException.
        /// </summary>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, SenderRecognitionSettings senderRecognitionSettings, List<OrganizationvalreZaAddressType> recognitionAddressTypes = null)
        {
            var currentProfile = recognitionContainer.Profile;

            if (currentProfile == null)
                throw new OperationCanceledException("Profile is not set on RecognitionContainer");

            if (senderRecognitionSettings == null)
                senderRecognitionSettings = SenderRecognitionSettings.CreateDefault();

            var result = new AddressResultContainer();
            // NumberResults is created before any early return, so every returned container
            // carries a non-null list.
            result.NumberResults = new List<RecognitionResult>();

            // Returning here leaves the document's earlier conflict and match list untouched,
            // because they are reset only once an analyzer is in hand.
            if (recognitionContainer.MultiPageResultReader == null || recognitionContainer.MultiPageResultReader.PageCount <= 0)
                return result;

            string barcode = recognitionContainer.RecognitionDocument.GetBarcode();

            if (recognitionContainer.Client == null)
                _log.Info(string.Format("Run global Sender Recognition on {0}", barcode));
            else
                _log.InfoFormat("Run Sender Recognition for Client {0} on {1}", recognitionContainer.Client.ExternalNumber, barcode);

            // Analyzers are cached per client/profile pair, so one profile used by two clients
            // gets two separate analyzer instances.
            ProfileClientKeyPair profileClientKey = new ProfileClientKeyPair(recognitionContainer.ClientId, currentProfile.Id);

            //Nach der ersten Creation kommt das hier...
            //Jedes Mal wo eine neue Creation gemacht wird soll der ISupplierFingerprintAnalyzer neu initialisiert werden
            this.CheckAndInitializeSupplierFingerprintAnalyzer(profileClientKey, currentProfile);

            var rd = recognitionContainer.RecognitionDocument;


            // The helper should have filled this key; if it is still missing, the code logs and
            // returns the empty result instead of throwing.
            if (!base.EntityCache.SupplierFingerprintAnalyzer.ContainsKey(profileClientKey))
            {
                string errorMessage = "No ISupplierFingerprintAnalyzerService found! Should be added before!";
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMessage); //Sollte es eigentlich nicht geben!
                _log.ErrorFormat(errorMessage);
                return result;
            }

            // Cache entries are read back through a cast. An entry of another type is treated as
            // fatal and throws, unlike a missing key, which returns empty.
            ISupplierFingerprintAnalyzerService sfng = base.EntityCache.SupplierFingerprintAnalyzer[profileClientKey] as ISupplierFingerprintAnalyzerService;
            if (sfng == null)
                throw new OperationCanceledException(String.Format("No ISupplierFingerprintAnalyzerService selected for {0}", currentProfile.Name));
            // Defaults to true. A client-specific value is looked up by the client's
            // ExternalNumber, and an empty string is used for the global run without a client.
            bool skipOnFirstMatch = currentProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Recognition_SkipOnFirstSenderFingerprintMatch, true, recognitionContainer.Client != null ? recognitionContainer.Client.ExternalNumber : "");

            #region Recognize

            // Resetting both lets repeated calls on the same document start fresh instead of
            // piling up matches and keeping a stale conflict.
            rd.ConflictResultFromFingerprintSender = null;
            rd.SupplierFingerprintMatchResults.Clear();

            RecognitionSettings rs = new RecognitionSettings(currentProfile);                                                     // use settings from profile for age or creation supplier
            // MustSkip later receives the 1-based count of non-empty pages together with the total
            // page count, which includes empty pages.
            PageSkipChecker pageSkipChecker = new PageSkipChecker(rs.CountOfTopPagesTosUse, rs.CountOfBottomPagesTosUse);   // needed to skip pages while testing the fingerprints

            int searchPage = currentProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Recognition_SenderRecognitionPageNo, 0, recognitionContainer.Client != null ? recognitionContainer.Client.ExternalNumber : "");
            // With no max setting, the limit equals the sender page setting, and both default to
            // 0, meaning unlimited. Example: page setting 2 and no max setting give a limit of 2,
            // so the loop breaks on the third non-empty page.
            int maxSearchPage = currentProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Recognition_MaxSenderFingerprintRecognitionPageNo, searchPage, recognitionContainer.Client != null ? recognitionContainer.Client.ExternalNumber : "");

            IFieldService fs = Kernel.Instance.Get<IFieldService>();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Counts only non-empty pages; it becomes 1-based once incremented inside the loop.
            int realSearchPage = 0;
            ISupplierService supplierService = Kernel.Instance.Get<ISupplierService>();
            ILogService logService = Kernel.Instance.Get<ILogService>();
            // This delegate is handed to the analyzer so its messages land in the container's log.
            WriteLog log = logService.CreateWriteLogDelegate(recognitionContainer);
            MultiPageResultReader mpr = recognitionContainer.MultiPageResultReader;
            foreach (SinglePageResultReader ocrPage in mpr.OcrPages)
            {
                // The try is per page: an exception on one page is logged and the loop carries on
                // with the next page.
                try
                {
                    if (ocrPage.IsEmpty)
                        continue;

                    // The count is raised before the limit and skip checks, so pages skipped by
                    // PageSkipChecker still use up the maxSearchPage allowance.
                    realSearchPage++;
                    #region Suche nur auf den ersten n Seiten (0 == unbegrenzt, Default)
                    if (maxSearchPage > 0)
                    {
                        if (realSearchPage > maxSearchPage)
                        {
                            logService.WriteLog(recognitionContainer, string.Format("Absendererkennung wird auf Seite {0} abgebrochen (Maximal erlaubte Seite erreicht)", maxSearchPage));
                            break;
                        }
                    }
                    #endregion

                    if (pageSkipChecker.MustSkip(realSearchPage, mpr.OcrPages.Count))
                        continue;

                    // Returns the matched supplier or null. When no single supplier is chosen, the
                    // out result may still carry conflict data.
                    Supplier foundSupplier = sfng.CheckFingerprints(ocrPage, out SupplierFingerprintResult supplierFingerprintResult, log, recognitionContainer.Client, recognitionAddressTypes); //Profile/Mandant/PageOCR

                    #region Checks just for Debug
                    // Training-only check: it only logs and breaks the debugger, and the
                    // mismatching result is still used below. Ids are not compared when the
                    // expected supplier is a sender group.
                    if (recognitionContainer.Mode == ManagerMode.Training && recognitionContainer.Supplier != null && foundSupplier != null)
                    {
                        if (!recognitionContainer.Supplier.IsSenderGroup && recognitionContainer.Supplier.Id != foundSupplier.Id)
                        {
                            var errorMsg = "Supplier " + recognitionContainer.Supplier.FullName + " wurde falsch erkannt";
                            errorMsg += " (REC: " + foundSupplier.FullName + ")";
                            _log.Error(errorMsg);

                            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMsg);
                        }
                    }
                    #endregion


                    if (foundSupplier != null)
                    {
                        IClientService clientService = base.ServiceFactory.Get<IClientService>();
                        // A run without a client accepts any supplier. For a client run, a single
                        // supplier that is not attached to that client is dropped, and the next
                        // page is tried even when skipOnFirstMatch is on.
                        if (!foundSupplier.IsSenderGroup && recognitionContainer.Client != null && !clientService.IsSupplierAttachedToClient(foundSupplier.Id, recognitionContainer.ClientId))
                        {
                            _log.ErrorFormat("Absender {0} ist weder eine Absendergruppe noch zu einem Mandanten verbunden!", foundSupplier.FullName);

                            //Es kann aber trotzdem sein dass es andere gibt die noch das matching und clientspezifisch sind
                            continue;                            
                        }

                        // Text and InternalValue carry the supplier's CustomerSupplierNumber. The
                        // post-check compares this text to detect results that disagree.
                        RecognitionResult rr = new RecognitionResult(RecognitionSource.LearnData);
                        rr.Text = foundSupplier.CustomerSupplierNumber;
                        rr.InternalValue = rr.Text;
                        rr.Page = ocrPage.Page;

                        rr.ClientId = recognitionContainer.ClientId;
                        rr.ProfileId = recognitionContainer.Profile.Id;
                        rr.RecognitionSource = RecognitionSource.LearnData;
                        rr.Validity = new ValidityContainer(ValidityState.WellChosen, ValiditySource.Auto);
                        rr.LinkedSupplier = foundSupplier;
                        rr.SupplierFingerprintResult = supplierFingerprintResult;

                        if (supplierFingerprintResult != null && supplierFingerprintResult.Combination.Any())
                        {
                            // The widest fingerprint combination supplies the highlight region.
                            // Example: widths 120 and 300 select the 300-wide one; with no
                            // combinations, Region stays unset.
                            var topCombination = supplierFingerprintResult.Combination.OrderByDescending(x => x.Region.Width).FirstOrDefault();
                            if (topCombination != null)
                                rr.Region = topCombination.Region;
                        }

                        // Groups and single suppliers go to different fields, looked up by
                        // internal name. The FieldId chosen here is also the key under which the
                        // result is stored on the page.
                        if (foundSupplier.IsSenderGroup)
                        {
                            valreza.Learning.Domain.Entities.Recognition.Field field = fs.GetFieldByInternalName("SenderGroup");
                            rr.FieldId = field.Id;
                            rr.FieldName = field.Name;
                            rr.InternalNameOfField = field.InternalName;
                        }
                        else
                        {
                            valreza.Learning.Domain.Entities.Recognition.Field field = fs.GetFieldByInternalName("SupplierRefId");
                            rr.FieldId = field.Id;
                            rr.FieldName = field.Name;
                            rr.InternalNameOfField = field.InternalName;
                        }

                        result.NumberResults.Add(rr);

                        // Added whether or not WriteToRecognitionDocument is set, and stamped with
                        // the id of the fingerprint that matched.
                        rd.SupplierFingerprintMatchResults.Add(new SupplierFingerprintMatchResult(foundSupplier.ClientId, foundSupplier.Id, supplierFingerprintResult.SupplierFingerprintId));

                        if (senderRecognitionSettings.WriteToRecognitionDocument)
                        {
                            // Pages are indexed by the OCR page number; the result list for a
                            // field is created the first time that field is needed.
                            RecognitionPage recognitionPage = rd.Pages[ocrPage.Page];
                            if (!recognitionPage.Results.ContainsKey(rr.FieldId))
                                recognitionPage.Results.Add(rr.FieldId, new List<RecognitionResult>());
                            recognitionPage.Results[rr.FieldId].Add(rr);
                        }

                        // With the setting off, every allowed page is scanned and several results
                        // can pile up; only that case feeds the post-check below.
                        if (skipOnFirstMatch)
                        {
                            logService.WriteLog(recognitionContainer, string.Format("Skip after first Match for {0} on Page {1}/{2}", foundSupplier.FullName, realSearchPage, mpr.OcrPages.Count));
                            break;
                        }
                    }
                    else if (supplierFingerprintResult != null && supplierFingerprintResult.ConflictResult != null)
                    {
                        #region Save conflict result (if empty) and Skip should be possible
                        // Only the first conflicting page is kept. Its supplier ids join the match
                        // list with a fingerprint id of 0, because no single fingerprint decided
                        // them.
                        if (senderRecognitionSettings.WriteToRecognitionDocument || senderRecognitionSettings.IgnoreConficts)
                        {
                            if (rd.ConflictResultFromFingerprintSender == null)
                            {
                                rd.ConflictResultFromFingerprintSender = supplierFingerprintResult;
                                foreach (int sId in supplierFingerprintResult.ConflictResult.SupplierIds)
                                {
                                    Supplier supplier = supplierService.GetSupplier(sId, true);
                                    rd.SupplierFingerprintMatchResults.Add(new SupplierFingerprintMatchResult(supplier.ClientId, supplier.Id, 0));
                                }
                            }
                        }
                        #endregion

                        #region Skip on conflict settings
                        // When conflicts are not ignored, a conflict under skipOnFirstMatch ends
                        // the search just like a match. With IgnoreConficts set, later pages are
                        // still searched for a unique match.
                        if (!senderRecognitionSettings.IgnoreConficts)
                            if (skipOnFirstMatch)
                            {
                                string externalNumbers = string.Join(",", supplierFingerprintResult.ConflictResult.ExternalNumbers.Distinct());
                                logService.WriteLog(recognitionContainer, string.Format("Skip after first Conflict on Page {0} ({1})", realSearchPage, externalNumbers));
                                break;
                            }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            sw.Stop();
            // The timing covers only the page loop, not the post-check or the source pass.
            _log.DebugFormat("Finished Supplier-Fingerprint Recognition in {0}ms", sw.ElapsedMilliseconds);
            #endregion


            #region Post-Check Conflicts

            // More than one result occurs only when skipOnFirstMatch is off, since a match under
            // that setting breaks after the first result.
            if (result.NumberResults.Count > 1 && (senderRecognitionSettings.WriteToRecognitionDocument || senderRecognitionSettings.IgnoreConficts))
            {
                try
                {
                    List<string> exNrs = result.NumberResults.Select(x => x.Text).Distinct().ToList();
                    // Example: supplier numbers "100", "100", "205" give two distinct values and
                    // therefore a conflict. If all results agree, any conflict stored on the
                    // document is cleared.
                    if (exNrs.Distinct().Count() > 1)
                    {
                        // A conflict already saved during the page loop is kept; a new one is
                        // synthesized only when none exists.
                        if (rd.ConflictResultFromFingerprintSender == null)
                        {
                            //Konflikt in den Conflict-Block schreiben.
                            RecognitionResult firstRR = result.NumberResults.First();
                            // The first result's fingerprint result, cloned, becomes the carrier
                            // for the synthesized conflict.
                            SupplierFingerprintResult fpResult = firstRR.SupplierFingerprintResult.Clone() as SupplierFingerprintResult;

                            // Each distinct linked supplier is added to the match list with the
                            // clone's FingerprintFingerprintId.
                            var foundSupplier = result.NumberResults.Where(x => x.LinkedSupplier != null).Select(x => x.LinkedSupplier as Supplier).Distinct().ToArray();
                            foreach (Supplier supplier in foundSupplier)
                                rd.SupplierFingerprintMatchResults.Add(new SupplierFingerprintMatchResult(supplier.ClientId, supplier.Id, fpResult.FingerprintFingerprintId));

                            //Das machen wir mit Hilfe der Suppliers
                            ConflictResult cr = new ConflictResult();
                            // The conflict lists the non-zero supplier ids, the distinct supplier
                            // numbers, and the fingerprint ids of all results.
                            cr.SupplierIds.AddRange(foundSupplier.Select(x => x.Id).Where(x => x != 0).Distinct()); //Nullen raus
                            cr.ExternalNumbers.AddRange(exNrs);
                            cr.FingerprintIds.AddRange(result.NumberResults.Select(x => x.SupplierFingerprintResult.SupplierFingerprintId).Distinct());

                            fpResult.ConflictResult = cr;
                            rd.ConflictResultFromFingerprintSender = fpResult;
                        }
                    }
                    else
                        rd.ConflictResultFromFingerprintSender = null; //Wenn sich die Erkennung geändert hat
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            #endregion

            #region Check RR-Sources --> Should always be training for Sender Fingerprints
            // Every result from this method leaves with RecognitionSource.XmlTraining. The
            // constructor and line 183 set LearnData, so this pass rewrites each result, and the
            // debugger break fires once when that happens.
            foreach (var rr in result.NumberResults)
            {
                if (rr.RecognitionSource != RecognitionSource.XmlTraining)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Hier sollte die Quelle immer Training sein!");
                    rr.RecognitionSource = RecognitionSource.XmlTraining;
                }
            }
            #endregion

            return result;
        }



        #region HELPERS

        /// <summary>
        /// Checks if the ISupplierFingerprintAnalyzerService already is in EntityCache.SupplierFingerprintAnalyzer
        /// If not it is created and initialized. Afterwards it will be returned.
        /// When it already exists and CheckMustInitialize == true it will be initialized
        /// </summary>
        private ISupplierFingerprintAnalyzerService CheckAndInitializeSupplierFingerprintAnalyzer(ProfileClientKeyPair profileClientPair, Profile currentProfile)
        {
            // A new analyzer is resolved from the kernel, stored in the cache first, then
            // initialized for the profile and the pair's client id.
            if (!base.EntityCache.SupplierFingerprintAnalyzer.ContainsKey(profileClientPair))
            {
                ISupplierFingerprintAnalyzerService accessor = Kernel.Instance.Get<ISupplierFingerprintAnalyzerService>();
                base.EntityCache.SupplierFingerprintAnalyzer.AddOrReplace(profileClientPair, accessor);
                accessor.Initialize(currentProfile, null, profileClientPair.ClientId);

                return accessor;
            }

            // For an existing entry, a failed cast leads to the null return below.
            ISupplierFingerprintAnalyzerService ret = base.EntityCache.SupplierFingerprintAnalyzer[profileClientPair] as ISupplierFingerprintAnalyzerService;
            if (ret != null)
            {
                // An existing analyzer is re-initialized only when CheckMustInitialize reports
                // that it is needed for this profile and client.
                if (ret.CheckMustInitialize(currentProfile.Id, profileClientPair.ClientId))
                {
                    ret.Initialize(currentProfile, null, profileClientPair.ClientId);
                }
                return ret;
            }
            // Recognize ignores this return value and reads the analyzer from the cache again.
            return null;
        }
        #endregion
    }
}
