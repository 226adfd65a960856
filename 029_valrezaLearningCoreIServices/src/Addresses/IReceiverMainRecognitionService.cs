namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Recognizes the receiver: learning first, then free-form search on import.
    /// </summary>
    public interface IReceiverMainRecognitionService : IAddressRecognitionService
    {
    }
}
