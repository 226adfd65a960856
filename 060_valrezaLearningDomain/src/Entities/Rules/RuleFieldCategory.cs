/*
 * Pairs the name of a rule field category with its CategoryTypes value.
 */
namespace valreza.Learning.Domain.Entities.Rules
{
    public class RuleFieldCategory
    {
        public string Name { get; set; }

        public CategoryTypes Type { get; set; }
    }
}
