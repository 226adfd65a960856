/*
 * Fetches the archived document file for the completion step. The code reads the receipt id from
 * the document's BelegId field and resolves an IArchiveService from the shared Ninject kernel. It
 * asks that service for the document information and returns the raw bytes of the file at its full
 * image path, tagged as "pdf". When the field is absent it returns null.
 */
using Ninject;
using System;


using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Completion;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Workflow;
using valreza.Workflow.Core;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Fuzzy;
using valreza.Recognition;
using valreza.Recognition.FieldValidator;
using valreza.CaptureThis.Common.Validation;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LineItems;


using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;

using valreza.PropertyExpert.PropertyExpert.Domain;
using valreza.PropertyExpert.PropertyExpert.Services;

namespace valreza.ValnoVia.Completion
{
    [Programmability("Dokument aus Property-Archiv ziehen ValnoVia")]
    public class GetDocumentFileFromArchive : IGetCompletionImageFile
    {

        #region IGetCompletionImageFile Members

        public CompletionImageFileContainer GetCompletionFile(string archiveId, DocumentContainer documentContainer)
        {
            if (documentContainer.FieldCollection.ContainsKey(Constants.BelegId_Fieldname))
            {
                // The field text must be a plain integer: Int32.Parse below turns "12345" into
                // 12345 but throws on empty or non-numeric text, and that exception reaches the
                // caller.
                string btId = documentContainer.FieldCollection[Constants.BelegId_Fieldname].Text;

                IArchiveService archiveService = Kernel.Instance.Get<IArchiveService>();

                DocumentInformation documentInformation = archiveService.GetDocumentInformation(Int32.Parse(btId));


                // The extension is always set to "pdf", whatever the file at FullImagePath
                // contains; ReadAllBytes loads the whole file into memory and throws if the path
                // does not exist.
                return new CompletionImageFileContainer()
                {
                    Extension = "pdf",
                    ImageFile = System.IO.File.ReadAllBytes(documentInformation.FullImagePath)
                };
            }

            // Callers must handle null, which means the document carries no BelegId field to look
            // up.
            return null;
        }

        #endregion
    }
}
