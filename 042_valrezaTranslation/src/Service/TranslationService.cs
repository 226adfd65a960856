using System.Globalization;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Translation.Repository;

namespace valreza.Translation.Service
{
    /// <summary>
    /// Looks a key up in the Translations table once the database is set up, before that in the CSV
    /// file of the language (<see cref="CsvTranslationRepositoryFactory"/>), then in the resources.
    /// A missing text gives the default text; with <see cref="TranslationSession.WriteDummyEntries"/>
    /// it is also written to the store, marked "[EN]" for other languages than German, so that the
    /// automatic translation picks it up.
    /// </summary>
    public class TranslationService : ITranslationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TranslationService));
        private readonly RessourceTranslationRepository _ressourceRepository = new RessourceTranslationRepository();
        private readonly IDBConnectionFactory _dbConnectionFactory;
        private readonly IUnitOfWorkFactory _unitOfWorkFactory;

        public TranslationService(IDBConnectionFactory dbConnectionFactory = null, IUnitOfWorkFactory unitOfWorkFactory = null)
        {
            _dbConnectionFactory = dbConnectionFactory;
            _unitOfWorkFactory = unitOfWorkFactory;
        }

        public string Translate(string key)
        {
            return Translate(key, key);
        }

        public string Translate(string key, string defaultText)
        {
            return Translate(key, TranslationSession.Instance.CultureInfo, defaultText);
        }

        public string Translate(string key, int lcid, string defaultText)
        {
            return Translate(key, new CultureInfo(lcid), defaultText);
        }

        public string Translate(string key, CultureInfo cultureInfo, string defaultText)
        {
            string fallback = defaultText ?? key;
            if (string.IsNullOrEmpty(key))
                return fallback;

            if (_dbConnectionFactory != null && _dbConnectionFactory.IsSetup && _unitOfWorkFactory != null)
            {
                using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create())
                    return Translate(new DBTranslationRepository(unitOfWork), key, cultureInfo, fallback);
            }
            return Translate(CsvTranslationRepositoryFactory.CreateCSVTranslationRepository(cultureInfo.LCID), key, cultureInfo, fallback);
        }

        private string Translate(ITranslationRepository repository, string key, CultureInfo cultureInfo, string fallback)
        {
            string text = repository.GetText(key, cultureInfo);
            if (string.IsNullOrEmpty(text))
                text = _ressourceRepository.GetText(key, cultureInfo);
            if (!string.IsNullOrEmpty(text))
                return text;

            TranslationSession session = TranslationSession.Instance;
            if (session.TranslationFailHard)
                _log.ErrorFormat("Keine Übersetzung für {0} ({1})", key, cultureInfo.LCID);
            if (session.WriteDummyEntries && !string.IsNullOrEmpty(fallback))
            {
                string dummy = cultureInfo.LCID == session.Default_LCID ? fallback : $"[{cultureInfo.TwoLetterISOLanguageName.ToUpper()}]{fallback}";
                repository.SetText(key, cultureInfo, dummy);
            }
            return fallback;
        }

        public TranslatedKey CreateTranslatedKey(string key)
        {
            return new TranslatedKey(key, Translate(key));
        }
    }
}
