using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Scanning;
using System.Windows.Forms;

namespace valreza.Learning.Core.IServices.Scanning
{
    /// <summary>
    /// Drives a scanner: choose the device, apply a profile, scan single pages or batches, and
    /// report progress through events.
    /// </summary>
    public interface IScanningService : IService
    {
        #region events
        /// <summary>
        /// Raised after the scanning process has finished or if it has been aborted.
        /// </summary>
        event ScanningEndedEventHandler ScanningEnded;

        /// <summary>
        /// Raised as the scanning process is about to begin and after setup has finished or aborted.
        /// </summary>
        event ScanningEndingEventHandler ScanningEnding;

        /// <summary>
        /// Raised after a single page is scanned.
        /// </summary>
        event ScanningPageEndedEventHandler ScanningPageEnded;

        /// <summary>
        /// Raised when scanning a page has just started.
        /// </summary>
        event ScanningPageStartedEventHandler ScanningPageStarted;
        #endregion

        #region methods
        /// <summary>
        /// Opens a dialog box to choose the scanner.
        /// </summary>
        /// <param name="scanSource">the scan source.</param>
        /// <param name="form">the current form.</param>
        /// <returns>
        /// true if a scanner was chosen and otherwise false.
        /// </returns>
        bool SelectEngine(ScanSource scanSource, Control form);

        /// <summary>
        /// Sets all the values according to the scan profile.
        /// </summary>
        /// <param name="profile">the scanning profile.</param>
        /// <returns>true if the process was completed and otherwise false.</returns>
        bool Setup(valreza.Learning.Domain.ValueObjects.Scanning.ScanProfile profile);

        /// <summary>
        /// Starts the scanning process for a single page.
        /// </summary>
        void StartSinglePage();

        /// <summary>
        /// Starts the scanning process for multiple pages.
        /// </summary>
        void StartBatch();

        /// <summary>
        /// Stopps the scanning process.
        /// </summary>
        void StopScan();
        #endregion

        #region properties

        /// <summary>
        /// Check before scanning; without a scanner and driver no scan can start.
        /// </summary>
        bool IsScannerAndDriverAvailable { get; }

        #endregion

        #region configuration

        /// <summary>
        /// Sets the scanner configuration as a raw byte array; its format is defined by the
        /// implementation.
        /// </summary>
        void SetConfiguration(byte[] configuration);


        #endregion
    }
}
