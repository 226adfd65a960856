using System.Collections.Generic;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.WinForms.Lookups
{
    /// <summary>
    /// What a rule condition can check, as the condition drop-down offers it: its name and the
    /// operators it allows.
    /// </summary>
    public abstract class RuleConditionEntry
    {
        public string DisplayName { get; set; }

        public List<CheckType> ConditionOperators { get; set; } = new List<CheckType>();

        public abstract ConditionType ConditionType { get; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// A condition on the value of one field.
    /// </summary>
    public class FieldEntry : RuleConditionEntry
    {
        public Field Field { get; set; }

        public override ConditionType ConditionType => ConditionType.Field;
    }

    /// <summary>
    /// A condition on the doctype, over the doctype fields of the lookup table.
    /// </summary>
    public class DoctypeEntry : RuleConditionEntry
    {
        public DoctypeEntry()
        {
            DisplayName = "Dokumentart";
        }

        public List<Field> Fields { get; } = new List<Field>();

        public override ConditionType ConditionType => ConditionType.Doctype;
    }
}
