/*
 * Collects candidate regions of OCR text for organization recognition and turns them into filtered
 * classification items. GetRegions picks regions by RegionName: field regions from the field
 * region recognizer, a box around the page-1 receiver address results, the whole first page, each
 * page, or word groups. The merged receiver case calls GetRegions for the first page and sends
 * that region through GetValidClassificationItemList. It then turns the classified items back into
 * regions and de-duplicates them with DistinctRegionsByPageAndRegion.
 * GetValidClassificationItemList runs GetNormalizedRegions, categorization, validation, a fuzzy
 * rating filter and de-duplication, and can write analysis files. The methods share _container for
 * the document, OCR reader and profile.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public partial class OrganizationvalreZaRecognitionService 
        : IOrganizationvalreZaRecognitionService
    {
        /// <summary>
        /// Any exception inside the switch is logged and the list built so far is returned, so
        /// callers get an empty or partial list instead of an exception. This includes the
        /// NotSupportedException thrown for RegionName.All, which the same catch handles.
        /// </summary>
        private List<RecognitionResult> GetRegions(RegionName regionName)
        {
            WriteLog($"Read Region: {regionName}", "Debug");

            List<RecognitionResult> resultList = new List<RecognitionResult>();

            try
            {
                switch (regionName)
                {
                    // The four field-based cases differ only in the field name passed to the field
                    // region recognizer, and its results are appended as returned.
                    case RegionName.ReceiverRegion:
                        resultList.AddRange(_fieldRegionRecognition.GetRegionsForField(_container, "ReceiverRegion"));
                    break;
                    case RegionName.ReceiverOfGoods:
                        resultList.AddRange(_fieldRegionRecognition.GetRegionsForField(_container, "ReceiverOfGoodsRegion"));
                    break;
                    case RegionName.SenderOfGoods:
                        resultList.AddRange(_fieldRegionRecognition.GetRegionsForField(_container, "SenderOfGoodsRegion"));
                    break;
                    case RegionName.ReceiverOfInvoice:
                        resultList.AddRange(_fieldRegionRecognition.GetRegionsForField(_container, "ReceiverOfInvoiceRegion"));
                    break;
                    case RegionName.DetectedAddressOnPage1PlusPadding:
                        {
                            // Without an OCR reader, or with no pages, there is no first page to
                            // intersect with, so the empty list is returned at once.
                            if(_container.MultiPageResultReader == null || _container.MultiPageResultReader.PageCount <= 0)
                            {
                                return resultList;
                            }

                            // The lambda sets page1Found as a side effect. FirstOrDefault stops at
                            // the first match, so the flag is true only when a page keyed 1
                            // exists, and it tells a real match from the default value
                            // FirstOrDefault returns otherwise.
                            bool page1Found = false;
                            var page1Regions = _container.RecognitionDocument.SupplierResults.PageResults.FirstOrDefault(x =>
                            {
                                page1Found = x.Key == 1;
                                return page1Found;
                            });

                            if (page1Found)
                            {
                                List<OcrItem> addressRegions = new List<OcrItem>();
                                // Only OCR items linked to page-1 supplier results whose field
                                // name counts as a receiver address field go into the box.
                                foreach (var result in page1Regions.Value.Values)
                                {
                                    if (ReceiverConstantFieldNames.IsReceiverAddressField(result.FieldName))
                                    {
                                        addressRegions.Add(result.LinkedOcrItem);
                                    }
                                }

                                if (addressRegions.Count > 0)
                                {
                                    // The box is the plain union of the item regions. For example,
                                    // items at (100,200)-(300,220) and (110,230)-(280,250) give
                                    // left 100, top 200, right 300 and bottom 250, which is a 200
                                    // by 50 rectangle.
                                    int left = addressRegions.Min(x => x.Region.Left);
                                    int top = addressRegions.Min(x => x.Region.Top);
                                    int bottom = addressRegions.Max(x => x.Region.Bottom);
                                    int right = addressRegions.Max(x => x.Region.Right);

                                    int width = right - left;
                                    int height = bottom - top;

                                    Rectangle nullableWithPadding = new Rectangle(left, top, width, height);
                                    // Only boxes shorter than seven line heights of the first OCR
                                    // page are used. With LineHeight 20, the height must be under
                                    // 140, or no region is added for this case.
                                    if (nullableWithPadding.Height < _container.MultiPageResultReader.OcrPages[0].LineHeight * 7)
                                    {
                                        OcrItem[] intersectItems = _container.MultiPageResultReader.OcrPages[0].GetItemsIntersect(nullableWithPadding);
                                        if (intersectItems != null)
                                        {
                                            // The composite item holds the intersecting words,
                                            // sorted by OcrItemLocationComparer. It is placed on
                                            // page 1 and takes the smallest line number among
                                            // those words.
                                            OcrItem item = new OcrItem();
                                            item.InnerItems.AddRange(intersectItems.OrderBy(x => x, new OcrItemLocationComparer()));
                                            item.Region = nullableWithPadding;
                                            item.Page = 1;
                                            item.Line = intersectItems.Min(x => x.Line);

                                            // This is called after InnerItems and Region are
                                            // filled and before item.Text is read by result.Set.
                                            RefreshOcrItemText(item);

                                            // The result is tagged as a detection with default
                                            // validity. Region and ScaledRegion are both the same
                                            // box.
                                            RecognitionResult result = new RecognitionResult(RecognitionSource.Detection);
                                            result.LinkedOcrItem = item;
                                            result.Page = 1;
                                            result.Validity = ValidityContainer.Default;
                                            result.Region = item.Region;
                                            result.ScaledRegion = item.Region;
                                            result.Set(item.Text);

                                            resultList.Add(result);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case RegionName.MergedReceiverRegionOfPage1PlusPadding:
                        // The whole first page is categorized against the
                        // ReceiverOrganizationvalreZa5 configuration, and the matching items
                        // become the candidate regions.
                        List<RecognitionResult> senderAddressRegions = GetRegions(RegionName.FirstPage);
                        FieldRecognitionConfigurationList configurations = _recognitionConfigurationFactory.GetConfiguration(_container.Profile, new List<string>() { "ReceiverOrganizationvalreZa5" });
                        configurations.SplitFieldTypeInternalNames = Array.Empty<string>();
                        // Passing true asks the validator to also check by database. The
                        // first-page region is normalized, categorized and filtered here like any
                        // other region list.
                        ClassificationItemList classificationItems = GetValidClassificationItemList(senderAddressRegions, configurations, true);
                        resultList.AddRange(GetRegionsFromClassificationItems(classificationItems));

                        // Categories added during categorization are cleared on the inner items of
                        // the kept regions and of the first-page region. Those OcrItem objects
                        // come from the OCR page's word list, so later categorizations of the same
                        // words start empty.
                        foreach (OcrItem resultOcrItem in resultList.SelectMany(o => o.LinkedOcrItem.InnerItems))
                        {
                            resultOcrItem.Categories.Clear();
                        }

                        foreach (OcrItem regionOcrItem in senderAddressRegions.SelectMany(o => o.LinkedOcrItem.InnerItems))
                        {
                            regionOcrItem.Categories.Clear();
                        }

                        // Regions whose rectangle lies inside a longer-text region on the same
                        // page are dropped.
                        resultList = DistinctRegionsByPageAndRegion(resultList);
                        break;
                    case RegionName.FirstPage:
                        {
                            if(_container.MultiPageResultReader == null || _container.MultiPageResultReader.PageCount <= 0)
                            {
                                return resultList;
                            }

                            // Only the first OCR page is used. All its words go into one composite
                            // item in OcrItemLocationComparer order, and its lines are attached as
                            // LinkedLines.
                            SinglePageResultReader page = _container.MultiPageResultReader.OcrPages[0];
                            OcrItem item = new OcrItem();
                            item.InnerItems.AddRange(page.Words.OrderBy(x => x, new OcrItemLocationComparer()));
                            RefreshOcrItemText(item);


                            RecognitionResult result = new RecognitionResult(RecognitionSource.Detection);
                            result.Page = page.Page;
                            result.LinkedOcrItem = item;
                            result.LinkedLines = page.OcrLines;
                            resultList.Add(result);
                        }
                        break;
                    case RegionName.AllPages:
                        {
                            if(_container.MultiPageResultReader == null || _container.MultiPageResultReader.PageCount <= 0)
                            {
                                return resultList;
                            }

                            // Each page yields one result. Its words are added in the reader's
                            // order without sorting, and the result uses the default
                            // RecognitionResult constructor instead of
                            // RecognitionSource.Detection.
                            MultiPageResultReader multiPageResultReader = _container.MultiPageResultReader;
                            foreach (SinglePageResultReader page in multiPageResultReader)
                            {
                                OcrItem item = new OcrItem();
                                item.InnerItems.AddRange(page.Words);
                                RefreshOcrItemText(item);

                                RecognitionResult result = new RecognitionResult();
                                result.Page = page.Page;
                                result.LinkedOcrItem = item;
                                result.LinkedLines = page.OcrLines;
                                resultList.Add(result);
                            }
                        }
                        break;
                    case RegionName.WordGroups:
                        // Only word groups of page 1 are requested.
                        resultList.AddRange(GetWordGroups(1));
                        break;
                    case RegionName.All:
                        throw new System.NotSupportedException(string.Format("Die Region '{0}' wird für die initiale Ermittlung nicht unterstützt.", regionName));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return resultList;
        }

        /// <summary>
        /// Each classification item's normalized OcrItem becomes a detection result with that
        /// item's region. Page is not assigned here, so it keeps whatever the constructor sets.
        /// </summary>
        private List<RecognitionResult> GetRegionsFromClassificationItems(ClassificationItemList classificationItems)
        {
            List<RecognitionResult> recognitionResults = new List<RecognitionResult>();
            foreach (var item in classificationItems)
            {
                RecognitionResult r = new RecognitionResult(RecognitionSource.Detection);
                r.LinkedOcrItem = item.RecognitionNormalizationItem.OcrItem;
                r.Region = item.RecognitionNormalizationItem.OcrItem.Region;
                recognitionResults.Add(r);
            }

            return recognitionResults;
        }

        /// <summary>
        /// Greedy de-duplication works in order of text length, longest first. A region is skipped
        /// when an already kept region on the same page fully contains its rectangle. For example,
        /// a 40-character region at (0,0,100,50) suppresses a 10-character one at (10,10,20,10) on
        /// the same page but not on another page. Equal rectangles keep the longer text, and equal
        /// lengths keep input order because OrderByDescending is stable.
        /// </summary>
        private List<RecognitionResult> DistinctRegionsByPageAndRegion(List<RecognitionResult> regions)
        {
            List<RecognitionResult> resultList = new List<RecognitionResult>();

            foreach (RecognitionResult region in regions.OrderByDescending(x => x.LinkedOcrItem.Text.Length))
            {
                if (resultList.Any(x => x.Page == region.Page && x.LinkedOcrItem.Region.Contains(region.LinkedOcrItem.Region)))
                {
                    continue;
                }

                resultList.Add(region);
            }

            return resultList;
        }

        /// <summary>
        /// For each distinct page among the regions, word groups of that page that intersect any
        /// region are collected. A group hitting several regions is added once per hit. The final
        /// de-duplication removes those repeats, since a rectangle contains itself.
        /// </summary>
        private List<RecognitionResult> GetExpandedRegions(RecognitionContainer container, OrganizationvalreZaRecognitionTarget recognitionTarget, List<RecognitionResult> regions)
        {
            List<RecognitionResult> resultList = new List<RecognitionResult>();
            var pages = regions.Select(region => region.Page).Distinct();

            foreach (var page in pages)
            {
                var wordGroups = GetWordGroups(page);
                foreach (var wordGroup in wordGroups)
                {
                    foreach (var receiverRegion in regions)
                    {
                        if (wordGroup.Page == receiverRegion.Page && wordGroup.Region.IntersectsWith(receiverRegion.Region))
                        {
                            resultList.Add(wordGroup);
                        }
                    }
                }
            }

            List<RecognitionResult> results = DistinctRegionsByPageAndRegion(resultList);
            return results;
        }


        private ClassificationItemList GetValidClassificationItemList(List<RecognitionResult> regions, FieldRecognitionConfigurationList fieldRecognitionConfigurations, bool validateByDatabase = false)
        {
            // A null list is treated as empty, so all counts below become zero.
            regions = regions ?? new List<RecognitionResult>();

            var exportPath = _writeAnalyseDataToExportPath ? _container.Profile.GetExportPath() : null;
            // The debug file path is always computed but only written when analysis output is
            // enabled. When the export path is blank, it falls back to the root of C:.
            var debugMeasuringDataPath = System.IO.Path.Combine(string.IsNullOrWhiteSpace(exportPath) ? "C:\\" : exportPath, OcrItemCategoriesWriter.Filename + "_DebugMessuringData.csv");
            // ElapsedTicks is recorded after validation and filtering. The millisecond value
            // logged later is read after Stop, so it also covers any file writing.
            var sw = System.Diagnostics.Stopwatch.StartNew();
            var normalizedRegions = GetNormalizedRegions(regions, fieldRecognitionConfigurations);

            var barcode = _container.RecognitionDocument.GetBarcode();
            var debugMeasuringData = new DebugMeasuringData();
            debugMeasuringData.Barcode = barcode;
            debugMeasuringData.CountOfRegion = regions.Count;

            try
            {
                debugMeasuringData.CountOfOcrItemsFromRegions =
                    regions.Sum(region => region.LinkedOcrItem?.InnerItems?.Count ?? 0);
                debugMeasuringData.CountOfRegionsLine = regions.Sum(region =>
                    (region.LinkedOcrItem?.MaxLine - region.LinkedOcrItem?.MinLine + 1) ?? 0);
                // The total word count covers all OCR pages. When no reader exists, it falls back
                // to the number of inner items found in the regions.
                debugMeasuringData.CountOfOcrItems = _container.MultiPageResultReader != null ?
                    _container.MultiPageResultReader.OcrPages.Sum(x => x.Words.Length) : debugMeasuringData.CountOfOcrItemsFromRegions;
            }
            catch (Exception exception)
            {
                Log.Warn(exception);
            }

            // Categorize returns nothing; its effect reaches Validate only through the
            // normalizedRegions and debug data passed to it.
            _ocrItemCategorizer.Categorize(normalizedRegions, fieldRecognitionConfigurations, debugMeasuringData);

            // A reliable ReceiverOrganizationvalreZa3 result, meaning one that is safe and comes
            // from barcode, database or receiver, is passed to validation as reference. The first
            // one found is used.
            RecognitionResult balkenCodeReceiverResult = null;
            // Only configurations for ReceiverOrganizationvalreZa3 are examined. The first final
            // result that is safe and comes from barcode, database or receiver becomes the
            // reference, and missing results are skipped.
            foreach (FieldRecognitionConfiguration curFieldRecognitionConfiguration in fieldRecognitionConfigurations)
            {
                if (curFieldRecognitionConfiguration.Field.InternalName == "ReceiverOrganizationvalreZa3")
                {
                    RecognitionResult curRecognitionResult =
                        _container.RecognitionDocument.GetFinalResult(curFieldRecognitionConfiguration.Field.InternalName);
                    if (curRecognitionResult == null)
                    {
                        continue;
                    }

                    if (curRecognitionResult.Validity.IsSafe() && (curRecognitionResult.RecognitionSource == RecognitionSource.Barcode || curRecognitionResult.RecognitionSource == RecognitionSource.Database || curRecognitionResult.RecognitionSource == RecognitionSource.Receiver))
                    {
                        balkenCodeReceiverResult = curRecognitionResult;
                        break;
                    }
                }
            }

            // With no qualifying reference result, null is passed as the reference.
            var classificationItems = _categorizedOcrItemValidator.Validate(normalizedRegions, validateByDatabase, balkenCodeReceiverResult);

            // Fuzzy matching is on by default with a threshold of 80. When it is switched off the
            // threshold is 100, so a rating of 85 passes in the first case and fails in the
            // second.
            bool isFuzzyEnabled = _container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AddressRecognition_FuzzyMatchingEnabled, true);
            int fuzzyMatchingPercent = isFuzzyEnabled ? _container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AddressRecognition_FuzzyMatchingPercent, 80) : 100;

            ClassificationItemList above80matches = new ClassificationItemList();
            above80matches.AddRange(classificationItems.Where(x => x.TypeRating.Rating >= fuzzyMatchingPercent));
            classificationItems = above80matches;

            ClassificationItemList distinctClassificationItems = new ClassificationItemList();
            // Enumerable.Distinct keeps the first item of each group that the comparer treats as
            // equal by type and OCR text, so earlier validator output wins.
            distinctClassificationItems.AddRange(classificationItems.Distinct(new ClassificationItemEqualityComparerByTypeAndOcrText()));
            classificationItems = distinctClassificationItems;

            debugMeasuringData.TicksToMatchOcrItems = sw.ElapsedTicks;

            // The CSV of categories and the measuring data are written only when analysis output
            // is enabled and the document's manager mode maps to the station name "Erkennung".
            if (_writeAnalyseDataToExportPath && LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode).Equals("Erkennung"))
            {
                DataTable csv = OcrItemCategoriesDataTable.GetAndCreateDataTable();
                OcrItemCategoriesDataTable.FillDataTable(csv, normalizedRegions, classificationItems, barcode, debugMeasuringData);

                if (LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode).Equals("Erkennung"))
                {
                    OcrItemCategoriesWriter.WriteFile(csv, _container.Profile.GetExportPath(), "any");

                    OcrItemCategoriesWriter.WriteFile(debugMeasuringDataPath, debugMeasuringData);
                }
            }

            sw.Stop();
            WriteLog("Benötigte Zeit: {0} in {1}ms", new string[] { $"{_messagePrefix}: OcrItem kategorisieren (Phase 2)", sw.ElapsedMilliseconds.ToString() }, "Debug");

            //Debug Modus ermitteln
            if (LogServiceStationNames.GetStationNameByManagerMode(_container.RecognitionDocument.Mode).Equals("Erkennung"))
            {
                if (_writeAnalyseDataToExportPath)
                {
                    DebugHelper(classificationItems);
                }
            }

            return classificationItems;
        }

        /// <summary>
        /// Each region yields one normalization item for its whole OCR item. Below it sits one
        /// inner normalization item per word piece, and every item is normalized against the same
        /// configurations.
        /// </summary>
        public List<RecognitionNormalizationItem> GetNormalizedRegions(List<RecognitionResult> regions, FieldRecognitionConfigurationList fieldRecognitionConfigurations)
        {
            List<RecognitionNormalizationItem> result = new List<RecognitionNormalizationItem>();

            // csdev-4140 / csdev-5032
            // SonderZeichen für das Zerhacken zum RTrim verwenden
            // Kein Punkt beim zerhacken, da es sonst Probleme gibt mit: addresse.Replace("str.", "straße")
            List<char> charRemoveList = new List<char>(RecognitionNormalizationService.SpecialCharsWithoutDot);
            // The word separators are the special characters without the dot, plus space, carriage
            // return, line feed and tab.
            charRemoveList.Add(' ');
            charRemoveList.Add('\r');
            charRemoveList.Add('\n');
            charRemoveList.Add('\t');
            char[] charRemoveArray = charRemoveList.ToArray();

            foreach (RecognitionResult region in regions)
            {
                try
                {
                    // Each region has its own try, so a region that fails is logged and left out
                    // while the others are still returned.
                    OcrItem ocrItem = region.LinkedOcrItem;
                    Log.InfoFormatOrConsole(string.Format("GetNormalizedRegions: Check Region P{0}-LN{1}: '{2}'", ocrItem.Page, ocrItem.Line, ocrItem.Text));

                    RecognitionNormalizationItem normalizationItem = new RecognitionNormalizationItem(ocrItem, region);
                    _recognitionNormalizationService.Normalize(normalizationItem, fieldRecognitionConfigurations);

                    // When the first inner item equals the item itself, it is skipped so the whole
                    // text is not normalized again as a word. For example, InnerItems [item, w1,
                    // w2] yields w1 and w2. A single inner item is kept even if it is the item.
                    IEnumerable<OcrItem> wordList = ocrItem.InnerItems.Count > 1 && ocrItem.InnerItems[0].Equals(ocrItem) ? ocrItem.InnerItems.Skip(1) : ocrItem.InnerItems;
                    foreach (OcrItem innerItem in wordList)
                    {
                        // Words longer than one character are split at the separator characters,
                        // and each piece is normalized separately. Single-character words are
                        // normalized as they are.
                        if (innerItem.Text.Length > 1)
                        {
                            // csdev-4118 - SplitByText Methode verwenden
                            foreach (OcrItem item in innerItem.SplitByText(charRemoveArray))
                            {
                                var normalizationInnerItem = new RecognitionNormalizationItem(item, region);

                                _recognitionNormalizationService.Normalize(normalizationInnerItem, fieldRecognitionConfigurations);
                                normalizationItem.InnerItems.Add(normalizationInnerItem);
                            }
                        }
                        else
                        {
                            RecognitionNormalizationItem normalizationInnerItem = new RecognitionNormalizationItem(innerItem, region);

                            _recognitionNormalizationService.Normalize(normalizationInnerItem, fieldRecognitionConfigurations);
                            normalizationItem.InnerItems.Add(normalizationInnerItem);
                        }
                    }

                    result.Add(normalizationItem);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }

            return result;
        }
    }
}
