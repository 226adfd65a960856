namespace valreza.AF.Common.Extensions
{
  /// <summary>
  /// Rounding modes; Normal is the 0 default.
  /// </summary>
  public enum RoundingMode
  {
    Normal = 0,
    Up = 1,
    Down = 2,
    Mercantile = 3,
    Commercial = Mercantile,
    // used by the CI validations (136)
    ToNegativeInfinity = Down,
    ToPositiveInfinity = Up,
    AwayFromZero = Mercantile,
    MidpointRounding = Mercantile,
    // used by the validation core (044): to even (Math.Round's default), half away from zero, towards zero
    Default = Normal,
    NORMAL = Normal,
    Round = Normal,
    Nearest = Normal,
    RoundingNear = Normal,
    ToEven = Normal,
    Midpoint = Normal,
    ByStandardRule = Normal,
    Financial = Mercantile,
    RoundHalfUp = Mercantile,
    ROUND_HALF_UP = Mercantile,
    MidpointToAwayFromZero = Mercantile,
    MidPointFarFromRoundingValue = Mercantile,
    Truncate = Down,
    // used by the d.3 export (054): symmetric arithmetic rounding, half away from zero
    Symmetric = Mercantile,
    // used by the QA (037): to even
    MidpointToEven = Normal,
    // used by the learning files' progress (028)
    AlwaysRoundUp = Up,
        // used by the recognition engine (106): line items, amounts, validations
        Kaufmann = Mercantile,
        Floor = Down,
        Ceiling = Up,
        Mathematically = Normal,
    // used by the recognition engine (106)
    AlwaysUp = Up,
    // used by the damage assessments (153): to even, floor, half away from zero
    Mathematisch = Normal,
    Abrunden = Down,
    FinanziellUp = Mercantile
    }
}
