/*
 * Declares a support-data contract. It saves a document's data by Guid to a destination with a
 * comment, saves a DocumentContainer with an image viewer and a devInfo string, and imports from a
 * source into a report.
 */
using valreza.AF.Common.ImageViewer;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using System;

namespace valreza.Learning.Core.IServices
{
    public interface ISupportService : IService
    {
        SupportData SaveData(Guid docGuid, string destination, IDocumentManager manager, string comment);

        ImportSupportDataReport ImportSupportData(string source, bool isCustomerDatabase);

        string SaveDataForSupport(DocumentContainer documentContainer, IImageviewer viewer, string devInfo);
    }
}
