/*
 * Searches a bitmap for elongated four-sided shapes with Emgu CV and collects each hit as a
 * Contour of integer points in one ContourContainer, tagged with the pass that found it.
 * RecognizeRectangles runs four passes in a fixed order (A1, A2, B1, B2), and all of them write to
 * the same container, so several passes can store the same shape. Each pass converts the image to
 * grayscale, builds an edge image, traces outer contours and simplifies each one to a polygon.
 * CheckAndAddRectangle then applies the size, corner-count, angle, side-ratio and shape-difference
 * tests in that order and stores the contours that pass. Variant B can also descend into child
 * contours through VNext.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.Imaging.ImageRecognition
{
    public class ContourRecognizer
    {
        /// <summary>
        /// The Bitmap is wrapped in an Emgu colour image only for the search; hits are copied into
        /// Contour objects, so the returned container does not depend on that image after disposal.
        /// </summary>
        public ContourContainer RecognizeRectangles(Bitmap bitmap, ContourRecognitionSettings contourRecognitionSettings)
        {
            using (Image<Bgr, byte> coloredImage = new Image<Bgr, byte>(bitmap))
            {
                return RecognizeRectangles(contourRecognitionSettings, coloredImage);
            }
        }

        internal ContourContainer RecognizeRectangles(ContourRecognitionSettings recognitionSettings, Image<Bgr, byte> coloredImage)
        {
            // One container collects the results of all four passes; nothing is cleared between
            // them.
            ContourContainer contourContainer = new ContourContainer();

            // The first argument is the def flag for GetCanny, which chooses how the edge image is
            // made; the variant value is stored on every contour this pass adds.
            RecognizeVarianteA(true, contourContainer, coloredImage, recognitionSettings, ContourRecognitionVariant.VarianteA1);
            RecognizeVarianteA(false, contourContainer, coloredImage, recognitionSettings, ContourRecognitionVariant.VarianteA2);

            RecognizeVarianteB(true, contourContainer, coloredImage, recognitionSettings, ContourRecognitionVariant.VarianteB1);
            RecognizeVarianteB(false, contourContainer, coloredImage, recognitionSettings, ContourRecognitionVariant.VarianteB2);

            return contourContainer;
        }

        /// <summary>
        /// Abarbeitung der Variante A. Es werden aus einem "Jpeg-bearbeiteten" Bild KonturenInformationen
        /// erfasst und das Ergebnis zurückgeliefert.
        /// </summary>
        private bool RecognizeVarianteA(bool def, ContourContainer contourContainer, Image<Bgr, byte> coloredImage, ContourRecognitionSettings contourRecognitionSettings, 
                                        ContourRecognitionVariant recognitionVariant)
        {
            // get grayscale image
            using (Image<Gray, byte> gray = coloredImage.Convert<Gray, byte>())
            {
                // detect Edges
                using (Image<Gray, byte> cannyEdges = GetCanny(def, gray, contourRecognitionSettings))
                {
                    // detects quadrils
                    return RecognizeVarianteALogic(contourContainer, cannyEdges, contourRecognitionSettings, recognitionVariant);
                }    
            }
        }

        private bool RecognizeVarianteALogic(ContourContainer contourContainer, Image<Gray, byte> cannyEdges, ContourRecognitionSettings contourRecognitionSettings, 
                                             ContourRecognitionVariant recognitionVariant)
        {
            bool foundRect = false;
            using (MemStorage storage = new MemStorage())
            {
                // Only outermost contours are retrieved, walked as a sibling chain through HNext
                // until null.
                for (Contour<Point> contours = cannyEdges.FindContours(CHAIN_APPROX_METHOD.CV_CHAIN_APPROX_SIMPLE, RETR_TYPE.CV_RETR_EXTERNAL);
                                contours != null; contours = contours.HNext)
                {

                    // The tolerance is 5% of the perimeter, so a 400-pixel outline may deviate by
                    // up to 20 pixels from its simplified polygon.
                    Contour<Point> currentContour = contours.ApproxPoly(contours.Perimeter * 0.05, storage);

                    // Every contour is tested even after a hit, so one image can add several
                    // shapes; the result only tells whether at least one was added.
                    if (CheckAndAddRectangle(contourContainer, contourRecognitionSettings, currentContour, recognitionVariant))
                    {
                        foundRect = true;
                    }
                }
            }

            return foundRect;
        }

        /// <summary>
        /// pointFs holds the corners of the contour's minimum-area rectangle and feeds the angle
        /// and ratio tests, while currentContour feeds the difference test and is what gets stored;
        /// the first failing test ends the check with false.
        /// </summary>
        private bool CheckAndAddRectangle(ContourContainer contourContainer, ContourRecognitionSettings contourRecognitionSettings, Contour<Point> currentContour,
                                                PointF[] pointFs, 
                                                ContourRecognitionVariant recognitionVariant)
        {
            // check Angle
            if (!CheckAngle(pointFs, contourRecognitionSettings.MaximumAngle))
            {
                return false;
            }

            // check ratio
            if (!CheckRatio(pointFs, contourRecognitionSettings.Ratio))
            {
                return false;
            }
                    
            // check difference
            if (!CheckDifference(currentContour, contourRecognitionSettings.MaxDif))
            {
                return false;
            }
                          
            // draw
            if (!CheckAndAddElementToHide(contourContainer, currentContour, recognitionVariant))
            {
                return false;
            }
        
            return true;
        }

        /// <summary>
        /// Abarbeitung der Variante B. Es werden aus einem "Raw" Bild KonturenInformationen
        /// erfasst und das Ergebnis zurückgeliefert.
        /// </summary>
        private bool RecognizeVarianteB(bool def, ContourContainer contourContainer,  Image<Bgr, byte> coloredImage, ContourRecognitionSettings contourRecognitionSettings, 
                                        ContourRecognitionVariant recognitionVariant)
        {
            // get grayscale image
            using (Image<Gray, byte> gray = coloredImage.Convert<Gray, byte>())
            {
                // detect Edges
                using (Image<Gray, byte> cannyEdges = GetCanny(def, gray, contourRecognitionSettings))
                {
                    // Contours found below live in this storage, so the whole recognition has to
                    // run before the block ends.
                    using (MemStorage storage = new MemStorage())
                    {
                        // cvCanny writes its edges into cannyEdges, replacing what GetCanny put
                        // there, so in this variant GetCanny mainly supplies an image of the right
                        // size; the thresholds go upper first, lower second, with aperture 3.
                        CvInvoke.cvCanny(gray, cannyEdges, contourRecognitionSettings.Obergrenze, contourRecognitionSettings.Untergrenze, 3);
                        Contour<Point> contours = cannyEdges.FindContours(CHAIN_APPROX_METHOD.CV_CHAIN_APPROX_SIMPLE, RETR_TYPE.CV_RETR_EXTERNAL, storage);

                        // detects quadrils
                        return RecognizeVarianteBLogic(contourContainer, contours, contourRecognitionSettings, recognitionVariant);
                    }
                }
            }
        }

        /// <summary>
        /// With def set, the result is a new image of the same size with no edge detection applied;
        /// otherwise Canny edges from the two configured thresholds are blurred with a 3-pixel
        /// Gaussian kernel.
        /// </summary>
        private Image<Gray, byte> GetCanny(
            bool def, Image<Gray, byte> gray, 
            ContourRecognitionSettings contourRecognitionSettings)
        {
            if (def)
            {
                return new Image<Gray, byte>(gray.Size);
            }
            else
            {
                var grenzeOben = new Gray(contourRecognitionSettings.Obergrenze);
                var grenzeUnten = new Gray(contourRecognitionSettings.Untergrenze);

                // After blurring, the edge map is no longer two-valued; FindContours treats every
                // non-zero pixel as foreground, so the blur widens the traced edges.
                return gray.Canny(grenzeOben, grenzeUnten).SmoothGaussian(3);
            }
        }

        /// <summary>
        /// Walks one level of the contour tree through HNext and may recurse into child levels
        /// through VNext; the returned flag reflects hits at this level only, because results of
        /// recursive calls are discarded.
        /// </summary>
        private bool RecognizeVarianteBLogic(ContourContainer contourContainer,
            Contour<Point> contours, ContourRecognitionSettings contourRecognitionSettings,
                                             ContourRecognitionVariant recognitionVariant)
        {
            bool foundRect = false;

            for (; contours != null; contours = contours.HNext)
            {
                // Approximation uses the contour list's own storage, so the simplified contour
                // lives as long as the found contours.
                Contour<Point> approxContour = contours.ApproxPoly(contours.Perimeter * 0.05, contours.Storage);
                if (!CheckAndAddRectangle(contourContainer, contourRecognitionSettings, approxContour, recognitionVariant))
                {
                    // A rejected contour ends its branch here; its children are not visited.
                    continue;
                }

                foundRect = true;

                // A stored shape whose corners are all near right angles has its children searched
                // as well.
                if (IsRectangle(approxContour))
                {
                    Contour<Point> nextContours = contours.VNext;
                    if (nextContours != null) RecognizeVarianteBLogic(contourContainer, nextContours, contourRecognitionSettings, recognitionVariant);
                    continue;
                }

                // falls das Verhältnis stimmt, wird weitergearbeitet. 8.3.2017
                MCvBox2D box = approxContour.GetMinAreaRect();
                // Aspect ratio of the rotated bounding box: 300 by 60 gives 5, and 100 by 90 gives
                // about 1.1.
                double ratio = ((double)box.size.Width) / box.size.Height;
                // Only a ratio strictly between 3 and 8 stops the descent: the 300 by 60 box
                // leaves its children unvisited, while the 100 by 90 box has them searched.
                if (3.0 < ratio &&  ratio < 8.0)
                {
                }
                else
                {
                    Contour<Point> nextContours = contours.VNext;
                    if (nextContours != null) RecognizeVarianteBLogic(contourContainer, nextContours, contourRecognitionSettings,recognitionVariant);
                    continue;
                }
            }

            return foundRect;
        }

        /// <summary>
        /// The area must strictly exceed MinSizeForAreaInPx and the polygon must have exactly four
        /// points before the rectangle corners are computed and the remaining tests run.
        /// </summary>
        private bool CheckAndAddRectangle(ContourContainer contourContainer, ContourRecognitionSettings contourRecognitionSettings, Contour<Point> approxContour, ContourRecognitionVariant recognitionVariant)
        {
            if (approxContour.Area <= contourRecognitionSettings.MinSizeForAreaInPx)
                return false;

            if (approxContour.Total != 4)
                return false;

            PointF[] pointFs = approxContour.GetMinAreaRect().GetVertices().ToArray();
            return CheckAndAddRectangle(contourContainer, contourRecognitionSettings, approxContour, pointFs, recognitionVariant);
        }

        private bool CheckAndAddElementToHide(ContourContainer contourContainer, Contour<System.Drawing.Point> approxContour, ContourRecognitionVariant recognitionVariant)
        {
            // Each stored contour gets a unique generated name, so duplicates from different
            // passes stay separate entries.
            Contour contour = new Contour("Anonym-" + Guid.NewGuid().ToString());
            contour.RecognitionVariant = recognitionVariant;
            foreach (var mPoint in approxContour.ToArray())
            {
                PointF pointF = mPoint;
                // Casting to int truncates toward zero; contour points are already whole numbers,
                // so nothing is lost for them.
                Point point = new Point((int)pointF.X, (int)pointF.Y);
                contour.Points.Add(point);
            }
            contourContainer.Add(contour);
            return true;
        }

        /// <summary>
        /// Checks every corner of the closed polygon, including the one joining the last edge to
        /// the first through the modulo index.
        /// </summary>
        private bool IsRectangle(Contour<Point> currentContour)
        {
            Point[] vertices = currentContour.ToArray();
            LineSegment2D[] edges = PointCollection.PolyLine(vertices, true);
            for (int i = 0; i < edges.Length; i++)
            {
                LineSegment2D edge = edges[(i + 1) % edges.Length];
                double angle = Math.Abs(edge.GetExteriorAngleDegree(edges[i]));
                // Accepts exterior angles from 45 to 135 degrees inclusive; a 100-degree corner
                // passes, while a single 30-degree corner rejects the polygon.
                if (angle < 45 || angle > 135) // angle should nearly 90 degree
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Measures the slope of the rectangle's longest side against the horizontal and passes
        /// when it is below winkel degrees; any point count other than four fails at once.
        /// </summary>
        private bool CheckAngle(PointF[] pts, double winkel)
        {
            if (pts.Count() != 4)
                return false;

            // only using rectangles.
            LineSegment2DF[] edges = PointCollection.PolyLine(pts, true);

            // search the longest line segment
            LineSegment2DF longestLineSegment = GetLongestLineSegment(edges);

            // for later using, Lower limit
            PointF min = new PointF();
            // min is the low corner of the box spanned by the longest edge; because it is built
            // from that edge's own coordinates, the exact equality tests below can match.
            min.X = Math.Min(longestLineSegment.P1.X, longestLineSegment.P2.X);
            min.Y = Math.Min(longestLineSegment.P1.Y, longestLineSegment.P2.Y);

            // bring the straight line lower left and upper right on the diagonal.
            PointF up, low;

            // Offsets from min are never negative, so the second condition always holds; in effect
            // P2 becomes low only when it lies strictly beyond min on both axes and has
            // non-negative coordinates.
            if ((longestLineSegment.P2.X - min.X > 0 && longestLineSegment.P2.Y - min.Y > 0)
                && (longestLineSegment.P1.X - min.X >= 0 && longestLineSegment.P1.Y - min.Y >= 0)
                && (longestLineSegment.P2.X >= 0 && longestLineSegment.P2.Y >= 0))
            {
                low = longestLineSegment.P2;
                up = longestLineSegment.P1;
            }
            else
            {
                up = longestLineSegment.P2;
                low = longestLineSegment.P1;
            }

            // case a:
            if (up.X - min.X == 0 && up.Y - min.Y == 0) // means the (0,0) lies in the upper right
            {
                // Example: edge (10,10) to (110,20) gives min (10,10), low (110,20) and up
                // (10,10); atan2(10,100) is about 5.7 degrees, so it passes when winkel is 10.
                if (BerechneWinkel(low.X - min.X, low.Y - min.Y) < winkel) // true means its angle is lower then winkel
                {
                    return true;
                }
            }
            // case b:
            else if (up.X - min.X == 0 && low.Y - min.Y == 0) // less likely but possible
            {
                // Example: edge (110,10) to (10,20) gives up (10,20) and low (110,10); the angle
                // is atan2(10,100), about 5.7 degrees.
                if (BerechneWinkel(low.X - min.X, up.Y - min.Y) < winkel) // true means its angle is lower then winkel
                {
                    return true;
                }
            }
            // case c: In this case the Angle may not be possible to calculate, because of a rounding error.
            else if (low.X - min.X == 0 && up.Y - min.Y == 0) // less likely but possible
            {
                // Example: edge (10,20) to (110,10) gives up (110,10) and low (10,20), again about
                // 5.7 degrees; a horizontal edge from (10,10) to (110,10) also lands here with 0
                // degrees.
                if (BerechneWinkel(up.X - min.X, low.Y - min.Y) < winkel) // true means its angle is lower then winkel
                {
                    return true;
                }
            }
            // An edge matching none of the three cases, or whose angle reaches winkel, fails.
            return false;
        }

        private static LineSegment2DF GetLongestLineSegment(LineSegment2DF[] edges)
        {
            // The strict comparison means ties keep the earliest edge.
            double maxLength = 0;
            int longes = 0;
            for (int i = 0; i < edges.Length; i++)
            {
                if (edges[i].Length > maxLength)
                {
                    maxLength = edges[i].Length;
                    longes = i;
                }
            }
            LineSegment2DF longestLineSegment = edges[longes];
            return longestLineSegment;
        }

        private double BerechneWinkel(double x, double y)
        {
            // Angle in degrees; with both inputs non-negative, as CheckAngle passes them, the
            // result lies between 0 and 90.
            double d = Math.Atan2(y, x) * 180 / Math.PI;
            return d;
        }

        private bool CheckRatio(PointF[] pts, double ratio)
        {
            LineSegment2DF[] edges = PointCollection.PolyLine(pts, true);

            if (edges.Count() != 4)
                return false;

            // search the longest line segment
            double maxlength = 0;
            for (int i = 0; i < edges.Length; i++)
            {
                if (edges[i].Length > maxlength)
                    maxlength = edges[i].Length;
            }

            // search for the smallest line
            double minlength = maxlength;
            for (int i = 0; i < edges.Length; i++)
            {
                if (edges[i].Length < minlength)
                    minlength = edges[i].Length;
            }
            // Passes only elongated shapes: sides of 200 and 40 give 5, which passes for a ratio
            // of 3, while a square gives 1 and fails.
            return maxlength / minlength > ratio;
        }

        /**
        * Checks the difference between the extracted contour and recentangle itself.
        * In a polygon the four sides will be saved, and later compared with the rectangle.
        */
        private bool CheckDifference(Contour<Point> contour, double maxDif)
        {
            // The minimum-area rectangle and the simplified contour both become closed edge rings
            // so that their corners can be paired.
            LineSegment2DF[] edges = PointCollection.PolyLine(contour.GetMinAreaRect().GetVertices().ToArray(), true);
            LineSegment2D[] polygon = PointCollection.PolyLine(contour.ToArray(), true);

            if (edges.Count() != 4 || polygon.Count() != 4)
                return false;

            // stored the distance of a point of the two rectangles
            List<double> distanceList = new List<double>();

            // Rotates the rectangle's edge list to start at the contour's first vertex, matched
            // within 0.01 pixels.
            edges = SetStartPoint(edges, polygon[0].P1);

            // Reverses the rectangle's direction when it runs opposite to the contour, so that
            // edge i of both covers the same corner pair.
            if (!SameClockwise(polygon, edges))
                edges = ChangeClockwise(edges);

            // search the longest line segment
            double maxlength = 0;
            int maxlenghtIndex = 0;
            for (int i = 0; i < edges.Length; i++)
            {
                if (edges[i].Length > maxlength)
                {
                    maxlength = edges[i].Length;
                    maxlenghtIndex = i;
                }
            }

            // Edges 0 and 2 together hold all four corners, so these distances pair every contour
            // corner with its rectangle corner.
            double distance1 = Distance(edges[0].P1, polygon[0].P1);
            double distance2 = Distance(edges[0].P2, polygon[0].P2);
            double distance3 = Distance(edges[2].P1, polygon[2].P1);
            double distance4 = Distance(edges[2].P2, polygon[2].P2);
            double longestDistance = edges[maxlenghtIndex].Length;

            // Dividing by the longest rectangle side makes the tolerance independent of shape
            // size.
            distanceList.Add(distance1 / longestDistance);
            distanceList.Add(distance2 / longestDistance);
            distanceList.Add(distance3 / longestDistance);
            distanceList.Add(distance4 / longestDistance);

            double dif = 0;
            foreach (var max in distanceList)
            {
                if (max > maxDif)
                    return false;
                dif += max;
            }
            // Each normalised distance must stay within maxDif and their sum within 1.7 times
            // maxDif; with maxDif 0.05 and a 200-pixel side, offsets of 4, 6, 2 and 0 pixels give
            // a sum of 0.06, below 0.085, so the contour passes.
            return dif <= maxDif * 1.7;
        }

        double Distance(PointF p1, PointF p2)
        {
            return Math.Sqrt(Math.Abs(p1.X - p2.X) * Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y) * Math.Abs(p1.Y - p2.Y));
        }

        /// <summary>
        /// Once both start at the same corner, the contour's second vertex lying on the rectangle's
        /// first edge means same direction and lying on its last edge means opposite; otherwise the
        /// nearer of rect[0].P2 and rect[2].P2 decides.
        /// </summary>
        bool SameClockwise(LineSegment2D[] polygon, LineSegment2DF[] rect)
        {
            if (rect.Count() != 4 || polygon.Count() != 4)
                return false;

            // set the start point. 
            if (!(Math.Abs(polygon[0].P1.X - rect[0].P1.X) < 0.01 && Math.Abs(polygon[0].P1.Y - rect[0].P1.Y) < 0.01))
                rect = SetStartPoint(rect, polygon[0].P1);

            // both being counterclockwise
            if (rect[0].Side(polygon[0].P2) == 0)
                return true;

            // counterclockwise, but in rect clockwise
            if (rect[3].Side(polygon[0].P2) == 0)
                return false;

            // have to compare, which has a smaller distance to rect[0].P2, to rect[2].P2
            double dis02 = Distance(polygon[0].P2, rect[0].P2);
            double dis22 = Distance(polygon[0].P2, rect[2].P2);
            if (dis02 < dis22) // smaller distance, meanse in the same direction
                return true;

            return false;
        }

        /// <summary>
        /// Edge 0 begins within 0.01 of start, and each later edge begins exactly where the
        /// previous one ends; input of any other length gives four default segments.
        /// </summary>
        LineSegment2DF[] SetStartPoint(LineSegment2DF[] polygon, PointF start)
        {
            // To store the new edges from the rectangle.
            LineSegment2DF[] newRect = new LineSegment2DF[4];

            if (polygon.Count() != 4)
                return newRect;

            // First the first point is evaluated.
            for (int i = 0; i < polygon.Count(); i++)
            {
                if (Math.Abs(polygon[i].P1.X - start.X) < 0.01 && Math.Abs(polygon[i].P1.Y - start.Y) < 0.01)
                {
                    newRect[0] = new LineSegment2DF(polygon[i].P1, polygon[i].P2);
                    break;
                }
            }

            // Now, the rest should be counter-clockwise arranged.
            for (int i = 1; i < newRect.Count(); i++)
            {
                // Chaining uses exact equality, which holds because consecutive edges of a closed
                // polyline share the same point values.
                LineSegment2DF edge = GetEdgeByStartPoint(polygon, newRect[i - 1].P2);
                newRect[i] = new LineSegment2DF(edge.P1, edge.P2);
            }

            return newRect;
        }

        /// <summary>
        /// Builds the ring traversed the other way: A→B, B→C, C→D, D→A becomes A→D, D→C, C→B, B→A.
        /// </summary>
        LineSegment2DF[] ChangeClockwise(LineSegment2DF[] polygon)
        {
            LineSegment2DF[] newRect = new LineSegment2DF[4];

            if (polygon.Count() != 4)
                return newRect;

            newRect[0] = new LineSegment2DF(polygon[0].P1, GetEdgeByEndPoint(polygon, polygon[0].P1).P1);
            for (int i = 1; i < polygon.Count(); i++)
            {
                newRect[i] = new LineSegment2DF(newRect[i - 1].P2, GetEdgeByEndPoint(polygon, newRect[i - 1].P2).P1);
            }
            return newRect;
        }

        /**
         * Searches for an point in the array of LineSegment2D and gives back the LineSegment the point belongs.
         */
        LineSegment2DF GetEdgeByEndPoint(IEnumerable<LineSegment2DF> polygon, PointF endPoint)
        {
            foreach (var edge in polygon)
            {
                var p2 = (PointF)edge.P2;
                if (p2.X == endPoint.X && p2.Y == endPoint.Y)
                    return edge;
            }
            // When no edge ends exactly at the point, a default segment is returned.
            return new LineSegment2DF();
        }

        /**
         * Searches for an point in the array of LineSegment2D and gives back the LineSegment the point belongs.
         */
        LineSegment2DF GetEdgeByStartPoint(IEnumerable<LineSegment2DF> polygon, PointF startPoint)
        {
            foreach (var edge in polygon)
            {
                var p1 = (PointF)edge.P1;
                if (p1.X == startPoint.X && p1.Y == startPoint.Y)
                    return edge;
            }
            // When no edge starts exactly at the point, a default segment is returned.
            return new LineSegment2DF();
        }
    }
}
