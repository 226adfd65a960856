/*
 * Drives the OCR engine for two jobs, always passing the same Sid. Whole-document recognition
 * loads each page, optionally preprocesses it, recognises it, and then converts all page handles
 * together into ocrFileName. Letter reading recognises one region of one page and returns its
 * letters. Both paths start the engine on first use and call ApplyProfileSettings before loading
 * anything. Progress is reported through the page and document events, and every loaded page
 * handle is freed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Nuance.OmniPage.CSDK.ArgTypes;
using Nuance.OmniPage.CSDK.CAPI;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.OcrRecognition.Nuance;

namespace valreza.OcrRecognition
{
    /// <summary>
    /// Page OCR through the OmniPage engine: the pages of an image file are recognised in one engine
    /// session and the engine writes the document (XML) to ocrFileName. Settings, training file, spell
    /// checking, languages and recognition module come from the default profile's custom settings.
    /// </summary>
    public class NuanceRecognition19_20 : IOcrRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NuanceRecognition19_20));
        private const int Sid = 0;
        /// <summary>
        /// InitializeEngine sets this flag. Recognize and RecognizeLetters check it, so the engine
        /// starts lazily on the first call that needs it.
        /// </summary>
        private bool _isInitialized;

        public OcrType OcrType => OcrType.Nuance;

        /// <summary>Starts the engine; a licence error ends the process (see NuanceRecognitionHelper).</summary>
        public bool InitializeEngine()
        {
            NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecInit("valreza", "valreza OCR"), true);
            // The settings object for Sid is built only after the init call has passed its error
            // check, and it is handed to both developer hooks in this order.
            var settings = new Settings(Sid);
            NuanceRecognitionDeveloperHooks.ManipulateSettings1(settings);
            NuanceRecognitionDeveloperHooks.ManipulateSettings2(settings);
            _isInitialized = true;
            return true;
        }

        public void Recognize(string imageFileName, string ocrFileName, OcrRecognitionConfig config = null,
            string textFileName = null, WriteLog writeLog = null, string companyOrganizationvalreZa3 = null)
        {
            if (!_isInitialized)
            {
                InitializeEngine();
            }

            var stopwatch = Stopwatch.StartNew();
            var profile = GetProfile();
            // Document recognition always offers German, English and French. ApplyProfileSettings
            // drops these flags when the company settings of the profile supply their own
            // languages.
            ApplyProfileSettings(profile, companyOrganizationvalreZa3, ActiveLanguages.German | ActiveLanguages.English | ActiveLanguages.French);

            NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecGetImgFilePageCount(imageFileName, out int pageCount), true);
            // A null config or MaxPages of 0 or less reads every page. Otherwise the smaller value
            // wins: MaxPages 5 on a 3-page file reads 3 pages, and MaxPages 2 reads pages 0 and 1.
            int maxPages = config != null && config.MaxPages > 0 ? Math.Min(config.MaxPages, pageCount) : pageCount;

            var pages = new List<IntPtr>();
            try
            {
                // Pages count from 0 here, in the form the engine's load call takes them.
                for (int page = 0; page < maxPages; page++)
                {
                    var started = new PageRecognitionStartedEventArgs(page, imageFileName, pageCount);
                    PageRecognitionStarted?.Invoke(this, started);
                    // A skipped page is never loaded, so it is left out of the converted document
                    // and raises no completed event.
                    if (started.SkipPage)
                    {
                        continue;
                    }

                    var pageStopwatch = Stopwatch.StartNew();
                    NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecLoadImgF(Sid, imageFileName, out IntPtr hPage, page), true);
                    // The handle is recorded right after loading and before preprocessing and
                    // recognition, so the finally block frees it even if those steps throw.
                    pages.Add(hPage);
                    // Without a profile the page is recognised without preprocessing, and no
                    // settings are written next to the output.
                    if (profile != null)
                    {
                        NuanceRecognitionHelper.PreprocessImage(Sid, hPage, profile, companyOrganizationvalreZa3);
                        NuanceRecognitionHelper.LogPreprocessInfo(Sid, hPage, profile, companyOrganizationvalreZa3);
                    }
                    NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecRecognize(Sid, hPage, Rectangle.Empty), false);
                    PageRecognitionCompleted?.Invoke(this, new PageRecognitionCompletedEventArgs(page, imageFileName, pageCount, pageStopwatch.ElapsedMilliseconds));
                }

                // All recognised pages go into one output document, in the order they were loaded.
                NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecConvert2Doc(Sid, pages.ToArray(), ocrFileName), true);
                if (profile != null && config != null)
                {
                    NuanceRecognitionHelper.WriteOcrSettingsToDisc(Sid, profile, config, ocrFileName, companyOrganizationvalreZa3);
                }
            }
            finally
            {
                // This runs on success and on failure, so no page handle outlives the call.
                pages.ForEach(hPage => RecAPI.kRecFreeImg(hPage));
            }

            // This event is raised only when the run gets this far without an exception. It
            // reports the file's full page count, not maxPages, and the total time including
            // profile loading.
            DocumentRecognitionCompleted?.Invoke(this, new DocumentRecognitionCompletedEventArgs(imageFileName, pageCount, stopwatch.ElapsedMilliseconds));
        }

        /// <summary>Byte-based recognition is not supported by this engine.</summary>
        public byte[] Recognize(byte[] image)
        {
            throw new NotSupportedException();
        }

        public event PageRecognitionStartedEventHandler PageRecognitionStarted;
        public event DocumentRecognitionCompletedEventHandler DocumentRecognitionCompleted;
        public event PageRecognitionCompletedEventHandler PageRecognitionCompleted;

        public virtual void RecognizeRegions(string image, List<OcrItemQuick> itemsToRecognize, int page, List<string> languages, bool recheckAfterError, string fieldType)
        {
            throw new NotSupportedException();
        }

        /// <summary>Reads the letters of the result's region again and stores them in result.Letters.</summary>
        public void SaveLettersToRecognitionResult(RecognitionResult result, string imageFileName, int dpiX, int dpiY, ActiveLanguages languages, CHR_FILTER filter)
        {
            result.Letters = RecognizeLetters(imageFileName, result.Page, result.Region, languages, filter);
        }

        /// <summary>
        /// As above, on the region enlarged towards the sides that scale names (by enlargement, else a
        /// tenth of an inch); gives the region read.
        /// </summary>
        public Rectangle SaveLettersToRecognitionResult(RecognitionResult result, string imageFileName, int dpiX, int dpiY, ActiveLanguages languages, ScaleOptions scale, Size? enlargement, CHR_FILTER filter)
        {
            // Example with the default: region X = 1000, Width = 500 and ToLeft|ToRight give X =
            // 856, Width = 788. ToLeft moves the origin and widens the region, while ToRight only
            // widens it; ToTop and ToBottom act the same way on Y and Height.
            var by = enlargement ?? new Size(144, 144);
            var region = result.Region;
            if (scale.HasFlag(ScaleOptions.ToLeft)) { region.X -= by.Width; region.Width += by.Width; }
            if (scale.HasFlag(ScaleOptions.ToRight)) { region.Width += by.Width; }
            if (scale.HasFlag(ScaleOptions.ToTop)) { region.Y -= by.Height; region.Height += by.Height; }
            if (scale.HasFlag(ScaleOptions.ToBottom)) { region.Height += by.Height; }
            result.Letters = RecognizeLetters(imageFileName, result.Page, region, languages, filter);
            return region;
        }

        /// <summary>The letters that the engine reads in the region (twips) of the page (from 1).</summary>
        protected OcrLetter[] RecognizeLetters(string imageFileName, int page, Rectangle region, ActiveLanguages languages, CHR_FILTER filter)
        {
            if (!_isInitialized)
            {
                InitializeEngine();
            }

            // A null profile means only the given languages are set here, and no profile files,
            // spell checking or company languages are applied.
            ApplyProfileSettings(null, null, languages);
            NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecSetCharacterFilter(Sid, filter), true);
            // Callers count pages from 1 and the engine counts from 0. Math.Max keeps 0 or
            // negative values on the first page, so page 1 and page 0 both read the first page.
            NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecLoadImgF(Sid, imageFileName, out IntPtr hPage, Math.Max(0, page - 1)), true);
            try
            {
                // Only the given region is recognised, whereas Recognize passes Rectangle.Empty.
                NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecRecognize(Sid, hPage, region), false);
                NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecGetLetters(hPage, out LETTER[] letters), true);
                // A letter with confidence 50 or more is marked Valid. A letter with confidence 49
                // is still returned, but with Valid = false.
                return letters.Select(l => new OcrLetter { Letter = l.Code, Confidence = l.Confidence, Valid = l.Confidence >= 50, Region = new Rectangle(l.Left, l.Top, l.Width, l.Height) }).ToArray();
            }
            finally
            {
                // The single page handle is freed on every path, including a failed recognition or
                // letter read.
                RecAPI.kRecFreeImg(hPage);
            }
        }

        private void ApplyProfileSettings(Profile profile, string companyOrganizationvalreZa3, ActiveLanguages languages)
        {
            NuanceRecognitionHelper.SetOcrSettingsToDefault(Sid, companyOrganizationvalreZa3, profile);
            // The array holds one entry per engine language, indexed by LANGUAGES. Entries not set
            // below keep the array's default value.
            var pLang = new LANG_ENA[(int)LANGUAGES.LANG_SIZE];
            if (profile != null)
            {
                NuanceRecognitionHelper.LoadSettingsFileIfExists(Sid, profile, companyOrganizationvalreZa3);
                NuanceRecognitionHelper.LoadTrainingFileIfExists(Sid, profile, companyOrganizationvalreZa3);
                NuanceRecognitionHelper.SetSpellcheckSettingIfExists(Sid, companyOrganizationvalreZa3, profile);
                NuanceRecognitionHelper.SetReconitionModuleTo_Rm_OmniFont_Plus3W(Sid, profile, companyOrganizationvalreZa3);
                // When the company custom setting fills pLang itself, the languages argument is
                // cleared, so the passed flags add nothing on top.
                if (NuanceRecognitionHelper.GetLanguagesByCompanyCustomSettingIfExists(pLang, companyOrganizationvalreZa3, profile))
                {
                    languages = 0;
                }
            }
            // These lines only ever switch languages on, never off.
            if (languages.HasFlag(ActiveLanguages.English)) pLang[(int)LANGUAGES.LANG_ENG] = LANG_ENA.LANG_ON;
            if (languages.HasFlag(ActiveLanguages.German)) pLang[(int)LANGUAGES.LANG_GER] = LANG_ENA.LANG_ON;
            if (languages.HasFlag(ActiveLanguages.French)) pLang[(int)LANGUAGES.LANG_FRE] = LANG_ENA.LANG_ON;
            NuanceRecognitionHelper.CheckForErrorAndHandle(RecAPI.kRecSetLanguages(Sid, pLang), true);
        }

        /// <summary>The default profile, when the profile service is bound; else null (no profile settings).</summary>
        private static Profile GetProfile()
        {
            try
            {
                // A service that is not bound gives null through the null-conditional, so the
                // caller proceeds without a profile.
                return Kernel.Instance.TryGet<IProfileService>()?.GetDefaultProfile();
            }
            catch (Exception ex)
            {
                // Any failure while fetching the profile is logged as a warning and treated as no
                // profile, so recognition still runs without profile settings.
                _log.Warn(ex);
                return null;
            }
        }
    }
}
