/*
 * Builds layout fingerprints from several OCR results of one document type, and measures how well
 * a new OCR result matches such a fingerprint. Keyword selection (GetValidKeywordsForFingerprint
 * and its All, Percent and MinCount variants) cuts the OCR items down to texts shared across
 * results. Relation, vector, group and median methods then turn those items into X/Y offsets and
 * 2D vectors, keyed first by start text and then by stop text. For matching, GetAllDocumentItems
 * reads and normalizes a document, GetEqualItems and PercentEqualKeywords find the fingerprint
 * keywords in it, PercentEqualVectors(V4) compares vectors before and after a scaling factor and a
 * shift are estimated, GetRelations(V4) compares offsets, and GetPages collects the pages
 * involved. The class keeps no instance state, every lookup is keyed on OcrItem.DmsNormalizedText
 * so items must be normalized first, and many methods change their arguments in place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.VectorFingerprints.Services.Normalizing;
using Point = System.Drawing.Point;

namespace valreza.VectorFingerprints.Services
{
    /// <summary>
    /// Apart from the static logger, every method works only on its arguments. Several of them
    /// still change those arguments: normalized texts on OcrItems, the caller's result lists, group
    /// arrays and the matching result objects.
    /// </summary>
    public class DmsMatchingBasics
    {
        /// <summary>
        /// Logger shared by all instances. It records read errors in GetAllDocumentItems, unknown
        /// keyword search methods in GetValidKeywordsForFingerprint, and a replaced duplicate
        /// vector in CreateMedianVectors.
        /// </summary>
        [NonSerialized]
        private static readonly ILog _log = LogManager.GetLogger(typeof(DmsMatchingBasics));

        /// <summary>
        /// Ordnet OcrItems anhand ihrer x-Achse an, fängt dabei bei x=0 an und arbeitet sich vor, bis alle Items in einer Liste angeordnet sind.
        /// </summary>
        /// <param name="relations">Die Relationen, deren OcrItems angeordnet werden sollen</param>
        /// <returns>Die angeordneten OcrItems als LIste</returns>
        public List<OcrItem> GetXOrderV4(Dictionary<string, Dictionary<string, List<RelationResult>>> relations)
        {
            // result grows in ascending X order. itemsToDo holds the distinct items that are still
            // waiting to be placed.
            List<OcrItem> result = new List<OcrItem>();
            List<OcrItem> itemsToDo = new List<OcrItem>();



            // Both ends of every non-null relation are collected once. Contains uses OcrItem
            // equality, so an item that takes part in several relations is placed only once. Null
            // RelationResult entries are skipped, but the nested dictionaries and lists must not
            // be null themselves.
            foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in relations)
            {
                foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                {
                    foreach (RelationResult r in item2.Value)
                    {
                        if (r != null)
                        {
                            if (!itemsToDo.Contains(r.From))
                                itemsToDo.Add(r.From);
                            if (!itemsToDo.Contains(r.To))
                                itemsToDo.Add(r.To);
                        }
                    }
                }
            }



            // Selection sort: each round scans the remaining items for the smallest Region.X,
            // appends it and removes it, so n items cost about n²/2 comparisons. Because the test
            // is a strict <, ties keep collection order; X values 50, 20, 20 give the second
            // collected item before the third.
            OcrItem current = null;
            while (itemsToDo.Count > 0)
            {
                current = itemsToDo[0];
                foreach (OcrItem i in itemsToDo)
                {
                    if (i.Region.X < current.Region.X)
                        current = i;
                }

                result.Add(current);
                itemsToDo.Remove(current);
            }
            // An empty relations dictionary gives an empty list. The returned items are the same
            // objects held by the relations, not copies.
            return result;
        }


        /// <summary>
        /// Ordnet OcrItems anhand ihrer y-Achse an, fängt dabei bei y=0 an und arbeitet sich vor, bis alle Items in einer Liste angeordnet sind.
        /// </summary>
        /// <param name="relations">Die Relationen, deren OcrItems angeordnet werden sollen</param>
        /// <returns>Die angeordneten OcrItems als LIste</returns>
        public List<OcrItem> GetYOrderV4(Dictionary<string, Dictionary<string, List<RelationResult>>> relations)
        {
            // Same scheme as GetXOrderV4, but ordered by Region.Y. result grows from the smallest
            // Y upward, and itemsToDo holds the distinct items still to place.
            List<OcrItem> result = new List<OcrItem>();
            List<OcrItem> itemsToDo = new List<OcrItem>();




            // Collects From and To of every non-null relation once, using OcrItem equality. The
            // dictionaries and lists on the way down must not be null.
            foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in relations)
            {
                foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                {
                    foreach (RelationResult r in item2.Value)
                    {
                        if (r != null)
                        {
                            if (!itemsToDo.Contains(r.From))
                                itemsToDo.Add(r.From);
                            if (!itemsToDo.Contains(r.To))
                                itemsToDo.Add(r.To);
                        }
                    }
                }
            }




            // Selection sort on Region.Y with a strict <, so items with equal Y keep the order in
            // which they were collected. Y values 300, 120, 120 yield the second item, then the
            // third, then the first.
            OcrItem current = null;
            while (itemsToDo.Count > 0)
            {
                current = itemsToDo[0];
                foreach (OcrItem i in itemsToDo)
                {
                    if (i.Region.Y < current.Region.Y)
                        current = i;
                }

                result.Add(current);
                itemsToDo.Remove(current);
            }
            // Empty input gives an empty list.
            return result;
        }


        /// <summary>
        /// Erstellt und liefert alle YRelations aller übergebenen OcrItems
        /// </summary>
        /// <param name="cleanList">Die Ergebnisse, aus denen die YRealtions erstellt werden</param>
        /// <param name="param">Die Parameter für die YRelations die erstellt werden</param>
        /// <returns>Die YRelations, die aus den OcrItems erstellt wurden</returns>
        public Dictionary<string, Dictionary<string, List<RelationResult>>> GetYRelationsV4(List<OcrItem[]> cleanList, DmsParametersV2 param)
        {
            // Each OcrItem[] is copied into its own list, and the pairing loops work on these
            // copies. A null or empty cleanList gives an empty keywordsToUse, and then an empty
            // result.
            List<List<OcrItem>> keywordsToUse = new List<List<OcrItem>>();
            List<OcrItem> itemstemp;
            // result collects every candidate relation, keyed first by the start item's normalized
            // text and then by the stop item's. finalResult keeps only the relations whose Count
            // passes MinCountYRealtions.
            Dictionary<string, Dictionary<string, List<RelationResult>>> result = new Dictionary<string, Dictionary<string, List<RelationResult>>>();
            Dictionary<string, Dictionary<string, List<RelationResult>>> finalResult = new Dictionary<string, Dictionary<string, List<RelationResult>>>();

            if (cleanList != null && cleanList.Count > 0)
            {
                foreach (OcrItem[] lst in cleanList)
                {
                    itemstemp = new List<OcrItem>();
                    foreach (OcrItem item in lst)
                    {
                        itemstemp.Add(item);
                    }

                    keywordsToUse.Add(itemstemp);
                }
            }

            // countDocs is the 1-based number of the document being paired. The back-vector check
            // below compares exact OcrItem objects while the first document is processed, and only
            // normalized texts for every later document.
            int countDocs = 0;
            foreach (List<OcrItem> document in keywordsToUse)
            {
                countDocs++;
                foreach (OcrItem item in document)
                {
                    // Every ordered pair of distinct items in one document is considered, so n
                    // items give n·(n−1) pairs. Several items with the same text each take part,
                    // so a repeated text can add several counts to one text pair.
                    foreach (OcrItem keyItem in document)
                    {
                        if (item != keyItem)
                        {
                            bool add = true;
                            // With RemoveBackVectors set, a pair is skipped when the reverse
                            // relation (keyItem to item) is already stored. In the first document
                            // that needs a relation built from these very two items; in later
                            // documents matching texts are enough.
                            if (param.RemoveBackVectors)
                            {
                                if (result.ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    if (result[keyItem.DmsNormalizedText].ContainsKey(item.DmsNormalizedText))
                                    {
                                        foreach (RelationResult r in result[keyItem.DmsNormalizedText][item.DmsNormalizedText])
                                        {
                                            if (countDocs <= 1)
                                            {
                                                if (r.From == keyItem && r.To == item)
                                                    add = false;
                                            }
                                            else
                                            {
                                                if (r.From.DmsNormalizedText == keyItem.DmsNormalizedText && r.To.DmsNormalizedText == item.DmsNormalizedText)
                                                    add = false;
                                            }

                                        }
                                    }
                                }
                            }

                            if (add)
                            {
                                // Y offset from item to keyItem. item at Y=120 and keyItem at
                                // Y=300 give 180; a negative value means keyItem has the smaller
                                // Y.
                                double difference = keyItem.Region.Y - item.Region.Y;
                                // A text pair that already exists only gains counts. Each stored
                                // relation whose offset is strictly within MaxDifferenceYRealtions
                                // of the new offset gets Count + 1: stored 180, new 185 and
                                // tolerance 10 raise Count to 2. An offset outside the tolerance
                                // adds nothing, so the list keeps the relation from the first
                                // occurrence.
                                if (result.ContainsKey(item.DmsNormalizedText) && result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    List<RelationResult> sameLineList = result[item.DmsNormalizedText][keyItem.DmsNormalizedText];
                                    foreach (RelationResult r in sameLineList)
                                    {
                                        if (Math.Abs(r.Vector - difference) < param.MaxDifferenceYRealtions)
                                            r.Count++;
                                    }
                                }
                                else
                                {
                                    // First occurrence of this text pair. The inner dictionary is
                                    // created if needed, and a relation with Count 1 and the
                                    // current offset is stored, with item as From and keyItem as
                                    // To.
                                    if (!result.ContainsKey(item.DmsNormalizedText))
                                        result.Add(item.DmsNormalizedText, new Dictionary<string, List<RelationResult>>());

                                    if (!result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                    {
                                        result[item.DmsNormalizedText].Add(keyItem.DmsNormalizedText, new List<RelationResult>());
                                        RelationResult r = new RelationResult(item, keyItem, 1, difference);
                                        result[item.DmsNormalizedText][keyItem.DmsNormalizedText].Add(r);
                                    }
                                    else
                                    {
                                        List<RelationResult> sameLineList = result[item.DmsNormalizedText][keyItem.DmsNormalizedText];
                                        foreach (RelationResult r in sameLineList)
                                        {
                                            if (Math.Abs(r.Vector - difference) < param.MaxDifferenceYRealtions)
                                                r.Count++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Only relations seen more often than MinCountYRealtions survive. The test is strict,
            // so with a minimum of 2 a relation needs Count 3. Text pairs with no surviving
            // relation do not appear in finalResult at all, and the kept RelationResult objects
            // are shared, not copied.
            foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> key in result)
            {
                foreach (KeyValuePair<string, List<RelationResult>> item in key.Value)
                {
                    foreach (RelationResult r in item.Value)
                    {
                        if (r.Count > param.MinCountYRealtions)
                        {
                            if (!finalResult.ContainsKey(key.Key))
                                finalResult.Add(key.Key, new Dictionary<string, List<RelationResult>>());

                            if (!finalResult[key.Key].ContainsKey(item.Key))
                                finalResult[key.Key].Add(item.Key, new List<RelationResult>());

                            finalResult[key.Key][item.Key].Add(r);
                        }
                    }
                }
            }

            return finalResult;
        }

        /// <summary>
        /// Erstellt und liefert alle XRelations aller übergebenen OcrItems
        /// </summary>
        /// <param name="cleanList">Die Ergebnisse, aus denen die XRealtions erstellt werden</param>
        /// <param name="param">Die Parameter für die XRelations die erstellt werden</param>
        /// <returns>Die XRelations, die aus den OcrItems erstellt wurden</returns>
        public Dictionary<string, Dictionary<string, List<RelationResult>>> GetXRealtionsV4(List<OcrItem[]> cleanList, DmsParametersV2 param)
        {
            // Copies every document array into a list; a null or empty cleanList gives an empty
            // result. This method repeats the scheme of GetYRelationsV4 on the X axis.
            List<List<OcrItem>> keywordsToUse = new List<List<OcrItem>>();
            List<OcrItem> itemstemp;
            Dictionary<string, Dictionary<string, List<RelationResult>>> result = new Dictionary<string, Dictionary<string, List<RelationResult>>>();
            Dictionary<string, Dictionary<string, List<RelationResult>>> finalResult = new Dictionary<string, Dictionary<string, List<RelationResult>>>();

            if (cleanList != null && cleanList.Count > 0)
            {
                foreach (OcrItem[] lst in cleanList)
                {
                    itemstemp = new List<OcrItem>();
                    foreach (OcrItem item in lst)
                    {
                        itemstemp.Add(item);
                    }

                    keywordsToUse.Add(itemstemp);
                }
            }

            // countDocs decides how back vectors are spotted: by exact items in the first
            // document, and by normalized texts after that.
            int countDocs = 0;
            foreach (List<OcrItem> document in keywordsToUse)
            {
                countDocs++;
                foreach (OcrItem item in document)
                {
                    foreach (OcrItem keyItem in document)
                    {
                        if (item != keyItem)
                        {
                            bool add = true;
                            // With RemoveBackVectors set, the reverse direction of a pair already
                            // recorded is skipped, so A→B is stored but not B→A.
                            if (param.RemoveBackVectors)
                            {

                                if (result.ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    if (result[keyItem.DmsNormalizedText].ContainsKey(item.DmsNormalizedText))
                                    {
                                        foreach (RelationResult r in result[keyItem.DmsNormalizedText][item.DmsNormalizedText])
                                        {
                                            if (countDocs <= 1)
                                            {
                                                if (r.From == keyItem && r.To == item)
                                                    add = false;
                                            }
                                            else
                                            {
                                                if (r.From.DmsNormalizedText == keyItem.DmsNormalizedText && r.To.DmsNormalizedText == item.DmsNormalizedText)
                                                    add = false;
                                            }

                                        }
                                    }
                                }
                            }

                            if (add)
                            {
                                // Horizontal offset from item to keyItem. Items at X=40 and X=240
                                // give 200.
                                double difference = keyItem.Region.X - item.Region.X;
                                // A known text pair only raises Count on stored relations whose
                                // offset lies strictly within MaxDifferenceXRealtions; stored 200,
                                // new 205 and tolerance 8 count. An offset too far away is
                                // dropped, and no second relation is added.
                                if (result.ContainsKey(item.DmsNormalizedText) && result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    List<RelationResult> sameLineList = result[item.DmsNormalizedText][keyItem.DmsNormalizedText];
                                    foreach (RelationResult r in sameLineList)
                                    {
                                        if (Math.Abs(r.Vector - difference) < param.MaxDifferenceXRealtions)
                                            r.Count++;
                                    }

                                }
                                else
                                {
                                    if (!result.ContainsKey(item.DmsNormalizedText))
                                        result.Add(item.DmsNormalizedText, new Dictionary<string, List<RelationResult>>());

                                    if (!result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                    {
                                        result[item.DmsNormalizedText].Add(keyItem.DmsNormalizedText, new List<RelationResult>());
                                        RelationResult r = new RelationResult(item, keyItem, 1, difference);
                                        result[item.DmsNormalizedText][keyItem.DmsNormalizedText].Add(r);
                                    }
                                    else
                                    {
                                        List<RelationResult> sameLineList = result[item.DmsNormalizedText][keyItem.DmsNormalizedText];
                                        foreach (RelationResult r in sameLineList)
                                        {
                                            if (Math.Abs(r.Vector - difference) < param.MaxDifferenceXRealtions)
                                                r.Count++;
                                        }

                                    }
                                }
                            }

                        }
                    }
                }
            }

            // Keeps relations with Count strictly greater than MinCountXRealtions. With a minimum
            // of 1, a relation must be seen at least twice.
            foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> key in result)
            {
                foreach (KeyValuePair<string, List<RelationResult>> item in key.Value)
                {
                    foreach (RelationResult r in item.Value)
                    {
                        if (r.Count > param.MinCountXRealtions)
                        {
                            if (!finalResult.ContainsKey(key.Key))
                                finalResult.Add(key.Key, new Dictionary<string, List<RelationResult>>());

                            if (!finalResult[key.Key].ContainsKey(item.Key))
                                finalResult[key.Key].Add(item.Key, new List<RelationResult>());

                            finalResult[key.Key][item.Key].Add(r);
                        }
                    }
                }
            }

            return finalResult;
        }


        /// <summary>
        /// Wenn ein OcrItem mehrfach in dem OcrResult vorkommt, wird hier die OcrResult-Liste zum bearbeiten zurückgegeben,
        /// die am wenigsten OcrItems mit mehrfachen Vorkommen hat.
        /// Wenn ein Item mehrmals vorkommt, bekommt ein OcrResult ein Widerstandspunkt.
        /// Der Widerstand wird beim Keyword-Search (GetValidKeywordsForFingerprint) von der Gesamtzahl der OcrItems abgezogen.
        /// Das Sinn dahinter ist, dass wenn nur ein Item mit mehrfachem Vortkommen im Keyword erkannt wird, 
        /// das OcrResult so hoch priorisiert wird, obwohl sonst die Anzhal aller OcrItems gleich hoch wäre. Dadurch würde immer das Resultat
        /// mit dem einen Duplikat gewählt werden, auch wenn es deutlich weniger OcrItems hat, als andere Items.
        /// </summary>
        /// <param name="completeOcr">Alle Ocrergebnisse, die geprüft werden.</param>
        /// <returns>Das Ergbeniss</returns>
        public List<OcrItem[]> GetKeywordsByAllV4(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            //Mapping, um per Index alle OcrItems eines Dokumentes aufzurufen.
            List<OcrItem[]> keywordsToUse = new List<OcrItem[]>();
            // The cast throws InvalidCastException unless param is a DmsParametersV2. MinPoints
            // and IgnoreCase taken from it decide how keywords are compared below.
            DmsParametersV2 used = (DmsParametersV2)param;

            // dictToCheck maps each result array to its number of distinct normalized texts.
            // Arrays are keys by reference, and Add throws ArgumentException if the same array
            // instance appears twice in completeOcr.
            Dictionary<OcrItem[], int> dictToCheck = new Dictionary<OcrItem[], int>();
            List<string> keywords = new List<string>();

            foreach (OcrItem[] item in completeOcr)
            {
                // keywords is cleared for each result, so the count covers distinct texts within
                // that result only: texts A, A, B count as 2.
                keywords.Clear();
                dictToCheck.Add(item, 0);
                foreach (OcrItem subItem in item)
                {
                    if (!keywords.Contains(subItem.DmsNormalizedText))
                    {
                        keywords.Add(subItem.DmsNormalizedText);
                        dictToCheck[item]++;
                    }
                }
            }

            // Picks the result with the fewest distinct texts. The strict < leaves ties to the
            // entry the dictionary enumerates first. The chosen array is then removed from the
            // caller's completeOcr, which is one entry shorter afterwards.
            OcrItem[] smallest = null;
            int min = 0;
            foreach (KeyValuePair<OcrItem[], int> current in dictToCheck)
            {
                if (smallest == null)
                {
                    smallest = current.Key;
                    min = current.Value;
                }
                else
                {
                    if (current.Value < min)
                    {
                        smallest = current.Key;
                        min = current.Value;
                    }
                }
            }


            //Das OcrResult mit den wenigsten duplizierten OcrItems wird aus der Liste entfernt.
            completeOcr.Remove(smallest);

            //Array mit dem die Keywords in der Fingerprint-Suche verwendet werden
            List<OcrItem> validKeywords = new List<OcrItem>();

            //Bool mit dem getestet wird, ob alle Keywords da sind
            bool isOkay = true;

            //Schleife, die alle Ergebnisse außer des größten Ergebnisses priorisiert.
            foreach (OcrItem[] ocrResult in completeOcr)
            {
                // smallest is narrowed against each remaining result in turn. An item that matches
                // nothing in ocrResult leaves isOkay true, goes into validKeywords and is then
                // removed. Once every result has been checked, smallest holds only items whose
                // text occurs in every result.
                validKeywords.Clear();

                //Alle OcrItmes eines Ergebnisses werden in die Liste der validKeywords gepackt, wenn sie  in allen Ergebnissen vorkommen.
                //Im Parameter-Objekt kann man Einstellen, ob Case Sensitive oder nicht geprüft werden soll.
                foreach (OcrItem myKeyword in smallest)
                {
                    isOkay = true;
                    foreach (OcrItem keyword in ocrResult)
                    {
                        // MinPoints 0 means exact text comparison, made case-insensitive through
                        // ToLower when IgnoreCase is set. Any other value hands both texts to the
                        // Levenshtein helper together with MinPoints and IgnoreCase.
                        if (used.MinPoints == 0)
                        {
                            if (used.IgnoreCase)
                            {
                                if (myKeyword.DmsNormalizedText.ToLower() == keyword.DmsNormalizedText.ToLower())
                                    isOkay = false;
                            }
                            else
                            {
                                if (myKeyword.DmsNormalizedText == keyword.DmsNormalizedText)
                                    isOkay = false;
                            }
                        }
                        else
                        {
                            if (StringExtensions.AreWordsEqualByLevenshtein(myKeyword.DmsNormalizedText, keyword.DmsNormalizedText, used.MinPoints, used.IgnoreCase))
                                isOkay = false;
                        }
                    }

                    if (isOkay)
                        validKeywords.Add(myKeyword);
                }

                // A fresh array replaces smallest instead of being edited, because ToList copies
                // it. The caller's array keeps its items, and List.Remove takes out the first
                // equal entry for each rejected item. Smallest [A, B, C] checked against [A, B, D]
                // becomes [A, B].
                List<OcrItem> tempCopy = smallest.ToList();

                foreach (OcrItem item in validKeywords)
                {
                    tempCopy.Remove(item);
                }

                smallest = tempCopy.ToArray();
            }

            //Alle OcrItems, die in jedem Ergbnis bereinigt wurden, werden hier zu der Ergebnisliste des Kleinsten Items wieder hinzugefügt.
            keywordsToUse.Add(smallest);

            //Gleich werden hier alle Ergebnisse durchgegangen, die noch nicht geprüft worden sind.
            //Hier wird ebenfalls auf die gleich OcrItems geprüft und diese u.U. aussortiert.
            foreach (OcrItem[] item in completeOcr)
            {
                // Every other result is cut down to the items whose text matches something in the
                // narrowed smallest, keeping the result's own order. With smallest [A, B], the
                // result [B, C, A] becomes [B, A].
                validKeywords.Clear();

                foreach (OcrItem myKeyword in item)
                {
                    isOkay = true;
                    foreach (OcrItem keyword in smallest)
                    {
                        if (used.MinPoints == 0)
                        {
                            if (used.IgnoreCase)
                            {
                                if (keyword.DmsNormalizedText.ToLower() == myKeyword.DmsNormalizedText.ToLower())
                                    isOkay = false;
                            }
                            else
                            {
                                if (keyword.DmsNormalizedText == myKeyword.DmsNormalizedText)
                                    isOkay = false;
                            }
                        }
                        else
                        {
                            if (StringExtensions.AreWordsEqualByLevenshtein(keyword.DmsNormalizedText, myKeyword.DmsNormalizedText, used.MinPoints, used.IgnoreCase))
                                isOkay = false;
                        }
                    }

                    if (isOkay)
                        validKeywords.Add(myKeyword);
                }

                List<OcrItem> tempCopy = item.ToList();

                foreach (OcrItem current in validKeywords)
                {
                    tempCopy.Remove(current);
                }


                keywordsToUse.Add(tempCopy.ToArray());

            }

            // The returned list starts with the narrowed smallest result, followed by the others
            // in their remaining order. Its positions therefore do not line up with the caller's
            // original list.
            return keywordsToUse;
        }


        /// <summary>
        /// Filtert und korrigiert alle OcrItems und deren OcrResults. Dabei wird geprüft, ob die OcrItem in einer gewissen Anzahl vorkommen.
        /// Wird die Minimalanzahl nicht erreicht, wird das OcrItem aus dem Fingerpint ausgeschlossen. Die Minimalanzahl wird im Parameter-Objekt angegeben.
        /// </summary>
        /// <param name="completeOcr">Alle OcrResults, die geprüft werden</param>
        /// <returns>Liliste von den OcrItems, die in den Fingerprint mit rein dürfen.</returns>
        public List<OcrItem[]> GetKeywordsByMinCountV4(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            // Throws InvalidCastException if param is not a DmsParametersV2; only
            // MinCountForKeywordSearch is read from it.
            DmsParametersV2 used = (DmsParametersV2)param;
            Dictionary<string, int> dict = new Dictionary<string, int>();
            List<string> keywords = new List<string>();

            //Erstes Foreach dient der Anzahl der OcrItems in den einzelnen Ergebnissen.
            foreach (OcrItem[] result in completeOcr)
            {
                // Each text is counted at most once per result, so dict holds the number of
                // results that contain it. 'total' twice in one result and once in another gives
                // 2.
                keywords.Clear();
                foreach (OcrItem item in result)
                {
                    if (!keywords.Contains(item.DmsNormalizedText))
                    {
                        keywords.Add(item.DmsNormalizedText);

                        if (dict.ContainsKey(item.DmsNormalizedText))
                            dict[item.DmsNormalizedText]++;
                        else
                            dict.Add(item.DmsNormalizedText, 1);
                    }

                }
            }

            //Hier werden alle OcrItems zusammengetragen, die die definierte MindestCount-Eigenschaft erfüllen.
            //Alle OcrItems, die diese Eigenschaft nicht erfüllen, werden nicht verwendet.
            List<string> keywordsToUse = new List<string>();
            // A text is kept when it appears in at least MinCountForKeywordSearch results; the
            // bound is inclusive. A minimum of 0 or 1 keeps every text.
            foreach (KeyValuePair<string, int> pair in dict)
            {
                if (pair.Value >= used.MinCountForKeywordSearch)
                    keywordsToUse.Add(pair.Key);
            }


            //In diesem Forreach werden alle OcrItems aussortiert, die nicht zu den Keywords zählen.
            List<OcrItem[]> filteredItems = new List<OcrItem[]>();
            List<OcrItem> temp = new List<OcrItem>();
            // Every result is filtered to the kept texts, keeping order and repeats. The output
            // has one array per input result, possibly empty, and completeOcr itself is not
            // changed.
            foreach (OcrItem[] ocrItems in completeOcr)
            {
                temp = new List<OcrItem>();
                foreach (OcrItem item in ocrItems)
                {
                    // List.Contains is a linear search, so this filter costs items × kept texts
                    // comparisons.
                    if (keywordsToUse.Contains(item.DmsNormalizedText))
                        temp.Add(item);
                }

                filteredItems.Add(temp.ToArray());
            }

            return filteredItems;
        }

        /// <summary>
        /// Keeps texts that occur in at least MinPercentForKeywordSearch percent of the results,
        /// counting each text once per result, then filters every result to those texts. With 4
        /// results, a text found in 3 of them reaches 75.
        /// </summary>
        public List<OcrItem[]> GetKeywordsByPercentV4(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            DmsParametersV2 used = (DmsParametersV2)param;
            Dictionary<string, double> dict = new Dictionary<string, double>();
            List<string> keywords = new List<string>();


            foreach (OcrItem[] result in completeOcr)
            {
                keywords.Clear();
                foreach (OcrItem item in result)
                {
                    if (!keywords.Contains(item.DmsNormalizedText))
                    {
                        keywords.Add(item.DmsNormalizedText);

                        // Each containing result adds 100 / completeOcr.Count. The cast to double
                        // avoids integer division, which would make 1/4 zero. An empty completeOcr
                        // never reaches this line, so no division by zero happens.
                        if (dict.ContainsKey(item.DmsNormalizedText))
                            dict[item.DmsNormalizedText] += 1 / (double)completeOcr.Count * 100;
                        else
                            dict.Add(item.DmsNormalizedText, 1 / (double)completeOcr.Count * 100);
                    }

                }
            }


            List<string> keywordsToUse = new List<string>();
            foreach (KeyValuePair<string, double> pair in dict)
            {
                // Inclusive threshold: a text at exactly MinPercentForKeywordSearch is kept.
                if (pair.Value >= used.MinPercentForKeywordSearch)
                    keywordsToUse.Add(pair.Key);
            }



            List<OcrItem[]> filteredItems = new List<OcrItem[]>();
            List<OcrItem> temp = new List<OcrItem>();
            // One filtered array per input result, in input order. Items keep their order, and
            // texts that occur several times keep all their occurrences.
            foreach (OcrItem[] ocrItems in completeOcr)
            {
                temp = new List<OcrItem>();
                foreach (OcrItem item in ocrItems)
                {
                    if (keywordsToUse.Contains(item.DmsNormalizedText))
                        temp.Add(item);
                }

                filteredItems.Add(temp.ToArray());
            }

            return filteredItems;
        }


        /// <summary>
        /// Löscht alle LineGroups, die die Keyword-Suchkriterien nicht erfüllen.
        /// </summary>
        /// <param name="lineGroups">Die Items der LineGroups, die bearbeitet werden</param>
        /// <param name="validKeywords">Die Schlüsselwörter, die verwendet werden, um eine Gruppe gültig zu machen</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        public void DeleteFaultyLineGroupsV4(List<LineGroup> lineGroups, OcrItem[] validKeywords, DmsParameters param)
        {
            // keywordsToRemove is created once for all groups, so items collected for earlier
            // groups are tried again on later ones. There Remove finds nothing unless the same
            // instance is present.
            List<OcrItem> addedKeywords = new List<OcrItem>();
            // Groups are removed only after the loop, because removing from lineGroups while
            // enumerating it would throw InvalidOperationException.
            List<LineGroup> lineGroupsToRemove = new List<LineGroup>();
            List<OcrItem> keywordsToRemove = new List<OcrItem>();
            foreach (LineGroup lineGroup in lineGroups)
            {
                // Sorts the group's items into buckets by normalized text. SortByKeyword gives a
                // repeated text one bucket per occurrence.
                List<List<OcrItem>> sortedKeywordsInGroup = SortByKeyword(lineGroup.GroupItems.ToList());

                addedKeywords = new List<OcrItem>();
                // lg is a working copy of GroupItems. The group is only changed at the end, when
                // the survivors replace its items.
                List<OcrItem> lg = new List<OcrItem>();
                foreach (OcrItem lgitem in lineGroup.GroupItems)
                {
                    lg.Add(lgitem);
                }

                // For the first item of each bucket, every valid keyword that IsSameKeyword
                // accepts is collected. addedKeywords thus holds the valid keyword instances, with
                // their own regions, that correspond to this group.
                foreach (List<OcrItem> keyList in sortedKeywordsInGroup)
                {
                    OcrItem tempKey = keyList[0];
                    foreach (OcrItem keyword in validKeywords)
                    {
                        if (IsSameKeyword(tempKey, keyword, param))
                            addedKeywords.Add(keyword);
                    }
                }

                // The collected keywords are bucketed again, and LongestGroup(true, ...) finds the
                // largest set of them lying on one line within MaxDistanceLineY.
                List<List<OcrItem>> temp = SortByKeyword(addedKeywords.ToList());

                List<OcrItem> longestGroup = LongestGroup(true, temp, param);
                // itemToCount holds the texts on that longest line. It stays empty when
                // LongestGroup returns null, and then every item of the group is marked for
                // removal.
                List<string> itemToCount = new List<string>();
                if (longestGroup != null)
                {
                    foreach (OcrItem item in longestGroup)
                    {
                        itemToCount.Add(item.DmsNormalizedText);
                    }
                }

                // Group items whose text is not on the longest line are marked for removal. The
                // test here is an exact DmsNormalizedText match, not IsSameKeyword.
                foreach (OcrItem checkDelete in lineGroup.GroupItems)
                {
                    if (!itemToCount.Contains(checkDelete.DmsNormalizedText))
                        keywordsToRemove.Add(checkDelete);
                }

                foreach (OcrItem item in keywordsToRemove)
                {
                    lg.Remove(item);
                }

                // A group left empty is queued for removal. Otherwise GroupItems is replaced by
                // the surviving items in their original order.
                if (lg.Count == 0)
                {
                    lineGroupsToRemove.Add(lineGroup);
                }
                else
                {
                    lineGroup.GroupItems = lg.ToArray();
                }
            }

            foreach (LineGroup item in lineGroupsToRemove)
            {
                lineGroups.Remove(item);
            }
        }

        /// <summary>
        /// Löscht alle ColoumnGroups, die die Keyword-Suchkriterien nicht erfüllen.
        /// </summary>
        /// <param name="coloumnGroups">Die Items der ColoumnGroups, die bearbeitet werden</param>
        /// <param name="validKeywords">Die Schlüsselwörter, die verwendet werden, um eine Gruppe gültig zu machen</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        public void DeleteFaultyColoumnGroupsV4(List<ColoumnGroup> coloumnGroups, OcrItem[] validKeywords, DmsParameters param)
        {

            // Column counterpart of DeleteFaultyLineGroupsV4. keywordsToRemove is shared by all
            // groups, and groups are removed after the loop so that coloumnGroups is not changed
            // while being enumerated.
            List<OcrItem> addedKeywords = new List<OcrItem>();
            List<ColoumnGroup> coloumnGroupsToRemove = new List<ColoumnGroup>();
            List<OcrItem> keywordsToRemove = new List<OcrItem>();

            foreach (ColoumnGroup coloumnGroup in coloumnGroups)
            {

                // Buckets by normalized text, then collects the valid keywords matching each
                // bucket's first item through IsSameKeyword.
                List<List<OcrItem>> sortedKeywordsInGroup = SortByKeyword(coloumnGroup.GroupItems.ToList());

                addedKeywords = new List<OcrItem>();
                List<OcrItem> lg = new List<OcrItem>();
                foreach (OcrItem lgitem in coloumnGroup.GroupItems)
                {
                    lg.Add(lgitem);
                }

                foreach (List<OcrItem> keyList in sortedKeywordsInGroup)
                {
                    OcrItem tempKey = keyList[0];
                    foreach (OcrItem keyword in validKeywords)
                    {
                        if (IsSameKeyword(tempKey, keyword, param))
                            addedKeywords.Add(keyword);
                    }
                }

                List<List<OcrItem>> temp = SortByKeyword(addedKeywords.ToList());

                // line is false, so LongestGroup groups by X within MaxDistanceColoumnX instead of
                // by Y.
                List<OcrItem> longestGroup = LongestGroup(false, temp, param);
                List<string> itemToCount = new List<string>();
                if (longestGroup != null)
                {
                    foreach (OcrItem item in longestGroup)
                    {
                        itemToCount.Add(item.DmsNormalizedText);
                    }
                }

                // Items whose text is not in the longest column are marked. With no column found
                // (null), the whole group is marked.
                foreach (OcrItem checkDelete in coloumnGroup.GroupItems)
                {
                    if (!itemToCount.Contains(checkDelete.DmsNormalizedText))
                        keywordsToRemove.Add(checkDelete);
                }


                foreach (OcrItem item in keywordsToRemove)
                {
                    lg.Remove(item);
                }

                // An emptied column group is removed after the loop; any other group gets its
                // surviving items written back.
                if (lg.Count == 0)
                {
                    coloumnGroupsToRemove.Add(coloumnGroup);
                }
                else
                {
                    coloumnGroup.GroupItems = lg.ToArray();
                }
            }

            // The caller's list is changed in place.
            foreach (ColoumnGroup item in coloumnGroupsToRemove)
            {
                coloumnGroups.Remove(item);
            }
        }

        /// <summary>
        /// Erstellt und liefert alle YRelations aller übergebenen OcrItems
        /// </summary>
        /// <param name="cleanList">Die Ergebnisse, aus denen die YRealtions erstellt werden</param>
        /// <param name="param">Die Parameter für die YRelations die erstellt werden</param>
        /// <returns>Die YRelations, die aus den OcrItems erstellt wurden</returns>
        public Dictionary<string, Dictionary<string, RelationResult>> GetYRelations(List<OcrItem[]> cleanList, DmsParametersV2 param)
        {
            // Copies every document into its own list; a null or empty cleanList gives an empty
            // result. Unlike GetYRelationsV4, each text pair keeps exactly one RelationResult.
            List<List<OcrItem>> keywordsToUse = new List<List<OcrItem>>();
            List<OcrItem> itemstemp;
            Dictionary<string, Dictionary<string, RelationResult>> result = new Dictionary<string, Dictionary<string, RelationResult>>();
            Dictionary<string, Dictionary<string, RelationResult>> finalResult = new Dictionary<string, Dictionary<string, RelationResult>>();

            if (cleanList != null && cleanList.Count > 0)
            {
                foreach (OcrItem[] lst in cleanList)
                {
                    itemstemp = new List<OcrItem>();
                    foreach (OcrItem item in lst)
                    {
                        itemstemp.Add(item);
                    }

                    keywordsToUse.Add(itemstemp);
                }
            }

            // Pairs every two distinct items of each document, in both directions unless
            // RemoveBackVectors prevents it.
            foreach (List<OcrItem> document in keywordsToUse)
            {
                foreach (OcrItem item in document)
                {
                    foreach (OcrItem keyItem in document)
                    {
                        if (item != keyItem)
                        {
                            bool add = true;
                            // With RemoveBackVectors set, a pair is skipped whenever the reverse
                            // text pair is already stored, no matter which items or document
                            // produced it.
                            if (param.RemoveBackVectors)
                            {
                                if (result.ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    if (result[keyItem.DmsNormalizedText].ContainsKey(item.DmsNormalizedText))
                                        add = false;
                                }
                            }

                            if (add)
                            {
                                // Y offset from item to keyItem; item at Y=120 and keyItem at
                                // Y=300 give 180.
                                double difference = keyItem.Region.Y - item.Region.Y;

                                // A repeated text pair raises Count only when its offset lies
                                // strictly within MaxDifferenceYRealtions of the first stored
                                // offset, which never moves. With stored 180 and tolerance 10, 185
                                // counts and 195 does not.
                                if (result.ContainsKey(item.DmsNormalizedText) && result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    RelationResult r = result[item.DmsNormalizedText][keyItem.DmsNormalizedText];
                                    if (Math.Abs(r.Vector - difference) < param.MaxDifferenceYRealtions)
                                        result[item.DmsNormalizedText][keyItem.DmsNormalizedText].Count++;

                                }
                                else
                                {
                                    // First sighting of the text pair: stores a relation with
                                    // Count 1 and the current offset.
                                    if (!result.ContainsKey(item.DmsNormalizedText))
                                        result.Add(item.DmsNormalizedText, new Dictionary<string, RelationResult>());

                                    if (!result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                        result[item.DmsNormalizedText].Add(keyItem.DmsNormalizedText, new RelationResult(item, keyItem, 1, difference));
                                    else
                                        result[item.DmsNormalizedText][keyItem.DmsNormalizedText].Count++;
                                }
                            }
                        }
                    }
                }
            }





            // Strict filter Count > MinCountYRealtions. Each surviving text pair maps directly to
            // the same RelationResult object that result holds.
            foreach (KeyValuePair<string, Dictionary<string, RelationResult>> key in result)
            {
                foreach (KeyValuePair<string, RelationResult> item in key.Value)
                {
                    if (item.Value.Count > param.MinCountYRealtions)
                    {
                        if (!finalResult.ContainsKey(key.Key))
                            finalResult.Add(key.Key, new Dictionary<string, RelationResult>());

                        finalResult[key.Key].Add(item.Key, item.Value);
                    }
                }
            }

            return finalResult;
        }

        /// <summary>
        /// Erstellt und liefert alle XRelations aller übergebenen OcrItems
        /// </summary>
        /// <param name="cleanList">Die Ergebnisse, aus denen die XRealtions erstellt werden</param>
        /// <param name="param">Die Parameter für die XRelations die erstellt werden</param>
        /// <returns>Die XRelations, die aus den OcrItems erstellt wurden</returns>
        public Dictionary<string, Dictionary<string, RelationResult>> GetXRealtions(List<OcrItem[]> cleanList, DmsParametersV2 param)
        {
            // Works like GetYRelations on the X axis, with one RelationResult per text pair.
            List<List<OcrItem>> keywordsToUse = new List<List<OcrItem>>();
            List<OcrItem> itemstemp;
            Dictionary<string, Dictionary<string, RelationResult>> finalResult = new Dictionary<string, Dictionary<string, RelationResult>>();
            Dictionary<string, Dictionary<string, RelationResult>> result = new Dictionary<string, Dictionary<string, RelationResult>>();

            if (cleanList != null && cleanList.Count > 0)
            {
                foreach (OcrItem[] lst in cleanList)
                {
                    itemstemp = new List<OcrItem>();
                    foreach (OcrItem item in lst)
                    {
                        itemstemp.Add(item);
                    }

                    keywordsToUse.Add(itemstemp);
                }
            }

            // Every document is paired on its own; counts add up across documents because result
            // is shared by all of them.
            foreach (List<OcrItem> document in keywordsToUse)
            {
                foreach (OcrItem item in document)
                {
                    foreach (OcrItem keyItem in document)
                    {
                        if (item != keyItem)
                        {
                            bool add = true;
                            // The reverse text pair blocks this pair when RemoveBackVectors is
                            // set, so only the first direction met is kept.
                            if (param.RemoveBackVectors)
                            {

                                if (result.ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    if (result[keyItem.DmsNormalizedText].ContainsKey(item.DmsNormalizedText))
                                        add = false;
                                }
                            }

                            if (add)
                            {
                                // Horizontal offset; items at X=40 and X=240 give 200.
                                double difference = keyItem.Region.X - item.Region.X;

                                // Count rises only when the new offset is strictly within
                                // MaxDifferenceXRealtions of the stored one. A different offset
                                // neither counts nor replaces the stored one.
                                if (result.ContainsKey(item.DmsNormalizedText) && result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                {
                                    RelationResult r = result[item.DmsNormalizedText][keyItem.DmsNormalizedText];
                                    if (Math.Abs(r.Vector - difference) < param.MaxDifferenceXRealtions)
                                        result[item.DmsNormalizedText][keyItem.DmsNormalizedText].Count++;

                                }
                                else
                                {
                                    if (!result.ContainsKey(item.DmsNormalizedText))
                                        result.Add(item.DmsNormalizedText, new Dictionary<string, RelationResult>());

                                    if (!result[item.DmsNormalizedText].ContainsKey(keyItem.DmsNormalizedText))
                                        result[item.DmsNormalizedText].Add(keyItem.DmsNormalizedText, new RelationResult(item, keyItem, 1, difference));
                                    else
                                        result[item.DmsNormalizedText][keyItem.DmsNormalizedText].Count++;
                                }
                            }

                        }
                    }
                }
            }

            // Keeps relations whose Count exceeds MinCountXRealtions. The RelationResult objects
            // are shared with result.
            foreach (KeyValuePair<string, Dictionary<string, RelationResult>> key in result)
            {
                foreach (KeyValuePair<string, RelationResult> item in key.Value)
                {
                    if (item.Value.Count > param.MinCountXRealtions)
                    {
                        if (!finalResult.ContainsKey(key.Key))
                            finalResult.Add(key.Key, new Dictionary<string, RelationResult>());

                        finalResult[key.Key].Add(item.Key, item.Value);
                    }
                }
            }

            return finalResult;
        }


        /// <summary>
        /// Ordnet OcrItems anhand ihrer x-Achse an, fängt dabei bei x=0 an und arbeitet sich vor, bis alle Items in einer Liste angeordnet sind.
        /// </summary>
        /// <param name="relations">Die Relationen, deren OcrItems angeordnet werden sollen</param>
        /// <returns>Die angeordneten OcrItems als LIste</returns>
        public List<OcrItem> GetXOrder(Dictionary<string, Dictionary<string, List<RelationResult>>> relations)
        {
            // result receives the items in ascending X; itemsToDo holds distinct items still
            // waiting.
            List<OcrItem> result = new List<OcrItem>();
            List<OcrItem> itemsToDo = new List<OcrItem>();






            foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in relations)
            {
                foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                {
                    // Null lists are skipped, but the RelationResult entries inside them are used
                    // without a null check. GetXOrderV4 checks each entry instead.
                    if (item2.Value != null)
                    {
                        foreach (RelationResult r in item2.Value)
                        {
                            if (!itemsToDo.Contains(r.From))
                                itemsToDo.Add(r.From);
                            if (!itemsToDo.Contains(r.To))
                                itemsToDo.Add(r.To);
                        }
                    }
                }
            }




            // Selection sort on Region.X, about n²/2 comparisons. The strict < keeps collection
            // order for equal X.
            OcrItem current = null;
            while (itemsToDo.Count > 0)
            {
                current = itemsToDo[0];
                foreach (OcrItem i in itemsToDo)
                {
                    if (i.Region.X < current.Region.X)
                        current = i;
                }

                result.Add(current);
                itemsToDo.Remove(current);
            }
            return result;
        }


        /// <summary>
        /// Ordnet OcrItems anhand ihrer y-Achse an, fängt dabei bei y=0 an und arbeitet sich vor, bis alle Items in einer Liste angeordnet sind.
        /// </summary>
        /// <param name="relations">Die Relationen, deren OcrItems angeordnet werden sollen</param>
        /// <returns>Die angeordneten OcrItems als LIste</returns>
        public List<OcrItem> GetYOrder(Dictionary<string, Dictionary<string, List<RelationResult>>> relations)
        {
            // Same as the GetXOrder overload for lists of relations, but sorted by Region.Y.
            List<OcrItem> result = new List<OcrItem>();
            List<OcrItem> itemsToDo = new List<OcrItem>();



            foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in relations)
            {
                foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                {
                    // Skips null lists; entries inside must not be null.
                    if (item2.Value != null)
                    {
                        foreach (RelationResult r in item2.Value)
                        {
                            if (!itemsToDo.Contains(r.From))
                                itemsToDo.Add(r.From);
                            if (!itemsToDo.Contains(r.To))
                                itemsToDo.Add(r.To);
                        }
                    }
                }
            }



            // Selection sort on Region.Y; equal Y values keep the order in which they were
            // collected.
            OcrItem current = null;
            while (itemsToDo.Count > 0)
            {
                current = itemsToDo[0];
                foreach (OcrItem i in itemsToDo)
                {
                    if (i.Region.Y < current.Region.Y)
                        current = i;
                }

                result.Add(current);
                itemsToDo.Remove(current);
            }
            return result;
        }


        /// <summary>
        /// Ordnet OcrItems anhand ihrer x-Achse an, fängt dabei bei x=0 an und arbeitet sich vor, bis alle Items in einer Liste angeordnet sind.
        /// </summary>
        /// <param name="relations">Die Relationen, deren OcrItems angeordnet werden sollen</param>
        /// <returns>Die angeordneten OcrItems als LIste</returns>
        public List<OcrItem> GetXOrder(Dictionary<string, Dictionary<string, RelationResult>> relations)
        {
            // Overload for relation maps with one RelationResult per text pair, as produced by
            // GetXRealtions.
            List<OcrItem> result = new List<OcrItem>();
            List<OcrItem> itemsToDo = new List<OcrItem>();


            foreach (KeyValuePair<string, Dictionary<string, RelationResult>> item in relations)
            {
                foreach (KeyValuePair<string, RelationResult> item2 in item.Value)
                {
                    // Null relations are skipped; both ends of the others are collected once by
                    // OcrItem equality.
                    if (item2.Value != null)
                    {
                        RelationResult r = item2.Value;
                        if (!itemsToDo.Contains(r.From))
                            itemsToDo.Add(r.From);
                        if (!itemsToDo.Contains(r.To))
                            itemsToDo.Add(r.To);
                    }


                }
            }

            // Selection sort on Region.X with ties in collection order. Empty input gives an empty
            // list.
            OcrItem current = null;
            while (itemsToDo.Count > 0)
            {
                current = itemsToDo[0];
                foreach (OcrItem i in itemsToDo)
                {
                    if (i.Region.X < current.Region.X)
                        current = i;
                }

                result.Add(current);
                itemsToDo.Remove(current);
            }
            return result;
        }

        /// <summary>
        /// Ordnet OcrItems anhand ihrer y-Achse an, fängt dabei bei y=0 an und arbeitet sich vor, bis alle Items in einer Liste angeordnet sind. (Für YRelations)
        /// </summary>
        /// <param name="relations">Die Relationen, deren OcrItems angeordnet werden sollen</param>
        /// <returns>Die angeordneten OcrItems als LIste</returns>
        public List<OcrItem> GetYOrder(Dictionary<string, Dictionary<string, RelationResult>> relations)
        {
            // Overload for maps with one RelationResult per text pair, as produced by
            // GetYRelations.
            List<OcrItem> result = new List<OcrItem>();
            List<OcrItem> itemsToDo = new List<OcrItem>();


            foreach (KeyValuePair<string, Dictionary<string, RelationResult>> item in relations)
            {
                foreach (KeyValuePair<string, RelationResult> item2 in item.Value)
                {
                    // Null entries are skipped; From and To are added once each.
                    if (item2.Value != null)
                    {
                        RelationResult r = item2.Value;
                        if (!itemsToDo.Contains(r.From))
                            itemsToDo.Add(r.From);
                        if (!itemsToDo.Contains(r.To))
                            itemsToDo.Add(r.To);
                    }
                }
            }

            // Selection sort on Region.Y; the smallest Y comes first.
            OcrItem current = null;
            while (itemsToDo.Count > 0)
            {
                current = itemsToDo[0];
                foreach (OcrItem i in itemsToDo)
                {
                    if (i.Region.Y < current.Region.Y)
                        current = i;
                }

                result.Add(current);
                itemsToDo.Remove(current);
            }
            return result;
        }



        /// <summary>
        /// Holt alle OcrItems eines OcrResultes.
        /// </summary>
        /// <param name="reader">Das OcrResul, aus dem die OcrItems geholt werden sollen</param>
        /// <returns>Liste der gefilterten OcrItems</returns>
        public OcrItem[] GetAllDocumentItems(MultiPageResultReader reader, IDmsParameters param)
        {
            // Collects the ShortGroups items of every page in page order. A page whose ShortGroups
            // is null contributes nothing.
            List<OcrItem> result = new List<OcrItem>();
            // Any exception while reading, such as a null reader or page list, is logged and null
            // is returned. Callers must therefore handle null as well as an empty array.
            try
            {
                foreach (SinglePageResultReader page in reader.OcrPages)
                {
                    if (page.ShortGroups != null)
                    {
                        foreach (OcrItem item in page.ShortGroups)
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Fehler beim Auslesen der OcrItems: " + ex.Message, reader, this);
                return null;
            }

            // The stopwatch measures only the normalization and writes the milliseconds to the
            // debug output; it does not affect the result.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            foreach (OcrItem item in result)
            {
                // DmsNormalizedText is written on the OcrItem objects themselves, so the reader's
                // items carry the normalized text afterwards. GetEqualItems and the vector methods
                // key everything on this text.
                item.DmsNormalizedText = Normalizer.NormalizeKeyword(item.Text, param);
            }
            sw.Stop();
            Debug.WriteLine(sw.ElapsedMilliseconds);


            // Items come back in reading order; GetEqualItems later sorts the array it is given.
            return result.ToArray();
        }

        /// <summary>
        /// Berechnet den prozentualen Äquivalenzgrad von 2 OcrResults anhand ihrer normalisierten KeyWords.
        /// Der Fingerprint wird dabei von dem jeweils verglichenen Document aus durchgegangen.
        /// Wenn der Fingerprint ein OcrItem mit einem bestimmten normailziertem KeyWord hat, wird geprüft ob es dieses KeyWord auch in dem Dokument gibt.
        /// Wenn es eine Übereinstimmung gibt, wird der Counter um 1 erhöht.
        /// Welche Datei im direkten Vergelich nach KeyWords durchsucht wird, ist grundsätzlich egal. Logisch macht nur der Fingerprint Sinn.
        /// Es entsteht sonst z.b. der Fall, dass ein Dokument 3 Eurozeichen hat, der Fingerprint aber nur 1. Da nur 1 gebraucht wird, aber 3 vorhanden sind, werden alle Dokumente durchsucht
        /// weil der Counter 1 erreicht. Dieser Ergebnis ist logischerweise vielfach zu hoch und das Dokument sollte nie erkannt werden.
        /// </summary>
        /// <param name="documtenItems">Alle normalisierten OcrItems aus dem eingelesenen Dokument</param>
        /// <param name="param">Die Parameter-Einstellungen.</param>
        /// <param name="equalItems">Dictionary der Schlüsselwörter, die im Fingerprint UND im Dokument vorhanden sind. Der Key ist dabei der normalisierte String des Keywords</param>
        /// <returns>Den prozentualen Äquivalenzgrad aus FP und Dokument</returns>
        public double PercentEqualKeywords(OcrItem[] documtenItems, IDmsParameters param, out Dictionary<string, OcrItem[]> equalItems, DmsVectorFingerprintV2 fp, out long time)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            // equalItems groups the matching document items by their normalized text. counter is
            // therefore the number of distinct texts found, not the number of items.
            equalItems = GetEqualItems( documtenItems,  param, fp);

            double counter = equalItems.Count();
            // Share of fingerprint keywords found, in percent: 6 groups against 8 keywords give
            // 75. Both operands are double, so an empty Keywords array gives NaN or infinity
            // rather than an exception. In the Levenshtein branch of GetEqualItems one keyword can
            // produce several groups, so the value can exceed 100.
            double allKeywords = fp.Keywords.Length;

            sw.Stop();
            // The reported time covers GetEqualItems and the counting.
            time = sw.ElapsedMilliseconds;
            return (counter / allKeywords * 100);
        }

        /// <summary>
        /// Bestimmt und errechnet den Äquivalenzgrad der Vektoren eines bestimmten Dokumentes.
        /// </summary>
        /// <param name="equalDocumentItems">Die Items, die im FP sowie im Dokument vorkommen.</param>
        /// <param name="param">Die Parameter-Einstellungen.</param>
        /// <param name="result">Das Ergebnis-Objekt, das gefüllt wird.</param>
        /// <param name="doComplete">Gibt an, ob der Translationsvorgang fortgesetzt werden soll, auch wenn der Äquivalenzgrad schon beim normalen Translationsvorgang erfüllt wurde.</param>
        /// <param name="fp">Der geladene Vektor-Fingerprint</param>
        /// <param name="time">Zeit, die für die Methode gebraucht wird.</param>
        /// <returns>Den Äquivalenzgrad des Dokumentes anhand des eingelesenen FP.</returns>
        public double PercentEqualVectorsV4(Dictionary<string, OcrItem[]> equalDocumentItems,
                                           IDmsParameters param,
                                           DmsMatchingResultV2 result,
                                           bool doComplete,
                                           DmsVectorFingerprintV2 fp,
                                           out long time,
                                           out Dictionary<string, Dictionary<string, List<VectorResult>>> documentVectorsResult)
        {
            //Stopwatch zur Zeiterfassung mitlaufen.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            //Normale Vector-Vergleiche. Dafür wird der Parameter gecastet.
            DmsParametersV2 used = (DmsParametersV2)param;

            // Working variables reused across iterations. documentVector refers to the
            // VectorResult's own Vector object, so properties set on it below end up in
            // documentVectors.
            Vector differenceToFPVector = null;
            List<VectorResult> fpItems = null;
            Vector documentVector = null;

            //Die Dokument-Vektoren anhand der Keywords erstellen, um die noch im FP vorhandenen Vektoren zu prüfen.
            Dictionary<string, Dictionary<string, List<VectorResult>>> documentVectors = CreateVectorLists(equalDocumentItems, used);

            //Die Abweichen-Vektoren vom FP
            Dictionary<string, Dictionary<string, List<VectorResult>>> differenceVectors = new Dictionary<string, Dictionary<string, List<VectorResult>>>();

            //Die Abweichenden Vektoren, nachdem anhand des neuen Sakierungsfaktors nochmal neu geprüft wurde.
            Dictionary<string, Dictionary<string, List<VectorResult>>> rescaledDifferenceVectors = new Dictionary<string, Dictionary<string, List<VectorResult>>>();

            //Hier werden die prozentualen Vektor-Abweichungen gespeichert
            double totalMatching = double.NaN;

            //Hier werden die prozentualen Abweichungen nach der Skalierung gespeichert.
            double totalMatchingAfterScaling = double.NaN;

            //Hier wird der Faktor gespeichert.
            double scalingFactor = double.NaN;

            //Mit diesem Zähler wird festgestellt, wenn sich der Vektor aus den Dokumenten mit dem aus dem FP deckt.
            int counter = 0;

            //Ist dieses Flag TRUE, so sind alle Vektoren eines Keywords an andere Keywords als Vektoren übereinstimmend mit dem FP.
            bool oneInEachKeywordAd = false;

            //Ist ein entsprechendes Keyword Ad-Vektor, so wird das hier entsprechend mitgetragen.
            bool wasAd = false;

            // First pass: compares unscaled document vectors with every defined fingerprint
            // MultiVector of the same text pair. A text pair counts at most once however many of
            // its vectors match, because oneInEachKeywordAd is reset for each stop text.
            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in documentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                {
                    oneInEachKeywordAd = false;
                    foreach (VectorResult vector in stopItem.Value)
                    {
                        wasAd = false;
                        // Undefined document vectors are skipped; CreateVectorLists marks
                        // self-pairs and zero-length vectors that way.
                        if (vector.Vector.Defined)
                        {
                            if (fp.MultiVectors.ContainsKey(startItem.Key) &&
                                fp.MultiVectors[startItem.Key].ContainsKey(stopItem.Key))
                            {
                                //In der fpItems-Liste sind alle Vektoren von einem Keyword aus FP zu einem anderen 
                                fpItems = fp.MultiVectors[startItem.Key][stopItem.Key];

                                //Bei den einzelnen fpItems handelt es sich um einzelne Vektoren eines Keywords zu einem anderen.
                                //Die fpItems werden mit denen aus dem Dokument (in einer Schleife) verglichen.
                                foreach (VectorResult fpItem in fpItems)
                                {
                                    if (fpItem.Vector.Defined)
                                    {
                                        documentVector = vector.Vector;
                                        // DifferenceToOriginal is overwritten for each fingerprint
                                        // vector. After the loop it holds the difference to the
                                        // last defined fingerprint vector tried, whether that one
                                        // matched or not.
                                        differenceToFPVector = fpItem.Vector.GetDifferenceVector(documentVector);
                                        documentVector.DifferenceToOriginal = differenceToFPVector;
                                        // Inclusive tolerance: a difference of length exactly
                                        // MaxDistance still matches.
                                        if (differenceToFPVector.Length <= used.MaxDistance)
                                        {

                                            if (!oneInEachKeywordAd)
                                            {
                                                oneInEachKeywordAd = true;
                                                wasAd = true;
                                                counter++;
                                            }

                                            if (!differenceVectors.ContainsKey(startItem.Key))
                                                differenceVectors.Add(startItem.Key, new Dictionary<string, List<VectorResult>>());

                                            if (!differenceVectors[startItem.Key].ContainsKey(stopItem.Key))
                                                differenceVectors[startItem.Key].Add(stopItem.Key, new List<VectorResult>());

                                            // Every match is recorded, but only the first match of
                                            // a text pair has wasAd true; later entries for that
                                            // pair have false. The recorded VectorResult wraps the
                                            // same Vector object as documentVectors.
                                            differenceVectors[startItem.Key][stopItem.Key].Add(new VectorResult(documentVector, vector.StartItem, vector.StopItem, wasAd));

                                            wasAd = false;

                                        }
                                    }

                                }
                            }
                        }

                    }
                }
            }

            // Percentage of the fingerprint's DefinedVectors that were matched: 12 matched text
            // pairs out of 16 give 75. Zero defined vectors gives 0 instead of NaN.
            double tempCount = counter;
            double tempAll = fp.DefinedVectors;
            if (tempAll != 0)
                totalMatching = tempCount / tempAll * 100;
            else
                totalMatching = 0;


            // The scaled pass runs when the unscaled share is below MinPercentVectors or when
            // doComplete is set.
            if (totalMatching < used.MinPercentVectors | doComplete)
            {
                long time1 = 0;
                long timer = 0;
                // The factor is fingerprint length over document length, so multiplying document
                // vectors by it brings them to fingerprint size. It is 1.0 when no usable ratios
                // remain.
                scalingFactor = GetScalingFactorV4(documentVectors, used, fp, out time1);
                result.TimeScalingCalculation = time1;
                result.ScalingFactor = scalingFactor;

                // The shifting constant is only stored on the result. The rescaled comparison
                // below uses the scaling factor alone.
                Point res = GetShiftingConstant(documentVectors, used, fp, scalingFactor, out timer);
                result.ShiftingConstants = res;
                result.TimeShiftingCalculation = timer;

                // counter restarts, so the scaled share does not depend on the first pass.
                counter = 0;
                foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in documentVectors)
                {
                    foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                    {
                        oneInEachKeywordAd = false;
                        foreach (VectorResult vector in stopItem.Value)
                        {
                            wasAd = false;
                            if (vector.Vector.Defined)
                            {
                                if (fp.MultiVectors.ContainsKey(startItem.Key) &&
                                    fp.MultiVectors[startItem.Key].ContainsKey(stopItem.Key))
                                {
                                    fpItems = fp.MultiVectors[startItem.Key][stopItem.Key];

                                    foreach (VectorResult fpItem in fpItems)
                                    {
                                        if (fpItem.Vector.Defined)
                                        {
                                            //Hier soll der aktuelle Vektor des Dokuments auf die gültigkeit geprüft werden.
                                            documentVector = vector.Vector;
                                            // Rescaling example: factor 1.25 turns (80, 40) into
                                            // (100, 50). RescaledVector is attached to the
                                            // document vector and replaced for every fingerprint
                                            // vector tried.
                                            documentVector.RescaledVector = new Vector(documentVector.X * scalingFactor, documentVector.Y * scalingFactor, true);
                                            differenceToFPVector = fpItem.Vector.GetDifferenceVector(documentVector.RescaledVector);
                                            documentVector.RescaledVector.DifferenceToOriginal = differenceToFPVector;

                                            // The tolerance scales as well: MaxDistance 10 with
                                            // factor 1.25 allows a difference of up to 12.5.
                                            if (differenceToFPVector.Length <= used.MaxDistance * scalingFactor)
                                            {
                                                if (!oneInEachKeywordAd)
                                                {
                                                    oneInEachKeywordAd = true;
                                                    counter++;
                                                    wasAd = true;
                                                }

                                                if (!rescaledDifferenceVectors.ContainsKey(startItem.Key))
                                                    rescaledDifferenceVectors.Add(startItem.Key, new Dictionary<string, List<VectorResult>>());

                                                if (!rescaledDifferenceVectors[startItem.Key].ContainsKey(stopItem.Key))
                                                    rescaledDifferenceVectors[startItem.Key].Add(stopItem.Key, new List<VectorResult>());

                                                // The recorded entry holds the unscaled document
                                                // Vector; the scaled one is reachable through its
                                                // RescaledVector property.
                                                rescaledDifferenceVectors[startItem.Key][stopItem.Key].Add(new VectorResult(documentVector, vector.StartItem, vector.StopItem, wasAd));
                                                wasAd = false;
                                            }
                                        }

                                    }
                                }
                            }

                        }
                    }
                }



                // Same formula as the first pass; without defined fingerprint vectors the scaled
                // share is 0.
                tempCount = counter;
                tempAll = fp.DefinedVectors;
                if (tempAll != 0)
                    totalMatchingAfterScaling = tempCount / tempAll * 100;
                else
                    totalMatchingAfterScaling = 0;

            }

            // Both similar-vector maps are always assigned. When the scaled pass did not run, the
            // scaled map stays empty and PercentVectorsAfterScaling stays NaN; since comparisons
            // with NaN are false, MatchAfterScaling then ends up false.
            result.SimilarVectors = differenceVectors;
            result.SimilarVectorsAfterScaling = rescaledDifferenceVectors;
            result.PercentVectors = totalMatching;
            result.PercentVectorsAfterScaling = totalMatchingAfterScaling;


            //Hier wird der neue MatchAfterScaling-Wert gesetzt. Es wird geprüft, ob das Ergebnis schon kleiner als der vorgegebene ist.
            //Es wird dann geprüft, ob das Ergebnis nach der Skalierung größer als der vorgegeben Wert ist. Ist das der Fall, wird der MatchAfterScaling-Wert auf TRUE gesetzt.
            //Das bedeutet, dass das Ergebnis eigentlich für die Erkennung zu klein ist, durch die Skalierung aber erkannt wird.
            if (result.PercentVectors < used.MinPercentVectors && result.PercentVectorsAfterScaling >= used.MinPercentVectors)
                result.MatchAfterScaling = true;
            else
                result.MatchAfterScaling = false;


            /* Wenn die Skalierung nicht funktioniert (keine Schnittpunkte von Bildern) _ prozentual 0% passiert dennoch eine Div/0-Exception. 
                Deswegen hier die Div/0-Exception. */
            double resultumDivNull = totalMatching;
            // The unscaled share is returned when the scaled pass did not run. Otherwise the
            // higher of the two shares is returned.
            if (!double.IsNaN(totalMatchingAfterScaling))
            {
                // With 60 unscaled and 85 scaled, 85 is returned; with 90 and 70, 90.
                if (totalMatching > totalMatchingAfterScaling)
                    resultumDivNull = totalMatching;
                else
                    resultumDivNull = totalMatchingAfterScaling;
            }


            //Stopwatch wird gestoppt und die Zeit an die Parameter zurück gegeben.
            sw.Stop();
            time = sw.ElapsedMilliseconds;

            // documentVectors is handed out so that callers can inspect every vector with the
            // DifferenceToOriginal and RescaledVector values set above.
            documentVectorsResult = documentVectors;
            //Rückgabe des Äquivalenzgrades.
            return resultumDivNull;
        }

        /// <summary>
        /// Setzt die equal-Vektoren des MatchingResults aufgrund der GultyVektoren und Items.
        /// </summary>
        /// <param name="equalDocumentItems">Alle equalen OcrItems zwischen dem Dokument und dem Fp</param>
        /// <param name="param">Die Parameter</param>
        /// <param name="result">Das Ergebnis-objekt</param>
        /// <param name="doComplete">Sollen alle Vektoren noch mal berechnet werden, auch wenn sie schon nach der Übersetzung erkannt wurden?</param>
        /// <param name="time">Die Vergangene Zeit</param>
        public double PercentEqualVectors(Dictionary<string, OcrItem[]> equalDocumentItems,
                                           IDmsParameters param,
                                           DmsMatchingResultV2 result,
                                           bool doComplete,
                                           DmsVectorFingerprintV2 fp,
                                           out long time,
                                           out Dictionary<string, Dictionary<string, List<VectorResult>>> documentVectorsResult)
        {
            //Stopwatch zur Zeiterfassung mitlaufen.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            //Normale Vector-Vergleiche. Dafür wird der Parameter gecastet.
            DmsParametersV2 used = (DmsParametersV2)param;

            // Working variables. fpVector comes from fp.Vectors, which holds one vector per text
            // pair; PercentEqualVectorsV4 uses the lists in MultiVectors instead.
            Vector differenceToFPVector = null;
            Vector fpVector = null;
            Vector documentVector = null;

            //Die Dokument-Vektoren anhand der Keywords erstellen, um die noch im FP vorhandenen Vektoren zu prüfen.
            Dictionary<string, Dictionary<string, List<VectorResult>>> documentVectors = CreateVectorLists(equalDocumentItems, used);

            //Die Abweichen-Vektoren vom FP
            Dictionary<string, Dictionary<string, List<VectorResult>>> differenceVectors = new Dictionary<string, Dictionary<string, List<VectorResult>>>();

            //Die Abweichenden Vektoren, nachdem anhand des neuen Sakierungsfaktors nochmal neu geprüft wurde.
            Dictionary<string, Dictionary<string, List<VectorResult>>> rescaledDifferenceVectors = new Dictionary<string, Dictionary<string, List<VectorResult>>>();

            //Hier werden die prozentualen Vektor-Abweichungen gespeichert
            double totalMatching = double.NaN;

            //Hier werden die prozentualen Abweichungen nach der Skalierung gespeichert.
            double totalMatchingAfterScaling = double.NaN;

            //Hier wird der Faktor gespeichert.
            double scalingFactor = double.NaN;

            //Mit diesem Zähler wird festgestellt, wenn sich der Vektor aus den Dokumenten mit dem aus dem FP deckt.
            int counter = 0;

            //Ist dieses Flag TRUE, so sind alle Vektoren eines Keywords an andere Keywords als Vektoren übereinstimmend mit dem FP.
            bool oneInEachKeywordAd = false;

            //Ist ein entsprechendes Keyword Ad-Vektor, so wird das hier entsprechend mitgetragen.
            bool wasAd = false;

            // First pass: each defined document vector is compared with the single fingerprint
            // vector of its text pair. A text pair counts at most once.
            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in documentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                {
                    oneInEachKeywordAd = false;
                    foreach (VectorResult vector in stopItem.Value)
                    {
                        wasAd = false;
                        if (vector.Vector.Defined)
                        {
                            // fp.Vectors is used without a null check here, so it must be set
                            // before this method is called.
                            if (fp.Vectors.ContainsKey(startItem.Key) &&
                                fp.Vectors[startItem.Key].ContainsKey(stopItem.Key))
                            {
                                fpVector = fp.Vectors[startItem.Key][stopItem.Key].Vector;

                                if (fpVector.Defined)
                                {
                                    documentVector = vector.Vector;
                                    // DifferenceToOriginal is stored on the document vector
                                    // whether or not the difference is within tolerance.
                                    differenceToFPVector = fpVector.GetDifferenceVector(documentVector);
                                    documentVector.DifferenceToOriginal = differenceToFPVector;
                                    // Inclusive MaxDistance bound; the first match per text pair
                                    // raises counter and is flagged with wasAd.
                                    if (differenceToFPVector.Length <= used.MaxDistance)
                                    {

                                        if (!oneInEachKeywordAd)
                                        {
                                            oneInEachKeywordAd = true;
                                            wasAd = true;
                                            counter++;
                                        }

                                        if (!differenceVectors.ContainsKey(startItem.Key))
                                            differenceVectors.Add(startItem.Key, new Dictionary<string, List<VectorResult>>());

                                        if (!differenceVectors[startItem.Key].ContainsKey(stopItem.Key))
                                            differenceVectors[startItem.Key].Add(stopItem.Key, new List<VectorResult>());

                                        differenceVectors[startItem.Key][stopItem.Key].Add(new VectorResult(documentVector, vector.StartItem, vector.StopItem, wasAd));

                                        wasAd = false;

                                    }
                                }
                            }
                        }

                    }
                }
            }

            // Matched text pairs over DefinedVectors, in percent: 9 of 12 give 75. 0 defined
            // vectors gives 0.
            double tempCount = counter;
            double tempAll = fp.DefinedVectors;
            if (tempAll != 0)
                totalMatching = tempCount / tempAll * 100;
            else
                totalMatching = 0;


            // A second, scaled pass runs when the share is below MinPercentVectors or doComplete
            // is set.
            if (totalMatching < used.MinPercentVectors | doComplete)
            {
                long time1 = 0;
                long timer = 0;
                // GetScalingFactor uses fp.Vectors when it is set and falls back to MultiVectors
                // only when it is null. The shift is stored for callers but not used in this
                // method.
                scalingFactor = GetScalingFactor(documentVectors, used, fp, out time1);
                result.TimeScalingCalculation = time1;
                result.ScalingFactor = scalingFactor;

                Point res = GetShiftingConstant(documentVectors, used, fp, scalingFactor, out timer);
                result.ShiftingConstants = res;
                result.TimeShiftingCalculation = timer;

                counter = 0;
                foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in documentVectors)
                {
                    foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                    {
                        oneInEachKeywordAd = false;
                        foreach (VectorResult vector in stopItem.Value)
                        {
                            wasAd = false;
                            if (vector.Vector.Defined)
                            {
                                if (fp.Vectors.ContainsKey(startItem.Key) &&
                                    fp.Vectors[startItem.Key].ContainsKey(stopItem.Key))
                                {
                                    fpVector = fp.Vectors[startItem.Key][stopItem.Key].Vector;
                                    if (fpVector.Defined)
                                    {
                                        //Hier soll der aktuelle Vektor des Dokuments auf die gültigkeit geprüft werden.
                                        documentVector = vector.Vector;
                                        // Document vector times factor: (80, 40) with factor 1.25
                                        // gives (100, 50), stored as RescaledVector.
                                        documentVector.RescaledVector = new Vector(documentVector.X * scalingFactor, documentVector.Y * scalingFactor, true);
                                        differenceToFPVector = fpVector.GetDifferenceVector(documentVector.RescaledVector);
                                        documentVector.RescaledVector.DifferenceToOriginal = differenceToFPVector;

                                        // The tolerance grows with the factor: 10 × 1.25 = 12.5.
                                        if (differenceToFPVector.Length <= used.MaxDistance * scalingFactor)
                                        {
                                            if (!oneInEachKeywordAd)
                                            {
                                                oneInEachKeywordAd = true;
                                                counter++;
                                                wasAd = true;
                                            }

                                            if (!rescaledDifferenceVectors.ContainsKey(startItem.Key))
                                                rescaledDifferenceVectors.Add(startItem.Key, new Dictionary<string, List<VectorResult>>());

                                            if (!rescaledDifferenceVectors[startItem.Key].ContainsKey(stopItem.Key))
                                                rescaledDifferenceVectors[startItem.Key].Add(stopItem.Key, new List<VectorResult>());

                                            rescaledDifferenceVectors[startItem.Key][stopItem.Key].Add(new VectorResult(documentVector, vector.StartItem, vector.StopItem, wasAd));
                                            wasAd = false;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }



                tempCount = counter;
                tempAll = fp.DefinedVectors;
                if (tempAll != 0)
                    totalMatchingAfterScaling = tempCount / tempAll * 100;
                else
                    totalMatchingAfterScaling = 0;

            }

            // Results are written even when the scaled pass was skipped; the scaled share then
            // stays NaN and the scaled map stays empty.
            result.SimilarVectors = differenceVectors;
            result.SimilarVectorsAfterScaling = rescaledDifferenceVectors;
            result.PercentVectors = totalMatching;
            result.PercentVectorsAfterScaling = totalMatchingAfterScaling;


            //Hier wird der neue MatchAfterScaling-Wert gesetzt. Es wird geprüft, ob das Ergebnis schon kleiner als der vorgegebene ist.
            //Es wird dann geprüft, ob das Ergebnis nach der Skalierung größer als der vorgegeben Wert ist. Ist das der Fall, wird der MatchAfterScaling-Wert auf TRUE gesetzt.
            //Das bedeutet, dass das Ergebnis eigentlich für die Erkennung zu klein ist, durch die Skalierung aber erkannt wird.
            if (result.PercentVectors < used.MinPercentVectors && result.PercentVectorsAfterScaling >= used.MinPercentVectors)
                result.MatchAfterScaling = true;
            else
                result.MatchAfterScaling = false;


            /* Wenn die Skalierung nicht funktioniert (keine Schnittpunkte von Bildern) _ prozentual 0% passiert dennoch eine Div/0-Exception. 
                Deswegen hier die Div/0-Exception. */
            double resultumDivNull = totalMatching;
            // The unscaled share when the scaled pass was skipped; otherwise the larger of the two shares.
            if (!double.IsNaN(totalMatchingAfterScaling))
            {
                // Returns the larger of the two shares when both exist, e.g. 55 and 80 return 80.
                if (totalMatching > totalMatchingAfterScaling)
                    resultumDivNull = totalMatching;
                else
                    resultumDivNull = totalMatchingAfterScaling;
            }


            //Stopwatch wird gestoppt und die Zeit an die Parameter zurück gegeben.
            sw.Stop();
            time = sw.ElapsedMilliseconds;

            // Exposes the document vectors together with the per-vector differences and rescaled
            // vectors computed above.
            documentVectorsResult = documentVectors;
            //Rückgabe des Äquivalenzgrades.
            return resultumDivNull;
        }


        /// <summary>
        /// Die Scalingfactor ist der Faktor, um den der Inhalt des Bildes skaliert wurde, entweder größer oder kleiner.
        /// Für jeden definierten Vektor aus dem Fingerprint wird der am besten passende Vektor aus dem Dokument gesucht und daraus ein einzelner Scalingfactor bestimmt.
        /// Die Scalingfactoren werden bereinigt und anschließend gemittelt.
        /// </summary>
        /// <param name="foundDocumentVectors">Die Elemente des eingelesenen Document, passend zum Nummer im FP.</param>
        /// <param name="param">Die Parameter-Eigenschaften</param>
        /// <param name="fp">Der Fingerprint für das aktuelle Document</param>
        /// <param name="time">Gibt die Zeit zurück, die die Methode gebraucht hat</param>
        /// <returns>Mittelwert der der Scalingfactoren aus dem FingerPrint und den Vektoren aus dem eingelesenen Dokument.</returns>
        public double GetScalingFactorV4(Dictionary<string, Dictionary<string, List<VectorResult>>> foundDocumentVectors, IDmsParameters param, DmsVectorFingerprintV2 fp, out long time)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            DmsParametersV2 used = (DmsParametersV2)param;

            // One ratio is collected for each defined fingerprint MultiVector that has at least
            // one defined document candidate of the same text pair.
            List<double> scalingFactors = new List<double>();

            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in foundDocumentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                {
                    // Candidates are the defined document vectors between the two texts; several
                    // exist when a text occurs more than once in the document.
                    List<VectorResult> foundCandidates = new List<VectorResult>();
                    foreach (VectorResult vector in stopItem.Value)
                    {
                        if (vector.Vector.Defined)
                        {
                            foundCandidates.Add(vector);
                        }
                    }

                    if (fp.MultiVectors.ContainsKey(startItem.Key) &&
                      fp.MultiVectors[startItem.Key].ContainsKey(stopItem.Key))
                    {
                        //In der fpItems-Liste sind alle Vektoren von einem Keyword aus FP zu einem anderen 
                        List<VectorResult> fpItems = fp.MultiVectors[startItem.Key][stopItem.Key];

                        //Bei den einzelnen fpItems handelt es sich um einzelne Vektoren eines Keywords zu einem anderen.
                        //Die fpItems werden mit denen aus dem Dokument (in einer Schleife) verglichen.
                        foreach (VectorResult fpItem in fpItems)
                        {
                            if (fpItem.Vector.Defined && foundCandidates.Count > 0)
                            {

                                // The candidate with the shortest difference vector to this
                                // fingerprint vector is used. With one candidate, that candidate
                                // is taken without comparison.
                                VectorResult bestCandidate = GetBestVectorCandidate(foundCandidates, fpItem);

                                // With UseAnlgeForScaling set, a ratio is kept only when
                                // GetAngleRadiant between the fingerprint vector and the candidate
                                // does not exceed MaxAngleDifferenceForScaling. The ratio is
                                // fingerprint length over document length: 150 / 120 = 1.25.
                                if (used.UseAnlgeForScaling)
                                {
                                    double angleDifference = fpItem.Vector.GetAngleRadiant(bestCandidate.Vector);
                                    if (angleDifference <= used.MaxAngleDifferenceForScaling)
                                        scalingFactors.Add(fpItem.Vector.Length / bestCandidate.Vector.Length);
                                }
                                else
                                    scalingFactors.Add(fpItem.Vector.Length / bestCandidate.Vector.Length);


                            }
                        }
                    }
                }
            }

            // ScalingCleaner filters the ratios without any Interval set here. When nothing
            // remains, the neutral factor 1.0 is returned, so callers get no NaN from this method.
            scalingFactors = CleanScalingList(scalingFactors);

            if (scalingFactors.Count == 0)
            {
                sw.Stop();
                time = sw.ElapsedMilliseconds;
                return 1.0;
            }

            // Plain arithmetic mean of the cleaned ratios: 1.2, 1.25 and 1.3 average to 1.25.
            double total = 0.0;
            foreach (double fac in scalingFactors)
            {
                total += fac;
            }

            double count = scalingFactors.Count;
            double average = total / count;
            sw.Stop();
            time = sw.ElapsedMilliseconds;



            return average;
        }

        /// <summary>
        /// Bestimmt den Scalingfactor anhand der einfachen Vektoren des Fingerprints. Sind keine einfachen Vektoren vorhanden,
        /// werden die Mehrfach-Vektoren des Fingerprints verwendet.
        /// </summary>
        /// <param name="foundDocumentVectors">Die Elemente des eingelesenen Document, passend zum Nummer im FP.</param>
        /// <param name="param">Die Parameter-Eigenschaften</param>
        /// <param name="fp">Der Fingerprint für das aktuelle Document</param>
        /// <param name="time">Gibt die Zeit zurück, die die Methode gebraucht hat</param>
        /// <returns>Mittelwert der der Scalingfactoren aus dem FingerPrint und den Vektoren aus dem eingelesenen Dokument.</returns>
        public double GetScalingFactor(Dictionary<string, Dictionary<string,
                 List<VectorResult>>> foundDocumentVectors,
                 IDmsParameters param,
                 DmsVectorFingerprintV2 fp,
                 out long time)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            DmsParametersV2 used = (DmsParametersV2)param;

            List<double> scalingFactors = new List<double>();

            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in foundDocumentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                {
                    // Defined document vectors of this text pair; an empty list means the pair
                    // adds no ratio.
                    List<VectorResult> foundCandidates = new List<VectorResult>();
                    foreach (VectorResult vector in stopItem.Value)
                    {
                        if (vector.Vector.Defined)
                        {
                            foundCandidates.Add(vector);
                        }
                    }

                    // fp.Vectors takes priority. When it is non-null, MultiVectors is never
                    // consulted, not even for text pairs that fp.Vectors lacks.
                    if (fp.Vectors != null)
                    {
                        // The pair needs a defined fingerprint vector and at least one document
                        // candidate; the nearest candidate then gives one ratio.
                        if (fp.Vectors.ContainsKey(startItem.Key) &&
                            fp.Vectors[startItem.Key].ContainsKey(stopItem.Key) &&
                            fp.Vectors[startItem.Key][stopItem.Key].Vector.Defined &&
                            foundCandidates.Count > 0)
                        {
                            VectorResult fpItem = fp.Vectors[startItem.Key][stopItem.Key];
                            VectorResult bestCandidate = GetBestVectorCandidate(foundCandidates, fpItem);

                            // The optional angle filter works as in GetScalingFactorV4; a rejected
                            // pair adds no ratio.
                            if (used.UseAnlgeForScaling)
                            {
                                double angleDifference = fpItem.Vector.GetAngleRadiant(bestCandidate.Vector);
                                if (angleDifference <= used.MaxAngleDifferenceForScaling)
                                    scalingFactors.Add(fpItem.Vector.Length / bestCandidate.Vector.Length);
                            }
                            else
                                scalingFactors.Add(fpItem.Vector.Length / bestCandidate.Vector.Length);
                        }
                    }
                    else if (fp.MultiVectors != null)
                    {
                        // Fallback used only when fp.Vectors is null. Every defined multi vector
                        // of the pair adds its own ratio, so one text pair can contribute several.
                        if (fp.MultiVectors.ContainsKey(startItem.Key) &&
                            fp.MultiVectors[startItem.Key].ContainsKey(stopItem.Key) &&
                            foundCandidates.Count > 0)
                        {
                            //Nur die definierten Vektoren aus dem FP werden verglichen.
                            List<VectorResult> fpItems = new List<VectorResult>();
                            foreach (VectorResult fpItem in fp.MultiVectors[startItem.Key][stopItem.Key])
                            {
                                if (fpItem.Vector.Defined)
                                    fpItems.Add(fpItem);
                            }

                            foreach (VectorResult fpItem in fpItems)
                            {
                                VectorResult bestCandidate = GetBestVectorCandidate(foundCandidates, fpItem);

                                if (used.UseAnlgeForScaling)
                                {
                                    double angleDifference = fpItem.Vector.GetAngleRadiant(bestCandidate.Vector);
                                    if (angleDifference <= used.MaxAngleDifferenceForScaling)
                                        scalingFactors.Add(fpItem.Vector.Length / bestCandidate.Vector.Length);
                                }
                                else
                                    scalingFactors.Add(fpItem.Vector.Length / bestCandidate.Vector.Length);
                            }
                        }
                    }
                }
            }

            // Cleans the ratios and returns 1.0 when none remain, otherwise their mean.
            scalingFactors = CleanScalingList(scalingFactors);

            if (scalingFactors.Count == 0)
            {
                sw.Stop();
                time = sw.ElapsedMilliseconds;
                return 1.0;
            }

            double total = 0.0;
            foreach (double fac in scalingFactors)
            {
                total += fac;
            }

            double count = scalingFactors.Count;
            double average = total / count;
            sw.Stop();
            time = sw.ElapsedMilliseconds;



            return average;
        }

        /// <summary>
        /// Bestimmt und setzt die Relationen für das MatchingResult.
        /// </summary>
        /// <param name="equalDocumentItems">Alle übereinstimmenden Items eines Dokumentes.</param>
        /// <param name="param">Die Parameter-Einstellungen.</param>
        /// <param name="result">Das Ergebnis, in das die Daten eingetragen werden.</param>
        /// <param name="fp">Der verwendete Fingerprint</param>
        public void GetRelationsV4(Dictionary<string, OcrItem[]> equalDocumentItems,
                                 DmsParametersV2 param,
                                 DmsMatchingResultV2 result,
                                 DmsVectorFingerprintV2 fp)
        {
            // A null result is rejected up front, since every finding is written into it. fp and
            // equalDocumentItems are used without null checks.
            if (result == null)
                throw new ArgumentException("DmsMatchingResultV2 darf nicht null sein.");

            // The found-relation maps are rebuilt from scratch. The AfterScaling maps are not
            // created here: scaled matches are recorded only if the caller has already set them,
            // and their earlier contents are kept.
            result.FoundXRelations = new Dictionary<string, Dictionary<string, List<RelationResult>>>();
            result.FoundYRelations = new Dictionary<string, Dictionary<string, List<RelationResult>>>();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // For each fingerprint text pair whose two texts both occur in the document, document
            // item pairs are searched for an X offset matching any stored relation of the pair.
            if (fp.MultiXRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> startItem in fp.MultiXRealtions)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> stopItem in startItem.Value)
                    {

                        if (stopItem.Value != null)
                        {
                            if (equalDocumentItems.ContainsKey(startItem.Key) && equalDocumentItems.ContainsKey(stopItem.Key))
                            {
                                // found marks the first unscaled match and founFactor the first
                                // scaled match. The loops stop early only once both are true;
                                // otherwise every item pair is visited, but at most one unscaled
                                // and one scaled match is recorded per text pair.
                                bool found = false;
                                bool founFactor = false;
                                foreach (OcrItem doc1 in equalDocumentItems[startItem.Key])
                                {
                                    if (found && founFactor)
                                        break;

                                    foreach (OcrItem doc2 in equalDocumentItems[stopItem.Key])
                                    {
                                        if (found && founFactor)
                                            break;

                                        // Offsets are measured on OriginalRegion, while the
                                        // recorded relation below is built from Region.
                                        double difference = doc2.OriginalRegion.X - doc1.OriginalRegion.X;
                                        foreach (RelationResult vec in stopItem.Value)
                                        {
                                            if (found && founFactor)
                                                break;

                                            // Strict tolerance: an offset exactly
                                            // MaxDifferenceXRealtions away does not match. With
                                            // stored 200 and tolerance 8, a document offset of 205
                                            // matches.
                                            if (Math.Abs(difference - vec.Vector) < param.MaxDifferenceXRealtions && !found)
                                            {

                                                found = true;
                                                if (!result.FoundXRelations.ContainsKey(startItem.Key))
                                                    result.FoundXRelations.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                                if (!result.FoundXRelations[startItem.Key].ContainsKey(stopItem.Key))
                                                    result.FoundXRelations[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                                result.FoundXRelations[startItem.Key][stopItem.Key].Add(new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));

                                            }

                                            // Scaled matching runs only when ScalingFactor is not
                                            // NaN and no scaled match has been found for this text
                                            // pair yet.
                                            if (!double.IsNaN(result.ScalingFactor) && !founFactor)
                                            {
                                                difference *= result.ScalingFactor;
                                                if (Math.Abs(difference - vec.Vector) < param.MaxDifferenceXRealtions)
                                                {

                                                    founFactor = true;
                                                    if (result.FoundXRelationsAfterScaling != null)
                                                    {
                                                        if (!result.FoundXRelationsAfterScaling.ContainsKey(startItem.Key))
                                                            result.FoundXRelationsAfterScaling.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                                        if (!result.FoundXRelationsAfterScaling[startItem.Key].ContainsKey(stopItem.Key))
                                                            result.FoundXRelationsAfterScaling[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                                        result.FoundXRelationsAfterScaling[startItem.Key][stopItem.Key].Add(
                                                            new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Y counterpart of the loop above: offsets come from OriginalRegion.Y and are compared
            // against MultiYRealtions with MaxDifferenceYRealtions.
            if (fp.MultiYRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> startItem in fp.MultiYRealtions)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> stopItem in startItem.Value)
                    {

                        if (stopItem.Value != null)
                        {
                            if (equalDocumentItems.ContainsKey(startItem.Key) && equalDocumentItems.ContainsKey(stopItem.Key))
                            {
                                // One unscaled and one scaled match at most per text pair; the
                                // loops break once both are found.
                                bool found = false;
                                bool founFactor = false;
                                foreach (OcrItem doc1 in equalDocumentItems[startItem.Key])
                                {
                                    if (found && founFactor)
                                        break;

                                    foreach (OcrItem doc2 in equalDocumentItems[stopItem.Key])
                                    {
                                        if (found && founFactor)
                                            break;

                                        // Vertical offset from doc1 to doc2, e.g. Y=100 and Y=160
                                        // give 60.
                                        double difference = doc2.OriginalRegion.Y - doc1.OriginalRegion.Y;
                                        foreach (RelationResult vec in stopItem.Value)
                                        {
                                            if (found && founFactor)
                                                break;

                                            // Strict tolerance on the unscaled offset; the first
                                            // match creates the nested entries as needed.
                                            if (Math.Abs(difference - vec.Vector) < param.MaxDifferenceYRealtions && !found)
                                            {

                                                found = true;
                                                if (!result.FoundYRelations.ContainsKey(startItem.Key))
                                                    result.FoundYRelations.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                                if (!result.FoundYRelations[startItem.Key].ContainsKey(stopItem.Key))
                                                    result.FoundYRelations[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                                result.FoundYRelations[startItem.Key][stopItem.Key].Add(new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));

                                            }

                                            // Skipped when ScalingFactor is NaN. Scaled matches
                                            // are written only if FoundYRelationsAfterScaling
                                            // already exists.
                                            if (!double.IsNaN(result.ScalingFactor) && !founFactor)
                                            {
                                                difference *= result.ScalingFactor;
                                                if (Math.Abs(difference - vec.Vector) < param.MaxDifferenceYRealtions)
                                                {

                                                    founFactor = true;
                                                    if (result.FoundYRelationsAfterScaling != null)
                                                    {
                                                        if (!result.FoundYRelationsAfterScaling.ContainsKey(startItem.Key))
                                                            result.FoundYRelationsAfterScaling.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                                        if (!result.FoundYRelationsAfterScaling[startItem.Key].ContainsKey(stopItem.Key))
                                                            result.FoundYRelationsAfterScaling[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                                        result.FoundYRelationsAfterScaling[startItem.Key][stopItem.Key].Add(
                                                            new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));

                                                    }
                                                }
                                            }
                                        }

                                    }

                                }
                            }
                        }

                    }
                }
            }


            // With a known factor, every found relation also gets ScaledVector = Vector ×
            // ScalingFactor, e.g. 40 × 1.25 = 50. The AfterScaling entries are left as they are.
            if (!double.IsNaN(result.ScalingFactor))
            {

                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundXRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foreach (RelationResult vec in item2.Value)
                        {
                            vec.ScaledVector = vec.Vector * result.ScalingFactor;
                        }
                    }
                }

                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundYRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foreach (RelationResult vec in item2.Value)
                        {
                            vec.ScaledVector = vec.Vector * result.ScalingFactor;
                        }
                    }
                }
            }








            // allX and allY count every relation stored in the fingerprint; the found counts are
            // entries in the result maps. Each fingerprint text pair records at most one match per
            // map.
            double allX = 0;
            double allY = 0;
            double foundX = 0;
            double foundXScaled = 0;
            double foundY = 0;
            double foundYScaled = 0;

            if (fp.MultiXRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in fp.MultiXRealtions)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        // Each stop text contributes the length of its relation list, so a text
                        // pair with three stored offsets counts 3.
                        allX += item2.Value.Count;
                    }
                }
            }


            if (result.FoundXRelations != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundXRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundX += item2.Value.Count;
                    }
                }
            }

            if (result.FoundXRelationsAfterScaling != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundXRelationsAfterScaling)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundXScaled += item2.Value.Count;
                    }
                }
            }



            if (fp.MultiYRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in fp.MultiYRealtions)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        allY += item2.Value.Count;
                    }
                }
            }


            if (result.FoundYRelations != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundYRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundY += item2.Value.Count;
                    }
                }
            }

            if (result.FoundYRelationsAfterScaling != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundYRelationsAfterScaling)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundYScaled += item2.Value.Count;
                    }
                }
            }

            // The shares are fractions, not percentages: 3 of 4 relations give 0.75. A fingerprint
            // without relations gives 0 for both shares instead of dividing by zero.
            if (allX == 0)
            {
                result.PercentXRelations = 0;
                result.PercentXRelationsAfterScaling = 0;
            }
            else
            {
                result.PercentXRelations = foundX / allX;
                result.PercentXRelationsAfterScaling = foundXScaled / allX;
            }

            if (allY == 0)
            {
                result.PercentYRelations = 0;
                result.PercentYRelationsAfterScaling = 0;
            }
            else
            {
                result.PercentYRelations = foundY / allY;
                result.PercentYRelationsAfterScaling = foundYScaled / allY;
            }


            // The time covers the whole relation matching, including counting.
            sw.Stop();
            result.TimeRelationsMatching = sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// Bestimmt und setzt die Relationen für das MatchingResult anhand der einfachen Relationen des Fingerprints.
        /// </summary>
        /// <param name="equalDocumentItems">Alle übereinstimmenden Items eines Dokumentes.</param>
        /// <param name="param">Die Parameter-Einstellungen.</param>
        /// <param name="result">Das Ergebnis, in das die Daten eingetragen werden.</param>
        /// <param name="fp">Der verwendete Fingerprint</param>
        public void GetRelations(Dictionary<string, OcrItem[]> equalDocumentItems,
                                 DmsParametersV2 param,
                                 DmsMatchingResultV2 result,
                                 DmsVectorFingerprintV2 fp)
        {
            // Rejects a null result; every finding of this method is stored in it.
            if (result == null)
                throw new ArgumentException("DmsMatchingResultV2 darf nicht null sein.");

            // Found maps are reset on each call; the AfterScaling maps are used only if the caller
            // has created them.
            result.FoundXRelations = new Dictionary<string, Dictionary<string, List<RelationResult>>>();
            result.FoundYRelations = new Dictionary<string, Dictionary<string, List<RelationResult>>>();

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // Uses the single relation per text pair from fp.XRealtions. Both texts must be
            // present in the document's equal items.
            if (fp.XRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, RelationResult>> startItem in fp.XRealtions)
                {
                    foreach (KeyValuePair<string, RelationResult> stopItem in startItem.Value)
                    {
                        if (stopItem.Value != null)
                        {
                            if (equalDocumentItems.ContainsKey(startItem.Key) && equalDocumentItems.ContainsKey(stopItem.Key))
                            {
                                // foundFactor tracks the scaled match, found the unscaled one;
                                // both loops exit early only when both have been found.
                                bool found = false;
                                bool foundFactor = false;
                                foreach (OcrItem doc1 in equalDocumentItems[startItem.Key])
                                {
                                    if (found && foundFactor)
                                        break;

                                    foreach (OcrItem doc2 in equalDocumentItems[stopItem.Key])
                                    {
                                        if (found && foundFactor)
                                            break;

                                        // Offset on OriginalRegion.X from doc1 to doc2, e.g. 40
                                        // and 240 give 200.
                                        double difference = doc2.OriginalRegion.X - doc1.OriginalRegion.X;
                                        // Strict test against the single stored offset; only the
                                        // first matching item pair is recorded.
                                        if (Math.Abs(difference - stopItem.Value.Vector) < param.MaxDifferenceXRealtions && !found)
                                        {
                                            found = true;
                                            if (!result.FoundXRelations.ContainsKey(startItem.Key))
                                                result.FoundXRelations.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                            if (!result.FoundXRelations[startItem.Key].ContainsKey(stopItem.Key))
                                                result.FoundXRelations[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                            result.FoundXRelations[startItem.Key][stopItem.Key].Add(new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));
                                        }

                                        // Skipped for a NaN ScalingFactor; a scaled match is
                                        // written only into an existing
                                        // FoundXRelationsAfterScaling.
                                        if (!double.IsNaN(result.ScalingFactor) && !foundFactor)
                                        {
                                            difference *= result.ScalingFactor;
                                            if (Math.Abs(difference - stopItem.Value.Vector) < param.MaxDifferenceXRealtions)
                                            {
                                                foundFactor = true;
                                                if (result.FoundXRelationsAfterScaling != null)
                                                {
                                                    if (!result.FoundXRelationsAfterScaling.ContainsKey(startItem.Key))
                                                        result.FoundXRelationsAfterScaling.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                                    if (!result.FoundXRelationsAfterScaling[startItem.Key].ContainsKey(stopItem.Key))
                                                        result.FoundXRelationsAfterScaling[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                                    result.FoundXRelationsAfterScaling[startItem.Key][stopItem.Key].Add(
                                                        new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Y relations follow the same scheme with OriginalRegion.Y and
            // MaxDifferenceYRealtions.
            if (fp.YRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, RelationResult>> startItem in fp.YRealtions)
                {
                    foreach (KeyValuePair<string, RelationResult> stopItem in startItem.Value)
                    {
                        if (stopItem.Value != null)
                        {
                            if (equalDocumentItems.ContainsKey(startItem.Key) && equalDocumentItems.ContainsKey(stopItem.Key))
                            {
                                bool found = false;
                                bool foundFactor = false;
                                foreach (OcrItem doc1 in equalDocumentItems[startItem.Key])
                                {
                                    if (found && foundFactor)
                                        break;

                                    foreach (OcrItem doc2 in equalDocumentItems[stopItem.Key])
                                    {
                                        if (found && foundFactor)
                                            break;

                                        // Vertical offset between the two document items, compared
                                        // with the fingerprint's single stored offset.
                                        double difference = doc2.OriginalRegion.Y - doc1.OriginalRegion.Y;
                                        if (Math.Abs(difference - stopItem.Value.Vector) < param.MaxDifferenceYRealtions && !found)
                                        {
                                            found = true;
                                            if (!result.FoundYRelations.ContainsKey(startItem.Key))
                                                result.FoundYRelations.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                            if (!result.FoundYRelations[startItem.Key].ContainsKey(stopItem.Key))
                                                result.FoundYRelations[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                            result.FoundYRelations[startItem.Key][stopItem.Key].Add(new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));
                                        }

                                        if (!double.IsNaN(result.ScalingFactor) && !foundFactor)
                                        {
                                            difference *= result.ScalingFactor;
                                            if (Math.Abs(difference - stopItem.Value.Vector) < param.MaxDifferenceYRealtions)
                                            {
                                                foundFactor = true;
                                                if (result.FoundYRelationsAfterScaling != null)
                                                {
                                                    if (!result.FoundYRelationsAfterScaling.ContainsKey(startItem.Key))
                                                        result.FoundYRelationsAfterScaling.Add(startItem.Key, new Dictionary<string, List<RelationResult>>());

                                                    if (!result.FoundYRelationsAfterScaling[startItem.Key].ContainsKey(stopItem.Key))
                                                        result.FoundYRelationsAfterScaling[startItem.Key].Add(stopItem.Key, new List<RelationResult>());

                                                    result.FoundYRelationsAfterScaling[startItem.Key][stopItem.Key].Add(
                                                        new RelationResult(doc1, doc2, 1, doc2.Region.Y - doc1.Region.Y));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Applies the scaling factor to every found relation's Vector when the factor is
            // known.
            if (!double.IsNaN(result.ScalingFactor))
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundXRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foreach (RelationResult vec in item2.Value)
                        {
                            vec.ScaledVector = vec.Vector * result.ScalingFactor;
                        }
                    }
                }

                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundYRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foreach (RelationResult vec in item2.Value)
                        {
                            vec.ScaledVector = vec.Vector * result.ScalingFactor;
                        }
                    }
                }
            }


            double allX = 0;
            double allY = 0;
            double foundX = 0;
            double foundXScaled = 0;
            double foundY = 0;
            double foundYScaled = 0;

            // Totals count relations in fp.XRealtions (one per inner key), or in
            // fp.MultiXRealtions only when XRealtions is null. Two start texts with 3 and 2 stop
            // texts give allX = 5.
            if (fp.XRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, RelationResult>> item in fp.XRealtions)
                {
                    allX += item.Value.Count;
                }
            }
            else if (fp.MultiXRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in fp.MultiXRealtions)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        allX += item2.Value.Count;
                    }
                }
            }

            if (result.FoundXRelations != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundXRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundX += item2.Value.Count;
                    }
                }
            }

            if (result.FoundXRelationsAfterScaling != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundXRelationsAfterScaling)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundXScaled += item2.Value.Count;
                    }
                }
            }

            // Same fallback rule for the Y totals.
            if (fp.YRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, RelationResult>> item in fp.YRealtions)
                {
                    allY += item.Value.Count;
                }
            }
            else if (fp.MultiYRealtions != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in fp.MultiYRealtions)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        allY += item2.Value.Count;
                    }
                }
            }

            if (result.FoundYRelations != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundYRelations)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundY += item2.Value.Count;
                    }
                }
            }

            if (result.FoundYRelationsAfterScaling != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> item in result.FoundYRelationsAfterScaling)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> item2 in item.Value)
                    {
                        foundYScaled += item2.Value.Count;
                    }
                }
            }

            // Fractions between found and stored relations, e.g. 4 of 5 give 0.8; no stored
            // relations give 0.
            if (allX == 0)
            {
                result.PercentXRelations = 0;
                result.PercentXRelationsAfterScaling = 0;
            }
            else
            {
                result.PercentXRelations = foundX / allX;
                result.PercentXRelationsAfterScaling = foundXScaled / allX;
            }

            if (allY == 0)
            {
                result.PercentYRelations = 0;
                result.PercentYRelationsAfterScaling = 0;
            }
            else
            {
                result.PercentYRelations = foundY / allY;
                result.PercentYRelationsAfterScaling = foundYScaled / allY;
            }

            // Stores the elapsed matching time on the result.
            sw.Stop();
            result.TimeRelationsMatching = sw.ElapsedMilliseconds;
        }

        /// <summary>
        /// Erstellt die Vektoren eines Dokuments. Als Paramter sind alle Normailzierten Schlüsselwörter
        /// und der offizielle DMS-Parameter angetragen.
        /// </summary>
        /// <param name="items">Alle normailierten Keywords aus dem eingelesenen Dokument.</param>
        /// <param name="param">Die Parameter-Eigenschaften des DMS</param>
        /// <returns>Eine doppelte Liste mit allen Vektoren zum Schlüsselwort.</returns>
        public Dictionary<string, Dictionary<string, List<VectorResult>>> CreateVectorsV4(OcrItem[] items, DmsParameters param)
        {
            // result maps start text to stop text to every vector between items with those texts,
            // so repeated texts give several vectors per text pair.
            Dictionary<string, Dictionary<string, List<VectorResult>>> result = new Dictionary<string, Dictionary<string, List<VectorResult>>>();

            foreach (OcrItem currentItem in items)
            {
                foreach (OcrItem itemForVector in items)
                {
                    // A self-pair gets a zero vector built with false and is still stored, so each
                    // start text also has an entry for itself.
                    if (currentItem == itemForVector)
                    {
                        if (!result.ContainsKey(currentItem.DmsNormalizedText))
                        {
                            result.Add(currentItem.DmsNormalizedText, new Dictionary<string, List<VectorResult>>());
                        }


                        if (!result[currentItem.DmsNormalizedText].ContainsKey(itemForVector.DmsNormalizedText))
                            result[currentItem.DmsNormalizedText].Add(itemForVector.DmsNormalizedText, new List<VectorResult>());

                        result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Add(
                            new VectorResult(new Vector(0, 0, false), currentItem, itemForVector, false));
                    }
                    else
                    {
                        // counted becomes false when RemoveBackVectors is set and the reverse
                        // vector between these exact two items is already stored, which is the
                        // second direction of each item pair in iteration order.
                        bool counted = true;
                        if (param.RemoveBackVectors)
                        {
                            if (result.ContainsKey(itemForVector.DmsNormalizedText))
                            {
                                if (result[itemForVector.DmsNormalizedText].ContainsKey(currentItem.DmsNormalizedText))
                                {
                                    if (result[itemForVector.DmsNormalizedText][currentItem.DmsNormalizedText] != null)
                                    {
                                        foreach (VectorResult v in result[itemForVector.DmsNormalizedText][currentItem.DmsNormalizedText])
                                        {
                                            if (v.StartItem == itemForVector && v.StopItem == currentItem)
                                                counted = false;
                                        }
                                    }
                                }
                            }
                        }



                        if (!result.ContainsKey(currentItem.DmsNormalizedText))
                        {
                            result.Add(currentItem.DmsNormalizedText, new Dictionary<string, List<VectorResult>>());
                        }



                        if (!result[currentItem.DmsNormalizedText].ContainsKey(itemForVector.DmsNormalizedText))
                            result[currentItem.DmsNormalizedText].Add(itemForVector.DmsNormalizedText, new List<VectorResult>());

                        // Offset from currentItem to itemForVector: (100, 50) and (180, 90) give
                        // (80, 40). counted is passed as the constructor's third argument.
                        Vector vec = new Vector(itemForVector.Region.X - currentItem.Region.X, itemForVector.Region.Y - currentItem.Region.Y, counted);
                        result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Add(
                            new VectorResult(vec, currentItem, itemForVector, false));
                        // Two distinct items at the same position give a zero vector, which is
                        // marked undefined after being stored. The stored VectorResult holds the
                        // same Vector object, so it sees the change.
                        if ((vec.X == 0 && vec.Y == 0) || vec.Length == 0)
                            vec.Defined = false;


                    }
                }
            }
            // Returns n² entries for n items, self-pairs included.
            return result;
        }


        /// <summary>
        /// Löscht alle fehlerhaften Vektoren aus einer Paarengset. Dabei wird ein Vektor gelöscht, wenn dieser im vergleichten Element nicht vorhanden ist.
        /// Ist die Liste, mit dem verglichen werden soll, leer, so bleiben alle von den Vektoren in der Liste erhalten.
        /// </summary>
        /// <param name="baseVectors">Die Paare, die bereinigt werden sollen.</param>
        /// <param name="vectorsToCheck">Die Paare, die bereinigt werden sollen.</param>
        /// <param name="param">Die Parametereinstellungen des Matchings</param>
        public void DeleteFaultyVectorsV4(Dictionary<string, Dictionary<string, List<VectorResult>>> baseVectors, Dictionary<string, Dictionary<string, List<VectorResult>>> vectorsToCheck, DmsParameters param)
        {
            // Only the Defined flags of baseVectors change, so the dictionaries can be enumerated
            // while this happens.
            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in baseVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                {
                    foreach (VectorResult pair in stopItem.Value)
                    {
                        // Vectors that are already undefined stay undefined and are not checked.
                        if (pair.Vector.Defined)
                        {
                            bool found = false;
                            bool ignore = true;
                            // ignore stays true when vectorsToCheck has no entry for this text
                            // pair, and then the vector is kept. Otherwise it stays defined only
                            // if some defined check vector IsSimilar to it within MaxDistance.
                            if (vectorsToCheck.ContainsKey(startItem.Key))
                            {
                                if (vectorsToCheck[startItem.Key].ContainsKey(stopItem.Key))
                                {
                                    ignore = false;
                                    foreach (VectorResult check in vectorsToCheck[startItem.Key][stopItem.Key])
                                    {
                                        if (check.Vector.Defined)
                                        {
                                            if (pair.Vector.IsSimilar(param.MaxDistance, check.Vector))
                                                found = true;
                                        }
                                    }
                                }
                            }

                            if (ignore)
                                found = true;

                            // found becomes the new Defined value, so a vector without a similar
                            // counterpart is switched off rather than removed.
                            pair.Vector.Defined = found;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Erstellt von jedem Dokument, was im Backlog liegt, eine Liste an Vektoren, die auf die Schlüsselwörter gezeigt werden.
        /// Danach wird eine Liste an Vektoren erstellt, dessen Element den Median der einzelnen Vektoren zeigt. 
        /// </summary>
        /// <param name="documentsItems">Alle Dokumente, die noch im Blacklog liegen.</param>
        /// <param name="validKeywords">Die Schlüsselwörter, die für den Fingerprint verwendet werden.</param>
        /// <param name="param">Die Param-Einstellungen</param>
        /// <returns>Eine Liste von Vektor Dictionarys. Das Element zeigt auf Schlüsselwörter, die entsprechend auf andere Schlüsselwörter zeigen.</returns>
        public Dictionary<string, Dictionary<string, VectorResult>> CreateMedianVectors(List<OcrItem[]> documentsItems, OcrItem[] validKeywords, DmsParameters param)
        {
            Dictionary<string, Dictionary<string, VectorResult>> lst = new Dictionary<string, Dictionary<string, VectorResult>>();
            VectorResult best;

            // possibleVectors lists the text pairs allowed by the valid keywords; its int values
            // are not used here.
            Dictionary<string, Dictionary<string, int>> possibleVectors = CreatePossibleVectors(validKeywords, param);
            List<Dictionary<string, Dictionary<string, VectorResult>>> documentVectorList = new List<Dictionary<string, Dictionary<string, VectorResult>>>();
            // One vector map per document, holding only the first vector found for each text pair.
            foreach (OcrItem[] documentItems in documentsItems)
            {
                documentVectorList.Add(CreateVectorsForDocument(possibleVectors, documentItems));
            }

            List<VectorResult> foundVectors = new List<VectorResult>();
            // For every allowed text pair, the vectors from all documents that have it are
            // gathered, and BestVector picks the consensus. A pair found in fewer than two
            // documents can never reach a positive match count and is dropped.
            foreach (KeyValuePair<string, Dictionary<string, int>> item in possibleVectors)
            {
                foreach (KeyValuePair<string, int> item2 in item.Value)
                {
                    foundVectors = new List<VectorResult>();
                    foreach (Dictionary<string, Dictionary<string, VectorResult>> dct in documentVectorList)
                    {
                        if (dct.ContainsKey(item.Key))
                        {
                            if (dct[item.Key].ContainsKey(item2.Key))
                            {
                                if (dct[item.Key][item2.Key] != null)
                                {
                                    foundVectors.Add(dct[item.Key][item2.Key]);
                                }
                            }
                        }
                    }

                    // best is null when no vector has enough similar partners; such text pairs are
                    // left out of the fingerprint.
                    best = BestVector(foundVectors, param);
                    if (best != null)
                    {
                        // The result is keyed by the texts of the chosen vector's items. A second
                        // hit on the same key replaces the first and logs an error.
                        if (!lst.ContainsKey(best.StartItem.DmsNormalizedText))
                            lst.Add(best.StartItem.DmsNormalizedText, new Dictionary<string, VectorResult>());
                        if (!lst[best.StartItem.DmsNormalizedText].ContainsKey(best.StopItem.DmsNormalizedText))
                            lst[best.StartItem.DmsNormalizedText].Add(best.StopItem.DmsNormalizedText, best);
                        else
                        {
                            lst[best.StartItem.DmsNormalizedText][best.StopItem.DmsNormalizedText] = best;
                            _log.Error("Ein Vektor wurde doppelt gefunden und in der Liste der Fingerprint-Vektoren ersetzt. Die Logik sollte generell verhindern, dass Vektoren überhaupt doppelt gefunden werden können.");
                        }
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// Erstellt Vektoren aus den relevanten Keywords eines Dokumentes. Dabei werden Vektoren erstellt, 
        /// die die Schlüsselwörter verbinden. Die möglichen Schlüsselwörter hängen von der Parameter-Objekt ab und müssen vor dieser Funktion festgelegt werden.
        /// </summary>
        /// <param name="possibleVectors">Liste der möglichen Vektoren, die auf den Schlüsselwörter zeigen.</param>
        /// <param name="documentItems">Keywords des Dokumentes.</param>
        /// <returns>Liste der Vektoren, die die einzelnen Schlüsselwörter verbinden.</returns>
        private Dictionary<string, Dictionary<string, VectorResult>> CreateVectorsForDocument(Dictionary<string, Dictionary<string, int>> possibleVectors, OcrItem[] documentItems)
        {
            // Only texts present in possibleVectors are paired, and only the first item pair per
            // text pair is stored. The order of documentItems therefore decides which occurrence
            // of a repeated text is used.
            Dictionary<string, Dictionary<string, VectorResult>> result = new Dictionary<string, Dictionary<string, VectorResult>>();
            foreach (OcrItem key in documentItems)
            {
                if (possibleVectors.ContainsKey(key.DmsNormalizedText))
                {
                    foreach (OcrItem otherKey in documentItems)
                    {
                        if (key != otherKey)
                        {
                            if (possibleVectors[key.DmsNormalizedText].ContainsKey(otherKey.DmsNormalizedText))
                            {
                                if (!result.ContainsKey(key.DmsNormalizedText))
                                    result.Add(key.DmsNormalizedText, new Dictionary<string, VectorResult>());
                                // The vector points from key to otherKey: (100, 50) to (180, 90)
                                // gives (80, 40), constructed with true.
                                if (!result[key.DmsNormalizedText].ContainsKey(otherKey.DmsNormalizedText))
                                    result[key.DmsNormalizedText].Add(otherKey.DmsNormalizedText, new VectorResult(new Vector(otherKey.Region.X - key.Region.X, otherKey.Region.Y - key.Region.Y, true), key, otherKey, false));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Liste an Vektoren, die auf die Schlüsselwörter zeigen. Dabei wird eine dupllizierte Liste zurückgegeben, in der ein doppelter Index eine Übereinstimmung
        /// mit einem bestimmten Schlüsselwort hat. Ein doppelter Index repräsentiert den Start- und den Stopppunkt eines Vektors.
        /// </summary>
        /// <param name="validKeywords">Die Schlüsselwörter, die genutzt werden dürfen.</param>
        /// <param name="param">Die Paramter-Einstellungen für das Matching.</param>
        /// <returns>Eine doppelte Liste, in der jeder Index eine Übereinstimmung mit einem Schlüsselwort hat.</returns>
        private Dictionary<string, Dictionary<string, int>> CreatePossibleVectors(OcrItem[] validKeywords, DmsParameters param)
        {
            // The int values are placeholders set to 0; callers use only the key structure.
            Dictionary<string, Dictionary<string, int>> dict = new Dictionary<string, Dictionary<string, int>>();
            bool add = true;

            foreach (OcrItem item in validKeywords)
            {
                foreach (OcrItem item2 in validKeywords)
                {
                    if (item != item2)
                    {
                        add = true;
                        // With RemoveBackVectors set, a pair whose reverse text pair is already
                        // present is left out, so for texts A and B only A→B is kept.
                        if (dict.ContainsKey(item2.DmsNormalizedText))
                        {
                            if (dict[item2.DmsNormalizedText].ContainsKey(item.DmsNormalizedText))
                            {
                                if (param.RemoveBackVectors)
                                    add = false;
                            }
                        }
                    }

                    if (add)
                    {
                        // Creates the inner dictionary on first use and adds each allowed stop
                        // text once.
                        if (!dict.ContainsKey(item.DmsNormalizedText))
                            dict.Add(item.DmsNormalizedText, new Dictionary<string, int>());

                        if (!dict[item.DmsNormalizedText].ContainsKey(item2.DmsNormalizedText))
                            dict[item.DmsNormalizedText].Add(item2.DmsNormalizedText, 0);
                    }
                }
            }


            return dict;
        }

        /// <summary>
        /// Erstellt aus den Keywords aus dem Validate-Test die Vektoren, die die Keywords verbinden und gibt diese zurück.
        /// </summary>
        /// <param name="items">Die Keywords, die aus dem Document im gematchten Directory stammen.</param>
        /// <param name="param">Die DMS-Parameter</param>
        /// <returns>Liste der Vektoren, die die Keywords verbinden</returns>
        public Dictionary<string, Dictionary<string, VectorResult>> CreateVectors(OcrItem[] items, DmsParameters param)
        {
            // One vector per text pair. Dictionary.Add throws ArgumentException if two items share
            // a normalized text, so the items must have distinct texts.
            Dictionary<string, Dictionary<string, VectorResult>> result = new Dictionary<string, Dictionary<string, VectorResult>>();
            foreach (OcrItem currentItem in items)
            {
                foreach (OcrItem itemForVector in items)
                {
                    if (currentItem == itemForVector)
                    {
                        if (!result.ContainsKey(currentItem.DmsNormalizedText))
                        {
                            result.Add(currentItem.DmsNormalizedText, new Dictionary<string, VectorResult>());
                        }

                        // The self-pair entry gets a zero vector built with false.
                        result[currentItem.DmsNormalizedText].Add(itemForVector.DmsNormalizedText, new VectorResult(new Vector(0, 0, false), currentItem, itemForVector, false));
                    }
                    else
                    {
                        // counted is false when RemoveBackVectors is set and the reverse text pair
                        // exists, i.e. for the second direction of each pair.
                        bool counted = true;
                        if (param.RemoveBackVectors)
                        {
                            if (result.ContainsKey(itemForVector.DmsNormalizedText))
                            {
                                if (result[itemForVector.DmsNormalizedText].ContainsKey(currentItem.DmsNormalizedText))
                                    counted = false;
                            }
                        }

                        if (!result.ContainsKey(currentItem.DmsNormalizedText))
                        {
                            result.Add(currentItem.DmsNormalizedText, new Dictionary<string, VectorResult>());
                        }


                        // Offset from currentItem to itemForVector, e.g. (100, 50) to (180, 90)
                        // gives (80, 40), with counted as the third constructor argument.
                        result[currentItem.DmsNormalizedText].Add(itemForVector.DmsNormalizedText, new VectorResult(new Vector(itemForVector.Region.X - currentItem.Region.X, itemForVector.Region.Y - currentItem.Region.Y, counted), currentItem, itemForVector, false));
                        // Distinct items at the same position give a zero vector, which is then
                        // marked undefined.
                        if ((result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Vector.X == 0 && result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Vector.Y == 0) || result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Vector.Length == 0)
                            result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Vector.Defined = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Erstellt die Vektoren-Liste eines Dictionarys anhand der OcrIems, die übergeben werden.
        /// </summary>
        /// <param name="items">Alle OcrItems, die in einer Dictionary-List vorhanden sind.</param>
        /// <param name="param">Die Parameter-Einstellungen.</param>
        /// <returns>Vektoren, die zwischen den OcrItems bestehen.</returns>
        public Dictionary<string, Dictionary<string, List<VectorResult>>> CreateVectorLists(Dictionary<string, OcrItem[]> items, DmsParameters param)
        {
            // Every item of every group is paired with every item of every group, itself included,
            // so n items in all give n² vectors. 3 items give 9, of which the 3 self-pairs are
            // undefined.
            Dictionary<string, Dictionary<string, List<VectorResult>>> result = new Dictionary<string, Dictionary<string, List<VectorResult>>>();


            foreach (OcrItem[] kvp in items.Values)
            {
                foreach (OcrItem currentItem in kvp)
                {
                    foreach (OcrItem[] kvp2 in items.Values)
                    {
                        foreach (OcrItem itemForVector in kvp2)
                        {
                            if (!result.ContainsKey(currentItem.DmsNormalizedText))
                            {
                                result.Add(currentItem.DmsNormalizedText, new Dictionary<string, List<VectorResult>>());
                            }

                            if (!result[currentItem.DmsNormalizedText].ContainsKey(itemForVector.DmsNormalizedText))
                            {
                                result[currentItem.DmsNormalizedText].Add(itemForVector.DmsNormalizedText, new List<VectorResult>());
                            }

                            // Built as defined first; the two checks below switch off self-pairs
                            // and zero-length vectors.
                            Vector v = new Vector(itemForVector.Region.X - currentItem.Region.X, itemForVector.Region.Y - currentItem.Region.Y, true);
                            if (currentItem == itemForVector)
                                v.Defined = false;

                            if (v.X == 0 && v.Y == 0 || v.Length == 0)
                                v.Defined = false;

                            result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Add(
                                new VectorResult(v, currentItem, itemForVector, false));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Erstellt die Vektoren-Liste einer OcrItems-Liste.
        /// </summary>
        /// <param name="items">Die Liste der OcrIems</param>
        /// <param name="param">DIe Paramter-Einstellungen.</param>
        /// <returns>Vektoren zwischen den OcrItems.</returns>
        public Dictionary<string, Dictionary<string, List<VectorResult>>> CreateVectorLists(OcrItem[] items, DmsParameters param)
        {
            // Same as the dictionary overload but over a flat array; n items give n² vectors.
            Dictionary<string, Dictionary<string, List<VectorResult>>> result = new Dictionary<string, Dictionary<string, List<VectorResult>>>();
            Vector v;
            foreach (OcrItem currentItem in items)
            {
                foreach (OcrItem itemForVector in items)
                {
                    if (!result.ContainsKey(currentItem.DmsNormalizedText))
                    {
                        result.Add(currentItem.DmsNormalizedText, new Dictionary<string, List<VectorResult>>());
                    }

                    if (!result[currentItem.DmsNormalizedText].ContainsKey(itemForVector.DmsNormalizedText))
                    {
                        result[currentItem.DmsNormalizedText].Add(itemForVector.DmsNormalizedText, new List<VectorResult>());
                    }

                    // Vector from currentItem to itemForVector.
                    v = new Vector(itemForVector.Region.X - currentItem.Region.X, itemForVector.Region.Y - currentItem.Region.Y, true);
                    if (currentItem == itemForVector)
                        v.Defined = false;

                    // Items at the same position, including an item paired with itself, give
                    // undefined vectors that are still stored.
                    if ((v.X == 0 && v.Y == 0) || v.Length == 0)
                        v.Defined = false;

                    result[currentItem.DmsNormalizedText][itemForVector.DmsNormalizedText].Add(
                        new VectorResult(v, currentItem, itemForVector, false));
                }
            }

            return result;
        }

        /// <summary>
        /// Löscht die fehlsamen LineGroups, die auf vorhandene Keywords nicht die Rahmenkriterien entspricht.
        /// </summary>
        /// <param name="lineGroups">Die Linegroups, die bearbeitet werden sollen</param>
        /// <param name="validKeywords">Die vorhandenen Keywords, die noch im List im Bearbeitungsvorgang stecken</param>
        /// <param name="param">Die Parameter-Einstellung</param>
        public void DeleteFaultyLineGroups(List<LineGroup> lineGroups, OcrItem[] validKeywords, DmsParameters param)
        {
            // groupKeywordsWithDelete is reset for each group but builds up over that group's
            // items. sameLineKeywords is created once for all groups.
            List<OcrItem> groupKeywordsWithDelete = new List<OcrItem>();
            List<OcrItem> keywordsToRemove = new List<OcrItem>();

            List<OcrItem> sameLineKeywords = new List<OcrItem>();
            OcrItem firstKeyword = null;

            // toRemove pairs a fresh copy of a group's items with the items to strip from it.
            // Copies are used, so lineGroup.GroupItems itself is not changed.
            Dictionary<List<OcrItem>, List<OcrItem>> toRemove = new Dictionary<List<OcrItem>, List<OcrItem>>();
            List<LineGroup> finalLineGoups = new List<LineGroup>();
            foreach (LineGroup lineGroup in lineGroups)
            {
                groupKeywordsWithDelete = new List<OcrItem>();
                foreach (OcrItem subItem in lineGroup.GroupItems)
                {

                    foreach (OcrItem keyword in validKeywords)
                    {
                        // Collects every valid keyword that IsSameKeyword accepts for this group
                        // item.
                        if (IsSameKeyword(subItem, keyword, param))
                            groupKeywordsWithDelete.Add(keyword);
                    }


                    // Once at least two valid keywords correspond to the group, the first is taken
                    // as reference, and the others that are not within MaxDistanceLineY of it are
                    // gathered.
                    if (groupKeywordsWithDelete.Count > 1)
                    {
                        firstKeyword = groupKeywordsWithDelete[0];
                        groupKeywordsWithDelete.Remove(firstKeyword);

                        foreach (OcrItem item in groupKeywordsWithDelete)
                        {
                            if (!IsInLineWith(firstKeyword, item, param.MaxDistanceLineY))
                                sameLineKeywords.Add(item);
                        }

                        if (sameLineKeywords.Count - 1 == groupKeywordsWithDelete.Count)
                            sameLineKeywords.Add(firstKeyword);

                        if (sameLineKeywords.Count > 0)
                        {
                            keywordsToRemove = new List<OcrItem>();
                            // Every group item that matches a gathered keyword through
                            // IsSameKeyword is marked for removal.
                            foreach (OcrItem foundItem in sameLineKeywords)
                            {
                                foreach (OcrItem row in lineGroup.GroupItems)
                                {
                                    if (IsSameKeyword(foundItem, row, param))
                                        keywordsToRemove.Add(row);
                                }
                            }

                            toRemove.Add(lineGroup.GroupItems.ToList(), keywordsToRemove);
                        }
                    }

                }

            }

            // Each copied group loses its marked items. A copy with items left becomes a new
            // LineGroup in finalLineGoups; an emptied one is dropped.
            foreach (KeyValuePair<List<OcrItem>, List<OcrItem>> kvp in toRemove)
            {
                foreach (OcrItem item in kvp.Value)
                {
                    kvp.Key.Remove(item);
                }



                if (kvp.Key.Count > 0)
                    finalLineGoups.Add(new LineGroup(kvp.Key.ToArray()));
            }



            lineGroups = finalLineGoups;
        }

        /// <summary>
        /// Löscht die fehlsamen ColoumnGroups, die auf vorhandene Keywords nicht die Rahmenkriterien entspricht.
        /// </summary>
        /// <param name="coloumnGroups">Die ColoumnGroups, die bearbeitet werden sollen</param>
        /// <param name="validKeywords">Die vorhandenen Keywords, die noch im List im Bearbeitungsvorgang stecken</param>
        /// <param name="param">Die Parameter-Einstellung</param>
        public void DeleteFaultyColoumnGroups(List<ColoumnGroup> coloumnGroups, OcrItem[] validKeywords, DmsParameters param)
        {
            // Column counterpart of DeleteFaultyLineGroups; the same list-reuse pattern applies.
            List<OcrItem> groupKeywordsWithDelete = new List<OcrItem>();
            List<OcrItem> keywordsToRemove = new List<OcrItem>();

            List<OcrItem> sameColoumnKeywords = new List<OcrItem>();
            OcrItem firstKeyword = null;

            // Pairs copies of group items with the items to strip from them; the groups themselves
            // stay untouched.
            Dictionary<List<OcrItem>, List<OcrItem>> toRemove = new Dictionary<List<OcrItem>, List<OcrItem>>();
            List<ColoumnGroup> finalColoumnGoups = new List<ColoumnGroup>();
            foreach (ColoumnGroup lineGroup in coloumnGroups)
            {
                groupKeywordsWithDelete = new List<OcrItem>();
                foreach (OcrItem subItem in lineGroup.GroupItems)
                {

                    foreach (OcrItem keyword in validKeywords)
                    {
                        if (IsSameKeyword(subItem, keyword, param))
                            groupKeywordsWithDelete.Add(keyword);
                    }


                    // With at least two matching valid keywords, those outside MaxDistanceColoumnX
                    // of the first are gathered.
                    if (groupKeywordsWithDelete.Count > 1)
                    {
                        firstKeyword = groupKeywordsWithDelete[0];
                        groupKeywordsWithDelete.Remove(firstKeyword);

                        foreach (OcrItem item in groupKeywordsWithDelete)
                        {
                            if (!IsInColoumnWith(firstKeyword, item, param.MaxDistanceColoumnX))
                                sameColoumnKeywords.Add(item);
                        }

                        if (sameColoumnKeywords.Count - 1 == groupKeywordsWithDelete.Count)
                            sameColoumnKeywords.Add(firstKeyword);

                        if (sameColoumnKeywords.Count > 0)
                        {
                            keywordsToRemove = new List<OcrItem>();
                            foreach (OcrItem foundItem in sameColoumnKeywords)
                            {
                                foreach (OcrItem row in lineGroup.GroupItems)
                                {
                                    if (IsSameKeyword(foundItem, row, param))
                                        keywordsToRemove.Add(row);
                                }
                            }

                            toRemove.Add(lineGroup.GroupItems.ToList(), keywordsToRemove);
                        }
                    }

                }

            }

            // Strips marked items from each copy and wraps the non-empty copies in new
            // ColoumnGroup objects.
            foreach (KeyValuePair<List<OcrItem>, List<OcrItem>> kvp in toRemove)
            {
                foreach (OcrItem item in kvp.Value)
                {
                    kvp.Key.Remove(item);
                }



                if (kvp.Key.Count > 0)
                    finalColoumnGoups.Add(new ColoumnGroup(kvp.Key.ToArray()));
            }

            coloumnGroups = finalColoumnGoups;

        }

        /// <summary>
        /// Fasst alle Keywords, die in einer Spalte liegen, zu Gruppen zusammen.
        /// </summary>
        /// <param name="validKeywords">Die Keywords, die gruppiert werden sollen</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <returns>Die gefundenen Spalten-Gruppen</returns>
        public List<OcrItem[]> GetColoumnGroups(OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem[]> result = new List<OcrItem[]>();
            // remaining is a copy, so validKeywords is not changed.
            List<OcrItem> remaining = new List<OcrItem>(validKeywords);
            List<OcrItem> group;
            OcrItem first = null;

            while (remaining.Count > 0)
            {
                group = new List<OcrItem>();
                // The first remaining item is the anchor, and membership is measured only against
                // it, not by chains. With MaxDistanceColoumnX 20 and the anchor at X=100, an item
                // at 115 joins but one at 125 does not, even if it lies near 115.
                first = remaining[0];
                remaining.Remove(first);
                group.Add(first);

                foreach (OcrItem item in remaining)
                {
                    if (IsInColoumnWith(item, first, param.MaxDistanceColoumnX))
                        group.Add(item);
                }

                // A group needs at least two items. A lone anchor has already been removed and is
                // simply dropped, so keywords without a column partner are missing from the
                // result. Members are removed after the loop because remaining cannot change while
                // it is enumerated.
                if (group.Count > 1)
                {
                    foreach (OcrItem item in group)
                    {
                        remaining.Remove(item);
                    }

                    result.Add(group.ToArray());
                }
            }

            // Each keyword ends up in at most one group.
            return result;
        }

        /// <summary>
        /// Fasst alle Keywords, die in einer Zeile liegen, zu Gruppen zusammen.
        /// </summary>
        /// <param name="validKeywords">Die Keywords, die gruppiert werden sollen</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <returns>Die gefundenen Zeilen-Gruppen</returns>
        public List<OcrItem[]> GetLineGroups(OcrItem[] validKeywords, DmsParameters param)
        {
            List<OcrItem[]> result = new List<OcrItem[]>();
            // Copies the keywords so the input array is not changed.
            List<OcrItem> remaining = new List<OcrItem>(validKeywords);
            List<OcrItem> group;
            OcrItem first = null;

            while (remaining.Count > 0)
            {
                group = new List<OcrItem>();
                // The anchor decides the line: only items whose Y lies strictly within
                // MaxDistanceLineY of it join. Anchor Y=200 with tolerance 10 accepts 205 and
                // rejects 210.
                first = remaining[0];
                remaining.Remove(first);
                group.Add(first);

                foreach (OcrItem item in remaining)
                {
                    if (IsInLineWith(item, first, param.MaxDistanceLineY))
                        group.Add(item);
                }

                // Only groups of two or more are kept and their members removed; a lone anchor is
                // dropped.
                if (group.Count > 1)
                {
                    foreach (OcrItem item in group)
                    {
                        remaining.Remove(item);
                    }

                    result.Add(group.ToArray());
                }
            }

            return result;
        }

        /// <summary>
        /// Bestimmt die Seiten, auf denen das Dokument erkannt wurde, und setzt sie im Ergebnis.
        /// </summary>
        /// <param name="result">Das Ergebnis, in das die Seiten eingetragen werden</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        internal void GetPages(DmsMatchingResult result, DmsParameters param)
        {
            // Pages is replaced on every call; each page number is added once, in the order first
            // met.
            result.Pages = new List<int>();

            switch (param.PageMatching)
            {
                // Keyword mode takes the page of every equal item; null item arrays are skipped.
                case DmsParameters.PageMatchingMethod.Keywords:
                    if (result.EqualItems != null)
                    {
                        foreach (KeyValuePair<string, OcrItem[]> equalItem in result.EqualItems)
                        {
                            if (equalItem.Value != null)
                            {
                                foreach (OcrItem item in equalItem.Value)
                                {
                                    if (!result.Pages.Contains(item.Page))
                                        result.Pages.Add(item.Page);
                                }
                            }
                        }
                    }
                    break;
                case DmsParameters.PageMatchingMethod.Vectors:
                    // Vector mode reads the unscaled vectors and relations unless
                    // MatchAfterScaling is set, in which case the scaled ones are used. Relation
                    // pages are only available on a DmsMatchingResultV2.
                    if (!result.MatchAfterScaling)
                    {
                        AddVectorPages(result, result.SimilarVectors);

                        DmsMatchingResultV2 resultV2 = result as DmsMatchingResultV2;
                        if (resultV2 != null)
                        {
                            AddRelationPages(result, resultV2.FoundXRelations);
                            AddRelationPages(result, resultV2.FoundYRelations);
                        }
                    }
                    else
                    {
                        AddVectorPages(result, result.SimilarVectorsAfterScaling);

                        DmsMatchingResultV2 resultV2 = result as DmsMatchingResultV2;
                        if (resultV2 != null)
                        {
                            AddRelationPages(result, resultV2.FoundXRelationsAfterScaling);
                            AddRelationPages(result, resultV2.FoundYRelationsAfterScaling);
                        }
                    }
                    break;
                default:
                    // Any other PageMatchingMethod value throws, leaving Pages empty.
                    throw new NotImplementedException("Matching-Methode ist nicht bekannt.");
            }
        }

        /// <summary>
        /// Trägt die Seiten aller definierten Vektoren in das Ergebnis ein.
        /// </summary>
        private void AddVectorPages(DmsMatchingResult result, Dictionary<string, Dictionary<string, List<VectorResult>>> vectors)
        {
            // A null map adds nothing.
            if (vectors == null)
                return;

            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> startItem in vectors)
            {
                if (startItem.Value != null)
                {
                    foreach (KeyValuePair<string, List<VectorResult>> stopItem in startItem.Value)
                    {
                        foreach (VectorResult vector in stopItem.Value)
                        {
                            // Only defined vectors contribute; both the start and the stop item
                            // add their page.
                            if (vector.Vector.Defined)
                            {
                                if (!result.Pages.Contains(vector.StartItem.Page))
                                    result.Pages.Add(vector.StartItem.Page);
                                if (!result.Pages.Contains(vector.StopItem.Page))
                                    result.Pages.Add(vector.StopItem.Page);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trägt die Seiten aller gefundenen Relationen in das Ergebnis ein.
        /// </summary>
        private void AddRelationPages(DmsMatchingResult result, Dictionary<string, Dictionary<string, List<RelationResult>>> relations)
        {
            // A null map adds nothing; null inner lists are skipped as well.
            if (relations == null)
                return;

            foreach (KeyValuePair<string, Dictionary<string, List<RelationResult>>> startItem in relations)
            {
                if (startItem.Value != null)
                {
                    foreach (KeyValuePair<string, List<RelationResult>> stopItem in startItem.Value)
                    {
                        if (stopItem.Value != null)
                        {
                            // Every relation counts, and From and To each add their page once.
                            foreach (RelationResult relation in stopItem.Value)
                            {
                                if (!result.Pages.Contains(relation.From.Page))
                                    result.Pages.Add(relation.From.Page);
                                if (!result.Pages.Contains(relation.To.Page))
                                    result.Pages.Add(relation.To.Page);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sucht alle OcrItems des Dokumentes, deren normalisierte Keywords auch im Fingerprint vorkommen.
        /// </summary>
        /// <param name="documentItems">Alle normalisierten OcrItems aus dem eingelesenen Dokument</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <param name="fp">Der Fingerprint</param>
        /// <returns>Die gefundenen OcrItems, gruppiert nach dem normalisierten Keyword</returns>
        public Dictionary<string, OcrItem[]> GetEqualItems(OcrItem[] documentItems, IDmsParameters param, DmsVectorFingerprintV2 fp)
        {
            List<OcrItem> found = new List<OcrItem>();
            DmsParametersV2 used = (DmsParametersV2)param;
            // Collects the normalized text of every document item as the sort key.
            List<string> keys = new List<string>();

            foreach (OcrItem item in documentItems)
            {
                keys.Add(item.DmsNormalizedText);
            }

            //Die OcrItems werden nach ihren normalisierten Keywords sortiert, damit binär gesucht werden kann.
            string[] sortedKeys = keys.ToArray();
            // Array.Sort with a key array sorts documentItems in place together with sortedKeys.
            // The caller's array is reordered, and index i of sortedKeys belongs to
            // documentItems[i].
            Array.Sort(sortedKeys, documentItems);
            int index = -1;

            // MinPoints 0 means exact matching; any other value uses the Levenshtein helper.
            if (used.MinPoints == 0)
            {
                if (used.IgnoreCase)
                {
                    List<string> lowerKeys = new List<string>();
                    foreach (string key in sortedKeys)
                    {
                        lowerKeys.Add(key.ToLower());
                    }

                    string[] lowerKeyArray = lowerKeys.ToArray();
                    // Each entry of the fingerprint's LowerCase list is normalized with the same
                    // parameters before it is compared.
                    foreach (string keyword in fp.LowerCase)
                    {
                        string normalized = Normalizer.NormalizeKeyword(keyword, used);
                        // With GetFirst, a binary search takes one item per keyword.
                        // Array.BinarySearch returns some matching index, not necessarily the
                        // first of several equal keys, and the Equals check confirms the hit.
                        if (used.GetFirst)
                        {
                            index = Array.BinarySearch(lowerKeyArray, normalized);
                            if (index >= 0 && documentItems[index].DmsNormalizedText.ToLower().Equals(normalized))
                                found.Add(documentItems[index]);
                        }
                        else
                        {
                            // Without GetFirst, every item with the keyword's text is collected,
                            // so repeated texts bring all their occurrences.
                            foreach (OcrItem item in documentItems)
                            {
                                if (item.DmsNormalizedText.ToLower().Equals(normalized))
                                    found.Add(item);
                            }
                        }
                    }
                }
                else
                {
                    foreach (string keyword in fp.Keywords)
                    {
                        string normalized = Normalizer.NormalizeKeyword(keyword, used);
                        if (used.GetFirst)
                        {
                            // Case-sensitive binary search over the sorted original texts; a
                            // negative index means the keyword is absent.
                            index = Array.BinarySearch(sortedKeys, normalized);
                            if (index >= 0 && documentItems[index].DmsNormalizedText.Equals(normalized))
                                found.Add(documentItems[index]);
                        }
                        else
                        {
                            // Case-sensitive full scan used when GetFirst is off.
                            foreach (OcrItem item in documentItems)
                            {
                                if (item.DmsNormalizedText.Equals(normalized))
                                    found.Add(item);
                            }
                        }
                    }
                }
            }
            else
            {
                // Levenshtein mode checks every document item against every keyword, so an item
                // matching two keywords is added twice.
                foreach (string keyword in fp.Keywords)
                {
                    string normalized = Normalizer.NormalizeKeyword(keyword, param);
                    foreach (OcrItem item in documentItems)
                    {
                        if (StringExtensions.AreWordsEqualByLevenshtein(normalized, item.DmsNormalizedText, used.MinPoints, used.IgnoreCase))
                            found.Add(item);
                    }
                }
            }

            // Items are grouped by their own normalized text, so in Levenshtein mode the keys are
            // the document's spellings, not the fingerprint keywords.
            Dictionary<string, OcrItem[]> result = new Dictionary<string, OcrItem[]>();
            foreach (IGrouping<string, OcrItem> group in found.GroupBy(item => item.DmsNormalizedText))
            {
                result.Add(group.Key, group.ToArray());
            }

            return result;
        }

        /// <summary>
        /// Bestimmt aus den gefundenen Vektoren den Vektor, der mit den meisten anderen Vektoren übereinstimmt.
        /// Gibt es mehrere gleich gute Vektoren, wird deren Median verwendet.
        /// </summary>
        /// <param name="foundVectors">Die Vektoren aus den einzelnen Dokumenten</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <returns>Der beste Vektor oder NULL, wenn die Mindestanzahl an Übereinstimmungen nicht erreicht wird</returns>
        private VectorResult BestVector(List<VectorResult> foundVectors, DmsParameters param)
        {
            List<int> matchCounts = new List<int>();
            List<VectorResult> bestVectors = new List<VectorResult>();
            int count = 0;

            // For each vector, counts how many of the others IsSimilar within MaxDistance; this
            // costs n² comparisons.
            foreach (VectorResult vector in foundVectors)
            {
                count = 0;
                foreach (VectorResult other in foundVectors)
                {
                    if (vector != other)
                    {
                        if (vector.Vector.IsSimilar(param.MaxDistance, other.Vector))
                            count++;
                    }
                }

                matchCounts.Add(count);
            }

            int maxCount = 0;
            foreach (int matchCount in matchCounts)
            {
                if (matchCount > maxCount)
                    maxCount = matchCount;
            }

            // The best count must reach MinMatchCountForVectors and be above 0. A single vector,
            // or vectors that are all dissimilar, give null.
            if (maxCount < param.MinMatchCountForVectors || maxCount == 0)
                return null;

            // All vectors sharing the best count are collected. Counts [3, 3, 1, 3] keep entries
            // 0, 1 and 3.
            for (int i = 0; i < matchCounts.Count; i++)
            {
                if (matchCounts[i] == maxCount)
                    bestVectors.Add(foundVectors[i]);
            }

            if (bestVectors.Count == 1)
                return bestVectors[0];

            List<Vector> vectors = new List<Vector>();
            foreach (VectorResult vector in bestVectors)
            {
                vectors.Add(vector.Vector);
            }

            // Ties are merged into their median vector, which takes its start and stop items and
            // IsCounted from the first tied entry.
            return new VectorResult(Vector.GetMedian(vectors), bestVectors[0].StartItem, bestVectors[0].StopItem, bestVectors[0].IsCounted);
        }

        /// <summary>
        /// Prüft, ob die gefundenen OcrItems in der gleichen Reihenfolge vorliegen wie die originalen OcrItems.
        /// Kommt ein Keyword mehrfach vor, wird das Item verwendet, das der originalen Position am nächsten liegt.
        /// </summary>
        /// <param name="originalOrder">Die originale Reihenfolge</param>
        /// <param name="foundOrder">Die gefundene Reihenfolge</param>
        /// <returns>TRUE, wenn die Reihenfolge übereinstimmt</returns>
        public bool IsInOrder(List<OcrItem> originalOrder, List<OcrItem> foundOrder)
        {
            int lastIndex = -1;
            int index = 0;
            List<OcrItem> candidates = new List<OcrItem>();
            List<int> candidateIndices = new List<int>();
            double distance = 0;
            double bestDistance = 0;
            int bestIndex = 0;

            // Null lists count as in order.
            if (originalOrder != null && foundOrder != null)
            {
                // Each original item is looked up in foundOrder by equal normalized text.
                // Originals without a candidate are skipped, so missing items never make the check
                // fail.
                foreach (OcrItem original in originalOrder)
                {
                    candidates = new List<OcrItem>();
                    candidateIndices = new List<int>();
                    index = -1;

                    foreach (OcrItem found in foundOrder)
                    {
                        index++;
                        if (original.DmsNormalizedText == found.DmsNormalizedText)
                        {
                            candidateIndices.Add(index);
                            candidates.Add(found);
                        }
                    }

                    // The chosen position must lie strictly after the previous one. Positions 0,
                    // 2, 1 fail at the third item.
                    if (candidates.Count == 1)
                    {
                        if (candidateIndices[0] <= lastIndex)
                            return false;

                        lastIndex = candidateIndices[0];
                    }

                    if (candidates.Count > 1)
                    {
                        // With several candidates, the one nearest the original by Manhattan
                        // distance |dx| + |dy| is used, and ties keep the earlier candidate.
                        // Original (100, 50) against (110, 50) and (100, 80) gives distances 10
                        // and 30, so the first wins.
                        bestDistance = Math.Abs(original.Region.X - candidates[0].Region.X) + Math.Abs(original.Region.Y - candidates[0].Region.Y);
                        bestIndex = candidateIndices[0];
                        for (int i = 0; i < candidates.Count; i++)
                        {
                            distance = Math.Abs(original.Region.X - candidates[i].Region.X) + Math.Abs(original.Region.Y - candidates[i].Region.Y);
                            if (distance < bestDistance)
                            {
                                bestDistance = distance;
                                bestIndex = candidateIndices[i];
                            }
                        }

                        if (bestIndex <= lastIndex)
                            return false;

                        lastIndex = bestIndex;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Ordnet die OcrItems einer Gruppe nach ihrem normalisierten Keyword in Listen an.
        /// </summary>
        /// <param name="groupList">Die OcrItems der Gruppe</param>
        /// <returns>Listen von OcrItems mit gleichem Keyword</returns>
        private List<List<OcrItem>> SortByKeyword(List<OcrItem> groupList)
        {
            List<List<OcrItem>> result = new List<List<OcrItem>>();
            OcrItem first;
            List<OcrItem> remaining = new List<OcrItem>();
            remaining.AddRange(groupList);
            List<OcrItem> sameKeyword = new List<OcrItem>();

            // Each round takes the first remaining item and collects later items with the same
            // text, but removes only that first item from remaining. A repeated text thus gives
            // one bucket per occurrence: A1, B, A2 give [A1, A2], [B], [A2].
            while (remaining.Count > 0)
            {
                first = remaining[0];
                remaining.Remove(remaining[0]);
                sameKeyword = new List<OcrItem>();
                sameKeyword.Add(first);

                foreach (OcrItem item in remaining)
                {
                    if (item.DmsNormalizedText == first.DmsNormalizedText)
                    {
                        sameKeyword.Add(item);
                    }
                }

                result.Add(sameKeyword);
            }

            return result;
        }

        /// <summary>
        /// Liefert die längste Gruppe von OcrItems, die in einer Zeile bzw. Spalte liegen.
        /// </summary>
        /// <param name="line">TRUE für Zeilen, FALSE für Spalten</param>
        /// <param name="groupItems">Die nach Keywords sortierten OcrItems</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <returns>Die längste Gruppe oder NULL, wenn keine Gruppe gefunden wurde</returns>
        public List<OcrItem> LongestGroup(bool line, List<List<OcrItem>> groupItems, DmsParameters param)
        {
            List<OcrItem> longest = null;
            List<List<OcrItem>> remaining = new List<List<OcrItem>>();

            // Works on copies, so the caller's lists are not emptied.
            foreach (List<OcrItem> group in groupItems)
            {
                List<OcrItem> copy = new List<OcrItem>();
                foreach (OcrItem item in group)
                {
                    copy.Add(item);
                }

                remaining.Add(copy);
            }

            List<List<OcrItem>> foundGroups = new List<List<OcrItem>>();
            List<OcrItem> currentGroup = new List<OcrItem>();

            // Every item of every list becomes a start once. Its group is the start plus every
            // item still in any list within the tolerance, including items left in the start's own
            // list.
            while (remaining.Count > 0)
            {
                List<OcrItem> current = remaining[0];
                while (current.Count > 0)
                {
                    OcrItem start = current[0];
                    currentGroup = new List<OcrItem>();
                    currentGroup.Add(start);
                    current.Remove(start);

                    foreach (List<OcrItem> other in remaining)
                    {
                        foreach (OcrItem item in other)
                        {
                            // line picks the Y test against MaxDistanceLineY; otherwise the X test
                            // against MaxDistanceColoumnX is used.
                            if (line)
                            {
                                if (IsInLineWith(start, item, param.MaxDistanceLineY))
                                    currentGroup.Add(item);
                            }
                            else
                            {
                                if (IsInColoumnWith(start, item, param.MaxDistanceColoumnX))
                                    currentGroup.Add(item);
                            }
                        }
                    }

                    // A start without partners forms no group.
                    if (currentGroup.Count > 1)
                        foundGroups.Add(currentGroup);
                }

                remaining.Remove(current);
            }

            // The first group of the largest size wins; null when no start found a partner.
            if (foundGroups.Count > 0)
            {
                longest = foundGroups[0];
                foreach (List<OcrItem> group in foundGroups)
                {
                    if (group.Count > longest.Count)
                        longest = group;
                }
            }

            return longest;
        }

        /// <summary>
        /// Prüft, ob zwei OcrItems im Rahmen der Parameter die gleiche Region haben.
        /// </summary>
        /// <param name="keywordRegion">Das OcrItem mit der Region des Keywords</param>
        /// <param name="compareTo">Das OcrItem, mit dem verglichen wird</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <returns>TRUE, wenn Größe und Position nur im erlaubten Rahmen abweichen</returns>
        public bool IsSameRegion(OcrItem keywordRegion, OcrItem compareTo, DmsParameters param)
        {
            // Sizes may differ by at most MaxRegionSizeDifference and positions by at most
            // MaxRegionShifting, both inclusive. With a shifting limit of 5, X values 100 and 105
            // still match, 106 does not.
            if (Math.Abs(keywordRegion.Region.Height - compareTo.Region.Height) > param.MaxRegionSizeDifference)
                return false;
            else if (Math.Abs(keywordRegion.Region.Width - compareTo.Region.Width) > param.MaxRegionSizeDifference)
                return false;
            else if (Math.Abs(keywordRegion.Region.X - compareTo.Region.X) > param.MaxRegionShifting)
                return false;
            else if (Math.Abs(keywordRegion.Region.Y - compareTo.Region.Y) > param.MaxRegionShifting)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Prüft, ob zwei OcrItems das gleiche Keyword haben. Im Parameter-Objekt kann man Einstellen, ob Case Sensitive
        /// oder per Levenshtein geprüft werden soll.
        /// </summary>
        /// <param name="keyword">Das Keyword</param>
        /// <param name="compareTo">Das OcrItem, mit dem verglichen wird</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <returns>TRUE, wenn die Keywords gleich sind</returns>
        public bool IsSameKeyword(OcrItem keyword, OcrItem compareTo, DmsParameters param)
        {
            // MinPoints 0 means exact comparison, case-insensitive when IgnoreCase is set;
            // otherwise the Levenshtein helper decides with MinPoints and IgnoreCase.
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
                if (StringExtensions.AreWordsEqualByLevenshtein(keyword.DmsNormalizedText, compareTo.DmsNormalizedText, param.MinPoints, param.IgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Entfernt mehrfach vorkommende Keywords. Ein mehrfaches Keyword bleibt nur erhalten, wenn es auf verschiedenen Seiten
        /// an der gleichen Region vorkommt.
        /// </summary>
        /// <param name="keywords">Die Keywords, die geprüft werden</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        /// <returns>Die bereinigten Keywords</returns>
        public OcrItem[] DeleteDoubletteKeywords(OcrItem[] keywords, DmsParameters param)
        {
            List<OcrItem> result = new List<OcrItem>();
            List<OcrItem> remaining = new List<OcrItem>();
            List<OcrItem> sameKeywords = new List<OcrItem>();
            List<OcrItem> toCompare = new List<OcrItem>();
            List<int> pages = new List<int>();
            OcrItem current = null;
            OcrItem compareItem = null;
            bool samePage = false;
            bool sameRegion = false;

            // Works on a copy, so the input array is not changed.
            foreach (OcrItem keyword in keywords)
            {
                remaining.Add(keyword);
            }

            while (remaining.Count > 0)
            {
                current = remaining[0];
                remaining.Remove(current);
                sameKeywords = new List<OcrItem>();

                // Gathers all later items with the same keyword through IsSameKeyword; a keyword
                // without repeats is kept as it is.
                foreach (OcrItem item in remaining)
                {
                    if (IsSameKeyword(item, current, param))
                        sameKeywords.Add(item);
                }

                if (sameKeywords.Count == 0)
                {
                    result.Add(current);
                }
                else
                {
                    // A repeated keyword survives as one item only if every occurrence is on a
                    // different page and all occurrences pairwise lie in the same region.
                    samePage = false;
                    sameRegion = true;
                    pages.Clear();
                    pages.Add(current.Page);

                    foreach (OcrItem item in sameKeywords)
                    {
                        if (!pages.Contains(item.Page))
                            pages.Add(item.Page);
                        else
                            samePage = true;
                    }

                    toCompare.Clear();
                    compareItem = current;
                    foreach (OcrItem item in sameKeywords)
                    {
                        toCompare.Add(item);
                    }

                    // Pairwise region check: first every repeat against current, then each repeat
                    // against those after it. Three occurrences on pages 1, 2 and 3 at the same
                    // spot keep only current; two on page 1 keep none.
                    while (toCompare.Count > 0)
                    {
                        foreach (OcrItem item in toCompare)
                        {
                            if (!IsSameRegion(item, compareItem, param))
                                sameRegion = false;
                        }

                        compareItem = toCompare[0];
                        toCompare.Remove(compareItem);
                    }

                    if (!samePage && sameRegion)
                    {
                        result.Add(current);
                    }

                    // All repeats leave remaining whatever the outcome, so each keyword is decided
                    // only once.
                    foreach (OcrItem item in sameKeywords)
                    {
                        remaining.Remove(item);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Löscht alle fehlerhaften Vektoren aus dem Dwiegespann. Dabei wird ein Vektor gelöscht, wenn dieser im vergleichten Element nicht vorhanden ist.
        /// So wird auch bei einem Element, bei dem in der vorherigen Liste ein Vektor nicht vorhanden ist, dieser hier auf NULL gesetzt.
        /// Diese einzelnen Daten sind sollen einen Fehlerquote zeigen, in der Stelle nämlich, in der der Vektor nicht mehr vorhanden ist.
        /// Ist die Liste, mit dem verglichen werden soll, leer, so bleiben alle von den Vektoren in der Liste erhalten.
        /// </summary>
        /// <param name="baseVectors">Die Paare, die bereingt werden sollen.</param>
        /// <param name="vectorsToCheck">Die Paare, mit denen verglichen wird.</param>
        /// <param name="param">Die Parametereinstellungen des Matchings</param>
        public void DeleteFaultyVectors(Dictionary<string, Dictionary<string, VectorResult>> baseVectors, Dictionary<string, Dictionary<string, List<VectorResult>>> vectorsToCheck, DmsParameters param)
        {
            // Only Defined flags change, so enumerating baseVectors while doing it is allowed.
            foreach (KeyValuePair<string, Dictionary<string, VectorResult>> startItem in baseVectors)
            {
                foreach (KeyValuePair<string, VectorResult> stopItem in startItem.Value)
                {
                    if (stopItem.Value.Vector.Defined)
                    {
                        bool found = false;
                        // ignore stays true when vectorsToCheck lacks this text pair; the vector
                        // is then kept.
                        bool ignore = true;
                        if (vectorsToCheck.ContainsKey(startItem.Key))
                        {
                            if (vectorsToCheck[startItem.Key].ContainsKey(stopItem.Key))
                            {
                                ignore = false;
                                foreach (VectorResult check in vectorsToCheck[startItem.Key][stopItem.Key])
                                {
                                    if (check.Vector.Defined)
                                    {
                                        if (stopItem.Value.Vector.IsSimilar(param.MaxDistance, check.Vector))
                                            found = true;
                                    }
                                }
                            }
                        }

                        if (ignore)
                            found = true;
                        // The vector stays defined only if a defined check vector IsSimilar within
                        // MaxDistance, or if there was nothing to check against.
                        baseVectors[startItem.Key][stopItem.Key].Vector.Defined = found;
                    }
                }
            }
        }

        /// <summary>
        /// Vergleicht, ob sich 2 OcrItems auf der X-Achse befinden.
        /// </summary>
        /// <param name="groupItem">Repräsentiert eins der OcrItems</param>
        /// <param name="compareTo">Das OcrItem, was verglichen werden soll.</param>
        /// <param name="MaxDistanceLineY">Der eingelesene maximale Wert</param>
        /// <returns>Der Vergleich ob die OcrItems im Rahmen der einzelnen Gruppen liegen.</returns>
        public bool IsInLineWith(OcrItem groupItem, OcrItem compareTo, int MaxDistanceLineY)
        {
            // Strict bound: a Y difference equal to MaxDistanceLineY does not count as the same
            // line.
            if (Math.Abs(groupItem.Region.Y - compareTo.Region.Y) < MaxDistanceLineY)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Vergleicht, ob sich 2 OcrItems auf der Y-Achse befinden.
        /// </summary>
        /// <param name="groupItem">Repräsentiert eins der OcrItems</param>
        /// <param name="compareTo">Das OcrItem, was verglichen werden soll.</param>
        /// <param name="maxDistance">Maximaler Distanzwert</param>
        /// <returns>Der Vergleich ob die OcrItems im Rahmen der einzelnen Gruppen liegen.</returns>
        public bool IsInColoumnWith(OcrItem groupItem, OcrItem compareTo, int maxDistance)
        {
            // Strict bound on the X difference; 100 and 120 with maxDistance 20 are not in one
            // column.
            if (Math.Abs(groupItem.Region.X - compareTo.Region.X) < maxDistance)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the candidate whose difference vector to the fingerprint vector is shortest. A
        /// single candidate is returned without comparison, an empty list gives null, and ties keep
        /// the earlier candidate.
        /// </summary>
        public VectorResult GetBestVectorCandidate(List<VectorResult> candidates, VectorResult vectorFromFp)
        {
            VectorResult best = null;


            if (candidates.Count == 1)
                return candidates[0];


            if (candidates.Count > 0)
            {
                // The first candidate's difference length is the starting best; the loop compares
                // it again harmlessly.
                Vector differenceVector = candidates[0].Vector.GetDifferenceVector(vectorFromFp.Vector);
                best = candidates[0];
                double lastX = differenceVector.Length;

                foreach (VectorResult option in candidates)
                {
                    differenceVector = option.Vector.GetDifferenceVector(vectorFromFp.Vector);
                    if (differenceVector.Length < lastX)
                    {
                        lastX = differenceVector.Length;
                        best = option;
                    }
                }
            }


            return best;


        }

        /// <summary>
        /// Passes the factors through a ScalingCleaner without setting its Interval and returns the
        /// values it accepts.
        /// </summary>
        public List<double> CleanScalingList(List<double> scalingFactors)
        {
            ScalingCleaner cleaner = new ScalingCleaner();

            foreach (double factor in scalingFactors)
            {
                cleaner.Add(factor);
            }

            return cleaner.GetValidValues();



        }

        /// <summary>
        /// Holt sich die Shifting-/Verschiebungs-Konstante aus zwei eingelesenen Bildern.
        /// </summary>
        /// <param name="foundDocumentVectors">Normale Liste aus dem eingelesenen Dokument</param>
        /// <param name="param">Die Parameter-Eigenschaften</param>
        /// <param name="fp">Der Fingerprint, mit dem das Dokument verglichen wird.</param>
        /// <param name="scalingFactor">Der vorher errechnete Scalingfactor</param>
        /// <param name="time">Die Zeit für die Berechnung.</param>
        /// <returns>Die gerundete Verschiebung als Punkt.</returns>
        public Point GetShiftingConstant(Dictionary<string, Dictionary<string, List<VectorResult>>> foundDocumentVectors, DmsParametersV2 param, DmsVectorFingerprintV2 fp, double scalingFactor, out long time)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            Point result = new Point();




            // Every start and stop item of every document vector, defined or not, is a candidate;
            // duplicates are removed below by OcrItem equality.
            List<OcrItem> possiblePairs = new List<OcrItem>();
            foreach (KeyValuePair<string, Dictionary<string, List<VectorResult>>> kvp in foundDocumentVectors)
            {
                foreach (KeyValuePair<string, List<VectorResult>> kvp2 in kvp.Value)
                {
                    foreach (VectorResult vector in kvp2.Value)
                    {
                        possiblePairs.Add(vector.StartItem);
                        possiblePairs.Add(vector.StopItem);
                    }
                }
            }


            List<OcrItem> noDuplicates = new List<OcrItem>();
            foreach (OcrItem item in possiblePairs)
            {
                if (!noDuplicates.Contains(item))
                    noDuplicates.Add(item);
            }


            List<OcrItem> temp = new List<OcrItem>();
            OcrItem add = null;
            List<OcrScalingFactorItems> scalingList = new List<OcrScalingFactorItems>();
            // Fingerprint items that lack normalized text are normalized here, which writes to
            // fp.OcrItems.
            foreach (OcrItem item in fp.OcrItems)
            {
                if (string.IsNullOrEmpty(item.DmsNormalizedText))
                    item.DmsNormalizedText = Normalizer.NormalizeKeyword(item.Text, param);
            }

            // For each fingerprint item, the document items with the same text are found. With
            // several, the one nearest the fingerprint item's position (squared distance,
            // unscaled) is paired with it.
            foreach (OcrItem kw in fp.OcrItems)
            {
                foreach (OcrItem keyword in noDuplicates)
                {
                    if (keyword.DmsNormalizedText == kw.DmsNormalizedText)
                        temp.Add(keyword);
                }

                if (temp.Count > 0)
                {
                    if (temp.Count == 1)
                        add = temp[0];
                    else
                        add = GetBestKeywordCandidate(temp, kw);
                }

                temp.Clear();
                if (add != null)
                {
                    OcrScalingFactorItems item = new OcrScalingFactorItems();
                    item.DocumentItem = add;
                    item.FPItem = kw;
                    scalingList.Add(item);
                }



                // add is cleared so an item without candidates does not reuse the previous
                // pairing.
                add = null;
            }

            double resultPAverage = 0;
            double resultQAverage = 0;
            List<double> cleanedP;
            List<double> cleanedQ;
            List<double> listP = new List<double>();
            List<double> listQ = new List<double>();

            foreach (OcrScalingFactorItems item in scalingList)
            {
                // Shift per pair after scaling: document X 200 with factor 1.25 against
                // fingerprint X 240 gives 10.
                listP.Add((item.DocumentItem.Region.X * scalingFactor) - item.FPItem.Region.X);
                listQ.Add((item.DocumentItem.Region.Y * scalingFactor) - item.FPItem.Region.Y);
            }

            // Both shift lists are cleaned with Interval 100 before averaging.
            cleanedP = CleanShifting(listP);
            cleanedQ = CleanShifting(listQ);


            foreach (double number in cleanedP)
            {
                resultPAverage += number;
            }


            foreach (double number in cleanedQ)
            {
                resultQAverage += number;
            }

            // If either cleaned list is empty, the shift is (0, 0).
            if (cleanedP.Count == 0 || cleanedQ.Count == 0)
            {
                watch.Stop();
                time = watch.ElapsedMilliseconds;
                return new Point(0, 0);
            }

            double countP = cleanedP.Count;
            double countQ = cleanedQ.Count;

            resultPAverage = resultPAverage / countP;
            resultQAverage = resultQAverage / countQ;

            // The average is truncated and then rounded up when the fraction is at least 0.5: 12.6
            // gives 13, 12.4 gives 12.
            int rP = (int)resultPAverage;
            int rQ = (int)resultQAverage;

            double rePd = (double)rP;
            double reQd = (double)rQ;
            if (resultPAverage - rePd >= 0.5)
                result.X = rP + 1;
            else
                result.X = rP;

            if (resultQAverage - reQd >= 0.5)
                result.Y = rQ + 1;
            else
                result.Y = rQ;

            watch.Stop();
            time = watch.ElapsedMilliseconds;
            return result;
        }

        /// <summary>
        /// Same as CleanScalingList, but the cleaner's Interval is set to 100 before values are
        /// added.
        /// </summary>
        public List<double> CleanShifting(List<double> shiftingConstants)
        {
            ScalingCleaner cleaner = new ScalingCleaner();

            cleaner.Interval = 100;
            foreach (double c in shiftingConstants)
            {
                cleaner.Add(c);
            }

            return cleaner.GetValidValues();



        }

        /// <summary>
        /// Nearest candidate by squared distance; null or empty lists give null, and ties keep the
        /// earlier candidate.
        /// </summary>
        public OcrItem GetBestKeywordCandidate(List<OcrItem> candidates, OcrItem keyword)
        {
            if (candidates == null || candidates.Count == 0)
                return null;


            OcrItem result = candidates[0];
            double bestValue = GetDifferenceForKeywords(result, keyword);
            double differenceValue = 0;


            foreach (OcrItem item in candidates)
            {
                differenceValue = GetDifferenceForKeywords(item, keyword);
                if (differenceValue < bestValue)
                {
                    bestValue = differenceValue;
                    result = item;
                }
            }

            return result;


        }

        /// <summary>
        /// Squared Euclidean distance. The square root is left out since only comparisons use the
        /// value; points (3, 4) apart give 25.
        /// </summary>
        public double GetDifferenceForKeywords(OcrItem candidate, OcrItem keyword)
        {
            double diffX = keyword.Region.X - candidate.Region.X;
            double diffY = keyword.Region.Y - candidate.Region.Y;

            diffX *= diffX;
            diffY *= diffY;

            return diffX + diffY;
        }

        /// <summary>
        /// Normalisert alle Schlüsselwörter eines OcrResults.
        /// </summary>
        /// <param name="originalItems">Die eingelesenen OcrItems.</param>
        /// <param name="param">Die Parameter-Einstellungen</param>
        public void NormalizeKeywords(List<OcrItem[]> originalItems, IDmsParameters param)
        {
            // Overwrites DmsNormalizedText on every item in place. The keyword search methods
            // compare only this text, so items must be normalized, here or by GetAllDocumentItems,
            // before those methods run.
            foreach (OcrItem[] item in originalItems)
            {
                foreach (OcrItem keyword in item)
                {
                    keyword.DmsNormalizedText = Normalizer.NormalizeKeyword(keyword.Text, param);
                }
            }
        }

        /// <summary>
        /// Liefert alle Keywords, die im Fingerprint übernommen werden dürfen.
        /// </summary>
        /// <param name="completeOcr">Alle verfügbaren OcrResults, aus denen die Keywords bestimmt werden.</param>
        /// <param name="param">Ein IDmsParameters-Objekt</param>
        /// <param name="version">Die Version des Fingerprints</param>
        public List<OcrItem[]> GetValidKeywordsForFingerprint(List<OcrItem[]> completeOcr, IDmsParameters param, int version)
        {
            // The cast throws InvalidCastException for parameter objects that are not
            // DmsParametersV2.
            DmsParametersV2 used = (DmsParametersV2)param;
            // Versions below 4 use the methods without suffix; version 4 and above use the V4
            // ones, which count each text once per result and, for All, choose the result with the
            // fewest distinct texts instead of the fewest items.
            if (version < 4)
            {
                switch (used.KeywordSearch)
                {
                    case DmsParameters.KeywordSearchMethod.All:
                        return GetKeywordsByAll(completeOcr, param);
                    case DmsParameters.KeywordSearchMethod.Percent:
                        return GetKeywordsByPercent(completeOcr, param);
                    case DmsParameters.KeywordSearchMethod.MinCount:
                        return GetKeywordsByMinCount(completeOcr, param);
                    // An unknown search method is logged and then raised as an exception.
                    default:
                        _log.Error("Suchmethode für Keywords nicht implementiert.");
                        throw new Exception("Keyword-Suchmethode nicht implementiert");
                }

            }
            else
            {
                switch (used.KeywordSearch)
                {
                    case DmsParameters.KeywordSearchMethod.All:
                        return GetKeywordsByAllV4(completeOcr, param);
                    case DmsParameters.KeywordSearchMethod.Percent:
                        return GetKeywordsByPercentV4(completeOcr, param);
                    case DmsParameters.KeywordSearchMethod.MinCount:
                        return GetKeywordsByMinCountV4(completeOcr, param);
                    default:
                        _log.Error("Suchmethode für Keywords nicht implementiert.");
                        throw new Exception("Keyword-Suchmethode nicht implementiert");
                }
            }
            
        }


        /// <summary>
        /// Sucht das OcrResult mit den wenigsten OcrItems und entfernt daraus alle OcrItems, die nicht in allen anderen OcrResults vorkommen.
        /// Anschließend werden aus den übrigen OcrResults die OcrItems entfernt, die nicht im bereinigten kleinsten OcrResult vorkommen.
        /// </summary>
        /// <param name="completeOcr">Alle Ocrergebnisse, die geprüft werden.</param>
        /// <returns>Das Ergbeniss</returns>
        public List<OcrItem[]> GetKeywordsByAll(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            //Mapping, um per Index alle OcrItems eines Dokumentes aufzurufen.
            List<OcrItem[]> keywordsToUse = new List<OcrItem[]>();
            // Throws InvalidCastException unless param is a DmsParametersV2; MinPoints and
            // IgnoreCase decide the comparison.
            DmsParametersV2 used = (DmsParametersV2)param;

            // completeOcr must not be empty, since [0] is read first. The shortest array by Length
            // wins, ties keep the earliest, and it is then removed from the caller's list.
            OcrItem[] smallest = completeOcr[0];
            //Hier wird aus sämtlichen OcrResults das kleinste gefunden.
            foreach (OcrItem[] ocrItems in completeOcr)
            {
                if (smallest.Length > ocrItems.Length)
                    smallest = ocrItems;
            }

            //Das kleinste OcrResult wird aus der Liste entfernt.
            completeOcr.Remove(smallest);

            //Array mit dem die Keywords in der Fingerprint-Suche verwendet werden
            List<OcrItem> validKeywords = new List<OcrItem>();

            //Bool mit dem getestet wird, ob alle Keywords da sind
            bool isOkay = true;

            //Schleife, die alle Ergebnisse außer des größten Ergebnisses priorisiert.
            foreach (OcrItem[] ocrResult in completeOcr)
            {
                // Narrows smallest against one result at a time: smallest [A, B, C] against [A, B,
                // D] becomes [A, B]. Items that found no match are removed from a fresh copy.
                validKeywords.Clear();

                //Alle OcrItmes eines Ergebnisses werden in die Liste der validKeywords gepackt, wenn sie  in allen Ergebnissen vorkommen.
                //Im Parameter-Objekt kann man Einstellen, ob Case Sensitive oder nicht geprüft werden soll.
                foreach (OcrItem myKeyword in smallest)
                {
                    isOkay = true;
                    foreach (OcrItem keyword in ocrResult)
                    {
                        if (used.MinPoints == 0)
                        {
                            if (used.IgnoreCase)
                            {
                                if (myKeyword.DmsNormalizedText.ToLower() == keyword.DmsNormalizedText.ToLower())
                                    isOkay = false;
                            }
                            else
                            {
                                if (myKeyword.DmsNormalizedText == keyword.DmsNormalizedText)
                                    isOkay = false;
                            }
                        }
                        else
                        {
                            if (StringExtensions.AreWordsEqualByLevenshtein(myKeyword.DmsNormalizedText, keyword.DmsNormalizedText, used.MinPoints, used.IgnoreCase))
                                isOkay = false;
                        }
                    }

                    if (isOkay)
                        validKeywords.Add(myKeyword);
                }

                List<OcrItem> tempCopy = smallest.ToList();

                foreach (OcrItem item in validKeywords)
                {
                    tempCopy.Remove(item);
                }

                smallest = tempCopy.ToArray();
            }

            //Alle OcrItems, die in jedem Ergbnis bereinigt wurden, werden hier zu der Ergebnisliste des Kleinsten Items wieder hinzugefügt.
            keywordsToUse.Add(smallest);

            //Gleich werden hier alle Ergebnisse durchgegangen, die noch nicht geprüft worden sind.
            //Hier wird ebenfalls auf die gleich OcrItems geprüft und diese u.U. aussortiert.
            foreach (OcrItem[] item in completeOcr)
            {
                // Each other result keeps only items matching something in the narrowed smallest,
                // in its own order.
                validKeywords.Clear();

                foreach (OcrItem myKeyword in item)
                {
                    isOkay = true;
                    foreach (OcrItem keyword in smallest)
                    {
                        if (used.MinPoints == 0)
                        {
                            if (used.IgnoreCase)
                            {
                                if (keyword.DmsNormalizedText.ToLower() == myKeyword.DmsNormalizedText.ToLower())
                                    isOkay = false;
                            }
                            else
                            {
                                if (keyword.DmsNormalizedText == myKeyword.DmsNormalizedText)
                                    isOkay = false;
                            }
                        }
                        else
                        {
                            if (StringExtensions.AreWordsEqualByLevenshtein(keyword.DmsNormalizedText, myKeyword.DmsNormalizedText, used.MinPoints, used.IgnoreCase))
                                isOkay = false;
                        }
                    }

                    if (isOkay)
                        validKeywords.Add(myKeyword);
                }

                List<OcrItem> tempCopy = item.ToList();

                foreach (OcrItem current in validKeywords)
                {
                    tempCopy.Remove(current);
                }


                keywordsToUse.Add(tempCopy.ToArray());

            }

            // The narrowed smallest comes first, followed by the other results, so positions
            // differ from the input list.
            return keywordsToUse;
        }


        /// <summary>
        /// Filtert und korrigiert alle OcrItems und deren OcrResults. Dabei wird geprüft, ob die OcrItem in einer gewissen Anzahl vorkommen.
        /// Wird die Minimalanzahl nicht erreicht, wird das OcrItem aus dem Fingerpint ausgeschlossen. Die Minimalanzahl wird im Parameter-Objekt angegeben.
        /// </summary>
        /// <param name="completeOcr">Alle OcrResults, die geprüft werden</param>
        /// <returns>Liliste von den OcrItems, die in den Fingerprint mit rein dürfen.</returns>
        public List<OcrItem[]> GetKeywordsByMinCount(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            DmsParametersV2 used = (DmsParametersV2)param;
            Dictionary<string, int> dict = new Dictionary<string, int>();

            //Erstes Foreach dient der Anzahl der OcrItems in den einzelnen Ergebnissen.
            foreach (OcrItem[] result in completeOcr)
            {
                // Every occurrence counts, repeats within one result included: 'total' twice in
                // one result and once in another gives 3.
                foreach (OcrItem item in result)
                {
                    if (dict.ContainsKey(item.DmsNormalizedText))
                        dict[item.DmsNormalizedText]++;
                    else
                        dict.Add(item.DmsNormalizedText, 1);
                }
            }

            //Hier werden alle OcrItems zusammengetragen, die die definierte MindestCount-Eigenschaft erfüllen.
            //Alle OcrItems, die diese Eigenschaft nicht erfüllen, werden nicht verwendet.
            List<string> keywordsToUse = new List<string>();
            foreach (KeyValuePair<string, int> pair in dict)
            {
                // Inclusive threshold on the occurrence count.
                if (pair.Value >= used.MinCountForKeywordSearch)
                    keywordsToUse.Add(pair.Key);
            }


            //In diesem Forreach werden alle OcrItems aussortiert, die nicht zu den Keywords zählen.
            List<OcrItem[]> filteredItems = new List<OcrItem[]>();
            List<OcrItem> temp = new List<OcrItem>();
            // Filters each result to the kept texts; completeOcr is not changed.
            foreach (OcrItem[] ocrItems in completeOcr)
            {
                temp = new List<OcrItem>();
                foreach (OcrItem item in ocrItems)
                {
                    if (keywordsToUse.Contains(item.DmsNormalizedText))
                        temp.Add(item);
                }

                filteredItems.Add(temp.ToArray());
            }

            return filteredItems;
        }

        /// <summary>
        /// Keeps texts whose share of occurrences reaches MinPercentForKeywordSearch, then filters
        /// every result to those texts.
        /// </summary>
        public List<OcrItem[]> GetKeywordsByPercent(List<OcrItem[]> completeOcr, IDmsParameters param)
        {
            DmsParametersV2 used = (DmsParametersV2)param;
            Dictionary<string, double> dict = new Dictionary<string, double>();


            foreach (OcrItem[] result in completeOcr)
            {
                foreach (OcrItem item in result)
                {
                    // Each occurrence adds 100 / completeOcr.Count, repeats included. With 4
                    // results, a text appearing twice in one of them reaches 50.
                    if (dict.ContainsKey(item.DmsNormalizedText))
                        dict[item.DmsNormalizedText] += 1 / (double)completeOcr.Count * 100;
                    else
                        dict.Add(item.DmsNormalizedText, 1 / (double)completeOcr.Count * 100);
                }
            }


            List<string> keywordsToUse = new List<string>();
            foreach (KeyValuePair<string, double> pair in dict)
            {
                // Inclusive threshold on the accumulated percentage.
                if (pair.Value >= used.MinPercentForKeywordSearch)
                    keywordsToUse.Add(pair.Key);
            }



            List<OcrItem[]> filteredItems = new List<OcrItem[]>();
            List<OcrItem> temp = new List<OcrItem>();
            // One filtered array per input result, in input order.
            foreach (OcrItem[] ocrItems in completeOcr)
            {
                temp = new List<OcrItem>();
                foreach (OcrItem item in ocrItems)
                {
                    if (keywordsToUse.Contains(item.DmsNormalizedText))
                        temp.Add(item);
                }

                filteredItems.Add(temp.ToArray());
            }

            return filteredItems;
        }

        /// <summary>
        /// Pairs a fingerprint item with the document item chosen for it in GetShiftingConstant;
        /// being a struct, it is copied on each use.
        /// </summary>
        private struct OcrScalingFactorItems
        {
            public OcrItem FPItem;
            public OcrItem DocumentItem;
        }
    }
}
