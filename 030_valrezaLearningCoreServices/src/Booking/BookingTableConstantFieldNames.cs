namespace valreza.Learning.Core.Services.Booking;

/// <summary>
/// Names of fields used in booking tables.
/// </summary>
public static class BookingTableConstantFieldNames
{
    /// <summary>
    /// Field name Sachkonto
    /// </summary>
    public static string Sachkonto = "Sachkonto";

    /// <summary>
    /// Field name Kreditorennummer
    /// </summary>
    public static string Kreditorennummer = "Kreditorennummer";
}
