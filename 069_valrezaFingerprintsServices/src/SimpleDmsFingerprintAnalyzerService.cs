/*
 * Matches OCR pages against stored DMS fingerprints in two stages. Initialize builds a lookup of
 * normalized keywords, sorted together with the lists of fingerprints that use each keyword.
 * Recognize rebuilds that lookup when CheckMustInitialize reports a change, then runs
 * CheckFingerprints for every page. CheckFingerprints uses GetPossibleFingerprintsByTextMatch to
 * collect candidates whose keywords appear among the page's long groups, and only those candidates
 * go to the recognition service's full Check. The lookup, the dictionary back to DmsFingerprint
 * and the change stamps are instance state kept across calls, so one instance reuses its lookup
 * between documents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Data.IRepositories;
using DmsFingerprint = valreza.Learning.Domain.Entities.Recognition.DmsFingerprint;

namespace valreza.Fingerprints.Services
{
public class SimpleDmsFingerprintAnalyzerService : valreza.Learning.Core.ServiceBase.ServiceBase, valreza.Learning.Core.IServices.Fingerprints.ISimpleDmsFingerprintAnalyzerService, valreza.AF.Core.Services.IService
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(SimpleDmsFingerprintAnalyzerService));
    
/// <summary>
/// Change stamp of the fingerprint set behind the current lookup; it stays MinValue until the first
/// CheckMustInitialize.
/// </summary>
private DateTime _lastChangeOn = DateTime.MinValue;
/// <summary>
/// Sorted normalized keywords; entry i belongs to the fingerprint list at _fpsToCheck[i], and both
/// stay null until Initialize runs.
/// </summary>
private string[] _valuesToCheck;
private List<Learning.Domain.Entities.Recognition.Fingerprint>[] _fpsToCheck;
private DateTime _lastLookupInitialization;
/// <summary>
/// Maps each fingerprint's Data back to its DmsFingerprint so that a match can report both ids.
/// </summary>
private Dictionary<Learning.Domain.Entities.Recognition.Fingerprint, Learning.Domain.Entities.Recognition.DmsFingerprint> _fingerprintDictionary;

public void Initialize()
{
}

/// <summary>
/// Builds one empty result per page, fills the results page by page and times the whole pass for
/// the performance log.
/// </summary>
public IFingerprintDocumentResults Recognize(valreza.AF.Common.PageOcr.MultiPageResultReader mulitPageResultReader, List<Learning.Domain.Entities.Recognition.DmsFingerprint> fingerprints, valreza.Learning.Domain.Entities.Fingerprints.VectorFingerprintConfiguration config, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
{
    if (CheckMustInitialize(fingerprints))
    {
        Initialize(fingerprints);
    }

    IFingerprintRecognitionService fingerprintService = ServiceFactory.Get<IFingerprintRecognitionService>();

    FingerprintDocumentResults fingerprintDocumentResults = InitFingerprintDocumentResults(mulitPageResultReader);

    Stopwatch stopwatch = new Stopwatch();
    stopwatch.Start();

    var perfromance = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<valreza.AF.Common.Tools.IPerformanceLogger>();

    // Pages whose check returns null keep an empty result list.
    Recognize(mulitPageResultReader, fingerprintDocumentResults, fingerprintService);
    
    stopwatch.Stop();
    perfromance.CreateEntry("Komplettes Dokument", "FP_Matching", "Complete", stopwatch.ElapsedMilliseconds, false);

    // A best-match id above 0 is logged as a document-level match; anything else is logged as no
    // match.
    if (_log.IsDebugEnabled)
    {
        if (fingerprintDocumentResults.BestMatchingFingerprintIdForAllPages > 0)
            _log.DebugFormat("Best Matching FP:{0} for {1}", fingerprintDocumentResults.BestMatchingFingerprintIdForAllPages, mulitPageResultReader.Filename);
        else
            _log.DebugFormat("Non Matching FP for {0}", mulitPageResultReader.Filename);
    }

    return fingerprintDocumentResults;
}

private void Recognize(valreza.AF.Common.PageOcr.MultiPageResultReader mulitPageResultReader, FingerprintDocumentResults fingerprintDocumentResults, IFingerprintRecognitionService fingerprintService)
{
    foreach (valreza.AF.Common.PageOcr.SinglePageResultReader reader in mulitPageResultReader.OcrPages)
    {
        var newFps = CheckFingerprints(reader);
        // PageResults was built from the same OcrPages beforehand, so every reader.Page already
        // has an entry.
        var pageResult = fingerprintDocumentResults.PageResults[reader.Page];

        if (newFps != null)
        {
            pageResult.FingerprintResults.AddRange(newFps.FingerprintIds);
        }
    }
}

/// <summary>
/// A page number seen twice gets only one result entry, which then collects the matches of both
/// pages.
/// </summary>
private static FingerprintDocumentResults InitFingerprintDocumentResults(valreza.AF.Common.PageOcr.MultiPageResultReader reader)
{
    FingerprintDocumentResults result = new FingerprintDocumentResults();
    
    foreach(valreza.AF.Common.PageOcr.SinglePageResultReader pageResult in reader.OcrPages)
    {
        if (!result.PageResults.ContainsKey(pageResult.Page))
        {
            result.PageResults.Add(pageResult.Page, new FingerprintPageResult());
        }
    }
    return result;
}

public IFingerprintDocumentResults GetEmptyDocumentResults()
{
    return new FingerprintDocumentResults();
}
public int FingerprintCount { get; set; }

/// <summary>
/// Must run before CheckFingerprints can return results. Each fingerprint's Data is initialized and
/// becomes a dictionary key; a Data equal to one already added makes Add throw.
/// </summary>
public void Initialize(List<Learning.Domain.Entities.Recognition.DmsFingerprint> tempFps)
{
    FingerprintCount = tempFps.Count;
    _fingerprintDictionary = new Dictionary<Learning.Domain.Entities.Recognition.Fingerprint, Learning.Domain.Entities.Recognition.DmsFingerprint>();

    foreach (DmsFingerprint fingerprint in tempFps)
    {
        fingerprint.Data.Initialize();
        _fingerprintDictionary.Add(fingerprint.Data, fingerprint);
    }

    // Pairs every fingerprint with each of its combinations and groups the fingerprints by
    // normalized keyword. A fingerprint with two combinations on the same keyword appears twice in
    // that group.
    var values = from v in _fingerprintDictionary.Keys
                 from x in v.Combinations
                 select new { v, x } into c
                 group c.v by NormalizeForTextCompare(c.x.Keyword);

    List<string> valuesList = new List<string>();
    List<List<Learning.Domain.Entities.Recognition.Fingerprint>> fpsList = new List<List<Learning.Domain.Entities.Recognition.Fingerprint>>();

    foreach (var x in values)
    {
        valuesList.Add(x.Key);
        fpsList.Add(x.ToList());
    }

    _valuesToCheck = valuesList.ToArray();
    _fpsToCheck = fpsList.ToArray();

    // Sorting the keys and the lists together keeps index i of both arrays aligned and leaves
    // _valuesToCheck in the default string order that Array.BinarySearch needs.
    Array.Sort(_valuesToCheck, _fpsToCheck);
    _lastLookupInitialization = DateTime.Now;
}

/// <summary>
/// Returns null when the reader or its ShortGroups is null, when no lookup exists, when no
/// candidate shares a keyword with the page, or on any exception, which also discards the matches
/// collected so far. When candidates exist but none matches, the result is an empty list instead.
/// </summary>
public DmsFingerprintResultList CheckFingerprints(valreza.AF.Common.PageOcr.SinglePageResultReader reader)
{
    DmsFingerprintResultList result = new DmsFingerprintResultList();
    try
    {
      
        if (reader == null)
            return null;
        if (reader.ShortGroups == null)
            return null;
        if (_valuesToCheck == null)
            return null;

        Dictionary<Learning.Domain.Entities.Recognition.Fingerprint, List<string>> matchedWordsForFp;

        List<List<Learning.Domain.Entities.Recognition.Fingerprint>> foundPossibleFingerprintsList = GetPossibleFingerprintsByTextMatch(reader, out matchedWordsForFp);

        if (foundPossibleFingerprintsList.Count > 0)
        {
            Stopwatch swAll = new Stopwatch();
            swAll.Start();

            List<Learning.Domain.Entities.Recognition.Fingerprint> checkedFps = new List<Learning.Domain.Entities.Recognition.Fingerprint>();

            List<int> foundFingerprint = new List<int>();

            var recoService = ServiceFactory.Get<IFingerprintRecognitionService>();
            decimal score;

            foreach (List<Learning.Domain.Entities.Recognition.Fingerprint> item in foundPossibleFingerprintsList)
            {
                foreach (Learning.Domain.Entities.Recognition.Fingerprint fp in item)
                {
                    // Counts distinct normalized words, so a keyword repeated on the page counts
                    // once. A negative MustMatchCount turns this filter off; with MustMatchCount 3
                    // and two distinct words, the fingerprint is skipped without a full check.
                    int wordsMatched = matchedWordsForFp[fp].Distinct().Count();

                    if (fp.MustMatchCount >= 0 && wordsMatched < fp.MustMatchCount)
                    {
                        continue;
                    }

                    // One fingerprint can sit in several keyword groups, so checkedFps keeps it
                    // from being checked more than once per page.
                    if (!checkedFps.Contains(fp))
                    {
                        SupplierFingerprintResult combinationResult;
                        if (recoService.Check(reader, out score, fp, out combinationResult))
                        {
                            // A passing check still counts as no match when its combination holds
                            // fewer entries than a positive MustMatchCount; the fingerprint is
                            // marked as checked either way.
                            if (fp.MustMatchCount > 0 && combinationResult.Combination.Count < fp.MustMatchCount)
                            {
                                //Nothing to do
                            }
                            else
                            {
                                _log.InfoFormat("FingerprintId {0} is matching!", fp.Id);

                                foundFingerprint.Add(fp.Id);

                                combinationResult.SupplierFingerprintId = fp.Id;

                                DmsFingerprintResult fingerprintResult = new DmsFingerprintResult();
                                fingerprintResult.Percent = score;
                                // Both ids come from the DmsFingerprint that Initialize stored for
                                // this fingerprint.
                                fingerprintResult.FingerprintId = _fingerprintDictionary[fp].FingerprintId;
                                fingerprintResult.DmsFingerprintId = _fingerprintDictionary[fp].Id;
                                fingerprintResult.Page = reader.Page;
                                fingerprintResult.Combination = combinationResult.Combination;
                                fingerprintResult.IsMatch = true;

                                result.FingerprintIds.Add(fingerprintResult);
                            }
                        }
                        else
                        {
                            // Scores above 0.5 are logged multiplied by 100, so 0.62 shows as 62.
                            if (score > 0.5m)
                            {
                                _log.DebugFormat("FingerprintId {0} is not matching! But has {1}%", fp.Id, score * 100.0m);
                            }
                            else if (combinationResult != null && combinationResult.Combination != null &&
                                     combinationResult.Combination.Any())
                            {
                                _log.DebugFormat(
                                    "FingerprintId {0} is not matching! But has Combinations matched {1}", fp.Id,
                                    combinationResult.Combination.Count);
                            }
                        }
                        checkedFps.Add(fp);
                    }
                }
            }

            return result;
        }
    }
    catch (Exception ex)
    {
        _log.Error(ex);
    }
    return null;
}

/// <summary>
/// Removes spaces, periods, commas, semicolons and colons but keeps case, so "Nr.: 12" becomes
/// "Nr12". Both the lookup keys and the page words pass through it, so they compare alike.
/// </summary>
private string NormalizeForTextCompare(string text)
{
    var fpText = text.Replace(" ", "").Replace(".", "").Replace(",", "").Replace(";", "").Replace(":", "");
    return fpText;
}

private List<List<Learning.Domain.Entities.Recognition.Fingerprint>> GetPossibleFingerprintsByTextMatch(valreza.AF.Common.PageOcr.SinglePageResultReader reader, out Dictionary<Learning.Domain.Entities.Recognition.Fingerprint, List<string>> matchedWordsForFp)
{
    Stopwatch swLookup = new Stopwatch();
    swLookup.Start();
    List<List<Learning.Domain.Entities.Recognition.Fingerprint>> foundPossibleFingerprintsList = new List<List<Learning.Domain.Entities.Recognition.Fingerprint>>();

    matchedWordsForFp = new Dictionary<Learning.Domain.Entities.Recognition.Fingerprint, List<string>>();
    if (reader.LongGroups != null)
    {
        foreach (valreza.AF.Common.PageOcr.OcrItem item in reader.LongGroups)
        {
            string normalizedItemText = NormalizeForTextCompare(item.Text);

            // An exact binary search on the normalized word; the index found selects the matching
            // fingerprint list in _fpsToCheck.
            int foundFpIndex = Array.BinarySearch(_valuesToCheck, normalizedItemText);
            if (foundFpIndex > -1)
            {
                List<Learning.Domain.Entities.Recognition.Fingerprint> foundFps = _fpsToCheck[foundFpIndex];
                foreach (Learning.Domain.Entities.Recognition.Fingerprint v in foundFps)
                {
                    if (!matchedWordsForFp.ContainsKey(v))
                    {
                        matchedWordsForFp.Add(v, new List<string>());
                    }
                    // Each hit is recorded for every fingerprint in the list, duplicates included;
                    // the caller counts only distinct words.
                    matchedWordsForFp[v].Add(normalizedItemText);
                }

                // Contains compares list references, so each keyword group is added once even when
                // its word occurs several times.
                if (!foundPossibleFingerprintsList.Contains(foundFps))
                {
                    foundPossibleFingerprintsList.Add(foundFps);
                }
                else
                {
                    //Nothing to do 
                }
            }
        }
    }
    swLookup.Stop();
    if (_log.IsDebugEnabled)
    {
        _log.DebugFormat("{0} for GetPossibleFingerprintsByTextMatch(Page:{1})", swLookup.ElapsedMilliseconds, reader.Page);
    }
    return foundPossibleFingerprintsList;
}

/// <summary>
/// Überprüft ob die Fingerprints in der Datenbank geändert wurden, wenn ja muss der Lookup neu aufgebaut werden
/// </summary>
/// <returns>False: Es ist kein neuaufbau notwendig, True: Ein Neuaufbau ist notwendig</returns>
public bool CheckMustInitialize(List<Learning.Domain.Entities.Recognition.DmsFingerprint> fps)
{
    // With no lookup built yet, a rebuild is always needed; the cached change stamp is recorded
    // first.
    if (_fpsToCheck == null)
    {
        _lastChangeOn = EntityCache.DmsFingerprints.LastChangeOn;
        return true;
    }

    using (IUnitOfWork unitOfWork = this.CreateUnitOfWork())
    {
        // A change stamp in the repository newer than the stored one means the fingerprints
        // changed since the last build.
        DateTime lastLastChangeOn = RepositoryFactory.Get<ILastChangeOnRepository>(unitOfWork).GetLastChangeOn("DmsFingerprints");
        if (lastLastChangeOn > _lastChangeOn)
        {
            _lastChangeOn = EntityCache.DmsFingerprints.LastChangeOn;
            return true;
        }
    }

    // A different number of fingerprints than at the last build also forces a rebuild, even
    // without a newer stamp.
    if (fps.Count != FingerprintCount)
    {
        _lastChangeOn = EntityCache.DmsFingerprints.LastChangeOn;
        return true;
    }
    return false;
}
}
}
