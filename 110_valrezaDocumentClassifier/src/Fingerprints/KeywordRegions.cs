/*
 * Stores a keyword together with the rectangles where it was found, and decides whether a new
 * rectangle for that keyword falls inside the accepted area. Every change to the regions, to
 * Middle or to CheckMethod reruns ComputeMaxRegion. That method builds a bounding box from the
 * rectangles' top-left corners, or from their center points when Middle is set. It then derives
 * the box's center and its half-diagonal radius, and also stores each of them as a single-element
 * list. In OneCenter mode, CompareTo measures distance from that center. In CheckAllSeparately
 * mode, it tests containment in any stored rectangle. The parameterless constructor leaves regions
 * null, so Regions must be assigned before AddRegion, Middle or CheckMethod are used.
 */
using valreza.AF.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.DocumentClassifier.Fingerprints
{
    [Serializable]
    public class KeywordRegions
    {
        private string keyword;

        public string Keyword
        {
            get { return keyword; }
            set { keyword = value; }
        }


        private List<Rectangle> regions;

        public List<Rectangle> Regions
        {
            get { return regions; }
            set { regions = value; }
        }

        private List<Point> centerPoints;

        public List<Point> CenterPoints
        {
            get { return centerPoints; }
            set { centerPoints = value; }
        }

        private Rectangle maxRegion;

        public Rectangle MaxRegion
        {
            get { return maxRegion; }
            set { maxRegion = value; }
        }

        private Point centerOfMaxRegion;

        public Point CenterOfMaxRegion
        {
            get { return centerOfMaxRegion; }
            set { centerOfMaxRegion = value; }
        }

        private List<Point> centersOfMaxRegions;

        public List<Point> CentersOfMaxRegions
        {
            get { return centersOfMaxRegions; }
            set { centersOfMaxRegions = value; }
        }
                
        double radius;

        public double Radius
        {
            get { return radius; }
        }

        private List<double> radien;

        public List<double> Radien
        {
            get { return radien; }
            set { radien = value; }
        }

        private List<Rectangle> maxRegions;

        public List<Rectangle> MaxRegions
        {
            get { return maxRegions; }
            set { maxRegions = value; }
        }


        /// <summary>
        /// This tolerance is added to the radius in the distance checks, so with the default of
        /// 1000 a radius of 21.19 accepts distances below 1021.19, in the same units as the
        /// rectangles.
        /// </summary>
        private double maxDistanceFault = 1000;

        public double MaxDistanceFault
        {
            get { return maxDistanceFault; }
            set { maxDistanceFault = value; }
        }


        public enum RegionCheckMethod { OneCenter, MultiCenter, CheckAllSeparately }
        /// <summary>
        /// The default applies to the parameterless constructor; the other constructor overwrites
        /// it.
        /// </summary>
        RegionCheckMethod checkMethod = RegionCheckMethod.CheckAllSeparately;
        public RegionCheckMethod CheckMethod
        {
            get { return checkMethod; }
            // Recomputing here throws ArgumentException when no regions, or no center points in
            // middle mode, exist yet.
            set 
            { 
                checkMethod = value;
                ComputeMaxRegion();
            }
        }

        private bool middle = false;

        public bool Middle
        {
            get { return middle; }
            // Switching on rebuilds centerPoints from all current regions. Switching off leaves
            // the old points in place, and ComputeMaxRegion then ignores them.
            set 
            {
                middle = value;
                if (value)
                {
                    centerPoints = GetCenters(regions);
                }
                ComputeMaxRegion();
            }
        }

        public KeywordRegions()
        {

        }

        /// <summary>
        /// The regions list is kept by reference, so later AddRegion calls also grow the caller's
        /// list. An empty list makes ComputeMaxRegion throw.
        /// </summary>
        public KeywordRegions(string keyword, List<Rectangle> regions, bool middle, RegionCheckMethod  checkMethod)
        {
            this.checkMethod = checkMethod;
            this.regions = regions;
            this.keyword = keyword;
            this.middle = middle;
            if (middle) centerPoints = GetCenters(regions); else centerPoints = null;
            ComputeMaxRegion();
        }

        private Point GetCenter(Rectangle region)
        {
            // Uses floating-point halving and then truncation; for example, X 10 and Right 31 give
            // 20.5, which becomes 20.
            return new Point((int)((region.X + region.Right) / 2.0), (int)((region.Y + region.Bottom) / 2.0));
        }

        private List<Point> GetCenters(List<Rectangle> regions)
        {
            List<Point> l = new List<Point>();
            foreach (Rectangle r in regions)
            {
                l.Add(GetCenter(r)); 
            }
            return l;
        }
        
        public void AddRegion(Rectangle region)
        {
            regions.Add(region);
            // centerPoints is kept in step with regions only while middle is on.
            if (middle) centerPoints.Add(GetCenter(region));
            ComputeMaxRegion();
        }

        public void AddRegion(List<Rectangle>  regions)
        {
            this.regions.AddRange(regions);
            if (middle) centerPoints.AddRange(GetCenters(regions));
            ComputeMaxRegion();
        }

        /// <summary>
        /// The bounding box spans only the corner points, or the center points, and not the full
        /// rectangles. A single region therefore gives a box of zero width and height, and a radius
        /// of 0.
        /// </summary>
        private void ComputeMaxRegion()
        {
            int minx;
            int miny;
            int maxx;
            int maxy;

            if (middle)
            {
                if (centerPoints == null || centerPoints.Count == 0) throw new ArgumentException("Liste darf nicht leer sein");
                minx = centerPoints[0].X;
                miny = centerPoints[0].Y;
                maxx = centerPoints[0].X;
                maxy = centerPoints[0].Y;
                for (int i = 1; i < centerPoints.Count; i++)
                {
                    if (centerPoints[i].X < minx) minx = centerPoints[i].X;
                    if (centerPoints[i].Y < miny) miny = centerPoints[i].Y;
                    if (centerPoints[i].Y > maxy) maxy = centerPoints[i].Y;
                    if (centerPoints[i].X > maxx) maxx = centerPoints[i].X;
                }
            }
            else
            { 
                // The same empty check applies in both branches, so an empty region list can never
                // produce a box.
                if (regions == null || regions.Count == 0) throw new ArgumentException("Liste darf nicht leer sein");
                minx = regions[0].X;
                miny = regions[0].Y;
                maxx = regions[0].X;
                maxy = regions[0].Y;
                for (int i = 1; i < regions.Count; i++)
                {
                    if (regions[i].X < minx) minx = regions[i].X;
                    if (regions[i].Y < miny) miny = regions[i].Y;                    
                    if (regions[i].Y > maxy) maxy = regions[i].Y;
                    if (regions[i].X > maxx) maxx = regions[i].X;
                }
            }
            // For example, corners (10,20) and (50,5) give X 10, Y 5, width 40 and height 15.
            MaxRegion = new Rectangle(minx, miny, maxx - minx, maxy - miny);

            // For that box the center is (30,12), since 12.5 is truncated. The single-element
            // lists then mirror MaxRegion and its center, which ComputeRadius reads.
            CenterOfMaxRegion = GetCenter(MaxRegion);
            MaxRegions = new List<Rectangle>();
            MaxRegions.Add(MaxRegion);
            CentersOfMaxRegions = new List<Point>();
            CentersOfMaxRegions.Add(CenterOfMaxRegion);
            ComputeRadius();
            if (CheckMethod == RegionCheckMethod.MultiCenter)
            {
                throw new NotImplementedException("Berechnung für MultiCenter wurde noch nicht implementiert!!");
            }
        }

        /// <summary>
        /// The radius is the distance from the box's top-left corner to its center; for the
        /// example, (20,7) gives the square root of 449, about 21.19.
        /// </summary>
        private void ComputeRadius()
        {
            int x = (centerOfMaxRegion.X - MaxRegion.X);
            int y = (centerOfMaxRegion.Y - MaxRegion.Y);
            radius = GetLengthOfVector(x,y);
            // Both lists built in ComputeMaxRegion hold exactly one entry, so this check passes
            // when called from there.
            if (!(centersOfMaxRegions.Count == maxRegions.Count)) throw new Exception("Regionen und Zentren stimmen nicht übereion");
            radien = new List<double>();
            for (int i=0; i < centersOfMaxRegions.Count; i++)
            {
                x = (centersOfMaxRegions[i].X - maxRegions[i].X);
                y = (centersOfMaxRegions[i].Y - maxRegions[i].Y);
                radien.Add(GetLengthOfVector(x, y));

            }
        }

        private double GetLengthOfVector(int x, int y)
        {
            // Casting before multiplying keeps large coordinates from overflowing int arithmetic.
            return Math.Sqrt((double)x*x+(double)y*y);
        }
        
        /// <summary>
        /// In OneCenter mode, the region's top-left corner is measured against the box center. In
        /// CheckAllSeparately mode, the region must lie wholly inside at least one stored
        /// rectangle, with edges inclusive. A region touching only part of a stored rectangle fails
        /// that test.
        /// </summary>
        public bool CompareTo(Rectangle region)
        {
            if (checkMethod == RegionCheckMethod.OneCenter)
            {
                // Berechnen ob Region in Radius ist:
                if ( GetLengthOfVector(centerOfMaxRegion.X - region.X , centerOfMaxRegion.Y - region.Y) < radius + maxDistanceFault) return true;
            }
            if (checkMethod == RegionCheckMethod.MultiCenter)
            {
                // Berechnen ob Region in Radius ist:
                int i = 0;
                foreach (Point p in CentersOfMaxRegions)
                {
                    if ( GetLengthOfVector(p.X - region.X, p.Y - region.Y) < radien[i]+maxDistanceFault) return true;
                    i++;
                }
            }
            if (checkMethod == RegionCheckMethod.CheckAllSeparately)
            {
                foreach (Rectangle r in regions)
                {
                    if (r.X <= region.X && r.Y <= region.Y && r.Right >= region.Right && r.Bottom >= region.Bottom)
                        return true;
                }
            }
            return false;
        }

        public bool CompareTo(string  keyword, Rectangle region)
        {            
            // The keyword must match exactly, including case, before any geometry is checked.
            if (keyword != this.keyword) return false;
            return CompareTo(region);
        }

        public bool CompareTo(IBayesFeature feature)
        {
            // Forwards the feature's Text and Region to the keyword-and-rectangle overload.
            return CompareTo(feature.Text, feature.Region);
        }
    }
}
