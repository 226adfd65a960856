/*
 * Represents one recognized OCR word with its page, line number, bounding rectangle and text, and
 * can be cloned into an independent copy.
 */
using System;
using System.Drawing;

namespace valreza.AF.Common.PageOcr.Quick;

[Serializable]
public class OcrItemQuick : IOcrItem, ICloneable {
    internal string? ocrText;
    public Orientation Orientation {
        get {
            return OrientationHelper.GetOrientation(this);
        }
    }

    private int page = 0;

    /// <summary>
    /// A public field that ItemRegion reads and writes, so both names always hold the same
    /// rectangle.
    /// </summary>
    public Rectangle Region = Rectangle.Empty;
    public Rectangle ItemRegion {
        get {
            return Region;
        }
        set {
            Region = value;
        }
    }

    private int line;
    public int Line {
        get {
            return line;
        }
        set {
            line = value;
        }
    }

    public int Page {
        get {
            return page;
        }
        set {
            page = value;
        }
    }

    public string? Text {
        get {
            return ocrText;
        }
        set {
            // Null becomes an empty string, so Clone, which copies through this setter, never
            // yields null text even when ocrText was null.
            if(value == null) {
                value = String.Empty;
            }
            ocrText = value;
        }
    }

    public override string? ToString() {
        return ocrText;
    }

    public object Clone() {
        return new OcrItemQuick() {
            Page = this.Page,
            Region = this.Region,
            Line = this.Line,
            Text = this.Text
        };
    }
}
