/*
 * Builds rectangles that end exactly at an anchor field's left edge and reach leftwards by a
 * multiple of the anchor's height. The single-region path takes its anchor from Fields, or from
 * Field when Fields is null, and sizes the rectangle from the anchor's linked OCR item. A second
 * path builds one rectangle per result from GetMultiRecognitionResults and records which result
 * each rectangle belongs to. Missing anchors produce a 1x1 rectangle at (1,1) or null lists.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace valreza.Recognition {
    /// <summary>
    /// Gets the region Left from a specified field
    /// </summary>
    [Serializable]
    public class LeftFromField : RegionBase {
        /// <summary>
        /// Single anchor name, used only while Fields is null.
        /// </summary>
        private string field;
        /// <summary>
        /// Vertical scale: the region starts (Height/2)*heightMultiplicator above the anchor's top
        /// and is 2*Height*heightMultiplicator tall.
        /// </summary>
        int heightMultiplicator = 2;
        private string[] fields;
        /// <summary>
        /// Number of anchor heights the region reaches left, which is also its full width.
        /// </summary>
        int widthMultiplicator = 10;

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "",
          "Height / Width",
          "Multiplies with the height of the field",
          0, 
          Control = "TrackBar"
          )]
        public int HeightMultiplicator {
            get {
                return heightMultiplicator;
            }
            set {
                heightMultiplicator = value;
            }
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "",
          "Height / Width",
          "Multiplies with the width of the field",
          0,
          Control = "TrackBar")]
        public int WidthMultiplicator {
            get {
                return widthMultiplicator;
            }
            set {
                widthMultiplicator = value;
            }
        }

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string Field {
            get { return field; }
            set { field = value; }
        }


        [SerializeToScript]
        [Browsable(true)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string[] Fields {
            get { return fields; }
            set { fields = value; }
        }



        #region Create

        /// <summary>
        /// Uses the same geometry as the instance overload but takes the multipliers from the
        /// caller. With Left 500, Top 300, Height 10, width 10 and height 2: X = 400, Y = 290, size
        /// 100 by 40. The region therefore spans 400..500 horizontally and 290..330 vertically, and
        /// the anchor at 300..310 sits in its upper half.
        /// </summary>
        public static Rectangle CreateRectangle(OcrItem item, int width, int height) {
            if (item != null) {
                Rectangle retRec = new Rectangle(
                    item.Region.Left - (item.Region.Height * width),
                    item.Region.Top - ((item.Region.Height / 2) * height),
                    (item.Region.Height * width),
                    (item.Region.Height * 2 * height));
                return retRec;
            } else {
                return new Rectangle(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// CreateRegion calls this overload; a null item gives the 1x1 rectangle.
        /// </summary>
        public override Rectangle CreateRectangle(OcrItem item) {
            if (item != null) {
                Rectangle retRec = new Rectangle(
                    item.Region.Left - (item.Region.Height * widthMultiplicator),
                    item.Region.Top - ((item.Region.Height / 2) * heightMultiplicator),
                    (item.Region.Height * widthMultiplicator),
                    (item.Region.Height * 2 * heightMultiplicator));
                return retRec;
            } else {
                return new Rectangle(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Works from the result's Region rather than its OCR item, and adds 5 pixels to the
        /// height.
        /// </summary>
        public override Rectangle CreateRectangle(RecognitionResult result) {
            if (result != null) {
                Rectangle retRec = new Rectangle(
                    result.Region.Left - (result.Region.Height * widthMultiplicator),
                    result.Region.Top - ((result.Region.Height / 2) * heightMultiplicator),
                    (result.Region.Height * widthMultiplicator),
                    ((result.Region.Height * 2 * heightMultiplicator) + 5));
                return retRec;
            } else {
                return new Rectangle(1, 1, 1, 1);
            }
        }
        public override Rectangle CreateRegion() {
            RecognitionResult result = null;
            // A non-null Fields takes priority even when it is empty; in that case no anchor is
            // found and Field is never tried.
            if (fields != null) {
                result = GetRecognitionResult(Results, fields);
            } else {
                result = GetRecognitionResult(Results, field);
            }
            
            if (result != null) {
                // The anchor's linked OCR item, not its Region, sets the geometry, so a result
                // without one gives the 1x1 rectangle.
                Rectangle retRec = CreateRectangle(result.LinkedOcrItem);
                if (Testmode)
                    AddDetail("Creating region", retRec);
                return retRec;
            } else {
                if (Testmode)
                    AddDetail("Cannot create region. Result is empty");

                return new Rectangle(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// When no results come back, it returns null and also leaves relatedInices null.
        /// </summary>
        public override List<Rectangle> CreateRegion(out List<int> relatedInices) {
            List<RecognitionResult> results = GetMultiRecognitionResults(fields);
            relatedInices = null;
            if (results != null && results.Count > 0) {
                relatedInices = new List<int>();
                List<Rectangle> retRecs = new List<Rectangle>();
                foreach (var result in results) {
                    // heightMultiplicator is not applied here. Each rectangle starts half an
                    // anchor height above the anchor and is two heights tall, while
                    // widthMultiplicator still sets how far left it reaches.
                    var retRec = new Rectangle(
                        result.Region.Left - (result.Region.Height * widthMultiplicator),
                        result.Region.Top - ((result.Region.Height / 2)),
                        (result.Region.Height * widthMultiplicator),
                        ((result.Region.Height * 2)));
                    // Added in step with retRecs, so rectangle i belongs to the result whose
                    // ArrayIndex is relatedInices[i].
                    relatedInices.Add(result.ArrayIndex);
                    retRecs.Add(retRec);
                }
                return retRecs;
            } else return null;
        }
        #endregion
        public override string ToString() {
            return "Left from a specified Field";
        }
    }
}
