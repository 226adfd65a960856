using System;


namespace valreza.AF.Common.Lock
{
    /// <summary>
    /// Interface für einen Lock
    /// </summary>
    public interface ITaskLock : IDisposable
    {
        /// <summary>
        /// Versucht einen Lock zu holen. 
        /// Wenn es nicht in der angegebenen Zeit erfolgreich war, dann kommt entweder eine Exception (wenn throwExOnFail true ist) oder es geht ohne
        /// den erfolgreichen Lock weiter (wenn throwExOnFail false ist).
        /// </summary>
        /// <param name="timeoutInMS">In welcher Zeit es seinen Lock maximal bekommen soll</param>
        /// <param name="checkIntervalInMS">In welchem Intervall (in MS) er es erneut versucht</param>
        /// <param name="throwExOnFail">Exception oder nicht Exception, wenn es nicht den Lock bekommen hat?</param>
        bool TrySetLock(int timeoutInMS = 10000, int checkIntervalInMS = 10, bool throwExOnFail = true);

        /// <summary>
        /// Gibt den Lock frei
        /// </summary>
        void ReleaseMyLock();
    }
}
