/*
 * Maps the internal name of a lookup table to the business rule it feeds, called as an extension
 * method on strings.
 */
namespace valreza.FieldDefinitions
{
	public static class BusinessRuleHelper
	{
		public static BusinessRule GetBusinessRule(this string internalNameOfLookupTable)
		{
			// Matching is exact and case-sensitive; a null, differently cased or unknown name
			// falls to default and yields BusinessRule.None.
			switch (internalNameOfLookupTable)
			{
				case "Sender":
					return BusinessRule.Sender;
				case "Receiver":
					return BusinessRule.Receiver;
				case "Doctype":
					return BusinessRule.DocumentCategorization;
				case "TableAndLineCategories":
					return BusinessRule.LineCategorization;
				case "FormalCheck":
					return BusinessRule.FormalCheck;
				case "FactualCheck":
					return BusinessRule.FactualCheck;
				case "Accounting":
					return BusinessRule.Accounting;
				// The table name differs from the rule name here: "ApprovalWorkflow" yields
				// Distribution.
				case "ApprovalWorkflow":
					return BusinessRule.Distribution;
				case "UserAssignment":
					return BusinessRule.UserAssignment;
				case "BankData":
					return BusinessRule.BankData;
				case "ControlledPrice":
					return BusinessRule.ControlledPrice;
				case "Export":
					return BusinessRule.Export;
				default:
					return BusinessRule.None;
			}
		}
	}
}
