/*
 * Builds field-value time-series records for one processed document and hands them to a repository
 * in a single write. There are two public entry points. One reads a RecognitionContainer, is gated
 * by a profile setting, and takes either the classification doctype or the recognition/freeform
 * results. The other reads a DocumentContainer's field collection and can mark rows as reference
 * data. Both first add a page-count and a region-count metadata row from their GetMetadata
 * overload, then add field rows whose names may be remapped by MapFieldName, and finish with
 * Create. Any exception is logged and swallowed, so callers never see a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Reports;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Reports;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.Services.Reports
{
    /// <summary>
    /// ServiceBase supplies CreateUnitOfWork and RepositoryFactory, which Create uses to reach the
    /// repository.
    /// </summary>
    public class FieldValueTimeSeriesDataService : ServiceBase.ServiceBase, IFieldValueTimeSeriesDataService
    {
        #region Private Variables

        /// <summary>
        /// These two names label the metadata rows that AddMetadata writes next to real field rows
        /// under the same archive id and barcode.
        /// </summary>
        private const string FieldnameMetadataPageCount = "MetadataPageCount";
        private const string FieldnameMetadataReginonCount = "MetadataRegionCount";

        /// <summary>
        /// This is a single static logger shared by all instances; both write methods send caught
        /// exceptions here.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (FieldValueTimeSeriesDataService));
        /// <summary>
        /// Used only by the RecognitionContainer overload of GetMetadata to count trained regions.
        /// </summary>
        private readonly IFieldRegionRecognition _fieldRegionRecognition;

        /// <summary>
        /// Used to look up the "ReceiverRegion" field definition passed to the region recognizer.
        /// </summary>
        private readonly IFieldService _fieldService;

        /// <summary>
        /// Carries the two counts from a GetMetadata overload into AddMetadata, which turns them
        /// into string-valued rows.
        /// </summary>
        private class MetadataContainer
        {
            public int RegionsCount { get; set; }

            public int PageCount { get; set; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Both dependencies are required; a null argument throws ArgumentNullException before the
        /// service can be used.
        /// </summary>
        public FieldValueTimeSeriesDataService(IFieldRegionRecognition fieldRegionRecognition, IFieldService fieldService)
        {
            _fieldRegionRecognition = fieldRegionRecognition ?? throw new ArgumentNullException("fieldRegionRecognition");
            _fieldService = fieldService ?? throw new ArgumentNullException("fieldService");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The page count comes from the container's multi-page reader. The region count is the
        /// number of trained regions the recognizer returns for the "ReceiverRegion" field, which
        /// is looked up again on each call.
        /// </summary>
        private MetadataContainer GetMetadata(RecognitionContainer container)
        {
            MetadataContainer meta = new MetadataContainer();

            Field field = _fieldService.GetFieldByInternalName("ReceiverRegion");

            meta.PageCount = container.MultiPageResultReader.PageCount;
            meta.RegionsCount = _fieldRegionRecognition.GetTrainedRegionsForField(container, field).Count;

            return meta;
        }

        /// <summary>
        /// The region count here can only be 0 or 1: it is 1 when the "ReceiverRegion" result text
        /// has any non-whitespace character (e.g. "  " gives 0, "North" gives 1). The page count
        /// comes from the first document file's quick reader.
        /// </summary>
        private MetadataContainer GetMetadata(DocumentContainer container)
        {
            MetadataContainer meta = new MetadataContainer
                                     {
                                         PageCount = container.GetFirstDocumentFile().MultiPageResultReaderQuick.PageCount,
                                         RegionsCount = string.IsNullOrWhiteSpace(container.GetResultText("ReceiverRegion"))
                                                            ? 0
                                                            : 1
                                     };

            return meta;
        }

        #endregion

        #region Main Methods

        /// <summary>
        /// Rows are produced in this order: the two metadata rows, then either one classification
        /// row or rows for the recognition results. Everything is then written in one Create call.
        /// </summary>
        public void WriteFieldValueTimeSeriesData(RecognitionContainer container, string creationSource, bool useNewVersion = true)
        {
            // The setting defaults to false when the profile does not define it. In that case
            // nothing is built or written, and this is the only exit before the try block.
            bool exportFieldValues = container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.WRITEFIELDVALUETIMESERIESDATA, false);

            if (!exportFieldValues)
            {
                return;
            }

            // Create is the last step inside the try, so an exception at any earlier point means
            // nothing for this document is persisted.
            try
            {
                // Guid.Parse throws FormatException when ArchiveId is not a GUID string; the catch
                // below logs it.
                var fieldValueTimeSeriesData = new FieldValueTimeSeriesDataList(Guid.Parse(container.RecognitionDocument.ArchiveId),
                                                                                container.RecognitionDocument.GetBarcode(),
                                                                                creationSource);

                // Metadata is added before any field rows, so it always heads the list.
                AddMetadata(fieldValueTimeSeriesData, GetMetadata(container));

                // This is a suffix test on the caller-supplied source, e.g. "AutoClassification"
                // takes this branch. It is checked before the "Freeform" suffix, so classification
                // wins.
                bool forClassification = creationSource.EndsWith("Classification");

                if (forClassification)
                {
                    // Only two states are possible here: Safe when the doctype is valid, Invalid
                    // otherwise.
                    var validity = container.ClassificationResult.DocType.Valid ? ValidityState.Safe : ValidityState.Invalid;

                    // This produces exactly one row, named "Doctype". Its page is taken from the
                    // first page result, and First() throws on an empty PageResults, which the
                    // catch handles. RecognitionSource, ValiditySource and MatchingValidity are
                    // left unset on this row.
                    var fieldValueTimeSeriesDataSet = new FieldValueTimeSeriesData
                                                      {
                                                          ArchiveId
                                                              =
                                                              new Nullable<Guid>(fieldValueTimeSeriesData.ArchiveId),
                                                          Barcode = fieldValueTimeSeriesData.Barcode,
                                                          Value = container.ClassificationResult.DocType.DocType,
                                                          Region = "",
                                                          IsReference = false,
                                                          IsAlternative = false,
                                                          DateCreated = fieldValueTimeSeriesData.OverallDateTime,
                                                          FieldName = "Doctype",
                                                          Page = container.ClassificationResult.PageResults.First().Page,
                                                          InternalFieldName = "Doctype",
                                                          ValidityState = validity.ToString(),
                                                          CreationSource = fieldValueTimeSeriesData.CreationSource,
                                                          FieldSource = "Classification",
                                                      };

                    fieldValueTimeSeriesData.Add(fieldValueTimeSeriesDataSet);
                }

                else
                {
                    // A source ending in "Freeform" reads the freeform fields; any other source
                    // reads the main Results dictionary.
                    bool forFreeform = creationSource.EndsWith("Freeform");

                    // Starting with an empty dictionary means that when the chosen source is null
                    // or empty, the loop runs zero times and only the metadata rows are written.
                    Dictionary<string, RecognitionResult> dict = new Dictionary<string, RecognitionResult>();

                    if (forFreeform)
                    {
                        // The null-conditional operator covers a missing FreeFormResults object as
                        // well as a missing Fields dictionary.
                        if ((container.RecognitionDocument.FreeFormResults?.Fields)
                            != null && container.RecognitionDocument.FreeFormResults.Fields.Any())
                        {
                            dict = container.RecognitionDocument.FreeFormResults.Fields;
                        }
                    }
                    else
                    {
                        if (container.RecognitionDocument.Results != null
                            && container.RecognitionDocument.Results.Any())
                        {
                            dict = container.RecognitionDocument.Results;
                        }
                    }

                    // For each result: with no alternatives it writes one row from the result
                    // itself; with alternatives it writes one row per alternative and no row for
                    // the primary result. For example, a result with 3 alternatives yields 3 rows,
                    // all with IsAlternative true.
                    foreach (KeyValuePair<string, RecognitionResult> pair in dict)
                    {
                        if (pair.Value.AlternativeResults.Any() == false)
                        {
                            // Value prefers ExportValue when InternalValue is an IValueRow with a
                            // non-null ExportValue, and otherwise falls back to the result's Text.
                            var rec = new FieldValueTimeSeriesData
                                      {
                                          ArchiveId =
                                              new Nullable<Guid>(
                                                  fieldValueTimeSeriesData.ArchiveId),
                                          Barcode = fieldValueTimeSeriesData.Barcode,
                                          Value = (pair.Value.InternalValue as IValueRow)?.ExportValue
                                                  ?? pair.Value.Text,
                                          Region = pair.Value.Region.ToString(),
                                          IsReference = false,
                                          IsAlternative = false,
                                          DateCreated = fieldValueTimeSeriesData.OverallDateTime,
                                          FieldName =
                                              MapFieldName(pair.Value.FieldName, useNewVersion),
                                          Page = pair.Value.Page,
                                          InternalFieldName =
                                              MapFieldName(pair.Value.InternalNameOfField, useNewVersion),
                                          RecognitionSource = pair.Value.RecognitionSource.ToString(),
                                          ValiditySource = pair.Value.Validity.Source.ToString(),
                                          MatchingValidity = pair.Value.Validity.MatchingValidity.ToString(),
                                          ValidityState = pair.Value.Validity.State.ToString(),
                                          CreationSource = fieldValueTimeSeriesData.CreationSource,
                                          FieldSource = pair.Value.RecognitionSource.ToString()
                                      };

                            fieldValueTimeSeriesData.Add(rec);
                        }

                        //# write alternative results
                        if (pair.Value.AlternativeResults.Any())
                        {
                            foreach (RecognitionResult altResult in pair.Value.AlternativeResults)
                            {
                                // Value, region, page, names, RecognitionSource and validity come
                                // from the alternative. FieldSource, however, is taken from the
                                // parent result's RecognitionSource.
                                var rec = new FieldValueTimeSeriesData
                                          {
                                              ArchiveId =
                                                  new Nullable<Guid>(
                                                      fieldValueTimeSeriesData.ArchiveId),
                                              Barcode = fieldValueTimeSeriesData.Barcode,
                                              Value = (altResult.InternalValue as IValueRow)?.ExportValue
                                                      ?? altResult.Text,
                                              Region = altResult.Region.ToString(),
                                              IsReference = false,
                                              IsAlternative = true,
                                              DateCreated = fieldValueTimeSeriesData.OverallDateTime,
                                              FieldName =
                                                  MapFieldName(altResult.FieldName, useNewVersion),
                                              Page = altResult.Page,
                                              InternalFieldName =
                                                  MapFieldName(altResult.InternalNameOfField, useNewVersion),
                                              RecognitionSource = altResult.RecognitionSource.ToString(),
                                              ValiditySource = altResult.Validity.Source.ToString(),
                                              MatchingValidity = altResult.Validity.MatchingValidity.ToString(),
                                              ValidityState = altResult.Validity.State.ToString(),
                                              CreationSource = fieldValueTimeSeriesData.CreationSource,
                                              FieldSource = pair.Value.RecognitionSource.ToString()
                                          };

                                fieldValueTimeSeriesData.Add(rec);
                            }
                        }
                    }
                }


                // The list holds the metadata rows and all field rows, and it is passed as one
                // collection.
                Create(fieldValueTimeSeriesData);
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so the caller cannot tell whether the data was
                // written.
                log.Error(e.Message, e);
            }
        }

        // "Field names must not change, since this breaks long-term predictions and statistics."
        private string MapFieldName(string originalFieldName, bool useNewVersion)
        {
            // With useNewVersion true (the default), names pass through unchanged. With false,
            // both older and newer source names collapse to one legacy name.
            if (useNewVersion)
                return originalFieldName;

            // This string switch is case-sensitive. For example, "Kreis" and "AreaCode" both
            // become "CompanyOrganizationvalreZa4", while "kreis" or any unlisted name falls
            // through unchanged. A null name matches no case and is returned as null.
            switch (originalFieldName)
            {
                case "MandantNo":
                case "ExternalClientNumber":
                    return "CompanyOrganizationvalreZa3";
                case "Kreis":
                case "AreaCode":
                    return "CompanyOrganizationvalreZa4";
                case "Objekt":
                case "ObjectNumber":
                    return "CompanyOrganizationvalreZa5";
                case "RecCompany":
                    return "ReceiverCompany";
            }

            return originalFieldName;
        }

        private void Create(IEnumerable<FieldValueTimeSeriesData> fieldValueTimeSeriesData)
        {
            // An in-memory unit of work scopes the repository obtained from the factory, and it is
            // disposed once the write call returns.
            using (IUnitOfWork ouw = CreateUnitOfWork(UnitOfWorkType.InMemory, null))
            {
                var fieldValueTimeSeriesDataRepository =
                    RepositoryFactory.Get<IFieldValueTimeSeriesDataRepository>(ouw);

                // The repository receives the full enumerable of rows for the document in one
                // call.
                fieldValueTimeSeriesDataRepository.WriteFieldValueTimeSeriesData(fieldValueTimeSeriesData);
            }
        }

        /// <summary>
        /// Unlike the RecognitionContainer overload, this one has no profile-setting gate. When
        /// isReference is false, archiveId must be a GUID string: the default "" makes new Guid
        /// throw FormatException, which is logged, and nothing is written.
        /// </summary>
        public void WriteFieldValueTimeSeriesData(DocumentContainer container, string creationSource, bool isReference, string archiveId = "",
                                                  bool useNewVersion = true)
        {
            try
            {
                // Reference data is stored under Guid.Empty rather than a real archive id.
                var fieldValueTimeSeriesData = new FieldValueTimeSeriesDataList(isReference? Guid.Empty : new Guid(archiveId)
                                                                                                                               ,
                                                                                container.Barcode, creationSource);
                // AddMetadata always sets IsReference false, so the metadata rows are not marked
                // as reference even when isReference is true.
                AddMetadata(fieldValueTimeSeriesData, GetMetadata(container));

                // The same rule as the other overload applies here: one row per field without
                // alternatives, otherwise one row per alternative and none for the field itself.
                foreach (KeyValuePair<string, DocumentField> kvp in container.FieldCollection)
                {
                    DocumentField field = kvp.Value;
                    string fieldName = field.FieldName;

                    if (field.Alternatives.Any() == false)
                    {
                        // Value here is CompletionText; no export-value fallback is applied for
                        // DocumentField.
                        var valueSet = new FieldValueTimeSeriesData
                                       {
                                           ArchiveId = new Nullable<Guid>(fieldValueTimeSeriesData.ArchiveId),
                                           Barcode = fieldValueTimeSeriesData.Barcode,
                                           Value = field.CompletionText,
                                           Region = field.Region.ToString(),
                                           IsReference = isReference,
                                           IsAlternative = false,
                                           DateCreated = fieldValueTimeSeriesData.OverallDateTime,
                                           FieldName = MapFieldName(fieldName, useNewVersion),
                                           Page = field.Page,
                                           InternalFieldName = MapFieldName(field.InternalNameOfField, useNewVersion),
                                           RecognitionSource = field.RecognitionSource.ToString(),
                                           ValiditySource = field.Validity.Source.ToString(),
                                           MatchingValidity = field.Validity.MatchingValidity.ToString(),
                                           ValidityState = field.Validity.State.ToString(),
                                           CreationSource = fieldValueTimeSeriesData.CreationSource,
                                           FieldSource = field.RecognitionSource.ToString()
                                       };

                        fieldValueTimeSeriesData.Add(valueSet);
                    }
                    else
                    {
                        // Only Value, FieldName and InternalFieldName come from the alternative.
                        // Region, Page, RecognitionSource, validity and FieldSource are copied
                        // from the parent field.
                        foreach (DocumentField alternateField in field.Alternatives)
                        {
                            var valueSet = new FieldValueTimeSeriesData
                                           {
                                               ArchiveId =
                                                   new Nullable<Guid>(
                                                       fieldValueTimeSeriesData.ArchiveId),
                                               Barcode = fieldValueTimeSeriesData.Barcode,
                                               Value = alternateField.CompletionText,
                                               Region = field.Region.ToString(),
                                               IsReference = isReference,
                                               IsAlternative = true,
                                               DateCreated = fieldValueTimeSeriesData.OverallDateTime,
                                               FieldName =
                                                   MapFieldName(alternateField.FieldName, useNewVersion),
                                               Page = field.Page,
                                               InternalFieldName =
                                                   MapFieldName(alternateField.InternalNameOfField, useNewVersion),
                                               RecognitionSource = field.RecognitionSource.ToString(),
                                               ValiditySource = field.Validity.Source.ToString(),
                                               MatchingValidity = field.Validity.MatchingValidity.ToString(),
                                               ValidityState = field.Validity.State.ToString(),
                                               CreationSource = fieldValueTimeSeriesData.CreationSource,
                                               FieldSource = field.RecognitionSource.ToString()
                                           };

                            fieldValueTimeSeriesData.Add(valueSet);
                        }
                    }
                }

                // The whole list, metadata included, is written in one Create call, as in the
                // other overload.
                Create(fieldValueTimeSeriesData);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed here too, so this overload also never
                // reports failure to its caller.
                log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Appends two rows that share the list's archive id, barcode, timestamp and creation
        /// source, use page 0, and have empty region, recognition and validity columns. For
        /// example, PageCount 3 and RegionsCount 2 add a "MetadataPageCount" row with Value "3"
        /// followed by a "MetadataRegionCount" row with Value "2".
        /// </summary>
        private void AddMetadata(FieldValueTimeSeriesDataList fieldValueTimeSeriesData, MetadataContainer meta)
        {
            FieldValueTimeSeriesData rec = new FieldValueTimeSeriesData
                                           {
                                               ArchiveId =
                                                   new Nullable<Guid>(
                                                       fieldValueTimeSeriesData.ArchiveId),
                                               Barcode = fieldValueTimeSeriesData.Barcode,
                                               Value = meta.PageCount.ToString(),
                                               Region = string.Empty,
                                               IsReference = false,
                                               IsAlternative = false,
                                               DateCreated = fieldValueTimeSeriesData.OverallDateTime,
                                               FieldName = FieldnameMetadataPageCount,
                                               Page = 0,
                                               InternalFieldName =
                                                   FieldnameMetadataPageCount,
                                               RecognitionSource = string.Empty,
                                               ValiditySource = string.Empty,
                                               MatchingValidity = string.Empty,
                                               ValidityState = string.Empty,
                                               CreationSource = fieldValueTimeSeriesData.CreationSource,
                                               FieldSource = string.Empty,
                                           };

            fieldValueTimeSeriesData.Add(rec);

            // A new object is assigned to the variable, so the page-count row already added is not
            // modified.
            rec = new FieldValueTimeSeriesData
                  {
                      ArchiveId =
                          new Nullable<Guid>(
                              fieldValueTimeSeriesData.ArchiveId),
                      Barcode = fieldValueTimeSeriesData.Barcode,
                      Value = meta.RegionsCount.ToString(),
                      Region = string.Empty,
                      IsReference = false,
                      IsAlternative = false,
                      DateCreated = fieldValueTimeSeriesData.OverallDateTime,
                      FieldName = FieldnameMetadataReginonCount,
                      Page = 0,
                      InternalFieldName =
                          FieldnameMetadataReginonCount,
                      RecognitionSource = string.Empty,
                      ValiditySource = string.Empty,
                      MatchingValidity = string.Empty,
                      ValidityState = string.Empty,
                      CreationSource = fieldValueTimeSeriesData.CreationSource,
                      FieldSource = string.Empty,
                  };

            // The region-count row always follows the page-count row, so each document's data
            // starts with these two rows in that order.
            fieldValueTimeSeriesData.Add(rec);
        }

        #endregion
    }
}
