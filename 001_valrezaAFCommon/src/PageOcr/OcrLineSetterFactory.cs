/*
 * Returns a new OcrLineSetterV2 as the IOcrLineSetter on every call.
 */
namespace valreza.AF.Common.PageOcr
{
    public static class OcrLineSetterFactory
    {
        public static IOcrLineSetter Create()
        {
            return new OcrLineSetterV2();
        }
    }
}
