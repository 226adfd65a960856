/*
 * Holds options whose defaults are no state filter and reading both header and line items.
 */
namespace valreza.Validation.Core.Input
{
    public class FactualCheckTextBuilderConfig
    {
        public string StateToFilter { get; set; } = null;
        public bool ReadHeader { get; set; } = true;
        public bool ReadLineItems { get; set; } = true;

    }
}
