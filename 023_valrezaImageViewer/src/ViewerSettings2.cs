/*
 * Serializable set of viewer mode switches, all false until set, with no logic of its own; a host
 * reads or stores them to turn autofocus, hand tool, page scrolling, zoom fixing and the editing
 * modes on or off.
 */
using System;


namespace valreza.ImageViewer
{

    [Serializable]
    public class ViewerSettings2
    {

        #region Constructors

        public ViewerSettings2()
        {

        }
        #endregion Constructors

        #region Properties

        public bool EnableAutoFocus { get; set; }
        public bool HandTool { get; set; }
        public bool EnablePageScrolling { get; set; }
        public bool EnableHighQuality { get; set; }
        public bool CreateTableMode { get; set; }
        public bool CompletionMode { get; set; }
        public bool GetOCRTextMode { get; set; }
        public bool AnonymizationMode { get; set; }
        public bool FixPage { get; set; }
        public bool FixZoom { get; set; }
        public bool RectanglePerMouse { get; set; }

        #endregion Properties

    }
}
