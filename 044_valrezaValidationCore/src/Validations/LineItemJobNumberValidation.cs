/*
 * Checks the job numbers of invoice line items. Rows are grouped by their JobNumber value, and
 * JobNoCheckHelper checks each group using the sender numbers, the currency and the group's net
 * total. The resulting validity and status are applied to every row of the group, and the document
 * status is then derived from the rows. The check is skipped when the job number status is already
 * OK for a non-empty RTF table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Validation.Core.Input;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Validations;
using valreza.CaptureThis.Common.Validations.Attachments;
using valreza.Validation.IRepositories;
using valreza.Validation.Core.Properties;

namespace valreza.Validation.Core.Validations
{
    public class LineItemJobNumberValidation: JobPositionValidationBase
    {
        public LineItemJobNumberValidation()
        {
            Name = "LineItemJobNumberValidation";
        }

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

		if (InternalNameCheckStatusMapper.IsOK(container.JobNumberCheckStatus.Value) && table.RecognitionSource == RecognitionSource.RTF && table.Rows.Any())
		{
			return false;
		}

		var valueRowRowsDict = new Dictionary<IValueRow, List<ValidationInputRow>>();

		foreach (var resultRow in table.Rows)
		{
		    // Unlike the delivery check, rows without a job number are not grouped and keep their
		    // fields untouched.
		    var vRow = resultRow.JobNumber.Value;

		    if (vRow != null)
		    {
			    if (!valueRowRowsDict.ContainsKey(vRow))
			    {
				    valueRowRowsDict[vRow] = new List<ValidationInputRow>();
			    }

			    valueRowRowsDict[vRow].Add(resultRow);
		    }
		}

		var checker = new JobNoCheckHelper();

		foreach (var pair in valueRowRowsDict)
		{
		    var orderNo = new ValidationInputField<IValueRow>("JobNumber", pair.Key, false, table.RecognitionSource);
		    var jobNoCheckStatus = new ValidationInputField<string>("JobNumberCheckStatus", "NUMBER_EMPTY", false, table.RecognitionSource);
		    // The group's net total, with nulls skipped by Sum, is passed as both amount arguments
		    // of the helper.
		    ValidationInputField<decimal?> totalBruttoPrice = new ValidationInputField<decimal?>("TotalPriceNet", pair.Value.Sum(x => x.TotalPriceNetAfterDiscount.Value), false, table.RecognitionSource);

		    checker.CheckJobNo(orderNo, container.SenderNo, container.SenderNo2, jobNoCheckStatus, totalBruttoPrice, totalBruttoPrice, container.Currency, Config);
		    
		    foreach (var row in pair.Value)
		    {
			    row.JobNumber.Validity = orderNo.Validity.Copy();
			    row.JobNumber.CalculatedValue = orderNo.CalculatedValue;
                row.JobNumberCheckStatus = jobNoCheckStatus.DeepCopy();
		    }
		}
		// Runs after every group has been applied to its rows, so the document status reflects all
		// groups.
		SetJobNoCheckStatusForDocumentByRows(container, table);
		
		// Returns true whenever the early exit did not apply, whatever the helper decided.
		return true;
	}
    }
}
