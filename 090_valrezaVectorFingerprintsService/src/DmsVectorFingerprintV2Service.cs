/*
 * Builds vector fingerprints of documents from arrays of OCR keyword items, saves and loads
 * fingerprints and their parameter sets in binary form, exports match results as CSV, and hands
 * matching to a service chosen by fingerprint version. CreateDmsVectorFingerprint stores the
 * requested version and routes versions up to 3 to CreateV3 and all higher ones to CreateV4. Both
 * paths normalize the keywords and filter them, then derive line groups, column groups, relations
 * and vectors from the first array and prune them against every further array. Deserialization
 * always goes through an UpdateSerializationBinder fed with type mappings from an updater class.
 * IsMatch later reads the same Version field to pick the matching service. The only shared state
 * is the static logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.SerializationUpdater;
using valreza.SerializationUpdater.Versions;
using valreza.VectorFingerprints.Services.Serialization;

namespace valreza.VectorFingerprints.Services
{
    /// <summary>
    /// Stellt alle Funktionen für DMS-Fingerprints bereit
    /// </summary>
    public class DmsVectorFingerprintV2Service : ServiceBase, IDmsVectorFingerprintV2Service, IVectorFingerprintRecognitionService
    {
        /// <summary>
        /// // Log4net-Logger
        /// </summary>
        [NonSerialized()]
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsVectorFingerprintV2Service));


        /// <summary>
        /// Gibt die Standard-Parameter für die DMS relevanten Parameter im DmsParameters
        /// zurück
        /// </summary>
        /// <param name="type">welche parameter brauchen sie?</param>
        /// <returns>Gesetze Parameter für die entsprechende Anwendung</returns>
        public DmsParametersV2 GetDefaultParametersV2(DmsParametersV2.ParameterType type)
        {
            // A fresh instance is filled by one of the three private preset methods below, which
            // overwrite each property they touch.
            DmsParametersV2 ret = new DmsParametersV2();

            // Any enum value other than the three handled ones throws NotSupportedException
            // carrying the value's name.
            switch (type)
            {
                case DmsParametersV2.ParameterType.DMS:
                    SetDefaultParamsForDMS(ret);
                    break;
                case DmsParametersV2.ParameterType.VectorFingerprint:
                    SetDefaultParamsForSupplierTemplate(ret);
                    break;
                case DmsParametersV2.ParameterType.KeywordMatching:
                    SetDefaultParamsForKeywordMatching(ret);
                    break;
                default:
                    throw new NotSupportedException(type.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Preset for the VectorFingerprint type: identical to the DMS preset except for
        /// MaxDistance 150 instead of 500 and MinCountForKeywordSearch 1 instead of 3.
        /// </summary>
        private void SetDefaultParamsForSupplierTemplate(DmsParametersV2 param)
        {
            param.RemoveBackVectors = true;
            param.KeywordSearch = DmsParameters.KeywordSearchMethod.MinCountMatching;
            param.UseColoumnMatching = false;
            param.UseLineMatching = false;
            // The six characters . , : ; ! | are the ones RemoveAtEnd (set on the next line) acts
            // on at keyword ends.
            param.ItemsToRemoveAtEnd = @".,:;!|".ToCharArray();
            param.RemoveAtEnd = true;
            param.GetFirst = false;
            param.IgnoreCase = true;
            // The angle limit is given in degrees and converted by the setter method; 3 degrees
            // here versus 15 in the keyword-matching preset.
            param.SetMaxAngleDifferenceForScalingByDegree(3);
            param.MaxDistance = 150;
            param.MaxDistanceColoumnX = 10;
            param.MaxDistanceLineY = 10;
            param.MaxRegionShifting = 10;
            param.MaxRegionSizeDifference = 5;
            param.MinCountForKeywordSearch = 1; // dependent on MinPercent
            param.MinCountVectors = 7;
            param.MinMatchCountForVectors = 0;
            param.MinPercentForKeywordSearch = 100; // and 1 (same for dms and keyword matching)
            param.MinPercentKeywords = 25;
            param.MinPercentVectors = 0.5;
            param.MinPoints = 0;
            param.PageMatching = DmsParameters.PageMatchingMethod.AllowSomeWrongPagesForCompleteResult;
            param.UseAnlgeForScaling = true;
            param.UseMinCountVectors = true;
        }


        /// <summary>
        /// Preset for the DMS type, the strictest of the three on keyword count
        /// (MinCountForKeywordSearch 3).
        /// </summary>
        private void SetDefaultParamsForDMS(DmsParametersV2 param)
        {
            param.RemoveBackVectors = true;
            param.KeywordSearch = DmsParameters.KeywordSearchMethod.MinCountMatching;
            param.UseColoumnMatching = false;
            param.UseLineMatching = false;
            param.ItemsToRemoveAtEnd = @".,:;!|".ToCharArray();
            param.RemoveAtEnd = true;
            param.GetFirst = false;
            param.IgnoreCase = true;
            param.SetMaxAngleDifferenceForScalingByDegree(3);
            param.MaxDistance = 500;
            param.MaxDistanceColoumnX = 10;
            param.MaxDistanceLineY = 10;
            param.MaxRegionShifting = 10;
            param.MaxRegionSizeDifference = 5;
            param.MinCountForKeywordSearch = 3; // dependent on MinPercent
            param.MinCountVectors = 7;
            param.MinMatchCountForVectors = 0;
            param.MinPercentForKeywordSearch = 100; // and 1 (same for dms and keyword matching)
            param.MinPercentKeywords = 25;
            param.MinPercentVectors = 0.5;
            param.MinPoints = 0;
            param.PageMatching = DmsParameters.PageMatchingMethod.AllowSomeWrongPagesForCompleteResult;
            param.UseAnlgeForScaling = true;
            param.UseMinCountVectors = true;
        }

        /// <summary>
        /// Keyword-matching preset: case-sensitive, 15 degree angle tolerance, no minimum vector
        /// count or vector percentage, angle scaling off, 50 percent keyword share required, and
        /// all wrong pages allowed.
        /// </summary>
        private void SetDefaultParamsForKeywordMatching(DmsParametersV2 param)
        {
            param.RemoveBackVectors = true;
            param.KeywordSearch = DmsParameters.KeywordSearchMethod.MinCountMatching;
            param.UseColoumnMatching = false;
            param.UseLineMatching = false;
            param.ItemsToRemoveAtEnd = @".,:;!|".ToCharArray();
            param.RemoveAtEnd = true;
            param.GetFirst = false;
            param.IgnoreCase = false;
            param.SetMaxAngleDifferenceForScalingByDegree(15);
            param.MaxDistance = 500;
            param.MaxDistanceColoumnX = 10;
            param.MaxDistanceLineY = 10;
            param.MaxRegionShifting = 10;
            param.MaxRegionSizeDifference = 5;
            param.MinCountForKeywordSearch = 1; // dependent on MinPercent
            param.MinCountVectors = 0;
            param.MinMatchCountForVectors = 0;
            param.MinPercentForKeywordSearch = 100; // and 1 (same for dms and keyword matching)
            param.MinPercentKeywords = 50;
            param.MinPercentVectors = 0;
            param.MinPoints = 0;
            param.PageMatching = DmsParameters.PageMatchingMethod.AllowAllWrongPages;
            param.UseAnlgeForScaling = false;
            param.UseMinCountVectors = false;
        }
        /// <summary>
        /// Erstellt einen Fingerprint aus der gegeben Schlagwortliste. Wobei nur die übergenen
        /// Schlagwörter für den Fingerprint verwendet werden. Bitte __keine__ tiefengesuchten
        /// Schlagwörter übergeben. -> Diese Schlaggwörter beziehen sich i.d.R. auf das Orignal
        /// </summary>
        /// <param name="keywordOcrItems"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public DmsVectorFingerprintV2 CreateDmsVectorFingerprint(List<OcrItem[]> keywordOcrItems, DmsParametersV2 param, List<string> files, int fpVersion)
        {
            // Version is set before branching because it selects both the creation path here and
            // the matching service in GetDmsVectorFingerprintMatchingService. For example, 3 leads
            // to CreateV3 and the V3 matcher, 4 to CreateV4 and the V4 matcher, and 5 to CreateV4
            // but to the V2 matcher with a warning.
            DmsVectorFingerprintV2 ret = new DmsVectorFingerprintV2() { Version = fpVersion };

            // V2
            if (ret.Version <= 3)
                CreateV3(ret, keywordOcrItems, param, files, fpVersion);
            // V4
            else
                CreateV4(ret, keywordOcrItems, param, files, fpVersion);

            // Stamped with local time after either creation path has finished.
            ret.LastChangeOn = DateTime.Now;
            return ret;
        }

        /// <summary>
        /// Each element of keywordOcrItems is one keyword array; index 0 is the reference from
        /// which groups, relations and vectors are built, and each later array only removes entries
        /// from them. Results go to Vectors (one VectorResult per key pair) and, for version 3, to
        /// XRealtions/YRealtions.
        /// </summary>
        private static void CreateV3(DmsVectorFingerprintV2 fingerprint, List<OcrItem[]> keywordOcrItems, DmsParametersV2 param, List<string> filesForFingerprintCreation, int fpVersion)
        {
            // Initialisierungen
            Stopwatch sw = new Stopwatch();
            // The stopwatch spans the whole build, and its milliseconds end up in CreationTime.
            sw.Start();
            fingerprint.CreationFiles = filesForFingerprintCreation;
            // A list with no arrays is logged and rejected with ArgumentException before any work
            // is done.
            if (keywordOcrItems.Count <= 0)
            {
                _log.Error("Es wude eine leere Keyword-Liste an den Konsturktor des DmsVectorFingerprints übergeben. Es konnte kein Fingerprint erstellt werden.");
                throw new System.ArgumentException("Die Liste der Keywords ist leer. Es konnte kein Fingerprint erstellt werden");
            }
            DmsMatchingBasics basicFunctions = new DmsMatchingBasics();

            // Präperation
            // (1) Grundlegenden Cleanup und Normalisierung vornehmen
            basicFunctions.NormalizeKeywords(keywordOcrItems, param);

            // (2) SingleWordkeywords vom Keywordset löschen
            List<OcrItem[]> cleanList = CreateListWithoutDuplicateItems(keywordOcrItems, param, basicFunctions);
            // Duplicates are first removed per array, then the arrays are filtered with a fixed
            // version argument of 3. Versions 0, 2 and 3 are therefore filtered alike, while
            // CreateV4 passes fpVersion. NormalizeKeywords returns nothing, so it works on the
            // caller's arrays.
            List<OcrItem[]> validKeywords = basicFunctions.GetValidKeywordsForFingerprint(cleanList, param, 3);

            // (4) LineGroups für alle Seiten erstellen
            Dictionary<string, Dictionary<string, VectorResult>> vectors;
            // When this flag is off, LineGroups and ColoumnGroups keep whatever the new
            // fingerprint holds by default.
            if (param.GenerateColoumnAndLineGroups)
            {
                // a) Linegroups auf Seite 1 erstellen
                try
                {
                    // Groups are seeded only from the first valid array; with no valid arrays both
                    // lists are set to empty.
                    if (validKeywords.Count > 0)
                    {
                        fingerprint.ColoumnGroups = new List<ColoumnGroup>();
                        fingerprint.LineGroups = new List<LineGroup>();
                        foreach (OcrItem[] linegroup in basicFunctions.GetColoumnGroups(validKeywords[0], param))
                        {
                            fingerprint.ColoumnGroups.Add(new ColoumnGroup(linegroup));
                        }
                        foreach (OcrItem[] coloumngroup in basicFunctions.GetLineGroups(validKeywords[0], param))
                        {
                            fingerprint.LineGroups.Add(new LineGroup(coloumngroup));
                        }

                        // Starting at index 1, every later array is passed with the same group
                        // lists. Their return values are unused, so any pruning changes the lists
                        // in place.
                        for (int i = 1; i < validKeywords.Count; i++)
                        {
                            basicFunctions.DeleteFaultyLineGroups(fingerprint.LineGroups, validKeywords[i], param);
                            basicFunctions.DeleteFaultyColoumnGroups(fingerprint.ColoumnGroups, validKeywords[i], param);
                        }
                    }
                    else
                    {
                        fingerprint.LineGroups = new List<LineGroup>();
                        fingerprint.ColoumnGroups = new List<ColoumnGroup>();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during grouping is logged and both lists are reset to empty, so
                    // the fingerprint is still built, without groups.
                    _log.ErrorFormat("Fehler bei der Erstellung eines Fingerprints:\n" + ex.Message);
                    fingerprint.LineGroups = new List<LineGroup>();
                    fingerprint.ColoumnGroups = new List<ColoumnGroup>();
                }
            }

            // Because this path only handles versions up to 3, relations are built here only for
            // version 3. The orders are computed from the relations just stored, so the relations
            // must be assigned first.
            if (param.GenerateOnedimensionalRelations && fpVersion > 2)
            {
                fingerprint.XRealtions = basicFunctions.GetXRealtions(validKeywords, param);
                fingerprint.YRealtions = basicFunctions.GetYRelations(validKeywords, param);
                fingerprint.XOrder = basicFunctions.GetXOrder(fingerprint.XRealtions);
                fingerprint.YOrder = basicFunctions.GetYOrder(fingerprint.YRealtions);
            }

            // (6) Keyword-Array erstellen
            CreateKeywordArrays(fingerprint, validKeywords);

            // Hier beginnt das Speicherintensive
            // (7) Vektoraufbau und Löschroutine 
            // a) Vektoren auf einer Seite erstellen
            vectors = basicFunctions.CreateVectors(validKeywords[0], param);

            // b) falche Vektoren entfernen
            for (int index = 1; index < validKeywords.Count; index++)
            {
                // For each later array a list-valued vector dictionary is built and used to thin
                // out the reference vectors.
                Dictionary<string, Dictionary<string, List<VectorResult>>> comapre =
                    basicFunctions.CreateVectorLists(validKeywords[index], param);

                // The reference dictionary is modified in place; after the loop it holds only what
                // survived every comparison.
                basicFunctions.DeleteFaultyVectors(vectors, comapre, param);
            }

            fingerprint.Vectors = vectors;

            sw.Stop();
            // CreationTime covers normalization, filtering, grouping, relations and vector pruning
            // in milliseconds.
            fingerprint.CreationTime = sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// Runs DeleteDoubletteKeywords on each array separately and collects the results in a new
        /// list with the same count and order of arrays.
        /// </summary>
        private static List<OcrItem[]> CreateListWithoutDuplicateItems(List<OcrItem[]> keywordOcrItems, DmsParametersV2 param, DmsMatchingBasics basicFunctions)
        {
            List<OcrItem[]> ret = new List<OcrItem[]>();

            foreach (OcrItem[] keywords in keywordOcrItems)
            {
                ret.Add(basicFunctions.DeleteDoubletteKeywords(keywords, param));
            }

            return ret;
        }


        /// <summary>
        /// For every array, collects the DmsNormalizedText values, sorts them, and keeps only the
        /// first array's results in Keywords, OcrItems and LowerCase.
        /// </summary>
        private static void CreateKeywordArrays(DmsVectorFingerprintV2 ret, List<OcrItem[]> cleanList)
        {
            List<string[]> hashed = new List<string[]>();
            List<List<string>> tempKeyword = new List<List<string>>();
            List<string[]> hashedLower = new List<string[]>();

            // One list is created per array in advance so that tempKeyword[i] matches cleanList[i]
            // by index.
            for (int i = 0; i < cleanList.Count; ++i)
                tempKeyword.Add(new List<string>());

            for (int i = 0; i < cleanList.Count; i++)
            {
                foreach (OcrItem item in cleanList[i])
                {
                    tempKeyword[i].Add(item.DmsNormalizedText);
                }
                hashed.Add(tempKeyword[i].ToArray());
                // Array.Sort(keys, items) reorders the OcrItem array together with the texts. For
                // example, texts ["b","a"] with items [B,A] become ["a","b"] and [A,B], so
                // Keywords[k] and OcrItems[k] stay paired. This sorts the caller's arrays in
                // place, and the vector creation that follows sees that sorted order.
                Array.Sort(hashed[i], cleanList[i]);
            }
            foreach (string[] strings in hashed)
            {
                List<string> temp = new List<string>();
                foreach (string s in strings)
                {
                    // ToLower uses the current culture; the resulting array keeps the sorted order
                    // of hashed.
                    temp.Add(s.ToLower());
                }
                hashedLower.Add(temp.ToArray());
            }

            // Only the first array's data is stored; FirstOrDefault yields null when the list is
            // empty. WriteResultToCSV relies on Keywords and OcrItems sharing indices.
            ret.Keywords = hashed.FirstOrDefault();
            ret.OcrItems = cleanList.FirstOrDefault();
            ret.LowerCase = hashedLower.FirstOrDefault();
        }


        // V4-Realisierung neuer Fpt
        private static void CreateV4(DmsVectorFingerprintV2 ret, List<OcrItem[]> keywordOcrItems, DmsParametersV2 param, List<string> files, int fpVersion)
        {
            // Initialisierungen
            Stopwatch sw = new Stopwatch();
            // Same pipeline as CreateV3, but without per-array duplicate removal, with the filter
            // given fpVersion, with V4 group pruning, with relations not tied to the version, and
            // with vectors kept as lists per key pair in MultiVectors.
            sw.Start();
            ret.CreationFiles = files;
            // As in CreateV3, an empty list is logged and rejected with ArgumentException.
            if (keywordOcrItems.Count <= 0)
            {
                _log.Error("Es wude eine leere Keyword-Liste an den Konsturktor des DmsVectorFingerprints übergeben. Es konnte kein Fingerprint erstellt werden.");
                throw new System.ArgumentException("Die Liste der Keywords ist leer. Es konnte kein Fingerprint erstellt werden");
            }
            DmsMatchingBasics basicFunctions = new DmsMatchingBasics();

            // Präperation
            // (1) Grundlegenden Cleanup und Normalisierung vornehmen
            basicFunctions.NormalizeKeywords(keywordOcrItems, param);

            // Filtering runs directly on the normalized input arrays, and the actual fpVersion
            // decides how they are filtered.
            List<OcrItem[]> cleanList = basicFunctions.GetValidKeywordsForFingerprint(keywordOcrItems, param, fpVersion);

            // (4) LineGroups für alle Seiten erstellen
            Dictionary<string, Dictionary<string, List<VectorResult>>> vectors;
            // Group handling matches CreateV3, including resetting to empty lists on any
            // exception.
            if (param.GenerateColoumnAndLineGroups)
            {
                // a) Linegroups auf Seite 1 erstellen
                try
                {
                    if (cleanList.Count > 0)
                    {
                        ret.ColoumnGroups = new List<ColoumnGroup>();
                        ret.LineGroups = new List<LineGroup>();
                        foreach (OcrItem[] linegroup in basicFunctions.GetColoumnGroups(cleanList[0], param))
                        {
                            ret.ColoumnGroups.Add(new ColoumnGroup(linegroup));
                        }
                        foreach (OcrItem[] coloumngroup in basicFunctions.GetLineGroups(cleanList[0], param))
                        {
                            ret.LineGroups.Add(new LineGroup(coloumngroup));
                        }

                        for (int i = 1; i < cleanList.Count; i++)
                        {
                            // The V4 pruning methods receive each later array in turn; the lists
                            // seeded from cleanList[0] are modified in place.
                            basicFunctions.DeleteFaultyLineGroupsV4(ret.LineGroups, cleanList[i], param);
                            basicFunctions.DeleteFaultyColoumnGroupsV4(ret.ColoumnGroups, cleanList[i], param);
                        }
                    }
                    else
                    {
                        ret.LineGroups = new List<LineGroup>();
                        ret.ColoumnGroups = new List<ColoumnGroup>();
                    }
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("Fehler bei der Erstellung eines Fingerprints:\n" + ex.Message);
                    ret.LineGroups = new List<LineGroup>();
                    ret.ColoumnGroups = new List<ColoumnGroup>();
                }
            }

            // Unlike CreateV3, this depends only on the parameter flag, and the results go to the
            // Multi relation properties.
            if (param.GenerateOnedimensionalRelations)
            {
                ret.MultiXRealtions = basicFunctions.GetXRealtionsV4(cleanList, param);
                ret.MultiYRealtions = basicFunctions.GetYRelationsV4(cleanList, param);
                ret.XOrder = basicFunctions.GetXOrderV4(ret.MultiXRealtions);
                ret.YOrder = basicFunctions.GetYOrderV4(ret.MultiYRealtions);
            }

            // (6) Keyword-Array erstellen
            CreateKeywordArrays(ret, cleanList);

            // Hier beginnt das Speicherintensive
            // (7) Vektoraufbau und Löschroutine 
            // a) Vektoren auf einer Seite erstellen
            vectors = basicFunctions.CreateVectorsV4(cleanList[0], param);

            // b) falche Vektoren entfernen
            for (int index = 1; index < cleanList.Count; index++)
            {
                // Each later array yields a comparison dictionary of the same shape as the
                // reference vectors.
                Dictionary<string, Dictionary<string, List<VectorResult>>> comapre =
                    basicFunctions.CreateVectorLists(cleanList[index], param);

                // The V4 pruning works on the list-valued reference dictionary in place.
                basicFunctions.DeleteFaultyVectorsV4(vectors, comapre, param);
            }

            // Only MultiVectors is filled on this path; Vectors stays unset.
            ret.MultiVectors = vectors;

            sw.Stop();
            ret.CreationTime = sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// Erzeugt aus den Daten eines DmsMatchingResultV2 einen String im .CSV-Format der wichtigsten Daten
        /// </summary>
        /// <param name="result">MatchingResultV2</param>
        /// <returns>Daten im Format von .csv</returns>
        public static string WriteResultToCSV(DmsMatchingResultV2 result)
        {
            // Semicolon-separated output with seven columns; every row ends with a bare \n.
            string ret = "Keyword;Text;Region X;Region Y;FingerprintKeywordText;FP Region X;FP Region Y\n";

            // One row is written per matched keyword, plus one extra row for each further match of
            // that keyword.
            foreach (KeyValuePair<string, OcrItem[]> item in result.EqualItems)
            {
                string fpValue = String.Empty;
                // The last three columns are filled only when the result carries a fingerprint
                // that contains the keyword.
                if (result.Fingerprint != null)
                {
                    // The cast assumes the fingerprint is a DmsVectorFingerprintV2; any other type
                    // throws InvalidCastException.
                    DmsVectorFingerprintV2 tempFp = (DmsVectorFingerprintV2)result.Fingerprint;
                    // Contains is an exact, case-sensitive string comparison against the sorted
                    // normalized keywords.
                    if (tempFp.Keywords.Contains(item.Key))
                    {
                        // The index found in Keywords is valid for OcrItems because
                        // CreateKeywordArrays sorted both together.
                        int index = tempFp.Keywords.ToList().IndexOf(item.Key);
                        OcrItem fpItem = tempFp.OcrItems[index];
                        // fpValue starts with a separator, so it adds exactly the text, X and Y
                        // columns of the fingerprint item.
                        fpValue = fpValue + ";" + fpItem.Text + ";" + fpItem.OriginalRegion.X.ToString() + ";" + fpItem.OriginalRegion.Y.ToString();
                    }
                }
                if (String.IsNullOrEmpty(fpValue))
                    fpValue = ";;;";
                // With several matches, the first row is complete and each further row holds only
                // X and Y. For example, key "total" with two items gives "total;Total;10;20;;;"
                // followed by ";;30;40;;;".
                if (item.Value.Length > 1)
                {
                    ret = ret + item.Key + ";" + item.Value[0].Text + ";" + item.Value[0].OriginalRegion.X.ToString() + ";" + item.Value[0].OriginalRegion.Y.ToString() + fpValue + "\n";
                    for (int index = 1; index < item.Value.Length; index++)
                    {
                        ret = ret + ";;" + item.Value[index].OriginalRegion.X.ToString() + ";" + item.Value[index].OriginalRegion.Y.ToString() + ";;;\n";

                    }
                }
                else
                {
                    // A single match produces one complete row, with or without fingerprint
                    // columns.
                    ret = ret + item.Key + ";" + item.Value[0].Text + ";" + item.Value[0].OriginalRegion.X.ToString() + ";" + item.Value[0].OriginalRegion.Y.ToString() + fpValue + "\n";
                }



            }
            return ret;
        }

        #region IPOperations

        /// <summary>
        /// Serialisiert die aktuelle Instanz in ein Binäres Array
        /// </summary>
        /// <returns>binäres Array der aktuellen Instanz</returns>
        public byte[] ToByteArray()
        {
            // Serializes this service instance itself, not a fingerprint; Save is used for
            // fingerprints.
            BinaryFormatter f = new BinaryFormatter();

            using (MemoryStream ms = new MemoryStream())
            {
                f.Serialize(ms, this);
                // ToArray copies the stream's contents into a new array before the stream is
                // disposed.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Schreibt den übergebenen Fingerprint als Binärdatei mit der Endung
        /// „.DMSFPV2“ in die angegebene Datei
        /// </summary>
        /// <param name="fileName">Dateiname+Pfad in die geschrieben werden soll</param>
        /// <param name="fp">Der zu speichernde Fingerprint</param>
        public void Save(string fileName, DmsVectorFingerprintV2 fp)
        {
            // The null check comes first, so no file is created or truncated for a null
            // fingerprint.
            if (fp == null) throw new ArgumentNullException("fp");
            // The extension check is case-sensitive; a missing ".DMSFPV2" suffix is appended and a
            // warning is logged.
            if (!fileName.EndsWith(".DMSFPV2"))
            {
                fileName += ".DMSFPV2";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName, this);
            }
            // FileMode.Create overwrites an existing file or creates a new one.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(fs, fp);
                }
                catch (Exception exc)
                {
                    // Errors are logged and rethrown with throw; so the original stack trace is
                    // kept.
                    _log.Error(exc.Message, exc);
                    throw;
                }
                finally
                {
                    // Runs on success and on failure, before the using block disposes the stream.
                    fs.Flush();
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Copies the bytes into a memory stream and deserializes them with the updater's type
        /// mappings. The cast throws InvalidCastException if the root object is not a
        /// DmsVectorFingerprintV2.
        /// </summary>
        public static DmsVectorFingerprintV2 ToObject(byte[] arrBytes)
        {
            DmsVectorFingerprintV2 fp = null;
            using (MemoryStream memStream = new MemoryStream())
            {
                BinaryFormatter binForm = new BinaryFormatter();
                UpdaterVectorFingerprints testAltfp = new UpdaterVectorFingerprints();
                // The binder receives both mappings from the same updater instance: one from type
                // name to type name, one from type name to Type.
                binForm.Binder = new UpdateSerializationBinder(testAltfp.BuildTypeMapping(), testAltfp.BuildTypeMappingForTypes());
                memStream.Write(arrBytes, 0, arrBytes.Length);
                // Write leaves the position at the end, so the stream is rewound; without this
                // Deserialize would start at the end of the data and fail.
                memStream.Seek(0, SeekOrigin.Begin);
                fp = (DmsVectorFingerprintV2)binForm.Deserialize(memStream);
            }

            return fp;
        }

        /// <summary>
        /// Erstellt aus einem übergbenen Array die CaptureThis Profileinstellungen
        /// </summary>
        /// <param name="arrBytes">fp-Einstellungen als Byte-Array</param>
        /// <returns>CaptureThis Profileinstellungen</returns>
        public static DmsParametersV2 ToDmsParametersV2(byte[] arrBytes)
        {
            // Same steps and mappings as ToObject, but the result is cast to DmsParametersV2.
            DmsParametersV2 param = null;
            using (MemoryStream memStream = new MemoryStream())
            {
                BinaryFormatter binForm = new BinaryFormatter();
                UpdaterVectorFingerprints paramUpdater = new UpdaterVectorFingerprints();
                binForm.Binder = new UpdateSerializationBinder(paramUpdater.BuildTypeMapping(), paramUpdater.BuildTypeMappingForTypes());
                memStream.Write(arrBytes, 0, arrBytes.Length);
                memStream.Seek(0, SeekOrigin.Begin);
                param = (DmsParametersV2)binForm.Deserialize(memStream);
            }

            return param;
        }

        /// <summary>
        /// Erstellt aus einer gegebenen Datei ein Objekt der dmsVectorFingerprint-Klasse
        /// </summary>
        /// <param name="fileName">Der Datei- und Pfadname aus der eine Instanz erstellt werden soll</param>
        /// <returns>In diese Instanz mittels Deserialisierung erstelltes Objekt</returns>
        public static DmsVectorFingerprintV2 Create(string fileName)
        {
            DmsVectorFingerprintV2 ret = null;
            // The check compares the upper-cased name, so any casing of ".DMSFPV2" is accepted.
            // For example, "Invoice" is opened as "Invoice.DMSFPV2" and named "Invoice".
            if (!fileName.ToUpper().EndsWith(".DMSFPV2"))
            {
                fileName = fileName + ".DMSFPV2";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName);
            }
            // Starts as null so the finally block can tell whether the file was opened at all.
            FileStream settingsFile = null;
            try
            {
                settingsFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryFormatter bf = new BinaryFormatter();
                UpdaterVectorFingerprints serUpdater = new UpdaterVectorFingerprints();
                bf.Binder = new UpdateSerializationBinder(serUpdater.BuildTypeMapping(), serUpdater.BuildTypeMappingForTypes());

                ret = (DmsVectorFingerprintV2)bf.Deserialize(settingsFile);

            }
            catch (Exception exc)
            {
                // Open and deserialization errors are logged and rethrown; the file is still
                // closed in finally.
                _log.Error(exc.Message, exc);
                throw;
            }
            finally
            {
                if (settingsFile != null)
                {
                    settingsFile.Flush();
                    settingsFile.Close();
                }
            }
            // Name comes from the file name without extension and replaces whatever name was
            // serialized.
            ret.Name = Path.GetFileNameWithoutExtension(fileName);

            return ret;
        }

        /// <summary>
        /// Erstellt aus einer gegebenen Datei ein Objekt der DmsParametersV2-Klasse
        /// </summary>
        /// <param name="fileName">aus dieser Datei soll eine Datei erstellt werden</param>
        public static DmsParametersV2 CreateDmsParametersV2(string fileName)
        {
            // Loads a parameter file; unlike Create, the ".DMSPARAMV2" suffix check is
            // case-sensitive.
            DmsParametersV2 ret = null;
            if (!fileName.EndsWith(".DMSPARAMV2"))
            {
                fileName = fileName + ".DMSPARAMV2";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName);
            }
            FileStream settingsFile = null;
            try
            {
                settingsFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryFormatter bf = new BinaryFormatter();

                // This binder takes its mappings from Updater_300, not UpdaterVectorFingerprints;
                // each line creates its own instance.
                Dictionary<string, string> typeUpdater = new Updater_300().BuildTypeMapping();
                Dictionary<string, Type> typeForTypeMappingsUpdater = new Updater_300().BuildTypeMappingForTypes();

                bf.Binder = new UpdateSerializationBinder(typeUpdater, typeForTypeMappingsUpdater);

                ret = (DmsParametersV2)bf.Deserialize(settingsFile);

            }
            catch (Exception exc)
            {
                _log.Error(exc.Message, exc);
                throw;
            }
            finally
            {
                if (settingsFile != null)
                {
                    settingsFile.Flush();
                    settingsFile.Close();
                }
            }
            // Unlike Create, the loaded object is returned without any further changes.
            return ret;
        }
        #endregion

        #region Matching

        /// <summary>
        /// Gibt an ob der Fingerprint in diesem Dokument enthalten ist
        /// </summary>
        /// <param name="reader">Das zu vergleichende Dokument</param>
        /// <param name="dmsParameterFromProfile">Die im Profil definierten Parameter (s.a. useParamFromFingerprintIfAvailable)</param>
        /// <param name="useParamFromFingerprintIfAvailable">True, wenn Param-Einstellung aus Fingerprint verwendet werden soll.
        /// Und wenn imHeuristic definiert ist auch die DMS-Parameter aus dem fingerprint verwendet werden sollen (sonst dmsParameterFromProfile)</param>
        /// <param name="doComplete">Bestimmt ob eine komplette Prüfung bis ende druchgeführt werden muss, wenn bei einer
        /// Page die Mindestanzahl der gefundenen OcrItems (siehe DmsParameter.MinCount) nicht gefunden worden ist</param>
        /// <returns>das matching-ergebnis</returns>
        public DmsMatchingResultV2 IsMatch(
            MultiPageResultReader reader,
            IDmsParameters dmsParameterFromProfile,
            bool useParamFromFingerprintIfAvailable,
            bool doComplete,
            DmsVectorFingerprintV2 fingerprint)
        {
            // Reader and fingerprint are checked here; dmsParameterFromProfile is passed on
            // unchecked.
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (fingerprint == null)
                throw new ArgumentNullException("fingerprint");

            // The matching service is chosen only by fingerprint.Version.
            IDmsVectorFingerprintMatchingService test = GetDmsVectorFingerprintMatchingService(fingerprint);

            // All arguments go to the version-specific service unchanged, and its result is
            // returned as is.
            DmsMatchingResultV2 ret = test.IsMatch(
                reader,
                dmsParameterFromProfile,
                useParamFromFingerprintIfAvailable,
                doComplete,
                fingerprint);

            return ret;
        }

        /// <summary>
        /// Matches with the given parameters (those of the fingerprint are not used) and gives the
        /// time the matching took in ms.
        /// </summary>
        public bool IsMatch(MultiPageResultReader reader, IDmsParameters param, out DmsMatchingResultV2 result, bool doComplete, DmsVectorFingerprintV2 fp, out long time)
        {
            // The measured time covers service selection and matching; the watch is read without
            // being stopped.
            Stopwatch sw = Stopwatch.StartNew();
            // Passing false means the given parameters are used rather than those stored in the
            // fingerprint.
            result = IsMatch(reader, param, false, doComplete, fp);
            time = sw.ElapsedMilliseconds;
            return result.IsMatch;
        }

        private static IDmsVectorFingerprintMatchingService GetDmsVectorFingerprintMatchingService(DmsVectorFingerprintV2 vectorFingerprint)
        {
            IDmsVectorFingerprintMatchingService ret;
            // Versions 0 and 2 use the V2 matcher, 3 uses V3 and 4 uses V4. Any other value, such
            // as 1 or 5, is logged as unknown and also gets the V2 matcher.
            switch (vectorFingerprint.Version)
            {
                case 0: ret = new DmsVectorFingerprintMatchingV2Service(); break;
                case 2: ret = new DmsVectorFingerprintMatchingV2Service(); break;
                case 3: ret = new DmsVectorFingerprintMatchingV3Service(); break;
                case 4: ret = new DmsVectorFingerprintMatchingV4Service(); break;
                default:
                    _log.WarnFormat("Achtung: Version {0} unbekannt. es wird die Standard V2 verwendet", vectorFingerprint.Version);
                    ret = new DmsVectorFingerprintMatchingV2Service();
                    break;
            }
            return ret;
        }

        #endregion

    }
}
