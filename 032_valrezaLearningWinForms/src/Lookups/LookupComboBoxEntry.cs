/*
 * Pairs a RuleConditionEntry with a group name and display text to serve as a combo box item.
 * ToString returns Display, so a list that renders items through ToString shows that text.
 */
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Rules;

namespace valreza.Learning.WinForms.Lookups
{
    internal class LookupComboBoxEntry
    {
        public string Group { get; set; }
        public RuleConditionEntry Value { get; set; }

        public string Display { get; set; }

        public LookupComboBoxEntry()
        {

        }

        public LookupComboBoxEntry(string group, RuleConditionEntry value, string display)
        {
            this.Group = group;
            this.Value = value;
            this.Display = display;
        }

        public override string ToString()
        {
            return this.Display;
        }
    }
}
