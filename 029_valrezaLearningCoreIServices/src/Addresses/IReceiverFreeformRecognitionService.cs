namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Recognizes the receiver by free-form search over the address data.
    /// </summary>
    public interface IReceiverFreeformRecognitionService : IAddressRecognitionService
    {
    }
}
