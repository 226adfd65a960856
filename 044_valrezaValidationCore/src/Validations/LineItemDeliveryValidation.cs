/*
 * Runs the delivery-note check for each delivery note referenced in the invoice line items.
 * Validate skips the run when the document's delivery status is already OK for a non-empty RTF
 * table. Otherwise it groups rows by DeliveryNoteNumber and, for each group, builds an order
 * number, totals and a status field, passes them to DeliveryCheckHelper and applies the outcome to
 * every row of the group. The packaging-and-delivery config switch is narrowed to single-group
 * documents while the checks run and restored afterwards, and the document status is then derived
 * from the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Validation.Core.Input;
using valreza.CaptureThis.Common.Recognition;
using System.ComponentModel;
using valreza.CaptureThis.Common.Validations.Attachments;
using valreza.Validation.IRepositories;
using valreza.Validation.Core.Properties;
using valreza.Learning.Domain.ValueObjects.ValueLists;
namespace valreza.Validation.Core.Validations
{
    public class LineItemDeliveryValidation: DeliveryPositionValidationBase
    {
        public LineItemDeliveryValidation()
        {
            Name = "LineItemDeliveryValidation";
        }

        /// <summary>
        /// Goes ahead only with an initialized repository and an invoice line-item table holding at
        /// least one row.
        /// </summary>
        protected override bool PreValidationCheck(ValidationInputContainer container)
	    {
            if (Config.ValidationRepository == null || !Config.ValidationRepository.Initialized)
            {
                return false;
            }
		    var x = container.GetLineItemTable("Invoice Line Items");
            if (x == null || x.Rows.Count <= 0)
		    {
			    return false;
		    }
		    return true;
	    }

        protected override bool Validate(ValidationInputContainer container)
	    {
            var table = container.GetLineItemTable("Invoice Line Items");

		    if (InternalNameCheckStatusMapper.IsOK(container.DeliveryCheckStatus.Value) && table.RecognitionSource == RecognitionSource.RTF && table.Rows.Any())
		    {
			    return false;
		    }

		var valueRowRowsDict = new Dictionary<IValueRow, List<ValidationInputRow>>();
		bool dontUseRecognitionPrices = !Config.CheckPackagingAndDeliveryNetVsDataFromERP;

		foreach (var resultRow in table.Rows)
		{
			//packaging delivery must not be taken into consideration
			if (dontUseRecognitionPrices)
			{
				//here not only amount of good should be as article
				//if is neither from delivery nor empty also not of amount of good category, don't fill the table
				if (!String.IsNullOrWhiteSpace(resultRow.Category.Value) && (resultRow.Category.Value != "AmountOfGoods"))
				{
					continue;
				}
			}
			IValueRow vRow = resultRow.DeliveryNoteNumber.Value;

            // A row without a delivery note number is keyed by a dummy value built from an empty
            // string, so it still takes part in the check instead of being dropped.
            if (vRow == null)
			{
			    vRow = ValueRow.CreateDummy(String.Empty);
			}

		    if (vRow != null)
		    {
			    if (!valueRowRowsDict.ContainsKey(vRow))
			    {
				    valueRowRowsDict[vRow] = new List<ValidationInputRow>();
			    }

			    valueRowRowsDict[vRow].Add(resultRow);
		    }
		}
		if (valueRowRowsDict.Any())
		{
			var checker = new DeliveryCheckHelper();
			// While the groups are checked, the helper sees the switch on only if it was on and
			// there is exactly one delivery note group. The line after the loop sets it back to
			// its earlier value.
			Config.CheckPackagingAndDeliveryNetVsDataFromERP = !dontUseRecognitionPrices && valueRowRowsDict.Count == 1;
			foreach (var pair in valueRowRowsDict)
			{
				ValidationInputField<IValueRow> orderNo = GetOrderNo(container, pair, table);
				var deliveryNoteNumber = new ValidationInputField<IValueRow>("DeliveryNoteNumber", pair.Key, false, table.RecognitionSource);
				var deliveryCheckStatus = new ValidationInputField<string>("DeliveryNoteCheckStatus", "NUMBER_EMPTY", false, table.RecognitionSource);
				// Sum skips null totals. For example, rows of 100 (AmountOfGoods), 20 (packaging)
				// and 30 (blank category) give a total of 150 and a cost of goods of 130. With the
				// switch off, the packaging row was already excluded, so both are 130.
				ValidationInputField<decimal?> totalBruttoPrice = new ValidationInputField<decimal?>("TotalPriceNet", pair.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value), false, table.RecognitionSource);
				ValidationInputField<decimal?> costOfGoodsNet = new ValidationInputField<decimal?>("CostOfGoodsNet", pair.Value.Where(x => String.IsNullOrWhiteSpace(x.Category.Value) || (x.Category.Value=="AmountOfGoods")).Sum(x => x.TotalPriceNetAfterDiscount.Value), false, table.RecognitionSource);
				checker.CheckDeliveryData(container, deliveryNoteNumber, orderNo, deliveryCheckStatus, totalBruttoPrice, costOfGoodsNet, Config);
				foreach (var row in pair.Value)
				{
					// Each row receives the result of Copy() and DeepCopy() rather than the
					// group's field itself.
					row.DeliveryNoteNumber.Validity = deliveryNoteNumber.Validity.Copy();
					row.DeliveryNoteNumber.CalculatedValue = deliveryNoteNumber.CalculatedValue;
					row.DeliveryCheckStatus = deliveryCheckStatus.DeepCopy();
				}
			}
			Config.CheckPackagingAndDeliveryNetVsDataFromERP = !dontUseRecognitionPrices;
			SetDeliveryCheckStatusForDocumentByRows(container, table);
		}
		// Returns true whenever the early exit did not apply, whatever the helper decided.
		return true;
	}

	    /// <summary>
	    /// Takes the order number from the first row of the group with a non-empty OrderNo, and
	    /// falls back to the container's OrderNo when no row has one.
	    /// </summary>
	    private static ValidationInputField<IValueRow> GetOrderNo(ValidationInputContainer container, KeyValuePair<IValueRow, List<ValidationInputRow>> keyValuePair, ValidationInputTable validationInputTable)
	    {
            var rowsWithOrderNo = keyValuePair.Value.Where(x => !x.OrderNo.ValueIsEmpty);
			//takeover orderNo from container if no value is found in lineitem table
	        IValueRow orderNoFromRows = container.OrderNo.Value;
	        if (rowsWithOrderNo.Any())
	        {
	            orderNoFromRows = rowsWithOrderNo.FirstOrDefault().OrderNo.Value;
	        }
            ValidationInputField<IValueRow> orderNo = new ValidationInputField<IValueRow>("OrderNo", orderNoFromRows, false, validationInputTable.RecognitionSource);
		    return orderNo;
	    }
    }
}
