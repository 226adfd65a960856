/*
 * Attribute that puts a name on a CheckType member; CheckTypeExtensions reads it by reflection.
 */
namespace valreza.CaptureThis.Common.Lookup
{
  public class CheckTypeAttribute : System.Attribute
  {
    public string Name { get; set; }

    /// <summary>Konstruktor</summary>
    public CheckTypeAttribute(string name)
    {
      Name = name;
    }
  }
}
