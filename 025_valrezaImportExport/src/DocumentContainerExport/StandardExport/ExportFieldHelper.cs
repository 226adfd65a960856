using Ninject;


using valreza.AF.Common;
using valreza.AF.Common.CSVImportExport;

using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;

using valreza.Workflow.Core;
namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    #region ExportFieldHelper

    /// <summary>
    /// Since Export File Processing Services per milestone are getting dependecy injection, which will clash and forbid us to overwrite our export functionality
    /// with the correct root project - we have to introduce a service which can be instantiated by these Export Classes.
    /// </summary>
    public static class ExportFieldHelper
    {
        /// <summary>
        /// Convenience overload for callers that do not need the recognition source. The source is
        /// still computed, then discarded.
        /// </summary>
        public static object GetCellOrFieldValue(
            DocumentContainer cont,
            LineItemDataRow row,
            CSVImportExportField csvConfigForField,
            string columnOrFieldName,
            bool createValuesByType = true)
        {
            // This variable exists only to satisfy the out parameter of the full overload.
            RecognitionSource source;
            return GetCellOrFieldValue(cont, row, csvConfigForField, columnOrFieldName, createValuesByType, out source);
        }

        /// <summary>
        /// The get cell or field value.
        /// </summary>
        /// <param name="cont">
        /// The cont.
        /// </param>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <param name="csvConfigForField">
        /// The csvConfigForField.
        /// </param>
        /// <param name="columnOrFieldName">
        /// The column or field name.
        /// </param>
        /// <param name="createValuesByType">
        /// The create values by type.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public static object GetCellOrFieldValue(
            DocumentContainer cont,
            LineItemDataRow row,
            CSVImportExportField csvConfigForField,
            string columnOrFieldName,
            bool createValuesByType,
            out RecognitionSource source)
        {
            // The kernel is resolved at call time rather than injected, because callers of this
            // static helper cannot receive dependencies. Ninject throws if no IProfileService is
            // bound.
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // The default profile is always used, not the profile of the running export. Any
            // setting read through this helper therefore comes from the default profile.
            Profile profile = profileService.GetDefaultProfile();
            // A new service instance is created on every call, so no state carries over between
            // values. Each call also repeats the profile lookup.
            var exportHelperService = new ExportFieldHelperService(profile, cont);
            // All value resolution is delegated to the service. The container is passed to both
            // the constructor and the method.
            var result = exportHelperService.GetCellOrFieldValue(cont, row, csvConfigForField, columnOrFieldName, createValuesByType, out source);
            return result;
        }

    }
    #endregion
}
