using Ninject;
using valreza.AF.Common;
using valreza.CaptureThis.Common.QA;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Profiles;

namespace valreza.QualityAssurance.LineItems.Manager
{
    /// <summary>
    /// Reads a document's line-item table from the learning database's stored recognition
    /// documents: the completed document for the completion set, else the one of RecognitionSource.
    /// </summary>
    [System.Serializable]
    public class TableCreator4LTV2 : ITableCreator
    {
        public RecognitionSource RecognitionSource { get; set; }

        public LineItemDataTable CreateTable(string tableName, string fileName, LineItemConfig lineItemConfig, SetType type)
        {
            var source = type == SetType.completion ? RecognitionSource.Completion : RecognitionSource;
            var document = IoC_Kernel.Kernel.Instance.Get<IRecognitionDocumentService>().GetByArchiveId(fileName, source);
            return document != null ? document.GetTable(tableName) : null;
        }
    }
}
