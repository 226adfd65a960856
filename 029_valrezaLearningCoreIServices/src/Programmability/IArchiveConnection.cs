using valreza.CaptureThis.Common.Files;
using System;

namespace valreza.Learning.Core.IServices.Programmability
{
    /// <summary>
    /// <para>
    /// Old Category name: import -> conversion
    /// </para>
    /// <para>
    /// This programmability is to get a batch of files from any destination. <br/>
    /// This is used to import a batch of files.
    /// </para>
    /// <para>
    /// This programmability is used in the AF preconversion 
    /// and in the LE <see cref="valreza.Learning.Core.Programmability.BatchImporting"/>
    /// </para>
    /// </summary>
    public interface IArchiveConnection
    {
        #region methods

        /// <summary>
        /// Gets all files from a batch.
        /// </summary>
        void GetBatch(ArchiveSettings settings);

        /// <summary>
        /// Handles exceptions which always occurs when GetBatch was called.
        /// </summary>
        /// <param name="ex">
        /// Exception object of <see cref="GetBatch"/> exception.
        /// </param>
        /// <param name="stopLoading">
        /// <para><b>False:</b></para>
        /// Custom code block handled the exception and files are imported without an error.
        /// <para><b>True:</b></para>
        /// <para>
        /// Occurred error should be logged or shown to the user. <br/>
        /// The method inside AF preconversion and LE triggers only in both cases that, 
        /// the file input stops due to an exception.
        /// </para>
        /// </param>
        void HandleException(Exception ex, ref bool stopLoading);

        #endregion
    }
}
