/*
 * Mutable event argument holding one flag that handlers can read or set.
 */
namespace valreza.ImageViewer
{
    public class ConvertTwipsChangedEventHandlerArgs
    {
        #region Eigenschaften
        
        public bool OcrInTwips { get; set; }

        #endregion
    }
}
