/*
 * Builds vector fingerprints from short OCR letters that the OcrFiles helper writes into a folder,
 * then checks how the fingerprint services save, load, convert and match them. A fingerprint made
 * from three shifted copies of one letter is expected to match a fourth shifted copy and to reject
 * both a different letter and the same words moved to other places. Further tests cover the
 * default parameter sets and their file round trip, a fingerprint file written under an older
 * assembly's type name, conversion of version 1 fingerprints and results, keyword normalizing, the
 * supplier and letter-paper services, and a classifier run over several files. The classifier test
 * rebinds services in the shared Kernel.Instance, so those bindings outlast it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.VectorFingerprints.Services.Converter;
using valreza.VectorFingerprints.Services.Normalizing;
using Ninject;
using Xunit;

namespace valreza.VectorFingerprints.Services.Tests
{
    /// <summary>
    /// xUnit creates a new instance of this class for every test, so each test calls
    /// OcrFiles.NewFolder again and gets its own service object.
    /// </summary>
    public class VectorFingerprintTests
    {
        private readonly string _folder = OcrFiles.NewFolder();
        /// <summary>
        /// One service instance handles creation, saving, default parameters and matching within a
        /// test, while the static Create and CreateDmsParametersV2 calls read files without it.
        /// </summary>
        private readonly DmsVectorFingerprintV2Service _service = new DmsVectorFingerprintV2Service();

        /// <summary>
        /// A fingerprint of three letters of one layout, each shifted a little, as the learning
        /// tool builds it from their OCR results.
        /// </summary>
        private DmsVectorFingerprintV2 CreateFromLetters(int version, DmsParametersV2 param)
        {
            // Turns each OCR file into the document items the fingerprint is built from, using the
            // same parameters that are later given to the service, so extraction and creation work
            // with the same settings.
            var basics = new DmsMatchingBasics();
            // The first copy keeps its place and the other two are moved by (20, 30) and (-10,
            // 15). Their OCR results are written as files named a, b and c.
            var files = new List<string>
            {
                OcrFiles.Write(_folder, "a", OcrFiles.Letter()),
                OcrFiles.Write(_folder, "b", OcrFiles.Letter(20, 30)),
                OcrFiles.Write(_folder, "c", OcrFiles.Letter(-10, 15)),
            };
            // Builds one item collection per file, in the order of files, and that same list of
            // files is passed alongside as the creation files.
            var items = files.Select(f => basics.GetAllDocumentItems(OcrFiles.Read(f), param)).ToList();
            // The version is handed through unchanged, and the first test reads it back from the
            // saved file.
            return _service.CreateDmsVectorFingerprint(items, param, files, version);
        }

        /// <summary>
        /// Runs once each for fingerprint versions 2, 3 and 4, so saving, loading and matching must
        /// work for all three.
        /// </summary>
        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void ASavedFingerprintMatchesALetterOfItsLayoutAndNoOther(int version)
        {
            DmsParametersV2 param = _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS);
            DmsVectorFingerprintV2 created = CreateFromLetters(version, param);
            // The letter holds the word capitalized, as the CSV check in the classifier test
            // shows, so creation with the DMS defaults is expected to store it in lower case.
            Assert.Contains("rechnung", created.Keywords);
            // Saved under a path without an extension. The reload below is expected to take this
            // file name as the fingerprint's Name.
            _service.Save(Path.Combine(_folder, "Lieferant"), created);

            DmsVectorFingerprintV2 fp = DmsVectorFingerprintV2Service.Create(Path.Combine(_folder, "Lieferant"));

            Assert.Equal("Lieferant", fp.Name);
            Assert.Equal(version, fp.Version);
            // Neither the profile nor the fingerprint hold parameters: the service's defaults match.
            DmsMatchingResultV2 same = _service.IsMatch(OcrFiles.Read(OcrFiles.Write(_folder, "d", OcrFiles.Letter(5, -20))), null, true, false, fp);
            Assert.True(same.IsMatch);
            // Pages are counted from 1, so the one-page letter matches on its first page.
            Assert.Equal(new[] { 1 }, same.Pages);
            // The result is expected to point at the very fingerprint object passed in, not at a
            // copy.
            Assert.Same(fp, same.MatchingFingerprint);
            // Here the parameters are given explicitly and the third flag is false, so rejection
            // is also checked on this path.
            DmsMatchingResultV2 other = _service.IsMatch(OcrFiles.Read(OcrFiles.Write(_folder, "e", OcrFiles.OtherLetter())), param, false, false, fp);
            Assert.False(other.IsMatch);
        }

        [Fact]
        public void TheSameWordsInAnotherLayoutDoNotMatch()
        {
            DmsParametersV2 param = _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS);
            DmsVectorFingerprintV2 fp = CreateFromLetters(4, param);
            // Raised only after the fingerprint is built. Creation therefore used the defaults,
            // and only the vector threshold of the matching step changes.
            param.MinPercentVectors = 50;
            var letter = OcrFiles.Letter();
            // Every word stays, but the words swap their places.
            var moved = letter.Select((w, i) => (w.Item1, letter[(i * 7) % letter.Length].Item2, letter[(i * 4) % letter.Length].Item3)).ToArray();

            DmsMatchingResultV2 result = _service.IsMatch(OcrFiles.Read(OcrFiles.Write(_folder, "moved", moved)), param, false, false, fp);

            // All words are still present, so the keyword share reaches its threshold and the
            // rejection below must come from the vector comparison.
            Assert.True(result.PercentKeywords >= param.MinPercentKeywords);
            Assert.False(result.IsMatch);
        }

        [Fact]
        public void DefaultParametersDifferByUseAndLoadFromTheirFile()
        {
            DmsParametersV2 dms = _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS);
            DmsParametersV2 keywords = _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.KeywordMatching);
            // The DMS defaults start keyword search at a count of 3 and compare pages by vectors,
            // while the keyword-matching set compares pages by keywords and keeps letter case.
            Assert.Equal(3, dms.MinCountForKeywordSearch);
            Assert.Equal(DmsParameters.PageMatchingMethod.Vectors, dms.PageMatching);
            Assert.Equal(DmsParameters.PageMatchingMethod.Keywords, keywords.PageMatching);
            Assert.False(keywords.IgnoreCase);

            // Name is set before saving, so the equality check below covers it too.
            dms.Name = "DMS";
            dms.Save(Path.Combine(_folder, "dms"));
            DmsParametersV2 loaded = DmsVectorFingerprintV2Service.CreateDmsParametersV2(Path.Combine(_folder, "dms"));

            // loaded is a separate object, so this passes only if DmsParametersV2 compares by
            // value.
            Assert.Equal(dms, loaded);
        }

        /// <summary>
        /// Writes the fingerprint under the type name of the older classification assembly.
        /// </summary>
        private class OlderAssemblyBinder : SerializationBinder
        {
            /// <summary>
            /// This binder is used only to write the file. Returning null leaves type resolution to
            /// the formatter's default, and the Create call under test never receives this binder.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName) => null;

            /// <summary>
            /// Every type other than DmsVectorFingerprintV2 keeps the formatter's default names,
            /// because null in both out values means no override. Only the fingerprint itself is
            /// written under the older assembly and namespace.
            /// </summary>
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = null;
                if (serializedType == typeof(DmsVectorFingerprintV2))
                {
                    assemblyName = "valreza.Classification, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
                    typeName = "valreza.Classification.V2.DmsVectorFingerprintV2";
                }
            }
        }

        [Fact]
        public void AFingerprintFileOfTheOlderAssemblyLoads()
        {
            DmsVectorFingerprintV2 fp = CreateFromLetters(2, _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS));
            string file = Path.Combine(_folder, "alt.DMSFPV2");
            // The loaded fingerprint is expected to carry the base name alt as its Name, with the
            // extension dropped.
            using (var stream = File.Create(file))
                new BinaryFormatter { Binder = new OlderAssemblyBinder() }.Serialize(stream, fp);
            // BinaryFormatter writes type names as readable strings, so finding the older name
            // shows the binder took effect before the file is loaded.
            Assert.Contains("valreza.Classification.V2.DmsVectorFingerprintV2", File.ReadAllText(file));

            // Create must resolve the older type name to the current DmsVectorFingerprintV2 to
            // load this file.
            DmsVectorFingerprintV2 loaded = DmsVectorFingerprintV2Service.Create(file);

            Assert.Equal(fp.Keywords, loaded.Keywords);
            Assert.Equal("alt", loaded.Name);
        }

        [Fact]
        public void AConvertedVersion1FingerprintStillMatches()
        {
            DmsVectorFingerprintV2 v2 = CreateFromLetters(2, _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS));
            // Filled from a freshly built version 2 fingerprint so the conversion can be checked
            // against it. Line and column groups go in as their bare item lists, the shape the
            // version 1 properties take.
            var v1 = new DmsVectorFingerprint
            {
                Name = "v1", Keywords = v2.Keywords, OcrItems = v2.OcrItems, Vectors = v2.Vectors, CreationFiles = v2.CreationFiles,
                LineGroups = v2.LineGroups.Select(g => g.GroupItems).ToList(), ColoumnGroups = v2.ColoumnGroups.Select(g => g.GroupItems).ToList(),
                Param = new DmsParameters { IgnoreCase = true, MinPercentKeywords = 40, MinPercentVectors = 0.5 },
            };

            // Whatever the version 1 parameters held (keyword threshold 40, vector threshold 0.5,
            // ignore case), the converted parameters are checked below for no keyword search and
            // no minimum vector count.
            DmsVectorFingerprintV2 converted = ConverterDmsVectorFingerprints.ConvertVersion1ToVersion2(v1);

            var param = (DmsParametersV2)converted.Param;
            Assert.Equal(DmsParameters.KeywordSearchMethod.NoKeywordSearch, param.KeywordSearch);
            Assert.False(param.UseMinCountVectors);
            // Matched with null parameters and the true flag, the same call that matched the
            // unconverted fingerprint in the first test.
            DmsMatchingResultV2 result = _service.IsMatch(OcrFiles.Read(OcrFiles.Write(_folder, "d", OcrFiles.Letter(5, -20))), null, true, false, converted);
            Assert.True(result.IsMatch);

            // A stored version 1 result takes its fingerprint along.
            var v1Result = new DmsMatchingResult { IsMatch = true, MatchingFingerprint = v1, Pages = new List<int> { 1 },
                SimilarVectors = result.SimilarVectors, SimilarVectorsAfterScaling = result.SimilarVectorsAfterScaling };
            // Converting the result is expected to convert the attached version 1 fingerprint as
            // well, keeping its keywords and the similar-vector entries by key.
            DmsMatchingResultV2 convertedResult = ConverterDmsMatchingResult.ConvertVersion1ToVersion2(v1Result);
            Assert.Equal(v1.Keywords, ((DmsVectorFingerprintV2)convertedResult.MatchingFingerprint).Keywords);
            Assert.Equal(result.SimilarVectors.Keys, convertedResult.SimilarVectors.Keys);
        }

        [Fact]
        public void KeywordsLoseTrailingPunctuationAndCaseOnlyWithVersion2Parameters()
        {
            // With version 2 parameters and IgnoreCase, the trailing ".:" is stripped and the word
            // is lowered. With plain DmsParameters the text comes back unchanged.
            Assert.Equal("rechnung", Normalizer.NormalizeKeyword("Rechnung.:", new DmsParametersV2 { IgnoreCase = true }));
            Assert.Equal("Rechnung.:", Normalizer.NormalizeKeyword("Rechnung.:", new DmsParameters()));
        }

        [Fact]
        public void SupplierFingerprintMatchesLettersOfItsSupplier()
        {
            // The supplier service builds from the short groups of every OCR page rather than from
            // document items, and its parameters set only KeywordSearch to All.
            var service = new DmsVectorSupplierFingerprintV2Service();
            var param = new DmsParametersV2 { KeywordSearch = DmsParameters.KeywordSearchMethod.All };
            var files = new List<string> { OcrFiles.Write(_folder, "a", OcrFiles.Letter()), OcrFiles.Write(_folder, "b", OcrFiles.Letter(20, 30)) };
            var items = files.Select(f => OcrFiles.Read(f).OcrPages.SelectMany(p => p.ShortGroups).ToArray()).ToList();

            // The elapsed time comes back through out. It is not checked, and the variable is
            // reused by the next call.
            DmsVectorSupplierFingerprintV2 fp = service.CreateDmsVectorFingerprintV2(items, param, files, out long time);

            Assert.True(service.IsMatch(OcrFiles.Read(OcrFiles.Write(_folder, "c", OcrFiles.Letter(-10, 15))), param, out DmsMatchingResultV2 result, false, fp, out time));
            Assert.Same(fp, result.MatchingSupplierFingerprint);
            // This shorter overload returns only the verdict, without a result or timing.
            Assert.False(service.IsMatch(OcrFiles.Read(OcrFiles.Write(_folder, "e", OcrFiles.OtherLetter())), param, fp));
        }

        [Fact]
        public void LetterPaperMatchingLoadsThePagesOfTheDocument()
        {
            // One document of two pages, with the letter first and the other letter second.
            var reader = OcrFiles.Read(OcrFiles.Write(_folder, "a", OcrFiles.Letter(), OcrFiles.OtherLetter()));
            var fp = new LetterPaperFingerprint();

            // An empty LetterPaperFingerprint is given, so nothing is found and the result stays
            // unscaled (ScalingFactor NaN, not preinitialized).
            IDmsVectorFingerprint found = new LetterPaperFingerprintService().GetMatchingFingerprint(2, fp, out LetterPaperFingerprintMatchingResult result, reader);

            Assert.Null(found);
            Assert.False(result.Matched);
            Assert.False(result.PreInitialized);
            Assert.True(double.IsNaN(result.ScalingFactor));
            Assert.Same(fp, result.TestFingerprint);
            // Even without a match, the call fills the given fingerprint's OrcItemsForPages with
            // both pages of the document, keyed from 1.
            Assert.Equal(new[] { 1, 2 }, fp.OrcItemsForPages.Keys);
        }

        [Fact]
        public void ClassifierReportsMatchesNoMatchesAndFilesWithoutOcr()
        {
            // The classifier takes its services from the shared Kernel.Instance. Rebind replaces
            // any earlier binding, and the new bindings stay in place for later tests in the same
            // process.
            Kernel.Instance.Rebind<IServiceFactory>().To<ServiceFactory>();
            Kernel.Instance.Rebind<IVectorFingerprintRecognitionService>().To<DmsVectorFingerprintV2Service>();
            DmsVectorFingerprintV2 fp = CreateFromLetters(3, _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS));
            fp.Name = "Musterfirma";
            // Page 1 is a shifted copy of the learned letter and page 2 is the other letter.
            string letter = OcrFiles.Write(_folder, "letter", OcrFiles.Letter(5, -20), OcrFiles.OtherLetter());
            string other = OcrFiles.Write(_folder, "other", OcrFiles.OtherLetter());
            // An image with no OCR file next to it. The classifier is expected to list it in
            // MissingXML and count it as the one error.
            string noOcr = Path.Combine(_folder, "scan.tif");
            File.WriteAllText(noOcr, "");
            // The images share the OCR files' paths with a .tif extension, which is how the
            // classifier is expected to find their OCR data; only files[2] has none.
            var files = new List<string> { Path.ChangeExtension(letter, ".tif"), Path.ChangeExtension(other, ".tif"), noOcr };
            files.Take(2).ToList().ForEach(f => File.WriteAllText(f, ""));
            var classifier = new Classifier(Version.V2, new List<IDmsVectorFingerprint> { fp }, _service.GetDefaultParametersV2(DmsParametersV2.ParameterType.DMS), files);

            int errors = classifier.Classify();

            Assert.Equal(1, errors);
            Assert.Equal(new[] { noOcr }, classifier.MissingXML);
            Assert.Empty(classifier.Corrupt);
            Assert.Equal(1, classifier.MatchCount[fp]);
            // Results are keyed first by the image's file name without its folder, then by page
            // number.
            Assert.Equal(new[] { fp }, classifier.Results["letter.tif"][1]);
            // NoMatch lists, per image path, the pages without a match, here page 1 of the other
            // file.
            Assert.Equal(new[] { 1 }, classifier.NoMatch[files[1]]);
            Assert.Equal(1, classifier.MulitMatchPageCount);
            // The first image's single match result is written as semicolon-separated text: a
            // header row, then rows such as the keyword rechnung with the found text Rechnung.
            string csv = DmsVectorFingerprintV2Service.WriteResultToCSV((DmsMatchingResultV2)classifier.MatchResults[files[0]].Single());
            Assert.StartsWith("Keyword;Text;Region X;Region Y;FingerprintKeywordText", csv);
            Assert.Contains("\nrechnung;Rechnung;", csv);
        }
    }
}
