/*
 * Extends a highlight region with the recognition source it came from and a free-form context
 * string. The constructor copies an existing region's data into the new instance.
 */
using System;
using valreza.AF.Common.ImageViewer;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CompletionV2.Common.HighLighting
{
    [Serializable]
    public class CompletionHighlightRegion : HighlightRegion
    {
        private readonly RecognitionSource _recognitionSource;        
        private string _context;

        /// <summary>
        /// CopyTo fills this object from the given region, so that region must not be null. The
        /// recognition source defaults to None and cannot change afterwards.
        /// </summary>
        public CompletionHighlightRegion(HighlightRegion highlightRegion, valreza.CaptureThis.Common.Recognition.RecognitionSource recognitionSource = RecognitionSource.None)                         
        {
            highlightRegion.CopyTo(this);
            _recognitionSource = recognitionSource;
        }

        public RecognitionSource RecognitionSource
        {
            get { return _recognitionSource; }
        }

        public override string ToString()
        {
            return string.Format("{0}, RecognitionSource: {1}", base.ToString(), _recognitionSource);
        }

        public string Context { get => _context; set => _context = value; }
    }
}
