/*
 * Holds the recognition results of one form: single results keyed by an int, and grid results as
 * one inner dictionary for each outer int key.
 */
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
  public class FormRecognitionResults
  {
		private Dictionary<int, RecognitionResult> results = new Dictionary<int, RecognitionResult>();
		private Dictionary<int, Dictionary<int, RecognitionResult>> gridResults = new Dictionary<int, Dictionary<int, RecognitionResult>>();

    public Dictionary<int, RecognitionResult> Results
    {
      get { return this.results; }
      // The setter replaces the whole dictionary, so references to the old instance held elsewhere
      // no longer see later changes.
      set { this.results = value; }
    }
    public Dictionary<int, Dictionary<int, RecognitionResult>> GridResults
    {
      get { return this.gridResults; }
      set { this.gridResults = value; }
    }
	}
}
