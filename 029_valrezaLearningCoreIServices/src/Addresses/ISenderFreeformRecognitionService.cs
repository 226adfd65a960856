namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Recognizes the sender by free-form search over the address data.
    /// </summary>
    public interface ISenderFreeformRecognitionService : IAddressRecognitionService
    {
    }
}
