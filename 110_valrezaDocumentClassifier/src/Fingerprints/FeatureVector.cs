/*
 * Represents the offset between two rectangles as a 2D vector, measured between top-left corners
 * or between centres, or the difference of two such vectors. Length is the Euclidean norm of the
 * components, computed once in each constructor. The alignment flags compare the stored
 * rectangles' X or Y against Tolerance.
 */
using System;
using System.Drawing;

namespace valreza.DocumentClassifier.Fingerprints
{
  public class FeatureVector
  {
    #region Properties

    private double length;
    public double Length
    {
      get { return length; }
      set { length = value; }
    }

    private double xComponent;
    public double XComponent
    {
      get { return xComponent; }
      set { xComponent = value; }
    }

    private double yComponent;
    public double YComponent
    {
      get { return yComponent; }
      set { yComponent = value; }
    }
    /// <summary>
    /// Largest absolute coordinate difference that still counts as aligned; neither constructor
    /// sets it, so it stays 5 unless assigned.
    /// </summary>
    private int tolerance = 5;
    public int Tolerance
    {
      get { return tolerance; }
      set { tolerance = value; }
    }

    /// <summary>
    /// Returns the length of this vector minus the given one. Example: (3,4) against (0,0) gives 5.
    /// </summary>
    public double DistanceToVector(FeatureVector vector)
    {
      FeatureVector difference = new FeatureVector(this, vector);
      double returnValue = 0.0;
      returnValue += (difference.XComponent * difference.XComponent);
      returnValue += (difference.YComponent * difference.YComponent);
      returnValue = Math.Sqrt(returnValue);
      return returnValue;
    }

    public double DistanceToVector(FeatureVector vector, out FeatureVector differenceVector)
    {
      FeatureVector difference = new FeatureVector(this, vector);
      double returnValue = 0.0;
      returnValue += (difference.XComponent * difference.XComponent);
      returnValue += (difference.YComponent * difference.YComponent);
      returnValue = Math.Sqrt(returnValue);
      differenceVector = difference;
      return returnValue;
    }

    public FeatureVector DifferenceVector(FeatureVector vector)
    {
      return new FeatureVector(this, vector);
    }

    private Rectangle region1;
    public Rectangle Region1
    {
      get { return region1; }
      set { region1 = value; }
    }

    private Rectangle region2;
    public Rectangle Region2
    {
      get { return region2; }
      set { region2 = value; }
    }

    /// <summary>
    /// Compares the two X coordinates by absolute difference. Example: X 10 and 14 differ by 4,
    /// within the default tolerance of 5, so true. Vectors from the subtracting constructor hold
    /// empty rectangles and so report true while Tolerance is not negative.
    /// </summary>
    public bool XAlignment
    {
      get
      {
        double differenz = 0.0;
        bool bRückgabe=false;
        if (region1.X > region2.X)
        {
          differenz = region1.X - region2.X;
        }
        else
        {
          differenz = region2.X - region1.X;
        }
        if (differenz <= tolerance) bRückgabe = true;
        return bRückgabe;
      }
    }
    public bool YAlignment
    {
      get
      {
        double differenz = 0.0;
        bool bRückgabe = false;
        if (region1.Y > region2.Y)
        {
          differenz = region1.Y - region2.Y;
        }
        else
        {
          differenz = region2.Y - region1.Y;
        }
        if (differenz <= tolerance) bRückgabe = true;
        return bRückgabe;
      }
    }

    #endregion

    #region Construction

    public FeatureVector(Rectangle referenceRegion, Rectangle region, bool middle)
    {
      region1 = referenceRegion;
      region2 = region;
      if (middle)
      {
        // Dividing by 2.0 keeps half units, so odd sizes are not truncated. Example: reference
        // (0,0,10,20) has centre (5,10) and region (10,10,4,4) has centre (12,12), giving
        // components (7,2) and Length about 7.28. The same rectangles without middle give (10,10).
        double referenceRegionHalfWidth = referenceRegion.Width / 2.0;
        double referenceRegionHalfHeight = referenceRegion.Height / 2.0;

        double regionHalfWidth = region.Width / 2.0;
        double regionHalfHeight = region.Height / 2.0;

        referenceRegionHalfWidth = referenceRegion.X + referenceRegionHalfWidth;
        referenceRegionHalfHeight = referenceRegion.Y + referenceRegionHalfHeight;

        regionHalfWidth = region.X + regionHalfWidth;
        // region2 was assigned from region above, so this reads the same Y value.
        regionHalfHeight = region2.Y + regionHalfHeight;

        XComponent = regionHalfWidth - referenceRegionHalfWidth;
        YComponent = regionHalfHeight - referenceRegionHalfHeight;
      }
      else // !middle
      {
        XComponent = (double)region.X - (double)referenceRegion.X; // Abstand der beiden Regionen in x-Richtung
        YComponent = (double)region.Y - (double)referenceRegion.Y; // Abstand der beiden Regionen in y-Richtung
      }

      //Pythagoras -> Länge des Differenz-Vektors
      length = Math.Sqrt((XComponent * XComponent) + (YComponent * YComponent));
    }

    /// <summary>
    /// Component-wise vector1 minus vector2; both rectangles are set empty because the result
    /// belongs to no pair of regions.
    /// </summary>
    public FeatureVector(FeatureVector vector1, FeatureVector vector2)
    {
      XComponent = vector1.XComponent - vector2.XComponent;
      YComponent = vector1.YComponent - vector2.YComponent;
      region1 = new Rectangle(0, 0, 0, 0);
      region2 = new Rectangle(0, 0, 0, 0);
      length = Math.Sqrt((XComponent * XComponent) + (YComponent * YComponent));
    }
    #endregion
  }
}
