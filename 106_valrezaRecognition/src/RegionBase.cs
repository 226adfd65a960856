using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Regions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.Recognition {
    /// <summary>
    /// Base-Class for regions
    /// Offers possibility to return a pre-recognized value (i.e. css implementation)
    /// </summary>
    [Serializable]
    public abstract class RegionBase : RecognitionObjectBase, IRegionCreator, IRecognitionObject, IShowRegion {
        /// <summary>
        /// Gets the recognition result.
        /// </summary>
        /// <param name="Results">The results.</param>
        /// <param name="fields">The field.</param>
        public RecognitionResult GetRecognitionResult(RecognitionResultSet Results, string[] fields) {
            RecognitionResult result = null;
            // Fields are tried in array order, and the first one with any match wins. For each
            // field, pre-recognized results are checked before Results.
            if (fields != null) {
                foreach (string field in fields) {
                    if (PreReconizedResults != null &&
                        PreReconizedResults.Count > 0) {
                        foreach (RecognitionResult[] resultList in PreReconizedResults) {
                            // Only the first matching entry of the first matching list is taken;
                            // any later duplicates with the same ItemName are ignored.
                            if (resultList.Where(c => c.ItemName == field).Any()) {
                                result = resultList.Where(c => c.ItemName == field).ElementAt(0);
                                break;
                            }
                        }
                        if (result != null) {
                            break;
                        }
                    }
                    // This fallback runs only while nothing has been found for the current field,
                    // and is scoped to the current Page.
                    if (result == null &&
                        Results != null) {
                        result = Results.GetResult(field, Page);
                        if (result != null) {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        private bool checkPreRecognized = false;
        /// <summary>
        /// Should the css be checked or not
        /// </summary>
        /// <value>
        ///   <c>true</c> if [check pre recognized]; otherwise, <c>false</c>.
        /// </value>
        [SerializeToScript]
        public bool CheckPreRecognized {
            get { return checkPreRecognized; }
            set { checkPreRecognized = value; }
        }



        /// <summary>
        /// Creates the region.
        /// </summary>
        /// <param name="relatedInices">Only used if the implemented RegionBase returns more than one rectangle.
        /// In that case the parameter returns the relation between OcrItem and Rectangle (get: rectangle[i] => item[relatedItems[i]]).</param>
        public virtual List<Rectangle> CreateRegion(out List<int> relatedInices) {
            // Single-region types keep this default; null means "no multi-region support", and
            // callers must handle it.
            relatedInices = null;
            return null;
        }

        public virtual Rectangle CreateRectangle(OcrItem item) {
            return Rectangle.Empty;
        }

        public RecognitionResult GetRecognitionResult(RecognitionResultSet Results, string field) {
            RecognitionResult result = null;
            // Pre-recognized results are used whenever they are present; CheckPreRecognized is not
            // consulted here.
            if (PreReconizedResults != null &&
                    PreReconizedResults.Count > 0) {
                foreach (RecognitionResult[] resultList in PreReconizedResults) {
                    if (resultList.Where(c => c.ItemName == field).Any()) {
                        result = resultList.Where(c => c.ItemName == field).ElementAt(0);
                        break;
                    }
                }
            }
            if (result == null &&
                Results != null) {
                result = Results.GetResult(field, Page);
            }
            return result;
        }

        public override string ToString() {
            return "Footer";
        }

        public virtual Rectangle CreateRegion()
        {
          // The 1x1 rectangle at (1,1) is the shared "no region" marker that derived classes also
          // return.
          return new Rectangle(1,1,1,1);
        }

        public virtual Rectangle CreateRectangle(RecognitionResult result)
        {
          return new Rectangle(1, 1, 1, 1);
        }
    }
}
