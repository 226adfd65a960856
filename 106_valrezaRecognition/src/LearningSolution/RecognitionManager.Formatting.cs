/*
 * Turns recognized internal values into field text and reshapes freeform line-item tables to fit
 * the configured table structure, editing `_currentDocument` and the passed result sets in place.
 * `FormatLearningResults` fills in blank text of learning results from export formats.
 * `FormatScriptResults` matches freeform script results against each mapped field's possible
 * formats in two passes. It writes each match through `WriteFormatResultToRecognitionResult` and
 * may derive an extra TSN result from an HSN match via `CreateTsnFieldIfHsnExists`.
 * `SerializeResults` writes binary copies of the result sets to an export folder, and
 * `RemoveAndRenameColumnsInFreeFormTable` renames freeform columns after table fields and drops
 * the columns that no field claims.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Workflow;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Data;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

using valreza.CaptureThis.Common.Extensions;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
  public partial class RecognitionManager : ServiceBase, IRecognitionManager
  {
    /// <summary>
    /// Formats the learning results.
    /// </summary>
    /// <param name="exportFormats">The export formats.</param>
    /// <param name="senderFieldId">The sender field id.</param>
    private void FormatLearningResults(Dictionary<int, Format> exportFormats, int senderFieldId)
    {
      // Every result of every page is visited and edited in place; nothing is returned.
      foreach (RecognitionPage page in _currentDocument.Pages.Values)
      {
        foreach (List<RecognitionResult> results in page.Results.Values)
        {
          foreach (RecognitionResult result in results)
          {
            // Results are skipped unless they have an internal value, are not the sender field or
            // a doctype result, and still have blank Text, so results that already carry text are
            // never overwritten here.
            if (result.InternalValue == null) continue;
            if (result.FieldId == senderFieldId) continue;
            if (result.IsDoctypeResult)
              continue;

            if (!String.IsNullOrWhiteSpace(result.Text))
              continue;

            // Fields with an export format go through its provider; fields without one fall back
            // to the default formatting in the else branch.
            if (exportFormats.ContainsKey(result.FieldId))
            {
              Format format = exportFormats[result.FieldId];
              if (format.FormatProvider != null)
              {

                string exportText = format.FormatProvider.ToString(result.InternalValue);
                // When the provider gives blank text, the default formatting is used instead, and
                // an error is logged only if that default text is non-blank. For example, a
                // provider returning "" for a value whose default text is "12.5" sets Text to
                // "12.5" and logs; if both are blank, Text ends up blank with no log entry.
                if (result.InternalValue != null && String.IsNullOrWhiteSpace(exportText))
                {
                  string defaultFormattedResult = result.InternalValue.ToStringByDefaultFormat();
                  if (!String.IsNullOrWhiteSpace(defaultFormattedResult))
                  {
                    _log.Error(String.Format("'{0}' konnte nicht für {1} (FieldId={2}) formatiert werden", result.InternalValue, format, result.FieldId));
                  }
                  result.Text = defaultFormattedResult;
                }
                else
                {
                  result.Text = exportText;
                }
              }
              else
              {
                // With a null provider the result keeps its blank Text and only an error is
                // logged.
                _log.ErrorFormat("Formatprovider für {0} is null", result.FieldName);
              }
            }
            else
            {
              result.Text = result.InternalValue.ToStringByDefaultFormat();
            }
          }
        }
      }
    }

    /// <summary>
    /// Formats the script results.
    /// </summary>
    /// <param name="freeformResults">The freeform results.</param>
    /// <param name="fieldnameMapping">The fieldname mapping.</param>
    /// <param name="possibleFormats">The possible formats.</param>
    /// <param name="fieldTypes">The field types.</param>
    /// <param name="exportFormats">The export formats.</param>
    private void FormatScriptResults(RecognitionResultSetBase freeformResults, Dictionary<string, int> fieldnameMapping, Dictionary<int, IList<Format>> possibleFormats, Dictionary<int, valreza.Learning.Domain.Entities.CI.FieldType> fieldTypes, Dictionary<int, Format> exportFormats, Dictionary<int, IList<SpecialFormat>> specialFormats)
    {
      // Nested try blocks per page, per mapping entry and per field mean a failure in one item is
      // logged and the remaining items are still formatted; no exception reaches the caller.
      try
      {
        // Only these three inputs are null-checked; if any of them is null, nothing is formatted
        // at all.
        if (freeformResults != null && fieldnameMapping != null && possibleFormats != null)
        {
          int lcid = _manager.CIService.GetDefaultLcid();
          //Schritt 1: Alle zu Datenfeldern gemappte Felder bearbeiten
          foreach (KeyValuePair<int, Dictionary<string, RecognitionResult>> currentPageResults in freeformResults.PageResults)
          {
            try
            {
              // TSN results derived during this page are collected here and merged into the page's
              // results once all mapping entries have been handled.
              List<RecognitionResult> resultsToAdd = new List<RecognitionResult>();
              foreach (var currentItem in fieldnameMapping)
              {
                try
                {
                  // The mapping key is the field name used for the id lookup, but page results are
                  // searched under the field's OriginalName when one is set. For example, key
                  // "Betrag" with OriginalName "Amount" looks up "Amount" on the page and still
                  // takes its field id from "Betrag".
                  string fieldname = currentItem.Key;
                  if (freeformResults.Fields.ContainsKey(currentItem.Key))
                  {
                    string originalName = freeformResults.Fields[fieldname].OriginalName;
                    if (!string.IsNullOrEmpty(originalName))
                      fieldname = originalName;
                  }
                  if (currentPageResults.Value.ContainsKey(fieldname))
                  {
                    RecognitionResult currentResult = currentPageResults.Value[fieldname];

                    if (MustSkipFreeformResult(fieldname, currentResult))
                      continue;

                    int fieldId = fieldnameMapping[currentItem.Key];
                    valreza.Learning.Domain.Entities.Recognition.Field relatedField = _manager.FieldService.GetField(fieldId);
                    // `specialFormats` must hold an entry for every field that has possible
                    // formats; a missing key throws, and the catch below logs it and skips this
                    // mapping entry.
                    if (possibleFormats.ContainsKey(relatedField.Id))
                    {
                      StandardFormatMatchResult matchResult = this._manager.CIService.CheckTrainingItem(currentResult.Text, null, relatedField,
                                                                                                       possibleFormats[relatedField.Id], currentResult.ClientId, this.CurrentProfile, specialFormats[relatedField.Id]);
                      // A match counts only if it is non-null, free of format conflicts and has at
                      // least one format result. The TSN helper runs before the HSN result is
                      // overwritten, so its clone and its matching still use the unformatted text.
                      if (matchResult != null && !matchResult.HasFormatConflict && matchResult.FormatResults != null && matchResult.FormatResults.Count > 0)
                      {
                        CreateTsnFieldIfHsnExists(fieldnameMapping, possibleFormats, fieldTypes, exportFormats, matchResult, resultsToAdd, relatedField, currentResult);
                        WriteFormatResultToRecognitionResult(exportFormats, matchResult, currentResult, relatedField, false);
                      }
                      //Sollte das nicht geklappt haben dann die OCR probieren
                      else if (currentResult.LinkedOcrItem != null && currentResult.Text != currentResult.LinkedOcrItem.Text)
                      {
                        // A retry with the linked OCR text happens only when that text differs,
                        // since identical text would produce the same match.
                        matchResult = this._manager.CIService.CheckTrainingItem(currentResult.LinkedOcrItem.Text, null, relatedField,
                                                                                                         possibleFormats[relatedField.Id], currentResult.ClientId, this.CurrentProfile, specialFormats[relatedField.Id]);
                        if (matchResult != null && !matchResult.HasFormatConflict && matchResult.FormatResults != null && matchResult.FormatResults.Count > 0)
                        {
                          CreateTsnFieldIfHsnExists(fieldnameMapping, possibleFormats, fieldTypes, exportFormats, matchResult, resultsToAdd, relatedField, currentResult);
                          WriteFormatResultToRecognitionResult(exportFormats, matchResult, currentResult, relatedField, false);
                        }
                      }

                    }
                  }
                }
                catch (Exception ex) { _log.Error(ex); }
              }
              // A derived result is added only if the page has no result under that field name
              // yet, so an existing result for the TSN field takes precedence.
              foreach (var item in resultsToAdd)
              {
                if (!currentPageResults.Value.ContainsKey(item.FieldName))
                {
                  currentPageResults.Value.Add(item.FieldName, item);
                }
              }
            }
            catch (Exception ex) { _log.Error(ex); }
          }

          //Schritt 2: Ergebnisse welche noch dem ungemappten Bereich angehören formatieren
          foreach (var freeformResult in freeformResults.Fields)
          {
            // Second pass over the set-level fields: each mapped field that has possible formats
            // is re-matched without special formats. On success, it is relabelled with the mapping
            // key, field id and doctype, and gets the first format result as its value plus every
            // matched format id.
            try
            {
              if (fieldnameMapping.ContainsKey(freeformResult.Key))
              {
                valreza.Learning.Domain.Entities.Recognition.Field relatedField = _manager.FieldService.GetField(fieldnameMapping[freeformResult.Key]);
                if (possibleFormats.ContainsKey(relatedField.Id))
                {
                  RecognitionResult freeformRecognitionResult = freeformResult.Value;
                  if (MustSkipFreeformResult(relatedField.Name, freeformResult.Value))
                    continue;

                  StandardFormatMatchResult matchResult = this._manager.CIService.CheckTrainingItem(freeformRecognitionResult.Text, null, relatedField,
                                                                                                   possibleFormats[relatedField.Id], freeformRecognitionResult.ClientId, this.CurrentProfile, null);
                  if (matchResult != null && !matchResult.HasFormatConflict && matchResult.FormatResults != null && matchResult.FormatResults.Count > 0)
                  {
                    freeformRecognitionResult.FieldName = freeformResult.Key;
                    freeformRecognitionResult.FieldId = relatedField.Id;
                    freeformRecognitionResult.DoctypeId = relatedField.DoctypeId;
                    freeformRecognitionResult.InternalValue = matchResult.FormatResults.First().InternalResult;
                    freeformRecognitionResult.FormatConflict = false;
                    freeformRecognitionResult.MatchedFormats = matchResult.FormatResults.Select(c => c.Format.Id).ToList();

                    // If an export format has a null provider, plain String.Format text is used;
                    // without an export format, Text is only replaced when a value exists,
                    // otherwise the existing text stays.
                    if (exportFormats.ContainsKey(freeformRecognitionResult.FieldId))
                    {
                      Format format = exportFormats[freeformRecognitionResult.FieldId];
                      IFormatProviderBase formatProvider = format.FormatProvider;
                      if (formatProvider != null)
                        freeformRecognitionResult.Text = formatProvider.ToString(freeformRecognitionResult.InternalValue);
                      else
                        freeformRecognitionResult.Text = String.Format("{0}", freeformRecognitionResult.InternalValue);
                    }
                    else
                    {
                      if (freeformRecognitionResult.InternalValue != null)
                        freeformRecognitionResult.Text = String.Format("{0}", freeformRecognitionResult.InternalValue);
                    }
                  }
                }
              }
            }
            catch (Exception ex) { _log.Error(ex); }
          }
        }
      }
      catch (Exception ex) { _log.Error(ex); }
    }

    /// <summary>
    /// Returns true only for these two field names and only when the result already has an internal
    /// value; such results keep their value and are not re-matched in either pass. A null result is
    /// never skipped.
    /// </summary>
    private bool MustSkipFreeformResult(string fieldName, RecognitionResult result)
    {
      if (result != null && result.InternalValue != null)
      {
        if (fieldName == "Zeitbasis Lackierlohn" || fieldName == "Zeitbasis Arbeitslohn")
          return true;
      }

      return false;
    }

    private void CreateTsnFieldIfHsnExists(Dictionary<string, int> fieldnameMapping, Dictionary<int, IList<Format>> possibleFormats,
      Dictionary<int, valreza.Learning.Domain.Entities.CI.FieldType> fieldTypes, Dictionary<int, Format> exportFormats, StandardFormatMatchResult matchResult,
      List<RecognitionResult> resultsToAdd, valreza.Learning.Domain.Entities.Recognition.Field hsnField, RecognitionResult hsnResult)
    {
      // Only acts when the matched field's internal name is "HSN" and `fieldTypes` contains a type
      // whose internal name is "TSN"; the TSN field is then the first field from `GetFields` with
      // that internal name.
      try
      {
        // If HSN Field exists, create TSN Field and Write TSN into it
        if (hsnField.InternalName == "HSN")
        {

          valreza.Learning.Domain.Entities.Recognition.Field tsnField = null;

          if (fieldTypes.Any(fieldType => fieldType.Value.InternalName == "TSN"))
          {
            IList<valreza.Learning.Domain.Entities.Recognition.Field> availableFields = _manager.FieldService.GetFields();
            tsnField = availableFields.FirstOrDefault(c => c.InternalName == "TSN");
          }

          if (tsnField != null)
          {
            // The HSN text is matched against the TSN field's own formats. A missing
            // `possibleFormats` entry for the TSN field throws, and the catch below logs it and
            // adds no TSN result.
            StandardFormatMatchResult tsnMatchResult = this._manager.CIService.CheckTrainingItem(hsnResult.Text, null, tsnField,
                                                                                     possibleFormats[tsnField.Id], hsnResult.ClientId, this.CurrentProfile, null);

            if (tsnMatchResult != null && !tsnMatchResult.HasFormatConflict && tsnMatchResult.FormatResults != null && tsnMatchResult.FormatResults.Count > 0)
            {
              // If no mapping points to the TSN field id, FirstOrDefault on the KeyValuePair gives
              // a null key. The field's own name is used instead.
              string tsnFieldName = fieldnameMapping.FirstOrDefault(c => c.Value == tsnField.Id).Key ?? tsnField.Name;
              // The TSN result starts as a copy of the HSN result, is renamed, and then gets its
              // id, doctype, value and text from the TSN match.
              RecognitionResult tsnResult = (RecognitionResult)hsnResult.Clone();
              tsnResult.FieldName = tsnFieldName;
              WriteFormatResultToRecognitionResult(exportFormats, tsnMatchResult, tsnResult, tsnField, false);
              resultsToAdd.Add(tsnResult);
            }
          }
        }
      }
      catch (Exception ex) { _log.Error(ex); }
    }

    private void WriteFormatResultToRecognitionResult(Dictionary<int, Format> exportFormats, StandardFormatMatchResult matchResult, RecognitionResult result, valreza.Learning.Domain.Entities.Recognition.Field relatedField, bool toPositiveValue)
    {
      // Callers must pass a match with at least one format result, because index 0 is read
      // unconditionally; both callers check this before calling.
      result.FieldId = relatedField.Id;
      result.DoctypeId = relatedField.DoctypeId;
      FormatResult formatResult = matchResult.FormatResults[0];
      // With `toPositiveValue`, a decimal value is replaced by its absolute value on the
      // FormatResult itself, e.g. -12.50 becomes 12.50; every call in this code passes false.
      if (toPositiveValue && formatResult.InternalResult != null && formatResult.InternalResult is decimal)
      {
        formatResult.InternalResult = Math.Abs((decimal)formatResult.InternalResult);
      }
      result.InternalValue = formatResult.InternalResult;
      // Text comes from the matched format's provider only on success with a format; otherwise the
      // previous Text is kept until the export format step below.
      if (formatResult.Success && formatResult.Format != null)
        result.Text = formatResult.Format.FormatProvider.ToString(result.InternalValue);
      result.FormatConflict = false;

      if (matchResult.FormatResults != null && matchResult.FormatResults.Any())
      {
        result.MatchedFormats = matchResult.FormatResults.Where(x => x.Format != null).Select(c => c.Format.Id).ToList();
      }

      // If ExportFormat is used, then overwrite the text
      if (exportFormats.ContainsKey(relatedField.Id) && exportFormats[relatedField.Id].FormatProvider != null)
      {
        Format exportFormat = exportFormats[result.FieldId];
        result.Text = exportFormat.FormatProvider.ToString(result.InternalValue);
      }

    }

    private void SerializeResults(Profile profile, RecognitionResultSetBase ffResults, RecognitionResultSetBase learningResults, RecognitionDocument finalResults, string filePath)
    {
      // `LearningSettings` is resolved from the Ninject kernel. Files are written only when
      // workflow is enabled, the profile and its workflow config exist, an "export" station is
      // configured and its ExportLocation is non-empty.
      LearningSettings settings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
      if (settings.UseWorkflow)
      {
        if (profile != null)
        {
          if (profile.WorkflowConfig != null)
          {
            string exportLocation = null;
            if (profile.WorkflowConfig.StationSettings.ContainsKey("export"))
              exportLocation = profile.WorkflowConfig.StationSettings["export"].Settings["ExportLocation"];
            if (!String.IsNullOrEmpty(exportLocation))
            {
              // Paths are built from the export location plus a GlassExport subfolder and the
              // input file's base name. For example, export location "D:\out" and input
              // "C:\in\scan01.tif" give D:\out\GlassExport\scan01.final, .ff and .learning.
              exportLocation += @"\GlassExport";
              string exportFileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
              string finalPath = exportLocation + @"\" + exportFileName + ".final";
              string ffPath = exportLocation + @"\" + exportFileName + ".ff";
              string learningPath = exportLocation + @"\" + exportFileName + ".learning";
              if (!System.IO.Directory.Exists(exportLocation))
                System.IO.Directory.CreateDirectory(exportLocation);
              // The .final file holds `_currentDocument`; each of the three files is written only
              // if its object is non-null.
              if (_currentDocument != null)
                BinarySerializer.Serialize(_currentDocument, finalPath);
              if (ffResults != null)
                BinarySerializer.Serialize(ffResults, ffPath);
              if (learningResults != null)
                BinarySerializer.Serialize(learningResults, learningPath);
            }
          }
        }
      }
    }

    /// <summary>
    /// Removes the and rename columns in free form table.
    /// </summary>
    /// <param name="lineItemDataTable">The line item data table.</param>
    /// <param name="lineItemTable">The line item table.</param>
    private void RemoveAndRenameColumnsInFreeFormTable(LineItemDataTable lineItemDataTable, LineItemTable lineItemTable, int clientId)
    {
      // Types are loaded first, and the fields of any type whose columns are not yet filled, so
      // `type.Fields` is populated before columns are matched to fields.
      _manager.LineItemService.LoadTypes(lineItemTable);
      foreach (LineItemType type in lineItemTable.Types)
      {
        if (!type.AreColumnsFilled)
        {
          _manager.LineItemService.LoadFields(type);
        }
      }
      // Ensures `PossibleDataTables` has a list for this table id; nothing is added to that list
      // here.
      if (!this._currentDocument.PossibleDataTables.ContainsKey(lineItemTable.Id))
      {
        this._currentDocument.PossibleDataTables.Add(lineItemTable.Id, new List<LineItemDataTable>());
      }
      // `payItems` is a separate list of the table's columns. Each matched column is removed from
      // it, so no column is claimed twice, and whatever remains at the end is deleted from the
      // real table.
      List<LineItemDataColumn> payItems = lineItemDataTable.Columns.ToList();
      // True if any field of any type has the internal name "DebitAndCreditSign"; this is passed
      // along to the cell formatting of numeric columns.
      bool hasDebitCreditSignField = lineItemTable.Types.SelectMany(c => c.Fields).Any(x => x.Value.InternalName == "DebitAndCreditSign");
      //Über alle Lineitems in der Tabellenstruktur iterieren
      foreach (var type in lineItemTable.Types)
      {
        foreach (valreza.Learning.Domain.Entities.Recognition.Field field in type.Fields.Values)
        {
          if(field.IsVirtual)
          {
            continue;
          }
          LineItemDataColumn columnToAdd = null;
          bool needToFormat = false;
          // Fields are matched to freeform columns by internal name. ArticleNo accepts either of
          // two column names, with the first found winning, and the numeric fields also have their
          // cells formatted.
          switch (field.InternalName)
          {
            case "ArticleNo":
              //Artikelnummer oder Ersatz Artikelnummer auswählen
              columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "ArticleNo" || c.ColumnName == "ArticleNumber");
              break;
            case "Description":
              columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "Description");
              break;
            case "Quantity":
              columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "Quantity");
              needToFormat = true;
              break;
            case "UnitPrice":
              columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "UnitPrice");
              needToFormat = true;
              break;
            case "TotalPrice":
              columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "TotalPrice");
              needToFormat = true;
              break;
            case "DiscountRate":
              columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "Discount");
              needToFormat = true;
              break;
            case "OrderNo":
              columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "PONumber");
              break;
            case "Custom":
              // Custom fields are matched by their display name instead; a Custom field with any
              // other name leaves `columnToAdd` null and claims no column.
              if (field.Name == "Mengeneinheit")
              {
                columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "Unit");
              }
              if (field.Name == "Pos" || field.Name == "Positionsnummer")
              {
                columnToAdd = payItems.FirstOrDefault(c => c.ColumnName == "Pos");
              }
              break;
            default:
              // Internal names without a mapping claim no column and are only logged at debug
              // level.
              if (_log.IsDebugEnabled)
                _log.DebugFormat("Für das Feld mit dem intenen Namen {0} gibt es keine FF Anpassung", field.InternalName);
              break;
          }
          if (columnToAdd != null)
          {
            // A claimed column is renamed to the field's display name and tagged with its id,
            // internal name and field type names. Because it is renamed and removed from
            // `payItems`, a later field with the same internal name gets the next matching column
            // or none.
            payItems.Remove(columnToAdd);
            columnToAdd.ColumnName = field.Name;
            columnToAdd.FieldId = field.Id;
            columnToAdd.InternalNameOfField = field.InternalName;
            // Field type names are appended to any names already in the list rather than replacing
            // them.
            columnToAdd.InternalNameOfFieldType.AddRange(field.FieldTypes.Select(x => x.InternalName));
            if (needToFormat)
              FormatFFCellResults(columnToAdd, field, hasDebitCreditSignField, clientId);
          }
        }
      }

      // Columns no field claimed are logged and removed from the data table itself.
      foreach (LineItemDataColumn oldColumn in payItems)
      {
        _log.DebugFormat("FF Spalte {0} wird entfernt da nicht in Tabellenstruktur vorhanden ist", oldColumn.ColumnName);
        lineItemDataTable.Columns.Remove(oldColumn);
      }
    }
  }
}
