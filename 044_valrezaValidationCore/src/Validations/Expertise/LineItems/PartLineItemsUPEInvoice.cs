namespace valreza.Validation.Core.Validations.Expertise.LineItems
{
    using System.Collections.Generic;
    using AF.Common.Extensions;
    using CaptureThis.Common.Recognition;
    using valreza.Validation.Core.Input;
    using Learning.Domain.Validation;
    using Learning.Domain.Validation.FactualCheck;
    using valreza.Validation.IRepositories;
    using System.Linq;

    /// <summary>
    /// Validated the UPE
    /// </summary>
    public class PartLineItemsUPEInvoice : ValidationBase
    {
        /// <summary>
        /// Parttable container
        /// </summary>
        private ValidationInputTable _partTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="PartLineItemsUPEInvoice"/> class.
        /// </summary>
        public PartLineItemsUPEInvoice()
        {
            Name = nameof(PartLineItemsUPEInvoice);
        }

        /// <summary>
        /// Preconditions: Necessary repository randomly selected by case! There also must be a table and containing rows.
        /// </summary>
        /// <param name="container">inputdata</param>
        /// <returns>True is the precondition fallbacks (/checks) are fullfilled (/passed)</returns>
        [PreConditionDescription("[_partTable]")]
        protected override bool PreValidationCheck(ValidationInputContainer container)
        {

            _partTable = container.GetLineItemTable("Invoice Line Items");
            // The check needs line items and a manufacturer, because the manufacturer selects the
            // price table.
            if (_partTable.Equals(ValidationInputTable.Empty)
               || _partTable.Rows.Count <= 0
               || string.IsNullOrWhiteSpace(container.Manufacturer.Value))
            {
                return false;
            }

            // Without an initialized repository no list prices can be looked up.
            if (ValidationRepository == null || !ValidationRepository.Initialized)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The general validation rule function. Under the hood the element state settings by the validation rule state is done.
        /// </summary>
        /// <param name="container">validation relevant dataholder</param>
        [ValidationDescription("?")]
        [CellExampleHeadlineDescription("?")]
        [CellExampleDescription("[SAFE] ; [WRONG]")]
        protected override bool Validate(ValidationInputContainer container)
        {
            var result = false;

            var data = this.GetPartDataFromTable();

            // The whole calculation runs only when at least three distinct part numbers remain
            // after filtering; otherwise the result stays false and only the validity below is
            // adjusted.
            if (data.Select(v => v.PartNumber).Distinct().Count() >= 3)
            {
                FillDatabasePrices(data, container);
                CalculateRowUPEs(data);
                CalculateTotalUPE(data, container);

                if (!container.CalculatedUPE.IsEmpty)
                {
                    result = true;
                }
            }

            // A calculated markup at or below DeclinedByPoorQuality, including one never filled
            // here, is marked declined by the field rule.
            if (container.CalculatedUPE.Validity.State <= ValidityState.Unsafe)
            {
                container.CalculatedUPE.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.Calculation);
            }
            // Set for correction table
            container.CalculatedUPE.ValueChanged = true;

            return result;
        }

        /// <summary>
        /// Fills the parts with PartPrice (PartPartPrice by database if exist)
        /// </summary>
        /// <param name="partData">partdata to update</param>
        /// <param name="container">general data</param>
        private void FillDatabasePrices(List<UPECalculationPartContainer> partData, ValidationInputContainer container)
        {
            // get part price base table from manufacturer
            var manufacturer = container.Manufacturer.Value;
            // MINI parts are priced from the BMW table.
            if (manufacturer == "MINI")
            {
                manufacturer = "BMW";
            }

            var partPriceTable = ValidationRepository.GetManufacturerPartTable(manufacturer);

            // When no table exists or it is inactive, no list prices are filled and every row is
            // skipped by the markup calculation.
            if (!string.IsNullOrWhiteSpace(partPriceTable))
            {
                if (ValidationRepository.PartTableIsActive(partPriceTable))
                {
                    // normalize partNo
                    foreach (var part in partData)
                    {
                        // normalize partNo depends of best practice studie
                        part.PartNumber = NormalizePartNo(partPriceTable, part.PartNumber);
                    }

                    // Part numbers are normalized first so they match the format of the price
                    // table.
                    ValidationRepository.FillPartPrices(partData, partPriceTable);
                }
            }
        }

        /// <summary>
        /// Calculate UPEs per row
        /// </summary>
        /// <param name="partData">partData</param>
        private void CalculateRowUPEs(IEnumerable<UPECalculationPartContainer> partData)
        {
            foreach (var data in partData)
            {
                if (data.PartPrice > decimal.Zero && data.PartPriceFromDatabase is { } upeFromPriceTable && upeFromPriceTable > decimal.Zero)
                {
                    var diff = data.PartPrice - upeFromPriceTable;
                    // Markup percentage relative to the list price, e.g. invoiced 110 against a
                    // list price of 100 gives (110 - 100) / 100 * 100 = 10.
                    var upe = (diff / upeFromPriceTable * 100).Round();
                    // Percentages outside 3 to 25 leave the row's UPE unset, so such rows never
                    // count toward the invoice markup.
                    if (upe >= 3 && upe <= 25)
                    {
                        data.UPE = upe;
                        // First throws if no table row has this RowId; the part data is built from
                        // the same table, so a match is expected.
                        var resultRow = _partTable.Rows.First(v => v.RowId.Equals(data.RowId));
                        resultRow.UPE.Value = upe;
                        resultRow.UPE.CalculatedValue = upe;
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the total UPEs
        /// </summary>
        /// <param name="partData">partData</param>
        /// <param name="container">dataholder</param>
        private void CalculateTotalUPE(List<UPECalculationPartContainer> partData, ValidationInputContainer container)
        {
            var groupedPos = partData.Where(v => v.UPE.HasValue).GroupBy(v => v.UPE);
            var result = new List<decimal>();
            foreach (var pos in groupedPos)
            {
                // The share is taken over all part lines, including those without a UPE, e.g. 3 of
                // 5 lines sharing 10 gives 0.6 and qualifies.
                var quote = (decimal)pos.Count() / partData.Count;
                if (quote >= 0.6M)
                {
                    // A group needs at least three lines as well, so with two lines in total no
                    // markup is ever derived even at a 100% share.
                    if (pos.Count() < 3 || !pos.Key.HasValue)
                    {
                        continue;
                    }

                    // Add UPE wich has a quote equal to or greater than 60% and a count greater than 2
                    result.Add(pos.Key.Value);
                }
            }

            // The calculated markup is set only when exactly one value qualifies; with none or
            // several, CalculatedUPE is left untouched.
            if (result.Count == 1)
            {
                container.CalculatedUPE.Value = result[0];
                container.CalculatedUPE.CalculatedValue = result[0];
                container.CalculatedUPE.Validity = new ValidityContainer(ValidityState.Safe, ValiditySource.Calculation);

                // Only an exact match between the stated and the derived markup upgrades both
                // fields to SafeByCalculation.
                if (!container.UPE.IsEmpty && container.UPE.Value.HasValue && container.UPE.Value.Value == result[0])
                {
                    // set valid
                    container.UPE.Validity = ValidityContainer.SafeByCalculation;
                    container.CalculatedUPE.Validity = ValidityContainer.SafeByCalculation;
                }
            }
        }

        /// <summary>
        /// Gets the list of UPECalculationPartContainers with valid information
        /// </summary>
        /// <returns>container list</returns>
        private List<UPECalculationPartContainer> GetPartDataFromTable()
        {
            var result = new List<UPECalculationPartContainer>();
            foreach (var dataRow in this._partTable.Rows)
            {
                if (string.IsNullOrWhiteSpace(dataRow.ArticleNumber.Value)
                    || dataRow.SinglePriceNetAfterDiscount.IsEmpty
                    || !dataRow.SinglePriceNetAfterDiscount.Value.HasValue)
                {
                    continue;
                }

                // Lines priced below 1 are left out, so they neither get a markup nor count toward
                // the share in the total.
                if (dataRow.SinglePriceNetAfterDiscount.Value.Value < decimal.One)
                {
                    continue;
                }

                result.Add(new UPECalculationPartContainer()
                {
                    PartNumber = dataRow.ArticleNumber.Value,
                    PartPrice = dataRow.SinglePriceNetAfterDiscount.Value.Value,
                    RowId = dataRow.RowId,
                });
            }

            return result;
        }

        /// <summary>
        /// Normalize partNo depends of best practice studie
        /// </summary>
        /// <param name="partTable">partPriceTable</param>
        /// <param name="articleNo">partNo</param>
        /// <returns>normalized partNo</returns>
        private string NormalizePartNo(string partTable, string articleNo)
        {
            if (!string.IsNullOrEmpty(partTable))
            {
                if (partTable == "Part_VW" ||
                    partTable == "Part_Skoda" ||
                    partTable == "Part_Seat")
                {
                    // replace if FKZ at the end
                    if (articleNo.ToUpper().EndsWith("FKZ"))
                    {
                        // Replace changes every FKZ in the number, not only the trailing one.
                        articleNo = articleNo.ToUpper().Replace("FKZ", "GRU");
                    }

                    return articleNo
                    .RemoveBlanks()
                    .RemoveChar('+')
                    .ToUpper()
                    .RemoveSpecialChars()
                    .TrimStart('0');
                }
                else if (partTable == "Part_Bradeto" ||
                        partTable == "Part_DaimlerChrysle")
                {
                    // These tables expect an "A" prefix; leading zeros are kept here, unlike the
                    // other tables.
                    return "A" +
                        articleNo
                        .RemoveBlanks()
                        .RemoveChar('+')
                        .ToUpper()
                        .RemoveSpecialChars();
                }
                else
                {
                    return articleNo
                    .RemoveBlanks()
                    .RemoveChar('+')
                    .ToUpper()
                    .RemoveSpecialChars()
                    .TrimStart('0');
                }
            }

            // With no table name the part number becomes null.
            return null;
        }

        private string RemoveChar(string s, char c)
        {
            return System.Text.RegularExpressions.Regex.Replace(s, "[" + c + "]", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
    }
}
