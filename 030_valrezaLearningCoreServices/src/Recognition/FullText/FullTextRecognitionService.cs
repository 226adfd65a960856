/*
 * Searches OCR pages, or the node values of an XML document, for profile fields that have
 * full-text or in-field search turned on, and writes the best candidate into the document's final
 * results and line-item tables. Both entry points read three profile settings into instance fields
 * that every later matching step consults. They then resolve the search fields, drop those that
 * already hold a learned or compressed final result, preload value lists, and seed one empty
 * result list per field id. Regex-list fields are matched line by line or per XML value;
 * value-list fields use either a per-field full-text algorithm or a value-and-synonym check. The
 * candidates are de-duplicated and capped at 100 per field, then WriteResultsToFieldsAndTables
 * parses, narrows and merges them before handing the chosen result to WriteToTable and
 * WriteToField.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ninject;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Core.IServices;
using System.Diagnostics;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.RegexLists;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.CI;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.Recognition.FullText
{
  public class FullTextRecognitionService : valreza.Learning.Core.ServiceBase.ServiceBase, IFullTextRecognitionService
  {
    private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(FullTextRecognitionService));

    /// <summary>
    /// Every collaborator is fetched from the global Kernel when the instance is constructed, so
    /// the kernel bindings must already exist at that point. The regex-list and value-list
    /// recognition services are the instances that lists are loaded into before matching, and the
    /// same instances are then asked to match, so loading and matching must go through these
    /// fields.
    /// </summary>
    private readonly IValueListRecognitionService _valueListRecognitionService                     = Kernel.Instance.Get<IValueListRecognitionService>();
    private readonly IRegexListRecognitionService _regexListRecognitionService                     = Kernel.Instance.Get<IRegexListRecognitionService>();
    private readonly IProfileService _profileService                                               = Kernel.Instance.Get<IProfileService>();
    private readonly ILogService _logService                                                       = Kernel.Instance.Get<ILogService>();
    private readonly IFieldFormatParser _fieldFormatParser                                         = Kernel.Instance.Get<IFieldFormatParser>();
    private readonly IFieldService _fieldService                                                   = Kernel.Instance.Get<IFieldService>();
    /// <summary>
    /// These three switches are overwritten from profile settings at the start of each Recognize
    /// call, so the initializers only matter before the first call. _removeSpecialCharsAndSpaces
    /// enables a second matching pass on normalized text. _allowOnlyFullWordMatch drops matches
    /// that do not map to an OCR item with exactly the found text. _allowOnlyListValues makes the
    /// final filtering demand a real value-list row.
    /// </summary>
    private bool _removeSpecialCharsAndSpaces                                                      = true;
    private bool _allowOnlyFullWordMatch                                                           = false;
    private bool _allowOnlyListValues                                                              = false;




    /// <summary>
    /// The container, its Profile, RecognitionDocument and MultiPageResultReader must all be
    /// non-null; otherwise an ArgumentNullException naming the missing member is thrown. The method
    /// does nothing further when no non-virtual field has full-text or in-field search enabled.
    /// </summary>
    public void RecognizeForPdfFile(RecognitionContainer recognitionContainer)
    {
      if (recognitionContainer == null)
        throw new ArgumentNullException("recognitionContainer");

      if (recognitionContainer.Profile == null)
        throw new ArgumentNullException("recognitionContainer.Profile");

      if (recognitionContainer.RecognitionDocument == null)
        throw new ArgumentNullException("recognitionContainer.RecognitionDocument");

      if (recognitionContainer.MultiPageResultReader == null)
        throw new ArgumentNullException("recognitionContainer.MultiPageResultReader");


      // Virtual fields are dropped here, and a field needs at least one of the two search flags to
      // take part. This same list is later passed to WriteResultsToFieldsAndTables, which rejects
      // result keys that are not in it.
      var fieldsForFulltextSearch = _profileService.GetRelevantFieldsAndColumnsForProfile(recognitionContainer.Profile).Where(c => (c.IsFullTextSearchEnabled || c.IsInFieldSearchEnabled) && !c.IsVirtual).ToList();
      if (fieldsForFulltextSearch.Any())
      {
        // Precedence example: with the defaults (remove true, full word true, only list false),
        // the second rule turns removal off. The normalized second pass therefore runs only when a
        // profile sets full-word match to false and only-list-values is not true.
        _removeSpecialCharsAndSpaces = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_RemoveSpecialCharsAndSpacesInFullTextSearch, true);
        _allowOnlyFullWordMatch = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AllowOnlyFullWordMatchInFullTextSearch, true);
        _allowOnlyListValues = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AllowOnlyListValuesInFullTextSearch, false);

        // Only-list-values implies full-word match. This must come before the next check so that
        // the implied full-word match also disables normalization.
        if (_allowOnlyListValues)
        {
          _allowOnlyFullWordMatch = true;
        }

        if (_allowOnlyFullWordMatch)
        {
          _removeSpecialCharsAndSpaces = false;
        }



        // Keyed by field id. The regex matching code indexes this dictionary directly without
        // checking for the key, so PresetResultList must seed every searched field first or a
        // KeyNotFoundException is thrown.
        var resultsPerFieldId = new Dictionary<Int32, List<RecognitionResult>>();

        // The two predicates are independent, so a field that is a special-format field and also
        // has value list ids appears in both lists and shares one result list.
        var regexListFields = GetRegexListFields(fieldsForFulltextSearch);
        var valueListFields = GetValueListFields(fieldsForFulltextSearch);

        //UNKNOWN FIELDS AUSSCHLIESSEN DIE BEREITS TRAININGSWERTE HABEN
        valueListFields = FilterFieldsWithTrainingResults(valueListFields, recognitionContainer);
        // Filtering happens before seeding, so fields that already carry a trained value get no
        // result list and are never written back.
        regexListFields = FilterFieldsWithTrainingResults(regexListFields, recognitionContainer);

        PresetResultList(resultsPerFieldId, valueListFields);
        PresetResultList(resultsPerFieldId, regexListFields);


        var clientId = recognitionContainer.ClientId;


        // Value lists are loaded once, before the page loop. Each entry of field.ValueLists is
        // cast to ValueList, so any other implementation throws an InvalidCastException here,
        // outside the per-page error handling.
        foreach (var field in valueListFields)
        {
          foreach (var vl in field.ValueLists)
          {
            _valueListRecognitionService.LoadValueList((ValueList)vl);
          }
        }

        // This stopwatch spans the whole page loop and feeds the 15-minute guard below. The
        // per-page budget is measured separately inside the value-list line matching.
        var sw = new Stopwatch();
        sw.Start();

        const int maxTimeOutInMinutes = 15; //SICHERHEITSZEIT VON 15 MINUTEN
        // Per-page budget in milliseconds, read from a custom profile setting with a default of
        // 30000. It is only passed to the value-list path, where it stops line matching for the
        // rest of that page once exceeded.
        var maxMilliSecondsPerPage = recognitionContainer.Profile.GetCustomSettingValue("FullTextRecognitionMaxMilliSecondsPerPage", 30000);
        var settings = new RecognitionSettings(recognitionContainer.Profile);
        // Pages outside the configured top and bottom page counts are skipped and contribute no
        // results. The total page count is passed in so that bottom pages can be identified.
        var pageSkipChecker = new PageSkipChecker(settings.CountOfTopPagesTosUse, settings.CountOfBottomPagesTosUse);

        foreach (var page in recognitionContainer.MultiPageResultReader)
        {
          if (pageSkipChecker.MustSkip(page.Page, recognitionContainer.MultiPageResultReader.OcrPages.Count))
          {
            continue;
          }

          // An exception on one page is logged and the loop moves on to the next page. Results
          // that were already appended for the failing page stay in resultsPerFieldId.
          try
          {
            using (new SimpleAutoStopwatch($"Fulltext RecRegexListFields for Page: {page.Page}"))
            {
              RecRegexListFields(recognitionContainer, resultsPerFieldId, regexListFields, page);
            }

            using (new SimpleAutoStopwatch($"Fulltext RecValueListFields for Page: {page.Page}"))
            {
              RecValueListFields(recognitionContainer, resultsPerFieldId, valueListFields, page, clientId, maxMilliSecondsPerPage);
            }
          }
          catch (Exception ex)
          {
            _log.Error(ex);
          }

          // The guard is checked only after a page has finished, so the last page may run past 15
          // minutes before the loop stops. With a debugger attached the warning is logged, but the
          // loop continues.
          if (sw.Elapsed.TotalMinutes > maxTimeOutInMinutes)
          {
            if (!Debugger.IsAttached)
            {
              _log.WarnFormat("Timeout: Break after Page {0}/{1} after {2}ms", page.Page, recognitionContainer.MultiPageResultReader.PageCount, sw.ElapsedMilliseconds);
              break;
            }

            _log.WarnFormat("Timeout: Break after Page {0}{1} after {2}ms (Ignored Debugger is Attached)", page.Page, recognitionContainer.MultiPageResultReader.PageCount, sw.ElapsedMilliseconds);

          }
        }
        sw.Stop();
        _logService.WriteLog(recognitionContainer,"Rec[Value/Regex]ListFields in {0}ms", "Debug", sw.ElapsedMilliseconds.ToString());
        _log.InfoFormat("Rec[Value/Regex]ListFields in {0}ms", sw.ElapsedMilliseconds);



        // De-duplication and capping happen once, over the results from all pages, before any
        // field is written.
        DistinctData(resultsPerFieldId);



        // Fields without candidates are skipped. Each field is written inside its own try, so a
        // failure in one field does not prevent the remaining fields from being written.
        foreach (var recResultsPerFieldId in resultsPerFieldId)
        {
          if (recResultsPerFieldId.Value.Count > 0)
          {
            try
            {
              WriteResultsToFieldsAndTables(recognitionContainer, recResultsPerFieldId, fieldsForFulltextSearch);
            }
            catch (Exception ex)
            {
              _log.Error(ex);
            }
          }
        }
      }
    }




    #region XML


    /// <summary>
    /// Applies the same preconditions as the PDF path, except that no MultiPageResultReader is
    /// needed. Regex lists are matched against each string in RecognitionDocument.XmlValues instead
    /// of OCR lines.
    /// </summary>
    public void RecognizeForXmlFile(RecognitionContainer recognitionContainer)
    {
      if (recognitionContainer == null)
      {
        throw new ArgumentNullException("recognitionContainer");
      }

      if (recognitionContainer.Profile == null)
      {
        throw new ArgumentNullException("recognitionContainer.Profile");
      }

      if (recognitionContainer.RecognitionDocument == null)
      {
        throw new ArgumentNullException("recognitionContainer.RecognitionDocument");
      }

      // Returns before the profile settings are read when no field qualifies, so the instance
      // switches then keep the values from the previous call.
      var fieldsForFulltextSearch = _profileService.GetRelevantFieldsAndColumnsForProfile(recognitionContainer.Profile).Where(c => (c.IsFullTextSearchEnabled || c.IsInFieldSearchEnabled) && !c.IsVirtual).ToList();
      if (!fieldsForFulltextSearch.Any())
      {
        return;
      }

      // Uses the same setting precedence as the PDF path. With the defaults, full-word match is on
      // and normalization is off.
      _removeSpecialCharsAndSpaces = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_RemoveSpecialCharsAndSpacesInFullTextSearch, true);
      _allowOnlyFullWordMatch = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AllowOnlyFullWordMatchInFullTextSearch, true);
      _allowOnlyListValues = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_AllowOnlyListValuesInFullTextSearch, false);

      if (_allowOnlyListValues)
      {
        _allowOnlyFullWordMatch = true;
      }

      if (_allowOnlyFullWordMatch)
      {
        _removeSpecialCharsAndSpaces = false;
      }

      var valueListFields = GetValueListFields(fieldsForFulltextSearch);

      //UNKNOWN FIELDS AUSSCHLIESSEN DIE BEREITS TRAININGSWERTE HABEN
      valueListFields = FilterFieldsWithTrainingResults(valueListFields, recognitionContainer);

      var regexListFields = GetRegexListFields(fieldsForFulltextSearch);

      //UNKNOWN FIELDS AUSSCHLIESSEN DIE BEREITS TRAININGSWERTE HABEN
      regexListFields = FilterFieldsWithTrainingResults(regexListFields, recognitionContainer);

      var resultsPerFieldId = new Dictionary<Int32, List<RecognitionResult>>();

      PresetResultList(resultsPerFieldId, valueListFields);
      PresetResultList(resultsPerFieldId, regexListFields);



      // Value lists are loaded here as well, because WriteResultsToFieldsAndTables and the XML
      // value parsing may need them.
      foreach (var field in valueListFields)
      {
        foreach (var vl in field.ValueLists)
        {
          _valueListRecognitionService.LoadValueList((ValueList)vl);
        }
      }

      var sw = new Stopwatch();
      sw.Start();

      // A failure in the regex pass is logged. The results gathered until then are still
      // de-duplicated and written below.
      try
      {
        using (new SimpleAutoStopwatch("Fulltext RecRegexListFields for XML file"))
        {
          RecRegexListFieldsForXmlFile(recognitionContainer, resultsPerFieldId, regexListFields);
        }

        using (new SimpleAutoStopwatch("Fulltext RecValueListFields for XML file"))
        {
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }

      sw.Stop();
      _logService.WriteLog(recognitionContainer, "Rec[Value/Regex]ListFields in {0}ms", "Debug", sw.ElapsedMilliseconds.ToString());
      _log.InfoFormat("Rec[Value/Regex]ListFields in {0}ms", sw.ElapsedMilliseconds);


      // Caps each field at 100 results. XML results carry whatever page and line values
      // CreateRecognitionResult gives them, and that ordering decides which results are kept.
      DistinctData(resultsPerFieldId);


      foreach (var recResultsPerFieldId in resultsPerFieldId)
      {
        if (recResultsPerFieldId.Value.Count > 0)
        {
          try
          {
            WriteResultsToFieldsAndTables(recognitionContainer, recResultsPerFieldId, fieldsForFulltextSearch);
          }
          catch (Exception ex)
          {
            _log.Error(ex);

          }
        }
      }
    }


    #endregion




    #region Fulltext Field-Values

    /// <summary>
    /// Replaces each list with its Distinct() copy, so equality depends on how RecognitionResult
    /// implements Equals and GetHashCode. When more than 100 results remain, only the first 100 are
    /// kept, ordered by Page and then Line. For example, 250 distinct results spread over pages 1
    /// to 5 keep those from the earliest pages and lines. The keys are copied to an array first
    /// because the loop assigns new lists to the dictionary.
    /// </summary>
    private static void DistinctData(Dictionary<int, List<RecognitionResult>> resultsPerFieldId)
    {
      var filedIds = resultsPerFieldId.Keys.ToArray();
      foreach (var fieldId in filedIds)
      {
        var currenResults = resultsPerFieldId[fieldId];
        // Empty lists are left unchanged, since there is nothing to de-duplicate.
        var countBefore = currenResults.Count; // Werte von vorher merken
        if (countBefore > 0)
        {
          var newList = currenResults.Distinct().ToList();
          resultsPerFieldId[fieldId] = newList;
          var countAfter = resultsPerFieldId[fieldId].Count;
          if (countAfter > 100)
          {
            var msg = $"Für FieldId:{fieldId} sind {currenResults.Count} Ergebnisse vorhanden! Ergebnisse werden aus Performancegründen gelöscht!";
            newList = newList.OrderBy(x => x.Page).ThenBy(x => x.Line).Take(100).ToList();
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
            _log.WarnFormat(msg);
            resultsPerFieldId[fieldId] = newList;
          }
        }
      }

    }

    /// <summary>
    /// Returns a new list in the input order that contains only those fields whose final result is
    /// missing, or comes from a source that is neither learning nor Compressed. A null container
    /// throws. The document itself is dereferenced without a check, so callers must have validated
    /// it.
    /// </summary>
    private List<Field> FilterFieldsWithTrainingResults(List<Field> fieldsForFulltextSearch,
      RecognitionContainer recognitionContainer)
    {
      if (recognitionContainer == null)
      {
        throw new ArgumentNullException("recognitionContainer");
      }
      var valueListFields = new List<Field>(fieldsForFulltextSearch.Count);
      foreach (var field in fieldsForFulltextSearch)
      {
        var finalResult = recognitionContainer.RecognitionDocument.GetFinalResult(field);
        if (finalResult != null && (finalResult.RecognitionSource.IsLearning() || finalResult.RecognitionSource == RecognitionSource.Compressed))
        {
          _log.InfoFormat("Für '{0}' wird die Volltexterkennung nicht ausgeführt da bereits ein trainierter Wert '{1}' vorhanden ist!", field.Name, finalResult.Text);
        }
        else
        {
          valueListFields.Add(field);
        }
      }
      return valueListFields;
    }

    /// <summary>
    /// Adds an empty list only for ids that are not present yet. Seeding value-list fields and then
    /// regex-list fields therefore leaves one shared list for a field that appears in both.
    /// </summary>
    private static void PresetResultList(  Dictionary<Int32, List<RecognitionResult>> resultsPerFieldId,
                                    List<Field> fields)
    {

      foreach (var field in fields)
      {
        if (!resultsPerFieldId.ContainsKey(field.Id))
          resultsPerFieldId.Add(field.Id, new List<RecognitionResult>());
      }
    }



    /// <summary>
    /// Runs for one page. For every special format of every special-format field type it loads the
    /// regex list and then runs the in-field search and the full-text search. A field with two
    /// special formats therefore searches the same page twice, once per regex list id. The page is
    /// skipped entirely when ShortGroups is null.
    /// </summary>
    private void RecRegexListFields( RecognitionContainer recognitionContainer,
                                    Dictionary<Int32, List<RecognitionResult>> resultsPerFieldId,
                                    List<Field> regexListFields,
                                    SinglePageResultReader page)
    {

      if (page.ShortGroups == null)
        return;

      foreach (var regexListField in regexListFields)
      { 
        if(regexListField.IsVirtual)
          continue;
        
        _logService.WriteLog(recognitionContainer,"Search for '{0}' in Fulltext on Page {1}", "Debug", regexListField.DisplayName, page.Page.ToString());
        foreach (var fieldType in regexListField.FieldTypes.OfType<SpecialFormatFieldType>())
        {
          foreach (var specialFormat in fieldType.AssignedSpecialFormats)
          {
            int regexListId;
            InitSpecialFormat(_regexListRecognitionService, specialFormat, out regexListId);

            if (regexListField.IsInFieldSearchEnabled)
            {
              // The source field ids are parsed anew for every special format on every page.
              var fieldsToSearchIn = GetFields(regexListField.InFieldSearchFieldIds);
              RunRegexListRecognitionInFieldText(recognitionContainer, resultsPerFieldId, page, regexListId, regexListField, fieldsToSearchIn);
            }

            // A field whose name ends with "_Suchfeld" is searched in the full text even when
            // IsFullTextSearchEnabled is false.
            bool nameEndsWith_Suchfeld = regexListField.Name.EndsWith("_Suchfeld");
            if (regexListField.IsFullTextSearchEnabled || nameEndsWith_Suchfeld)
            {
              RunRegexListRecognitionOnFullTextByLine(recognitionContainer, resultsPerFieldId, page, regexListId, regexListField);
            }
          }
        }
      }
    }

    /// <summary>
    /// Has no page loop. Every XML value is tested against every regex list of every non-virtual
    /// special-format field. Each field runs inside its own try, so one failing field does not stop
    /// the others.
    /// </summary>
    private void RecRegexListFieldsForXmlFile(RecognitionContainer recognitionContainer, Dictionary<Int32, List<RecognitionResult>> resultsPerFieldId, List<Field> regexListFields)
    {
      foreach (var regexListField in regexListFields)
      {
        if(regexListField.IsVirtual)
          continue;

        try
        {
          _logService.WriteLog(recognitionContainer, "Search for '{0}' in XML-File FullText", "Debug", regexListField.DisplayName);
          foreach (var fieldType in regexListField.FieldTypes.OfType<SpecialFormatFieldType>())
          {
            foreach (var specialFormat in fieldType.AssignedSpecialFormats)
            {
              int regexListId;
              InitSpecialFormat(_regexListRecognitionService, specialFormat, out regexListId);

              bool nameEndsWith_Suchfeld = regexListField.Name.EndsWith("_Suchfeld");
              if (regexListField.IsFullTextSearchEnabled || nameEndsWith_Suchfeld)
              {
                foreach (var xmlValue in recognitionContainer.RecognitionDocument.XmlValues)
                {
                  RunRegexListRecognitionForXmlFile(recognitionContainer, resultsPerFieldId, regexListField, regexListId, xmlValue);
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }
    }
    /// <summary>
    /// Copies the format's RegexListId into the out parameter. Only when the id is positive does it
    /// fetch the list through a freshly resolved IRegexListService, load it into the recognition
    /// service and attach it to the format. On the PDF path this happens once per page per format.
    /// An id of zero or below loads nothing, and every caller then returns early on ids below 1.
    /// </summary>
    private static void InitSpecialFormat(IRegexListRecognitionService regexListService, SpecialFormat specialFormat, out int regexListId)
    {
      regexListId = specialFormat.RegexListId;
      if (regexListId > 0)
      {
        var rlService = Kernel.Instance.Get<IRegexListService>();
        var regexList = rlService.GetRegexList(regexListId);
        regexListService.LoadRegexList(regexList, false);
        specialFormat.RegexList = regexList;
      }
    }

    /// <summary>
    /// Tests every OCR line of the page. Each line runs inside its own try, so an exception on one
    /// line only skips that line.
    /// </summary>
    private void RunRegexListRecognitionOnFullTextByLine(
      RecognitionContainer recognitionContainer,
      Dictionary<Int32, List<RecognitionResult>> resultsPerFieldId,
      SinglePageResultReader page,
      int regexListId,
      Field regexListField)
    {
      if (page.ShortGroups == null)
        return;


      foreach (var line in page.OcrLines)
      {
        try
        {
          RunRegexListRecognition(recognitionContainer, resultsPerFieldId, page, regexListField, line, regexListId);
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }
    }




    /// <summary>
    /// Matches one line in up to two passes. The first pass always uses the raw text. The second
    /// uses a copy with special characters and spaces removed and foreign characters replaced, and
    /// it runs only when removal is enabled and the copy actually differs. Empty or whitespace
    /// lines and list ids below 1 produce nothing. Both passes append to the same field list, and
    /// DistinctData later removes the duplicates.
    /// </summary>
    private void RunRegexListRecognition(RecognitionContainer recognitionContainer,
      Dictionary<Int32, List<RecognitionResult>> resultsPerFieldId,
      SinglePageResultReader page,
      Field regexListField,
      OcrLine line,
      int formatOrRegexListId)
    {
      if (page.ShortGroups == null)
        return;

      if (formatOrRegexListId < 1)
        return;

      string normalizedText = line.Text;
      if (string.IsNullOrWhiteSpace(normalizedText))
      {
        return;
      }


      RunRegexListRecognitionForText(recognitionContainer, resultsPerFieldId, page, regexListField, line, formatOrRegexListId, normalizedText);


      if (_removeSpecialCharsAndSpaces)
      {
        try
        {
          normalizedText =
            line.Text?.RemoveSpecialChars()
                  .Replace(" ", "")
                  .ReplaceForeignCharacters();

          // Skipping an unchanged string avoids matching identical text twice. Skipping an empty
          // result avoids a pass over a line that consisted only of removed characters.
          if (normalizedText != line.Text)
          {
              if (!string.IsNullOrWhiteSpace(normalizedText))
            {
              RunRegexListRecognitionForText(recognitionContainer, resultsPerFieldId, page, regexListField, line, formatOrRegexListId, normalizedText);
            }
          }
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }
    }



    /// <summary>
    /// RecognizeIndexOf returns the strings that the regex list found in the text, and each
    /// distinct string becomes a candidate. The code first looks for OCR items carrying that exact
    /// text, then retries with a normalizing comparer. If no item is found, the result takes the
    /// whole line region, unless full-word match is on, in which case the value is dropped. If
    /// items are found, each one yields a result; under full-word match only items whose text
    /// equals the value exactly qualify, so an item "Nr.4711" would not yield a result for the
    /// value "4711".
    /// </summary>
    private void RunRegexListRecognitionForText(RecognitionContainer recognitionContainer,
      Dictionary<int, List<RecognitionResult>> resultsPerFieldId, SinglePageResultReader page, Field regexListField,
      OcrLine line, int regexListId, string normalizedText)
    {
      List<string> values;
      if (_regexListRecognitionService.RecognizeIndexOf(normalizedText, regexListId, out values))
      {
        if (!values.Any())
        {
          return;
        }

        values = values.Distinct().ToList();

        // Falls back to Client.NonClientId when the container or its client is null.
        var clientId = recognitionContainer?.Client?.Id ?? Client.NonClientId;
        // Built once per line and used only for the line-region fallback result.
        var combinedOcrItem = GetOcrItemCombinationHelper.ConnectItem(line.InnerItems);


        foreach (var value in values)
        {
          // OcrItem of current line
          var ocrItems = line.GetItemsForText(value);

          if (!ocrItems.Any())
          {
            // When removal is off, the comparer is the identity, so this retry repeats the first
            // lookup.
            ocrItems = line.GetItemsForText(value, s => _removeSpecialCharsAndSpaces? s.RemoveSpecialChars().Replace(" ", "").ReplaceForeignCharacters() : s);
          }

          // Indexes the dictionary directly, which relies on PresetResultList having seeded this
          // field id.
          var recognitionResultsForField = resultsPerFieldId[regexListField.Id];


          if (ocrItems.Count == 0)
          {
            if (_allowOnlyFullWordMatch)
            {
              continue;
            }

            RecognitionResult recResult = regexListField.CreateResult(value, page.Page, line.Region, clientId, null, string.Empty, combinedOcrItem);
            recognitionResultsForField.Add(recResult);
          }
          else
          {
            foreach (var ocrItem in ocrItems)
            {
              if(_allowOnlyFullWordMatch)
              {
                if (value != ocrItem.Text)
                {
                  continue;
                }
              }

              RecognitionResult recResult = regexListField.CreateResult(value, page.Page, ocrItem.Region, clientId, null, string.Empty, ocrItem);
              recognitionResultsForField.Add(recResult);
            }
          }


        }
      }
    }



    /// <summary>
    /// The XML counterpart of RunRegexListRecognition. It makes the same raw pass and optional
    /// normalized second pass, but over one XML node value. Empty values and list ids below 1
    /// return at once, and any exception is logged instead of being thrown.
    /// </summary>
    private void RunRegexListRecognitionForXmlFile( RecognitionContainer recognitionContainer,
                                                    Dictionary<int, List<RecognitionResult>> resultsPerFieldId,
                                                    Field regexListField,
                                                    int formatOrRegexListId,
                                                    string nodeValueFromXmlFile)
    {
      if (string.IsNullOrWhiteSpace(nodeValueFromXmlFile))
      {
        return;
      }

      if (formatOrRegexListId < 1)
        return;

      try
      {
        RunRegexListRecognitionForTextForXmlFile(recognitionContainer, resultsPerFieldId, regexListField, formatOrRegexListId, nodeValueFromXmlFile);

        if (_removeSpecialCharsAndSpaces)
        {
          string normalizedText =
            nodeValueFromXmlFile.RemoveSpecialChars()
              .Replace(" ", "")
              .ReplaceForeignCharacters();

          if (normalizedText != nodeValueFromXmlFile)
          {
            if (!string.IsNullOrWhiteSpace(normalizedText))
            {
              RunRegexListRecognitionForTextForXmlFile(recognitionContainer, resultsPerFieldId, regexListField, formatOrRegexListId, normalizedText);
            }
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }
    }




    /// <summary>
    /// Creates results without OCR positions. Each one comes from the XML default mapping's sender
    /// data, is marked FullTextByXMLSearchValue and is given a Valid/Learning/Yes validity. After
    /// the setting precedence in the entry points, full-word mode always has normalization off, so
    /// normalizedValue equals value whenever the full-word check runs. A null container returns
    /// without adding anything.
    /// </summary>
    private void RunRegexListRecognitionForTextForXmlFile(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, Field field, int regexListId, string searchText)
    {
      if (recognitionContainer == null)
      {
        return;
      }

      List<string> values;
      if (!_regexListRecognitionService.RecognizeIndexOf(searchText, regexListId, out values))
      {
        return;
      }

      if (!values.Any())
      {
        return;
      }

      values = values.Distinct().ToList();

      foreach (var value in values)
      {
        string normalizedValue = _removeSpecialCharsAndSpaces ? value.RemoveSpecialChars().Replace(" ", "").ReplaceForeignCharacters() : value;

        var results = resultsPerFieldId[field.Id];

        if (_allowOnlyFullWordMatch)
        {
          // Full-word check: every occurrence of the value is removed from the trimmed search
          // text, and the value is kept only if what remains has leading or trailing whitespace.
          // For "Order 4711" with value "4711" the remainder is "Order ", which differs from its
          // trimmed form, so the value is kept. For "X4711Y" the remainder "XY" trims to itself,
          // so the value is skipped.
          if (normalizedValue != searchText)
          {
            var remainder = searchText.Trim().Replace(normalizedValue, "");
            if (remainder.Trim() != remainder)
            {
              // remainder does not begin or end with a space, so it is fine to continue ...
              // because the value is a full word match in the searchtext, marked by the spaces in remainder
            }
            else
            {
              continue;
            }
          }
        }

        var recognitionResult = recognitionContainer.RecognitionDocument.XmlDefaultMappingData.SenderData.CreateRecognitionResult(field);
        recognitionResult.RecognitionSource = RecognitionSource.FullTextByXMLSearchValue;
        recognitionResult.Validity = new ValidityContainer(ValidityState.Valid, ValiditySource.Learning, MatchingValidity.Yes);

        // CONVERT AND OVERRIDE ON ValueLists BEFORE ADD ...
        if (field.IsValueList)
        {
          // Add value with InternalValue (IValueRow) for ValueList
          var fieldFormatParser = Kernel.Instance.Get<IFieldFormatParser>();
          var parseResult = fieldFormatParser.Parse(field,normalizedValue, recognitionContainer.ClientId);
          if (parseResult.Matched)
          {
            recognitionResult.Set(parseResult.ParsedValue);
          }
          else
          {
            _log.Warn($"Value {normalizedValue} is not valid for {field.DisplayName} ({field.InternalName})");
          }
        }
        else
        {
          recognitionResult.Set(normalizedValue);
        }

        _logService.WriteLog(recognitionContainer, "Found " + recognitionResult.InternalFieldName + ": " + recognitionResult.Text + " in XML by FullText", "Debug", null);
        results.Add(recognitionResult);
      }
    }


    #endregion

    #region ValueList


    /// <summary>
    /// For each non-virtual value-list field on one page, this chooses between the full-text
    /// algorithm, when the field's profile setting is on, and the value-and-synonym check. Each
    /// field runs inside its own try.
    /// </summary>
    private void RecValueListFields( RecognitionContainer container,
                                     Dictionary<Int32, List<RecognitionResult>> resultsPerFieldId,
                                     List<Field> valueListFields,
                                     SinglePageResultReader page,
                                     int clientId,
                                     int maxMilliSecondsPerPage = 30000)
    {
      if (page.ShortGroups == null)
        return;

      foreach (var valueListField in valueListFields)
      {
        if (valueListField.IsVirtual)
          continue;

        try
        {
          var useFullTextAlgorithm = UseFullTextAlgorithm(container.Profile, valueListField);
          if (useFullTextAlgorithm)
          {
            _logService.WriteLog(container, "Use FullTextAlgorithm for '{0}' in Fulltext on Page {1}", "Debug", valueListField.DisplayName, page.Page.ToString());
            _log.DebugFormat("Use FullTextAlgorithm for {0}", valueListField.Name);
            var recognitionResultsForField = resultsPerFieldId[valueListField.Id];
            RunRecognitionWithFullTextAlgorithm(recognitionResultsForField, valueListField, page, clientId);
          }
          else
          {
            // Fields that have special formats are left to the regex path whenever the full-text
            // algorithm is not selected for them.
            if (valueListField.FieldTypes.Any(x => x.HasSpecialFormats))
              continue;

            _logService.WriteLog(container, "Use ValueAndSynonymCheck for '{0}' in Fulltext on Page {1}", "Debug", valueListField.DisplayName, page.Page.ToString());
            _log.DebugFormat("Use ValueAndSynonymCheck for {0}", valueListField.Name);
            RunSafeValueAndSynonymCheck(valueListField, page, container, _valueListRecognitionService, resultsPerFieldId, maxMilliSecondsPerPage);
          }
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }
    }


    /// <summary>
    /// The setting name is the FullTextAlgorithmEnabled constant with the field name appended, so
    /// each field is switched on separately. A missing setting means false. A null profile or field
    /// throws.
    /// </summary>
    private static bool UseFullTextAlgorithm(Profile profile, Field field)
    {
      if (profile == null)
      {
        throw new ArgumentNullException("profile");
      }

      if (field == null)
      {
        throw new ArgumentNullException("field");
      }

      string settingName = ProfileCustomSettingConstants.FullTextAlgorithmEnabled + field.Name;
      bool useFullTextAlgorithm = profile.GetCustomSettingValue<bool>(settingName, false);

      return useFullTextAlgorithm;

    }

    /// <summary>
    /// Does nothing when the page has no ShortGroups or the field has no value list ids. In-field
    /// search and full-text search are independent checks, so a field with both flags runs both and
    /// gathers both sets of results into the same list. In-field search without any configured
    /// source field only logs a warning.
    /// </summary>
    public void RunSafeValueAndSynonymCheck(Field valueListField, SinglePageResultReader page, RecognitionContainer container, IValueListRecognitionService valueListService, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, int maxMilliSecondsPerPage = 0)
    {
      if (page.ShortGroups == null)
        return;

      if (valueListField.ValueListIds.Count > 0)
      {

        if (valueListField.IsInFieldSearchEnabled)
        {
          _log.DebugFormat("Use IsInFieldSearch for {0}", valueListField.Name);

          var fieldsToSearchIn = GetFields(valueListField.InFieldSearchFieldIds);
          if (fieldsToSearchIn.Any())
          {
            RunValueListRecognitionInFieldText(valueListField, page, container, valueListService, resultsPerFieldId, fieldsToSearchIn);
          }
          else
          {
            _log.WarnFormat("Kein Feld für {0} in dem gesucht werden soll definiert!", valueListField.Name);
          }
        }
        if (valueListField.IsFullTextSearchEnabled)
        {
          var recognitionResultsForField = resultsPerFieldId[valueListField.Id];
          var clientId = container.ClientId;

          _log.DebugFormat("Use FullTextSearch for {0}", valueListField.Name);
          // The budget passed here caps line matching for this field on this page. A value of 0
          // disables the limit.
          var allPageRecognitionResults = RunValueListRecognitionInFullTextByLines(valueListField, page, clientId, valueListService, maxMilliSecondsPerPage);
          if (allPageRecognitionResults != null)
          {
            recognitionResultsForField.AddRange(allPageRecognitionResults);
          }
        }
      }
    }


    /// <summary>
    /// Returns a new list, which is empty when the page has no ShortGroups or the field has no
    /// value lists. Each value list id must already be in EntityCache.ValueListSearchCache;
    /// otherwise it is logged and skipped. Every OCR line is then matched against that list. One
    /// stopwatch covers all of the field's lists on this page.
    /// </summary>
    public List<RecognitionResult> RunValueListRecognitionInFullTextByLines( Field field,
                                                                             SinglePageResultReader page,
                                                                             int clientId,
                                                                             IValueListRecognitionService valueListService,
                                                                             int maxMilliSecondsPerPage = 0)
    {
      var allPageRecognitionResults = new List<RecognitionResult>();
      if (page.ShortGroups == null)
      {
        return allPageRecognitionResults;
      }

      if (field.ValueListIds.Count == 0)
      {
        return allPageRecognitionResults;
      }


      var stopwatch = new Stopwatch();
      stopwatch.Start();


      foreach (var valueListId in field.ValueListIds)
      {
        if (!EntityCache.ValueListSearchCache.ContainsKey(valueListId))
        {
          _log.ErrorFormat("Cache enthält nicht die ValueListId: {0}", valueListId);
          continue;
        }

        foreach (var line in page.OcrLines)
        {
          try
          {
            // Checked before each line. With a budget of 30000 ms and lines taking about 1000 ms
            // each, the check before the 32nd line sees 31000 ms and returns the 31 lines'
            // results. With a debugger attached the warning is logged and matching continues.
            if (maxMilliSecondsPerPage > 0)
            {
              if (stopwatch.ElapsedMilliseconds > maxMilliSecondsPerPage)
              {
                if (!Debugger.IsAttached)
                {
                  _log.WarnFormat("Timeout: Break Page {0} after {1}ms", page.Page, stopwatch.ElapsedMilliseconds);
                  return allPageRecognitionResults;
                }

                _log.WarnFormat("Timeout: Break Page {0} after {1}ms (Ignored Debugger is Attached)", page.Page, stopwatch.ElapsedMilliseconds);
              }
            }

            List<ValueListRowMatch> valueListRowMatch;

            bool isMatch = valueListService.TryMatchTextToColumnValues(field, line.Text, valueListId, clientId, out valueListRowMatch,false);

            if (isMatch)
            {
              // Sorting by text length puts the longest match for each key first, and that match
              // is the one used below. allFoundMatchesForLine joins all the match texts with
              // commas, for example "ABC Ltd,ABC", and is stored on every result from this line.
              valueListRowMatch = valueListRowMatch.OrderByDescending(x => x.Text.Length).ToList();
              var allFoundMatchesForLine = valueListRowMatch.Select(x => x.Text).Aggregate((i, j) => i + "," + j);

              // More than one distinct key on a line is logged as a conflict, but every key still
              // produces its own result.
              var collectionContainsMultipleKeys = valueListRowMatch.Select(x => x.Key).Distinct().ToList();
              if (collectionContainsMultipleKeys.Count > 1)
              {
                var msg = $"{collectionContainsMultipleKeys.Count} Konflikte bei {field.DisplayName}: {string.Join(";", valueListRowMatch)}";
                _log.WarnFormat(msg);
              }

              foreach (var key in collectionContainsMultipleKeys)
              {
                // Only the first match per key is processed, which is the longest one after the
                // sort. Matches without a value row are skipped.
                var match = valueListRowMatch.First(x => Equals(x.Key, key));
                var row = match.ValueRow;
                if (row == null)
                {
                  continue;
                }

                //derzeit wird nur der erste Treffer + Reihe bearbeitet .... "Arbeit nach Schweiß" ist kann weg kommen oder dupliziert werden ....
                var ocrItems = line.GetItemsForText(match.Text);
              // A null item list adds nothing for this key. An empty list falls back to the whole
              // line region unless full-word match is on. Otherwise one result is created per
              // returned item. Unlike the regex path, the item text is not compared with the match
              // text here.
              if (ocrItems != null)
              {
                if (ocrItems.Count == 0)
                {
                  if (_allowOnlyFullWordMatch)
                  {
                    continue;
                  }
                  var combinedOcrItem = GetOcrItemCombinationHelper.ConnectItem(line.InnerItems);
                  var recognitionResult = field.CreateResult(key, page.Page, line.Region, clientId, row, allFoundMatchesForLine, combinedOcrItem);

                  // Results from this path get zero threshold points, while in-field value-list
                  // results get 100.
                  recognitionResult.TresholdPoints = 0;

                  lock (allPageRecognitionResults)
                  {
                    allPageRecognitionResults.Add(recognitionResult);
                  }
                }
                else
                {
                  foreach (var ocrItem in ocrItems)
                  {
                    var recognitionResult = field.CreateResult(key, page.Page, ocrItem.Region, clientId, row, allFoundMatchesForLine, ocrItem);
                    recognitionResult.TresholdPoints = 0;

                    lock (allPageRecognitionResults)
                    {
                      allPageRecognitionResults.Add(recognitionResult);
                    }
                  }
                }
              }
              }
            }
          }
          catch (Exception ex)
          {
            _log.Error(ex);
          }
        }
      }
      stopwatch.Stop();

      stopwatch.WriteToLogger(_log, "RunValueListRecognitionInFullTextByLines", 60000, 15000, 10000, 1000);

      return allPageRecognitionResults;
    }



    /// <summary>
    /// Calls the value-list service's full-text algorithm once per value list id, passing the page
    /// text and its long groups, which are materialized once for all lists. Each non-null result is
    /// appended, so a field can receive at most one result per list per page from this path.
    /// </summary>
    private void RunRecognitionWithFullTextAlgorithm(List<RecognitionResult> recognitionResultsForField, Field valueListField, SinglePageResultReader page, int clientId)
    {
      if (page.ShortGroups == null)
        return;

      var longGroups = page.LongGroups.ToList();

      foreach (var valueListId in valueListField.ValueListIds)
      {
        var singleResult = _valueListRecognitionService.RunValueListFullTextRecognitionForValueListAndField(valueListField, valueListId, clientId, page.Page, page.FullText, longGroups);
        if (singleResult != null)
        {
          recognitionResultsForField.Add(singleResult);
        }
      }
    }



    /// <summary>
    /// Selects the fields for which IsSpecialFormatField holds.
    /// </summary>
    private static List<Field> GetRegexListFields(List<Field> fields)
    {
      var regexListFields = fields.Where(c => c.IsSpecialFormatField()).ToList();
      return regexListFields;
    }

    /// <summary>
    /// Selects the fields with at least one value list id. A field may be returned by both this
    /// method and GetRegexListFields.
    /// </summary>
    private static List<Field> GetValueListFields(List<Field> fields)
    {
      var valueListFields = fields.Where(c => c.ValueListIds.Any()).ToList();
      return valueListFields;
    }

    /// <summary>
    /// Turns one field's candidates into at most one written result. The field must be in the
    /// search field list; otherwise an error is logged. Each candidate is normalized and parsed,
    /// and those that fail are removed. The set is then narrowed toward real list rows and single
    /// OCR words. Several remaining candidates are folded into one result with alternatives, and
    /// that result goes to every relevant table and, when the field belongs to the profile, to the
    /// field itself.
    /// </summary>
    private void WriteResultsToFieldsAndTables(RecognitionContainer recognitionContainer, KeyValuePair<int, List<RecognitionResult>> recResultsPerFieldId, List<Field> fields)
    {
      var field = fields.FirstOrDefault(c => c.Id == recResultsPerFieldId.Key);
      if (field != null)
      {
        var recognitionResults = recResultsPerFieldId.Value;
        if (!recognitionResults.Any())
        {
          _log.InfoFormat("Es ist kein Wert für {0}/{1} vorhanden!", field.DisplayName, field.InternalName);
          return;
        }

        // For plain string fields that are neither amounts nor dates, InternalValue is reset to
        // the text, so a value row attached by list matching is discarded before parsing.
        if (!field.IsAmountType() && !field.IsDateType() && field.ValueType.ValueType == FieldValueType.Value.String)
        {
          // For all non-decimal, non-date and non-valuelist values
          // the InternalValue must equal to Text
          // => so reset PureData
          foreach (var result in recognitionResults)
          {
            result.InternalValue = result.Text;
          }
        }

        var removed = new List<RecognitionResult>();

        // List values are enforced for object-typed fields when only-list-values is on, or when
        // none of the field's value lists allows non-list values.
        var parseFieldValue = field.ValueType.ValueType == FieldValueType.Value.Object && (_allowOnlyListValues || !field.ValueLists.Any(x => x.AllowNonListValues));
        foreach (var recognitionResult in recognitionResults)
        {
          var normalization = ServiceFactory.Get<INormalizationService>();
          var helper = new NormalizationHelperForTraining(normalization);
          recognitionResult.Text = helper.ApplyNormalization(field, recognitionResult.Text);
          // A candidate that carries a value row is parsed by the row's Key rather than by its
          // displayed text.
          var searchText = recognitionResult.Text;
          var valueRow = recognitionResult.InternalValue as IValueRow;
          if (valueRow != null)
          {
            searchText = valueRow.Key;
          }
          var parseResult = _fieldFormatParser.Parse(field, searchText, recognitionContainer.ClientId);
          // Candidates are collected in a separate list and removed after the loop, because
          // removing from the list while it is being enumerated would throw.
          if (!parseResult.Matched)
          {
            removed.Add(recognitionResult);
          }
          else
          {
            if (recognitionResult.InternalValue != parseResult.ParsedValue)
            {
              recognitionResult.InternalValue = parseResult.ParsedValue;
            }
            if (recognitionResult.Text != parseResult.ParsedText)
            {
              recognitionResult.Text = parseResult.ParsedText;
            }
            // When list values are enforced, a result whose parsed value is not a value row, or is
            // a dummy row, is removed even though parsing matched.
            if (parseFieldValue)
            {
              valueRow = recognitionResult.InternalValue as IValueRow;
              if (valueRow == null || valueRow.IsDummy)
              {
                removed.Add(recognitionResult);
                continue;
              }
            }
            if (string.IsNullOrWhiteSpace(recognitionResult.Text))
            {
              removed.Add(recognitionResult);
            }
          }
        }
        foreach (var recognitionResult in removed)
        {
          recognitionResults.Remove(recognitionResult);
          _log.WarnFormat("Removed: {0} as possible Result for {1}", recognitionResult.Text, field.Name);
          _logService.WriteLog(recognitionContainer, "Removed: {0} as possible Result for {1}",
            "Debug", recognitionResult.Text, field.Name);
        }
        if (!recognitionResults.Any())
        {
          _log.InfoFormat("Es ist kein Wert vorhanden!");
          return;
        }

        WriteDebugLog(recognitionContainer, _logService, recognitionResults, field);

        // Each narrowing step replaces the list only when it keeps at least one result and drops
        // at least one. For example, if 5 candidates include 2 with real value rows, those 2 are
        // kept; if none has a row, all 5 stay. The second step prefers results whose linked OCR
        // item is a single word or has exactly the result text.
        try
        {
          if (field.ValueType.ValueType == FieldValueType.Value.Object)
          {
            var recognitionResults2 =  recognitionResults.Where(x =>
              {
                var listValueRow = x.InternalValue as IValueRow;
                return !listValueRow.IsNullOrDummy();
              })
              .ToList();
            if (recognitionResults2.Any() && recognitionResults2.Count != recognitionResults.Count)
            {
              _logService.WriteLog(recognitionContainer, "Filter '{0}' possible Results from Fulltext {1} to {2} existing List-Entries", "Debug", recognitionResults.Count.ToString(), field.DisplayName, recognitionResults2.Count.ToString());
              recognitionResults = recognitionResults2;
            }
          }

          var recognitionResults3 = recognitionResults.Where(x => x.LinkedOcrItem != null && (x.LinkedOcrItem.InnerItems.Count == 1 || x.LinkedOcrItem.Text == x.Text)).ToList();
          if (recognitionResults3.Any() && recognitionResults3.Count != recognitionResults.Count)
          {
            _logService.WriteLog(recognitionContainer, "Filter '{0}' possible Results from Fulltext {1} to {2} existing OCR-Entries", "Debug", recognitionResults.Count.ToString(), field.DisplayName, recognitionResults3.Count.ToString());
            recognitionResults = recognitionResults3;
          }
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }

        // The count cannot be zero here, because the list was non-empty before the narrowing and
        // each narrowing step only replaces it with a non-empty list. A result is therefore always
        // selected.
        RecognitionResult selectedRecognitionResult = null;
        if (recognitionResults.Count > 1)
        {
          // Passed by ref because the helper replaces the list with a single combined result.
          selectedRecognitionResult = CreateRecognitionResultWithAlternatives(recognitionContainer, _logService, field, ref recognitionResults);
        }
        else if (recognitionResults.Count == 1)
        {
          selectedRecognitionResult = recognitionResults.First();
          _log.InfoFormat("Es ist nur ein Wert vorhanden:");
          _log.InfoFormat("Recognized: {0}", selectedRecognitionResult);
          _logService.WriteLog(recognitionContainer, "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ",
            "Debug", selectedRecognitionResult.Text, field.DisplayName, selectedRecognitionResult.Page.ToString(),
            selectedRecognitionResult.Region.ToString());
        }

        var tablesForField = _profileService.GetRelevantTablesForField(recognitionContainer.Profile, field);
        if (tablesForField.Count > 0)
        {
          foreach (var table in tablesForField)
          {
            WriteToTable(recognitionContainer, selectedRecognitionResult, field, table);
          }
        }

        // Relevant fields and columns were used for the search, but only fields that the profile
        // lists as fields get a final result. Column-only fields reach the document through
        // tables.
        var containsField = _profileService.GetRelevantFieldsForProfile(recognitionContainer.Profile).Any(x => x.Id == field.Id);
        if (containsField)
        {
          WriteToField(recognitionContainer, selectedRecognitionResult, field);
        }
      }
      else
      {
        _log.ErrorFormat("Das Feld mit der Id '{0}' ist nicht für IsFullTextSearchEnabled aktiviert!", recResultsPerFieldId.Key);
      }
    }


    /// <summary>
    /// Writes a count line and then at most maxCount numbered results. With 14 results and the
    /// default of 10, ten entries are logged followed by a "Break after 10 Results..." line.
    /// </summary>
    private static void WriteDebugLog(RecognitionContainer recognitionContainer,
      ILogService logService, List<RecognitionResult> recognitionResults, Field field, int maxCount = 10)
    {
      logService.WriteLog(recognitionContainer, "Found '{0}' possible Results in Fulltext {1}", "Debug",
        recognitionResults.Count.ToString(), field.DisplayName);

      if (recognitionResults.Any())
      {
        var strBuilder = new System.Text.StringBuilder();
        strBuilder.AppendLine($"Found possible Results in Fulltext for '{field.DisplayName}/{field.InternalName}':");

        var results = recognitionResults.Take(maxCount).ToList();
        for (var index = 0; index < results.Count; index++)
        {
          var recognitionResult = results[index];
          strBuilder.Append($"#{index + 1} '{recognitionResult.Text}' (Page: {recognitionResult.Page} {recognitionResult.Region}) ");
          strBuilder.AppendLine();
        }

        if (recognitionResults.Count > maxCount)
        {
          strBuilder.AppendLine( $"Break after {maxCount} Results...");
        }
        logService.WriteLog(recognitionContainer, strBuilder.ToString(), "Debug", null);
      }
    }

    /// <summary>
    /// Merges all candidates into one result that carries the others as alternatives, and replaces
    /// the caller's list with a one-element list containing it. The DISABLE_ALTERNATIVES profile
    /// setting, false by default, is passed on to AdjustResultIfAlternativesExist. The log lines
    /// for each alternative use the page and region of the selected result.
    /// </summary>
    private static RecognitionResult CreateRecognitionResultWithAlternatives(RecognitionContainer recognitionContainer,
      ILogService logService, Field field, ref List<RecognitionResult> recognitionResults)
    {
      recognitionResults = new List<RecognitionResult>
      {
        recognitionResults.CreateRecognitonResultWithAlternatives()
      };
      var selectedRecognitionResult = recognitionResults.First();
      var disableAlt = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DISABLE_ALTERNATIVES, false);
      selectedRecognitionResult.AdjustResultIfAlternativesExist(disableAlt);
      if (selectedRecognitionResult.AlternativeResults.Any())
      {
        _log.InfoFormat("Es sind mehrere Alternativen vorhanden:");
        foreach (var alternativeRecognitionResult in selectedRecognitionResult.AlternativeResults)
        {
          logService.WriteLog(recognitionContainer,
            "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ",
            "Debug", alternativeRecognitionResult.Text, field.DisplayName,
            selectedRecognitionResult.Page.ToString(),
            selectedRecognitionResult.Region.ToString());
          _log.InfoFormat("Recognized: {0}", alternativeRecognitionResult);
        }
      }
      else
      {
        logService.WriteLog(recognitionContainer, "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ",
          "Debug", selectedRecognitionResult.Text, field.DisplayName,
          selectedRecognitionResult.Page.ToString(),
          selectedRecognitionResult.Region.ToString());
      }

      return selectedRecognitionResult;
    }

    /// <summary>
    /// Skips null or empty results. An existing final result from a learning source or from
    /// Previous is kept. Any other final result, including one from this full-text pass, is
    /// overwritten by AddFinalResult.
    /// </summary>
    private void WriteToField(RecognitionContainer recognitionContainer, RecognitionResult selectedRecognitionResult, Field field)
    {
      if(selectedRecognitionResult == null || selectedRecognitionResult.IsEmpty) 
        return;
      var finalResult = recognitionContainer.RecognitionDocument.GetFinalResult(field);
      if (finalResult != null && (finalResult.RecognitionSource.IsLearning() || finalResult.RecognitionSource == RecognitionSource.Previous))
      {
        _log.DebugFormat("Vorhandener Wert {0} wird nicht überschrieben", finalResult);
      }
      else
      {
        _logService.WriteLog(recognitionContainer, "Found '{0}' in Fulltext '{1}' (Page: {2} {3}) ", "Debug", selectedRecognitionResult.Text, field.DisplayName, selectedRecognitionResult.Page.ToString(), selectedRecognitionResult.Region.ToString());
        recognitionContainer.RecognitionDocument.AddFinalResult(field, selectedRecognitionResult);
      }
    }

    /// <summary>
    /// Places the chosen result, or its alternatives, into a line-item table that has this field as
    /// a column. A table with no rows, or no table at all, is only filled when the empty-row
    /// setting allows it. The default for that setting is true exactly when the profile display
    /// name contains the Because_Software constant. A missing table is created and added to the
    /// document only if it ends up with rows.
    /// </summary>
    private void WriteToTable(RecognitionContainer recognitionContainer, RecognitionResult result, Field field, LineItemTable table)
    {
      var fieldInTable = table.GetColumns().Any(x => x.Id == field.Id);
      if (!fieldInTable)
      {
        // Spalten im Profil müssen nicht im Profile-Field-Table sein
        // So werden z.B: "Preis" & "Menge" (System.Int64)  im DR aber nicht im Profil geführt,
        // bei der Admin-Activation jedoch beim Value-Spec-Check benötigt.
        return;
      }

      var isProfBecauseStrSft = recognitionContainer.Profile.DisplayName.Contains(ProfileDisplayNameConstants.Because_Software);
      var canCreateEmptyRowsForFields = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.CanCreateEmptyRowsInTableForFields, isProfBecauseStrSft );

      var resultTable = recognitionContainer.RecognitionDocument.DataTables.FirstOrDefault(c => c.TableId == table.Id);

      if (resultTable == null || resultTable.Rows.Count <= 0)
      {
        if (! canCreateEmptyRowsForFields ) 
        {
          return;
        }
      }

      if (resultTable == null)
      {
        resultTable = new LineItemDataTableFactory().CreateTable(table);
        resultTable.RecognitionSource = RecognitionSource.FullTextByFieldSearchValue;
      }

      var fieldsForColumns = table.GetFields();
      var columnName = field.Name;
      // Adds the field's column only when no column already has this name.
      if (!resultTable.Columns.Any(x => x.ColumnName == columnName))
      {
        var tableTypeNames = field.FieldTypes.Select(x=>x.InternalName);
        resultTable.Columns.Add(columnName, field.InternalName, tableTypeNames, field.Id);
      }

      var addSynFieldEnabled = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.CreateMissingRowsByFulltext, isProfBecauseStrSft);
      // A Synonym column is added when the table definition contains a field named "Synonym".
      // FillRow then writes a result's synonym into that column.
      var synField = fieldsForColumns.FirstOrDefault(c => c.Name == "Synonym");
      if (synField != null)
      {
        resultTable.Columns.Add("Synonym", valreza.AF.Common.Recognition.FieldType.Custom);
      }

      // Computed before any rows are added here. It decides whether leftover alternatives may be
      // appended as new rows.
      var completeTableBySum = IsTableCompleteBySum(recognitionContainer, resultTable);
      var multipleRecognitionResults = result.AlternativeResults.Any();

      // For an empty table, each alternative gets its own new row when row creation by full text
      // is enabled. Otherwise the single selected result becomes one row.
      if (resultTable.Rows.Count == 0)
      {
        if (addSynFieldEnabled && multipleRecognitionResults)
        {
          foreach (var alternativeResult in result.AlternativeResults)
          {
            CreateAndFillRow(resultTable, alternativeResult, field, synField);
          }
        }
        else
        {
          CreateAndFillRow(resultTable, result, field, synField);
        }
      }
      else
      {
        if (multipleRecognitionResults)
        {
          // Alternatives are ordered by page and then by top edge, so that they line up with rows
          // read top to bottom.
          var orderedResults = result.AlternativeResults.OrderBy(x => x.Page).ThenBy(x => x.Region.Top).ToList();
          // When the counts agree, rows and alternatives are paired by position. For example, 3
          // rows and alternatives on pages 1, 1 and 2 give row 0 the first alternative on page 1.
          // Rows whose cell for this field is already filled keep their value, and the paired
          // alternative is then left unused.
          if (resultTable.Rows.Count == orderedResults.Count)
          {
            for (var i = 0; i < orderedResults.Count; i++)
            {
              var row = resultTable.Rows[i];
              var cell = row.GetCellByColumnName(field.Name);
              if (cell != null && (!cell.IsEmpty))
              {
                continue;
              }

              var rr = orderedResults[i];
              FillRow(row, rr, field, synField);
            }
          }
          else
          {
            // When the counts differ, each row with an empty cell first takes an unmatched
            // alternative whose region matches the row. Each result is removed from unMatchedRrs
            // once used, so it fills at most one row.
            var unMatchedRrs = new List<RecognitionResult>();
            unMatchedRrs.AddRange(orderedResults);
            for (var i = 0; i < resultTable.Rows.Count; i++)
            {
              try
              {
                var row = resultTable.Rows[i];
                var cell = row.GetCellByColumnName(field.Name);
                if (cell != null && (!cell.IsEmpty))
                {
                  continue;
                }

                orderedResults = unMatchedRrs.ToList();
                var isFilled = false;
                foreach (var rr in orderedResults)
                {
                  var sr = SelectResultByRowRegion(row, rr, false);
                  if (sr != null)
                  {
                    FillRow(row, sr, field, synField);
                    unMatchedRrs.Remove(sr);
                    isFilled = true;
                    break;
                  }
                }

                if (isFilled)
                  continue;
                //wert nicht in der erwarteten Zeile gefunden
                //die Wertregion liegt soll nicht außerhalb der aktuellen Zeile liegen,
                //allerdings darf er auch nicht außerhalb der vorhergehenden bzw. nachfolgenden Zeilenregion liegen

                orderedResults = unMatchedRrs.ToList();


                var nextRow = resultTable.Rows.Count > i + 1 ? resultTable.Rows[i + 1] : null;
                var prevRow = i > 0 ? resultTable.Rows[i - 1] : null;
                if (prevRow != null && prevRow.Page != row.Page)
                  prevRow = null;
                if (nextRow != null && nextRow.Page != row.Page)
                  nextRow = null;

                // Fallback window: a candidate must lie on the row's page, strictly below the
                // previous row's bottom and above the next row's top. For example, with a previous
                // bottom of 400 and a next top of 520, a result spanning 410 to 500 qualifies. The
                // first row has no upper limit and the last row has no lower limit. A row is
                // filled only when exactly one candidate remains.
                var topLimit = prevRow?.Region(row.Page).Bottom ?? 0;
                var bottomLimit = nextRow?.Region(row.Page).Top ?? int.MaxValue;
                var regionOfCurrentRow = row.Region(row.Page);

                var possibleResults =
                  orderedResults.Where(x => x.Page == row.Page && x.Region.Top > topLimit
                                       && x.Region.Bottom < bottomLimit)
                    .OrderBy(x => x.Region.GetMinVerticalDiff(regionOfCurrentRow)).ToList();

                if (possibleResults.Count == 1)
                {
                  var rr = possibleResults.First();
                  if (rr != null)
                  {
                    FillRow(row, rr, field, synField);
                    unMatchedRrs.Remove(rr);
                    isFilled = true;
                    continue;
                  }
                }
              }
              catch (Exception ex)
              {
                _log.Error(ex);
              }
            }

            // Alternatives that found no row are appended as new rows only when the table's prices
            // do not already add up to the net total and row creation by full text is enabled.
            if (unMatchedRrs.Any())
            {
              if (!completeTableBySum && addSynFieldEnabled)
              {
                foreach (var alternativeResult in unMatchedRrs)
                {
                  CreateAndFillRow(resultTable, alternativeResult, field, synField);
                }
              }
            }
          }
        }
        else
        {
          // A single result with no alternatives is written into every existing row.
          foreach (var row in resultTable.Rows)
          {
            FillRow(row, result, field, synField);
          }
        }
      }
      if (resultTable.Rows.Count > 0)
      {
        if (!recognitionContainer.RecognitionDocument.DataTables.Contains(resultTable))
        {
          recognitionContainer.RecognitionDocument.DataTables.Add(resultTable);
        }
      }


    }

    /// <summary>
    /// The row is added to the table before it is filled.
    /// </summary>
    private static void CreateAndFillRow(LineItemDataTable dataTable, RecognitionResult result, Field field, Field synField = null)
    {
      var row = new LineItemDataRow();
      dataTable.Rows.Add(row);
      FillRow(row, result, field, synField);
    }

    /// <summary>
    /// Returns the result itself when its region matches the row. Otherwise it returns the first of
    /// its alternatives that matches, or null when none does.
    /// </summary>
    private static RecognitionResult SelectResultByRowRegion(LineItemDataRow row, RecognitionResult recognitionResult, bool searchOutOfRowRegion)
    {
        if (HasRegionMatch(row, recognitionResult, searchOutOfRowRegion))
        {
          return recognitionResult;
        }

      var bestMatch = recognitionResult.AlternativeResults.FirstOrDefault(x => HasRegionMatch(row, x, searchOutOfRowRegion));
      return bestMatch;
    }



    /// <summary>
    /// Takes the row's region on the result's page and tests it against the result's region with
    /// IntersectHorizontal.
    /// </summary>
    private static bool HasRegionMatch(LineItemDataRow row, RecognitionResult recognitionResult, bool searchOutOfRowRegion)
    {
        var reg1 = row.Region(recognitionResult.Page);
        if (reg1.IntersectHorizontal(recognitionResult.Region))
        {
          return true;
        }

      return false;
    }

    /// <summary>
    /// Clears IsLineItemResult and stores the result under the field's column name. When a synonym
    /// field is given and the result has a synonym, a clone carrying the synonym text and the
    /// synonym field's id and name goes into the synonym column. Cloning leaves the original
    /// result's text and field id unchanged.
    /// </summary>
    private static void FillRow(LineItemDataRow row, RecognitionResult recognitionResult, Field field, Field synField = null)
    {
      recognitionResult.IsLineItemResult = false;
      var cell = new LineItemDataCell(recognitionResult);
      row.AddDataCell(field.Name, cell, true);
      if (synField != null && !string.IsNullOrWhiteSpace(recognitionResult.Synonym))
      {
        var synRr = (RecognitionResult)recognitionResult.Clone();
        synRr.Text = recognitionResult.Synonym;
        synRr.FieldId = synField.Id;
        synRr.FieldName = synField.Name;
        synRr.IsLineItemResult = false;
        var synCell = new LineItemDataCell(synRr);
        row.AddDataCell(synField.Name, synCell, true);
      }        
    }

    /// <summary>
    /// Query if 'recognitionResults' is table complete by sum.
    /// </summary>
    /// <param name="recognitionContainer"></param>
    /// <param name="dataTable">The recognition results.</param>
    /// <returns>
    ///   <c>true</c> if table complete by sum; otherwise, <c>false</c>.
    /// </returns>
    private bool IsTableCompleteBySum(RecognitionContainer recognitionContainer, LineItemDataTable dataTable)
    {
      var result = false;
      try
      {
        if (dataTable.Rows.Count == 0)
          return false;

        var priceCol = dataTable.GetColumnByInternalNameOfField(new[] { "PostingNet", "TotalPrice" });
        if (priceCol == null)
          return false;

        var priceColName = priceCol.ColumnName;
        var sum = dataTable.GetSumForColumnByName(priceColName, true);

        var fieldService = ServiceFactory.Get<IFieldService>();
        var sumField = fieldService.GetFieldByInternalName("NetTotal");

        var netTotal = recognitionContainer.RecognitionDocument.GetFinalResult(sumField);
        if (netTotal != null && netTotal.InternalValue != null && MathExtensions.IsSimilar(sum, (decimal)netTotal.InternalValue, 0.05m))
        {
          result = true;
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }

      return result;
    }




    /// <summary>
    /// Splits on commas, spaces and semicolons and drops empty parts, so "12, 15;20" yields the
    /// fields 12, 15 and 20, and an empty string yields an empty list. A non-numeric part makes
    /// int.Parse throw a FormatException.
    /// </summary>
    private List<Field> GetFields(string fieldIdsAsString)
    {
      var arr = fieldIdsAsString.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
      var fields = new List<Field>();
      foreach (var s in arr)
      {
        var field = _fieldService.GetField(int.Parse(s));
        fields.Add(field);
      }

      return fields;
    }

    /// <summary>
    /// Searches the results already recognized on this page for other fields, named by
    /// InFieldSearchFieldIds, for value-list entries contained in their text. Unlike the full-text
    /// path, every match that has a value row is used, not only the first match per key. Results
    /// are placed on the matched OCR items of the source result when it has a linked item, and on
    /// the source region otherwise. Each result gets 100 threshold points.
    /// </summary>
    private void RunValueListRecognitionInFieldText(Field valueListField, SinglePageResultReader page, RecognitionContainer container, IValueListRecognitionService valueListRecognitionService, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, List<Field> fieldsToSearchIn)
    {
      if (valueListField.ValueListIds.Count == 0)
        return;

      var recognitionDocument = container.RecognitionDocument;
      var clientId = container.ClientId;

      // Builds the database search cache for each of the field's lists and logs any list id that
      // is still missing from EntityCache.ValueListSearchCache afterwards.
      InitSearchCache(valueListField);

      foreach (var regionFromFieldId in fieldsToSearchIn)
      {
        // Source fields with no results on this page are skipped one at a time, so the remaining
        // source fields are still searched.
        if (recognitionDocument.Pages == null)
          continue;

        RecognitionPage recognitionPage;
        if (!recognitionDocument.Pages.TryGetValue(page.Page, out recognitionPage))
          continue;

        List<RecognitionResult> recognitionResults;
        if (recognitionPage?.Results == null || !recognitionPage.Results.TryGetValue(regionFromFieldId.Id, out recognitionResults))
        {
          continue;
        }


        foreach (var valueListId in valueListField.ValueListIds)
        {
          foreach (var recognitionResult in recognitionResults)
          {
            if (string.IsNullOrWhiteSpace(recognitionResult.Text))
            {
              continue;
            }

            List<ValueListRowMatch> valueListRowMatch;
            var result = valueListRecognitionService.RecognizeValuesInTextByContains(valueListField, recognitionResult.Text, valueListId, true, clientId, out valueListRowMatch);
            if (result)
            {


              if (valueListRowMatch.Any())
              {
                var allFoundMatchesForLine = valueListRowMatch.Select(yy => yy.Text).Aggregate((i, j) => i + "," + j);

                foreach (var match in valueListRowMatch)
                {
                  var row = match.ValueRow;
                  if (row == null)
                  {
                    continue;
                  }

                  List<OcrItem> ocrItems = null;
                  if (recognitionResult.LinkedOcrItem != null && recognitionResult.LinkedOcrItem.InnerItems != null)
                  {
                    ocrItems = valreza.Learning.Core.Services.Addresses.Recognition.Extensions.GetItemsForText(recognitionResult.LinkedOcrItem.InnerItems, match.Text);
                  }

                  // Creates the field's list when it is missing, because this path can run for
                  // fields that were not seeded.
                  if (!resultsPerFieldId.ContainsKey(valueListField.Id))
                    resultsPerFieldId[valueListField.Id] = new List<RecognitionResult>();

                  var resultToAdd = resultsPerFieldId[valueListField.Id];
                  if (ocrItems == null || ocrItems.Count == 0)
                  {
                    var recognitionResult2 = valueListField.CreateResult(match.Key, page.Page, recognitionResult.Region, clientId, row, allFoundMatchesForLine);
                    recognitionResult2.TresholdPoints = 100;
                    resultToAdd.Add(recognitionResult2);
                  }
                  else
                  {
                    foreach (var ocrItem in ocrItems)
                    {
                      var recognitionResult2 = valueListField.CreateResult(match.Key, page.Page, ocrItem.Region, clientId, row, allFoundMatchesForLine);
                      recognitionResult2.TresholdPoints = 100;
                      resultToAdd.Add(recognitionResult2);
                    }
                  }
                }


              }
            }

          }
        }
      }
    }


    private void InitSearchCache(Field field)
    {
      var valueListService = ServiceFactory.Get<IValueListService>();
      foreach (var matchingValueListId in field.ValueListIds)
      {
        var cache = valueListService.CreateDatabaseSearchCache(matchingValueListId, true);
        if (!EntityCache.ValueListSearchCache.ContainsKey(matchingValueListId))
        {
          _log.ErrorFormat("Cache enthält nicht die ValueListId: {0}", matchingValueListId);
        }
      }
    }

    /// <summary>
    /// The regex counterpart of the in-field value-list search. It runs the regex list over the
    /// text of every result that the named source fields have on this page.
    /// </summary>
    private void RunRegexListRecognitionInFieldText(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, SinglePageResultReader page, int regexListId, Field regexListField, List<Field> fieldsToSearchIn)
    {
      foreach (var regionFromFieldId in fieldsToSearchIn)
      {
        var recognitionDocument = recognitionContainer.RecognitionDocument;
        if (recognitionDocument.Pages == null)
          continue;

        RecognitionPage recognitionPage;
        if (!recognitionDocument.Pages.TryGetValue(page.Page, out recognitionPage))
          continue;

        List<RecognitionResult> recognitionResults;
        if (recognitionPage?.Results == null || !recognitionPage.Results.TryGetValue(regionFromFieldId.Id, out recognitionResults))
        {
          continue;
        }

        foreach (var recognitionResult in recognitionResults)
        {
          RunRegexListRecognitionForRecognitionResult(recognitionContainer, resultsPerFieldId, page, regexListField, recognitionResult, regexListId);
        }
      }
    }

    /// <summary>
    /// Every distinct string found by the regex list yields one result per matching OCR item of the
    /// source result, or one result on the source region when no item matches. No full-word filter
    /// is applied here. The client id falls back to -1, and no linked OCR item is passed to
    /// CreateResult.
    /// </summary>
    private void RunRegexListRecognitionForRecognitionResult(RecognitionContainer recognitionContainer, Dictionary<int, List<RecognitionResult>> resultsPerFieldId, SinglePageResultReader page, Field regexListField, RecognitionResult recognitionResult, int regexListId)
    {
      if (regexListId < 1)
      {
        return;
      }

      string normalized = recognitionResult.Text;

      List<string> found;
      var searchResult = _regexListRecognitionService.RecognizeIndexOf(normalized, regexListId, out found);

      if (searchResult)
      {
        var uniqueItems = found.Distinct();
        foreach (var foundItem in uniqueItems)
        {
          List<OcrItem> ocrItems = null;
          if (recognitionResult.LinkedOcrItem != null && recognitionResult.LinkedOcrItem.InnerItems != null)
          {
            ocrItems = valreza.Learning.Core.Services.Addresses.Recognition.Extensions.GetItemsForText(recognitionResult.LinkedOcrItem.InnerItems, foundItem);
          }

          var clientId = recognitionContainer?.Client?.Id ?? -1;

          if (ocrItems==null || ocrItems.Count == 0)
          { 
            var recRes = regexListField.CreateResult(foundItem, page.Page, recognitionResult.Region, clientId, null, "", null);
            resultsPerFieldId[regexListField.Id].Add(recRes);
          }
          else
          {
            foreach (var ocrItem in ocrItems)
            { 
              var recRes = regexListField.CreateResult(foundItem, page.Page, ocrItem.Region, clientId, null, "", null);
              resultsPerFieldId[regexListField.Id].Add(recRes);
            }
          }
        }
      }
    }



#endregion
  }
}
