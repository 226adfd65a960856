using System;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.AF.Common.ImageViewer
{
    /// <summary>
    /// Eine Datei, die ein Viewer in einem eigenen Reiter zeigt, mit ihren OCR-Ergebnissen.
    /// </summary>
    public class ViewerFileData
    {
        public Guid DocumentFileRowId { get; set; }
        public string FullFileName { get; set; }
        public string TabName { get; set; }
        public MultiPageResultReader OcrResults { get; set; }
        public MultiPageResultReaderQuick OcrResultsQuick { get; set; }
        public ViewerFileType ViewerFileType { get; set; }
    }
}
