/*
 * Represents one OCR text line that collects word items, keeping a space-joined text and a
 * bounding rectangle that grows to cover every added item. The items are exposed both as concrete
 * OcrItemQuick objects and through the IOcrLine interface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.AF.Common.PageOcr.Quick;

[Serializable]
public class OcrLineQuick : IOcrLine {
    private int lineIndex;
    private Rectangle region;
    private int _page;
    private string? text;

    public int LineIndex {
        get {
            return lineIndex;
        }
        set {
            lineIndex = value;
        }
    }

    public Rectangle Region {
        get {
            return region;
        }
        set {
            region = value;
        }
    }

    public int Page {
        get {
            return _page;
        }
        set {
            _page = value;
        }
    }

    public string? Text {
        get {
            return text;
        }
        set {
            text = value;
        }
    }

    private List<OcrItemQuick> innerItems = new List<OcrItemQuick>();
    public List<OcrItemQuick> InnerItems {
        get {
            return innerItems;
        }
        set {
            innerItems = value;
        }
    }

    IEnumerable<IOcrItem> IOcrLine.InnerItems {
        get {
            return InnerItems;
        }
    }

    public OcrLineQuick() {

    }

    public OcrItemQuick ExtractItem(string text) {
        if (innerItems != null) {
            // Returns the first item whose text contains the given string, using a
            // culture-sensitive search, or null when none does.
            IEnumerable<OcrItemQuick> filtered = innerItems.Where(v => v.Text.IndexOf(text) > -1);
            if (filtered.Count() > 0) {
                return filtered.ElementAt(0);
            }
        }

        return null;
    }

    public void AddItem(OcrItemQuick item) {
        if (innerItems == null) {
            innerItems = new List<OcrItemQuick>();
            innerItems.Add(item);
        } else {
            innerItems.Add(item);
        }

        // Each item adds a leading space, so the text starts with a space: starting from null,
        // adding "Net" and then "12" gives " Net 12".
        Text += " " + item.Text;

        //Enlarge region
        Rectangle tempRegion;
        // The first item sets the region outright; later items widen it to the smallest rectangle
        // covering both. For example, (10,10,20,5) plus (40,8,10,10) gives X 10, Y 8, width
        // 50-10=40 and height 18-8=10.
        if (innerItems.Count == 1) {
            tempRegion = item.Region;
        } else {
            tempRegion = new Rectangle(
                Math.Min(region.X, item.Region.X),
                Math.Min(region.Y, item.Region.Y),
                Math.Max(region.Right, item.Region.Right) - Math.Min(region.X, item.Region.X),
                Math.Max(region.Bottom, item.Region.Bottom) - Math.Min(region.Top, item.Region.Top));
        }

        region = tempRegion;
    }

    public override string ToString() {
        return text;
    }
}
