/*
 * Drops import-state entries whose file no longer exists on disk. Each such entry is removed from
 * the given list in place and, when its Id is above zero, also deleted through the import state
 * service.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.ImportExport;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace valreza.Alexa
{
    public static class DocumentImportStateServiceHelper
    {
        public static void RemoveNonExistingFiles(List<DocumentImportState> states)
        {
            IDocumentImportStateService documentImportStateService = IoC_Kernel.Kernel.Instance.Get<IDocumentImportStateService>();

            // The missing entries are collected into a separate list first, so the loop can remove
            // them from states without changing the collection it is enumerating.
            List<DocumentImportState> nonExistingStates = states.Where(x => !File.Exists(x.FileName)).ToList();

            foreach (var state in nonExistingStates)
            {
                // Entries with an Id of zero or less are only removed from the list and not
                // deleted through the service.
                if (state.Id > 0)
                    documentImportStateService.Delete(state.Id);
                states.Remove(state);
            }
        }
    }
}
