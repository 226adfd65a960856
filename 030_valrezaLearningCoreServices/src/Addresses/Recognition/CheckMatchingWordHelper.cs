/*
 * Finds which known receiver or client name appears on an OCR page near a given starting word, and
 * returns scored matches with the page region holding the name and the words around it. The
 * constructor reads the name column once to fix an upper length bound for candidate texts. A
 * lookup builds candidate texts from the words that follow the start word on its line and, for the
 * bottom pass, on up to two rows below. It compares each candidate against the cached names at the
 * requested indices and against every client synonym. Each name keeps only its best-scoring
 * candidate, whose region is widened by nearby address words before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Holds the search cache, the client list and the column names; matching calls read them but
    /// never change them, so one instance serves repeated lookups.
    /// </summary>
    public class CheckMatchingWordHelper
    {

        private readonly IDatabaseSearchCache _searchCache;
        private readonly List<Client> _clients;
        private readonly string _column4CompanyName;
        private readonly string _column4CompanyNameSynonyms;
        /// <summary>
        /// Upper bound on candidate text length, set once in the constructor: the longest non-null
        /// name in the name column, raised to the longest client synonym, or 15 when the column
        /// yields no names.
        /// </summary>
        private readonly int _maxLength4CompanyName;



        public CheckMatchingWordHelper(IDatabaseSearchCache searchCache4Addresses, List<Client> clients, string column4CompanyName, string column4CompanyNameSynonyms, int clientIdForCache)
        {
            if (searchCache4Addresses == null) throw new ArgumentNullException("searchCache4Addresses");

            this._searchCache = searchCache4Addresses;
            this._column4CompanyName = column4CompanyName;
            this._column4CompanyNameSynonyms = column4CompanyNameSynonyms;
            this._clients = clients;



            // Only names cached for clientIdForCache set the bound; lookups later read columns for
            // a list of client ids.
            var _categoryDbNames4GroupCompanyName = _searchCache.GetValuesAsList(_column4CompanyName, clientIdForCache).Where(x => x != null).ToList();
            if (_categoryDbNames4GroupCompanyName.Count > 0)
            {

                // E.g. names of length 12 and 28 give 28; a client synonym of length 35 then
                // raises it to 35 below.
                _maxLength4CompanyName = _categoryDbNames4GroupCompanyName.Max(x => x.Length);

                if (_clients.Any())
                {
                    var maxLength4CompanyName = 0;

                    foreach (var client in _clients)
                    {
                        if (!string.IsNullOrWhiteSpace(client.SynonymesForName))
                        {
                            var synonyms = client.SynonymesForName.GetSynonyms();
                            if (synonyms.Any())
                            {
                                maxLength4CompanyName = Math.Max(synonyms.Max(x => x.Length), maxLength4CompanyName);
                            }
                        }
                    }

                    this._maxLength4CompanyName = Math.Max(maxLength4CompanyName, this._maxLength4CompanyName);
                }
            }
            else
            {
                // With no names the synonyms are not measured and the bound is the fixed 15, so
                // candidates longer than 15 characters cannot pass the fuzzy length check.
                this._maxLength4CompanyName = 0;
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("No Client Data for Addresses!");
                this._maxLength4CompanyName = 15; // Default fallback
            }
        }



        /// <summary>
        /// Try maximal nun Datenbank Anwedungsfälle durchzugehen, um die zwei Spalten Empfängername, Empfängernummer zu befüllen.
        /// Hier ist die Prüfung LineToCheck.SameLine benötigt ... 
        /// </summary>
        internal List<ContactEntryMatchResult> CheckMatchingWord(OcrItem ocrItem, List<int> indices, SinglePageResultReader page, List<int> clientIds)
        {
            // Results of the same-line pass come first, then those of the bottom pass; nothing is
            // removed between the two lists.
            var retValue = new List<ContactEntryMatchResult>();

            // Erst einmal nach MatchingWords liegen nebeneinander (im selben ocrLine), danach nach links ausgelagerten
            var sameLine = this.CheckMatchingWordByLine(ocrItem, indices, page, clientIds);
            if (sameLine.Any())
                retValue.AddRange(sameLine);

            // Aber danach auch noch MatchingWords prüfen, wenn der ermittelte MatchingOCrWord unter einige Zeilen ist (im untern Ocrline)

            var bottom = this.CheckMatchingWordByBottom(ocrItem, indices, page, clientIds);
            // The bottom pass rebuilds the first-row combinations too, so the same name can be
            // matched again here with the same or a higher score.
            if (bottom.Any())
                retValue.AddRange(bottom);

            return retValue;
        }

        //Es wird geprüft ob die Worte der gleichen Zeile als Kandidaten für MatchingWords in Frage kommen
        internal List<ContactEntryMatchResult> CheckMatchingWordByLine(OcrItem ocrItem, List<int> indexesToCheck, SinglePageResultReader reader, List<int> clientIds)
        {
            return this.CheckMatchingWordCore(ocrItem, indexesToCheck, reader, LineToCheck.SameLine, clientIds);
        }


        //Es wird geprüft ob die Worte der darunter liegende Zeile als Kandidaten für MatchingWords in Frage kommen
        internal List<ContactEntryMatchResult> CheckMatchingWordByBottom(OcrItem ocrItem, List<int> indexesToCheck, SinglePageResultReader reader, List<int> clientIds)
        {
            var retValue = CheckMatchingWordCore(ocrItem, indexesToCheck, reader, LineToCheck.BottomLine, clientIds);
            return retValue;
        }

        /// <summary>
        /// Chooses how far BuildOcrItemCombinations reaches: only BottomLine adds rows below, while
        /// SameLine and Unknown both stay on the start word's line.
        /// </summary>
        public enum LineToCheck
        {

            Unknown = 0,

            SameLine = 1,
            BottomLine = 2,
        }

        /// <summary>
        /// Returns empty when there are no indices or no positive length bound, or when the start
        /// word's line or its words are missing. Each index is read against the name and "Nummer"
        /// column lists of the cache for the given client ids, so it must lie inside those lists.
        /// Cached names yield at most one result per index, and each client synonym at most one
        /// more. Synonyms are checked for every client in the list, not only those in clientIds.
        /// </summary>
        private List<ContactEntryMatchResult> CheckMatchingWordCore(OcrItem ocrItem, List<int> indexesToCheck, SinglePageResultReader reader, LineToCheck checkLine, List<int> clientIds)
        {
            var ret = new List<ContactEntryMatchResult>();
            if (indexesToCheck.Count == 0 || _maxLength4CompanyName <= 0)
                return ret;

            // wichtig!! ocrItem.Line ist im Debugging MC, nicht AF!! Das (noch?) nicht auf AF-Ocrline umgestellt!!                    
            var firstLine = reader.GetLine(ocrItem.Line);
            if (firstLine == null || firstLine.InnerItems == null)
                return ret;

            List<OcrItem> ocrItemCandidates = BuildOcrItemCombinations(ocrItem, reader, checkLine, firstLine);

            if (ocrItemCandidates == null || !ocrItemCandidates.Any())
            {
                return ret;
            }

            // A 30 % tolerance on text length, used by RecognizeReceiverName to bound candidate
            // lengths.
            var percentageDistance = 0.3;
            var lHelper = new VectorLevenshtein();
            foreach (var indexToCheck in indexesToCheck)
            {
                // The cached name is lowercased before normalizing, matching the lowercasing that
                // Replace applies to candidate texts.
                var searchAddress = ((List<object>)this._searchCache.GetColumnValues(this._column4CompanyName, clientIds)) [indexToCheck]?.ToString() ?? "";
                searchAddress = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(searchAddress.ToLower());
                
                var receiverNumber = ((List<object>)this._searchCache.GetColumnValues("Nummer", clientIds))[indexToCheck]?.ToString() ?? "";
                // The client is found by its external number equal to the row's "Nummer" value;
                // with no such client the result carries client id 0.
                var client = this._clients.FirstOrDefault(x => x.ExternalNumber == receiverNumber);
                var clientId = client != null ? client.Id : 0;
                var contactEntryMatchResult = RecognizeReceiverName(reader, ocrItemCandidates, percentageDistance, lHelper, firstLine, receiverNumber, searchAddress, clientId);
                if (contactEntryMatchResult != null)
                {
                    ret.Add(contactEntryMatchResult);
                }
            }

            if (this._clients.Any())
            {
                foreach (var client in this._clients)
                {
                    var synoyms = client.SynonymesForName.GetSynonyms();
                    foreach (var syonym in synoyms)
                    {
                        // Synonyms go through ReplaceUmlaut2 before normalizing and are tried with
                        // the client's own external number and id.
                        var clinetSynonym = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(syonym.ReplaceUmlaut2());
                        var contactEntryMatchResult = RecognizeReceiverName(reader, ocrItemCandidates, percentageDistance, lHelper, firstLine, client.ExternalNumber, clinetSynonym, client.Id);
                        if (contactEntryMatchResult != null)
                        {
                            ret.Add(contactEntryMatchResult);
                        }
                    }
                }

            }

            return ret.Distinct().ToList();
        }

        /// <summary>
        /// Returns the best-scoring match of one name over all candidates, or null when none
        /// qualifies. A candidate qualifies by a fuzzy score above 75 when its normalized length
        /// lies within the bounds, or else by containing the whole name, which scores a fixed 99.
        /// </summary>
        private ContactEntryMatchResult RecognizeReceiverName(SinglePageResultReader reader, List<OcrItem> ocrItemCombinations, double percentageDistance, VectorLevenshtein levenshtein, OcrLine firstLine, string receiverNumber, string receiverName, int clientId)
        {
            var retValues = new List<ContactEntryMatchResult>();

            // For one specific name, when any candidate contains "monta", the words west, ost and
            // süd are stripped from every candidate, so a regional suffix does not count against
            // the score.
            var cityTextsToRemove = new List<string>();

            // Spezialbehandlung für Drasanor West/Ost/Süd NRW
            if (string.Equals(receiverName, "Drasanor Montage GmbH", StringComparison.InvariantCultureIgnoreCase)
                && ocrItemCombinations.Any(c => c.Text.ToLower().Contains("monta")))
            {
                cityTextsToRemove.Add("west");
                cityTextsToRemove.Add("ost");
                cityTextsToRemove.Add("süd");
            }

            // E.g. a 15-character name gives min = (int)10.5 = 10 and max = min((int)19.5 = 19,
            // bound), so candidates of 10 to 19 characters get a fuzzy score; the minimum never
            // drops below 1.
            var minLength = Math.Max((int)(receiverName.Length * (1 - percentageDistance)), 1);
            var maxLength = Math.Min((int)(receiverName.Length * (1 + percentageDistance)), this._maxLength4CompanyName);

            var minPoints = 75;

            foreach (var ocrItemCandidate in ocrItemCombinations)
            {
                var string1 = NormalizerForAddressUstg14Check.NormalizeForAddressCheck(Replace(ocrItemCandidate.Text, cityTextsToRemove));
                if (string1.Length >= minLength && string1.Length <= maxLength)
                {
                    // Points must exceed 75 strictly, so a score of exactly 75 fails.
                    var perc = (int)levenshtein.GetEqualPercentage(receiverName, string1);
                    if (perc > minPoints)
                    {
                       
                        var ContactEntryMatchResult = new ContactEntryMatchResult(receiverName);
                         ContactEntryMatchResult.Number = receiverNumber;
                        ContactEntryMatchResult.ClientId = clientId;

                        ContactEntryMatchResult.Points = perc;
                        var firstLine1 = firstLine;
                        // When the candidate reports a positive MinLine, its surrounding words are
                        // searched from that line instead of the start word's line.
                        if (ocrItemCandidate.MinLine > 0)
                        {
                            firstLine1 = reader.GetLine(ocrItemCandidate.MinLine);
                        }
                        ContactEntryMatchResult.OcrItem = RecognizeRestOfReceiverWords(reader, ocrItemCandidate, firstLine1);
                        retValues.Add(ContactEntryMatchResult);
                        // A fuzzy hit skips the containment check, so one candidate adds at most
                        // one result.
                        continue;
                    }
                }

                // Containment is checked without a length limit, so a long candidate such as a
                // whole row that includes the name still matches, at 99 points.
                if (!string.IsNullOrEmpty(receiverName) && string1.Contains(receiverName))
                {
                    var contactEntryMatchResult = new ContactEntryMatchResult(receiverName);
                    contactEntryMatchResult.Number = receiverNumber;
                    contactEntryMatchResult.ClientId = clientId;
                    contactEntryMatchResult.Points = 99;
                    contactEntryMatchResult.OcrItem = RecognizeRestOfReceiverWords(reader, ocrItemCandidate, ocrItemCandidate.MinLine > 0 ? reader.GetLine(ocrItemCandidate.MinLine) : firstLine);
                    retValues.Add(contactEntryMatchResult);
                }

            }

            // OrderByDescending is stable and candidates arrive longest text first, so on equal
            // points the longer candidate wins.
            var bestItem = retValues.OrderByDescending(x => x.Points).FirstOrDefault();

            return bestItem;
        }



        /// <summary>
        /// Collects candidate items from the start word's run on its line and, for BottomLine, from
        /// the runs that start below it on up to two further rows. Single rows below are added word
        /// by word, while the combined rows go through GetOcrItemCombinations. Duplicates by
        /// OcrItemEqualityComparer are dropped, and the list is returned longest text first.
        /// </summary>
        public static List<OcrItem> BuildOcrItemCombinations(valreza.AF.Common.PageOcr.OcrItem firstItemOfFirstRow, SinglePageResultReader reader, LineToCheck checkLine, OcrLine firstLine)
        {
            List<OcrItem> ocrItemCandidates = new List<OcrItem>();

            // Only words whose Line equals the start word's Line are considered;
            // GetFollowingWordsThatAreNotToFarAway keeps the start word plus the words to its
            // right up to the first large gap.
            var itemsNotToFarAway = GetFollowingWordsThatAreNotToFarAway(reader.Words.Where(c => c.Line == firstItemOfFirstRow.Line).ToList(), firstItemOfFirstRow);

            var combinations = itemsNotToFarAway.GetOcrItemCombinations();
            ocrItemCandidates.AddRange(combinations);

            if (checkLine == LineToCheck.BottomLine)
            {
                // The second row is found from the start word's position and the third from the
                // second row's first word, so the chain stops as soon as no word lies below.
                var firstItemOfSecondRow = GetOcrItemBelow(firstItemOfFirstRow, reader);

                valreza.AF.Common.PageOcr.OcrItem firstItemOfThirdRow = null;
                if (firstItemOfSecondRow != null)
                {
                    var itemsNotToFarAwayFromSecondRow = GetFollowingWordsThatAreNotToFarAway(reader.Words.Where(c => c.Line == firstItemOfSecondRow.Line).ToList(), firstItemOfSecondRow);

                    foreach (var itemNotToFarAwayFromSecondRow in itemsNotToFarAwayFromSecondRow)
                    {
                        ocrItemCandidates.Add(itemNotToFarAwayFromSecondRow);
                    }


                    var itemCombinationFromFirstAndSecondRow = new List<OcrItem>();
                    itemCombinationFromFirstAndSecondRow.AddRange(itemsNotToFarAway);
                    itemCombinationFromFirstAndSecondRow.AddRange(itemsNotToFarAwayFromSecondRow);
                    var combinationFromFirstAndSecondRow = itemCombinationFromFirstAndSecondRow.GetOcrItemCombinations();
                    ocrItemCandidates.AddRange(combinationFromFirstAndSecondRow);

                    firstItemOfThirdRow = GetOcrItemBelow(firstItemOfSecondRow, reader);
                    if (firstItemOfThirdRow != null)
                    {
                        var itemsNotToFarAwayFromThirdRow = GetFollowingWordsThatAreNotToFarAway(reader.Words.Where(c => c.Line == firstItemOfThirdRow.Line).ToList(), firstItemOfThirdRow);
                        foreach (var itemNotToFarAwayFromThirdRow in itemsNotToFarAwayFromThirdRow)
                        {
                            ocrItemCandidates.Add(itemNotToFarAwayFromThirdRow);
                        }

                        var itemCombinationFromFirstAndSecondAndThirdRow = new List<OcrItem>();
                        itemCombinationFromFirstAndSecondAndThirdRow.AddRange(itemsNotToFarAway);
                        itemCombinationFromFirstAndSecondAndThirdRow.AddRange(itemsNotToFarAwayFromSecondRow);
                        itemCombinationFromFirstAndSecondAndThirdRow.AddRange(itemsNotToFarAwayFromThirdRow);
                        var combinationFromFirstAndSecondAndThirdRow = itemCombinationFromFirstAndSecondAndThirdRow.GetOcrItemCombinations();
                        ocrItemCandidates.AddRange(combinationFromFirstAndSecondAndThirdRow);
                    }
                }
            }

            var ocrItemCandidatesWithMore = new List<OcrItem>();
            ocrItemCandidatesWithMore.AddRange(ocrItemCandidates.Distinct(new OcrItemEqualityComparer()));
            // The 1000 cap is applied before sorting, so it keeps the earliest-added candidates
            // (first-row combinations first) rather than the longest.
            if (ocrItemCandidatesWithMore.Count > 1000)
            {
                ocrItemCandidatesWithMore = ocrItemCandidatesWithMore.Take(1000).ToList();
            }
            var ocrItemCandidatesWithMore1 = ocrItemCandidatesWithMore.OrderByDescending(x => x.Text.Length).ToList();
            return ocrItemCandidatesWithMore1;
        }





        /// <summary>
        /// On the same line the word must end right of the reference's left edge and have its left
        /// edge near the reference's right edge within horizontalTolerance; on another line its
        /// left edge must be near the reference's left edge within verticalTolerance.
        /// </summary>
        private static bool IsLeftAlignedOrRightFromWord(valreza.AF.Common.PageOcr.OcrItem ocrItemToCheck, valreza.AF.Common.PageOcr.OcrItem referenceOcrItem, int verticalTolerance, int horizontalTolerance)
        {
            if (ocrItemToCheck.Line == referenceOcrItem.Line)
            {
                if (ocrItemToCheck.Region.Right <= referenceOcrItem.Region.Left)
                {
                    return false;
                }


                // Zeile ist gleich, also nicht der relevante Wert!
                if (ocrItemToCheck.Region.Left.IsSimilar(referenceOcrItem.Region.Right, horizontalTolerance) == false)
                {
                    return false;
                }
            }
            else
            {
                // Zeile ist anders, also nur links-Bündig verwenden.                    
                if (ocrItemToCheck.Region.Left.IsSimilar(referenceOcrItem.Region.Left, verticalTolerance) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the reference word followed by the words that continue it to the right without a
        /// gap larger than the allowed step. Items are sorted by Line and then Left; with no
        /// reference the first sorted item serves, which needs a non-empty list.
        /// </summary>
        public static IList<valreza.AF.Common.PageOcr.OcrItem> GetFollowingWordsThatAreNotToFarAway(IList<valreza.AF.Common.PageOcr.OcrItem> rightOcrItems, valreza.AF.Common.PageOcr.OcrItem referenceOcrItem = null)
        {
            var retOcrItems = new List<valreza.AF.Common.PageOcr.OcrItem>();

            rightOcrItems = rightOcrItems.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).ToList();

            if (referenceOcrItem == null)
            {
                referenceOcrItem = rightOcrItems.First();
            }

            retOcrItems.Add(referenceOcrItem);



            var current = referenceOcrItem;

            // The allowed gap grows with word height: height 30 gives 20 + 60 = 80, while height
            // 300 would give 620 and is capped at 500.
            var deltaToNextValue = 20 + referenceOcrItem.Region.Height * 2;
            if (deltaToNextValue > 500)
            {
                deltaToNextValue = 500;
            }

            foreach (var rightOcrItem in rightOcrItems)
            {
                // Words that do not reach past the current right edge, including the reference
                // itself and anything left of it, are skipped without stopping the scan.
                if (current.Region.Right >= rightOcrItem.Region.Right)
                {
                    continue;
                }

                var delta = rightOcrItem.Region.Left - current.Region.Right;
                // Overlapping words are skipped rather than accepted, and they do not move the
                // current edge.
                if (delta < 0)
                {
                    continue;
                }

                if (delta > 0)
                {
                    // The first gap beyond the limit ends the run; words further right are never
                    // reached, even if they lie close to each other.
                    if (delta > deltaToNextValue)
                    {
                        break;
                    }
                }

                current = rightOcrItem;
                retOcrItems.Add(rightOcrItem);
            }

            return retOcrItems;
        }

        /// <summary>
        /// Picks the word under the given one: its bottom must be lower, its top is compared with
        /// the given bottom using tolerance 350, and its left edge with the given left edge using
        /// tolerance 100. Among those the lowest Line, then the leftmost, wins, or null if none.
        /// </summary>
        private static AF.Common.PageOcr.OcrItem GetOcrItemBelow(valreza.AF.Common.PageOcr.OcrItem ocrItem, SinglePageResultReader reader)
        {

            var tolerance = 350;



            var lines = reader.Words
                .Where(c => c.Region.Bottom > ocrItem.Region.Bottom
                            && c.Region.Top.IsSimilar(ocrItem.Region.Bottom, tolerance)
                            && c.Region.Left.IsSimilar(ocrItem.Region.Left, 100))
                .OrderBy(x => x.Line).ThenBy(x => x.Region.Left);

            var firstItem = lines.FirstOrDefault();

            return firstItem;
        }

        /// <summary>
        /// Lowercases the input and removes each replacement as a plain substring, not as a whole
        /// word; with an empty list the result is just the lowercased input.
        /// </summary>
        private string Replace(string input, List<string> replacements)
        {
            string content = input.ToLower();
            foreach (var replacement in replacements)
            {
                content = content.Replace(replacement.ToLower(), "");
            }

            return content;
        }

        /// <summary>
        /// Builds the result region for a matched candidate by joining it with the address words
        /// around it and merging them through ConnectItem. The scale is the height of the
        /// candidate's first inner word, or of the candidate itself, capped at 112.
        /// </summary>
        private valreza.AF.Common.PageOcr.OcrItem RecognizeRestOfReceiverWords(SinglePageResultReader reader, valreza.AF.Common.PageOcr.OcrItem ocrItem, valreza.AF.Common.PageOcr.OcrLine line)
        {

            var ocrItems = new List<valreza.AF.Common.PageOcr.OcrItem>();

            var heightSource = ocrItem.InnerItems != null && ocrItem.InnerItems.Any() ? ocrItem.InnerItems.ElementAt(0) : ocrItem;
            var height = Math.Min(heightSource.Region.Height, 112);

            // danach alle Worte rechts vom Kontainerwort rechts vom Kontainerwort, die in der selben Reihe sind!
            var wordsFromFirstLine = line.InnerItems.Where(c => c.Region.Left > ocrItem.Region.Right).ToList();
            var adressOcrItemWordsFromFirstLine = new List<valreza.AF.Common.PageOcr.OcrItem>();

            var lastItem = ocrItem;
            // Words on the given line right of the candidate are taken while each starts less than
            // two heights after the last taken word; e.g. height 40 allows gaps under 80. The scan
            // does not stop at a wide gap, so a later word close to the last taken one can still
            // join.
            foreach (var wordFromFirstLine in wordsFromFirstLine)
            {
                if (wordFromFirstLine.Region.Left - (height * 2) < lastItem.Region.Right)
                {
                    adressOcrItemWordsFromFirstLine.Add(wordFromFirstLine);
                    lastItem = wordFromFirstLine;
                }

            }



            // Wörter rechts vom Contanier:Verhalten genau wie AF Extractor!
            var wordsFromOtherLines = reader.Words.Where(c =>
                c.Region.Bottom > ocrItem.Region.Bottom &&
                c.Region.Right < ocrItem.Region.Right + (height * 7)).ToList();

            // Words below the candidate are narrowed step by step. They must end lower than it but
            // before its right edge plus seven heights, then end within eight heights below its
            // bottom. Finally they must start near its left edge (tolerance 250) or lie between
            // its left edge and its right edge plus five heights. With height 40 that means at
            // most 320 below.
            wordsFromOtherLines = wordsFromOtherLines.Where(x => x.Region.Bottom < ocrItem.Region.Bottom + (height * 8)).ToList();


            wordsFromOtherLines = wordsFromOtherLines.Where(y => y.Region.Left.IsSimilar(ocrItem.Region.Left, 250) || (y.Region.Left > ocrItem.Region.Left && y.Region.Right < ocrItem.Region.Right + (height * 5))).ToList();

            if (adressOcrItemWordsFromFirstLine.Any())
                ocrItems.AddRange(adressOcrItemWordsFromFirstLine);
            ocrItems.AddRange(wordsFromOtherLines);
            // The candidate's inner words are used instead of the candidate itself when present,
            // so the merged region is built from the individual words.
            if (ocrItem.InnerItems != null && ocrItem.InnerItems.Any())
            {
                ocrItems.AddRange(ocrItem.InnerItems);
            }
            else
            {
                ocrItems.Add(ocrItem);
            }
            var connected = ocrItems.ConnectItem();
            // A merged region with top 0 breaks into an attached debugger once; the region is
            // still returned.
            if (connected.Region.Top == 0)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("OCR-Region startet bei 0!!!");
            }
            return connected;
        }
    }

    /// <summary>
    /// One scored match: the name it was matched against, its number, the client id (0 when no
    /// client has that number), the points and the merged region.
    /// </summary>
    internal class ContactEntryMatchResult
    {

        public ContactEntryMatchResult(string receiverNameFromDb)
        {
            this.ReceivernameFromDb = receiverNameFromDb;
        }

        public string ReceivernameFromDb { get; set; }
        public string Number { get; set; }
        public AF.Common.PageOcr.OcrItem OcrItem { get; set; }
        /// <summary>
        /// Above 75 for a fuzzy match, or 99 when the candidate contains the name.
        /// </summary>
        public int Points { get; set; }
        int _clientId;
        public int ClientId { get { return _clientId; } set { _clientId = value; } }
        public override string ToString()
        {
            return $"Number: {this.Number}, Item: {this.OcrItem}, Points: {this.Points}";
        }
    }
}
