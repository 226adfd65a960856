/*
 * Synchronizes a recognized document's header fields and its line-item table cells in both
 * directions. The RecognitionContainer overload and the DocumentContainer overload both hand a
 * RecognitionDocument to the third overload, which does the work. That overload loads the
 * document's profile and keeps only non-empty, non-external tables, sorted by recognition-source
 * priority. It then makes two passes over the same tables: first table values go up into header
 * fields, then header field values go down into cells. Exceptions are logged and not rethrown, so
 * a failure can leave the document partly synced.
 */
namespace valreza.Learning.Core.Services
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Tools;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition.LineItems;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Workflow.Core;
    using Ninject;

    public class SyncCellsAndFieldValuesIfUnique
    {
        #region Constants and Fields

        private static readonly ILog _log =
            LogManager.GetLogger(typeof(SyncCellsAndFieldValuesIfUnique));

        #endregion

        #region Public Methods and Operators

        public void SyncDataIfUnique(RecognitionContainer recognitionContainer)
        {
            // A null container does nothing; this overload has no try block of its own, but the
            // overload it calls catches and logs errors.
            if (recognitionContainer != null)
            {
                RecognitionDocument recognitionDocument = recognitionContainer.RecognitionDocument;

                SyncDataIfUnique(recognitionDocument);
            }
        }

        public void SyncDataIfUnique(DocumentContainer documentContainer)
        {
            try
            {
                // The same converter instance turns the container into a RecognitionDocument here
                // and takes the synced result back below.
                var documentConverter = new Completion.Converter.RecognitionDocumentConverter();

                RecognitionDocument recognitionDocument = documentConverter.Convert(documentContainer);

                SyncDataIfUnique(recognitionDocument);

                // The two-argument Convert runs only after the sync, taking both the original
                // container and the updated document, so the container can receive the synced
                // values.
                documentConverter.Convert(documentContainer, recognitionDocument);
            }
            catch (System.Exception exception)
            {
                _log.Error(exception);
            }
        }

        public void SyncDataIfUnique(RecognitionDocument recognitionDocument)
        {
            try
            {
                // The timing covers the profile lookup and both passes; if an exception is thrown,
                // nothing is timed or logged except the error.
                Stopwatch watch = Stopwatch.StartNew();

                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

                Domain.Entities.Profiles.Profile profile = null;
                // A ProfileId of zero or below leaves profile null.
                if (recognitionDocument.ProfileId > 0)
                {
                    profile = profileService.GetById(recognitionDocument.ProfileId);
                }

                // With a null profile the ?. operator makes the whole expression null. The default
                // order is only an argument to the profile lookup, so it does not apply in that
                // case.
                string[] orderedRecognitionSourcesByPriority = profile?.GetCustomSettingValues(
                    ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority,
                    RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

                // Tables with no rows or with an external InternalName are skipped. The rest are
                // ordered by descending GetPrioIndex. ToArray fixes this set and order, so both
                // passes below see the same tables in the same sequence.
                LineItemDataTable[] lineItemDataTables = recognitionDocument.DataTables.Where(
                                                                                    x => x.Rows.Count > 0
                                                                                         && !InternalNameTableMapper
                                                                                             .IsExternalTable(
                                                                                                 x.InternalName))
                                                                                .OrderByDescending(
                                                                                    x => x.RecognitionSource
                                                                                              .GetPrioIndex(
                                                                                                  orderedRecognitionSourcesByPriority))
                                                                                .ToArray();

                // UPDATE header fields from the table cells
                var saver = IoC_Kernel.Kernel.Instance.Get<IFieldByCellsValueUpdater>();
                // The header pass runs before the cell pass, so the cell pass can use header
                // values set here from earlier tables.
                foreach (LineItemDataTable lineItemDataTable in lineItemDataTables)
                {
                    saver.SaveFieldValueToHeaderFieldIfAllValuesAreEqualInTableForField(
                        lineItemDataTable,
                        recognitionDocument);
                }

                // UPDATE table cells from the header fields
                var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
                // A single factory is shared by every table in the cell pass.
                var lineItemDataTableFactory = new LineItemDataTableFactory();
                var cellsByFieldValueUpdater = IoC_Kernel.Kernel.Instance.Get<ICellsByFieldValueUpdater>();
                foreach (LineItemDataTable lineItemDataTable in lineItemDataTables)
                {
                    if (lineItemDataTable.Rows.Count > 0
                        && !InternalNameTableMapper.IsExternalTable(lineItemDataTable.InternalName))
                    {
                        // The table definition is looked up by TableName, while the filter above
                        // uses InternalName.
                        LineItemTable lineItemTable = lineItemService.GetTable(lineItemDataTable.TableName);
                        cellsByFieldValueUpdater.FillCellsByFieldValues(
                            recognitionDocument,
                            lineItemTable,
                            lineItemDataTableFactory,
                            lineItemDataTable);
                    }
                }

                watch.Stop();
                _log.InfoFormatOrConsole("SyncDataIfUnique: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(watch.Elapsed));
            }
            catch (System.Exception exception)
            {
                // Whatever both passes had already changed before the exception stays in place.
                _log.Error(exception);
            }
        }

        #endregion
    }
}
