/*
 * Keeps one process-wide CsvTranslationRepository and returns it for a requested LCID, using the
 * current session LCID when none is given. The CSV path comes from the LCID and the working
 * directory. If the cached repository lacks the requested LCID, it is disposed and rebuilt from
 * that LCID's file, so callers alternating LCIDs cause reloads.
 */
using valreza.AF.Common.Logging;
using valreza.Translation.Repository;
using System.Linq;
using System.IO;

namespace valreza.Translation.Service
{
    public class CsvTranslationRepositoryFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CsvTranslationRepositoryFactory));

        /// <summary>
        /// Cached across calls, and replaced only when HasLcid is false for the requested LCID.
        /// </summary>
        private static CsvTranslationRepository _csvTranslationRepository = null;

        public static CsvTranslationRepository CreateCSVTranslationRepository()
        {
            int currentLcid = TranslationSession.Instance.Current_LCID;
            return CreateCSVTranslationRepository(currentLcid);
        }

        public static CsvTranslationRepository CreateCSVTranslationRepository(int currentLcid)
        {
            // If CsvTranslationRepository does not exist, create it
            if (_csvTranslationRepository == null) {
                string translationPath = GetFullTranslationPath(currentLcid);
                _csvTranslationRepository = new CsvTranslationRepository(translationPath, currentLcid);
            }

            // If CsvTranslationRepository exists, but a different repository is needed
            if(!_csvTranslationRepository.HasLcid(currentLcid)) {
                _csvTranslationRepository.Dispose();
                _csvTranslationRepository = null;
                string translationPath = GetFullTranslationPath(currentLcid);
                _csvTranslationRepository = new CsvTranslationRepository(translationPath, currentLcid);

                // Translation file does not contain the LCID
                if(!_csvTranslationRepository.HasLcid(currentLcid)) {
                    // The repository is still returned without the LCID, and only this warning
                    // marks the gap.
                    _log.Warn($"{translationPath} enthält nicht die LCID: {currentLcid}");
                }
            }

            return _csvTranslationRepository;
        }

        private static string GetFullTranslationPath(int currentLcid)
        {
            string executionPath = Directory.GetCurrentDirectory();
            string translationFileName;

            // For example, 1045 gives TranslationPL_UTF8.csv, and any LCID other than 1045 or 1051
            // falls back to Translation.csv.
            switch (currentLcid)
            {
                case 1045:
                    translationFileName = "TranslationPL_UTF8.csv";
                    break;
                case 1051:
                    translationFileName = "TranslationSK_UTF8.csv";
                    break;
                default:
                    translationFileName = "Translation.csv";
                    break;
            }

            string fullTranslationPath = Path.Combine(executionPath, translationFileName);
            _log.InfoFormat("Try to load Translation from {0}", fullTranslationPath);

            // A missing file is only logged, and the path is still returned and passed to the
            // repository constructor.
            if (!File.Exists(fullTranslationPath))
            {
                _log.ErrorFormat("Can not find: {0}", fullTranslationPath);
            }

            return fullTranslationPath;
        }
    }
}
