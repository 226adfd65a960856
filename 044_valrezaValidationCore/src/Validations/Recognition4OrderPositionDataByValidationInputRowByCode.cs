using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Domain.Validation.FactualCheck;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Validation.Core.Validations
{
    /// <summary>
    /// Finds the order position for one recognized row through a cascade of passes, from the
    /// strictest criteria to the loosest. The first pass that yields a position ends the search.
    /// Each pass records the row fields it relied on and marks some of them SafeByDatabase. The
    /// collected fields come back through an out parameter.
    /// </summary>
    [Obsolete("use Recognition4OrderPositionDataByValidationInputRow")]
    public class Recognition4OrderPositionDataByValidationInputRowByCode : Recognition4OrderPositionDataByValidationInputRowBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Recognition4OrderPositionDataByValidationInputRowByCode));

        /// <summary>
        /// Returns null when no pass yields a position; matchedValuesOut is assigned in every case.
        /// </summary>
        public OrderPositionData GetOrderPositionDataByValidationInputRow(List<OrderPositionData> orderPositions, ValidationInputRow recognizedRow, out MatchedValueContainer matchedValuesOut)
        {
            // One container is shared by every pass. IsArticelNumberMatch adds fields while it
            // evaluates each candidate, so the container can hold fields from candidates or passes
            // that were not chosen in the end.
            MatchedValueContainer matchedValues = new MatchedValueContainer();
            OrderPositionData result = null;

            if (result == null)
            {
                // Pass 1 needs the position number, an article number and the quantity to agree.
                // With &&, the article check runs only on candidates whose position number is
                // equal.
                result = orderPositions.SingleOrDefaultSilent(x =>
                    x.OrderPositionNumber == recognizedRow.OrderPositionNumber.Value &&
                    IsArticelNumberMatch(x, recognizedRow, matchedValues) &&
                    IsDecimalMatch(x.Quantity, recognizedRow.Quantity.Value)
                    );

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.OrderPositionNumber);
                    matchedValues.Add(recognizedRow.Quantity);
                    // The quantity comparison is what marks Count as safe here.
                    recognizedRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (result == null)
            {
                // Pass 2 drops quantity from the criteria; Count is still marked safe afterwards
                // if the chosen position's quantity happens to be equal.
                result = orderPositions.SingleOrDefaultSilent(x =>
                    x.OrderPositionNumber == recognizedRow.OrderPositionNumber.Value &&
                    IsArticelNumberMatch(x, recognizedRow, matchedValues)
                    );

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.OrderPositionNumber);
                    if (IsDecimalMatch(result.Quantity, recognizedRow.Quantity.Value))
                    {
                        recognizedRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                    }
                }
            }

            if (result == null)
            {
                // Pass 3 no longer uses the position number and instead needs the article number,
                // the quantity and a unit price equal to SinglePriceNetAfterDiscount.
                result = orderPositions.SingleOrDefaultSilent(x =>
                    IsArticelNumberMatch(x, recognizedRow, matchedValues) &&
                    IsDecimalMatch(x.Quantity, recognizedRow.Quantity.Value) &&
                    IsDecimalMatch(x.UnitPrice, recognizedRow.SinglePriceNetAfterDiscount.Value)
                    );

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.Quantity);
                    matchedValues.Add(recognizedRow.SinglePriceNetAfterDiscount);
                    recognizedRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                    recognizedRow.SinglePriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (result == null)
            {
                // Pass 4 needs the article number and unit price only.
                result = orderPositions.SingleOrDefaultSilent(x =>
                    IsArticelNumberMatch(x, recognizedRow, matchedValues) &&
                    IsDecimalMatch(x.UnitPrice, recognizedRow.SinglePriceNetAfterDiscount.Value)
                    );

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.SinglePriceNetAfterDiscount);
                    recognizedRow.SinglePriceNetAfterDiscount.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (result == null)
            {
                // Pass 5 needs the article number and quantity only.
                result = orderPositions.SingleOrDefaultSilent(x =>
                    IsArticelNumberMatch(x, recognizedRow, matchedValues) &&
                    IsDecimalMatch(x.Quantity, recognizedRow.Quantity.Value)
                    );

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.Quantity);
                    recognizedRow.Count.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            if (result == null)
            {
                // Pass 6 needs the article number alone. It adds nothing beyond the field
                // IsArticelNumberMatch records and only logs the match.
                result = orderPositions.SingleOrDefaultSilent(x => IsArticelNumberMatch(x, recognizedRow, matchedValues));

                if (result != null)
                {
                    _log.InfoFormat("Row {0} matched by Article No", result.OrderPositionId);
                }
            }

            if (result == null)
            {
                // Pass 7 needs exact normalized description equality and makes no use of article
                // numbers.
                result = orderPositions.SingleOrDefaultSilent(x => IsDescriptionMatch(recognizedRow, x));

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.Description);
                    _log.InfoFormat("Row {0} matched by Description", result.OrderPositionId);
                }

            }

            if (result == null)
            {
                // Pass 8 looks for an article number inside the description or posting text. Only
                // Description is recorded, even when the hit came from the posting text.
                result = orderPositions.SingleOrDefaultSilent(x => DescriptionContainsArticleNo(recognizedRow, x));

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.Description);
                    _log.InfoFormat("Row {0} matched by DescriptionContainsArticleNo", result.OrderPositionId);
                }
            }

            if (result == null)
            {
                // Last resort: the row's OrderPositionNumber is compared with the position's
                // OrderPositionId, not its OrderPositionNumber, and on a hit the row's position
                // number is marked safe.
                result = orderPositions.SingleOrDefaultSilent(x => x.OrderPositionId == recognizedRow.OrderPositionNumber.Value);

                if (result != null)
                {
                    matchedValues.Add(recognizedRow.OrderPositionNumber);
                    _log.InfoFormat("Row {0} matched by PositionNumber", result.OrderPositionId);
                    recognizedRow.OrderPositionNumber.Validity = CaptureThis.Common.Recognition.ValidityContainer.SafeByDatabase;
                }
            }

            matchedValuesOut = matchedValues;

            return result;
        }
    }
}
