using valreza.CaptureThis.Common.Addresses;

namespace valreza.Learning.Core.IServices.Addresses
{
    /// <summary>
    /// Compares two receivers and reports the outcome as a ReceiverComparisonResult.
    /// </summary>
    public interface IReceiverComparison
    {
        /// <summary>
        /// Compares two receivers
        /// </summary>
        /// <param name="receiver1">First receiver</param>
        /// <param name="receiver2">Second receiver</param>
        ReceiverComparisonResult Compare(Receiver receiver1, Receiver receiver2);
    }
}
