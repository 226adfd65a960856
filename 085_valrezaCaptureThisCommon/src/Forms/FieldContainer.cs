/*
 * Holds a rectangular region together with the page it lies on, with an empty rectangle and page 1
 * by default. Clone gives an independent copy, and CompareTo tests both values for equality.
 */
using System.Drawing;
using System;
namespace valreza.CaptureThis.Common.Forms
{
  [Serializable]
  public class FieldContainer : ICloneable
  {
    private Rectangle region = new Rectangle();
    private int page = 1;

    public Rectangle Region
    {
      get
      {
        return region;
      }
      set
      {
        region = value;
      }
    }

    public int Page
    {
      get
      {
        return page;
      }
      set
      {
        page = value;
      }
    }

    /// <summary>
    /// Instanz entkoppelt klonen
    /// </summary>
    public object Clone()
    {
      // Create the Cloned Object
      FieldContainer FieldContainerCopy = new FieldContainer();
      // Rectangle is a struct, so this assignment copies the value and the clone shares no state
      // with this instance.
      FieldContainerCopy.region = region;
      FieldContainerCopy.page = page;

      return FieldContainerCopy;
    }

    /// <summary>
    /// Vergleich
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool CompareTo(FieldContainer other)
    {
      // Returns true only when region and page both match; a null argument counts as unequal
      // rather than throwing.
      if (other == null)
        return false;

      if (other.region != region)
      {
        return false;
      }
      if (other.page != page)
      {
        return false;
      }

      return true;
    }
  }

}
