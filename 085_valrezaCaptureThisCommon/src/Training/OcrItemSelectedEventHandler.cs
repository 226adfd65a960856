/*
 * Two event signatures, one for a selected OCR item and one for a changed region, both using
 * OcrItemSelectedEventArgs.
 */
namespace valreza.CaptureThis.Common.Training
{
    // Delegates
    public delegate void OcrItemSelectedEventHandler(object sender, OcrItemSelectedEventArgs e);
    public delegate void SelectedRegionChangedEventHandler(object sender, OcrItemSelectedEventArgs e);
}
