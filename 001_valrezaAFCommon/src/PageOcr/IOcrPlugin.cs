namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Plugin mit dem ein OcrText erstellt werden kann...
    /// Grundagentlich dass Interface für OcrReader
    /// </summary>
    public interface IOcrPlugin : IMultiPageResultReader, ISinglePageResultReader
    {
        /// <summary>
        /// When true, picture regions are read as well and end up in IOcrPage.PictureZones.
        /// </summary>
        bool LoadPictureZones { get; set; }

        void FindOutLines(SinglePageResultReader reader);

        OcrType OcrType { get; }
    }
}
