/*
 * Static extension helpers for invoice recognition. Initialize prepares fuzzy supplier matching.
 * It opens the database connection, loads per-profile supplier lists, rewrites or replaces the
 * lookup queries for the supplier's table and columns, and maps fields and threshold sets onto the
 * supplier configuration. The other helpers work on OCR output: finding a city next to the
 * invoice-date label, testing whether words or amounts lie above or below an item, and summing
 * amounts stacked above an item to see whether they total it. They also pick an OCR plugin from an
 * XML root element, sort items, and split a line's amounts into quantity, unit price and discount.
 * AnalyzeAmountsAbove builds on CorrectAmount and ExtractAmountCombinations, and Initialize works
 * only by mutating the configuration objects passed in.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Abbyy;
using valreza.AF.Common.PageOcr.Nuance;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning;
using valreza.Recognition.FieldValidator;
using valreza.Recognition.ImproveAndNormalize;
using valreza.Recognition.LineItems.LineItemRules;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System;

namespace valreza.Recognition
{
    public static partial class Extensions
    {
        /// <summary>
        /// Applies the supplier configuration to the fuzzy improvement configuration and its linked set
        /// </summary>
        public static void Initialize(this FuzzySupplierConfiguration supplierConfig, FuzzyImprovementConfiguration config, IDbConnection connection, FuzzyImprovementSet linkedSet, IMainManager manager,int profileId, string storedProcedureQuery, string storedProcedureCountQuery)
        {
            // Both guards run before anything is mutated, so a missing connection or set leaves
            // the configurations untouched.
            if (connection == null)
                throw new ArgumentNullException("connection", "The database connection must be set");

            if (linkedSet == null)
                throw new ArgumentNullException("linkedSet", "The linked set must be set");

            // The connection is opened here and then handed to the linked set, so the set always
            // receives an open connection whatever state the caller passed in.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            linkedSet.Connection = connection;
            
            linkedSet.UpdateData = true;
            
            // Without a manager the supplier lists on the linked set are left as they were. With
            // one, the bad-company list is rebuilt from scratch and holds at most the single
            // company returned for the profile.
            if (manager != null)
            {
                linkedSet.BadCompanies = new List<BadCompany>();
                BadCompany company = manager.SupplierManagement.GetBadCompany(profileId);
                if (company != null)
                    linkedSet.BadCompanies.Add(company);


                linkedSet.BadTexts = manager.SupplierManagement.ReadFromSupplierTable(profileId, valreza.CaptureThis.Common.Supplier.SupplierTableType.BadTexts);
                linkedSet.PriorizeSuppliers = manager.SupplierManagement.ReadFromSupplierTable(profileId, valreza.CaptureThis.Common.Supplier.SupplierTableType.PriorizedSupplier);
                linkedSet.BadSuppliers = manager.SupplierManagement.ReadFromSupplierTable(profileId, valreza.CaptureThis.Common.Supplier.SupplierTableType.BadSupplier);
            }




            // This wraps the two OR conditions in parentheses. Later steps append " AND ..."
            // clauses, and by SQL precedence an unparenthesised OR would bind only its second
            // operand to those clauses. Only a query that matches this exact text is rewritten,
            // and both the original and the working text are replaced.
            foreach (FuzzyImprovementQuery fuzzyTables in config.Queries)
            {
                if (fuzzyTables.Query == "Select * from V_RECO_LIEFERANTEN where CITY = '{BillCity}' OR CITY = '{BillCity(Ä)}'") 
                {
                    fuzzyTables.OriginalQuery = "Select * from V_RECO_LIEFERANTEN where (CITY = '{BillCity}' OR CITY = '{BillCity(Ä)}')";
                    fuzzyTables.Query = "Select * from V_RECO_LIEFERANTEN where (CITY = '{BillCity}' OR CITY = '{BillCity(Ä)}')";
                }
            }

            // With a stored procedure configured, every existing query in both the configuration
            // and the linked set is discarded. The single replacement query is then marked as a
            // preloaded, active stored procedure.
            if (!string.IsNullOrEmpty(storedProcedureQuery)) 
            {
                config.Queries.Clear();
              FuzzyImprovementQuery query = new FuzzyImprovementQuery();

                linkedSet.Queries.Clear();
                query.Query = storedProcedureQuery;
                query.ParentConfig = config;
                query.IsStoredProcedure = true;
                query.IsPreLoadQuery = true;
                query.Active = true;

                // This appends an argument filter whose '{ARG}' placeholder is left in the text
                // for later substitution, giving for example "proc AND SUPPLIER_ARG='{ARG}'".
                if (!string.IsNullOrEmpty(supplierConfig.ArgumentColumn))
                {
                    query.Query += " AND " + supplierConfig.ArgumentColumn + "='{ARG}'";
                }

                query.Initialize();
                config.Queries.Add(query);
                linkedSet.Queries.Add(query);

            }

            else 
            {


                // Without a table name and without a stored procedure, the queries stay exactly as
                // configured.
                if (!string.IsNullOrEmpty(supplierConfig.TableName))
                {
                    foreach (FuzzyImprovementQuery query in config.Queries)
                    {
                        query.Active = true;
                        // Each query is rebuilt from OriginalQuery, not from the current Query.
                        // Running Initialize again therefore starts from the same text instead of
                        // rewriting already rewritten SQL.
                        System.Text.StringBuilder newQuery = new System.Text.StringBuilder(CorrectQueryText(query.OriginalQuery));

                        newQuery.Replace("[Tablename]", supplierConfig.TableName);
                        newQuery.Replace("V_RECO_LIEFERANTEN", supplierConfig.TableName);

                        // This takes the first bracketed name, for example "BillCity" from "where
                        // [BillCity] = '{BillCity}'". If no bracket is present, the result is an
                        // empty string and the query stays active.
                        string columnName =
                            System.Text.RegularExpressions.Regex.Match(newQuery.ToString(), "\\[(.+?)\\]").Groups[1]
                                .Value;
                        // A bracketed field is replaced only if the supplier configuration maps it
                        // to a non-empty RelatedColumn. An unmapped field deactivates the query,
                        // but its text is still stored.
                        if (supplierConfig.Columns.ContainsKey(columnName) &&
                            !string.IsNullOrEmpty(supplierConfig.Columns[columnName].RelatedColumn))
                        {
                            newQuery.Replace("[" + columnName + "]", supplierConfig.Columns[columnName].RelatedColumn);
                        }
                        else if (!string.IsNullOrEmpty(columnName))
                        {
                            query.Active = false;
                        }
                        // This resolves the remaining bracketed fields one at a time. The first
                        // unmapped field deactivates the query and stops the loop. The countdown
                        // throws after 10000 replacements, which is reached only if replacement
                        // text keeps producing new brackets.
                        int remainingIterations = 10000;
                        while (newQuery.ToString().Contains("["))
                        {
                            columnName =
                           System.Text.RegularExpressions.Regex.Match(newQuery.ToString(), "\\[(.+?)\\]").Groups[1]
                               .Value;
                            if (supplierConfig.Columns.ContainsKey(columnName) &&
                                !string.IsNullOrEmpty(supplierConfig.Columns[columnName].RelatedColumn))
                            {
                                newQuery.Replace("[" + columnName + "]", supplierConfig.Columns[columnName].RelatedColumn);
                            }
                            else
                            {
                                query.Active = false;
                                break;
                            }
                            remainingIterations--;
                            if (remainingIterations <= 0)
                                throw new ApplicationException("Endlessloop detected!");
                        }



                        // This adds a filter that keeps rows whose ignore column equals the string
                        // 'False'.
                        if (!string.IsNullOrEmpty(supplierConfig.IgnoreColumn))
                        {

                            newQuery.Append("AND ");
                            newQuery.Append(supplierConfig.IgnoreColumn);
                            newQuery.Append("=");
                            newQuery.Append("'False'");
                        }


                        // Like the stored-procedure branch, this leaves '{ARG}' as a placeholder
                        // filtered on the argument column.
                        if (!string.IsNullOrEmpty(supplierConfig.ArgumentColumn))
                        {
                            newQuery.Append(" AND ");
                            newQuery.Append(supplierConfig.ArgumentColumn);
                            newQuery.Append("=");
                            newQuery.Append("'{ARG}'");
                        }

						// Pre-run membership is tested against the original, unrewritten query
						// text, so PreRunQueries must list queries in their configured form.
						if (supplierConfig.PreRunQueries.Contains(query.OriginalQuery))
							query.IsPreLoadQuery = true;

                        query.Query = newQuery.ToString();
                    }
                }
            }

            // Fields without a matching column entry keep their previous related and alternative
            // columns.
            foreach (FuzzyImprovementField field in config.Fields)
            {
                if (supplierConfig.Columns.ContainsKey(field.Name))
                {
                    field.RelatedColumn = supplierConfig.Columns[field.Name].RelatedColumn;
                    field.AlternativeColumn = supplierConfig.Columns[field.Name].AlternativeColumn;
                    // For house-number fields, the column entry must be a
                    // HouseNumberConfigurationColumn, because the cast result is dereferenced
                    // directly to read ExtractionField.
                    if (field.Type == FuzzyImprovementType.HouseNumber)
                        field.ExtractFromField = (supplierConfig.Columns[field.Name] as HouseNumberConfigurationColumn).ExtractionField;
                }
            }

            if (linkedSet != null)
            {
                // Each threshold set is valid exactly when its security stage is listed in
                // ValidStages. It is active exactly when the stage is listed in RecognitionStages.
                // Both flags are overwritten on every call.
                foreach (FuzzyTresholdSet tresholdSet in linkedSet.Tresholds)
                {
                    if (supplierConfig.ValidStages.Contains(tresholdSet.SecurityStage))
                    {
                        tresholdSet.SetToValid = true;
                    }
                    else 
                    {
                        tresholdSet.SetToValid = false;
                    }

                    if (supplierConfig.RecognitionStages.Contains(tresholdSet.SecurityStage))
                    {
                        tresholdSet.Deactivated = false;
                    }
                    else 
                    {
                        tresholdSet.Deactivated = true;
                    }


                    // Threshold fields take their RelatedColumn from the column entry of their
                    // linked field. Fields with no linked field, or with an unmapped one, are left
                    // unchanged.
                    foreach (FuzzyTresholdField tresholdField in tresholdSet.Fields)
                    {
                        if (tresholdField.LinkedField != null)
                        {
                            if (supplierConfig.Columns.ContainsKey(tresholdField.LinkedField.Name))
                            {
                                tresholdField.RelatedColumn = supplierConfig.Columns[tresholdField.LinkedField.Name].RelatedColumn;
                            }
                        }
                    }
                }

            }


        }

        /// <summary>
        /// This reverses the fixed column-to-field mapping by turning database column names into
        /// bracketed field names. For example, "where CITY = '{BillCity}'" becomes "where
        /// [BillCity] = '{BillCity}'". Placeholders such as '{BillCity}' survive because Replace is
        /// case-sensitive and they never contain the upper-case column name. Initialize then swaps
        /// each bracket for the supplier's RelatedColumn.
        /// </summary>
        private static string CorrectQueryText(string input)
        {
            Dictionary<string, string> additionalStatements = new Dictionary<string, string>();
            additionalStatements.Add("BillZipCode", "POST_CODE");
            additionalStatements.Add("BillCity", "CITY");
            additionalStatements.Add("BillStreet", "STREET");
            additionalStatements.Add("BillCompany", "NAME_ORG1");
            additionalStatements.Add("SalesTaxNo", "USTID");
            additionalStatements.Add("AccountNo", "BANKN");
            additionalStatements.Add("BankCode", "BANKL");
            additionalStatements.Add("SupplierRefId", "PARTNER");
            additionalStatements.Add("BillHouseNumber", "HOUSE_NUM");
            

            foreach (KeyValuePair<string, string> replacement in additionalStatements)
            {
                input = input.Replace(replacement.Value, "[" + replacement.Key + "]");
            }

            return input;
        }

        /// <summary>
        /// This returns null when the reader, the results or the label result is missing. Otherwise
        /// the city is searched for in three steps, each tried only while nothing has been found.
        /// </summary>
        public static string GetCityLabel(this RecognitionResultSet results, SinglePageResultReader reader)
        {
            if (reader == null || results == null)
                return null;


            RecognitionResult brutResult = results.GetResult("RechnungsdatumLabel", reader.Page);
            string city = null;
            if (brutResult != null)
            {

                // If the label reads like a bare connecting word, the city is taken as the first
                // word to its left. For example, in "Hamburg den", the label "den" yields
                // "Hamburg".
                if (brutResult.Text.IsSimilar(new string[] { "du", "vom", "den" }, 80, true))
                {
                    if (reader != null)
                    {
                        OcrItem[] words = brutResult.LinkedOcrItem.GetLeftWords(reader, AF.Common.PageOcr.WordType.Word);
                        if (words != null && words.Any())
                        {
                            city = words.ElementAt(0).Text;
                        }
                    }
                }
                else
                    if (Regex.IsMatch(brutResult.Text, @"[ ,.]{1,2}(den|dem|de)$", RegexOptions.IgnoreCase))
                    {
                        city = Regex.Replace(brutResult.Text, @"[ ,.]{1,2}(den|dem|de)$", "", RegexOptions.IgnoreCase);
                        if (city.Length < 3)
                        {
                            city = "";
                        }
                    }
                // As a fallback, the whole label text is used as the city, unless it ends like a
                // number caption such as "Rechnung Nr". In that case the method returns the empty
                // or null value it already had.
                if (String.IsNullOrEmpty(city))
                {
                    if (!Regex.IsMatch(brutResult.Text, @"(nr.?|no.?|number|nummer|numero)$", RegexOptions.IgnoreCase))
                    {
                        city = brutResult.Text;
                    }
                }
            }

            return city;
        }
        
        /// <summary>
		/// Returns the text of the certain warning
		/// </summary>
        public static string GetWarningText(this Warnings warning, CultureInfo ci)
        {
            // Any warning not listed here falls through to the generic message that asks for a
            // full check of the document.
            switch (warning)
            {
                case Warnings.BankCodeAccountNumberCombinationsMultiple:
                    return "Es sind mehrere Bankleitzahl/Kontonummer Kombinationen in der Datenbank vorhanden";
                case Warnings.BillEndAmountsMultipleValues:
                    return "Es sind mehrere Rechnungsendbeträge vorhanden.";
                case Warnings.BankDataVagueAccurracy:
                    return "Bankdaten sind nicht exakt genug. Bitte prüfen.";
                case Warnings.CashDocument:
                    return "Eventuell Dokument Barauslagen.";
                case Warnings.InvoicePagesInvalid:
                    return "Es sind Seiten mit ungültigen Rechnungsnummern vorhanden.";
                case Warnings.CustomerNumberNotFound:
                    return "Endbetrag befindet sich auf erster Seite, gefundene Kundennummer jedoch nicht.";
                case Warnings.MultipleValidSuppliers:
                    return "Es wurden mehrere gültige Supplier Nummern gefunden";
                case Warnings.ServiceDateNotFound:
                    return "Es wurden kein Leistungsdatum gefunden.";
                default:
                    return "Unbekannte Warnung. Bitte ganzen Dokument genau prüfen.";

            }

        }

        /// <summary>
        /// This returns true as soon as any item's region overlaps the given rectangle. An empty
        /// sequence gives false.
        /// </summary>
        public static bool IntersectsWithItem(this Rectangle region, IEnumerable<OcrItem> items)
        {
            if(items.Where(c=>c.Region.IntersectsWith(region)).Any())
            {
                return true;
            }
                
            return false;
        }
        public static bool NoWordBelow(this OcrItem brutResult, SinglePageResultReader reader)
        {
            return brutResult.NoWordBelow(reader, false);
        }

        /// <summary>
        /// The search area comes from BelowField with the arguments 3 and 4. An empty area means no
        /// word lies below. When justCheckAmounts is false, any word in the area counts. When it is
        /// true, only words whose trailing-punctuation-trimmed text passes
        /// ValidationAmount.IsAmount count.
        /// </summary>
        public static bool NoWordBelow(this OcrItem brutResult, SinglePageResultReader reader, bool justCheckAmounts)
        {
            Rectangle belowRegion = Recognition.Regions.BelowField.CreateRectangle(brutResult, 3, 4);
            OcrItem[] belowItems = reader.GetItemsIntersect(belowRegion);
            if (belowItems == null || belowItems.Count() == 0)
            {
                return true;
            }
            foreach (OcrItem res in belowItems)
            {
                if (ValidationAmount.IsAmount(res.Text.CorrectAmount()) || !justCheckAmounts)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A result without a linked OCR item reports false, which means a word is assumed below.
        /// Callers therefore cannot tell a missing item apart from an occupied area.
        /// </summary>
        public static bool NoWordBelow(this RecognitionResult brutResult, SinglePageResultReader reader, bool justCheckAmounts)
        {
            if (brutResult.LinkedOcrItem == null)
                return false;
            return brutResult.LinkedOcrItem.NoWordBelow(reader, justCheckAmounts);
        }

        public static bool NoWordBelow(this RecognitionResult brutResult, SinglePageResultReader reader)
        {
            return brutResult.NoWordBelow(reader, false);
        }

        public static bool NoWordAbove(this OcrItem brutResult, SinglePageResultReader reader)
        {
            return brutResult.NoWordAbove(reader, false);
        }

        /// <summary>
        /// The area above comes from AboveField with the arguments 2 and 3. It can include the item
        /// itself, so a single hit with the item's own region counts as empty, and the loop skips
        /// any word sharing the item's region.
        /// </summary>
        public static bool NoWordAbove(this OcrItem brutResult, SinglePageResultReader reader, bool justCheckAmounts)
        {
            Rectangle belowRegion = Recognition.Regions.AboveField.CreateRectangle(brutResult, 2, 3);
            OcrItem[] belowItems = reader.GetItemsIntersect(belowRegion);
            if (belowItems == null || belowItems.Count() == 0)
            {
                return true;
            }

            if (belowItems.Count() == 1)
            {
                if (belowItems.ElementAt(0).Region.Equals(brutResult.Region))
                {
                    return true;
                }
            }

            foreach (OcrItem res in belowItems)
            {



                if (res.Region != brutResult.Region)
                {
                    if (ValidationAmount.IsAmount(res.Text.CorrectAmount()) || !justCheckAmounts)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        public static bool NoWordAbove(this RecognitionResult brutResult, SinglePageResultReader reader)
        {
            return brutResult.NoWordAbove(reader, false);
        }

        /// <summary>
        /// As with NoWordBelow, a missing linked OCR item yields false and not true.
        /// </summary>
        public static bool NoWordAbove(this RecognitionResult brutResult, SinglePageResultReader reader, bool justCheckAmounts)
        {
            if (brutResult.LinkedOcrItem == null)
                return false;
            return brutResult.LinkedOcrItem.NoWordAbove(reader, justCheckAmounts);
        }
        /// <summary>
        /// Analyzes the amounts above this item and determines if they add up to the amount of this item
        /// </summary>
        public static bool AnalyzeAmountsAbove(this OcrItem result, SinglePageResultReader reader, CultureInfo ci)
        {
            return result.AnalyzeAmountsAbove(reader, ci, out decimal tmp);
        }

        /// <summary>
        /// The candidates are words on earlier lines that pass IntersectVertical against this item.
        /// They are ordered by descending Top, so the nearest word comes first and the running sum
        /// grows upward from the item.
        /// </summary>
        public static bool AnalyzeAmountsAbove(this OcrItem result, SinglePageResultReader reader, CultureInfo ci, out decimal amountAbove)
        {
            decimal? myAmount = result.Text.CorrectAmount().ConvertAmount(ci);
            IOrderedEnumerable<OcrItem> aboveItems = reader.Words.Where(v => v.Line < result.Line && v.Region.IntersectVertical(result.Region)).OrderByDescending(v => v.Region.Top);
            amountAbove = 0;
            IEnumerable<ItemAmountCombination> amounts = aboveItems.ExtractAmountCombinations(ci, true);
            decimal counter = 0;

            // ExtractAmountCombinations returns null instead of an empty list when no word parses
            // as an amount, so the null check is required. If this item's own text does not parse,
            // myAmount is null, no equality can hold, and the method always ends in the fallback
            // sum.
            if (amounts != null)
            {
                IEnumerable<ItemAmountCombination> combinations = amounts.Select(v => v);
                int foundLines = 0;
                // A match counts only if the running sum reached this item's amount far enough up
                // the page. For example, with an item of height 20 at bottom 500, a match ending
                // at a word with bottom 250 passes because 250 exceeds 200. A match ending at
                // bottom 400 does not, and the loop goes on adding further amounts.
                foreach (ItemAmountCombination combination in combinations)
                {
                    counter += combination.Value;
                    if (counter == myAmount)
                    {
                        if (foundLines > 1 || result.Region.Bottom - combination.Item.Region.Bottom > result.Region.Height * 10)
                            return true;
                    }
                }
            }


            // When no qualifying match exists, the out value becomes the total of every amount
            // above, still parsed without CorrectAmount, and the method returns false.
            counter = 0;
            foreach (OcrItem item in aboveItems)
            {
                decimal? amount = item.Text.ConvertAmount(ci);
                if (amount != null)
                {
                    counter += amount.Value;
                }
            }
            amountAbove = counter;
            return false;


        }

        /// <summary>
        /// Analyzes the amounts above this result and determines if they add up to the amount of this result
        /// </summary>
        public static bool AnalyzeAmountsAbove(this RecognitionResult result, SinglePageResultReader reader, CultureInfo ci, out decimal amountAbove)
        {
            amountAbove = 0;
            if (result == null)
            {
                return false;
            }
            if (result.LinkedOcrItem == null)
            {
                return false;
            }

            return AnalyzeAmountsAbove(result.LinkedOcrItem, reader, ci,out amountAbove);
        }
        public static bool AnalyzeAmountsAbove(this RecognitionResult result, SinglePageResultReader reader, CultureInfo ci)
        {
            if (result == null)
            {
                return false;
            }
            if (result.LinkedOcrItem == null)
            {
                return false;
            }
            decimal tmp;
            return result.LinkedOcrItem.AnalyzeAmountsAbove(reader, ci, out tmp);


        }


        /// <summary>
        /// This strips every trailing comma and dot, so "1.234,56." becomes "1.234,56" and "12,,"
        /// becomes "12". A null input throws, because TrimEnd is called on it directly.
        /// </summary>
        public static string CorrectAmount(this string input)
        {
            return input.TrimEnd(new char[] { ',', '.' });
        }

        /// <summary>
        /// The test uses the full XName text, which includes any namespace in braces, and it is
        /// case-sensitive. A namespace URI containing "scansoft" or "abbyy" therefore selects a
        /// plugin, while "ABBYY" does not. Any other name, or a null element, yields null.
        /// </summary>
        public static IOcrPlugin GetPlugin(this XElement element)
        {
           

            if (element != null)
            {
                if (element.Name.ToString().IndexOf("scansoft") > -1)
                {
                    return new NuanceOcrPlugin();
                }
                else if (element.Name.ToString().IndexOf("abbyy") > -1)
                {
                    return new AbbyyOcrPlugin();
                }
            }
            return null;
        }

        /// <summary>
        ///     Get the Plugin to process the file with
        /// </summary>
        public static IOcrPlugin GetPlugin(this Stream fileStream)
        {

            // The whole document is parsed even though only the root name is inspected, and
            // malformed XML throws. Closing the reader in finally does not close the caller's
            // stream, because XmlReader.Create leaves CloseInput off by default. The stream is
            // left positioned after the XML it read.
            XmlReader reader = XmlReader.Create(fileStream);
            try
            {
                XElement element = XElement.Load(reader);


                if (element != null)
                {
                    if (element.Name.ToString().IndexOf("scansoft") > -1)
                    {
                        return new NuanceOcrPlugin();
                    }
                    if (element.Name.ToString().IndexOf("abbyy") > -1)
                    {
                        return new AbbyyOcrPlugin();
                    }
                }
            }
            finally
            {
                reader.Close();
            }
            return null;
        }

        public static IEnumerable<OcrItem> SortItems(this IEnumerable<OcrItem> items, SortingType type)
        {
            // FirstHit keeps the input order, and any type not handled here falls back to the
            // MaxWidth ordering. The orderings are deferred and stable, so items that tie keep
            // their input order.
            switch (type)
            {
               
                case SortingType.MaxWidth:
                    return items.OrderByDescending(v => v.Region.Width);
                case SortingType.TopMost:
                    return items.OrderBy(v => v.Region.Top);
                case SortingType.BottomMost:
                    return items.OrderByDescending(v => v.Region.Bottom);
                case SortingType.FirstHit:
                    return items;
                case SortingType.MaxRight:
                    return items.OrderByDescending(v => v.Region.Right);
                case SortingType.MinWidth:
                    return items.OrderBy(v => v.Region.Width);
                default:
                    return items.OrderByDescending(v => v.Region.Width);
                   
            }
        }

        public static bool ExtractQuantityUnitPriceAndDiscount(this IEnumerable<ItemAmountCombination> combinations, out ItemAmountCombination quantity, out ItemAmountCombination unitPrice, out ItemAmountCombination discount)
        {
            quantity = null;
            unitPrice = null;
            discount = null;
            // At least two combinations are needed, because a quantity and a unit price must be
            // different items. For example, "3", "4,99" and "10%" give discount "10%", quantity 3
            // and unit price 4.99.
            if (combinations == null || combinations.Count() < 2)
            {
                return false;
            }

            // Only the first combination whose text contains "%" becomes the discount. All "%"
            // combinations are then removed before quantities and prices are searched.
            discount = combinations.FirstOrDefault(c => Regex.IsMatch(c.Item.Text, @"\%"));

            combinations = combinations.Where(c => !Regex.IsMatch(c.Item.Text, @"\%"));
            if (combinations.Count() < 2)
            {
                return false;
            }

            // Multiplying by 10 and taking the remainder by 10 is zero only for whole numbers. For
            // example, 3 gives 30 % 10 = 0 and passes, while 2.5 gives 25 % 10 = 5 and fails. Zero
            // is excluded separately.
            IEnumerable<ItemAmountCombination> possibleQuantities = combinations.Where(c => c.Value != decimal.Zero && c.Value * 10 % 10 == decimal.Zero);
            if (possibleQuantities.Count() == 0)
            {
                return false;
            }

            // Unit prices must look like one to five digits, a dot or comma, and exactly two
            // decimals, such as "12,50". A thousands separator like "1.234,50" does not match.
            IEnumerable<ItemAmountCombination> possibleUnitPrices = combinations.Where(c => Regex.IsMatch(c.Item.Text, @"^\d{1,5}(\.|\,)\d{2}$"));
            // With exactly one whole-number candidate, the quantity is fixed at once and excluded
            // from the price candidates. "25,00" could match both rules, and it must not serve as
            // both.
            if (possibleQuantities.Count() == 1)
            {
                quantity = possibleQuantities.ElementAt(0);
                possibleUnitPrices = possibleUnitPrices.Where(c => c != possibleQuantities.ElementAt(0));
            }

            if (possibleUnitPrices.Count() == 0)
            {
                return false;
            }

            // Among the price candidates, the one with the highest value is taken as the unit
            // price.
            possibleUnitPrices = possibleUnitPrices.OrderByDescending(v => v.Value);

            unitPrice = possibleUnitPrices.ElementAt(0);
            // If the quantity is still open, it is chosen among the whole numbers other than the
            // chosen price. The first one below 1000 is preferred, otherwise the first remaining.
            // For example, "2", "12,50" and "25,00" give unit price 25.00 and quantity 2.
            if (quantity == null)
            {
                possibleQuantities = possibleQuantities.Where(c => c != possibleUnitPrices.ElementAt(0));
                if (possibleQuantities.Count() == 0)
                {
                    return false;
                }

                ItemAmountCombination tmp = possibleQuantities.FirstOrDefault(c => c.Value < 1000);
                if (tmp != null)
                    quantity = tmp;
                else
                    quantity = possibleQuantities.ElementAt(0);
            }
            return true;
        }
        /// <summary>
        /// Extracts all amounts paired with the corresponding item
        /// </summary>
        public static IEnumerable<ItemAmountCombination> ExtractAmountCombinations(this IEnumerable<OcrItem> items, CultureInfo ci, bool checkRecognizedToo)
        {
            if (items != null)
            {
                List<ItemAmountCombination> lst = new List<ItemAmountCombination>();

                decimal? amount = null;
                foreach (OcrItem item in items)
                {
                    // When checkRecognizedToo is false, items already marked Recognized are
                    // skipped, so they cannot be paired twice. The list keeps the input order,
                    // which AnalyzeAmountsAbove depends on for its nearest-first running sum.
                    if (item.Recognized && !checkRecognizedToo)
                        continue;

                    amount = item.ConvertAmount(ci);

                    if (amount != null)
                    {
                        lst.Add(new ItemAmountCombination(item, amount.Value));
                    }
                }
                // An input with no convertible amounts returns null and not an empty sequence, and
                // so does a null input.
                if (lst.Count > 0)
                {
                    return lst;
                }
            }

            return null;
        }

    }
    }
