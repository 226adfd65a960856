/*
 * Common base for the exporters here; each one implements Export to copy a container's document
 * and write its index data under an export directory.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.ImportExport.DocumentContainerExport
{
    public abstract class DocumentExportBase : IDocumentExport
    {
        public abstract void Export(DocumentContainer container, Profile profile, List<string> fieldNamesToExport, string exportDirectory, string targetMetaFileName = "", bool fullimagepath = false, bool exportPages = false);
    }



}
