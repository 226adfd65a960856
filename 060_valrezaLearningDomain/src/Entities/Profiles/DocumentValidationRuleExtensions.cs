
namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// Sets the operator of a rule while it is built:
    /// rule.AddFieldToCheck(a).AddFieldToCheck(b).LogicalFieldOperator(LogicalOperator.Or).
    /// </summary>
    public static class DocumentValidationRuleExtensions
    {
        public static DocumentValidationRule LogicalFieldOperator(this DocumentValidationRule rule, LogicalOperator logicalOperator)
        {
            rule.LogicalFieldOperator = logicalOperator;
            return rule;
        }
    }
}
