/*
 * Matches the words of an OCR result against a cached value list and ranks the list's rows by how
 * much of their column text appears on the document. Recognize gathers the OCR items and
 * normalizes them per configured column. It looks each word up in a per-column word index from the
 * static FullTextSearchCache and collects hits per row key. Mandatory columns run first and can
 * end the search early, then the remaining columns run. Up to about 200 candidates are scored by
 * the share of each row's column characters that were found, and an address analyzer picks the
 * final results. The private helpers check name, zip, city and country against space-free OCR
 * words, using separator splitting and regular expressions.
 */
using valreza.AF.Common.Comparer;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Cache;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;
using valreza.CaptureThis.Common.Recognition;
using valreza.Translation;
using valreza.AF.Common;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Recognition
{
   public class FullTextRecognitionAlgorithm
   {
      /// <summary>
      /// Logger shared by every instance of the class.
      /// </summary>
      private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(FullTextRecognitionAlgorithm));

      /// <summary>
      /// Split characters used by FindNameMixed, FindPart and FindStart to cut a search text into
      /// parts: space, punctuation and several typographic signs.
      /// </summary>
      private readonly char[] _seperators = new[] { '*', '_', '.', ';', ':', '=', ' ', '(', ')', '$', '-', ',', '#', '!', '\'', '—', '•', '\\', '"', '„', '/', '²', '¾', '´', '+', '÷' };

      /// <summary>
      /// Entry point from an OCR reader. It concatenates every page's FullText, gathers the
      /// ShortGroups items through GetItems and delegates. Returns null for a null reader, while
      /// the other overloads return an empty container.
      /// </summary>
      public FullTextRecognitionResultContainer Recognize(MultiPageResultReader reader, FullTextRecognitionConfiguration config, IDatabaseSearchCache searchCache, int clientId)
      {
         if (reader != null)
         {
            // Page texts are appended with no separator, so pages "ab" and "cd" give "abcd".
            string itemsToCheck = "";
            foreach(SinglePageResultReader singlePage in reader.OcrPages)
            {
               itemsToCheck += singlePage.FullText;
            }

            // The matching below is driven by these word items, one list for all pages.
            List<OcrItem> wordCombinationsInTextToCheck = GetItems(reader, config);
            return Recognize(config, searchCache, clientId, itemsToCheck, wordCombinationsInTextToCheck);
         }                

         return null;
      }

      /// <summary>
      /// Overload without a field. Null is passed as the field, which only shows up in the log
      /// line. getSingleValueList is the search cache.
      /// </summary>
      public FullTextRecognitionResultContainer Recognize(FullTextRecognitionConfiguration conf, IDatabaseSearchCache getSingleValueList, int clientId, string textToCheck, List<OcrItem> wordCombinationsInTextToCheck)
      {

         FullTextRecognitionResultContainer Results = Recognize(null, conf, getSingleValueList, clientId, textToCheck, wordCombinationsInTextToCheck);
         return Results;
      }

      public FullTextRecognitionResultContainer Recognize(Field field, FullTextRecognitionConfiguration config, IDatabaseSearchCache searchCache, int clientId, string textToCheck, List<OcrItem> wordCombinationsInTextToCheck)
      {
         FullTextRecognitionResultContainer result = new FullTextRecognitionResultContainer();
         // With a null or empty word list the method returns an empty container without
         // initializing the config or touching any cache.
         if (wordCombinationsInTextToCheck != null && wordCombinationsInTextToCheck.Any())
         {
            // The configuration is initialized lazily on first use and then reused by later calls.
            if (!config.Initialized)
            {
               config.Initialize();
            }

            _log.Info("Recognize Fulltext for ValueList " + searchCache.InternalNameOfValueList + "/" + field?.InternalName);

            // One normalized-word container per configured column, keyed by ColumnName.
            // RunCheckForColumn fills it on first use, and RunCheckForOrderedItems later reads its
            // IgnoredItems.
            WordsToCheckContainer wordsContainer = CreateEmptyContainer(config);
            // Maps a value-list row key to the hits gathered for that row across all columns.
            Dictionary<string, FullTextRecognitionResultForKey> resultByKey = new Dictionary<string, FullTextRecognitionResultForKey>();

            TableCache cache = null;
            // Only a named value list yields a table cache. Without a name the cache stays null,
            // no column is searched and no hits are collected.
            if (!string.IsNullOrEmpty(searchCache.InternalNameOfValueList))
            {
               // The value list service is resolved from the shared Ninject kernel at call time.
               IValueListService valueListService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IValueListService>();
               IValueList valueList = valueListService.GetValueListByName(searchCache.InternalNameOfValueList, true);
               if (valueList != null)
               {
                  // A missing cache is logged, its Id is recorded in MissingValueLists and an
                  // empty result is returned. A cache that is found removes its Id again, so that
                  // set tracks value lists whose latest lookup failed.
                  if (!FullTextSearchCache.CachesForValueLists.ContainsKey(valueList.Id))
                  {
                     _log.Error(string.Format("FullTextSearchCache for ValueList '{0}' (ID={1}) not found ({2})", valueList.InternalName, valueList.Id, FullTextSearchCache.LastInitDateTime));
                     FullTextSearchCache.MissingValueLists.Add(valueList.Id);
                     return result;
                  }
                  else
                  {
                     FullTextSearchCache.MissingValueLists.Remove(valueList.Id);
                  }
                  cache = FullTextSearchCache.CachesForValueLists[valueList.Id];
               }
               else
               {
                  _log.Error("ValueList for '" + searchCache.InternalNameOfValueList + "' not found");
                  return result;
               }
            }

            // Collects every column RunCheckForColumn has handled, so the second pass skips them.
            List<IFullTextSearchColumnConfiguration> checkedColumns = new List<IFullTextSearchColumnConfiguration>();

            List<IFullTextSearchColumnConfiguration> mandatoryColumns = config.ColumnConfigurations.Where(c => c.Mandatory).ToList();
            if (mandatoryColumns.Any())
            {
               if (cache != null)
               {
                  bool oneMandatoryHitEnough = config.OneMandatoryHitEnough;

                  foreach (IFullTextSearchColumnConfiguration columnConfig in mandatoryColumns)
                  {
                     RunCheckForColumn(columnConfig, wordsContainer, resultByKey, searchCache, wordCombinationsInTextToCheck, clientId, cache, checkedColumns);

                     // The check uses the cumulative count. Once any mandatory column has produced
                     // hits, a later mandatory column with none does not stop the loop. Example:
                     // the first column adds 3 keys and the second adds 0, the count stays 3 and
                     // the loop continues. Stopping happens only while nothing at all has been
                     // found.
                     if (!oneMandatoryHitEnough && resultByKey.Count == 0)
                     {
                        return result;
                     }
                  }
               }
               // Whatever OneMandatoryHitEnough says, at least one hit across the mandatory
               // columns is needed to go on. This also ends the run when the cache is null.
               if (resultByKey.Count == 0)
               {
                  return result;
               }
            }


            if (cache != null)
            {
               // Except removes the mandatory columns already recorded in checkedColumns, leaving
               // the optional ones.
               var notMandatoryColumns = config.ColumnConfigurations.Except(checkedColumns);

               foreach (IFullTextSearchColumnConfiguration columnConfig in notMandatoryColumns)
               {
                  RunCheckForColumn(columnConfig, wordsContainer, resultByKey, searchCache, wordCombinationsInTextToCheck, clientId, cache, checkedColumns);
               }
            }

            // Per-key totals are computed here so the ranking below can order by them.
            foreach (var resultForKey in resultByKey.Values)
            {
               resultForKey.CalculateCompleteWordCount();
               resultForKey.CalculateMatchedCharacterCount();
            }

            // Builds space-free copies of the OCR items, with special characters removed, keeping
            // only texts longer than 2 characters. Example: "A B" becomes "AB", which has length 2
            // and is dropped.
            List<OcrItem> wordWithNoSpace = new List<OcrItem>();
            foreach (var item in wordCombinationsInTextToCheck)
            {
               string text = item.Text.RemoveSpecialChars(true).Replace(" ", "");
               if (text.Length > 2)
               {
                  var entry = item.Clone(false);
                  entry.Text = text;
                  wordWithNoSpace.Add(entry);
               }
            }

            // The first 200 candidates are the rows with the most matched characters, ties broken
            // by complete word count. All other rows follow, ordered by complete word count. Union
            // keeps this order, so every key stays a candidate.
            List<FullTextRecognitionResultForKey> tmpResultsByTextLength = resultByKey.Values.OrderByDescending(c => c.MatchedCharacterCount).ThenByDescending(x => x.CompleteWordCount).Take(200).ToList();
            List<FullTextRecognitionResultForKey> tmpResultsByWordCount = resultByKey.Values.OrderByDescending(c => c.CompleteWordCount).ThenByDescending(c => c.MatchedCharacterCount).Except(tmpResultsByTextLength).ToList();

            List<FullTextRecognitionResultForKey> orderedCandidateResults = tmpResultsByTextLength.Union(tmpResultsByWordCount).ToList();
            List<string> keys = orderedCandidateResults.Select(c => c.MatchedKey).ToList();
            // Rows for all candidate keys are loaded in one batch. Keys without a row are skipped
            // during scoring.
            var valueRows = searchCache.GetValuesByKeys(keys, clientId, null);

            // relevantColumnsCount is the number of all configured columns, so a row hit in fewer
            // columns is still divided by the full count. Example: 3 columns with 100 and 50
            // percent in two of them gives 150 / 3 = 50.
            RunCheckForOrderedItems(orderedCandidateResults, wordWithNoSpace, searchCache, config, wordsContainer.ColumnContainers, config.ColumnConfigurations.Count, clientId, valueRows);

            if (resultByKey.Values.Any())
            {
               AddressResultContainerAnalyzer analyzer = new AddressResultContainerAnalyzer();
               // The analyzer receives every collected result, scored or not, and returns the ones
               // it keeps. They are then ordered by percent, then by matched characters.
               List<FullTextRecognitionResultForKey> processedResults = analyzer.GetBestResultsByAddressContainer(resultByKey.Values);

               if (processedResults.Any())
               {
                  result.Results = processedResults.OrderByDescending(x => x.PercentMatching).ThenByDescending(e => e.MatchedCharacterCount).ToList();
               }
               else
               {
                  result.Results = new List<FullTextRecognitionResultForKey>();
               }
            }
         }
         if (_log.IsDebugEnabled)
         {
            if (result.Results.Any())
            {
               FullTextRecognitionResultForKey top = result.Results.ElementAt(0);
               _log.DebugFormat("Treffer Prozent: " + top.PercentMatching.ToString());
            }
         }

         return result;
      }

      /// <summary>
      /// Looks the normalized words of one column up in that column's word index and adds a hit to
      /// each row key that contains the word. The column is marked checked before any early return,
      /// so a column that bails out is still excluded from the second pass.
      /// </summary>
      private void RunCheckForColumn(IFullTextSearchColumnConfiguration columnConfig, WordsToCheckContainer wordsToCheckContainer, Dictionary<string, FullTextRecognitionResultForKey> resultsByKey, IDatabaseSearchCache searchCache, List<OcrItem> ocrItems, int clientId, TableCache cache, List<IFullTextSearchColumnConfiguration> checkedColumns)
      {

         checkedColumns.Add(columnConfig);
         // The indexer requires the column name to be a key. CreateEmptyContainer ensures this for
         // every configured column.
         NormalizedWordsForColumnContainer wordsContainer = wordsToCheckContainer.ColumnContainers[columnConfig.ColumnName];
         if (wordsContainer == null)
         {
            return;
         }

         // Filtering and normalization run once per column per call; later passes reuse the
         // result.
         if (!wordsContainer.Initialized)
         {
            FilterOcrItemsForColumn(ocrItems, wordsContainer);
         }


         int requiredWordLength = columnConfig.MinimumWordLength;
         string columnName = columnConfig.ColumnName;

         if (string.IsNullOrWhiteSpace(columnName))
         {
            _log.Error("ColumnName is null");
            return;
         }

         if (cache == null)
         {
            _log.Error("TableCache is null");
            return;
         }
         if (!cache.Columns.ContainsKey(columnName))
         {
            _log.Error("Column '" + columnName + "' not in TableCache of '" + cache.Name + "'");
            return;
         }

         Domain.ValueObjects.Cache.ColumnCache cacheForOneColumn = cache.Columns[columnName];

         List<string> matchedKeys = new List<string>();
         foreach (var item in wordsContainer.OcrItems)
         {
            // When MinimumWordLength is above 0, shorter words are not looked up. They are parked
            // in IgnoredItems, with the first list kept per word, so scoring can credit them later
            // if they sit near a matched line.
            if (requiredWordLength > 0 && item.Key.Length < requiredWordLength)
            {
               if (!wordsContainer.IgnoredItems.ContainsKey(item.Key))
               {
                  wordsContainer.IgnoredItems.Add(item.Key, item.Value);
               }
               continue;
            }
            if (cacheForOneColumn.Words.ContainsKey(item.Key))
            {
               // The index entry's Keys are the row keys whose column holds this word. Each such
               // row gets a result entry on first sight and then records the column, the word and
               // its OCR items.
               var valuesInAddressDatabase = cacheForOneColumn.Words[item.Key];
               List<string> possibleKeys = valuesInAddressDatabase.Keys;
               matchedKeys.Add(item.Key);
               foreach (string possibleKey in possibleKeys)
               {
                  if (!resultsByKey.ContainsKey(possibleKey))
                  {
                     resultsByKey.Add(possibleKey, new FullTextRecognitionResultForKey(possibleKey));
                  }
                  FullTextRecognitionResultForKey resultValue = resultsByKey[possibleKey];
                  resultValue.AddMatchedValues(columnName, item.Key, item.Value);
               }
            }
         }

         Debug.WriteLine("Anzahl treffer:" + matchedKeys.Count);
      }

      /// <summary>
      /// Scores the ranked candidates in order, attaching each one's value row and computing
      /// per-column matched characters and percentages, then the overall percent.
      /// </summary>
      private void RunCheckForOrderedItems(List<FullTextRecognitionResultForKey> orderedCandidateResults, List<OcrItem> wordWithNoSpace, IDatabaseSearchCache searchCache, FullTextRecognitionConfiguration configuration, Dictionary<string, NormalizedWordsForColumnContainer> normalizationContainers,  int relevantColumnsCount, int clientId, Dictionary<string, IValueRow> databaseEntries)
      {
         int takenCount = 0;

         Stopwatch sw = new Stopwatch();
         sw.Start();

         TextNormalizer textNormalizer = new TextNormalizer();

         foreach (FullTextRecognitionResultForKey resultForKey in orderedCandidateResults)
         {
            // The check comes before the increment, so scoring stops once takenCount reaches 201,
            // which means 201 candidates are scored.
            if (takenCount > 200)
            {
               break;
            }

            // Candidates without a loaded row are skipped and do not count toward the limit.
            if (!databaseEntries.ContainsKey(resultForKey.MatchedKey))
            {
               continue;
            }

            IValueRow row = databaseEntries[resultForKey.MatchedKey];
            // The row is attached before the time check, so the candidate at which the limit trips
            // keeps its row but gets no score.
            resultForKey.ValueRow = row;

            // Scoring stops after 5000 ms, except when a debugger is attached, so stepping through
            // the code does not cut the run short.
            if (sw.ElapsedMilliseconds > 5000)
            {
               if (!Debugger.IsAttached)
               {
                  break;
               }
            }
            // CheckRunComplete keeps a result from being scored twice if it appears again.
            if (resultForKey.CheckRunComplete)
            {
               continue;
            }
            resultForKey.CheckRunComplete = true;
            takenCount++;

            int perecentMatchingForField = 0;
            int MatchedCharacterCount = 0;
            foreach (KeyValuePair<string, ColumnResult> columnResultByColumn in resultForKey.ColumnResults)
            {
               ColumnResult columnResult = columnResultByColumn.Value;
               if (columnResult == null)
               {
                  continue;
               }

               if (string.IsNullOrEmpty(columnResult.ColumnValue))
               {
                  // A column value not set during matching is filled from the row. A null cell
                  // becomes an empty string.
                  columnResult.ColumnValue = row.RowData[columnResultByColumn.Key]?.ToString() ?? "";
               }

               string checkValue = columnResult.ColumnValue;
               // The value is split only on spaces, and the total counts letters without spaces.
               // Example: "Main Street" gives 10.
               string[] tmpValue = checkValue.Split(' ');
               int totalCharacterCount = GetCharacterCount(tmpValue);

               // Records the matched words, joined by a space, before ignored short words can be
               // added below.
               if (columnResult.MatchedWords.Count > 1)
               {
                  columnResult.MatchedTextBeforeDetailSearch = columnResult.MatchedWords.Aggregate((x, y) => x + " " + y);
               }
               else
               {
                  columnResult.MatchedTextBeforeDetailSearch = columnResult.MatchedWords.FirstOrDefault();
               }
     
               // An ignored short word is credited when it is literally one of the value's
               // space-separated words and one of its OCR items is on a matched line or directly
               // above one (its Line + 1 is a matched line). Its whole item list is added once.
               Dictionary<string, List<OcrItem>> allItems = normalizationContainers[columnResultByColumn.Key].IgnoredItems;
               if (allItems.Any())
               {
                  List<int> itemLines = columnResult.MatchedItems.SelectMany(c => c.Value.Select(x => x.Line)).ToList();
                  foreach (KeyValuePair<string, List<OcrItem>> item in allItems)
                  {
                     if (tmpValue.Contains(item.Key) && !string.IsNullOrEmpty(item.Key))
                     {
                        foreach (OcrItem singleItem in item.Value)
                        {
                           if (itemLines.Contains(singleItem.Line) || itemLines.Contains(singleItem.Line + 1))
                           {
                              columnResult.AddMatchedItems(item.Key, item.Value);
                              break;
                           }
                        }
                     }
                  }
               }

               // True when the matched list is at least as long as the value's word list and every
               // matched word is one of them. Example: value "Main Street" with {"Main"} matched
               // gives false, because the counts differ.
               columnResult.AllWordsFromDatabaseFound = CompareLists(columnResult.MatchedWords, tmpValue);
               columnResult.MatchedWordsCount = columnResult.MatchedItems.SelectMany(c => c.Value).Count();
               columnResult.MatchedWordsCountWordsDistinct = columnResult.MatchedWords.Count;
               // Capped at the value's own character count, so the matched count never exceeds it.
               // The percentage then comes from GetPercent on that total.
               columnResult.MatchedCharacterCount = Math.Min(totalCharacterCount, GetCharacterCount(columnResult.MatchedWords));
               columnResult.MatchingPercent = totalCharacterCount.GetPercent(columnResult.MatchedCharacterCount);
               MatchedCharacterCount += columnResult.MatchedCharacterCount;

               perecentMatchingForField += columnResult.MatchingPercent;
            }

            if (resultForKey.ColumnResults.Count > 0)
            {
               // Integer division by all configured columns, not just the matched ones. A value
               // above 100 only breaks into an attached debugger.
               resultForKey.PercentMatching = perecentMatchingForField / relevantColumnsCount;
               if (resultForKey.PercentMatching > 100)
               {
                  valreza.CaptureThis.Common.Tools.DebugCTTools.BreakIfDebuggerIsAttached();
               }
            }
            else
            {
               resultForKey.PercentMatching = 0;
            }

            // Replaces the value from CalculateMatchedCharacterCount with the sum of the capped
            // per-column counts.
            resultForKey.MatchedCharacterCount = MatchedCharacterCount;
         }

         sw.Stop();
      }

      /// <summary>
      /// Checks a row's Name, Zip and City against the space-free OCR words and records the
      /// findings in a new AddressAnalyzeResult. All three keys must be present in the row data,
      /// otherwise nothing is attached.
      /// </summary>
      private void RunAddressCheck(FullTextRecognitionResultForKey fullTextRecognitionResult, IValueRow valueRow, List<OcrItem> wordWithNoSpace, int clientId)
      {
         if (fullTextRecognitionResult != null && !string.IsNullOrEmpty(fullTextRecognitionResult.MatchedKey))
         {
            if (!valueRow.RowData.ContainsKey("Name"))
            {
               return;
            }
            if (!valueRow.RowData.ContainsKey("Zip"))
            {
               return;
            }
            if (!valueRow.RowData.ContainsKey("City"))
            {
               return;
            }

            AddressAnalyzeResult addressResult = new AddressAnalyzeResult();
            fullTextRecognitionResult.AddressAnalyzeResult = addressResult;

            string name = valueRow.TryGetRowData<string>("Name");
            string zip = valueRow.TryGetRowData<string>("Zip");
            string city = valueRow.TryGetRowData<string>("City");

            // The country is the first run of 1 to 3 capital letters in the city value. Example:
            // "D 12345 Town" gives "D"; no capitals gives an empty string.
            string country = GetCountry(city);

            #region Check name
            if (!string.IsNullOrWhiteSpace(name))
            {
               CompanyComparer companyComparer = new CompanyComparer();

               // A full name match needs both a line beginning with the name and one item equal to
               // the whole name, ignoring case. Failing that, the flags are tried in this order:
               // all name parts found, then a name start, then a partial match.
               bool foundSubstring = FindStartForName(name, wordWithNoSpace);
               if (foundSubstring && wordWithNoSpace.Any(c => String.Equals(c.Text, name, StringComparison.InvariantCultureIgnoreCase)))
               {
                  addressResult.FullNameFound = true;
               }
               else
               {
                  if (FindNameMixed(name, wordWithNoSpace))
                  {
                     addressResult.FullNameFound = true;
                  }
                  else if (foundSubstring)
                  {
                     addressResult.NameStartFound = true;
                  }
                  else if (FindPart(name, wordWithNoSpace))
                  {
                     addressResult.NamePartFound = true;
                  }
               }
            }
            #endregion

            #region Check zip
            if (!string.IsNullOrWhiteSpace(zip))
            {
               ZipCodeComparer zipCodeComparer = new ZipCodeComparer();
               // An exact zip sets FullZipFound. Otherwise an OCR text whose normalized form is a
               // prefix of the normalized zip sets ZipStartFound. Example: zip "12345" with OCR
               // "123".
               if (wordWithNoSpace.Any(c => String.Equals(c.Text, zip, StringComparison.InvariantCultureIgnoreCase)))
               {
                  addressResult.FullZipFound = true;
               }
               else if (wordWithNoSpace.Any(c => AlgorithmNormalizer.Normalize2(zip).StartsWith(AlgorithmNormalizer.Normalize2(c.Text), StringComparison.InvariantCultureIgnoreCase)))
               {
                  addressResult.ZipStartFound = true;
               }
            }
            #endregion

            #region Check city
            if (!string.IsNullOrWhiteSpace(city))
            {
               CityComparer cityComparer = new CityComparer();
               // City flags follow a fixed precedence: an exact match, then a match at the start,
               // then a partial match. Only the first that applies is set.
               if (wordWithNoSpace.Any(c => String.Equals(c.Text, city, StringComparison.InvariantCultureIgnoreCase)))
               {
                  addressResult.FullCityFound = true;
               }
               else if (FindStart(city, wordWithNoSpace))
               {
                  addressResult.CityStartFound = true;
               }
               else if (FindPart(city, wordWithNoSpace))
               {
                  addressResult.CityPartFound = true;
               }
            }
            #endregion

            #region Check country

            // Compared in lower case, so "d" on the page matches country "D".
            if (wordWithNoSpace.Any(c => c.Text.ToLower() == country.ToLower()))
            {
               addressResult.CountryFound = true;
            }

            #endregion
         }
      }

      /// <summary>
      /// The normalized name is split at the separators, and parts matching the CompanyReplacements
      /// pattern are dropped. Every remaining part must equal the normalized form of some OCR text.
      /// An empty part, for example from two adjacent separators, makes the result false.
      /// </summary>
      private bool FindNameMixed(string searchText, List<OcrItem> wordWithNoSpace)
      {
         if (!string.IsNullOrEmpty(searchText))
         {
            searchText = AlgorithmNormalizer.Normalize2(searchText);
            string[] searchTextParts = searchText.Split(_seperators);
            searchTextParts = searchTextParts.Where(c => !Regex.IsMatch(c, FullTextRecognitionConfigurationFactory.CompanyReplacements, RegexOptions.IgnoreCase)).ToArray();
            if (wordWithNoSpace != null && wordWithNoSpace.Any() && searchTextParts.Any())
            {
               foreach (string part in searchTextParts)
               {
                  string normalized = part;
                  if (string.IsNullOrEmpty(normalized))
                  {
                     return false;
                  }
                  else
                  {
                     if (wordWithNoSpace.All(c =>
                           AlgorithmNormalizer.Normalize2(c.Text) != normalized
                        ))
                     {
                        return false;
                     }
                  }
               }
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// True if the normalized form of some OCR text longer than 1 character occurs inside the
      /// normalized search text. Otherwise each separator-split part longer than 2 characters is
      /// normalized and checked the same way. Inputs of length 0 or 1 give false.
      /// </summary>
      private bool FindPart(string searchText, List<OcrItem> wordWithNoSpace)
      {
         if (string.IsNullOrEmpty(searchText))
            return false;
         else if (searchText.Length == 1)
            return false;
         else if (wordWithNoSpace.Any(c => c.Text.Length > 1 && !string.IsNullOrEmpty(AlgorithmNormalizer.Normalize2(c.Text)) && AlgorithmNormalizer.Normalize2(searchText).Contains(AlgorithmNormalizer.Normalize2(c.Text))))
         {
            return true;
         }
         else
         {
            string[] arr = searchText.Split(_seperators);
            foreach (string part in arr)
            {
               if (!string.IsNullOrEmpty(part) && part.Length > 2)
               {
                  string normalizedSearchWord = AlgorithmNormalizer.Normalize2(part);
                  if (wordWithNoSpace.Any(c => c.Text.Length > 1))
                  {
                     if (wordWithNoSpace.Any(c =>
                     {
                        string normalizedOCR = AlgorithmNormalizer.Normalize2(c.Text);
                        return !string.IsNullOrWhiteSpace(normalizedOCR) && normalizedSearchWord.Contains(normalizedOCR);
                     }))
                     {
                        return true;
                     }
                  }
               }
            }
            return false;
         }
      }

      /// <summary>
      /// Like FindPart, but the normalized OCR text must be a prefix, ignoring case. It is checked
      /// first against the whole normalized text and then against each part longer than 2
      /// characters.
      /// </summary>
      private bool FindStart(string searchText, List<OcrItem> wordWithNoSpace)
      {
         if (string.IsNullOrEmpty(searchText))
            return false;
         else if (searchText.Length == 1)
            return false;
         else
         {
            searchText = AlgorithmNormalizer.Normalize2(searchText);
            if (wordWithNoSpace.Any(c => c.Text.Length > 1 && !string.IsNullOrEmpty(AlgorithmNormalizer.Normalize2(c.Text)) && searchText.StartsWith(AlgorithmNormalizer.Normalize2(c.Text), StringComparison.InvariantCultureIgnoreCase)))
            {
               return true;
            }
            else
            {
               string[] searchTextParts = searchText.Split(_seperators);

               foreach (string searchTextPart in searchTextParts)
               {
                  if (!string.IsNullOrEmpty(searchTextPart) && searchTextPart.Length > 2)
                  {
                     if (wordWithNoSpace.Any(c => c.Text.Length > 1 && !string.IsNullOrEmpty(AlgorithmNormalizer.Normalize2(c.Text)) && searchTextPart.StartsWith(AlgorithmNormalizer.Normalize2(c.Text), StringComparison.InvariantCultureIgnoreCase)))
                     {
                        return true;
                     }
                  }
               }
               return false;
            }
         }
      }

      /// <summary>
      /// The items are ordered by Left before grouping, and GroupBy keeps that order inside each
      /// group, so each group's first item is the leftmost word of its line. True if the normalized
      /// name starts with one of these words. This comparison is case-sensitive, unlike FindStart.
      /// </summary>
      private bool FindStartForName(string searchText, List<OcrItem> wordWithNoSpace)
      {
         if (string.IsNullOrEmpty(searchText))
            return false;
         else if (searchText.Length == 1)
            return false;
         else
         {
            IEnumerable<IGrouping<int, OcrItem>> itemsGroupedBy = wordWithNoSpace.OrderBy(c => c.Region.Left).GroupBy(c => c.Line);
            foreach (var itemsForSingleLine in itemsGroupedBy)
            {
               if (AlgorithmNormalizer.Normalize2(searchText).StartsWith(AlgorithmNormalizer.Normalize2(itemsForSingleLine.ElementAt(0).Text)))
                  return true;
            }
            return false;
         }
      }

      /// <summary>
      /// Returns the city part of a combined value. The first pattern wants at least one space
      /// after the country letters; the second wants a hyphen. Example: "D-12345 Town" fails the
      /// first pattern (a digit follows the hyphen) and gives "Town" from the second. Without a
      /// match the whole value is returned.
      /// </summary>
      private string GetCity(int index, List<string> cityEntires, List<string> zipEntires)
      {
         string cityVal = cityEntires[index];
         if (!string.IsNullOrWhiteSpace(cityVal))
         {
            Match m = Regex.Match(cityVal, @"(?<COUNTRY>[A-Z]{1,3})-?( )+(?<ZIP>[0-9]{2,5}(-\d{3})?)?( )*(?<CITY>.{1,50})?");
            if (m.Success)
            {
               string city = m.Groups["CITY"].Value;
               if (!string.IsNullOrWhiteSpace(city))
               {
                  return city;
               }
            }

            m = Regex.Match(cityVal, @"(?<COUNTRY>[A-Z]{1,3})-( )*(?<ZIP>[0-9]{2,5}(-\d{3})?)?( )*(?<CITY>.{1,50})?");
            if (m.Success)
            {
               string city = m.Groups["CITY"].Value;
               if (!string.IsNullOrWhiteSpace(city))
               {
                  return city;
               }
            }
         }

         return cityVal;
      }

      /// <summary>
      /// Prefers the zip entry at the index. Otherwise it takes a 4 or 5 digit group from the city
      /// value, for example "12345" from "D 12345 Town", or returns an empty string.
      /// </summary>
      private string GetZip(int index, List<string> cityEntires, List<string> zipEntires)
      {
         string zip = zipEntires[index];
         if (!string.IsNullOrEmpty(zip))
         {
            return zip;
         }
         else
         {
            string cityVal = cityEntires[index];
            if (!string.IsNullOrEmpty(cityVal))
            {
               Match m = Regex.Match(cityVal, @"(?<COUNTRY>[A-Z]{1,3})-?( )*(?<ZIP>[0-9]{4,5})?( )*(?<CITY>.{1,50})?");
               if (m.Success)
               {
                  string tmpZip = m.Groups["ZIP"].Value;
                  if (!string.IsNullOrEmpty(tmpZip))
                  {
                     return tmpZip;
                  }
               }
            }
            return string.Empty;
         }
      }

      /// <summary>
      /// Extracts the COUNTRY group, the first run of 1 to 3 capital letters, or returns an empty
      /// string.
      /// </summary>
      private string GetCountry(string cityVal)
      {
         if (!string.IsNullOrEmpty(cityVal))
         {
            Match m = Regex.Match(cityVal, @"(?<COUNTRY>[A-Z]{1,3})( )*(?<ZIP>[0-9]{4,5})?( )*(?<CITY>.{1,50})?");
            if (m.Success)
            {
               string country = m.Groups["COUNTRY"].Value;
               if (!string.IsNullOrEmpty(country))
               {
                  return country;
               }
            }
         }
         return string.Empty;
      }

      private int GetCharacterCount(IEnumerable<string> listWithWordsToCheck)
      {
         int tmpResult = listWithWordsToCheck.Sum(c => c.Length);
         return tmpResult;
      }


      /// <summary>
      /// True when the first list has at least as many entries as the second and each of its
      /// entries appears in the second. Example: {"a","b"} against {"a","b"} gives true, and {"a"}
      /// against {"a","b"} gives false.
      /// </summary>
      private bool CompareLists(IEnumerable<string> listWithWordsToCheck, IEnumerable<string> listWithAllWords)
      {
         if (listWithWordsToCheck.Count() < listWithAllWords.Count())
            return false;
         if (listWithWordsToCheck.Any(x => !listWithAllWords.Contains(x)))
            return false;
         return true;
      }

      /// <summary>
      /// Concatenates the ShortGroups items of every page, skipping pages where they are null.
      /// </summary>
      public List<OcrItem> GetItems(MultiPageResultReader ocrResults, FullTextRecognitionConfiguration config)
      {
         List<OcrItem> ocrItems = new List<OcrItem>();
         foreach (SinglePageResultReader result in ocrResults.OcrPages)
         {
            if (result.ShortGroups == null)
            {
               continue;
            }
            else
            {
               ocrItems.AddRange(result.ShortGroups);
            }
         }

         return ocrItems;
      }

      /// <summary>
      /// Drops items the column config marks as irrelevant and groups the rest by their normalized
      /// text, so repeated words become one key with all their OCR items. Then it marks the
      /// container initialized and replaces its OcrItems.
      /// </summary>
      public static void FilterOcrItemsForColumn(List<OcrItem> itemsToCheck, NormalizedWordsForColumnContainer columnContainer)
      {
         var normalizedItemsForColumn = new Dictionary<string, List<OcrItem>>();
         IFullTextSearchColumnConfiguration columnConfig = columnContainer.ColumnConfig;
         foreach (OcrItem item in itemsToCheck)
         {
            if (!columnConfig.IsRelevant(item.Text))
            {
               continue;
            }
            string normalizedText = item.Text.NormalizeForSearch(columnContainer.ColumnConfig);
            if (!normalizedItemsForColumn.ContainsKey(normalizedText))
            {
               normalizedItemsForColumn.Add(normalizedText, new List<OcrItem>());
            }
            normalizedItemsForColumn[normalizedText].Add(item);
         }

         columnContainer.Initialized = true;
         columnContainer.OcrItems = normalizedItemsForColumn;
      }

      private WordsToCheckContainer CreateEmptyContainer(FullTextRecognitionConfiguration config)
      {
         WordsToCheckContainer container = new WordsToCheckContainer();
         foreach (IFullTextSearchColumnConfiguration columnConfig in config.ColumnConfigurations)
         {
            NormalizedWordsForColumnContainer columnContainer = null;
            columnContainer = new NormalizedWordsForColumnContainer();
            columnContainer.ColumnConfig = columnConfig;

            // Dictionary.Add requires unique column names across the configuration.
            container.ColumnContainers.Add(columnConfig.ColumnName, columnContainer);
         }

         return container;
      }
   }
}
