/*
 * Exercises the translation layer through several parts. The process-wide TranslationSession picks
 * the current language by LCID and sets the thread cultures. The repository factory loads CSV
 * files from the working directory, and TranslationService resolves keys against the session
 * language. The offline tools update CSV files and display-name containers. Every CSV uses the
 * header TextKey;LCID;Text;Deutsch with one row per key and language. Tests that need files write
 * them into a temporary folder, switch the current directory there, and restore it in finally.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using valreza.Translation.Domain;
using valreza.Translation.Repository;
using valreza.Translation.Service;
using Xunit;

namespace valreza.Translation.Tests
{
    // The session is one per process: its tests stay in this class, which xunit runs one by one.
    public class TranslationSessionTests
    {
        [Fact]
        public void SessionStartsGermanAndFallsBackToEnglishForUnavailableCultures()
        {
            TranslationSession session = TranslationSession.Instance;
            Assert.Equal(1031, session.Default_LCID);
            Assert.Equal(1031, Thread.CurrentThread.CurrentCulture.LCID);
            // Under Mono the process is not interactive, so all five LCIDs replace the app setting.
            Assert.Superset(new[] { 1031, 2057, 1036 }.ToHashSet(), session.Available_LCIDs.ToHashSet());

            // Initializing with an available LCID makes it current and also sets the thread's UI
            // culture.
            session.Initialize(1036);
            Assert.Equal(1036, session.Current_LCID);
            Assert.Equal(1036, Thread.CurrentThread.CurrentUICulture.LCID);

            // For an unavailable culture Initialize falls back to 2057 rather than to the default
            // 1031, so the session ends up off its default.
            session.Initialize(new CultureInfo(1049)); // Russian is not available
            Assert.Equal(2057, session.Current_LCID);
            Assert.False(session.IsCurrentLcidTheDefault);

            // GetAllTranslationkeys lists the key texts, while GetAllTranslationKeyConstants lists
            // the constant names; one known entry is checked in each list.
            Assert.Contains("Unbekannt", TranslationKeys.GetAllTranslationkeys());
            Assert.Contains("Wert_erkannt", TranslationKeys.GetAllTranslationKeyConstants());
        }

        [Fact]
        public void FactoryReplacesTheRepositoryWhenTheFileLacksTheLcid()
        {
            string oldDirectory = Directory.GetCurrentDirectory();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Translation.csv holds only 1031 and 2057 rows, and 1045 exists only in the PL file,
            // so a request for 1045 forces the factory to build a second repository.
            File.WriteAllText(Path.Combine(dir, "Translation.csv"), "TextKey;LCID;Text;Deutsch\nSave;1031;Speichern;Speichern\nSave;2057;Save;Speichern\n");
            File.WriteAllText(Path.Combine(dir, "TranslationPL_UTF8.csv"), "TextKey;LCID;Text;Deutsch\nSave;1045;Zapisz;Speichern\n");
            try
            {
                Directory.SetCurrentDirectory(dir);
                CsvTranslationRepository german = CsvTranslationRepositoryFactory.CreateCSVTranslationRepository(1031);
                // The request for 2057 returns the cached instance, because its file already
                // contains that LCID.
                Assert.Same(german, CsvTranslationRepositoryFactory.CreateCSVTranslationRepository(2057));

                CsvTranslationRepository polish = CsvTranslationRepositoryFactory.CreateCSVTranslationRepository(1045);
                Assert.NotSame(german, polish);
                // The Polish repository reads only its own file, so its single entry is the 1045
                // row.
                Assert.Equal("Zapisz", polish.LoadAll().Single().Text);
            }
            finally
            {
                Directory.SetCurrentDirectory(oldDirectory);
            }
        }

        [Fact]
        public void ServiceTranslatesIntoTheSessionLanguageAndFallsBackToTheDefaultText()
        {
            string oldDirectory = Directory.GetCurrentDirectory();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(dir, "Translation.csv"), "TextKey;LCID;Text;Deutsch\nOpen;1031;Öffnen;Öffnen\nOpen;2057;Open;Öffnen\n");
            try
            {
                Directory.SetCurrentDirectory(dir);
                // The service reads the session's current LCID on every call, so re-initializing
                // the session between calls changes the result language.
                ITranslationService service = new TranslationService();
                TranslationSession.Instance.Initialize(1031);
                Assert.Equal("Öffnen", service.Translate("Open"));
                TranslationSession.Instance.Initialize(2057);
                // A text found for the current language wins over the default text passed as the
                // second argument.
                Assert.Equal("Open", service.Translate("Open", "Aufmachen"));
                Assert.Equal("Open", service.CreateTranslatedKey("Open").ToString());
                // Close has no row at all, so the default text comes back unchanged.
                Assert.Equal("Schließen", service.Translate("Close", "Schließen"));
                // A TranslationKeys constant that has no row in this file comes back as its own
                // value.
                Assert.Equal(TranslationKeys.Abbrechen, service.Translate(TranslationKeys.Abbrechen));

                // Missing texts are written for the automatic translation, marked with the language.
                TranslationSession.Instance.WriteDummyEntries = true;
                // With WriteDummyEntries on, the returned text is still the default, but a row is
                // appended to Translation.csv whose text is the default prefixed by the language
                // tag.
                Assert.Equal("Schließen", service.Translate("Close", "Schließen"));
                Assert.Contains("Close;2057;[EN]Schließen", File.ReadAllText(Path.Combine(dir, "Translation.csv")));
            }
            finally
            {
                // The session is a singleton, so the flag is reset here or it would carry over
                // into later tests.
                TranslationSession.Instance.WriteDummyEntries = false;
                Directory.SetCurrentDirectory(oldDirectory);
            }
        }
    }

    public class TranslationStoreTests
    {
        private static string WriteCsv(params string[] rows)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            File.WriteAllLines(file, new[] { "TextKey;LCID;Text;Deutsch" }.Concat(rows));
            return file;
        }

        [Fact]
        public void UpdateTranslationByCsvFillsTextsByKeyThenByGermanText()
        {
            // Save matches the target by key. The source row keyed Other reaches the target's Open
            // row only through the shared German text Öffnen. Missing has no match and keeps
            // Fehlt.
            string source = WriteCsv("Save;2057;Save;Speichern", "Other;2057;Open;Öffnen");
            string target = WriteCsv("Save;2057;Speichern;Speichern", "Open;2057;Öffnen;Öffnen", "Missing;2057;Fehlt;Fehlt");

            // TranslateFile rewrites the target file in place and reports true.
            Assert.True(new UpdateTranslationByCSV(source).TranslateFile(target));

            var saved = new CsvTranslationRepository(target).LoadAll();
            // The expected order differs from the target's row order Save, Open, Missing, so the
            // saved entries come back sorted by key.
            Assert.Equal(new[] { "Missing=Fehlt", "Open=Open", "Save=Save" }, saved.Select(x => x.TextKey + "=" + x.Text));
            // A match by German text replaces only Text; the Deutsch column keeps its value.
            Assert.Equal("Öffnen", saved.Single(x => x.TextKey == "Open").Deutsch);
        }

        [Fact]
        public void TranslateHelperLooksUpWordsAndDetectsTheLanguage()
        {
            var helper = new TranslateHelper();
            // Before Initialize the helper holds no entries, and DetectLCID throws
            // OperationCanceledException.
            Assert.Throws<OperationCanceledException>(() => helper.DetectLCID("Speichern"));

            // Speichern and Schlüssel are 1031 texts, and only the Save key also has a 2057 row.
            helper.Initialize(new CsvTranslationRepository(WriteCsv("Save;1031;Speichern;", "Save;2057;Save;", "Key;1031;Schlüssel;")).LoadAll());
            Assert.Equal("Save", helper.Translate(1031, 2057, "Speichern"));
            // The Key entry has no 2057 row, so the result is an empty string rather than null or
            // the input word.
            Assert.Equal(string.Empty, helper.Translate(1031, 2057, "Schlüssel"));
            Assert.Equal(2057, helper.DetectLCID("Save"));
            // Once the helper is initialized, a word found in no row yields 0 instead of an
            // exception.
            Assert.Equal(0, helper.DetectLCID("Unbekannt"));
        }

        [Fact]
        public void DisplayNameContainerReadsCsvAndFillsMissingLanguages()
        {
            var converter = new DisplayNameTranslationContainerCSVConverter();
            // Each quoted field has the form LCID=text. The field "x" has no such form and is
            // dropped, as the ToCSV output below shows.
            DisplayNameTranslationContainer container = converter.FromCSV("\"1031=Haus\";\"2057=House\";\"x\"");

            Assert.Equal("House", container.GetText(2057));
            Assert.Equal("Haus", container.GetText(1036)); // new language gets the text of the lowest LCID
            // When written out, the semicolon in this text becomes a comma, so it cannot split the
            // field.
            container.SetText(2057, "House; home");
            // The output order is 1031, 2057, then 1036, the language that the GetText call above
            // added.
            Assert.Equal("\"1031=Haus\";\"2057=House, home\";\"1036=Haus\"", converter.ToCSV(container));
        }

        [Fact]
        public void DisplayNameContainerReadsFiveDigitLcidsAndFillsALowerLanguageFromAnother()
        {
            var converter = new DisplayNameTranslationContainerCSVConverter();
            DisplayNameTranslationContainer container = converter.FromCSV("\"2057=House\";\"11274=Casa\"");

            // Five-digit LCIDs parse the same way as four-digit ones.
            Assert.Equal("Casa", container.GetText(11274));
            // German (1031) is lower than every LCID present and takes the text of the lowest one.
            Assert.Equal("House", container.GetText(1031));
        }

        [Fact]
        public void ResourceRepositoryAnswersNullForAKeyItLacks()
        {
            Assert.Null(new RessourceTranslationRepository().GetText("Unbekannt", new CultureInfo(2057)));
        }
    }
}
