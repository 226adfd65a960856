/*
 * Fluent helpers that change a rule in place and return the same instance, so calls can be
 * chained.
 */
using valreza.CaptureThis.Common.Recognition.CI;

namespace valreza.CaptureThis.Common
{
	public static class Ustg14RuleExtension
	{
		public static UStG14Rule AddFieldToCheck(this UStG14Rule rule, string internalNameOfField)
		{
			// Goes through the lazy Fields getter, and duplicate names are simply appended again.
			rule.Fields.Add(internalNameOfField);
			return rule;
		}

		public static UStG14Rule LogicalFieldOperator(this UStG14Rule rule, LogicalOperator logicalFieldOperator)
		{
			rule.LogicalFieldOperator = logicalFieldOperator;
			return rule;
		}
	}
}
