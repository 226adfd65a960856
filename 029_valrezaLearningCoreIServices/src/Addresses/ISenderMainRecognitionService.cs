namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Recognizes the sender: all sender recognizers in turn.
    /// </summary>
    public interface ISenderMainRecognitionService : IAddressRecognitionService
    {
    }
}
