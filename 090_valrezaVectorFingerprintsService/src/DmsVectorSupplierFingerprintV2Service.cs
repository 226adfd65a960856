/*
 * Builds vector fingerprints from the OCR keyword items of several sample documents, and matches
 * multi-page OCR results against them. Creation normalizes every sample, drops repeated text and
 * keeps text that recurs across samples. It then records the sorted keywords, their OcrItems and a
 * table of offset vectors between keyword texts; the table is taken from the first selected sample
 * and pruned by the others. Matching reads and normalizes all document items, keeps those whose
 * text equals a fingerprint keyword and measures the share of keywords found. It then compares the
 * document's offset vectors with the fingerprint's, once as measured and once rescaled, and
 * derives pages, per-page scale and shift. Creation and matching share the keyword sort order, the
 * DmsNormalizedText stored on each OcrItem and nested dictionaries keyed by start text and then
 * stop text.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.SerializationUpdater;
using valreza.VectorFingerprints.Services.Normalizing;
using valreza.VectorFingerprints.Services.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace valreza.VectorFingerprints.Services
{
    /// <summary>
    /// Service exposing fingerprint creation, default parameters, matching and BinaryFormatter
    /// persistence. The computational helpers are static so they can be called without an instance,
    /// and the class declares no fields of its own apart from the shared static logger.
    /// </summary>
    public class DmsVectorSupplierFingerprintV2Service :ServiceBase, IDmsVectorSupplierFingerprintV2Service
    {
        #region Statisches Logging-Objekt.

        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsVectorSupplierFingerprintV2Service));

        #endregion
        #region Standard-Methoden
        #region Vererbter Constructor
        public DmsVectorSupplierFingerprintV2Service() { }
        #endregion

        #region Erstellung eines Vector-Fingerprints
        /// <summary>
        /// Expects one OcrItem array per sample document. After keyword selection the first array
        /// becomes the reference from which keywords, items, groups and vectors are taken; every
        /// further array can only remove what it contradicts. The OcrItems are changed in place:
        /// their normalized text is overwritten and the selected arrays are reordered by the sort
        /// further down. The out parameter and the fingerprint's CreationTime both receive the
        /// elapsed milliseconds.
        /// </summary>
        public DmsVectorSupplierFingerprintV2 CreateDmsVectorFingerprintV2(List<OcrItem[]> keywordOcrItems, DmsParameters param, List<string> files, out long CreationTime)
        {
            DmsVectorSupplierFingerprintV2 newFp = new DmsVectorSupplierFingerprintV2();
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The file list is stored by reference, so later changes to the caller's list are
            // visible through the fingerprint.
            newFp.CreationFiles = files;

            // Only an empty outer list is rejected here; empty arrays inside it pass and lead to a
            // fingerprint with empty keyword arrays.
            if (keywordOcrItems.Count <= 0)
            {
                _log.Error("Es wude eine leere Keyword-Liste an den Konsturktor des DmsVectorFingerprints übergeben. Es konnte kein Fingerprint erstellt werden.");
                throw new ArgumentException("Die Liste der Keywords ist leer. Es konnte kein Fingerprint erstellt werden");
            }

            // Normalization has to run before deduplication and selection because every comparison
            // below works on DmsNormalizedText, not on the raw OCR text.
            NormalizeKeywords(keywordOcrItems, param);

            List<OcrItem[]> keywordOcrItemsCleaned = new List<OcrItem[]>();
            // Each sample is reduced on its own. A text that repeats within one sample survives
            // once only when every copy sits on a different page at about the same region;
            // otherwise it is dropped completely (see DeleteDoubletteKeywords).
            foreach(OcrItem[] wholeDocumentItems in keywordOcrItems)
            {
                keywordOcrItemsCleaned.Add(DeleteDoubletteKeywords(wholeDocumentItems, param));
            }

            // The result holds one filtered array per sample in input order, except that the All
            // method moves the sample with the fewest items to the front, making it the reference.
            List<OcrItem[]> validKeywords = GetValidKeywordsForFingerprint(keywordOcrItemsCleaned, param); //Auswahl der gültigen Keywords basierend auf Suchparameter

            // Exceptions while building or filtering line and column groups are logged and leave
            // both group lists empty instead of aborting the fingerprint.
            try
            {
                if (validKeywords.Count > 0)
                {
                    newFp.ColoumnGroups = new List<ColoumnGroup>();
                    newFp.LineGroups = new List<LineGroup>();

                    // Groups are built from the reference sample only; IsInColoumnWith and
                    // IsInLineWith decide membership with the MaxDistanceColoumnX and
                    // MaxDistanceLineY tolerances.
                    List<OcrItem[]> coloumnItems = GetColoumnGroups(validKeywords[0], param);
                    foreach (OcrItem[] items in coloumnItems)
                    {
                        newFp.ColoumnGroups.Add(new ColoumnGroup(items));
                    }

                    List<OcrItem[]> lineGroupItems = GetLineGroups(validKeywords[0], param);
                    foreach (OcrItem[] items in lineGroupItems)
                    {
                        newFp.LineGroups.Add(new LineGroup(items));
                    }

                    // Index 0 already produced the groups, so only the samples from index 1 on are
                    // passed to the group filters.
                    for (int i = 1; i < validKeywords.Count; i++)
                    {
                        DeleteFaultyLineGroups(newFp.LineGroups, validKeywords[i], param);
                        DeleteFaultyColoumnGroups(newFp.ColoumnGroups, validKeywords[i], param);
                    }

                }
                else
                {
                    newFp.LineGroups = new List<LineGroup>();
                    newFp.ColoumnGroups = new List<ColoumnGroup>();
                }
            }
            catch (Exception err)
            {
                _log.ErrorFormat("Fehler bei der Erstellung eines Fingerprints:\n" + err.Message, this);
                // Empty lists are assigned so the fingerprint never carries null group lists after
                // an error.
                newFp.LineGroups = new List<LineGroup>();
                newFp.ColoumnGroups = new List<ColoumnGroup>();
            }

            // keywordsZero receives, per sample, the normalized texts in the same order as its
            // items so that text array and item array can be sorted as a pair.
            List<string[]> keywordsZero = new List<string[]>();
            List<List<string>> normalized = new List<List<string>>();
            for (int j = 0; j < validKeywords.Count; j++)
            {
                normalized.Add(new List<string>());
            }

            //Sortieren der Keywords.
            for (int j = 0; j < validKeywords.Count; j++)
            {
                foreach (OcrItem ocr in validKeywords[j])
                {
                    normalized[j].Add(ocr.DmsNormalizedText);
                }

                keywordsZero.Add(normalized[j].ToArray());

                // Array.Sort with a key array reorders the OcrItem array in step with the texts.
                // Afterwards Keywords[i] and OcrItems[i] describe the same item. WriteResultToCSV
                // relies on that alignment, and GetEqualItems relies on the sorted order for its
                // binary search.
                Array.Sort(keywordsZero[j], validKeywords[j]);
            }

            // The lower-case copies keep the order of the sorted original texts rather than being
            // sorted again, so LowerCase[i] still corresponds to Keywords[i]; ToLower uses the
            // current culture.
            List<string> lowerCaseList = new List<string>();
            List<string[]> lowerCase = new List<string[]>();
            foreach (string[] arr in keywordsZero)
            {
                lowerCaseList = new List<string>();
                foreach (string element in arr)
                {
                    lowerCaseList.Add(element.ToLower());
                }
                lowerCase.Add(lowerCaseList.ToArray());
            }

            // Only the reference sample's data is stored. The other samples influence only the
            // groups and the Defined flags of the reference vectors.
            newFp.Keywords = keywordsZero[0];
            newFp.OcrItems = validKeywords[0];
            newFp.LowerCase = lowerCase[0];

            // The reference sample yields exactly one VectorResult per start text and stop text.
            // Each further sample is expanded into lists, because its texts may occur more than
            // once. DeleteFaultyVectors then clears Defined on reference vectors whose text pair
            // exists in that sample with no vector within MaxDistance.
            Dictionary<string, Dictionary<string, VectorResult>> foundVectors = CreateVectors(validKeywords[0], param);
            for (int i = 1; i < validKeywords.Count; i++)
            {
                // CreateVectors runs outside the try block, so duplicate normalized texts in the
                // reference sample surface to the caller as an exception rather than as empty
                // groups.
                Dictionary<string, Dictionary<string, List<VectorResult>>> additionalVectors = CreateVectorLists(validKeywords[i], param);
                DeleteFaultyVectors(foundVectors, additionalVectors, param);
            }

            newFp.Vectors = foundVectors;

            sw.Stop();
            // Only the millisecond count is exposed; the stopwatch covers selection, grouping,
            // sorting and vector pruning together.
            CreationTime = sw.ElapsedMilliseconds;
            newFp.CreationTime = sw.ElapsedMilliseconds;

            return newFp;
        }
        #endregion
        #region Matching des Fingerprints
        /// <summary>
        /// Returns a new parameter object on every call. Only the Dms type receives preset values
        /// here; enum values without a case fall through the switch and return the object as
        /// constructed.
        /// </summary>
        public DmsParametersV2 GetDefaultParametersV2(DmsParametersV2.ParameterType type)
        {
            DmsParametersV2 param = new DmsParametersV2();

            switch(type)
            {
                case DmsParametersV2.ParameterType.Dms:
                    SetDefaultParamsForDMS(param);
                    break;
                case DmsParametersV2.ParameterType.SupplierTemplate:
                    SetDefaultParamsForSupplierTemplate(param);
                    break;
                case DmsParametersV2.ParameterType.KeywordMatching:
                    SetDefaultParamsForKeywordMatching(param);
                    break;
            }
            
            return param;
        }

        private void SetDefaultParamsForSupplierTemplate(DmsParametersV2 param)
        {
            
        }
        private void SetDefaultParamsForKeywordMatching(DmsParametersV2 param)
        {
            
        }
        private void SetDefaultParamsForDMS(DmsParametersV2 param)
        {
            // CreateVectors keeps only one direction per pair of keyword texts defined, so a pair
            // is not counted twice during matching.
            param.RemoveBackVectors = true;
            // Keywords must occur at least MinCountForKeywordSearch times across all samples to
            // enter the fingerprint.
            param.KeywordSearch = DmsParameters.KeywordSearchMethod.MinCount;
            param.UseColoumnMatching = false;
            param.UseLineMatching = false;
            param.ItemsToRemoveAtEnd = ".,:;!|".ToCharArray();
            param.RemoveAtEnd = true;
            // With GetFirst false, GetEqualItems collects every document item with a matching text
            // instead of one binary-search hit per keyword.
            param.GetFirst = false;
            // IgnoreCase also affects keyword selection and deduplication through IsSameKeyword,
            // not only matching.
            param.IgnoreCase = true;
            // The angle limit is set through its degree setter; GetScalingFactor compares
            // MaxAngleDifferenceForScaling with the result of GetAngleRadiant.
            param.SetMaxAngleDifferenceForScalingByDegree(3);
            // Tolerance for the length of the difference between a document vector and the
            // fingerprint vector; during the rescaled pass it is multiplied by the scaling factor.
            param.MaxDistance = 500;
            param.MaxDistanceColoumnX = 10;
            param.MaxDistanceLineY = 10;
            param.MaxRegionShifting = 10;
            param.MaxRegionSizeDifference = 5;
            // With the MinCount method, three occurrences across the samples are enough;
            // MinPercentForKeywordSearch set below applies only to the Percent method.
            param.MinCountForKeywordSearch = 3;
            // With UseMinCountVectors, at least seven distinct start and stop text pairs must have
            // matched before or after scaling, otherwise IsMatch resets the match.
            param.MinCountVectors = 7;
            // BestVector also rejects a maximum count of 0, so with this value a vector needs at
            // least one similar partner to be kept.
            param.MinMatchCountForVectors = 0;
            param.MinPercentForKeywordSearch = 100;
            // A quarter of the fingerprint keywords must be found before the vector comparison
            // runs, unless doComplete is set.
            param.MinPercentKeywords = 25;
            // This is compared with a percentage from 0 to 100, so 0.5 asks for half a percent of
            // the fingerprint's defined vectors.
            param.MinPercentVectors = 0.5;
            // MinPoints 0 selects exact text comparison everywhere instead of the similarity
            // functions.
            param.MinPoints = 0;
            // The pages of a match are taken from the start and stop items of matched vectors
            // rather than from all matched keywords.
            param.PageMatching = DmsParameters.PageMatchingMethod.Vectors;
            param.UseAnlgeForScaling = true;
            param.UseMinCountVectors = true;
        }
        #region Hilfsdaten beschaffen für das Matching
        /// <summary>
        /// Returns the document items whose normalized text matches a fingerprint keyword, grouped
        /// into a dictionary keyed by the document item's own normalized text. Parameters stored in
        /// the fingerprint take precedence over the passed ones for the matching settings. The
        /// documentItems array is sorted in place, so callers see it reordered afterwards.
        /// </summary>
        public Dictionary<string, OcrItem[]> GetEqualItems(OcrItem[] documentItems, IDmsParameters param, DmsVectorSupplierFingerprintV2 fp)
        {
            List<OcrItem> foundKeywords = new List<OcrItem>();

            // The cast requires a DmsParametersV2 instance; any other IDmsParameters
            // implementation makes it throw InvalidCastException.
            DmsParametersV2 paramV2 = (DmsParametersV2)param;
            if (fp.Param != null)
            {
                paramV2 = (DmsParametersV2)fp.Param;
            }

            List<string> normalized = new List<string>();
            foreach (OcrItem ocr in documentItems)
            {
                normalized.Add(ocr.DmsNormalizedText);
            }
            string[] keywordsZero = normalized.ToArray();
            
            // keywordsZero is sorted together with documentItems, so an index found in the text
            // array also addresses the matching OcrItem.
            Array.Sort(keywordsZero, documentItems);

            int index = -1;

            // MinPoints 0 means exact comparison; any other value switches to the Levenshtein test
            // in the last branch.
            if (paramV2.MinPoints == 0)
            {
                if (paramV2.IgnoreCase)
                {
                    List<string> lowerCaseList = new List<string>();
                    foreach (string element in keywordsZero)
                    {
                        lowerCaseList.Add(element.ToLower());
                    }

                    string[] lowerCase = lowerCaseList.ToArray();

                    // The case-insensitive search walks the fingerprint's lower-case keywords,
                    // normalizing each again with the passed parameters before comparison.
                    foreach (string element in fp.LowerCase)
                    {
                        string normalizedKeyword = Normalizer.NormalizeKeyword(element, param);
                        // GetFirst adds at most one document item per keyword: a binary search
                        // over the sorted texts, whose hit is confirmed by comparing that item's
                        // text. Otherwise every document item with an equal text is added.
                        if(paramV2.GetFirst)
                        {
                            index = Array.BinarySearch(lowerCase, normalizedKeyword);
                            if (index >= 0 && documentItems[index].DmsNormalizedText.ToLower().Equals(normalizedKeyword))
                                foundKeywords.Add(documentItems[index]);
                        }
                        else
                        {
                            foreach(OcrItem ocr in documentItems)
                            {
                                if(ocr.DmsNormalizedText.ToLower().Equals(normalizedKeyword))
                                    foundKeywords.Add(ocr);
                            }
                        }
                    }
                }
                else // Case Sensitiv
                {
                    // The case-sensitive search uses the original Keywords array and the sorted
                    // keywordsZero with the same two strategies.
                    foreach (string k in fp.Keywords)
                    {
                        string normalizedKeyword = Normalizer.NormalizeKeyword(k, param);
                        if (paramV2.GetFirst)
                        {
                            index = Array.BinarySearch(keywordsZero, normalizedKeyword);
                            if (index >= 0 && documentItems[index].DmsNormalizedText.Equals(normalizedKeyword))
                                foundKeywords.Add(documentItems[index]);
                        }
                        else
                        {
                            foreach (OcrItem ocr in documentItems)
                            {
                                if (ocr.DmsNormalizedText.Equals(normalizedKeyword))
                                    foundKeywords.Add(ocr);
                            }
                        }
                    }
                }
            }
            else // Abweichung der Fingerprint-Keywords vom Dokument-Keyword gewünscht.
            {
                // The Levenshtein mode compares every fingerprint keyword with every document
                // item, so its cost grows with the product of both counts, and one item is added
                // once for each keyword it resembles.
                foreach (string k in fp.Keywords)
                {
                    string normalizedKeyword = Normalizer.NormalizeKeyword(k, param);
                    foreach(OcrItem ocr in documentItems)
                    {
                        if(StringExtensions.AreWordsEqualByLevenshtein(normalizedKeyword, ocr.DmsNormalizedText, paramV2.MinPoints, paramV2.IgnoreCase))
                            foundKeywords.Add(ocr);
                    }
                }
            }

            // Grouping uses the document item's own text. In case-insensitive or Levenshtein mode,
            // differently written items such as "Total" and "TOTAL" therefore form separate
            // entries, and PercentEqualKeywords counts these entries.
            var groupedKeywords = from c in foundKeywords
                                  group c by c.DmsNormalizedText;

            Dictionary<string, OcrItem[]> groupedKeywordsArray = new Dictionary<string, OcrItem[]>();
            foreach (var group in groupedKeywords)
            {

                // Groups produced by GroupBy are never empty, which later code relies on when it
                // reads the first item of each entry.
                groupedKeywordsArray.Add(group.Key, group.ToArray());
            }

            return groupedKeywordsArray;
        }
        /// <summary>
        /// The percentage is the number of distinct matched document texts divided by the number of
        /// fingerprint keywords, times 100. For example, 6 groups against 24 keywords give 25,
        /// exactly the DMS default MinPercentKeywords. Because groups follow document text, the
        /// value can exceed 100 when one keyword matches several spellings. With no fingerprint
        /// keywords the double division yields NaN or infinity.
        /// </summary>
        public double PercentEqualKeywords(OcrItem[] documtenItems, IDmsParameters param, out Dictionary<string, OcrItem[]> equalItems, DmsVectorSupplierFingerprintV2 fp, out long time)
        {
            Stopwatch swPercentKeywords = new Stopwatch();
            swPercentKeywords.Start();

            // equalItems is the same dictionary that IsMatch stores on the result and passes on to
            // the vector comparison.
            equalItems = GetEqualItems(documtenItems, param, fp);
            
            double equalsCount = equalItems.Count();
            double fingerprintItemsCount = fp.Keywords.Length;

            swPercentKeywords.Stop();
            time = swPercentKeywords.ElapsedMilliseconds;

            return ((equalsCount / fingerprintItemsCount) * 100.0);
        }
        /// <summary>
        /// Compares the offset vectors between matched document items with the fingerprint vectors
        /// and returns the higher of the unscaled and the rescaled percentage. Both passes, the
        /// scaling factor and the shift are written into result. The full document vector table is
        /// handed back through documentVectorsResult for the per-page evaluation in IsMatch.
        /// </summary>
        public double PercentEqualVectors(Dictionary<string, OcrItem[]> equalDocumentItems, IDmsParameters param, DmsMatchingResultV2 result, bool doComplete, DmsVectorSupplierFingerprintV2 fp, out long time, out Dictionary<string, Dictionary<string, List<VectorResult>>> documentVectorsResult)
        {
            Stopwatch swPercentVectors = new Stopwatch();
            swPercentVectors.Start();

            DmsParametersV2 paramV2 = (DmsParametersV2)param;

            Vector differenceVector = null;
            Vector fingerprintVector = null;
            Vector foundVector = null;

            // Builds every vector between all occurrences of the matched texts, grouped by start
            // and stop text, so one text pair may have several candidate vectors.
            Dictionary<string, Dictionary<string, List<VectorResult>>> foundDocumentVectors = CreateVectorLists(equalDocumentItems, paramV2);
            Dictionary<string, Dictionary<string, List<VectorResult>>> matchedDocumentVectors = new Dictionary<string, Dictionary<string, List<VectorResult>>>(); // Dictionary<Start-Text, Dictionary<Stop-Text, List<foundVectors>>>
            Dictionary<string, Dictionary<string, List<VectorResult>>> matchedDocumentVectorsRescaled = new Dictionary<string, Dictionary<string, List<VectorResult>>>();
            // NaN marks that the rescaled pass did not run; the final maximum and
            // MatchAfterScaling both depend on that marker.
            double percentVectors = double.NaN;
            double percentVectorsRescaled = double.NaN;
            double scalingFactor = double.NaN;

            // countFp counts text pairs, not individual vectors, so it can never exceed the number
            // of distinct pairs present in both tables.
            int countFp = 0;

            // Verfeinerungsschritt zuerst ohne Skalierung. 
            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> fpVectors in foundDocumentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> vectors in fpVectors.Value) // Liste aller Vektoren
                {
                    // counted makes a text pair contribute at most one to countFp, however many of
                    // its candidates match; only the first matching candidate gets IsCounted set
                    // on its VectorResult.
                    bool counted = false;
                    foreach (VectorResult result2 in vectors.Value)
                    {
                        bool count = false;
                        if (result2.Vector.Defined)
                        {
                            // Pairs absent from the fingerprint, or whose fingerprint vector was
                            // left undefined during creation, never count.
                            if (fp.Vectors.ContainsKey(fpVectors.Key) && fp.Vectors[fpVectors.Key].ContainsKey(vectors.Key)) //Dictionary für die Start-Textelemente und ob ein Fp-Vektor von diesem Start-Textelement ausgeht.
                            {
                                fingerprintVector = fp.Vectors[fpVectors.Key][vectors.Key].Vector;
                                if (fingerprintVector.Defined)
                                {
                                    foundVector = result2.Vector;
                                    differenceVector = fingerprintVector.GetDifferenceVector(foundVector);
                                    // DifferenceToOriginal is stored on the document's Vector
                                    // object itself, which is shared with foundDocumentVectors and
                                    // therefore visible through documentVectorsResult.
                                    foundVector.DifferenceToOriginal = differenceVector;
                                    if (differenceVector.Length <= paramV2.MaxDistance)
                                    {
                                        if (!counted)
                                        {
                                            counted = true;
                                            count = true;
                                            countFp++;
                                        }
                                        // Inner dictionaries and lists are created on first use,
                                        // so matchedDocumentVectors only contains text pairs that
                                        // had at least one accepted candidate.
                                        if (!matchedDocumentVectors.ContainsKey(fpVectors.Key)) // Dictionary für die Vektoren
                                        {
                                            matchedDocumentVectors.Add(fpVectors.Key, new Dictionary<string, List<VectorResult>>());
                                        }
                                        if (!matchedDocumentVectors[fpVectors.Key].ContainsKey(vectors.Key))
                                        {
                                            matchedDocumentVectors[fpVectors.Key].Add(vectors.Key, new List<VectorResult>());
                                        }
                                        // Every accepted candidate is recorded, not just the
                                        // counted one, so GetPages sees all matching occurrences.
                                        matchedDocumentVectors[fpVectors.Key][vectors.Key].Add(new VectorResult(foundVector, result2.StartItem, result2.StopItem, count));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            double countFpDouble = countFp;
            double definedVectorsDouble = fp.DefinedVectors; ;
            // Matched text pairs are related to the fingerprint's DefinedVectors: 14 matched pairs
            // against 20 defined vectors give 70. A fingerprint without defined vectors yields 0
            // instead of dividing by zero.
            if (definedVectorsDouble != 0)
                percentVectors = countFpDouble / definedVectorsDouble * 100.0;
            else
                percentVectors = 0;

            // The rescaled pass runs only when the plain result misses MinPercentVectors or
            // doComplete asks for all figures. Otherwise the rescaled dictionary stays empty and
            // its percentage NaN.
            if (percentVectors < paramV2.MinPercentVectors || doComplete) //Prüfung, ob der Vorabschnitt ausreicht um eine Wahrscheinlichkeit zu definieren
            {
                long timeScaling = 0;
                long timeConstant = 0;

                #region Skalierung ermitteln
                //welcher Faktor gilt für die Skalierung <- wird für die Berechnung der Skalierung für jedes dokument angewendet.
                scalingFactor = GetScalingFactor(foundDocumentVectors, paramV2, fp, out timeScaling);
                result.TimeScalingCalculation = timeScaling;
                result.ScalingFactor = scalingFactor;

                #endregion
                #region Vektoren finden nach Versatz
                // The shift is only recorded on the result; the relative vectors compared below do
                // not change under a uniform translation.
                Point shiftingConstant = GetShiftingConstant(foundDocumentVectors, paramV2, fp, scalingFactor, out timeConstant);
                result.ShiftingConstants = shiftingConstant;
                result.TimeShiftingCalculation = timeConstant;

                // countFp is reset so the rescaled percentage counts from zero, with the counted
                // flag recreated per text pair as in the first pass.
                countFp = 0;

                foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> fpVectors in foundDocumentVectors)
                {
                    foreach (KeyValuePair<string, List<VectorResult>> vectors in fpVectors.Value) // Liste aller Vektoren
                    {
                        bool counted = false;
                        foreach (VectorResult result2 in vectors.Value)
                        {
                            bool count = false;
                            if (result2.Vector.Defined)
                            {
                                if (fp.Vectors.ContainsKey(fpVectors.Key) && fp.Vectors[fpVectors.Key].ContainsKey(vectors.Key)) //Dictionary für die Start-Textelemente und ob ein Fp-Vektor von diesem Start-Textelement ausgeht.
                                {
                                    fingerprintVector = fp.Vectors[fpVectors.Key][vectors.Key].Vector;
                                    if (fingerprintVector.Defined)
                                    {
                                        foundVector = result2.Vector;
                                        // The rescaled vector is attached to the document vector,
                                        // and the tolerance below grows by the same factor: with
                                        // factor 2 and MaxDistance 500, differences up to 1000 are
                                        // accepted.
                                        foundVector.RescaledVector = new Vector(foundVector.X * scalingFactor, foundVector.Y * scalingFactor, true);
                                        differenceVector = fingerprintVector.GetDifferenceVector(foundVector.RescaledVector);
                                        foundVector.RescaledVector.DifferenceToOriginal = differenceVector;
                                        if (differenceVector.Length <= paramV2.MaxDistance * scalingFactor)
                                        {
                                            if (!counted)
                                            {
                                                counted = true;
                                                countFp++;
                                                count = true; // Zur Übergabe an das Ergebnisobjekt.
                                            }
                                            if (!matchedDocumentVectorsRescaled.ContainsKey(fpVectors.Key)) // Dictionary für die Vektoren
                                            {
                                                matchedDocumentVectorsRescaled.Add(fpVectors.Key, new Dictionary<string, List<VectorResult>>());
                                            }
                                            if (!matchedDocumentVectorsRescaled[fpVectors.Key].ContainsKey(vectors.Key))
                                            {
                                                matchedDocumentVectorsRescaled[fpVectors.Key].Add(vectors.Key, new List<VectorResult>());
                                            }
                                            // The stored VectorResult wraps the original document
                                            // vector, which now also carries RescaledVector; count
                                            // is reset afterwards so only the first accepted
                                            // candidate of the pair keeps IsCounted.
                                            matchedDocumentVectorsRescaled[fpVectors.Key][vectors.Key].Add(new VectorResult(foundVector, result2.StartItem, result2.StopItem, count));
                                            //besserer Vektor gefunden, wenn Skaliert, d.h es lag eine Verschiebung vor, die durch die Skalierung ausgeglichen werden konnte, und ein neuer Vektor berechnet wurde
                                            count = false; // für durchgang an das Vektorenergebnisobjek reset.
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The rescaled percentage uses the same denominator as the plain one, so the two
                // values are directly comparable.
                countFpDouble = countFp;
                definedVectorsDouble = fp.DefinedVectors; ;
                if (definedVectorsDouble != 0)
                    percentVectorsRescaled = countFpDouble / definedVectorsDouble * 100.0;
                else
                    percentVectorsRescaled = 0;
                #endregion
            }

            result.SimilarVectors = matchedDocumentVectors;
            result.SimilarVectorsAfterScaling = matchedDocumentVectorsRescaled;
            result.PercentVectors = percentVectors;
            result.PercentVectorsAfterScaling = percentVectorsRescaled;

            // MatchAfterScaling is true only when scaling turned a failing plain result into a
            // passing one. NaN compares false, so without the rescaled pass it stays false.
            if (result.PercentVectors < paramV2.MinPercentVectors && result.PercentVectorsAfterScaling >= paramV2.MinPercentVectors)
            {
                result.MatchAfterScaling = true;
            }
            else
                result.MatchAfterScaling = false;

            // When the rescaled pass ran, the larger of the two percentages is returned; for
            // example, 40 unscaled and 65 rescaled give 65.
            double percent = percentVectors;
            if (!double.IsNaN(percentVectorsRescaled))
            {
                percent = percentVectors > percentVectorsRescaled ? percentVectors : percentVectorsRescaled;
            }

            swPercentVectors.Stop();
            time = swPercentVectors.ElapsedMilliseconds;

            // The returned table is the one whose vectors now carry DifferenceToOriginal and
            // possibly RescaledVector from the passes above.
            documentVectorsResult = foundDocumentVectors;

            return percent;
        }

        /// <summary>
        /// Estimates the factor that maps document distances onto fingerprint distances as the mean
        /// of per-pair length ratios, fingerprint length divided by document length, after
        /// ScalingCleaner has filtered them. A fingerprint vector of length 300 matched by a
        /// document vector of length 150 contributes 2. Returns 1 when no ratio survives, so the
        /// rescaled pass then equals the plain one.
        /// </summary>
        private double GetScalingFactor(Dictionary<string, Dictionary<string, List<VectorResult>>> foundDocumentVectors, IDmsParameters param, DmsVectorSupplierFingerprintV2 fp, out long time)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            DmsParametersV2 paramV2 = (DmsParametersV2)param;
            List<double> scalingFactors = new List<double>();

            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> foundVectors in foundDocumentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> vectorFromDoc in foundVectors.Value)
                {
                    // Only defined candidates are considered. CreateVectorLists leaves zero-length
                    // vectors undefined, so no ratio from that source divides by a zero length.
                    List<VectorResult> definedVectors = new List<VectorResult>();
                    foreach (VectorResult result in vectorFromDoc.Value)
                    {
                        if (result.Vector.Defined)
                        {
                            definedVectors.Add(result);
                        }
                    }
                    if (fp.Vectors.ContainsKey(foundVectors.Key) && fp.Vectors[foundVectors.Key].ContainsKey(vectorFromDoc.Key) && 
                        fp.Vectors[foundVectors.Key][vectorFromDoc.Key].Vector.Defined && definedVectors.Count > 0)
                    {
                        // Among several occurrences, the candidate closest to the fingerprint
                        // vector is used, so each text pair adds at most one ratio.
                        VectorResult bestVectorCandidate = GetBestVectorCandidate(definedVectors, fp.Vectors[foundVectors.Key][vectorFromDoc.Key]);

                        // With UseAnlgeForScaling, pairs whose direction differs from the
                        // fingerprint vector by more than MaxAngleDifferenceForScaling are left
                        // out, so a vector to another occurrence of the same text does not distort
                        // the factor.
                        if (paramV2.UseAnlgeForScaling)
                        {
                            double angle = fp.Vectors[foundVectors.Key][vectorFromDoc.Key].Vector.GetAngleRadiant(bestVectorCandidate.Vector);
                            if (angle <= paramV2.MaxAngleDifferenceForScaling)
                                scalingFactors.Add(fp.Vectors[foundVectors.Key][vectorFromDoc.Key].Vector.Length / bestVectorCandidate.Vector.Length);
                        }
                        else
                            scalingFactors.Add(fp.Vectors[foundVectors.Key][vectorFromDoc.Key].Vector.Length / bestVectorCandidate.Vector.Length);
                    }
                }
            }

            // The cleaner receives the ratios in dictionary enumeration order and decides which of
            // them enter the average.
            scalingFactors = CleanScalingList(scalingFactors);
            if(scalingFactors.Count == 0)
            {
                sw.Stop();
                time = sw.ElapsedMilliseconds;

                return 1;
            }

            double sum = 0;
            foreach (double factor in scalingFactors)
            {
                sum = sum + factor;
            }

            // Plain arithmetic mean: cleaned ratios of 1.9, 2.0 and 2.1 give 2.0.
            double count = scalingFactors.Count();

            double scalingFactor = sum / count;

            sw.Stop();
            time = sw.ElapsedMilliseconds;

            return scalingFactor;
        }

        /// <summary>
        /// Returns the candidate whose difference to the fingerprint vector is shortest. Ties keep
        /// the earlier candidate, a single candidate is returned without any computation, and an
        /// empty list yields null.
        /// </summary>
        private VectorResult GetBestVectorCandidate(List<VectorResult> candidates, VectorResult vectorFromFp)
        {
            VectorResult bestCandidate = null;

            if (candidates.Count == 1)
                return candidates[0];
            else
            {
                if (candidates.Count > 0)
                {
                    // The first candidate seeds the minimum, and the loop compares it again
                    // against itself, which cannot replace it because the comparison is strict.
                    Vector differenceVector = candidates[0].Vector.GetDifferenceVector(vectorFromFp.Vector);
                    bestCandidate = candidates[0];
                    double bestLength = differenceVector.Length;
                    foreach (VectorResult candidate in candidates)
                    {
                        differenceVector = candidate.Vector.GetDifferenceVector(vectorFromFp.Vector);
                        if (differenceVector.Length < bestLength)
                        {
                            bestLength = differenceVector.Length;
                            bestCandidate = candidate;
                        }
                    }
                }
                return bestCandidate;
            }
        }

        /// <summary>
        /// Feeds all ratios into a ScalingCleaner with its default settings and returns the values
        /// it reports as valid.
        /// </summary>
        private List<double> CleanScalingList(List<double> scalingFactors)
        {
            ScalingCleaner cleaner = new ScalingCleaner();
            foreach (double factor in scalingFactors)
            {
                cleaner.Add(factor);
            }
            return cleaner.GetValidValues();
        }

        /// <summary>
        /// Estimates how far the document is shifted against the fingerprint after scaling. Each
        /// fingerprint keyword item is paired with the nearest document item of the same text among
        /// the vector endpoints. The per-axis differences between scaled document position and
        /// fingerprint position are then cleaned, averaged and rounded to whole units.
        /// </summary>
        private Point GetShiftingConstant(Dictionary<string, Dictionary<string, List<VectorResult>>> foundDocumentVectors, DmsParametersV2 param, DmsVectorSupplierFingerprintV2 fp, double scalingFactor, out long time)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            Point shiftingConstant = new Point();
            List<OcrItem> itemsFromDocument = new List<OcrItem>();
            // Every start and stop item of every vector is collected, so one item appears many
            // times before the duplicate filter below.
            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> keyValue in foundDocumentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> keyValueInKeyValue in keyValue.Value)
                {
                    foreach (VectorResult vector in keyValueInKeyValue.Value)
                    {
                        itemsFromDocument.Add(vector.StartItem);
                        itemsFromDocument.Add(vector.StopItem);
                    }
                }
            }

            // Duplicates are removed with List.Contains, which makes this step quadratic in the
            // number of collected items.
            List<OcrItem> distinctItemsFromDocument = new List<OcrItem>();
            foreach (OcrItem item in itemsFromDocument)
            {
                if (!distinctItemsFromDocument.Contains(item))
                    distinctItemsFromDocument.Add(item);
            }

            // candidates and bestKeywordCandidate are reused for every fingerprint item and reset
            // at the end of each iteration.
            List<OcrItem> candidates = new List<OcrItem>();
            OcrItem bestKeywordCandidate = null;
            // Keyed by fingerprint item, with the chosen document item as value, so each
            // fingerprint OcrItem can contribute one shift.
            Dictionary<OcrItem, OcrItem> foundKeywords = new Dictionary<OcrItem, OcrItem>(); // Dictionary<Ziel, ausgangsKeyword>

            //für jeden Vektor finde den ersten besten Kandidaten
            foreach (OcrItem vectorItem in fp.OcrItems)
            {
                if(string.IsNullOrEmpty(vectorItem.DmsNormalizedText))
                    vectorItem.DmsNormalizedText = Normalizer.NormalizeKeyword(vectorItem.Text, param);
            }
            // Text comparison in this loop is exact and case-sensitive, regardless of IgnoreCase
            // and MinPoints.
            foreach (OcrItem vectorItem in fp.OcrItems)
            {
                foreach (OcrItem item in distinctItemsFromDocument)
                {
                    if(item.DmsNormalizedText == vectorItem.DmsNormalizedText)
                        candidates.Add(item);
                }
                // When several document items share the text, the one whose region origin is
                // nearest to the fingerprint item wins (GetBestKeywordCandidate).
                if (candidates.Count > 0)
                {
                    if (candidates.Count == 1)
                        bestKeywordCandidate = candidates[0];
                    else
                        bestKeywordCandidate = GetBestKeywordCandidate(candidates, vectorItem);
                }
                // Clearing here prevents one keyword's candidates or chosen item from leaking into
                // the next keyword's evaluation.
                candidates.Clear();
                if(bestKeywordCandidate != null)
                    foundKeywords.Add(vectorItem, bestKeywordCandidate);
                bestKeywordCandidate = null;
            }

            double shiftingSumX = 0;
            double shiftingSumY = 0;

            List<double> shiftingsX = new List<double>();
            List<double> shiftingsY = new List<double>();
            foreach(KeyValuePair<OcrItem, OcrItem> keywordPair in foundKeywords)
            {
                // Shift is the scaled document position minus the fingerprint position: document X
                // 220 with factor 0.5 and fingerprint X 100 gives 10.
                shiftingsX.Add((keywordPair.Value.Region.X * scalingFactor) - keywordPair.Key.Region.X);
                shiftingsY.Add((keywordPair.Value.Region.Y * scalingFactor) - keywordPair.Key.Region.Y);
            }

            // Each axis is cleaned separately with an interval of 100, so the X and Y lists may
            // end up with different lengths and are averaged on their own.
            shiftingsX = CleanShifting(shiftingsX);
            shiftingsY = CleanShifting(shiftingsY);

            foreach (double shiftingX in shiftingsX)
            {
                shiftingSumX += shiftingX;
            }

            foreach (double shiftingY in shiftingsY)
            {
                shiftingSumY += shiftingY;
            }

            // If no value survives on either axis, the shift is (0, 0), which leaves positions
            // unchanged.
            if(shiftingsX.Count == 0 || shiftingsY.Count == 0)
            {
                sw.Stop();
                time = sw.ElapsedMilliseconds;

                return new Point(0, 0);
            }

            double countX = shiftingsX.Count();
            double countY = shiftingsY.Count();

            double shiftingX2 = shiftingSumX / countX;
            double shiftingY2 = shiftingSumY / countY;
            
            // Rounds half up for non-negative averages: 12.5 becomes 13 and 12.4 stays 12.
            int intX = (int)shiftingX2;
            int intY = (int)shiftingY2;
            double floorX = intX;
            double floorY = intY;

            if (shiftingX2 - floorX >= 0.5)
                shiftingConstant.X = intX + 1;
            else
                shiftingConstant.X = intX;

            if (shiftingY2 - floorY >= 0.5)
                shiftingConstant.Y = intY + 1;
            else
                shiftingConstant.Y = intY;

            sw.Stop();
            time = sw.ElapsedMilliseconds;

            return shiftingConstant;
        }

        /// <summary>
        /// Same cleaner as for the scaling factors, but with Interval set to 100 before any value
        /// is added.
        /// </summary>
        private List<double> CleanShifting(List<double> shiftingConstants)
        {
            ScalingCleaner cleaner = new ScalingCleaner();
            cleaner.Interval = 100;
            foreach (double shiftingX in shiftingConstants)
            {
                cleaner.Add(shiftingX);
            }
            return cleaner.GetValidValues();
        }

        /// <summary>
        /// Linear scan for the candidate with the smallest squared distance to the keyword. Ties
        /// keep the first candidate; null or empty input returns null.
        /// </summary>
        private OcrItem GetBestKeywordCandidate(List<OcrItem> candidates, OcrItem keyword)
        {
            if (candidates == null || candidates.Count == 0)
                return null;

            OcrItem bestKeyword = candidates[0];
            double bestDifferenceSum = GetDifferenceForKeywords(bestKeyword, keyword);
            double differenceSum = 0;
            foreach (OcrItem keyword2 in candidates)
            {
                differenceSum = GetDifferenceForKeywords(keyword2, keyword);
                if (differenceSum < bestDifferenceSum)
                {
                    bestDifferenceSum = differenceSum;
                    bestKeyword = keyword2;
                }
            }
            return bestKeyword;
        }

        /// <summary>
        /// Squared Euclidean distance of the region origins. The square root is omitted because
        /// only the ordering matters: a keyword at (100, 50) and a candidate at (103, 54) give 9 +
        /// 16 = 25.
        /// </summary>
        private double GetDifferenceForKeywords(OcrItem candidate, OcrItem keyword)
        {
            double differenceX = keyword.Region.X - candidate.Region.X;
            double differenceY = keyword.Region.Y - candidate.Region.Y;
            differenceX = differenceX * differenceX;
            differenceY = differenceY * differenceY;
            return differenceX + differenceY;
        }

        /// <summary>
        /// Produces a semicolon-separated table of the matched document items, adding the
        /// corresponding fingerprint item when the key is also a fingerprint keyword. The first
        /// occurrence of each text gets a full row; further occurrences get rows with only their
        /// original X and Y, and the other columns are left empty.
        /// </summary>
        public static string WriteResultToCSV(DmsMatchingResultV2 result)
        {
            // Seven columns: matched key, document text, document position, then fingerprint text
            // and position.
            string returnValue = "Keyword;Text;Region X;Region Y;FingerprintKeywordText;FP Region X;FP Region Y\n";
            foreach (KeyValuePair<string, OcrItem[]> kvp in result.EqualItems)
            {
                string additionalItems = string.Empty;
                if (result.Fingerprint != null)
                {
                    // Keywords and OcrItems were sorted together at creation, so the index of the
                    // key in Keywords also selects its OcrItem. A key that is not an exact
                    // fingerprint keyword, for example one matched by Levenshtein, leaves the
                    // fingerprint columns empty.
                    DmsVectorFingerprintV2 fp = (DmsVectorFingerprintV2)result.Fingerprint;
                    if (fp.Keywords.Contains(kvp.Key))
                    {
                        int index = fp.Keywords.ToList().IndexOf(kvp.Key);
                        OcrItem ocrFp = fp.OcrItems[index];
                        additionalItems = additionalItems + ";" + ocrFp.Text + ";" + ocrFp.OriginalRegion.X.ToString()
                            + ";" + ocrFp.OriginalRegion.Y.ToString();
                    }
                }
                // Three separators keep the column count equal to the header when no fingerprint
                // data is available.
                if (string.IsNullOrEmpty(additionalItems))
                    additionalItems = ";;;";

                if (kvp.Value.Length > 1)
                {
                    returnValue = returnValue + kvp.Key + ";" + kvp.Value[0].Text + ";" + kvp.Value[0].OriginalRegion.X.ToString()
                            + ";" + kvp.Value[0].OriginalRegion.Y.ToString() + additionalItems + "\n";

                    // Follow-up rows start with two separators, so their coordinates land in the
                    // document X and Y columns.
                    for (int i = 1; i < kvp.Value.Length; i++)
                    {
                        returnValue = returnValue + ";;" + kvp.Value[i].OriginalRegion.X.ToString()
                            + ";" + kvp.Value[i].OriginalRegion.Y.ToString() + ";;;\n"; 
                    }
                }
                else
                {
                    returnValue = returnValue + kvp.Key + ";" + kvp.Value[0].Text + ";" + kvp.Value[0].OriginalRegion.X.ToString()
                            + ";" + kvp.Value[0].OriginalRegion.Y.ToString() + additionalItems + "\n";
                }
            }
            return returnValue;
        }
        #endregion
        #region Vorbelegte Methoden für den Nutzer.
        /// <summary>
        /// Overload for fingerprints carrying their own parameters. A fingerprint without Param is
        /// logged and raises NullReferenceException before any matching starts.
        /// </summary>
        public bool IsMatch(MultiPageResultReader reader, DmsVectorSupplierFingerprintV2 fp, out long time)
        {
            if (fp.Param == null)
            {
                _log.Error("IsMatch wurde ohne DmsParameter verwendet, obwohl im Fingerprint keine DmsParameter hinterlegt wurden. Die Eigenschaft param war null.");
                throw new NullReferenceException("Die Eigenschaft Param im Fingerprint ist null. Wurde die falsche IsMatch-Methode verwendet?");
            }

            return IsMatch(reader, fp.Param, fp, out time);
        }

        /// <summary>
        /// Same Param check as above, then forwards the fingerprint's parameters, doComplete and
        /// the result out parameter to the full IsMatch.
        /// </summary>
        public bool IsMatch(MultiPageResultReader reader, out DmsMatchingResultV2 result, bool doComplete, DmsVectorSupplierFingerprintV2 fp, out long time)
        {
            if (fp.Param == null)
            {
                _log.Error("IsMatch wurde ohne DmsParameter verwendet, obwohl im Fingerprint keine DmsParameter hinterlegt wurden. Die Eigenschaft param war null.");
                throw new NullReferenceException("Die Eigenschaft Param im Fingerprint ist null. Wurde die falsche IsMatch-Methode verwendet?");
            }

            return IsMatch(reader, fp.Param, out result, doComplete, fp, out time);
        }

        /// <summary>
        /// Runs the full matching without doComplete and discards the detailed result object.
        /// </summary>
        public bool IsMatch(MultiPageResultReader reader, IDmsParameters param, DmsVectorSupplierFingerprintV2 fp, out long time)
        {
            DmsMatchingResultV2 result = null;
            return IsMatch(reader, param, out result, false, fp, out time);
        }

        /// <summary>
        /// Convenience overload that drops the timing value.
        /// </summary>
        public bool IsMatch(MultiPageResultReader reader, IDmsParameters param, DmsVectorSupplierFingerprintV2 fp)
        {
            long time;
            return IsMatch(reader, param, fp, out time);
        }

        /// <summary>
        /// Convenience overload that uses the fingerprint's own parameters and drops the timing
        /// value.
        /// </summary>
        public bool IsMatch(MultiPageResultReader reader, DmsVectorSupplierFingerprintV2 fp)
        {
            long time;
            return IsMatch(reader, fp, out time);
        }
        #endregion

        #region Bestimmungsmethode, ob der Fingerprint passt.
        /// <summary>
        /// Runs keyword matching and, if enough keywords were found or doComplete is set, vector
        /// matching; the outcome is written into a new result object and also returned. With
        /// doComplete every step runs regardless of intermediate thresholds, but a keyword share
        /// below MinPercentKeywords still forces IsMatch to false. Per-page scale and shift are
        /// computed only when the vector step ran.
        /// </summary>
        public bool IsMatch(MultiPageResultReader reader, IDmsParameters param, out DmsMatchingResultV2 result, bool doComplete, DmsVectorSupplierFingerprintV2 fp, out long time)
        {
            Stopwatch swTotal = new Stopwatch();
            DmsParametersV2 paramV2 = (DmsParametersV2)param;

            swTotal.Start();

            long timeKeyword = 0;
            long timeVector = 0;

            // The result object is created before any threshold check, so callers always receive
            // one that carries the file name.
            result = new DmsMatchingResultV2(fp);
            result.FileName = reader.Filename;

            //Vergleich der Keywords. Gebe Gefundene Keywords passend zum FP zurück.
            //Beachte IgnoreCase und unterschiedliche GetFirst-Methode
            Dictionary<string, OcrItem[]> equalItemsFromDocument = null;

            Stopwatch swEqualKeywords = new Stopwatch();
            //Liste der zu findenden Vektor-Verbindungen. (Unter-)Dictionary zeigt auf Alle Vektoren, die zum Text im äußeren Dictionary passen.
            Dictionary<string, Dictionary<string, List<VectorResult>>> foundDocumentVectors = null;

            swEqualKeywords.Start();
            // Reads all items of all pages and overwrites their normalized text using the current
            // parameters; the surrounding stopwatch only feeds the debug output.
            OcrItem[] documentItems = GetAllDocumentItems(reader, paramV2);
            swEqualKeywords.Stop();
            System.Diagnostics.Debug.WriteLine(swEqualKeywords.ElapsedMilliseconds);

            // The grouped matches are stored on the result and then serve as the input for the
            // vector comparison.
            result.PercentKeywords = PercentEqualKeywords(documentItems, paramV2, out equalItemsFromDocument, fp, out timeKeyword);
            result.TimeKeywordMatching = timeKeyword;
            

            result.EqualItems = equalItemsFromDocument;
            result.Pages = new List<int>();
            // For example, 24 fingerprint keywords with 5 found texts give about 20.8, below the
            // DMS default of 25. Without doComplete the vector step is then skipped and IsMatch is
            // not set in this block.
            if (result.PercentKeywords >= paramV2.MinPercentKeywords || doComplete)
            {
                PercentEqualVectors(result.EqualItems, paramV2, result, doComplete, fp, out timeVector, out foundDocumentVectors);
                result.TimeVectorMatching = timeVector;

                // Either the plain or the rescaled percentage reaching MinPercentVectors is enough
                // for a match.
                if (result.PercentVectors >= paramV2.MinPercentVectors || result.PercentVectorsAfterScaling >= paramV2.MinPercentVectors)
                {
                    result.IsMatch = true;
                    result.MatchingSupplierFingerprint = fp;
                    _log.InfoFormat("DmsVectorFingerprint hat gematcht: {0} PV:{1} PVS:{2}", fp.Name, result.PercentVectors, result.PercentVectorsAfterScaling);
                }
                else
                {
                    result.IsMatch = false;
                    result.MatchingSupplierFingerprint = null;
                    _log.InfoFormat("DmsVectorFingerprint hat nicht gematcht: " + fp.Name, this);
                }
            }

            if(doComplete)
            {
                // With doComplete the vector step ran despite too few keywords, so the keyword
                // threshold is enforced afterwards.
                if(result.PercentKeywords < paramV2.MinPercentKeywords)
                    result.IsMatch = false;
            }
            // Pages depend on MatchAfterScaling and the similar-vector dictionaries written by
            // PercentEqualVectors, so this call must follow it.
            GetPages(result, paramV2);

            result.FoundLineGroups = new List<LineGroup>();
            List<OcrItem[]> linesTemp = GetLineGroups(result.EqualItems, paramV2, fp);
            foreach (OcrItem[] lineTemp in linesTemp)
            {
                result.FoundLineGroups.Add(new LineGroup(lineTemp));
            }

            result.FoundColoumnGroups = new List<ColoumnGroup>();
            List<OcrItem[]> coloumnTemp = GetColoumnGroups(result.EqualItems, paramV2, fp);
            foreach (OcrItem[] coloumn in coloumnTemp)
            {
                result.FoundColoumnGroups.Add(new ColoumnGroup(coloumn));
            }

            if (paramV2.UseLineMatching)
            {

            }

            if (paramV2.UseColoumnMatching)
            {

            }

            // Counts distinct start and stop text pairs, not individual vectors, in both
            // dictionaries. The match is withdrawn only when both counts stay below
            // MinCountVectors; for example, 5 pairs before and 8 after scaling pass a minimum of
            // 7.
            if (paramV2.UseMinCountVectors)
            {

                int countSimVec = 0;
                if (result.SimilarVectors != null)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> beforeScale in result.SimilarVectors)
                    {
                        foreach (KeyValuePair<string, List<VectorResult>> beforeScale2 in beforeScale.Value)
                        {
                            countSimVec++;
                        }
                    }
                }

                int countSimVec2 = 0;
                if (result.SimilarVectorsAfterScaling != null)
                {
                    foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> beforeScale in result.SimilarVectorsAfterScaling)
                    {
                        foreach (KeyValuePair<string, List<VectorResult>> beforeScale2 in beforeScale.Value)
                        {
                            countSimVec2++;
                        }
                    }
                }

                if (countSimVec < paramV2.MinCountVectors && countSimVec2 < paramV2.MinCountVectors)
                {
                    result.IsMatch = false;
                    result.MatchingFingerprint = null;
                }
            }

            // foundDocumentVectors is only set when PercentEqualVectors ran; otherwise both
            // per-page dictionaries are null.
            if (foundDocumentVectors != null)
            {
                result.ScalingFactorsPerPage = new Dictionary<int, double>();
                result.ShiftingConstantsPerPage = new Dictionary<int, Point>();

                Dictionary<string, Dictionary<string, List<VectorResult>>> foundVectorsPerPage = new Dictionary<string, Dictionary<string, List<VectorResult>>>();
                // For each matched page, only vectors whose start and stop items both lie on that
                // page are kept, and scale and shift are estimated from them alone. The same
                // dictionary is cleared and refilled for every page.
                foreach (int page in result.Pages)
                {
                    foundVectorsPerPage.Clear();
                    foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> foundVectorsByVectorBaseOnPage in foundDocumentVectors)
                    {
                        foreach (KeyValuePair<string, List<VectorResult>> foundVectorsBase in foundVectorsByVectorBaseOnPage.Value)
                        {
                            foreach (VectorResult vectorPerPage in foundVectorsBase.Value)
                            {
                                // Vectors that span two pages are excluded from every per-page
                                // estimate.
                                if (vectorPerPage.StartItem.Page == page && vectorPerPage.StopItem.Page == page)
                                {
                                    if (!foundVectorsPerPage.ContainsKey(foundVectorsByVectorBaseOnPage.Key))
                                        foundVectorsPerPage.Add(foundVectorsByVectorBaseOnPage.Key, new Dictionary<string, List<VectorResult>>());
                                    if (!foundVectorsPerPage[foundVectorsByVectorBaseOnPage.Key].ContainsKey(foundVectorsBase.Key))
                                        foundVectorsPerPage[foundVectorsByVectorBaseOnPage.Key].Add(foundVectorsBase.Key, new List<VectorResult>());

                                    foundVectorsPerPage[foundVectorsByVectorBaseOnPage.Key][foundVectorsBase.Key].Add(vectorPerPage);
                                }
                            }
                        }
                    }

                    // timeVector serves only as a throwaway out target here; TimeVectorMatching
                    // was already stored earlier.
                    double scalingFactorForPage = GetScalingFactor(foundVectorsPerPage, paramV2, fp, out timeVector);
                    Point shiftingForPage = GetShiftingConstant(foundVectorsPerPage, paramV2, fp, scalingFactorForPage, out timeVector);
                    result.ScalingFactorsPerPage.Add(page, scalingFactorForPage);
                    result.ShiftingConstantsPerPage.Add(page, shiftingForPage);
                }
            }
            else
            {
                result.ScalingFactorsPerPage = null;
                result.ShiftingConstantsPerPage = null;
            }

            swTotal.Stop();
            time = swTotal.ElapsedMilliseconds;
            // The total time includes reading and normalizing the document items as well as the
            // per-page estimates.
            result.TimeMainMatching = swTotal.ElapsedMilliseconds;
            return result.IsMatch;
        }
        #endregion
        #endregion
        #region Helferfunktionen für den Fingerprint
        #region Serialisierung und Deserialisierung
        /// <summary>
        /// Serializes this service instance with BinaryFormatter into a byte array; the memory
        /// stream is disposed once its contents are copied out.
        /// </summary>
        public byte[] ToByteArray()
        {
            BinaryFormatter serializer = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes the fingerprint with BinaryFormatter, appending the extension .DMSFPV2 when the
        /// name does not end with it (case-sensitive check). FileMode.Create overwrites an existing
        /// file. Errors are logged and rethrown, and once opened the stream is flushed and closed
        /// in every case.
        /// </summary>
        public void Save(string fileName, DmsVectorFingerprintV2 fp)
        {
            FileStream stream = null;
            if (!fileName.EndsWith(".DMSFPV2"))
            {
                fileName = fileName + ".DMSFPV2";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName, this);
            }
            try
            {
                //Serialisiere den Fingerprint Binary.
                stream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                BinaryFormatter serializer = new BinaryFormatter();
                
                serializer.Serialize(stream, fp);
            }
            catch (Exception err)
            {
                _log.Error(err.Message, err);
                throw;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Deserializes a fingerprint from bytes through a SerializationBinder built from the
        /// updater's type mappings, so stored type names are resolved through those mappings. The
        /// final cast throws InvalidCastException if the bytes hold another type.
        /// </summary>
        public static DmsVectorFingerprintV2 ToObject(byte[] arrBytes)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                BinaryFormatter serializer = new BinaryFormatter();
                UpdaterVectorFingerprints updater = new UpdaterVectorFingerprints();
                serializer.Binder = new UpdateSerializationBinder(updater.BuildTypeMapping(), updater.BuildTypeMappingForTypes());
                // The stream has to be rewound after writing; otherwise Deserialize would start
                // reading at its end.
                memStream.Write(arrBytes, 0, arrBytes.Length);
                memStream.Seek(0, SeekOrigin.Begin);
                DmsVectorFingerprintV2 fp = (DmsVectorFingerprintV2)serializer.Deserialize(memStream);
                return fp;
            }
        }
        /// <summary>
        /// Same procedure as ToObject, for parameter objects, with the same binder mappings.
        /// </summary>
        public static DmsParametersV2 ToDmsParametersV2(byte[] arrBytes)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                BinaryFormatter serializer = new BinaryFormatter();
                UpdaterVectorFingerprints updater = new UpdaterVectorFingerprints();
                serializer.Binder = new UpdateSerializationBinder(updater.BuildTypeMapping(), updater.BuildTypeMappingForTypes());
                memStream.Write(arrBytes, 0, arrBytes.Length);
                memStream.Seek(0, SeekOrigin.Begin);
                DmsParametersV2 param = (DmsParametersV2)serializer.Deserialize(memStream);
                return param;
            }
        }
        /// <summary>
        /// Loads a fingerprint file, appending .DMSFPV2 if needed, and names the fingerprint after
        /// the file name without extension; that Name appears in the match log messages.
        /// </summary>
        public static DmsVectorFingerprintV2 Create(string fileName)
        {
            DmsVectorFingerprintV2 fp = null;
            if (!fileName.EndsWith(".DMSFPV2"))
            {
                fileName = fileName + ".DMSFPV2";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName);
            }

            FileStream stream = null;
            try
            {
                //Fingerprint deserialisieren.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryFormatter deserializer = new BinaryFormatter();
                UpdaterVectorFingerprints updater = new UpdaterVectorFingerprints();
                // The binder is attached before Deserialize so that type resolution already goes
                // through the updater's mappings.
                deserializer.Binder = new SerializationUpdater.UpdateSerializationBinder(updater.BuildTypeMapping(), updater.BuildTypeMappingForTypes());
                fp = (DmsVectorFingerprintV2)deserializer.Deserialize(stream);
            }
            catch (Exception err)
            {
                _log.Error(err.Message, err);
                throw;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
            // Reached only after successful deserialization, because failures are rethrown from
            // the catch block.
            fp.Name = Path.GetFileNameWithoutExtension(fileName);

            return fp;
        }

        /// <summary>
        /// Loads parameters from a .DMSPARAMV2 file with the same extension handling and error
        /// logging; unlike the fingerprint loaders, it installs no type-mapping binder.
        /// </summary>
        public static DmsParametersV2 CreateDmsParametersV2 (string fileName)
        {
            DmsParametersV2 param = null;
            if (!fileName.EndsWith(".DMSPARAMV2"))
            {
                fileName = fileName + ".DMSPARAMV2";
                _log.WarnFormat("Fingerprint-Filename musste um Extension erweitert werden. \n" + fileName);
            }

            FileStream stream = null;
            try
            {
                //Parameter deserialisieren.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryFormatter deserializer = new BinaryFormatter();
                param = (DmsParametersV2)deserializer.Deserialize(stream);
            }
            catch (Exception err)
            {
                _log.Error(err.Message, err);
                throw;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }

            return param;
        }
        #endregion

        #region Erstellung des Fingerprints
        /// <summary>
        /// Writes the normalized text onto every item of every sample in place; all later
        /// comparisons use DmsNormalizedText.
        /// </summary>
        public static void NormalizeKeywords(List<OcrItem[]> originalItems, IDmsParameters param)
        {
            //Normalisierung der Keywords.
            foreach (OcrItem[] items in originalItems)
            {
                foreach (OcrItem keywordTemp in items)
                {
                    keywordTemp.DmsNormalizedText = Normalizer.NormalizeKeyword(keywordTemp.Text, param);
                }
            }
        }

        /// <summary>
        /// Dispatches on KeywordSearch, and every method returns one filtered array per sample. An
        /// unsupported method is logged and raises a plain Exception.
        /// </summary>
        public static List<OcrItem[]> GetValidKeywordsForFingerprint(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            //Löschen der Keywords im Key-Ring, welche in mehreren PDFs vorkommen -> nur die, die in ALLEN Pdfs vorkommen, bleiben stehen.
            DmsParametersV2 paramV2 = (DmsParametersV2)param;
            switch (paramV2.KeywordSearch)
            {
                case DmsParameters.KeywordSearchMethod.All:
                    return GetKeywordsByAll(completeOcr, param);
                case DmsParameters.KeywordSearchMethod.Percent:
                    return GetKeywordsByPercent(completeOcr, param);
                case DmsParameters.KeywordSearchMethod.MinCount:
                    return GetKeywordsByMinCount(completeOcr, param);
                default:
                    _log.Error("Suchmethode für Keywords nicht implementiert.");
                    throw new Exception("Keyword-Suchmethode nicht implementiert");
            }
        }

        /// <summary>
        /// Keeps only texts found in every sample. The sample with the fewest items is the start
        /// set and is removed from the passed list, which changes the caller's list; it is then
        /// reduced against each other sample. The reduced set becomes entry 0, followed by the
        /// other samples filtered to texts matching it. For example, samples {A,B,C}, {A,B} and
        /// {B,C,D} give the start set {A,B}, reduced to {B}, and the result [{B}, {B}, {B}].
        /// </summary>
        public static List<OcrItem[]> GetKeywordsByAll(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            List<OcrItem[]> KeywordsOnEveryPage = new List<OcrItem[]>();
            DmsParametersV2 paramV2 = (DmsParametersV2)param;
            OcrItem[] kwItems = completeOcr[0];
            foreach (OcrItem[] kw in completeOcr)
            {
                // The strict comparison keeps the earliest of several equally short samples.
                if (kwItems.Length > kw.Length)
                    kwItems = kw;
            }
            // List.Remove deletes the first entry that is the same array, so exactly this sample
            // leaves the list.
            completeOcr.Remove(kwItems);

            List<OcrItem> itemsToRemove = new List<OcrItem>();
            bool addItem = true;
            foreach (OcrItem[] kw in completeOcr)
            {
                itemsToRemove.Clear();
                foreach (OcrItem item in kwItems)
                {
                    addItem = true;
                    foreach (OcrItem item2 in kw)
                    {
                        // The per-pair match rule is the same as IsSameKeyword: exact text,
                        // optionally case-insensitive, or IsSimilar when MinPoints is set.
                        if (paramV2.MinPoints == 0)
                        {
                            if (paramV2.IgnoreCase)
                            {
                                if (item.DmsNormalizedText.ToLower() == item2.DmsNormalizedText.ToLower())
                                    addItem = false;
                            }
                            else
                            {
                                if (item.DmsNormalizedText == item2.DmsNormalizedText)
                                    addItem = false;
                            }
                        }
                        else
                        {
                            if (StringExtensions.IsSimilar(item.DmsNormalizedText, item2.DmsNormalizedText, paramV2.MinPoints, paramV2.IgnoreCase))
                                addItem = false;
                        }
                    }
                    if (addItem)
                        itemsToRemove.Add(item);
                }
                // The start set is rebuilt after each sample, so later samples are checked only
                // against what survived the earlier ones.
                List<OcrItem> kwItemsList = kwItems.ToList();
                foreach (OcrItem item in itemsToRemove)
                {
                    kwItemsList.Remove(item);
                }
                kwItems = kwItemsList.ToArray();
            }
            // The reduced start set goes in first and therefore becomes the reference sample
            // during fingerprint creation.
            KeywordsOnEveryPage.Add(kwItems);

            // Each remaining sample keeps only the items that match an entry of the final reduced
            // set.
            foreach (OcrItem[] kw in completeOcr)
            {
                itemsToRemove.Clear();
                foreach (OcrItem item in kw)
                {
                    addItem = true;
                    foreach (OcrItem item2 in kwItems)
                    {
                        if (paramV2.MinPoints == 0)
                        {
                            if (paramV2.IgnoreCase)
                            {
                                if (item2.DmsNormalizedText.ToLower() == item.DmsNormalizedText.ToLower())
                                    addItem = false;
                            }
                            else
                            {
                                if (item2.DmsNormalizedText == item.DmsNormalizedText)
                                    addItem = false;
                            }
                        }
                        else
                        {
                            if (StringExtensions.IsSimilar(item2.DmsNormalizedText, item.DmsNormalizedText, paramV2.MinPoints, paramV2.IgnoreCase))
                                addItem = false;
                        }
                    }
                    if (addItem)
                        itemsToRemove.Add(item);
                }
                List<OcrItem> kwItemsList = kw.ToList();
                foreach (OcrItem item in itemsToRemove)
                {
                    kwItemsList.Remove(item);
                }
                KeywordsOnEveryPage.Add(kwItemsList.ToArray());
            }

            return KeywordsOnEveryPage;
        }

        /// <summary>
        /// Counts occurrences of each exact normalized text over all samples, keeps texts with at
        /// least MinCountForKeywordSearch occurrences and returns each sample filtered to those
        /// texts. Every occurrence counts, so a text repeated inside one sample also raises its
        /// count; during fingerprint creation the samples are deduplicated beforehand. With a
        /// minimum of 3, a text present in three samples stays and one present in two is dropped.
        /// </summary>
        public static List<OcrItem[]> GetKeywordsByMinCount(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            DmsParametersV2 paramV2 = (DmsParametersV2)param;
            // The keys are exact, case-sensitive normalized texts, independent of IgnoreCase and
            // MinPoints.
            Dictionary<string, int> keywordsString = new Dictionary<string, int>();

            foreach (OcrItem[] kws in completeOcr)
            {
                foreach (OcrItem kw in kws)
                {
                    if (keywordsString.ContainsKey(kw.DmsNormalizedText))
                        keywordsString[kw.DmsNormalizedText]++;
                    else
                        keywordsString.Add(kw.DmsNormalizedText, 1);
                }
            }

            //Hole nur die Schlüsselwörter, die in MinCount Dokumenten vorkommen.
            List<string> validKeywordsString = new List<string>();
            foreach (KeyValuePair<string, int> kw in keywordsString)
            {
                // The threshold is inclusive.
                if (kw.Value >= paramV2.MinCountForKeywordSearch)
                    validKeywordsString.Add(kw.Key);
            }

            List<OcrItem[]> returnList = new List<OcrItem[]>();
            List<OcrItem> tempList = new List<OcrItem>();
            foreach (OcrItem[] kws in completeOcr)
            {
                tempList = new List<OcrItem>();
                foreach (OcrItem kw in kws)
                {
                    // List.Contains makes this filter linear in the number of valid texts for each
                    // item.
                    if (validKeywordsString.Contains(kw.DmsNormalizedText))
                        tempList.Add(kw);
                }
                returnList.Add(tempList.ToArray());
            }

            return returnList;
        }

        /// <summary>
        /// Each occurrence adds 100 divided by the number of samples to its text's share, and texts
        /// reaching MinPercentForKeywordSearch are kept. With four samples every occurrence adds
        /// 25, so a 75 percent threshold needs three occurrences.
        /// </summary>
        public static List<OcrItem[]> GetKeywordsByPercent(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            DmsParametersV2 paramV2 = (DmsParametersV2)param;
            Dictionary<string, double> keywordsString = new Dictionary<string, double>();

            foreach (OcrItem[] kws in completeOcr)
            {
                foreach (OcrItem kw in kws)
                {
                    if (keywordsString.ContainsKey(kw.DmsNormalizedText))
                        keywordsString[kw.DmsNormalizedText] = keywordsString[kw.DmsNormalizedText] + (1 / (double)completeOcr.Count * 100);
                    else
                        keywordsString.Add(kw.DmsNormalizedText, 1 / (double)completeOcr.Count * 100);
                }
            }

            //Hole nur die Schlüsselwörter, die im Mindestanteil der Dokumente vorkommen.
            List<string> validKeywordsString = new List<string>();
            foreach (KeyValuePair<string, double> kw in keywordsString)
            {
                // The threshold is inclusive and compared with the accumulated floating-point
                // share.
                if (kw.Value >= paramV2.MinPercentForKeywordSearch)
                    validKeywordsString.Add(kw.Key);
            }

            List<OcrItem[]> returnList = new List<OcrItem[]>();
            List<OcrItem> tempList = new List<OcrItem>();
            foreach (OcrItem[] kws in completeOcr)
            {
                tempList = new List<OcrItem>();
                foreach (OcrItem kw in kws)
                {
                    if (validKeywordsString.Contains(kw.DmsNormalizedText))
                        tempList.Add(kw);
                }
                returnList.Add(tempList.ToArray());
            }

            return returnList;
        }

        /// <summary>
        /// Checks reference line groups against the keywords of another sample. For each group
        /// member it collects that sample's keywords with the same text and, when more than one is
        /// found, tests the others against the first with IsInLineWith. Group members whose text
        /// belongs to out-of-line keywords are gathered in finds, and copies of the groups without
        /// them become new LineGroup objects in lineBuffer.
        /// </summary>
        public static void DeleteFaultyLineGroups(List<LineGroup> lineGroups, OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem> inLine = new List<OcrItem>();
            List<OcrItem> removeGroupItems = new List<OcrItem>();
            List<LineGroup> lineBuffer = new List<LineGroup>();
            List<OcrItem> groupItems = new List<OcrItem>();
            OcrItem compareTo = null;

            // finds is keyed by a fresh list for every hit, so reference equality keeps the
            // entries apart even when two come from the same group.
            Dictionary<List<OcrItem>, List<OcrItem>> finds = new Dictionary<List<OcrItem>, List<OcrItem>>();

            foreach (LineGroup group in lineGroups)
            {
                inLine = new List<OcrItem>();
                foreach (OcrItem item in group.GroupItems) // Gehe für JEDEN Bezugspunkt der LineGroup die 
                {
                    foreach (OcrItem valid in validKeywords)
                    {
                        if (IsSameKeyword(item, valid, param))
                            inLine.Add(valid);
                    }
                    // A single matching keyword gives nothing to compare, so the line test runs
                    // only from two matches upward.
                    if (inLine.Count > 1)
                    {
                        compareTo = inLine[0];
                        inLine.Remove(compareTo);
                        foreach (OcrItem inLi in inLine)
                        {
                            if (!IsInLineWith(compareTo, inLi, param))
                                removeGroupItems.Add(inLi);
                        }
                        if (removeGroupItems.Count - 1 == inLine.Count)
                            removeGroupItems.Add(compareTo);
                        if (removeGroupItems.Count > 0)
                        {
                            groupItems = new List<OcrItem>();
                            foreach (OcrItem linier in removeGroupItems)
                            {
                                foreach (OcrItem groupy in group.GroupItems)
                                {
                                    if (IsSameKeyword(linier, groupy, param))
                                        groupItems.Add(groupy);
                                }
                            }
                            // The key is a copy of the group's items, so removing items from it
                            // does not touch the LineGroup itself.
                            finds.Add(group.GroupItems.ToList(), groupItems);
                        }
                    }
                }
            }

            foreach (KeyValuePair<List<OcrItem>, List<OcrItem>> pair in finds)
            {
                foreach (OcrItem removeItem in pair.Value)
                {
                    pair.Key.Remove(removeItem);
                }
                // Groups that lose all their members are not carried into lineBuffer.
                if (pair.Key.Count > 0)
                    lineBuffer.Add(new LineGroup(pair.Key.ToArray()));
            }

            lineGroups = lineBuffer;
        }

        /// <summary>
        /// Same procedure as the LineGroup variant, using IsInColoumnWith and building ColoumnGroup
        /// objects.
        /// </summary>
        public static void DeleteFaultyColoumnGroups(List<ColoumnGroup> coloumnGroups, OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem> inColoumn = new List<OcrItem>();
            List<OcrItem> removeGroupItems = new List<OcrItem>();
            List<ColoumnGroup> coloumnBuffer = new List<ColoumnGroup>();
            List<OcrItem> groupItems = new List<OcrItem>();
            OcrItem compareTo = null;

            Dictionary<List<OcrItem>, List<OcrItem>> finds = new Dictionary<List<OcrItem>, List<OcrItem>>();

            foreach (ColoumnGroup group in coloumnGroups)
            {
                inColoumn = new List<OcrItem>();
                foreach (OcrItem item in group.GroupItems) // Gehe für JEDEN Bezugspunkt der Line Group die 
                {
                    foreach (OcrItem valid in validKeywords)
                    {
                        if (IsSameKeyword(item, valid, param))
                            inColoumn.Add(valid);
                    }
                    if (inColoumn.Count > 1)
                    {
                        compareTo = inColoumn[0];
                        inColoumn.Remove(compareTo);
                        foreach (OcrItem inCol in inColoumn)
                        {
                            if (!IsInColoumnWith(compareTo, inCol, param))
                                removeGroupItems.Add(inCol);
                        }
                        if (removeGroupItems.Count - 1 == inColoumn.Count)
                            removeGroupItems.Add(compareTo);
                        if (removeGroupItems.Count > 0)
                        {
                            groupItems = new List<OcrItem>();
                            foreach (OcrItem coloumnie in removeGroupItems)
                            {
                                foreach (OcrItem groupy in group.GroupItems)
                                {
                                    if (IsSameKeyword(coloumnie, groupy, param))
                                        groupItems.Add(groupy);
                                }
                            }
                            finds.Add(group.GroupItems.ToList(), groupItems);
                        }
                    }
                }
            }

            foreach (KeyValuePair<List<OcrItem>, List<OcrItem>> pair in finds)
            {
                foreach (OcrItem removeItem in pair.Value)
                {
                    pair.Key.Remove(removeItem);
                }
                if (pair.Key.Count > 0)
                    coloumnBuffer.Add(new ColoumnGroup(pair.Key.ToArray()));
            }

            coloumnGroups = coloumnBuffer;
        }

        /// <summary>
        /// Same procedure as the LineGroup variant, working on raw OcrItem arrays instead of
        /// LineGroup objects.
        /// </summary>
        public static void DeleteFaultyLineGroups(List<OcrItem[]> lineGroups, OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem> inLine = new List<OcrItem>();
            List<OcrItem> removeGroupItems = new List<OcrItem>();
            List<OcrItem[]> lineBuffer = new List<OcrItem[]>();
            List<OcrItem> groupItems = new List<OcrItem>();
            OcrItem compareTo = null;

            Dictionary<List<OcrItem>, List<OcrItem>> finds = new Dictionary<List<OcrItem>, List<OcrItem>>();

            foreach (OcrItem[] group in lineGroups)
            {
                inLine = new List<OcrItem>();
                foreach (OcrItem item in group) // Gehe für JEDEN Bezugspunkt der LineGroup die 
                {
                    foreach (OcrItem valid in validKeywords)
                    {
                        if (IsSameKeyword(item, valid, param))
                            inLine.Add(valid);
                    }
                    if (inLine.Count > 1)
                    {
                        compareTo = inLine[0];
                        inLine.Remove(compareTo);
                        foreach (OcrItem inLi in inLine)
                        {
                            if (!IsInLineWith(compareTo, inLi, param))
                                removeGroupItems.Add(inLi);
                        }
                        if (removeGroupItems.Count - 1 == inLine.Count)
                            removeGroupItems.Add(compareTo);
                        if (removeGroupItems.Count > 0)
                        {
                            groupItems = new List<OcrItem>();
                            foreach (OcrItem linier in removeGroupItems)
                            {
                                foreach (OcrItem groupy in group)
                                {
                                    if (IsSameKeyword(linier, groupy, param))
                                        groupItems.Add(groupy);
                                }
                            }
                            finds.Add(group.ToList(), groupItems);
                        }
                    }
                }
            }

            foreach (KeyValuePair<List<OcrItem>, List<OcrItem>> pair in finds)
            {
                foreach (OcrItem removeItem in pair.Value)
                {
                    pair.Key.Remove(removeItem);
                }
                if (pair.Key.Count > 0)
                    lineBuffer.Add(pair.Key.ToArray());
            }

            lineGroups = lineBuffer;
        }

        /// <summary>
        /// Same procedure as the ColoumnGroup variant, working on raw OcrItem arrays.
        /// </summary>
        public static void DeleteFaultyColoumnGroups(List<OcrItem[]> coloumnGroups, OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem> inColoumn = new List<OcrItem>();
            List<OcrItem> removeGroupItems = new List<OcrItem>();
            List<OcrItem[]> coloumnBuffer = new List<OcrItem[]>();
            List<OcrItem> groupItems = new List<OcrItem>();
            OcrItem compareTo = null;

            Dictionary<List<OcrItem>, List<OcrItem>> finds = new Dictionary<List<OcrItem>, List<OcrItem>>();

            foreach (OcrItem[] group in coloumnGroups)
            {
                inColoumn = new List<OcrItem>();
                foreach (OcrItem item in group) // Gehe für JEDEN Bezugspunkt der Line Group die 
                {
                    foreach (OcrItem valid in validKeywords)
                    {
                        if (IsSameKeyword(item, valid, param))
                            inColoumn.Add(valid);
                    }
                    if (inColoumn.Count > 1)
                    {
                        compareTo = inColoumn[0];
                        inColoumn.Remove(compareTo);
                        foreach (OcrItem inCol in inColoumn)
                        {
                            if (!IsInColoumnWith(compareTo, inCol, param))
                                removeGroupItems.Add(inCol);
                        }
                        if (removeGroupItems.Count - 1 == inColoumn.Count)
                            removeGroupItems.Add(compareTo);
                        if (removeGroupItems.Count > 0)
                        {
                            groupItems = new List<OcrItem>();
                            foreach (OcrItem coloumnie in removeGroupItems)
                            {
                                foreach (OcrItem groupy in group)
                                {
                                    if (IsSameKeyword(coloumnie, groupy, param))
                                        groupItems.Add(groupy);
                                }
                            }
                            finds.Add(group.ToList(), groupItems);
                        }
                    }
                }
            }

            foreach (KeyValuePair<List<OcrItem>, List<OcrItem>> pair in finds)
            {
                foreach (OcrItem removeItem in pair.Value)
                {
                    pair.Key.Remove(removeItem);
                }
                if (pair.Key.Count > 0)
                    coloumnBuffer.Add(pair.Key.ToArray());
            }

            coloumnGroups = coloumnBuffer;
        }

        /// <summary>
        /// Two items count as one line when their region Y values differ by less than
        /// MaxDistanceLineY; with 10, Y 100 and 109 match, while 100 and 110 do not.
        /// </summary>
        public static bool IsInLineWith(OcrItem groupItem, OcrItem compareTo, DmsParameters param)
        {
            if (Math.Abs(groupItem.Region.Y - compareTo.Region.Y) < param.MaxDistanceLineY)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Two items count as one column when their region X values differ by less than
        /// MaxDistanceColoumnX, with the same strict bound as the line test.
        /// </summary>
        public static bool IsInColoumnWith(OcrItem groupItem, OcrItem compareTo, DmsParameters param)
        {
            if (Math.Abs(groupItem.Region.X - compareTo.Region.X) < param.MaxDistanceColoumnX)
                return true;
            else
                return false;
        }

        public static List<OcrItem[]> GetLineGroups(Dictionary<string, OcrItem[]> validKeywords, DmsParameters param, DmsVectorSupplierFingerprintV2 fp)
        {
            return new List<OcrItem[]>();
        }

        /// <summary>
        /// Greedy grouping: the first remaining item is the base, every remaining item within the Y
        /// tolerance of that base joins it, and only groups of at least two are kept. Membership is
        /// measured against the base only, so items at Y 100, 108 and 116 with tolerance 10 form
        /// {100, 108}, while 116 starts a later round. An item without a partner appears in no
        /// group.
        /// </summary>
        public static List<OcrItem[]> GetLineGroups(OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem[]> groups = new List<OcrItem[]>();
            List<OcrItem> bufferItems = new List<OcrItem>();
            List<OcrItem> not = new List<OcrItem>();
            OcrItem base2 = null;
            foreach (OcrItem item in validKeywords)
            {
                bufferItems.Add(item);
            }

            // The loop ends because every round removes at least its base item from the buffer.
            while (bufferItems.Count > 0)
            {
                not = new List<OcrItem>();
                base2 = bufferItems[0];
                bufferItems.Remove(base2);
                not.Add(base2);
                foreach (OcrItem bufInner in bufferItems)
                {
                    if (IsInLineWith(bufInner, base2, param))
                        not.Add(bufInner);
                }
                if (not.Count > 1)
                {
                    foreach (OcrItem item in not)
                    {
                        bufferItems.Remove(item);
                    }

                    groups.Add(not.ToArray());
                }
            }

            return groups;
        }

        public static List<OcrItem[]> GetColoumnGroups(Dictionary<string, OcrItem[]> validKeywords, DmsParameters param, DmsVectorSupplierFingerprintV2 fp)
        {
            return new List<OcrItem[]>();
        }

        /// <summary>
        /// Same greedy grouping as GetLineGroups, using the X tolerance of IsInColoumnWith.
        /// </summary>
        public static List<OcrItem[]> GetColoumnGroups(OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem[]> groups = new List<OcrItem[]>();
            List<OcrItem> bufferItems = new List<OcrItem>();
            List<OcrItem> not = new List<OcrItem>();
            OcrItem base2 = null;
            foreach (OcrItem item in validKeywords)
            {
                bufferItems.Add(item);
            }

            while (bufferItems.Count > 0)
            {
                not = new List<OcrItem>();
                base2 = bufferItems[0];
                bufferItems.Remove(base2);
                not.Add(base2);
                foreach (OcrItem bufInner in bufferItems)
                {
                    if (IsInColoumnWith(bufInner, base2, param))
                        not.Add(bufInner);
                }
                if (not.Count > 1)
                {
                    foreach (OcrItem item in not)
                    {
                        bufferItems.Remove(item);
                    }

                    groups.Add(not.ToArray());
                }
            }

            return groups;
        }

        /// <summary>
        /// Fills result.Pages with the distinct page numbers in order of first appearance. The
        /// Keywords method takes them from all matched keyword items; the Vectors method takes them
        /// from the start and stop items of defined matched vectors. An unknown method throws
        /// NotImplementedException.
        /// </summary>
        internal static void GetPages(DmsMatchingResult result, DmsParameters param)
        {
            result.Pages = new List<int>();

            DmsParameters paramV2 = (DmsParameters)param;
            switch (paramV2.PageMatching)
            {
                case DmsParameters.PageMatchingMethod.Keywords:
                    if (result.EqualItems != null)
                    {
                        foreach (KeyValuePair<string, OcrItem[]> equalItem in result.EqualItems)
                        {
                            if (equalItem.Value == null)
                                continue;
                            foreach (OcrItem item in equalItem.Value)
                            {
                                if (!result.Pages.Contains(item.Page))
                                    result.Pages.Add(item.Page);
                            }
                        }
                    }
                    break;
                case DmsParameters.PageMatchingMethod.Vectors:
                    // The vector source follows MatchAfterScaling: the rescaled dictionary when
                    // only scaling produced the match, otherwise the unscaled one.
                    if (!result.MatchAfterScaling)
                    {
                        if (result.SimilarVectors != null)
                        {
                            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> similarVectors in result.SimilarVectors)
                            {
                                if (result.SimilarVectors[similarVectors.Key] != null)
                                {
                                    foreach (KeyValuePair<string, List<VectorResult>> vectorsFromDoc in result.SimilarVectors[similarVectors.Key])
                                    {
                                        foreach (VectorResult vectors in vectorsFromDoc.Value)
                                        {
                                            // Only defined vectors contribute pages, and both
                                            // endpoints are added, so a vector spanning two pages
                                            // adds both.
                                            if (vectors.Vector.Defined)
                                            {
                                                if (!result.Pages.Contains(vectors.StartItem.Page))
                                                    result.Pages.Add(vectors.StartItem.Page);
                                                if (!result.Pages.Contains(vectors.StopItem.Page))
                                                    result.Pages.Add(vectors.StopItem.Page);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (result.SimilarVectorsAfterScaling != null)
                        {
                            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> similarVectors in result.SimilarVectorsAfterScaling)
                            {
                                if (result.SimilarVectorsAfterScaling[similarVectors.Key] != null)
                                {
                                    foreach (KeyValuePair<string, List<VectorResult>> vectorFromDoc in result.SimilarVectorsAfterScaling[similarVectors.Key])
                                    {
                                        foreach (VectorResult vectors in vectorFromDoc.Value)
                                        {
                                            if (vectors.Vector.Defined)
                                            {
                                                if (!result.Pages.Contains(vectors.StartItem.Page))
                                                    result.Pages.Add(vectors.StartItem.Page);
                                                if (!result.Pages.Contains(vectors.StopItem.Page))
                                                    result.Pages.Add(vectors.StopItem.Page);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:
                    throw new NotImplementedException("Matching-Methode ist nicht bekannt.");
            }
        }

        /// <summary>
        /// Regions count as the same when width and height each differ by at most
        /// MaxRegionSizeDifference, and X and Y each by at most MaxRegionShifting, all bounds
        /// inclusive. With the DMS values 5 and 10, an item moved by (10, 3) and 4 units wider
        /// still counts as the same region.
        /// </summary>
        public static bool IsSameRegion(OcrItem keywordRegion, OcrItem compareTo, DmsParameters param)
        {
            if (Math.Abs(keywordRegion.Region.Height - compareTo.Region.Height) > param.MaxRegionSizeDifference)
                return false;

            if (Math.Abs(keywordRegion.Region.Width - compareTo.Region.Width) > param.MaxRegionSizeDifference)
                return false;

            if (Math.Abs(keywordRegion.Region.X - compareTo.Region.X) > param.MaxRegionShifting)
                return false;

            if (Math.Abs(keywordRegion.Region.Y - compareTo.Region.Y) > param.MaxRegionShifting)
                return false;

            return true;
        }

        /// <summary>
        /// Central text comparison: exact normalized text when MinPoints is 0, case-insensitive
        /// when IgnoreCase is set, otherwise StringExtensions.IsSimilar with MinPoints and
        /// IgnoreCase.
        /// </summary>
        public static bool IsSameKeyword(OcrItem keyword, OcrItem compareTo, DmsParameters param)
        {
            if (param.MinPoints == 0)
            {
                if (param.IgnoreCase)
                {
                    if (keyword.DmsNormalizedText.ToLower() == compareTo.DmsNormalizedText.ToLower())
                        return true;
                }
                else
                {
                    if (keyword.DmsNormalizedText == compareTo.DmsNormalizedText)
                        return true;
                }
            }
            else
            {
                if (StringExtensions.IsSimilar(keyword.DmsNormalizedText, compareTo.DmsNormalizedText, param.MinPoints, param.IgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reduces one sample so that each keyword text occurs at most once. A text found once is
        /// kept. A repeated text is kept once, as its first item, only if all occurrences are on
        /// different pages and every pair passes IsSameRegion; otherwise all of them are dropped.
        /// The same heading at nearly the same spot on pages 1 and 2 is kept once, while a word
        /// printed twice on page 1 disappears.
        /// </summary>
        public static OcrItem[] DeleteDoubletteKeywords(OcrItem[] keywords, DmsParameters param)
        {
            List<OcrItem> returnList = new List<OcrItem>();

            List<OcrItem> items = new List<OcrItem>();
            List<OcrItem> doublette = new List<OcrItem>();
            List<OcrItem> temp = new List<OcrItem>();
            List<int> pages = new List<int>();
            OcrItem keyword = null;
            OcrItem compareTo = null;
            bool sameOnPage = false;
            bool sameRegion = false;

            foreach (OcrItem item in keywords)
            {
                items.Add(item);
            }

            while (items.Count > 0)
            {
                keyword = items[0];
                items.Remove(keyword);
                doublette = new List<OcrItem>();
                foreach (OcrItem item in items)
                {
                    // The first remaining item is the keyword, and every later item with the same
                    // text according to IsSameKeyword is a duplicate.
                    if (IsSameKeyword(item, keyword, param))
                        doublette.Add(item);
                }

                if (doublette.Count == 0)
                {
                    returnList.Add(keyword);
                }
                else
                {
                    // sameOnPage turns true as soon as a page number repeats among the keyword and
                    // its duplicates.
                    sameOnPage = false;
                    sameRegion = true;
                    pages.Clear();
                    pages.Add(keyword.Page);
                    foreach (OcrItem item in doublette)
                    {
                        if (!pages.Contains(item.Page))
                            pages.Add(item.Page);
                        else
                            sameOnPage = true;
                    }
                    temp.Clear();
                    compareTo = keyword;
                    foreach (OcrItem item in doublette)
                    {
                        temp.Add(item);
                    }
                    // Compares every remaining occurrence with the current reference, then makes
                    // the next occurrence the reference, so all pairs among the keyword and its
                    // duplicates are checked.
                    while (temp.Count > 0)
                    {
                        foreach (OcrItem item in temp)
                        {
                            if (!IsSameRegion(item, compareTo, param))
                                sameRegion = false;
                        }
                        compareTo = temp[0];
                        temp.Remove(compareTo);
                    }

                    // Both flags are plain booleans, so the non-short-circuit & has no side effect
                    // here.
                    if (!sameOnPage & sameRegion)
                    {
                        returnList.Add(keyword);
                    }

                    // Duplicates are removed from the work list so they are not evaluated again as
                    // keywords of their own.
                    foreach (OcrItem item in doublette)
                    {
                        items.Remove(item);
                    }
                }
            }

            return returnList.ToArray();
        }
        
        /// <summary>
        /// Prunes reference vectors using another sample. A defined reference vector stays defined
        /// if the other sample has no vectors for its text pair, or if at least one defined vector
        /// there is within MaxDistance by Vector.IsSimilar; otherwise Defined is cleared. Undefined
        /// vectors are skipped, so after several samples only vectors confirmed by every sample
        /// containing the pair stay defined.
        /// </summary>
        public static void DeleteFaultyVectors(Dictionary<string, Dictionary<string, VectorResult>> baseVectors, Dictionary<string, Dictionary<string, List<VectorResult>>> vectorsToCheck, DmsParameters param)
        {
            foreach (KeyValuePair<string, Dictionary<string, VectorResult>> baseVectorsZero in baseVectors) // Ojektliste Ausgangsitem ODER Zielitem doppelt
            {
                foreach (KeyValuePair<string, VectorResult> baseVectorsOne in baseVectorsZero.Value)//Liste mit Vektorvergleichen, aber nur der Vektor wird verglichen, OcrItem + ausgangsitem gleich.
                {
                    if (baseVectorsOne.Value.Vector.Defined)
                    {
                        bool existInDicString = false;
                        // containsInDico starts true and stays so when the pair is missing in the
                        // other sample; the vector then keeps its Defined state.
                        bool containsInDico = true;// Vektor nicht vorhanden, d.h. auch nicht auf bool false überprüft.
                        if (vectorsToCheck.ContainsKey(baseVectorsZero.Key))
                        {
                            if (vectorsToCheck[baseVectorsZero.Key].ContainsKey(baseVectorsOne.Key))
                            {
                                containsInDico = false;
                                foreach (VectorResult vecRes in vectorsToCheck[baseVectorsZero.Key][baseVectorsOne.Key])
                                {
                                    if (vecRes.Vector.Defined)
                                    {
                                        if (baseVectorsOne.Value.Vector.IsSimilar(param.MaxDistance, vecRes.Vector))
                                            existInDicString = true;
                                    }
                                }
                            }
                        }
                        if (containsInDico) // Vektor nicht im anderen Dictionary enthalten -> gültig
                            existInDicString = true;
                        // Only a property of a stored VectorResult changes, not the dictionaries
                        // being enumerated, so this assignment is allowed inside the loops.
                        baseVectors[baseVectorsZero.Key][baseVectorsOne.Key].Vector.Defined = existInDicString;
                    }

                }
            }
        }

        /// <summary>
        /// Builds a consensus vector table from several samples. The possible text pairs come from
        /// validKeywords, each sample contributes at most one vector per pair, and BestVector picks
        /// or combines the vectors that agree most. Pairs without agreement are left out of the
        /// result.
        /// </summary>
        public static Dictionary<string, Dictionary<string, VectorResult>> CreateMedianVectors(List<OcrItem[]> documentsItems, OcrItem[] validKeywords, DmsParameters param)
        {
            Dictionary<string, Dictionary<string, VectorResult>> result = new Dictionary<string, Dictionary<string, VectorResult>>();
            VectorResult newVector;
            Dictionary<string, Dictionary<string, int>> possibleVectors = CreatePossibleVectors(validKeywords, param);
            List<Dictionary<string, Dictionary<string, VectorResult>>> allVectors = new List<Dictionary<string, Dictionary<string, VectorResult>>>();
            foreach (OcrItem[] wholeDoc in documentsItems)
            {
                allVectors.Add(CreateVectorsForDocument(possibleVectors, wholeDoc));
            }

            List<VectorResult> allVectors2 = new List<VectorResult>();
            foreach (KeyValuePair<string, Dictionary<string, int>> kvpOut in possibleVectors)
            {
                foreach (KeyValuePair<string, int> kvp in kvpOut.Value)
                {
                    allVectors2 = new List<VectorResult>();
                    foreach (Dictionary<string, Dictionary<string, VectorResult>> dicColl in allVectors)
                    {
                        if (dicColl.ContainsKey(kvpOut.Key))
                        {
                            if (dicColl[kvpOut.Key].ContainsKey(kvp.Key))
                            {
                                if (dicColl[kvpOut.Key][kvp.Key] != null)
                                {
                                    allVectors2.Add(dicColl[kvpOut.Key][kvp.Key]);
                                }
                            }
                        }
                    }

                    // A null result means no vector of this pair had enough similar partners, and
                    // the pair is skipped.
                    newVector = BestVector(allVectors2, param);

                    if (newVector != null)
                    {
                        if (!result.ContainsKey(newVector.StartItem.DmsNormalizedText))
                            result.Add(newVector.StartItem.DmsNormalizedText, new Dictionary<string, VectorResult>());
                        if (!result[newVector.StartItem.DmsNormalizedText].ContainsKey(newVector.StopItem.DmsNormalizedText))
                            result[newVector.StartItem.DmsNormalizedText].Add(newVector.StopItem.DmsNormalizedText, newVector);
                        else
                        {
                            // A later vector for an already stored text pair replaces the earlier
                            // one, and an error entry is logged.
                            result[newVector.StartItem.DmsNormalizedText][newVector.StopItem.DmsNormalizedText] = newVector;
                            _log.Error("Ein Vektor wurde doppelt gefunden und in der Liste der Fingerprint-Vektoren ersetzt. Die Logik sollte generell verhindern, dass Vektoren überhaupt doppelt gefunden werden können."); // In zwei FP-Dateien aufgetaucht beim LP-Matching.
                        }                        
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts, for each vector, how many other vectors are similar within MaxDistance, and
        /// keeps those with the highest count. Null is returned when no vector has a similar
        /// partner or the highest count is below MinMatchCountForVectors. A single winner is
        /// returned as is; several are combined with Vector.GetMedian and carry the first winner's
        /// items. Example: A and B similar, C far gives counts 1, 1 and 0, so A and B are combined.
        /// </summary>
        private static VectorResult BestVector(List<VectorResult> foundVectors, DmsParameters param)
        {
            List<int> countList = new List<int>();
            List<VectorResult> bestVectors = new List<VectorResult>();

            int count = 0;
            foreach (VectorResult result in foundVectors)
            {
                count = 0;
                foreach (VectorResult result2 in foundVectors)
                {
                    // The reference comparison skips only the vector itself; an equal vector from
                    // another sample still counts.
                    if (result != result2)
                    {
                        if (result.Vector.IsSimilar(param.MaxDistance, result2.Vector))
                            count++;
                    }
                }
                countList.Add(count);
            }

            int maxCount = 0;
            foreach (int c in countList)
            {
                if (c > maxCount)
                    maxCount = c;
            }

            // With MinMatchCountForVectors 0, the second condition is what requires at least one
            // similar partner.
            if (maxCount < param.MinMatchCountForVectors || maxCount == 0)
                return null;

            for (int i = 0; i < countList.Count; i++)
            {
                if (countList[i] == maxCount)
                    bestVectors.Add(foundVectors[i]);
            }

            if (bestVectors.Count == 1)
                return bestVectors[0];

            List<Vector> allVectors = new List<Vector>();
            foreach (VectorResult foundVector in bestVectors)
            {
                allVectors.Add(foundVector.Vector);
            }

            VectorResult midVector = new VectorResult(Vector.GetMedian(allVectors), bestVectors[0].StartItem, bestVectors[0].StopItem, bestVectors[0].IsCounted);

            return midVector;
        }

        /// <summary>
        /// For every ordered pair of distinct items whose texts form a possible pair, records the
        /// offset from source to destination. When a text occurs more than once, only the first
        /// pair found for each text combination is stored.
        /// </summary>
        private static Dictionary<string, Dictionary<string, VectorResult>> CreateVectorsForDocument(Dictionary<string, Dictionary<string, int>> possibleVectors, OcrItem[] documentItems)
        {
            Dictionary<string, Dictionary<string, VectorResult>> returnDicToComplete = new Dictionary<string, Dictionary<string, VectorResult>>();

            foreach (OcrItem itemSource in documentItems)
            {
                // Source items whose text starts no possible pair are skipped without scanning the
                // destinations.
                if (possibleVectors.ContainsKey(itemSource.DmsNormalizedText))
                {
                    foreach (OcrItem itemDestination in documentItems)
                    {
                        if (itemSource != itemDestination)
                        {
                            if (possibleVectors[itemSource.DmsNormalizedText].ContainsKey(itemDestination.DmsNormalizedText))
                            {
                                if (!returnDicToComplete.ContainsKey(itemSource.DmsNormalizedText))
                                    returnDicToComplete.Add(itemSource.DmsNormalizedText, new Dictionary<string, VectorResult>());
                                // Later occurrences of an already stored text combination are
                                // ignored, not averaged.
                                if (!returnDicToComplete[itemSource.DmsNormalizedText].ContainsKey(itemDestination.DmsNormalizedText))
                                    returnDicToComplete[itemSource.DmsNormalizedText].Add(itemDestination.DmsNormalizedText, new VectorResult(
                                        new Vector(itemDestination.Region.X - itemSource.Region.X, itemDestination.Region.Y - itemSource.Region.Y, true),
                                        itemSource, itemDestination, false));
                            }
                        }
                    }
                }
            }

            return returnDicToComplete;
        }

        /// <summary>
        /// Lists the start and stop text combinations for which vectors are built. With
        /// RemoveBackVectors a combination is skipped when its reverse is already listed, so of A
        /// to B and B to A only the first one encountered survives. The int value is always 0 here.
        /// </summary>
        private static Dictionary<string, Dictionary<string, int>> CreatePossibleVectors(OcrItem[] validKeywords, DmsParameters param)
        {
            Dictionary<string, Dictionary<string, int>> returnDicToComplete = new Dictionary<string, Dictionary<string, int>>(); // Stringdic Startwort, stringDic Endwort, Anzahl
            bool addItem = true;
            foreach (OcrItem item in validKeywords)
            {
                foreach (OcrItem item2 in validKeywords)
                {
                    if (item != item2)
                    {
                        addItem = true;
                        if (returnDicToComplete.ContainsKey(item2.DmsNormalizedText))
                        {
                            if (returnDicToComplete[item2.DmsNormalizedText].ContainsKey(item.DmsNormalizedText))
                            {
                                if (param.RemoveBackVectors)
                                    addItem = false;
                            }
                        }
                    }
                    if (addItem)
                    {
                        if (!returnDicToComplete.ContainsKey(item.DmsNormalizedText))
                            returnDicToComplete.Add(item.DmsNormalizedText, new Dictionary<string, int>());
                        if (!returnDicToComplete[item.DmsNormalizedText].ContainsKey(item2.DmsNormalizedText))
                            returnDicToComplete[item.DmsNormalizedText].Add(item2.DmsNormalizedText, 0);
                    }
                }
            }

            return returnDicToComplete;
        }
        /// <summary>
        /// Builds one VectorResult per ordered pair of items, keyed by start text and stop text. An
        /// item paired with itself gets an undefined zero vector; every other pair gets the offset
        /// of the second item's region origin from the first. Normalized texts must be unique
        /// within items, because Dictionary.Add throws ArgumentException for a repeated start and
        /// stop pair.
        /// </summary>
        public static Dictionary<string, Dictionary<string, VectorResult>> CreateVectors(OcrItem[] items, DmsParameters param)
        {
            Dictionary<string, Dictionary<string, VectorResult>> vectorsOnly = new Dictionary<string, Dictionary<string, VectorResult>>();//stringzeugs -> Vektor
            foreach (OcrItem item in items)
            {
                foreach (OcrItem item2 in items)
                {
                    if (item == item2)
                    {
                        if (!vectorsOnly.ContainsKey(item.DmsNormalizedText))
                        {
                            vectorsOnly.Add(item.DmsNormalizedText, new Dictionary<string, VectorResult>());
                        }
                        vectorsOnly[item.DmsNormalizedText].Add(item2.DmsNormalizedText,
                            new VectorResult(new Vector(0, 0, false), item, item2, false));
                    }
                    else
                    {
                        bool countme = true;

                        // With RemoveBackVectors, B to A is stored but undefined when A to B
                        // already exists. For A at (100, 50) and B at (300, 50), only A to B =
                        // (200, 0) is defined.
                        if (param.RemoveBackVectors)
                        {
                            if (vectorsOnly.ContainsKey(item2.DmsNormalizedText))
                            {
                                if (vectorsOnly[item2.DmsNormalizedText].ContainsKey(item.DmsNormalizedText))
                                    countme = false;
                            }
                        }

                        if (!vectorsOnly.ContainsKey(item.DmsNormalizedText))
                        {
                            vectorsOnly.Add(item.DmsNormalizedText, new Dictionary<string, VectorResult>());
                        }
                        vectorsOnly[item.DmsNormalizedText].Add(item2.DmsNormalizedText,
                            new VectorResult(new Vector(item2.Region.X - item.Region.X, item2.Region.Y - item.Region.Y, countme), item, item2, false));
                        // Zero offsets, such as two items at the same position, are marked
                        // undefined because they carry no direction.
                        if (vectorsOnly[item.DmsNormalizedText][item2.DmsNormalizedText].Vector.X == 0 && vectorsOnly[item.DmsNormalizedText][item2.DmsNormalizedText].Vector.Y == 0 ||
                            vectorsOnly[item.DmsNormalizedText][item2.DmsNormalizedText].Vector.Length == 0)
                            vectorsOnly[item.DmsNormalizedText][item2.DmsNormalizedText].Vector.Defined = false;
                    }
                }
            }
            return vectorsOnly;
        }

        /// <summary>
        /// Expands all matched occurrences into vectors between every pair of items, including
        /// items of the same text, and collects them in lists per start and stop text. Two
        /// occurrences of one text and one of another yield two vectors in the list from the first
        /// text to the second. The work grows with the square of the item count.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<VectorResult>>> CreateVectorLists(Dictionary<string, OcrItem[]> items, DmsParameters param)
        {
            Dictionary<string, Dictionary<string, List<VectorResult>>> vectorsOnly = new Dictionary<string, Dictionary<string, List<VectorResult>>>();
            Vector temp;

            foreach (OcrItem[] ocrItemList in items.Values)
            {
                foreach (OcrItem item in ocrItemList)
                {
                    foreach (OcrItem[] ocrItemList2 in items.Values)
                    {
                        foreach (OcrItem item2 in ocrItemList2)
                        {
                            if (!vectorsOnly.ContainsKey(item.DmsNormalizedText))
                            {
                                vectorsOnly.Add(item.DmsNormalizedText, new Dictionary<string, List<VectorResult>>());
                            }
                            if (!vectorsOnly[item.DmsNormalizedText].ContainsKey(item2.DmsNormalizedText))
                            {
                                vectorsOnly[item.DmsNormalizedText].Add(item2.DmsNormalizedText, new List<VectorResult>());
                            }
                            // The offset is destination minus source region origin, the same
                            // convention as in CreateVectors, so document and fingerprint vectors
                            // are comparable.
                            temp = new Vector(item2.Region.X - item.Region.X, item2.Region.Y - item.Region.Y, true);

                            // Self pairs stay in the lists but are undefined, so all consumers
                            // skip them.
                            if (item == item2)
                                temp.Defined = false;

                            if (temp.X == 0 && temp.Y == 0 || temp.Length == 0)
                                temp.Defined = false;

                            vectorsOnly[item.DmsNormalizedText][item2.DmsNormalizedText].Add(new VectorResult(temp, item, item2, false));
                        }
                    }
                }
            }

            return vectorsOnly;
        }
        /// <summary>
        /// Same expansion for a flat item array, used for the additional samples during fingerprint
        /// creation.
        /// </summary>
        public static Dictionary<string, Dictionary<string, List<VectorResult>>> CreateVectorLists(OcrItem[] items, DmsParameters param)
        {
            Dictionary<string, Dictionary<string, List<VectorResult>>> vectorsOnly = new Dictionary<string, Dictionary<string, List<VectorResult>>>();
            Vector temp;
            foreach (OcrItem item in items)
            {
                foreach (OcrItem item2 in items)
                {
                    if (!vectorsOnly.ContainsKey(item.DmsNormalizedText))
                    {
                        vectorsOnly.Add(item.DmsNormalizedText, new Dictionary<string, List<VectorResult>>());
                    }
                    if (!vectorsOnly[item.DmsNormalizedText].ContainsKey(item2.DmsNormalizedText))
                    {
                        vectorsOnly[item.DmsNormalizedText].Add(item2.DmsNormalizedText, new List<VectorResult>());
                    }
                    temp = new Vector(item2.Region.X - item.Region.X, item2.Region.Y - item.Region.Y, true);

                    if (item == item2)
                        temp.Defined = false;

                    if (temp.X == 0 && temp.Y == 0 || temp.Length == 0)
                        temp.Defined = false;

                    vectorsOnly[item.DmsNormalizedText][item2.DmsNormalizedText].Add(new VectorResult(temp, item, item2, false));
                }
            }

            return vectorsOnly;
        }

        /// <summary>
        /// Collects the ShortGroups items of all OCR pages in page order, skipping pages that have
        /// none. Any exception while reading is logged and null is returned. Afterwards every
        /// item's normalized text is recomputed with the given parameters, overwriting earlier
        /// values on the OcrItem objects.
        /// </summary>
        public static OcrItem[] GetAllDocumentItems(MultiPageResultReader reader, IDmsParameters param)
        {
            List<OcrItem> result = new List<OcrItem>();
            try
            {
                foreach (SinglePageResultReader singlePage in reader.OcrPages)
                {
                    if (singlePage.ShortGroups != null)
                    {
                        foreach (OcrItem item in singlePage.ShortGroups)
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Fehler beim Auslesen der OcrItems: " + ex.Message, reader);
                return null;
            }

            Stopwatch swNormalize = new Stopwatch();
            swNormalize.Start();
            // Normalization runs on the collected items themselves, so the reader's OcrItems carry
            // the new text after this call.
            foreach (OcrItem item in result)
            {
                item.DmsNormalizedText = Normalizer.NormalizeKeyword(item.Text, param);
            }
            swNormalize.Stop();
            System.Diagnostics.Debug.WriteLine(swNormalize.ElapsedMilliseconds);
            return result.ToArray();
        }

        #endregion
        #endregion
        #endregion
        #region Properties
        #endregion
    }
}
