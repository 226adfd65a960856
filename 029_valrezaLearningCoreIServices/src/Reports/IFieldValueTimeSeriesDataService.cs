using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Reports
{
    /// <summary>
    /// Service for writing <see cref="valreza.Learning.Domain.Entities.Reports.TimeSeries.FieldValueTimeSeriesData"/> data.
    /// </summary>
    public interface IFieldValueTimeSeriesDataService : IService
    {
        /// <summary>
        /// Writes the time series values of a document to database.
        /// </summary>
        /// <param name="container"><see cref="RecognitionContainer"/> with values to write.</param>
        /// <param name="CreationSource">Source that specifies where <see cref="IFieldValueTimeSeriesDataService"/> is used.</param>
        /// <param name="useNewVersion">If true(default) the V2 of this method is used.</param>
        void WriteFieldValueTimeSeriesData(RecognitionContainer container, string CreationSource, bool useNewVersion = true);

        /// <summary>
        /// Writes the time series values of a document from <see cref="valreza.Workflow.Core.DocumentContainer"/> to database.
        /// </summary>
        /// <param name="container"><see cref="valreza.Workflow.Core.DocumentContainer"/> with values to write.</param>
        /// <param name="creationSource">Source that specifies where <see cref="IFieldValueTimeSeriesDataService"/> is used.</param>
        /// <param name="isReference">If true <see cref="DocumentContainer.WriteValuesToDatabase"/> is called with argument archive id ""</param>
        /// <param name="useNewVersion">If true(default) the V2 of this method is used.</param>
        void WriteFieldValueTimeSeriesData(DocumentContainer container, string creationSource, bool isReference, string archiveId = "", bool useNewVersion = true);
    }
}
