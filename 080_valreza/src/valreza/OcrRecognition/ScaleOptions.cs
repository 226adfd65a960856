/*
 * Edge scaling bit flags; ScaleAll ORs all four into 0x0F.
 */
namespace valreza.OcrRecognition
{
    public enum ScaleOptions
    {
        ToLeft = 0x01,
        ToRight = 0x02,
        ToTop = 0x04,
        ToBottom = 0x08,
        ScaleAll = ToLeft | ToRight | ToTop | ToBottom
       
    };

   
}
