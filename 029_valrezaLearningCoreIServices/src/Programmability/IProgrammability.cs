using valreza.CaptureThis.Common;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// This is the interface of the Programmability class.
    /// </summary>
    public interface IProgrammability
    {
        #region methods

        /// <summary>
        /// This method is called, to initialize the programmability.
        /// </summary>
        /// <param name="document">document of current businessobject</param>
        void Initialize(RecognitionDocument document);

        /// <summary>
        /// Indicates the state of the initialisation according to the state enumeration.
        /// </summary>
        InitializationState InitializationState { get; }

        /// <summary>
        /// Resets all initialized data to make sure that, the programmability is not used in a wrong way.
        /// </summary>
        void Reset();

        #endregion
    }
}
