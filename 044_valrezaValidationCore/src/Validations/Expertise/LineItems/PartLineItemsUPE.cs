/*
 * Derives one UPE percentage for spare part line items by comparing each part's invoiced net total
 * with a price that ValidationRepository supplies from the manufacturer's part table. Qualifying
 * rows become UPECalculationPartContainer entries. Their part numbers are normalized for that
 * table and prices are filled in. A markup percentage is then computed per entry and written to
 * the source row's UPE cell. A percentage shared by at least 60% of the entries becomes
 * container.CalculatedUPE. PreValidationCheck sets _partTable, which all later steps read.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.IRepositories;
using valreza.Learning.Domain.Validation.FactualCheck;
using valreza.Validation.Core.Input;

// ReSharper disable once CheckNamespace
namespace valreza.Validation.Core.Validations.Expertise.LineItems
{
    /// <summary>
    /// check and calculate the UPE percentage of spare part line items
    /// </summary>
    public class PartLineItemsUPE : ValidationBase
    {
        private ValidationInputTable _partTable;

        public PartLineItemsUPE()
        {
            Name = "PartLineItemsUPE";
        }

        [PreConditionDescription("[_partTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {

            _partTable = container.GetLineItemTable("Ersatzteile");
            // Fails without rows, without a manufacturer (it selects the part table) or without an
            // initialized repository, since each later step queries it.
            if (_partTable.Equals(ValidationInputTable.Empty) || _partTable.Rows.Count <= 0 ||
                string.IsNullOrWhiteSpace(container.Manufacturer.Value))
            {
                return false;
            }

            if (ValidationRepository == null || !ValidationRepository.Initialized)
                return false;

            return true;
        }

        [ValidationDescription("?")]
        [CellExampleHeadlineDescription("?")]
        [CellExampleDescription("[SAFE] ; [WRONG]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var hasChanges = false;
            
            var partData = GetPartDataFromTable();

            //at least three different part numbers
            if (partData.Select(v => v.PartNumber).Distinct().Count() >= 3)
            {               
                FillDatabasePrices(partData, container);
                
                CalculateRowUPEs(partData);

                CalculateTotalUPE(partData, container);
                if (!container.CalculatedUPE.IsEmpty)
                {
                    hasChanges = true;
                }
            }
            // A validity state at or below Unsafe becomes Unsafe from Calculation, and
            // ValueChanged is always set. The return value only reports whether CalculatedUPE
            // holds a value.
            if (container.CalculatedUPE.Validity.State <= ValidityState.Unsafe)
                container.CalculatedUPE.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.Calculation, MatchingValidity.None, null);
            container.CalculatedUPE.ValueChanged = true;

            return hasChanges;
        }

        private void FillDatabasePrices(List<UPECalculationPartContainer> partData, ValidationInputContainer container)
        {
            // A blank or inactive part table returns before normalization, so no database prices
            // are filled in for this manufacturer.
            var partTable = ValidationRepository.GetManufacturerPartTable(container.Manufacturer.Value);
            if (string.IsNullOrWhiteSpace(partTable) || !ValidationRepository.PartTableIsActive(partTable))
                return;

            foreach (var data in partData)
            {
                data.PartNumber = NormalizePartNo(partTable, data.PartNumber);
            }
            ValidationRepository.FillPartPrices(partData, partTable);
        }

        private void CalculateTotalUPE(List<UPECalculationPartContainer> partData, ValidationInputContainer container)
        {
            // Entries without a row UPE are left out of the groups but still count in the
            // denominator. For example, 7 entries with UPE 10 out of 10 gives 0.7 and qualifies,
            // while 5 of 10 fails. Groups are disjoint, so at most one can reach 60%.
            var dataGroupByUPE = partData.Where(v => v.UPE.HasValue).GroupBy(v => v.UPE);
            var upesToOccurrence = new List<decimal>();
            foreach (var group in dataGroupByUPE)
            {
                decimal occurrence = (decimal)group.Count() / (decimal)partData.Count;
                if (occurrence >= 0.6M)
                {
                    if (group.Count() >= 3 && group.Key.HasValue)
                    {
                        upesToOccurrence.Add(group.Key.Value);
                    }
                }
            }

            // If the document's own UPE equals the found percentage, both it and CalculatedUPE
            // become SafeByCalculation.
            if (upesToOccurrence.Count == 1)
            {
                container.CalculatedUPE.Value = upesToOccurrence[0];
                container.CalculatedUPE.CalculatedValue = upesToOccurrence[0];
                container.CalculatedUPE.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation, MatchingValidity.None, null);
                if (container.UPE.IsEmpty == false)
                {
                    if (container.UPE.Value.HasValue && container.UPE.Value.Value == upesToOccurrence[0])
                    {
                        container.UPE.Validity = ValidityContainer.SafeByCalculation;
                        container.CalculatedUPE.Validity = ValidityContainer.SafeByCalculation;
                    }
                }
            }
        }

        private void CalculateRowUPEs(IEnumerable<UPECalculationPartContainer> partData)
        {
            foreach (var data in partData)
            {
                // The markup is (invoiced − database) / database × 100, rounded to a whole number.
                // For example, 110 against 100 gives 10 and is kept, while 130 gives 30 and is
                // dropped. Only values from 3 to 25 are stored, and entries without a positive
                // database price are skipped.
                if (data.PartPrice > decimal.Zero && data.PartPriceFromDatabase != null && data.PartPriceFromDatabase > 0 )
                {
                    decimal gwpPrice = data.PartPrice - data.PartPriceFromDatabase.Value;
                    decimal upe = (gwpPrice / data.PartPriceFromDatabase.Value * 100).Round(0);
                    if (upe >= 3 && upe <= 25)
                    {
                        data.UPE = upe;
                        // Each entry was built from a row of _partTable, so the RowId lookup finds
                        // its source row.
                        var row = _partTable.Rows.First(v => v.RowId.Equals(data.RowId));
                        row.UPE.Value = upe;
                        row.UPE.CalculatedValue = upe;
                    }
                }
            }
        }

        private List<UPECalculationPartContainer> GetPartDataFromTable()
        {

            var partData = new List<UPECalculationPartContainer>();

            foreach (var row in _partTable.Rows)
            {
                // Rows without an article number, without a net total, or with a total below 1 get
                // no UPE and do not count toward the 60% share.
                if (string.IsNullOrWhiteSpace(row.ArticleNumber.Value) || row.TotalPriceNetAfterDiscount.IsEmpty || !row.TotalPriceNetAfterDiscount.Value.HasValue)
                    continue;

                if (row.TotalPriceNetAfterDiscount.Value.Value < 1)
                 continue;

                partData.Add(new UPECalculationPartContainer {PartNumber = row.ArticleNumber.Value, PartPrice = row.TotalPriceNetAfterDiscount.Value.Value, RowId = row.RowId});
            }

            return partData;
        }

        private string NormalizePartNo(string partTable, string articleNo)
        {
            if (!string.IsNullOrEmpty(partTable))
            {
                // For these three tables, an article number ending in "FKZ" (any case) is
                // upper-cased and "FKZ" is replaced with "GRU". It then goes through RemoveBlanks,
                // RemoveChar('+'), upper-casing, RemoveSpecialChars and leading-zero trimming.
                if (partTable == "Part_VW" || partTable == "Part_Skoda" || partTable == "Part_Seat")
                {

                    if (articleNo.ToUpper().EndsWith("FKZ"))
                    {
                        articleNo = articleNo.ToUpper().Replace("FKZ", "GRU");
                    }

                    // LPartsnummer
                    return articleNo.RemoveBlanks().RemoveChar('+').ToUpper().RemoveSpecialChars().TrimStart('0');
                }

                // These two tables get an "A" prefix and keep their leading zeros. Any other table
                // gets the cleaning above without the suffix rewrite.
                if (partTable == "Part_Bradeto" || partTable == "Part_DaimlerChrysle")
                {

                    // LPartsnummer
                    return "A" + articleNo.RemoveBlanks().RemoveChar('+').ToUpper().RemoveSpecialChars();

                }

                return articleNo.RemoveBlanks().RemoveChar('+').ToUpper().RemoveSpecialChars().TrimStart('0');
            }

            return null;
        }

        private string RemoveChar(string s, char c)
        {
            return System.Text.RegularExpressions.Regex.Replace(s, "[" + c + "]", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
    }
}
