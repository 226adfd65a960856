namespace valreza.ImageViewer
{
  using System.Drawing;

  /// <summary>
  /// Eine Linie, die ein Viewer über DrawLine auf eine Seite zeichnet (mit oder ohne Pfeil).
  /// </summary>
  public class Linie
  {
    public int Page { get; set; }

    public bool Arrow { get; set; }

    public float Thickness { get; set; }

    public Color Color { get; set; }

    /// <summary>
    /// Where the line runs, in document coordinates: from (X, Y) to (X + Width, Y + Height).
    /// </summary>
    public Rectangle Line { get; set; }
  }
}
