using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Gutachten;
using valreza.Recognition.Recognition.Analyzer;
namespace valreza.Recognition.Export
{
    public static class LabourTableCorrector
    {
        /// <summary>
        /// Searches for labour positions that are actually additional costs positions and moves them to the additional cost table.
        /// </summary>
        /// <param name="arbeitslohn">The labor table.</param>
        /// <param name="nebenkosten">The additional cost table.</param>
        /// <param name="calc">The current ESK.</param>
        public static void TranslateArbeitslohnToNebenkosten(LineItemDataTable arbeitslohn, LineItemDataTable nebenkosten, Endsummenkalkulation calc, RecognitionResultSet results, Profile profile, bool useCalculation)
        {
            if (calc == null)
                return;

            // An empty labour table has nothing to move. The additional cost table is left
            // untouched.
            if (arbeitslohn == null || arbeitslohn.Rows.Count == 0)
                return;

            // The profile "ExpertiseCheck" is left uncorrected.
            if (profile != null && profile.DisplayName == "ExpertiseCheck")
                return;

            //Save the values for the UBS and Hohlraumpositions
            ValrezaUnterbodenSchutzCorrection unterbodenCorrection = null;
            ValrezaHohlraumCorrection hohlraumCorrection = null;
            // The flag chooses where the expected figures come from: the structured calculation or
            // the recognised "NebenkostenESK" table. Either way the same matching runs on them.
            if (useCalculation)
            {
                unterbodenCorrection = GetUnterbodenCorrection(calc);
                hohlraumCorrection = GetHohlraumCorrection(calc);
            }
            else
            {
                unterbodenCorrection = GetUnterbodenCorrection(results);
                hohlraumCorrection = GetHohlraumCorrection(results);
            }

            // A null correction for either kind simply skips that kind.
            CorrectAdditionalCosts(unterbodenCorrection, hohlraumCorrection, arbeitslohn, nebenkosten);
        }
        /// <summary>
        /// Returns the Hohlraum correction values
        /// </summary>
        /// <param name="calculation">The current calculation.</param>
        /// <returns></returns>
        private static ValrezaHohlraumCorrection GetHohlraumCorrection(Endsummenkalkulation calculation)
        {
            string aHohlraum = "Hohlraumkonservierung";
            if (calculation.Nebenkosten != null)
            {
                decimal? priceSum = 0;
                decimal? countSum = 0;
                decimal? possibleFixLabor = 0;

                // Labour sub-lines are summed only under the node whose name is exactly
                // "Hohlraumkonservierung". Fixed labour nodes are summed across all nodes, not
                // just this one.
                foreach (Untertyp otherSub in calculation.Nebenkosten.Untertypen) // We have parameter of Calculation
                {
                    if (otherSub != null && otherSub.Name == aHohlraum)
                    {
                        if (otherSub.Untertypen != null && otherSub.Untertypen.Any())
                        {
                            foreach (Untertyp item in otherSub.Untertypen)
                            {
                                if (item.Gesamt != null && item.AnzahlZe != null && item.Name.ToLower().StartsWith("lohn"))
                                {
                                    priceSum = priceSum + item.Gesamt;
                                    countSum = countSum + item.AnzahlZe;
                                }
                            }
                        }
                    }
                    // Fixed labour may belong to either the cavity or the underbody item, so both
                    // corrections carry the same fixed labour sum.
                    if (otherSub != null && otherSub.Name.ToLower().StartsWith("fixlohn"))
                    {
                        if (otherSub.Gesamt != null)
                        {
                            possibleFixLabor = possibleFixLabor + otherSub.Gesamt;
                        }
                    }
                }
                // When no labour price is found, null is returned and no cavity correction is
                // tried.
                if (priceSum > 0)
                {
                    ValrezaHohlraumCorrection hohlraumCorrection = new ValrezaHohlraumCorrection();
                    hohlraumCorrection.Count = countSum;
                    hohlraumCorrection.Price = priceSum;
                    hohlraumCorrection.PossibleFixLabor = possibleFixLabor;

                    return hohlraumCorrection;
                }
            }
            return null;

        }
        /// <summary>
        /// Returns the UBS correction values
        /// </summary>
        /// <param name="calculation">The current calculation.</param>
        /// <returns></returns>
        private static ValrezaUnterbodenSchutzCorrection GetUnterbodenCorrection(Endsummenkalkulation calculation)
        {
            string aUSB = "Unterbodenschutz";
            if (calculation.Nebenkosten != null)
            {
                decimal? priceSum = 0;
                decimal? countSum = 0;
                decimal? possibleFixLabor = 0;

                foreach (Untertyp otherSub in calculation.Nebenkosten.Untertypen) // We have parameter of Calculation
                {
                    if (otherSub != null && otherSub.Name == aUSB)
                    {
                        if (otherSub.Untertypen != null && otherSub.Untertypen.Any())
                        {
                            foreach (Untertyp item in otherSub.Untertypen)
                            {
                                if (item.Gesamt != null && item.AnzahlZe != null && item.Name.ToLower().StartsWith("lohn"))
                                {
                                    priceSum = priceSum + item.Gesamt;
                                    countSum = countSum + item.AnzahlZe;
                                }
                            }
                        }
                    }
                    if (otherSub != null && otherSub.Name.ToLower().StartsWith("fixlohn"))
                    {
                        if (otherSub.Gesamt != null)
                        {
                            possibleFixLabor = possibleFixLabor + otherSub.Gesamt;
                        }
                    }
                }
                // When no labour price is found, null is returned and no underbody correction is
                // tried.
                if (priceSum > 0)
                {
                    ValrezaUnterbodenSchutzCorrection unterbodenCorrection = new ValrezaUnterbodenSchutzCorrection();
                    unterbodenCorrection.Count = countSum;
                    unterbodenCorrection.Price = priceSum;
                    unterbodenCorrection.PossibleFixLabor = possibleFixLabor;

                    return unterbodenCorrection;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the UBS correction values
        /// </summary>
        /// <param name="resultSet">The recognition results.</param>
        /// <returns></returns>
        private static ValrezaUnterbodenSchutzCorrection GetUnterbodenCorrection(RecognitionResultSet resultSet)
        {
            LineItemDataTable tableNebenKostenESK = resultSet.GetTable("NebenkostenESK");
            if (tableNebenKostenESK != null)
            {
                string aUSB = "unterbodenschutz_lohn";
                decimal? priceSum = 0;
                decimal? countSum = 0;
                decimal? possibleFixLabor = 0;

                foreach (LineItemDataRow item in tableNebenKostenESK.Rows)
                {
                    // Recognised labour rows are found by the "unterbodenschutz_lohn" label
                    // prefix, compared in lower case.
                    if (item["Bezeichnung"] != null && item["Bezeichnung"].Text.ToLower().StartsWith(aUSB))
                    {
                        if (item["Gesamtpreis"] != null && item["Anzahl"] != null && !string.IsNullOrEmpty(item["Gesamtpreis"].Text) && !string.IsNullOrEmpty(item["Anzahl"].Text))
                        {
                            // Amounts are parsed with German culture, LCID 1031, so a comma is
                            // read as the decimal separator.
                            var geamtpreis = item["Gesamtpreis"].Text.ConvertAmount(new System.Globalization.CultureInfo(1031));
                            var anzahl = item["Anzahl"].Text.ConvertAmount(new System.Globalization.CultureInfo(1031));

                            // A row is counted only if both its price and its count parse. This
                            // keeps the two sums built from the same rows.
                            if (geamtpreis != null && anzahl != null)
                            {
                                priceSum = priceSum + geamtpreis;
                                countSum = countSum + anzahl;
                            }
                        }
                    }
                    //If there is an existing Fixlohn, we want to save the price, so we can check, whether this is in the given position.
                    if (item["Bezeichnung"] != null && item["Bezeichnung"].Text.ToLower().StartsWith("fixlohn"))
                    {
                        if (item["Gesamtpreis"] != null && !string.IsNullOrEmpty(item["Gesamtpreis"].Text))
                        {
                            var gesamtpreis = item["Gesamtpreis"].Text.ConvertAmount(new System.Globalization.CultureInfo(1031));
                            // An unparsable fixed labour price gives null here, which makes the
                            // whole fixed labour sum null from then on. The fixed labour variant
                            // of the check is then skipped.
                            possibleFixLabor = possibleFixLabor + gesamtpreis;
                        }
                    }
                }
                if (priceSum > 0)
                {
                    ValrezaUnterbodenSchutzCorrection unterbodenCorrection = new ValrezaUnterbodenSchutzCorrection();
                    unterbodenCorrection.Count = countSum;
                    unterbodenCorrection.Price = priceSum;
                    unterbodenCorrection.PossibleFixLabor = possibleFixLabor;

                    return unterbodenCorrection;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Hohlraum correction values
        /// </summary>
        /// <param name="resultSet">The recognition results.</param>
        /// <returns></returns>
        private static ValrezaHohlraumCorrection GetHohlraumCorrection(RecognitionResultSet resultSet) // this is an overloaded version of the methjod with resultSet as parameter.
        {
            LineItemDataTable tableNebenKostenESK = resultSet.GetTable("NebenkostenESK");
            if (tableNebenKostenESK != null)
            {
                string aHohlraum = "hohlraumkonservierung_lohn";
                decimal? priceSum = 0;
                decimal? countSum = 0;
                decimal? possibleFixLabor = 0;

                foreach (LineItemDataRow item in tableNebenKostenESK.Rows)
                {
                    // Recognised labour rows are found by the "hohlraumkonservierung_lohn" label
                    // prefix, compared in lower case.
                    if (item["Bezeichnung"] != null && item["Bezeichnung"].Text.ToLower().StartsWith(aHohlraum))
                    {
                        if (item["Gesamtpreis"] != null && item["Anzahl"] != null && !string.IsNullOrEmpty(item["Gesamtpreis"].Text) && !string.IsNullOrEmpty(item["Anzahl"].Text))
                        {
                            var geamtpreis = item["Gesamtpreis"].Text.ConvertAmount(new System.Globalization.CultureInfo(1031));
                            var anzahl = item["Anzahl"].Text.ConvertAmount(new System.Globalization.CultureInfo(1031));

                            if (geamtpreis != null && anzahl != null)
                            {
                                priceSum = priceSum + geamtpreis;
                                countSum = countSum + anzahl;
                            }
                        }
                    }
                    //If there is an existing Fixlohn, we want to save the price, so we can check, whether this is in the given position.
                    if (item["Bezeichnung"] != null && item["Bezeichnung"].Text.ToLower().StartsWith("fixlohn"))
                    {
                        if (item["Gesamtpreis"] != null && !string.IsNullOrEmpty(item["Gesamtpreis"].Text))
                        {
                            var gesamtpreis = item["Gesamtpreis"].Text.ConvertAmount(new System.Globalization.CultureInfo(1031));
                            // An unparsable fixed labour price gives null here, which makes the
                            // whole fixed labour sum null from then on. The fixed labour variant
                            // of the check is then skipped.
                            possibleFixLabor = possibleFixLabor + gesamtpreis;
                        }
                    }
                }
                if (priceSum > 0)
                {
                    ValrezaHohlraumCorrection hohlraumCorrection = new ValrezaHohlraumCorrection();
                    hohlraumCorrection.Count = countSum;
                    hohlraumCorrection.Price = priceSum;
                    hohlraumCorrection.PossibleFixLabor = possibleFixLabor;

                    return hohlraumCorrection;
                }
            }
            return null;
        }

        private static void CorrectAdditionalCosts(ValrezaUnterbodenSchutzCorrection unterbodenCorrection, ValrezaHohlraumCorrection hohlraumCorrection, LineItemDataTable wageTable, LineItemDataTable additionalCostTable)// Common method for the functionalaity,
        {
            // "holraum" is kept here so that descriptions spelled this way are still matched.
            List<string> keywordsForHohlraum = new List<string>() { "hohlraum","rostschutzbehandlung","holraum"};
            // The trailing space in "ubs " keeps the match to the abbreviation standing as its own
            // word rather than as part of a longer word.
            List<string> keywordsForUnterboden = new List<string>() { "unterboden" , "steinschlagschutz", "u-schutz", "ubs " };
            List<string> unterHolmKeywordAsBadKeyword = new List<string>() { "unterholm" };

            // First try to correct hohlraum with the below and try to correct unterboden within the same positions
            // After that we try to correct unterboden itself with the below positions and unterholm as badword
            // this is, because normally the below positions of unterholm are not matching the options for correction.

            if (hohlraumCorrection != null)
            {
                // Hohlraum is tried first, with Unterboden words as bad keywords, so rows
                // belonging to underbody protection are not taken for the cavity amount.
                if (!CorrectLaborPositions(wageTable, additionalCostTable, hohlraumCorrection.Price, hohlraumCorrection.Count, hohlraumCorrection.PossibleFixLabor, keywordsForHohlraum, keywordsForUnterboden))
                {
                    // If no Unterboden values were found, the cavity amount may be spread over
                    // rows of either kind, so both keyword sets are tried together with no
                    // exclusions.
                    if (unterbodenCorrection == null)
                    {
                        var alltogedther = new List<string>();
                        alltogedther.AddRange(keywordsForHohlraum);
                        alltogedther.AddRange(keywordsForUnterboden);
                        CorrectLaborPositions(wageTable, additionalCostTable, hohlraumCorrection.Price, hohlraumCorrection.Count, hohlraumCorrection.PossibleFixLabor, alltogedther, null);
                    }
                }
            }
            if (unterbodenCorrection != null)
            {
                // The first try has no exclusions. The retry leaves out "unterholm" rows, whose
                // positions below do not usually match the expected figures.
                if (!CorrectLaborPositions(wageTable, additionalCostTable, unterbodenCorrection.Price, unterbodenCorrection.Count, unterbodenCorrection.PossibleFixLabor, keywordsForUnterboden, null))
                {
                    CorrectLaborPositions(wageTable, additionalCostTable, unterbodenCorrection.Price, unterbodenCorrection.Count, unterbodenCorrection.PossibleFixLabor, keywordsForUnterboden, unterHolmKeywordAsBadKeyword);
                }
            }
        }

        /// <summary>
        /// Checks if there are rows with keywords that could be addaptet and could be moved from the wage table to the 
        /// additional cost table.
        /// </summary>
        /// <param name="wageTable">The wage table.</param>
        /// <param name="additionCostTable">The addition cost table.</param>
        /// <param name="price">The price that should be expected</param>
        /// <param name="count">The amount that should be expected</param>
        /// <param name="fixprice">The fix amount that could be expected</param>
        /// <param name="keywords">Keywords that could be checked.</param>
        /// <param name="badkeywords">Keywords that disqualify the keywords.</param>
        private static bool CorrectLaborPositions(LineItemDataTable wageTable, LineItemDataTable additionCostTable, decimal? price, decimal? count, decimal? fixprice, List<string> keywords, List<string> badkeywords = null)
        {
            // Without an expected price and count there is nothing to compare against, so no rows
            // are moved.
            if (!price.HasValue || !count.HasValue || keywords == null || keywords.Count == 0) return false;
            //First we get all positions that equal one of the keys
            List<LineItemDataRow> keyPositions = wageTable.Rows.Where(c => HasKeyword(c, keywords) && (badkeywords == null || !HasKeyword(c, badkeywords))).ToList();          
            List<LineItemDataRow> rowsToMove = new List<LineItemDataRow>();

            // If no row carries a keyword, there is no anchor for the search below, and Last() on
            // line 323 would throw.
            if (keyPositions.Count == 0) return false;

            //Try correcting with the existring key positions
            if (!CheckKeyPositionSum(price, count, fixprice, keyPositions, out rowsToMove))
            {                
                var positionsBelow = GetLaborPositionsBelow(keyPositions, wageTable);
                //Second we also take into account that there could be miss sorted fixed Lohn-Positions and delate them.
                if (badkeywords != null)
                {
                    positionsBelow = positionsBelow.Where(c => !HasKeyword(c, badkeywords)).ToList();
                }
                // The second attempt uses every row from the first keyword row down to the end of
                // the table. This covers labour lines without a keyword that sit under a matching
                // heading row.
                if (!CheckKeyPositionSum(price, count, fixprice, positionsBelow, out rowsToMove))
                {
                    // As a last resort only the final keyword row is tested on its own. This
                    // catches a single row that matches, among other keyword rows that do not.
                    var position = new List<LineItemDataRow>() { keyPositions.Last() };
                    if (!CheckKeyPositionSum(price, count, fixprice, position, out rowsToMove))
                    {
                        return false;
                    }
                }
            }

            CorrectRows(wageTable, additionCostTable, rowsToMove);
            return true;
        }

        private static void CorrectRows(LineItemDataTable wageTable, LineItemDataTable additionCostTable, List<LineItemDataRow> rowsToMove)
        {
            foreach (var row in rowsToMove)
            {
                var newRow = new LineItemDataRow();

                additionCostTable.Rows.Add(newRow);
                // The cell list is copied first because cells are removed from the row inside the
                // loop. Iterating the live collection while removing from it would throw.
                foreach (var column in row.LinkedDataCells.ToList())
                {
                    var columnName = column.ParentColumn.ColumnName;
                    // The additional cost table names its description column "Bezeichnung".
                    // Renaming lets moved rows show up where that table's readers look.
                    if (columnName == "Arbeitsgang-Benennung") columnName = "Bezeichnung";

                    // Each cell is detached from its old row, table and column before it is added
                    // to the new row, so no cell belongs to both tables.
                    row.LinkedDataCells.Remove(column);
                    column.DataTable = null;
                    column.ParentColumn = null;
                    column.ParentRow = null;

                    // A column that the additional cost table does not yet have is created, so no
                    // moved cell is lost.
                    if (additionCostTable.Columns[columnName] == null)
                    {
                        additionCostTable.Columns.Add(columnName);
                    }
                    newRow.AddDataCell(columnName, column, true);
                }
                // The row leaves the wage table only after all its cells have been moved.
                wageTable.Rows.Remove(row);
            }
        }

        private static decimal CurrentSumPrice(this LineItemDataRow row)
        {
            var ePrice = row["EUR"];
            if (ePrice != null && ePrice.InternalValue is decimal)
            {
                return (decimal)ePrice.InternalValue;
            }

            //Second check the text of "EUR"
            if (ePrice != null && !string.IsNullOrEmpty(ePrice.Text))
            {
                var nullableEPrice = ePrice.Text.ConvertAmount(new System.Globalization.CultureInfo(1031));

                if (nullableEPrice != null)
                {
                    return nullableEPrice.Value;
                }
            }

            // A row without a usable euro value adds zero to the price sum.
            return decimal.Zero;
        }

        private static decimal CurrentCount(this LineItemDataRow row)
        {
            // The columns are tried in this order, and the first one holding a decimal or a
            // parsable text wins.
            string[] keys = new string[] {"AW", "STD", "ZE", "CAW" };         
            foreach (var key in keys)
            {
               var cell = row[key];
               if (cell != null && cell.InternalValue is decimal)
               {
                   return (decimal) cell.InternalValue;
               }
               if (cell != null && !string.IsNullOrEmpty(cell.Text))
               {
                   var nullableCount = cell.Text.ConvertAmount(new System.Globalization.CultureInfo(1031));

                    if (nullableCount != null)
                    {
                       return nullableCount.Value;
                   }
               }
            }
            // A row with no readable time value counts as one unit, so it still adds to the count
            // total.
            return decimal.One;
        }
        private static string Description(this LineItemDataRow row)
        {
            var cell = row["Arbeitsgang-Benennung"];
            if (cell != null)
            {
                return cell.Text;
            }
            return string.Empty;
        }

        /// <summary>
        ///Checks if the key positions could be corted in the way that the keypositions need to be below the other positions, because they are actually addtional cost.
        /// </summary>
        /// <param name="price">The price that was expected.</param>
        /// <param name="count">The count that was expected</param>
        /// <param name="fixPrice">The possible fix price.</param>
        /// <param name="keyPositions">Positions that where detected.</param>
        /// <param name="rowsToMove">The rows that could be / aren't moved</param>
        /// <returns></returns>
        private static bool CheckKeyPositionSum(decimal? price, decimal? count, decimal? fixPrice, List<LineItemDataRow> keyPositions, out List<LineItemDataRow> rowsToMove)
        {
            int addKeyPrice = 1;
            rowsToMove = new List<LineItemDataRow>();

            if (price != null)
            {
                var sumOfEuro = keyPositions.Sum(c => c.CurrentSumPrice());
                var sumOfStd = keyPositions.Sum(c => c.CurrentCount());
                // The euro tolerance grows by half a cent for each row, so three rows may differ
                // from the expected price by up to 0.015 in total. The time count gets no
                // tolerance and must match exactly.
                decimal toleranveAmount = 0.005M * keyPositions.Count;

                // Both checks must hold before anything is marked for moving. A price match with a
                // differing count moves nothing.
                if (sumOfEuro.IsSimilar(price.Value, toleranveAmount) && sumOfStd == count)
                {
                    foreach (var row in keyPositions)
                    {
                        rowsToMove.Add(row);
                    }
                    return true;
                }
                else {
                    if (fixPrice != null)
                    {
                        // Fixed labour counts as one extra time unit, so the totals must equal the
                        // expected price plus the fixed labour sum and the expected count plus
                        // one. With a price of 120, fixed labour of 30 and a count of 4, the rows
                        // must sum to about 150 euros and exactly 5 units.
                        if (sumOfEuro.IsSimilar(price.Value + fixPrice.Value, toleranveAmount) && sumOfStd == count + addKeyPrice)
                        {
                            foreach (var row in keyPositions)
                            {
                                rowsToMove.Add(row);
                            }
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a list of rows with the positions that are below the given positions.
        /// </summary>
        /// <param name="positions">The lastest position.</param>
        /// <param name="table">The wage table.</param>
        /// <returns></returns>
        private static List<LineItemDataRow> GetLaborPositionsBelow(List<LineItemDataRow> positions, LineItemDataTable table)
        {
            bool startCorrecting = false;
            var result = new List<LineItemDataRow>();
            foreach (var row in table.Rows)
            {
                // Collection starts at the first row that is a key position and runs to the end of
                // the table. Later key positions do not restart it.
                if (positions.Contains(row))
                {
                    startCorrecting = true;
                }
                // Rows whose description starts with "Nachlass" are never collected, even once
                // collection has started. Their amounts therefore never count toward the sum.
                if (row.Description() != null && row.Description().StartsWith("Nachlass"))
                {
                    continue;
                }
                else if (startCorrecting)
                {
                    result.Add(row);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true if the Description fiels has the given keywords
        /// </summary>
        /// <param name="row">The row that need to be checked</param>
        /// <param name="keywords">The key words thath could be in the row</param>
        private static bool HasKeyword(LineItemDataRow row, List<string> keywords)
        {
            string description = string.Empty;
            // Rows from the labour table use "Arbeitsgang-Benennung". Other rows fall back to
            // "Bezeichnung".
            var cell = row["Arbeitsgang-Benennung"];
            
            if (cell == null)
            {
                cell = row["Bezeichnung"];
            }

            if (cell != null)
            {
                description = cell.Text;
            }

            foreach (var keyword in keywords)
            {
                if (!string.IsNullOrEmpty(description))
                {
                    // Matching is a case-insensitive substring test, so "Hohlraumversiegelung"
                    // matches "hohlraum".
                    if (description.ToLower().Contains(keyword.ToLower()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
