/*
 * Abstract base for exporters, which must implement Export for a container and profile into a
 * directory, with an optional meta file name and flags for full image paths and pages.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.ImportExport.DocumentContainerExport
{
    public abstract class ExportBase : IDocumentExport
    {
     
        public abstract void Export(valreza.Workflow.Core.DocumentContainer container, valreza.Learning.Domain.Entities.Profiles.Profile profile, List<string> fieldNamesToExport, string exportDirectory, string targetMetaFileName = "", bool fullimagepath = false, bool exportPages = false);
    }
}
