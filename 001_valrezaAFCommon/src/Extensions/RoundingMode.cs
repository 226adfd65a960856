/*
 * Selects a rounding strategy by name. Normal (0) is the default value.
 */
namespace valreza.AF.Common.Extensions
{
  public enum RoundingMode
  {
    Normal = 0,
    Up = 1,
    Down = 2,
    Mercantile = 3,
    }
}
