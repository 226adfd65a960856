using System;
using System.Text;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Domain.ValueObjects.Licensing
{
    /// <summary>
    /// Value Object Class for Status of an existing License
    /// </summary>
    [Serializable]
    public class LicensingStatus
    {
        #region Fields

        private bool _isLicenseExpired = false;
        private int _maxCount = 0;
        private int _expiredCount = 0;
        private bool _isInfinite = false;
        private int _currentIntervalCounter = 0;
        private DateTime _timeStamp;
        private LicenseOveruseCheckResult _licenseOveruseCheckResult;

        #endregion

        #region Properties

        /// <summary>
        /// Property which indicates whether the License is Expired, means too many documents
        /// </summary>
        public bool IsLicenseExpired
        {
            get { return _isLicenseExpired; }
            set { _isLicenseExpired = value; }
        }

        /// <summary>
        /// The allowed maximum count for documents
        /// </summary>
        public int MaxCount
        {
            get { return _maxCount; }
            set { _maxCount = value; }
        }

        /// <summary>
        /// The count of documents that have expired
        /// </summary>
        public int ExpiredCount
        {
            get { return _expiredCount; }
            set { _expiredCount = value; }
        }

        /// <summary>
        /// The count of documents that are left to use for the currently valid license
        /// </summary>
        public int CountLeft
        {
            get
            {
                // Can go negative once more documents have expired than MaxCount allows, for
                // example 100 - 120 = -20.
                return MaxCount - ExpiredCount;
            }
        }

        /// <summary>
        /// Property which indicates whether the License can be used infinite
        /// </summary>
        public bool IsInfinite
        {
            get { return _isInfinite; }
            set { _isInfinite = value; }
        }

        /// <summary>
        /// Expire counter for interval since last License or document check
        /// </summary>
        public int CurrentIntervalCounter
        {
            get { return _currentIntervalCounter; }
            set { _currentIntervalCounter = value; }
        }

        /// <summary>
        /// TimeStamp for this Status of a License, to see when it was refreshed since last time
        /// </summary>
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        /// <summary>
        /// The License Overuse Check Result.
        /// </summary>
        public LicenseOveruseCheckResult LicenseOveruseCheckResult
        {
            get { return _licenseOveruseCheckResult; }
            set { _licenseOveruseCheckResult = value; }
        }

        /// <summary>
        /// True, if there is no license available for customer
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // An infinite licence never counts as empty, even with both counts at zero.
                if (IsInfinite)
                    return false;

                // Zero allowed and zero used means no licence has been assigned.
                return MaxCount == 0 && ExpiredCount == 0;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the detail status of the License.
        /// </summary>
        /// <returns></returns>
        public string GetDetailStatus()
        {
       
                var strBuilder = new StringBuilder();
            if (this.IsInfinite)
            {
                strBuilder.AppendLine(string.Format("{0}            : {1}, ", "IsInfinite", IsInfinite));
            }
            else
            {
                strBuilder.AppendLine(string.Format("{0}      : {1}, ", "IsLicenseExpired", IsLicenseExpired));
                strBuilder.AppendLine(string.Format("{0}          : {1}, ", "ExpiredCount", ExpiredCount));
                strBuilder.AppendLine(string.Format("{0}              : {1}, ", "MaxCount", MaxCount));
                strBuilder.AppendLine(string.Format("{0}             : {1}, ", "CountLeft", CountLeft));
                strBuilder.AppendLine(string.Format("{0}: {1}", "CurrentIntervalCounter", CurrentIntervalCounter));
            }

                var result = strBuilder.ToString();
                return result;
        }

        /// <summary>
        /// Returns a string representation of this LicenseStatus.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var result = GetDetailStatus();
            return result;
        }
        #endregion
    }
}
