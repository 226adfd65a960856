namespace valreza.Learning.Domain.ValueObjects.Training
{
    /// <summary>
    /// A control of the learning tool that shows and trains one field.
    /// </summary>
    public interface IFieldElementControl
    {
        bool Focus();
        bool Enabled { get; set; }

        /// <summary>Set when the user changed the value in training; reloading the document keeps it then.</summary>
        bool Changed { get; set; }

        bool IsDisposed { get; }

        void ClearData();

        void Dispose();

        /// <summary>
        /// Takes the words that the user chose on the viewer (and the region drawn) as the control's value.
        /// </summary>
        void LoadItems(valreza.AF.Common.PageOcr.OcrItem[] ocrItems, System.Drawing.Rectangle? selectedRegion);
    }
}
