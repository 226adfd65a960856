/*
 * Holds two command name strings, each equal to its own field name, as static fields.
 */
namespace valreza.Completion
{
    public class ConstantCommandNames
    {
        public static string FillTaxWithPositionData = "FillTaxWithPositionData";
        public static string FillTaxWithERPPositionData = "FillTaxWithERPPositionData";

        public ConstantCommandNames() { }
    }
}
