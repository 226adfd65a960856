/*
 * Marks line-item cells as Valid or Invalid by testing their text against each configured
 * structure's FormatRegexes, where a match counts as a bad format.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition.LineItems
{
	[Serializable]
	public class RegexValidator : LineItemValidatorBase
	{

		public override string ToString()
		{
			return "Validate rows with regexes";
		}

		public override void Validate(valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable table)
		{
			if (base.Structures != null)
			{
				foreach (LineItemStructureConfiguration structure in base.Structures)
				{
					// Decimal, Date, Int and Hidden structures are skipped, and a structure whose
					// Fieldname has no column in the table is ignored.
					if (structure.Fieldtype != valreza.AF.Common.Recognition.FieldType.Decimal && structure.Fieldtype != valreza.AF.Common.Recognition.FieldType.Date && structure.Fieldtype != valreza.AF.Common.Recognition.FieldType.Int && structure.Fieldtype != valreza.AF.Common.Recognition.FieldType.Hidden)
					{
						LineItemDataColumn item = table.Columns[structure.Fieldname];
						if (item != null)
						{
							foreach (LineItemDataCell linkedDataCell in item.LinkedDataCells)
							{
								// A cell counts as matched when either its own text or its linked
								// OCR item's text matches one of the regexes.
								if (linkedDataCell.Text.IsMatch(structure.FormatRegexes, System.Text.RegularExpressions.RegexOptions.None) || (linkedDataCell.LinkedOcrItem != null && linkedDataCell.LinkedOcrItem.Text.IsMatch(structure.FormatRegexes, System.Text.RegularExpressions.RegexOptions.None)))
								{
									// For DecimalWithoutZero, a match invalidates the cell only
									// when its row cannot calculate a price and the column is not
									// TotalPrice; otherwise the cell's validity is left as it was.
									if (structure.Fieldtype == valreza.AF.Common.Recognition.FieldType.DecimalWithoutZero)
									{
										if (!linkedDataCell.ParentRow.PriceCalculationPossible && item.ColumnName != "TotalPrice")
										{
											linkedDataCell.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Invalid, valreza.CaptureThis.Common.Recognition.ValiditySource.RowContentRegex, valreza.CaptureThis.Common.Recognition.MatchingValidity.None, null);
										}
									}
									else if (structure.Fieldtype != valreza.AF.Common.Recognition.FieldType.DecimalWithoutZero)
									{
										linkedDataCell.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Invalid, valreza.CaptureThis.Common.Recognition.ValiditySource.RowContentRegex, valreza.CaptureThis.Common.Recognition.MatchingValidity.None, null);
									}
								}
								else
								{
									// A cell that matches none of the regexes is marked Valid.
									linkedDataCell.Validity = new valreza.CaptureThis.Common.Recognition.ValidityContainer(valreza.CaptureThis.Common.Recognition.ValidityState.Valid, valreza.CaptureThis.Common.Recognition.ValiditySource.RowContentRegex, valreza.CaptureThis.Common.Recognition.MatchingValidity.None, null);
								}
							}
						}
					}
				}
			}
		}

		public RegexValidator()
		{
		}
	}
}
