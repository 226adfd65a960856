/*
 * Turns a recognized repair-cost calculation, found as the "Kalkulation" variable of a document's
 * free-form result set, into field results and line-item tables on a destination document.
 * Translate picks the destination, then hands DAT or Audatex calculations to per-block handlers.
 * For each block present, FillLineItemsWithColumns creates a positions table and a calculation
 * table. The positions table is filled from a cleaned free-form table and the calculation table
 * from the calculation's Untertyp tree. Single values go through TranslateField, and every result
 * reaches the document through AddResultToDocument, which groups by page and field id and drops
 * repeats. Lookup rules then run over all collected candidate tables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Recognition.Recognition.Analyzer;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CompletionV2.WinForm;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Recognition;
using Kernel = valreza.AF.Common.IoC_Kernel;

namespace valreza.Gutachten
{
    /// <summary>
    /// Keeps the state of one translation in instance fields that Translate sets before any helper
    /// reads them, so each Translate call overwrites what the previous call left behind.
    /// </summary>
    public class CalculationTranslater
    {
        /// <summary>
        /// Static, so the switch applies to every instance at once; when true, results go into a
        /// new empty document and the tables are added to DataTables instead of PossibleDataTables.
        /// </summary>
        public static bool testMode = false;
        
        /// <summary>
        /// Target of every result and table written by the helpers; set by Translate to either the
        /// input document or a fresh one.
        /// </summary>
        RecognitionDocument _destinationDocument;
        /// <summary>
        /// The "Sonderzeichen" value list; FillLineItemRow looks up the first or last character of
        /// a cell text among its synonyms.
        /// </summary>
        ValueList _valueList = null;
        /// <summary>
        /// Client id copied from the input document; CreatePos stamps it on time-unit results and
        /// passes it to value conversion.
        /// </summary>
        int _clientId = -1;

        private int _synonymColumn;
        private int _valueColumn;
        /// <summary>
        /// Page of the recognized calculation, or -1 when none was found; TranslateField searches
        /// this page and the page after it when a mapping prefers the calculation page.
        /// </summary>
        private int _calculationPage;

        /// <summary>
        /// Only the profile name is read: "Fremdgutachten" turns on column sorting in
        /// TranslateBlock and the copying of unmapped cells in FillLineItemRow.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// Returns _destinationDocument, which outside test mode is the same object as the document
        /// passed in. Throws ArgumentNullException for a null document, and profile is dereferenced
        /// unconditionally further down. The fields set in the first steps must be in place before
        /// any Translate… helper runs.
        /// </summary>
        public RecognitionDocument Translate(RecognitionDocument document, Profile profile, MultiPageResultReader ocrResults)
        {
            if (document == null) throw new ArgumentNullException("document");

            // Sonderzeichenableitung
            _valueList = (ValueList)Kernel.Kernel.Instance.Get<IValueListService>().GetValueListByName("Sonderzeichen", false);               
            // The cast assumes the service hands back a ValueList; the column indexes are looked
            // up by name on that list.
            _synonymColumn = _valueList.GetColumnIndex("Synonyms");
            _valueColumn = _valueList.GetColumnIndex("Value");

            _profile = profile;
            _clientId = document.ClientId;

            #region TestMode
            // In test mode the input document is left as it is and results collect in a new, empty
            // document.
            if (testMode)
            {
                _destinationDocument = new RecognitionDocument();
            }
            else
            {
                _destinationDocument = document;
            }
            #endregion

            // Reset on every call so that a page from a previous call cannot leak in; it stays -1
            // when no "Kalkulation" variable exists.
            _calculationPage = -1;

            // Free-form results of any other type skip all translation, and only the lookup step
            // at the end runs.
            if (document.FreeFormResults != null)
                if (document.FreeFormResults is RecognitionResultSet)
                {
                    var resultSet = document.FreeFormResults as RecognitionResultSet;
                    if (resultSet.Variables != null)
                        if (resultSet.Variables.ContainsKey("Kalkulation"))
                        {
                            // The as-cast gives null for a variable of another type; Debug.Assert
                            // only fires in debug builds, so in a release build calc.Page then
                            // throws NullReferenceException.
                            var calc = resultSet.Variables["Kalkulation"] as Endsummenkalkulation;
                            Debug.Assert(calc != null, "calc != null");
                            _calculationPage = calc.Page;

                            // Calculation types other than DAT and Audatex produce no tables, but
                            // they still get the paint material field below.
                            if (calc.Typ == Typ.DAT)
                            {
                                TranslateDAT(calc, resultSet);
                            }
                            else if (calc.Typ == Typ.Audatex)
                            {
                                TranslateAudatex(calc, resultSet);
                            }

                            // Uses the decimal overload, which writes to page 1 without a length
                            // filter and does nothing when the value is null.
                            TranslateField("CalculatedPaintMaterial", calc.CalculatedPaintMaterial, document);
                        }

                    // The general field mappings are applied whether or not a calculation variable
                    // was found.
                    var mapping = new FieldAndTableMapping();
                    MappingFactory.GetOtherMappings(mapping);

                    if (mapping.FieldMappings != null)
                        foreach (var fieldMapping in mapping.FieldMappings)
                        {
                            // Each mapping brings its own page preference, classifier doctype
                            // filter, normalization string and minimum text length.
                            TranslateField(fieldMapping.SourceName, fieldMapping.DestinationName,
                                resultSet, fieldMapping.PreferCalculationPage, _calculationPage,
                                fieldMapping.ClassificationDoctype, fieldMapping.Normalizations,
                                fieldMapping.Minlength);
                        }

                    TranslateCalculationType(document);
                }

            // A separate document only gathers every candidate table over all table ids, so the
            // lookup rules see them in one flat list; no field results are copied into it.
            var tablesAndFields = new RecognitionDocument();

            // PossibleDataTables maps a table id to a list of tables; SelectMany flattens those
            // lists in dictionary order.
            tablesAndFields.DataTables.AddRange(_destinationDocument.PossibleDataTables.SelectMany(c=>c.Value).ToList());

            tablesAndFields.ProfileId = profile.Id;

            ILookupRecognitionService lookup = Kernel.Kernel.Instance.Get<ILookupRecognitionService>();

            // Lookup recognition runs on the gathered tables with the OCR results and no explicit
            // settings; its outcome is not read here.
            lookup.RecognizeLookupRules(tablesAndFields, ocrResults, (LookupRecognitionSettings)null);

            return _destinationDocument;
        }

        /// <summary>
        /// Derives the calculation-system string from the document through the Translater
        /// extension, converts it to the internal value of the "Kalkulationssystem" field, and adds
        /// it as a result. When that field does not exist, nothing is added.
        /// </summary>
        private void TranslateCalculationType(RecognitionDocument document)
        {
            string zzz = Translater.Extensions.GetCalculationType(document);
            var field = Kernel.Kernel.Instance.Get<IFieldService>().GetField("Kalkulationssystem");
            if (field != null)
            {
                var test = Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(field, zzz, document.ClientId);
                var result2 = (zzz).ToRecognitionResult(field.Name, field.Id, 1,
                   RecognitionSource.FreeForm, document.ClientId, test);
                // A fixed 1x1 region is set; because AddResultToDocument treats equal region and
                // text as a repeat, a second call with the same type string adds nothing new.
                result2.Region = new Rectangle(1, 1, 1, 1);
                // A minimum length of -1 disables the length filter in AddResultToDocument.
                AddResultToDocument(result2, -1);
            }
        }

        /// <summary>
        /// Creates the positions table and the calculation table named by the mapping, adds one
        /// column per distinct destination column, and registers both tables with the destination
        /// document. A field name the field service cannot resolve makes field.Name throw. The
        /// tables are returned through out parameters so the caller can fill them afterwards.
        /// </summary>
        private void FillLineItemsWithColumns(out LineItemDataTable tPositions, out LineItemDataTable tCalc, FieldAndTableMapping mapping)
        {
            //Positionen
            tPositions = new LineItemDataTable(mapping.LineItemTableMapping.DestinationName);
            tPositions.TableId =
                    Kernel.Kernel.Instance.Get<ILineItemService>().GetTable(mapping.LineItemTableMapping.DestinationName).Id;
            tPositions.RecognitionSource = RecognitionSource.FreeForm;
            ColumnMapping colMap;
            Field field;

            foreach (var columnMapping in mapping.ColumnMappingsForLineItems)
            {
                colMap = columnMapping;
                field = Kernel.Kernel.Instance.Get<IFieldService>().GetField(colMap.CaptureThisColumn);
                // Several mappings may target the same destination column; only the first adds it.
                if (tPositions.Columns[colMap.CaptureThisColumn] == null)
                    tPositions.Columns.Add(field.Name, field.InternalName, field.FieldTypes.Select(x => x.InternalName),
                                           field.Id);
            }

            // This Add runs in every mode, before the test-mode branch below.
            _destinationDocument.DataTables.Add(tPositions);
            #region TestMode
            if (testMode)
                _destinationDocument.DataTables.Add(tPositions);
            else
            #endregion
            {
                // When several blocks map to the same table id, each block's table is appended to
                // that id's list instead of replacing the earlier one.
                if (_destinationDocument.PossibleDataTables.ContainsKey(tPositions.TableId))
                {
                    _destinationDocument.PossibleDataTables[tPositions.TableId].Add(tPositions);
                }
                else
                {
                    _destinationDocument.PossibleDataTables.Add(tPositions.TableId,
                        new List<LineItemDataTable> { tPositions });
                }
            }

            // The calculation table is built the same way from the calculation column mappings and
            // registered in the same manner.
            tCalc = new LineItemDataTable(mapping.CalculationTableMapping.DestinationName);
            tCalc.RecognitionSource = RecognitionSource.FreeForm;
            tCalc.TableId =
                Kernel.Kernel.Instance.Get<ILineItemService>().GetTable(mapping.CalculationTableMapping.DestinationName)
                      .Id;

            foreach (var columnMapping in mapping.ColumnMappingForCalculation)
            {
                colMap = columnMapping;
                field = Kernel.Kernel.Instance.Get<IFieldService>().GetField(colMap.CaptureThisColumn);

                if (tCalc.Columns[colMap.CaptureThisColumn] == null)
                    tCalc.Columns.Add(field.Name, field.InternalName, field.FieldTypes.Select(x => x.InternalName),
                                      field.Id);
            }

            #region TestMode
            if (testMode)
                _destinationDocument.DataTables.Add(tCalc);
            else
            #endregion
            {
                if (_destinationDocument.PossibleDataTables.ContainsKey(tCalc.TableId))
                {
                    _destinationDocument.PossibleDataTables[tCalc.TableId].Add(tCalc);
                }
                else
                {
                    _destinationDocument.PossibleDataTables.Add(tCalc.TableId, new List<LineItemDataTable> { tCalc });
                }
            }
        }

        /// <summary>
        /// Handles the four Audatex blocks in a fixed order (spare parts, painting, additional
        /// costs, labour). Each present block gets its own mapping and its own pair of tables,
        /// filled by TranslateBlock. Blocks that are null create no tables at all.
        /// </summary>
        private void TranslateAudatex(Endsummenkalkulation calculation, RecognitionResultSet resultSet)
        {
            if (calculation.Ersatzteile != null)
            {
                var kalk = calculation.Ersatzteile;
                var mapping = MappingFactory.GetColumnsErsatzteileAudatex();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateBlock(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);
            }

            if (calculation.Lackierung != null)
            {
                var kalk = calculation.Lackierung;
                var mapping = MappingFactory.GetColumnsLackierungAudatex();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateBlock(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);
            }

            if (calculation.Nebenkosten != null)
            {
                var kalk = calculation.Nebenkosten;
                var mapping = MappingFactory.GetColumnsNebenkostenAudatex();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateBlock(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);
            }

            if (calculation.Arbeitslohn != null)
            {
                var kalk = calculation.Arbeitslohn;
                var mapping = MappingFactory.GetColumnsArbeitslohnAudatex();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateBlock(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);

                // Runs after TranslateBlock, because the rows it trims only exist once the end-sum
                // rows have been created.
                CorrectArbeitslohnTable(tableCalculation);
            }
        }

        /// <summary>
        /// Removes rows whose "Gesamtpreis" cell is missing or empty, but only when at least one
        /// row has a value. With 5 rows of which 2 are empty, 2 are removed and 3 remain. With 5
        /// rows all empty, list.Count equals Rows.Count and every row is kept. Without a
        /// "Gesamtpreis" column the list stays empty and nothing changes.
        /// </summary>
        private void CorrectArbeitslohnTable(LineItemDataTable tCalc)
        {
            string column = "Gesamtpreis";

            if (tCalc != null && tCalc.Rows.Any())
            {
                // Rows are collected first and removed after the loop, because removing rows while
                // enumerating tCalc.Rows would break the enumeration.
                var list = new List<LineItemDataRow>();

                foreach (var row in tCalc.Rows)
                {
                    if(tCalc.Columns[column] !=null)
                    {
                        var cell = row[column];
                        if (cell == null || string.IsNullOrEmpty(cell.Text))
                        {
                            list.Add(row);
                        }
                    }
                }

                if(list.Count != tCalc.Rows.Count)
                {
                    foreach (var toDel in list)
                    {
                        tCalc.Rows.Remove(toDel);
                    }
                }
            }
        }

        /// <summary>
        /// Same block order as the Audatex path with DAT mappings. The labour block goes through
        /// TranslateArbeitsLohnDat instead of TranslateBlock, and its calculation table is then
        /// trimmed by CorrectArbeitslohnTable.
        /// </summary>
        private void TranslateDAT(Endsummenkalkulation calculation, RecognitionResultSet resultSet)
        {
            if (calculation.Ersatzteile != null)
            {
                var kalk = calculation.Ersatzteile;
                var mapping = MappingFactory.GetColumnsErsatzteileDAT();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateBlock(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);
            }

            if (calculation.Lackierung != null)
            {
                var kalk = calculation.Lackierung;
                var mapping = MappingFactory.GetColumnsLackierungDAT();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateBlock(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);
            }

            if (calculation.Nebenkosten != null)
            {
                var kalk = calculation.Nebenkosten;
                var mapping = MappingFactory.GetColumnsNebenkostenDAT();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateBlock(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);
            }

            if (calculation.Arbeitslohn != null)
            {
                var kalk = calculation.Arbeitslohn;
                var mapping = MappingFactory.GetColumnsArbeitslohnDAT();
                LineItemDataTable tablePositions = null;
                LineItemDataTable tableCalculation = null;
                FillLineItemsWithColumns(out tablePositions, out tableCalculation, mapping);

                TranslateArbeitsLohnDat(kalk, resultSet, tablePositions, tableCalculation, mapping.ColumnMappingsForLineItems, mapping.ColumnMappingForCalculation, mapping.LineItemTableMapping.SourceName, mapping.TotalAmountMapping.SourceName, mapping.TotalAmountMapping.DestinationName, mapping.ZeitbasisDestinationName);

                CorrectArbeitslohnTable(tableCalculation);
            }
        }

        /// <summary>
        /// DAT labour handling. First it copies the total amount, preferring the calculation page,
        /// with no doctype, normalization or length filter. Then it copies every free-form row into
        /// the positions table without the bad-row, duplicate and EUR cleanup that TranslateBlock
        /// applies. Finally it turns only the subtypes named Elektrik, Karosserie and Mechanik into
        /// calculation rows. Subtypes with any other name are ignored.
        /// </summary>
        private void TranslateArbeitsLohnDat(Kalkulationstyp kalk, RecognitionResultSet resultSet, LineItemDataTable tablePositions, LineItemDataTable tableCalculation, List<ColumnMapping> columnMappingsForLineItems, List<ColumnMapping> columnMappingForCalculation, string freeformSourceTable, string totalAmuntSourceName, string totalAmountDestinationName, string zeFieldName)
        {
            TranslateField(totalAmuntSourceName, totalAmountDestinationName, resultSet,true, _calculationPage, "", "", -1);

            var resultSetTable = resultSet.GetTable(freeformSourceTable);

            if (null != resultSetTable)
            {
                foreach (var row in resultSetTable.Rows)
                {
                    // The row is attached to the table before it is filled, because
                    // FillLineItemRow may add columns through position.DataTable; a row rejected
                    // by the sanity check is taken out again.
                    var position = new LineItemDataRow();
                    tablePositions.Rows.Add(position);
                    if (!FillLineItemRow(position, row, columnMappingsForLineItems))
                    {
                        tablePositions.Rows.Remove(position);
                    }
                }
            }

            // kalk.Untertypen is enumerated directly, so it has to be non-null here.
            foreach (var untertyp in kalk.Untertypen)
            {
                if (untertyp.Name == "Elektrik")
                {
                    // The subtype name becomes the prefix of each description cell; a child named
                    // "Lohn" under Elektrik is written as "Elektrik_Lohn".
                    TranslatekDATBlock(tableCalculation, untertyp, columnMappingForCalculation, "Elektrik", zeFieldName, tableCalculation);
                }
                if (untertyp.Name == "Karosserie")
                {
                    TranslatekDATBlock(tableCalculation, untertyp, columnMappingForCalculation, "Karosserie", zeFieldName, tableCalculation);
                }
                if (untertyp.Name == "Mechanik")
                {
                    TranslatekDATBlock(tableCalculation, untertyp, columnMappingForCalculation, "Mechanik", zeFieldName, tableCalculation);
                }
            }
        }

        /// <summary>
        /// Writes a decimal value straight into the destination field on page 1 with no region set.
        /// The text is formatted by the value service. A null value or an unknown field name adds
        /// nothing.
        /// </summary>
        private void TranslateField(string destination, decimal? value, RecognitionDocument document)
        {
            if (value == null) return;

            var field = Kernel.Kernel.Instance.Get<IFieldService>().GetField(destination);
            if(field !=null)
            {
                var r = new RecognitionResult(RecognitionSource.FreeForm);
                r.FieldId = field.Id;
                r.FieldName = field.Name;
                r.InternalValue = value.Value;
                r.Page = 1;
                if(r.InternalValue != null)
                {
                    r.Text = Kernel.Kernel.Instance.Get<IValueService>().GetCompletionFormatText(field, r.InternalValue);
                }
                AddResultToDocument(r, 0);
            }
        }

        /// <summary>
        /// Copies one source result into the destination field. When preferCalculationPage is set,
        /// the calculation page and then the next page are tried first, and a hit there ends the
        /// method. Otherwise, with a doctype, every page classified as that doctype is searched.
        /// Without one, results already carrying the destination name are re-copied, followed by
        /// resultSet.GetResult(source). Each copy has its text normalized, converted to an internal
        /// value and reformatted before it is added.
        /// </summary>
        private void TranslateField(string source, string destination, RecognitionResultSet resultSet, bool preferCalculationPage, int calculationPage, string classificcationDoctype, string normalizations, int minLength)
        {
            var field = Kernel.Kernel.Instance.Get<IFieldService>().GetField(destination);

            if (resultSet != null)
            {
                RecognitionResult result = null;

                if (preferCalculationPage)
                {
                    // With the -1 set by Translate when no calculation exists, this lookup
                    // normally fails and the later strategies are used.
                    if (resultSet.PageResults.ContainsKey(calculationPage))
                    {
                        var pageResults = resultSet.PageResults[calculationPage];

                        result = null;

                        // The next page is only consulted when the source is missing on the
                        // calculation page: a calculation on page 3 means page 3 is searched, then
                        // page 4.
                        if (pageResults.ContainsKey(source))
                        {
                            result = pageResults[source];
                        }
                        else if (resultSet.PageResults.ContainsKey(calculationPage + 1))
                            if (resultSet.PageResults[calculationPage + 1].ContainsKey(source))
                            {
                                result = resultSet.PageResults[calculationPage + 1][source];
                            }

                        if (result != null)
                        {
                            // The result is cloned before field id, name and value are overwritten
                            // with those of the destination field.
                            var r = (RecognitionResult)result.Clone();
                            if (field == null)
                            {
                                return;
                            }
                            r.FieldId = field.Id;
                            r.FieldName = field.Name;
                            // The raw text is normalized before conversion, and the client id of
                            // the source result is used for it.
                            r.InternalValue = Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(field,
                                                Normalize(r.Text, normalizations), result.ClientId);
                            if (r.InternalValue != null)
                            {
                                r.Text = Kernel.Kernel.Instance.Get<IValueService>().GetCompletionFormatText(field,
                                                                                          r.InternalValue);
                            }
                            // Only this branch skips results with an empty text; the other
                            // branches pass every copy on to AddResultToDocument.
                            if (!string.IsNullOrEmpty(r.Text))
                            {
                                AddResultToDocument(r, minLength);
                            }
                            // Returns even when the text was empty, so a hit on the calculation
                            // page is never followed by the doctype or general search.
                            return;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(classificcationDoctype))
                {
                    foreach (var page in _destinationDocument.Pages)
                    {
                        if (page.Value.ClassifierResults != null && page.Value.ClassifierResults.Any())
                        {
                            // A page matches when its first classifier result equals the doctype
                            // or occurs inside it as a substring; a doctype
                            // "Gutachten|Kalkulation" matches pages classified as either name.
                            if (
                                page.Value.ClassifierResults.FirstOrDefault() == classificcationDoctype ||
                                classificcationDoctype.Contains(
                                    page.Value.ClassifierResults.FirstOrDefault()))
                            {
                                if (resultSet.PageResults.ContainsKey(page.Key))
                                {
                                    var pageResults = resultSet.PageResults[page.Key];
                                    if (pageResults.ContainsKey(source))
                                    {
                                        var r = pageResults[source];
                                        if (r != null)
                                        {
                                            var res = (RecognitionResult)r.Clone();
                                            res.FieldId = field.Id;
                                            res.FieldName = field.Name;
                                            res.InternalValue = Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(field,
                                                                Normalize(res.Text, normalizations), r.ClientId);
                                            if (res.InternalValue != null)
                                            {
                                                res.Text = Kernel.Kernel.Instance.Get<IValueService>().GetCompletionFormatText(field,
                                                                                                         res.InternalValue);
                                            }
                                            AddResultToDocument(res, minLength);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a doctype, every page's results whose FieldName already equals the
                    // destination are copied again with a freshly normalized and converted value.
                    foreach (var page in resultSet.PageResults)
                    {
                        if(page.Value != null)
                            foreach (var res in page.Value)
                            {
                                //Zusätzlich speichern
                                if (res.Value != null && res.Value.FieldName == destination)
                                {
                                    var r = (RecognitionResult)res.Value.Clone();
                                    r.FieldId = field.Id;
                                    r.FieldName = field.Name;
                                    r.InternalValue = Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(field,
                                                        Normalize(r.Text, normalizations), res.Value.ClientId);
                                    if (r.InternalValue != null)
                                    {
                                        r.Text = Kernel.Kernel.Instance.Get<IValueService>().GetCompletionFormatText(field,
                                                                                                 r.InternalValue);
                                    }

                                    AddResultToDocument(r, minLength);
                                }
                            }        
                    }

                    // Afterwards the result for the source name is added. If it ends up with the
                    // same region and text as one copied in the loop above, AddResultToDocument
                    // keeps only one of them.
                    result = resultSet.GetResult(source);
                    if (result != null)
                    {
                        var r = (RecognitionResult)result.Clone();
                        r.FieldId = field.Id;
                        r.FieldName = field.Name;
                        r.InternalValue = Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(field,
                                            Normalize(r.Text, normalizations), result.ClientId);
                        if (r.InternalValue != null)
                        {
                            r.Text = Kernel.Kernel.Instance.Get<IValueService>().GetCompletionFormatText(field,
                                                                                     r.InternalValue);
                        }

                        AddResultToDocument(r, minLength);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a pipe-separated list of "from=to" replacements in order. For example, "O=0|l=1"
        /// turns "l2O" into "120". Entries that do not split into exactly two parts on '=' are
        /// skipped. An entry with an empty "from" part makes string.Replace throw
        /// ArgumentException. Null or empty text comes back as an empty string.
        /// </summary>
        private string Normalize(string text, string normalizations)
        {
            if (string.IsNullOrEmpty(text)) return "";
            {
                if (!string.IsNullOrEmpty(normalizations))
                {
                    var normalizationsArray = normalizations.Split('|');

                    foreach (var normalization in normalizationsArray)
                    {
                        var norm = normalization.Split('=');
                        if (norm.Count() == 2)
                        {
                            // Replacements are applied one after another, so a later pair also
                            // sees the output of earlier ones.
                            text = text.Replace(norm[0], norm[1]);
                        }
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Übersetzt einen Block, wenn die Kalkulation Standard-Erkennung ist.
        /// </summary>
        /// <param name="freeformSourceTable">
        ///   Name der Freeform-Tabelle, aus welcher die Daten gezogen werden, wenn die Kalkulation 
        ///   im Standardverfahren erkannt wurde.</param>
        /// <param name="zeFieldName">Name des Feldes für die Eintragung der Zeiteinheit.</param>
        private void TranslateBlock(Kalkulationstyp kalk, RecognitionResultSet resultSet, LineItemDataTable tablePositions, LineItemDataTable tableCalculation, List<ColumnMapping> columnMappingsForLineItems, List<ColumnMapping> columnMappingForCalculation, string freeformSourceTable, string totalAmountSourceName, string totalAmountDestinationName, string zeFieldName)
        {
            // The free-form table is cleaned in place before copying: overlong AW rows go first,
            // then a duplicated second half, then EUR amounts get their decimal comma. If the
            // table is missing, the positions table stays empty but the end sums are still
            // translated.
            var freeformTable = resultSet.GetTable(freeformSourceTable);
            if (null != freeformTable)
            {
                KickoutBadRows(freeformTable);
                KickOutDuplicates(freeformTable);
                Normalize(freeformTable);
                foreach (var row in freeformTable.Rows)
                {
                    var position = new LineItemDataRow();
                    // Attached before filling for the same reason as in TranslateArbeitsLohnDat:
                    // new columns are added through position.DataTable.
                    tablePositions.Rows.Add(position);
                    if (!FillLineItemRow(position, row, columnMappingsForLineItems))
                    {
                        tablePositions.Rows.Remove(position);
                    }
                }
            }

            // Sorting only happens for the "Fremdgutachten" profile, after all rows are in place.
            if (_profile.Name == "Fremdgutachten")
                tablePositions.SortColumns();

            // The calculation table is always filled from the Untertyp tree, with no prefix on the
            // descriptions.
            TranslateEndsummenBlock(tableCalculation, kalk, columnMappingForCalculation, zeFieldName);
        }
        /// <summary>
        /// Inserts a missing decimal comma into EUR cells. The pattern matches 4 to 6 digits ending
        /// in 0, optionally followed by a single '.', and a comma goes before the last two digits.
        /// Cells that already contain separators, or do not end in 0, are left unchanged.
        /// </summary>
        private void Normalize(LineItemDataTable sourceTable)
        {
            if (sourceTable != null && sourceTable.Rows.Count > 0)
            {

                    foreach (var row in sourceTable.Rows)
                    {
                        var cell = row["EUR"];
                        if(cell !=null)
                        {
                            if( !string.IsNullOrEmpty(cell.Text))
                            {
                                var regex = new Regex(@"^\d{3,5}0$");
                                if(regex.IsMatch(cell.Text))
                                {
                                    // "12350" becomes "123,50"; the comma it adds keeps the second
                                    // pattern from matching the same cell again.
                                    cell.Text = cell.Text.Substring(0, cell.Text.Length-2) + "," + cell.Text.Substring(cell.Text.Length - 2);
                                }

                                regex = new Regex(@"^\d{3,5}0[.]$");
                                if (regex.IsMatch(cell.Text))
                                {
                                    // The trailing dot is removed first: "4500." becomes "4500"
                                    // and then "45,00".
                                    string tmp = cell.Text.TrimEnd('.');
                                    cell.Text = tmp.Substring(0, tmp.Length - 2) + "," + tmp.Substring(tmp.Length - 2);
                                }
                            }
                        }
                    }      
            }
        }

        /// <summary>
        /// Removes rows whose AW cell text is longer than 8 characters: "12" stays, "123456789"
        /// goes. Rows without an AW cell are kept. Rows are collected first and removed afterwards
        /// so the enumeration is not disturbed.
        /// </summary>
        private void KickoutBadRows(LineItemDataTable sourceTable)
        {
            if(sourceTable !=null && sourceTable.Rows.Count>0)
            {
                var toDelete = new List<LineItemDataRow>();

                foreach(var row in sourceTable.Rows)
                {
                    var cell = row["AW"];
                    if(cell !=null && !string.IsNullOrEmpty(cell.Text) && cell.Text.Length > 8)
                    {
                        toDelete.Add(row);
                    }
                }

                foreach(var del in toDelete)
                {
                    sourceTable.Rows.Remove(del);
                }
            }
        }

        /// <summary>
        /// Removes a second copy of the table's rows when the table has been read twice. It only
        /// acts on more than 2 rows with an even count. Row i of the first half is compared with
        /// row i + n/2. With 6 rows, the pairs 0-3, 1-4 and 2-5 are compared.
        /// </summary>
        private void KickOutDuplicates(LineItemDataTable sourceTable)
        {
            if (sourceTable != null && sourceTable.Rows.Count > 2)
            {
                if (sourceTable.Rows.Count % 2 == 0)
                {
                    var firstBlock = sourceTable.Rows.Take(sourceTable.Rows.Count / 2).ToList();
                    var secondBlock = sourceTable.Rows.Skip(sourceTable.Rows.Count / 2).ToList();

                    var firstPages = firstBlock.Select(c => c.Page);
                    var lastPages = secondBlock.Select(c => c.Page);

                    // If any page occurs in both halves the method stops, since a repeat is only
                    // assumed when the two halves come from different pages.
                    if (firstPages.Any(lastPages.Contains))
                        return;

                    var i = 0;
                    var score = 0;

                    // Key columns: a pair counts as a repeat when at least two of them hold the
                    // same non-empty text.
                    var fields = new[]
                                     {
                                         "EUR", "Arbeitsgang-Benennung", "Teile-Nummer", "DVN", "Teile-Nummer",
                                         "Leit-Nr", "Benennung"
                                     };

                    foreach (var row1 in firstBlock)
                    {
                        var row2 = secondBlock.ElementAt(i);
                        var countEqual = 0;

                        var countFulls = 0;
                        foreach (var column in sourceTable.Columns)
                        {
                            var cell1 = row1[column.FieldName];
                            var cell2 = row2[column.FieldName];

                            // Cells missing in both rows count as equal, and so do two cells that
                            // both have null text.
                            if (cell1 == null && cell2 == null)
                            {
                                countEqual++;
                                continue;
                            }

                            if (cell1 != null && cell2 != null)
                                if (cell1.Text == cell2.Text)
                                {
                                    countEqual++;
                                    if (!string.IsNullOrEmpty(cell1.Text) && fields.Contains(column.FieldName))
                                        countFulls++;
                                }
                        }

                        // A pair scores when every column matched or at least two key columns
                        // matched with content.
                        if (countEqual == sourceTable.Columns.Count || countFulls >= 2)
                            score++;

                        i++;
                    }

                    // The second half is removed only when every pair scored; a single mismatching
                    // pair keeps all rows.
                    if (score == firstBlock.Count)
                    {
                        foreach (var toRemove in secondBlock.ToArray())
                        {
                            sourceTable.Rows.Remove(toRemove);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one destination row from a free-form row. Returns false only when a TotalPrice
        /// amount fails the sanity range, in which case callers remove the row. Cells added before
        /// that point stay on the removed row. For the "Fremdgutachten" profile, source cells not
        /// used by any mapping are copied as well, under their own names.
        /// </summary>
        private bool FillLineItemRow(LineItemDataRow position, LineItemDataRow sourceRow, List<ColumnMapping> columnsFrom)
        {
            var alreadyAddedNames = new List<string>();
            foreach (var column in columnsFrom)
            {
                LineItemDataCell cell = null;
                // Takes the first source column with non-empty text. If none has text, cell ends
                // up as whatever the last column gave, which may be an empty cell that is still
                // written.
                foreach (var colName in column.FreeFormColumns)
                {
                    cell = sourceRow[colName];
                    if (cell != null && !String.IsNullOrEmpty(cell.Text))
                    {
                        break;
                    }
                }
                if (null != cell)
                {
                    var text = cell.Text;

                    var field = Kernel.Kernel.Instance.Get<IFieldService>().GetField(column.CaptureThisColumn);

                    // Extraction needs the mapping flag, a "Sonderzeichen" destination column in
                    // the same mapping list, and at least two characters of text.
                    if (column.ExtractSpecialChar && columnsFrom.Any(c => c.CaptureThisColumn == "Sonderzeichen") &&
                        (!string.IsNullOrEmpty(text)) && text.Length > 1)
                    {
                        //find only exact matches of the whole charprops
                        var valueForExtraction = _valueList.GetValuesBySynonym(text[0].ToString());
                        // Only a character that is the synonym of exactly one list entry is split
                        // off: "X120" with a unique "X" gives a Sonderzeichen cell "X" and the
                        // text "120".
                        if (valueForExtraction != null && valueForExtraction.Count == 1)
                        {
                            var dataCell = position.AddDataCell("Sonderzeichen", text[0].ToString(), null,
                                                                cell.Region, cell.Region, null, cell.Page,
                                                                true, RecognitionSource.FreeForm);
                            text = text.Substring(1);
                        }
                        else
                        {
                            // The last character is only tried when the first one did not give a
                            // unique match, so at most one character is split off.
                            valueForExtraction = _valueList.GetValuesBySynonym(text[text.Length - 1].ToString());
                            if (valueForExtraction != null && valueForExtraction.Count == 1)
                            {
                                var dataCell = position.AddDataCell("Sonderzeichen", text[text.Length - 1].ToString(), null,
                                                                cell.Region, cell.Region, null, cell.Page,
                                                                true, RecognitionSource.FreeForm);

                                text = text.Substring(0, text.Length - 1);
                            }
                        }
                    }

                    // Same "from=to|…" scheme as Normalize(string, string), applied after the
                    // special character has been removed.
                    if (!string.IsNullOrEmpty(column.Normalizations))
                    {
                        var normalizationsArray = column.Normalizations.Split('|');

                        foreach (var normalization in normalizationsArray)
                        {
                            var norm = normalization.Split('=');
                            if (norm.Count() == 2)
                            {
                                text = text.Replace(norm[0], norm[1]);
                            }
                        }
                    }

                    if (field.IsAmountType())
                    {
                        // Replace removes every '*' in the text, not just the trailing one;
                        // "123,45*" becomes "123,45", with a "*" Sonderzeichen cell when that
                        // column is mapped.
                        if (text != null && text.EndsWith("*"))
                        {
                            text = text.Replace("*", "");

                            if (columnsFrom.Any(c => c.CaptureThisColumn == "Sonderzeichen"))
                            {
                                var dataCell = position.AddDataCell("Sonderzeichen", "*", null,
                                                                    cell.Region, cell.Region, null, cell.Page,
                                                                    true, RecognitionSource.FreeForm);
                            }
                        }

                        // Parsed with culture 1031 (German), so the comma is the decimal
                        // separator. When parsing gives null, the text is kept as it is.
                        var check = MathExtensions.ConvertAmount(text, new CultureInfo(1031));
                        if (check != null)
                        {
                            text = check.ToString();

                            if (field.InternalName == "TotalPrice")
                            {
                                // A total price above 10000 or at most 0 rejects the row: 12000
                                // and 0 are rejected, 9999.99 passes.
                                if ((check > 10000) || (check <= 0))
                                {
                                    //sanity check
                                    //no valid position
                                    return false;
                                }
                            }
                        }
                    }

                    // Recording the source cell name keeps the "Fremdgutachten" pass below from
                    // copying the same cell a second time.
                    alreadyAddedNames.Add(cell.ArrayName);

                    position.AddDataCell(column.CaptureThisColumn, text, null,
                                         cell.Region, cell.Region, null, cell.Page,
                                         true, RecognitionSource.FreeForm);
                }
            }

            //Einmal versuchen alle nicht genutzen Spalten hinzuzufügen
            if (_profile.Name == "Fremdgutachten" && sourceRow != null)
            {
                foreach (var cell in sourceRow.LinkedDataCells)
                {
                    if (!alreadyAddedNames.Contains(cell.ArrayName))
                    {
                        // Columns missing from the destination table are created on the fly, which
                        // only works because the row was already attached to that table.
                        if(!position.DataTable.Columns.Contains(cell.ArrayName))
                        {
                            position.DataTable.Columns.Add(cell.ArrayName);
                        }
                        position.AddDataCell(cell.ArrayName, cell.Text, null, cell.Region, cell.Region, null, cell.Page,
                        true, RecognitionSource.FreeForm);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Turns one DAT subtype into calculation rows. A subtype with AnzahlZe and no children
        /// becomes a row itself. Its direct children become rows when they have a Gesamt or
        /// children of their own, or for every child when the subtype itself is not Valid. Only one
        /// level below the subtype is expanded. The rows are already in the table when CreatePos
        /// returns.
        /// </summary>
        private void TranslatekDATBlock(LineItemDataTable destinationTable, Untertyp kalkTyp, List<ColumnMapping> columnMappings, string name, string zeFieldName, LineItemDataTable table)
        {
            LineItemDataRow pos;

            if (kalkTyp.AnzahlZe != null && (kalkTyp.Untertypen == null || kalkTyp.Untertypen.Count == 0))
            {
                pos = CreatePos(kalkTyp, columnMappings, name, zeFieldName, table);
            }

            if (kalkTyp != null)
                foreach (var item in kalkTyp.Untertypen)
                {
                    if (item.Gesamt != null || (item.Untertypen != null && item.Untertypen.Any()) || !kalkTyp.Valid)
                    {
                        //Nimme nur welche die einen Wert haben oder ein negatives Ergebniss
                        pos = CreatePos(item, columnMappings, name, zeFieldName, table);
                    }
                }
        }

        /// <summary>
        /// Creates one row in table from an Untertyp, filling cells for those mappings whose first
        /// free-form column is Bezeichnung, Anzahl, Verrechnungssatz, Gesamt or Prozent and whose
        /// value is present. Other mappings add nothing, and the row is created even if no cell is
        /// filled. A time unit, when present and translatable, is also added as a document field
        /// result on the item's page.
        /// </summary>
        private LineItemDataRow CreatePos(Untertyp item, List<ColumnMapping> columnMappings, string prefix, string zeFieldName, LineItemDataTable table)
        {
            //Test auf ZE
            if (!string.IsNullOrEmpty(zeFieldName) && (item.Zeiteinheit != null))
            {
                // An empty translation adds no time-unit result; item.Page must not be -1, because
                // AddResultToDocument throws on that page.
                var zeit = Translater.Extensions.ToZeitEinheit(item.Zeiteinheit);
                if (!string.IsNullOrEmpty(zeit))
                {
                    var zeitField = Kernel.Kernel.Instance.Get<IFieldService>().GetField(zeFieldName);
                    var zeitfield = new RecognitionResult();
                    zeitfield.FieldName = zeFieldName;
                    zeitfield.FieldId = zeitField.Id;
                    zeitfield.Region = item.Region;
                    zeitfield.Page = item.Page;
                    zeitfield.Text = zeit;
                    zeitfield.ClientId = _clientId;
                    zeitfield.InternalValue = Kernel.Kernel.Instance.Get<IValueService>().GetInternalValue(
                                                              zeitField,
                                                              zeit,_clientId);
                    AddResultToDocument(zeitfield, -1);
                }
            }

            var position = new LineItemDataRow();
            // The row is attached to the table here, so callers do not add the returned row
            // again.
            table.Rows.Add(position);

            foreach (var column in columnMappings)
            {
                // Every mapping needs at least one free-form column name, since index 0 is read
                // for each of them.
                if (column.FreeFormColumns[0] == "Bezeichnung" && !string.IsNullOrEmpty(item.Name))
                {
                    var text = item.Name;

                    if (!string.IsNullOrEmpty(prefix))
                    {
                        text = prefix + "_" + text;
                    }

                    position.AddDataCell(column.CaptureThisColumn, text, null,
                                         item.Region, item.Region, null, item.Page,
                                         true, RecognitionSource.Unknown);
                }
                if (column.FreeFormColumns[0] == "Anzahl" && (item.AnzahlZe != null))
                {
                    position.AddDataCell(column.CaptureThisColumn, item.AnzahlZe.ToString(), item.AnzahlZe.Value,
                                         item.Region, item.Region, null, item.Page,
                                         true, RecognitionSource.Unknown);
                }

                if (column.FreeFormColumns[0] == "Verrechnungssatz" && (item.Verrechnungssatz != null))
                {
                    //approximation
                    if (item.Verrechnungssatz > 1000 && item.Verrechnungssatz != null)
                        item.Verrechnungssatz = item.Verrechnungssatz / 100;

                    position.AddDataCell(column.CaptureThisColumn, item.Verrechnungssatz.ToString(), item.Verrechnungssatz.Value,
                                         item.Region, item.Region, null, item.Page,
                                         true, RecognitionSource.Unknown);
                }

                if (column.FreeFormColumns[0] == "Gesamt" && (item.Gesamt != null))
                {
                    position.AddDataCell(column.CaptureThisColumn, item.Gesamt.ToString(), item.Gesamt.Value,
                                         item.Region, item.Region, null, item.Page,
                                         true, RecognitionSource.Unknown);
                }

                if (column.FreeFormColumns[0] == "Prozent" && (item.Prozent != null))
                {
                    position.AddDataCell(column.CaptureThisColumn, item.Prozent.ToString(), item.Prozent.Value,
                                         item.Region, item.Region, null, item.Page,
                                         true, RecognitionSource.Unknown);
                }
            }

            return position;
        }

        /// <summary>
        /// Adds a result under its page and field id, creating both levels on first use. Page -1
        /// throws. With minLength above 0, shorter texts are dropped: minLength 3 drops "AB". A
        /// result whose region and text equal an existing one for the same page and field is
        /// skipped. The same value on different pages is kept on each.
        /// </summary>
        private void AddResultToDocument(RecognitionResult r, int minLength)
        {
            if (r.Page == -1) throw new Exception("Das sollte nicht sein");

            if (minLength > 0 && r.Text.Length < minLength) return;

            if (!_destinationDocument.Pages.ContainsKey(r.Page))
            {
                _destinationDocument.Pages.Add(r.Page, new RecognitionPage());
            }

            if (!_destinationDocument.Pages[r.Page].Results.ContainsKey(r.FieldId))
            {
                _destinationDocument.Pages[r.Page].Results.Add(r.FieldId, new List<RecognitionResult>());
            }

            //Sicherstellen Duplikatfrei
            if (
                !_destinationDocument.Pages[r.Page].Results[r.FieldId].Any(
                    c => c.Region.Equals(r.Region) && c.Text == r.Text))
            {
                _destinationDocument.Pages[r.Page].Results[r.FieldId].Add(r);
            }
        }

        /// <summary>
        /// Flattens the calculation tree by one level into unprefixed rows. A subtype with children
        /// is replaced by its qualifying children. A subtype without children is emitted itself
        /// when it qualifies. A subtype or child qualifies when it has a Gesamt, has children, or
        /// is not Valid. Grandchildren never become rows of their own; they only make their parent
        /// qualify.
        /// </summary>
        private void TranslateEndsummenBlock(LineItemDataTable destinationTable, Kalkulationstyp kalkTyp, List<ColumnMapping> mappings, string zeFieldName)
        {
            LineItemDataRow pos;
            foreach (var item in kalkTyp.Untertypen)
            {
                if (item.Untertypen != null && item.Untertypen.Count > 0)
                {
                    foreach (var item2 in item.Untertypen)
                    {
                        if (item2.Gesamt != null || (item2.Untertypen != null && item2.Untertypen.Any()) || !item2.Valid)
                        {
                            //Nimme nur welche die einen Wert haben oder ein negatives Ergebniss
                            pos = CreatePos(item2, mappings, "", zeFieldName, destinationTable);
                        }
                    }
                }
                else
                {
                    if (item.Gesamt != null || (item.Untertypen != null && item.Untertypen.Any()) || !item.Valid)
                    {
                        pos = CreatePos(item, mappings, "", zeFieldName, destinationTable);
                    }
                }
            }
        }
    }
}
