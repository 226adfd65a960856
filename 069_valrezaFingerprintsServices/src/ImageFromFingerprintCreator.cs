/*
 * Renders a vector fingerprint as a debug bitmap at 300 dpi. The public overloads size a white
 * canvas from the fingerprint's OCR word regions, or keep a default page size when there are no
 * word extents. DrawKeywords then paints each word box and its text, with a circle for the allowed
 * region shift. DrawVectors draws blue lines between keyword pairs whose vector is defined, with a
 * green ring at the first keyword and a red ring at the second. Keyword positions come from a
 * binary search in the fingerprint's Keywords array and are read from OcrItems at the same index.
 * The caller owns the returned Bitmap.
 */
using System;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Fingerprints.Services
{
public class ImageFromFingerprintCreator
{
private static readonly ILog _log = LogManager.GetLogger(typeof(ImageFromFingerprintCreator));

/// <summary>
/// Uses a default canvas of 24000 by 33600 twips, which is the page size in the comment doubled by
/// factor; the other overload replaces it whenever the fingerprint has word extents.
/// </summary>
public Bitmap CreateFingerprintBitmap(IFingerprint fp, IDmsParameters parameters)
{
    double factor = 2;
    // A4-Bild in Twips: 210/25,4*1440 = 11.9, 297/25.4*1440 = 16.8
    int imageHeightInTwips = (int)(16800 * factor);
    int imageWidthInTwips = (int)(12000 * factor);

    return CreateFingerprintBitmap(fp, parameters, new Size(imageWidthInTwips, imageHeightInTwips));
}

/// <summary>
/// Only a DmsVectorFingerprintV2 is accepted: any other IFingerprint, or null, casts to null and
/// throws ArgumentNullException. parameters is cast the same way without a check, and the result is
/// read for every drawn word and vector, so it must be a DmsParametersV2 whenever anything is
/// drawn.
/// </summary>
public Bitmap CreateFingerprintBitmap(IFingerprint fp, IDmsParameters parameters, Size imageResolutionInTwips)
{
    DmsVectorFingerprintV2 fingerprint = fp as DmsVectorFingerprintV2;
    DmsParametersV2 parametersV2 = parameters as DmsParametersV2;

    if (fingerprint == null)
        throw new ArgumentNullException("fingerprint");

    // Tracks the largest right and bottom edges over all words; both start at 0, so an empty
    // OcrItems list leaves them at 0 and keeps the passed size.
    int maxX = 0;
    int maxY = 0;
    foreach (var ocrItem in fingerprint.OcrItems)
    {
        if (maxY < ocrItem.Region.Bottom)
            maxY = ocrItem.Region.Bottom;
        if (maxX < ocrItem.Region.Right)
            maxX = ocrItem.Region.Right;
    }

    // The canvas is sized from the furthest right and bottom word edges plus 5%. For example, maxX
    // 10000 twips gives a width of 10500 twips.
    // Without word extents the given size is kept.
    if (maxX > 0 && maxY > 0)
    {
        imageResolutionInTwips.Width = (int)(maxX * 1.05);
        imageResolutionInTwips.Height = (int)(maxY * 1.05);
    }

    // The page reader carries the word list and sizes so that DrawKeywords and the TwipsToPixel
    // conversions below share one DpiX/DpiY of 300.
    var page = new SinglePageResultReader
    {
        DpiX = 300,
        DpiY = 300,
        ImageHeight = imageResolutionInTwips.Height,
        ImageWidth = imageResolutionInTwips.Width,
        Words = fingerprint.OcrItems
    };
    var width = page.ImageWidth.TwipsToPixel(page.DpiX);
    var height = page.ImageHeight.TwipsToPixel(page.DpiY);

    var bmp = new Bitmap(width, height);
    // Setting the bitmap resolution to the same 300 dpi keeps the image metadata in line with the
    // pixel conversion above.
    bmp.SetResolution(page.DpiX, page.DpiY);

    using (var g = Graphics.FromImage(bmp))
    {
        using (var whiteBrush = new SolidBrush(Color.White))
        {
            // A new Bitmap starts out transparent, so the whole canvas is filled white before
            // anything is drawn.
            g.FillRectangle(whiteBrush, 0, 0, bmp.Width, bmp.Height);
        }

        using (var blackBrush = new SolidBrush(Color.Black))
        using (var redBrush = new SolidBrush(Color.Red))
        using (var blueBrush = new SolidBrush(Color.Blue))
        using (var greenBrush = new SolidBrush(Color.Green))
        {
            // Words are drawn first and vectors after, so the lines and rings lie on top of the
            // word boxes.
            DrawKeywords(redBrush, blackBrush, blueBrush, greenBrush, page, g, parametersV2);
            DrawVectors(redBrush, blackBrush, blueBrush, greenBrush, g, fingerprint, parametersV2);
        }
    }

    return bmp;
}

/// <summary>
/// When Words is null, only a debug message is logged and no word is drawn.
/// </summary>
private static void DrawKeywords(SolidBrush redBrush, SolidBrush blackBrush, SolidBrush blueBrush, SolidBrush greenBrush, SinglePageResultReader singlePage, Graphics g, DmsParametersV2 parametersV2)
{
    if (singlePage.Words != null)
    {
        foreach (OcrItem text in singlePage.Words)
        {
            Rectangle textLocationRectangle = text.Region.TwipsToPixel(singlePage.DpiX, singlePage.DpiY);

            // Regions that shrink below one pixel in either direction are skipped, which also
            // keeps the font size calculation from starting at zero.
            if (textLocationRectangle.Height < 1 || textLocationRectangle.Width < 1)
            {
                continue;
            }

            g.DrawRectangle(new Pen(blackBrush), textLocationRectangle);
            // The first font has an em height equal to the box height and is used only to measure
            // its line height; that overshoot is subtracted so the bold text fits the box. For a
            // 40-pixel box whose first font reports height 46, the bold font gets 40 - 6 = 34
            // pixels, and never less than 2.
            Font firstFont = new Font("Arial", textLocationRectangle.Height, GraphicsUnit.Pixel);
            int fontSizeInPixel = Math.Max(textLocationRectangle.Height - (firstFont.Height - textLocationRectangle.Height), 2);

            Font font = new Font("Arial", fontSizeInPixel, FontStyle.Bold, GraphicsUnit.Pixel);
            // Words flagged by IsTextToIgnore are shown in red, all others in black.
            if (text.Text.IsTextToIgnore())
            {
                g.DrawString(text.Text, font, redBrush, textLocationRectangle);
            }
            else
            {
                g.DrawString(text.Text, font, blackBrush, textLocationRectangle);
            }

            // MaxRegionShifting is used as a pixel radius: the circle's diameter is twice that
            // value, and its bounding box starts at the word's top-left corner minus the radius,
            // so it is centred on that corner. Near the edge the start is clamped to 0; with X 5
            // and radius 10 the circle begins at 0 and its centre moves to 10.
            int maxRegionShiftingPerPixel = parametersV2.MaxRegionShifting;
            int totalShiftingRadius = maxRegionShiftingPerPixel*2;

            //Area for found Keyword
            g.DrawEllipse(new Pen(greenBrush), Math.Max(textLocationRectangle.X - maxRegionShiftingPerPixel, 0), Math.Max(textLocationRectangle.Y - maxRegionShiftingPerPixel, 0), totalShiftingRadius, totalShiftingRadius);
        }
    }
    else
    {
        _log.DebugFormat("Keine Keywords für diesen Fingerprint vorhanden!");
    }
}

/// <summary>
/// Handles two vector stores in turn, MultiVectors and then Vectors, skipping each one when it is
/// null. For each defined pair both take the same steps: look up both keywords, draw a blue line
/// between their positions, and ring the first in green and the second in red.
/// </summary>
private static void DrawVectors(SolidBrush redBrush, SolidBrush blackBrush, SolidBrush blueBrush, SolidBrush greenBrush, Graphics g, DmsVectorFingerprintV2 fingerprint, DmsParametersV2 parametersV2)
{
    if (fingerprint.MultiVectors != null)
    {
        foreach (string vector in fingerprint.MultiVectors.Keys)
        {
            foreach (var keywordPostion in fingerprint.MultiVectors[vector])
            {
                // A pair is drawn once if any of its entries has a defined vector.
                if (keywordPostion.Value.Any(x => x.Vector.Defined))
                {
                    // Array.BinarySearch requires Keywords to be sorted with the default string
                    // comparer. A negative result means not found.
                    int firstKeywordIndex = Array.BinarySearch(fingerprint.Keywords, vector);
                    // A keyword missing from Keywords skips only this pair, not the remaining
                    // pairs of the outer keyword.
                    if (firstKeywordIndex < 0)
                    {
                        continue;
                    }
                    // The index found in Keywords picks the OcrItem, so Keywords and OcrItems are
                    // read as aligned by position. Coordinates are divided by 4.8 and truncated; X
                    // 4800 becomes 1000.
                    var firstRegion = fingerprint.OcrItems[firstKeywordIndex].Region;
                    Point firstKeywordLocationPoint = new Point((int)(firstRegion.X / 4.8), (int)(firstRegion.Y / 4.8));

                    int secondKeywordIndex = Array.BinarySearch(fingerprint.Keywords, keywordPostion.Key);
                    if (secondKeywordIndex < 0)
                    {
                        continue;
                    }
                    var secondRegion = fingerprint.OcrItems[secondKeywordIndex].Region;
                    Point secondKeywordLocationPoint = new Point((int)(secondRegion.X / 4.8), (int)(secondRegion.Y / 4.8));

                    g.DrawLine(new Pen(blueBrush, 1), firstKeywordLocationPoint, secondKeywordLocationPoint);

                    //Area for found Keyword
                    int maxDistancePerPixel = (int)parametersV2.MaxDistance;
                    int totalDistanceRadius = (maxDistancePerPixel * 2);
                    g.DrawEllipse(new Pen(greenBrush),
                                  Math.Max(firstKeywordLocationPoint.X - maxDistancePerPixel, 0),
                                  Math.Max(firstKeywordLocationPoint.Y - maxDistancePerPixel, 0), totalDistanceRadius,
                                  totalDistanceRadius);
                    g.DrawEllipse(new Pen(redBrush),
                                  Math.Max(secondKeywordLocationPoint.X - maxDistancePerPixel, 0),
                                  Math.Max(secondKeywordLocationPoint.Y - maxDistancePerPixel, 0), totalDistanceRadius,
                                  totalDistanceRadius);
                }
            }
        }
    }

    // Vectors maps a keyword to its neighbours, each with one vector; pairs with an undefined
    // vector are only logged at debug level.
    if (fingerprint.Vectors != null)
    {
        foreach (string firstKeyword in fingerprint.Vectors.Keys)
        {
            foreach (string neighborKeyword in fingerprint.Vectors[firstKeyword].Keys)
            {
                if (fingerprint.Vectors[firstKeyword][neighborKeyword].Vector.Defined)
                {
                    // The lookups, the scaling and the circles repeat the MultiVectors branch.
                    int firstKeywordIndex = Array.BinarySearch(fingerprint.Keywords, firstKeyword);
                    if (firstKeywordIndex < 0)
                    {
                        continue;
                    }
                    var region = fingerprint.OcrItems[firstKeywordIndex].Region;
                    Point firstKeywordLocationPoint = new Point((int)(region.X / 4.8), (int)(region.Y / 4.8));

                    int neighborKeywordIndex = Array.BinarySearch(fingerprint.Keywords, neighborKeyword);
                    if (neighborKeywordIndex < 0)
                    {
                        continue;
                    }
                    var neighborRegion = fingerprint.OcrItems[neighborKeywordIndex].Region;
                    Point secondKeywordLocationPoint = new Point((int)(neighborRegion.X / 4.8), (int)(neighborRegion.Y / 4.8));

                    g.DrawLine(new Pen(blueBrush, 1), firstKeywordLocationPoint, secondKeywordLocationPoint);

                    //Area for found Keyword
                    int maxDistancePerPixel = (int)parametersV2.MaxDistance;
                    int totalDistanceRadius = (maxDistancePerPixel * 2);
                    g.DrawEllipse(new Pen(greenBrush),
                                  Math.Max(firstKeywordLocationPoint.X - maxDistancePerPixel, 0),
                                  Math.Max(firstKeywordLocationPoint.Y - maxDistancePerPixel, 0), totalDistanceRadius,
                                  totalDistanceRadius);
                    g.DrawEllipse(new Pen(redBrush),
                                  Math.Max(secondKeywordLocationPoint.X - maxDistancePerPixel, 0),
                                  Math.Max(secondKeywordLocationPoint.Y - maxDistancePerPixel, 0), totalDistanceRadius,
                                  totalDistanceRadius);
                }
                else
                {
                    _log.DebugFormat("{0} ist nicht definiert", fingerprint.Vectors[firstKeyword][neighborKeyword].Vector);
                }
            }
        }
    }
}
}
}
