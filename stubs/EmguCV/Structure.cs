// Stand-in for the structures of Emgu CV 2.x (colours, boxes, line segments) that the tree names.
using System;
using System.Drawing;

namespace Emgu.CV.CvEnum
{
    public enum CHAIN_APPROX_METHOD { CV_CHAIN_APPROX_NONE = 1, CV_CHAIN_APPROX_SIMPLE = 2 }
    public enum RETR_TYPE { CV_RETR_EXTERNAL = 0, CV_RETR_LIST = 1 }
}

namespace Emgu.CV.Structure
{
    public interface IColor { }

    /// <summary>
    /// Bgr has no members in this stub, unlike Emgu CV, whose Bgr has a constructor taking blue,
    /// green and red and has Blue, Green and Red properties.
    /// </summary>
    public struct Bgr : IColor { }

    public struct Gray : IColor
    {
        public Gray(double intensity) { Intensity = intensity; }
        public double Intensity { get; set; }
    }

    /// <summary>A rotated rectangle: centre, size and angle in degrees.</summary>
    public struct MCvBox2D
    {
        public PointF center;
        public SizeF size;
        public float angle;

        public MCvBox2D(PointF center, SizeF size, float angle) { this.center = center; this.size = size; this.angle = angle; }

        public PointF[] GetVertices()
        {
            double a = angle * Math.PI / 180, cos = Math.Cos(a) / 2, sin = Math.Sin(a) / 2;
            var c = center;
            Func<double, double, PointF> p = (dx, dy) => new PointF((float)(c.X + dx), (float)(c.Y + dy));
            return new[]
            {
                p(-size.Width * cos + size.Height * sin, -size.Width * sin - size.Height * cos),
                p(size.Width * cos + size.Height * sin, size.Width * sin - size.Height * cos),
                p(size.Width * cos - size.Height * sin, size.Width * sin + size.Height * cos),
                p(-size.Width * cos - size.Height * sin, -size.Width * sin + size.Height * cos)
            };
        }
    }

    public struct LineSegment2D
    {
        public LineSegment2D(Point p1, Point p2) { P1 = p1; P2 = p2; }
        public Point P1 { get; set; }
        public Point P2 { get; set; }
        public double Length { get { return Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2)); } }

        /// <summary>The angle in degrees by which this segment's direction turns into the other's.</summary>
        public double GetExteriorAngleDegree(LineSegment2D other)
        {
            double x1 = P2.X - P1.X, y1 = P2.Y - P1.Y, x2 = other.P2.X - other.P1.X, y2 = other.P2.Y - other.P1.Y;
            return Math.Atan2(x1 * y2 - y1 * x2, x1 * x2 + y1 * y2) * 180 / Math.PI;
        }
    }

    public struct LineSegment2DF
    {
        public LineSegment2DF(PointF p1, PointF p2) { P1 = p1; P2 = p2; }
        public PointF P1 { get; set; }
        public PointF P2 { get; set; }
        public double Length { get { return Math.Sqrt(Math.Pow(P2.X - P1.X, 2) + Math.Pow(P2.Y - P1.Y, 2)); } }

        /// <summary>1 or -1 by the side of the line the point lies on, 0 on the line.</summary>
        public int Side(PointF point)
        {
            double cross = (P2.X - P1.X) * (point.Y - P1.Y) - (P2.Y - P1.Y) * (point.X - P1.X);
            return Math.Abs(cross) < 1e-9 ? 0 : Math.Sign(cross);
        }
    }
}
