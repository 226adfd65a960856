/*
 * Writes the key of the document's DocumentFormat result into the DocumentFormat column of that
 * document's row through SaveDocument, with the header's DocumentId as the row key. When no format
 * key is set, nothing is saved. A failing save is logged and swallowed, so the caller continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Workflow.Core;

using valreza.AF.Common.Logging;

namespace valreza.Workflow.Supervisor
{
    public static class AdditionalInfoFieldUpdater
    {
        private static readonly ILog _log =
           LogManager.GetLogger(typeof (CustomInfoFieldUpdater));

        public static void UpdateInfoFields(ISupervisorSqlQueries sqlQueries, DocumentContainer documentContainer)
        {

            string documentId = documentContainer.Header.DocumentId.ToString();


            var newCustomInfoFieldNames = new List<string>();
            var newCustomInfoFieldValues = new List<object>();

            var newDocumentFormat = documentContainer.GetResult("DocumentFormat");

            // The null-conditional chain gives null when the result or its value row is missing.
            // Null, empty and whitespace-only keys all skip the column.
            string newDocumentFormatName = newDocumentFormat?.InternalValueRow?.Key;
            if (!string.IsNullOrWhiteSpace(newDocumentFormatName))
            {
                newCustomInfoFieldNames.Add("DocumentFormat");
                newCustomInfoFieldValues.Add(newDocumentFormatName);
            }

            try
            {
                // The two lists stay parallel: name i is paired with value i.
                if (newCustomInfoFieldNames.Count > 0)
                {
                    sqlQueries.SaveDocument(newCustomInfoFieldNames.ToArray(),
                                            newCustomInfoFieldValues.ToArray(),
                                            documentId);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }

}
