namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// Writes a processing log message tied to a document barcode.
    /// </summary>
    public interface IProcessingLog
    {
        /// <summary>
        /// logs info using logManager
        /// </summary>
        /// <param name="message"></param>
        /// <param name="barcode"></param>
        void Log(string message, string barcode);
    }
}
