/*
 * Runs line-item merging and validation over the tables a recognition document returns for the
 * given final flag. Both skip tables with TableId 0 and tables sourced from Supplier, and
 * validation also skips tables whose internal name is read-only. Merging catches and logs
 * exceptions, both per table and overall, so a failing table does not stop the rest. Validation
 * catches nothing.
 */
namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Learning.Domain.Validation;

    public class MergeAndValidateTable
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion Fields

        #region Methods

        /// <summary>
        /// Throws only for a null container. The document it holds is passed on without a check,
        /// and the overload below handles failures.
        /// </summary>
        public void MergeRowsByLineItemTypes(RecognitionContainer container, Profile profile, bool final = true)
        {
            if (container == null) throw new ArgumentNullException("container");
            RecognitionDocument recognitionDocument = container.RecognitionDocument;
            this.MergeRowsByLineItemTypes(recognitionDocument, profile, final);
        }

        /// <summary>
        /// A null document or a failure in GetTables is logged by the outer catch rather than
        /// thrown. A single merger instance is reused for every table.
        /// </summary>
        public void MergeRowsByLineItemTypes(RecognitionDocument recognitionDocument, Profile profile, bool final = true)
        {
            try
            {
                List<LineItemDataTable> tables = recognitionDocument.GetTables(final);

                if (tables.Any())
                {
                    Services.LineItems.Recognition.MergeRowsByLineItemTypes mergeRowsByLineItemTypes = new Services.LineItems.Recognition.MergeRowsByLineItemTypes();

                    foreach (LineItemDataTable table in tables)
                    {
                        if (table.TableId == 0 || table.RecognitionSource == RecognitionSource.Supplier)
                            continue;

                        try
                        {
                            mergeRowsByLineItemTypes.Run(table, profile, final);
                        }
                        catch (Exception ex)
                        {
                            // A failure in one table is logged and the loop goes on to the next
                            // table.
                            _log.Error(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public void ValidateRowsByLineItemTypes(RecognitionContainer container, Profile profile, bool final = true)
        {
            if (container == null) throw new ArgumentNullException("container");
            // One configuration is built from the profile and shared by every table validated in
            // this call.
            ValidationConfigContainer validationConfigContainer = ValidationConfigContainer.CreateDefault(profile);

            List<LineItemDataTable> tables = container.RecognitionDocument.GetTables(final);

            ValidateRowsByLineItemTypes validateRowsByLineItemTypes = new Services.LineItems.Recognition.ValidateRowsByLineItemTypes();

            foreach (LineItemDataTable table in tables)
            {
                // The read-only test uses InternalNameTableMapper, so those tables are left
                // unvalidated even when their TableId and source qualify.
                if (table.TableId == 0 || table.RecognitionSource == RecognitionSource.Supplier || InternalNameTableMapper.IsReadOnly(table.InternalName))
                    continue;

                validateRowsByLineItemTypes.Run(container, table, validationConfigContainer);
            }
        }

        #endregion Methods
    }
}
