namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Recognition module run before the booking table is selected; the recognition runs the
    /// profile's PreBookingTableSelectionTypeNames.
    /// </summary>
    public interface IPreBookingTableSelection : IRecognitionModule
    {
    }
}
