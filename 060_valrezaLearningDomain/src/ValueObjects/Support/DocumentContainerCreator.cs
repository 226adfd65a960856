/*
 * Builds a DocumentContainer that requests relocation of a document in storage. It takes the id
 * and storage location from the Document and the profile id from the Profile. When an annotated
 * viewer file is given, its container file replaces any existing entries that have the same RowId.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Enums;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;

namespace valreza.Learning.Domain.ValueObjects.Support
{
    public class DocumentContainerCreator
    {
        /// <summary>
        /// Document-Container für die Ersetzung von Dokumenten im Archiv erstellen
        /// </summary>
        /// <param name="document">Dokument aus DB</param>
        /// <param name="viewerFileData">Annotierte Datei</param>
        /// <param name="profile">Profil für die Ersetzung</param>
        public DocumentContainer CreateDocumentContainerForReplaceDocumentInStorage(
            Document document, 
            valreza.AF.Common.ImageViewer.ViewerFileData viewerFileData,
            Profile profile
        )
        {
            // Guid.Parse throws if document.Id is null or not a GUID, and a null profile throws
            // NullReferenceException, so both must be valid before the call.
            var documentContainer = new DocumentContainer
            {
                Header = new DocumentHeader
                {
                    DocumentId = System.Guid.Parse(document.Id),
                    StorageLocation = document.StorageLocation,
                    ItemizedMemberList = RelevantDocumentData.PagesAndFields,
                    CurrentAction = DocumentControlAction.RelocateDocumentInStorage,
                    AssignedProfileId = profile.Id,
                }
            };

            // Without viewer data, the result carries only the header and no files.
            if (viewerFileData == null)
            {
                return documentContainer;
            }

            var documentContainerFile = documentContainer.GetOrCreateDocumentContainerFile(
                viewerFileData.DocumentFileRowId,
                viewerFileData.FullFileName
            );

            if (documentContainerFile == null)
            {
                return documentContainer;
            }

            // Matches are copied into a separate list first, so the removal does not happen while
            // DocumentFiles is being enumerated. Afterwards exactly one entry with that RowId
            // remains: the one just returned.
            var list = new List<DocumentContainerFile>();
            list.AddRange(documentContainer.DocumentFiles.Where(f => f.RowId.Equals(documentContainerFile.RowId)));
            list.ForEach(f => documentContainer.DocumentFiles.Remove(f));

            documentContainer.DocumentFiles.Add(documentContainerFile);

            return documentContainer;
        }
    }
}
