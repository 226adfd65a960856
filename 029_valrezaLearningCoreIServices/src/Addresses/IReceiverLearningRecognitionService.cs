namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Recognizes the receiver from learned address mappings.
    /// </summary>
    public interface IReceiverLearningRecognitionService : IAddressRecognitionService
    {
    }
}
