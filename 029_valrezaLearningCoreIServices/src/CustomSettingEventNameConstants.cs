/*
 * Holds three event names as public static strings, each equal to its field name.
 */
namespace valreza.Learning.Core.IServices
{
    public static class CustomSettingEventNameConstants
    {
        public static string PostRecognition = "PostRecognition";
        public static string PreDocumentLoading = "PreDocumentLoading";
        public static string PreExport = "PreExport";
    }
}
