/*
 * Measures how often the keyword regions of one learning file reappear across the other files of a
 * container, and reports progress in two halves. GetResultsForFiles turns the fingerprint's
 * existing combinations into result entries. It also adds an entry for each OCR short group on the
 * fingerprint's pages that none of those match, moving progress from 0 to 50. Analyze then loads
 * each other file's OCR pages and raises an entry's Count once for each file in which a group
 * matches it, moving progress from 50 to 100. The percent field carries the 50 offset between the
 * two phases, so Analyze resets it at the start of each run.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Core.Services;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using System.Drawing;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.LearningTool.UI.FingerprintControls
{
    public class FpPercentAnalyzer
    {
        /// <summary>
        /// Returns a list holding only fileToCheck; the container and doctypes do not affect the
        /// result.
        /// </summary>
        private List<LearningFile> CollectFilesForCheck(LearingFileContainer container, List<Doctype> allDoctypes, LearningFile fileToCheck)
        {
            var files = new List<LearningFile>();
            files.Add(fileToCheck);
            return files;
        }
        private List<RegionKeywordCombinationResult> GetResultsForFiles(List<LearningFile> files, valreza.Learning.Domain.Entities.Recognition.Fingerprint fpToCheck, IMainManager manager, List<Doctype> allDoctypes, Profile profile)
        {
            var results = new List<RegionKeywordCombinationResult>();
            // Distinct page numbers used by the fingerprint; when it has no combinations the list
            // stays empty and no page is filtered below.
            List<int> pages = new List<int>();
            foreach (var comb in fpToCheck.Combinations)
            {
                if(!pages.Contains(comb.Page))
                    pages.Add(comb.Page);
            }
            foreach (var comb in fpToCheck.Combinations)
            {
                RegionKeywordCombinationResult r = new RegionKeywordCombinationResult();
                r.Combination = comb;
                foreach (var doctype in allDoctypes)
                {
                    // Every result starts with a zero count for each profile doctype;
                    // Dictionary.Add throws if two doctypes share an Id.
                    r.DoctypeCounts.Add(doctype.Id, 0);
                }
                results.Add(r);
            }

            int percent = 0;

            foreach (var file in files)
            {
                // Prefers the manager's reader; otherwise the OCR pages are read from the file's
                // OCR directory with the profile's plugin.
                MultiPageResultReader reader = manager.MultipageManager.GetMultiPage(file, profile);
                if (reader == null)
                {
                    reader = new MultiPageResultReader();
                    reader.OcrPlugin = profile.OcrPlugin;
                    reader.AddPages(file.OcrFileDirectoryPath);
                }
                foreach (var page in reader.OcrPages)
                {
                    // Only pages that the fingerprint uses are scanned, unless it lists no pages
                    // at all.
                    if (!pages.Contains(page.Page) && pages.Count > 0)
                        continue;

                    if (page.ShortGroups == null)
                        continue;
                    foreach (var group in page.ShortGroups)
                    {
                        bool alreadyFound = false;
                        // Entries added for earlier groups are in this list too, so a later group
                        // that matches one of them is not added again.
                        foreach (var result in results)
                        {
                            if (result.Combination.Check(group) == true)
                            {
                                alreadyFound = true;
                                break;
                            }
                        }
                        if (alreadyFound == false)
                        {
                            //neu
                            RegionKeywordCombination combination = new RegionKeywordCombination();
                            combination.Keyword = group.Text;
                            combination.RelatedItem = group;
                            combination.Region = group.Region;
                            combination.Page = group.Page;
                            combination.FileId = file.File.Id;
                            combination.ComputedRegion = manager.FingerprintService.ComputeRegion(group, fpToCheck);

                            RegionKeywordCombinationResult r = new RegionKeywordCombinationResult();
                            r.Combination = combination;
                            foreach (var doctype in allDoctypes)
                            {
                                r.DoctypeCounts.Add(doctype.Id, 0);
                            }
                            results.Add(r);
                        }
                    }
                }

                percent++;

                // Scales to the first half of the bar: with 4 files, after the second file percent
                // is 2 and 2/4*100/2 reports 25.
                int currentPercent = (int)((decimal)percent / (decimal)files.Count * 100 / 2);
                this.OnReportProgress(currentPercent);
            }
            return results;
        }

        public event ReportProgressEventHandler ReportProgress;
        Dictionary<RegionKeywordCombination, decimal> percentResults = null;
        int countPerDoctype = 30;

        /// <summary>
        /// Offset for the second phase's progress; Analyze sets it to 50 once the first phase is
        /// done.
        /// </summary>
        int percent = 0;

        /// <summary>
        /// Throws ArgumentNullException for any null argument, then builds candidate entries from
        /// fileToCheck and counts how many other container files contain each one.
        /// </summary>
        public PercentAnalysisResult Analyze(IMainManager manager, LearningFile fileToCheck, LearingFileContainer container, Profile profile, valreza.Learning.Domain.Entities.Recognition.Fingerprint fpToCheck)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");

            if (fileToCheck == null)
                throw new ArgumentNullException("fileToCheck");

            if (container == null)
                throw new ArgumentNullException("container");

            if (profile == null)
                throw new ArgumentNullException("profile");

            if (fpToCheck == null)
                throw new ArgumentNullException("fpToCheck");

            this.percent = 0;
            List<Doctype> doctypes = manager.DoctypeService.GetDoctypes(profile.DoctypeIds.ToList());

            //Reinitialize optional parts of the fingerprint
            fpToCheck.Initialize();

            var collectedFiles = CollectFilesForCheck(container, doctypes, fileToCheck);
            var results = GetResultsForFiles(collectedFiles, fpToCheck, manager, doctypes, profile);

            int fileCount = 0;
            // Holds a zero for each profile doctype and is returned as is in the result.
            Dictionary<int, int> docTypeCounts = new Dictionary<int, int>();
            foreach (var doctype in doctypes)
            {
                docTypeCounts.Add(doctype.Id, 0);
            }

            this.percent = 50;

            foreach (var ocrFile in container.Files)
            {
                // fileToCheck is the source of the entries, so it is not counted against itself.
                if (ocrFile == fileToCheck)
                    continue;
                var reader = manager.MultipageManager.GetMultiPage(ocrFile, profile);

                if (reader == null)
                {
                    reader = new MultiPageResultReader();
                    reader.OcrPlugin = profile.OcrPlugin;
                    reader.AddPages(ocrFile.OcrFileDirectoryPath);
                }




                foreach (var result in results)
                {
                    bool increased = false;
                    // The increased flag caps each entry at one increment per file, however many
                    // pages or groups match.
                    foreach (var page in reader.OcrPages)
                    {
                        // Pages without words are skipped before their short groups are read.
                        if (page.Words == null || page.Words.Length == 0)
                            continue;
                        if (increased == true)
                            break;
                        foreach (var group in page.ShortGroups)
                        {
                            if (result.Combination.Check(group) == true)
                            {
                                result.Count++;
                                increased = true;
                                break;
                            }
                        }
                    }
                }




                fileCount++;

                // Second half of the bar: with 10 files, after the fourth counted file 4/10*100/2
                // is 20 and 70 is reported.
                int currentPercent = (int)((decimal)fileCount / (decimal)container.Files.Count * 100 / 2);
                this.OnReportProgress(this.percent + currentPercent);
            }
            PercentAnalysisResult finalResult = new PercentAnalysisResult();
            finalResult.DoctypeCounts = docTypeCounts;

            // Includes fileToCheck, which is why PercentAnalysisResult divides by FileCount minus
            // one.
            finalResult.FileCount = container.Files.Count;

            finalResult.Results = results;

            return finalResult;
        }


        /// <summary>
        /// Raises ReportProgress only when a handler is attached.
        /// </summary>
        private void OnReportProgress(int percent)
        {
            if(ReportProgress != null)
            ReportProgress(this, new ReportProgressEventArgs(percent));
        }


    }
}
