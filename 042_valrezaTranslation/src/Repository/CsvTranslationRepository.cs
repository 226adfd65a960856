using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using valreza.Translation.Domain;

namespace valreza.Translation.Repository
{
    /// <summary>
    /// Translations in a CSV file (UTF-8, ';', header row): TextKey;LCID;Text;Deutsch.
    /// A missing file gives an empty repository.
    /// </summary>
    public class CsvTranslationRepository : ITranslationRepository, IDisposable
    {
        private const string Header = "TextKey;LCID;Text;Deutsch";
        private readonly string _fileName;
        private readonly List<TranslationTextContainer> _translations = new List<TranslationTextContainer>();

        public CsvTranslationRepository(string fileName) : this(fileName, 0)
        {
        }

        /// <summary>
        /// Rows with an empty LCID column get <paramref name="lcid"/>.
        /// </summary>
        public CsvTranslationRepository(string fileName, int lcid)
        {
            _fileName = fileName;
            if (!File.Exists(fileName))
                return;

            CSVStringConverter converter = new CSVStringConverter(';');
            foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8).Skip(1))
            {
                string[] values = converter.FromCSV(line);
                if (values.Length < 3)
                    continue;

                int rowLcid = string.IsNullOrWhiteSpace(values[1]) ? lcid : int.Parse(values[1]);
                _translations.Add(new TranslationTextContainer(rowLcid, values[2], values[0]) { Deutsch = values.Length > 3 ? values[3] : null });
            }
        }

        public List<TranslationTextContainer> LoadAll()
        {
            return _translations;
        }

        /// <summary>
        /// Returns null when the file has no text for the key and culture.
        /// </summary>
        public string GetText(string textKey, CultureInfo cultureInfo)
        {
            return _translations.FirstOrDefault(x => x.TextKey == textKey && x.LCID == cultureInfo.LCID)?.Text;
        }

        /// <summary>
        /// Sets or adds the text and writes the file, sorted.
        /// </summary>
        public void SetText(string textKey, CultureInfo cultureInfo, string translation)
        {
            TranslationTextContainer container = _translations.FirstOrDefault(x => x.TextKey == textKey && x.LCID == cultureInfo.LCID);
            if (container == null)
                _translations.Add(new TranslationTextContainer(cultureInfo.LCID, translation, textKey));
            else
                container.Text = translation;
            Save(true);
        }

        public bool HasLcid(int lcid)
        {
            return _translations.Any(x => x.LCID == lcid);
        }

        /// <summary>
        /// Writes all rows back to the file, ordered by key and LCID when <paramref name="sorted"/> is set.
        /// </summary>
        public void Save(bool sorted)
        {
            IEnumerable<TranslationTextContainer> rows = sorted ? _translations.OrderBy(x => x) : (IEnumerable<TranslationTextContainer>)_translations;
            CSVStringConverter converter = new CSVStringConverter(';');
            var lines = new List<string> { Header };
            lines.AddRange(rows.Select(x => converter.ToCSV(x.TextKey, x.LCID.ToString(), x.Text, x.Deutsch)));
            File.WriteAllLines(_fileName, lines, Encoding.UTF8);
        }

        public void Dispose()
        {
            _translations.Clear();
        }
    }
}
