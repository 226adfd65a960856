using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Validation.IRepositories;

namespace valreza.Validation.Repositories
{
    /// <summary>
    /// Implements the <see cref="IValidationRepository"/> for a single client.
    /// </summary>
    public class PrototypeRepositoryForDatasecDemo : ValidationRepositoryBase, IValidationRepository
    {
        #region member
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PrototypeRepositoryForDatasecDemo));

        /// <summary>
        /// Specifies whether the repository is correctly initialized and may be used.
        /// </summary>
        private bool _intialized;

        /// <summary>
        /// The article connection string
        /// </summary>
        private string _articleConnectionString;
        #endregion member

        #region Properties

        /// <summary>
        /// Specifies whether the repository is correctly initialized and may be used.
        /// </summary>
        public bool Initialized
        {
            get
            {
                // Becomes true only after Initialize succeeds; ArticleNumberExists(string, out
                // string) throws InvalidOperationException while it is false.
                return _intialized;
            }
        }

        #endregion Properties

        #region IValidationRepository Implementation

        /// <summary>
        /// Gets the manufacturer specific part table for partdammage zone prices.
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <returns></returns>
        public string GetManufacturerPartTable(string manufacturer)
        {
            // Always null: no manufacturer has a part table in this repository.
            return null;
        }

        /// <summary>
        /// Determines whether the <paramref name="partTable"/> is active and visible.
        /// </summary>
        /// <param name="partTable">The part table.</param>
        /// <returns></returns>
        public bool PartTableIsActive(string partTable)
        {
            // Always false, so no part table is ever treated as active.
            return false;
        }

        /// <summary>
        /// Fills the part container with prices regarding the PartDammageZone, the article number and the 
        /// specified <paramref name="partTable"/>
        /// </summary>
        /// <param name="partData">The part data.</param>
        /// <param name="partTable">The part table.</param>
        public void FillPartPrices(List<UPECalculationPartContainer> partData, string partTable)
        {
        }

        /// <summary>
        /// Initializes the specified article connection string.
        /// </summary>
        /// <param name="articleConnectionString">The article connection string.</param>
        public void Initialize(string articleConnectionString)
        {
            // The flag is cleared first so that a failed re-initialization leaves the repository
            // unusable rather than still pointing at the previous connection string.
            _intialized = false;
            // Only null and empty are rejected; the string is not parsed or opened here, so a
            // malformed connection string surfaces on the first lookup, when the connection is
            // opened.
            if (string.IsNullOrEmpty(articleConnectionString))
            {
                throw new ArgumentNullException("articleConnectionString");
            }
            // The flag is set only after the string is stored, so Initialized is true only when a
            // connection string is present.
            _articleConnectionString = articleConnectionString;

            // everythings fine
            _intialized = true;
        }

        /// <summary>
        /// Determines whether the preprinted material table has an item with the specified article number.
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="articleNumber">The article number.</param>
        /// <returns>
        /// Returns <c>true</c> if article number is correct; otherwise <c>false</c>.
        /// </returns>
        public bool ArticleNumberExists(string manufacturer, string articleNumber)
        {
            // Always false, whatever the manufacturer or article number; unlike the two-argument
            // overload with an out parameter, no database is queried.
            return false;
        }

        /// <summary>
        /// Determines whether the UPE Material table has an item with the specified article number.
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="articleNumber">The article number.</param>
        /// <returns></returns>
        public bool ArticleNumberExistsInParts(string manufacturer, string articleNumber)
        {
            return false;
        }

        /// <summary>
        /// Determines whether the UPE Work table has an item with the specified article number.
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="articleNumber">The article number.</param>
        /// <returns>
        /// Returns <c>true</c> if article number is correct; otherwise <c>false</c>.
        /// </returns>
        public bool ArticleNumberExistsInWork(string manufacturer, string articleNumber)
        {
            return false;
        }

        /// <summary>
        /// Gets safe user booking code from Setup/booking code
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="articleNumber">The article number.</param>
        /// <returns></returns>
        public string GetSafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            // An empty string, not null, signals that no booking code was found.
            return string.Empty;
        }

        /// <summary>
        /// Gets the tax rate for specified booking code found on Setup/booking code
        /// </summary>
        /// <param name="bookingCode">The booking code.</param>
        /// <returns></returns>
        public decimal? GetTaxRateByBookingCode(string bookingCode)
        {
            // Null means no tax rate is known for any booking code.
            return null;
        }

        /// <summary>
        /// Determines whether is a WorkBookingCode base on WORKCODESSAFE table
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="bookingCode">The booking code.</param>
        /// <returns></returns>
        public bool? IsWorkBookingCode(string manufacturer, string bookingCode)
        {
            // Null rather than false: the answer is unknown, not negative.
            return null;
        }

        /// <summary>
        /// Gets unsafe work booking code (that is not in setup)
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="articleNumber">The article number.</param>
        /// <returns></returns>
        public string GetUnsafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            // An empty string, not null, signals that no unsafe booking code was found.
            return string.Empty;
        }

        /// <summary>
        /// Determines whether a specified license plate no exists.
        /// </summary>
        /// <param name="licensePlateNo">The license plate no.</param>
        /// <returns>
        /// Returns <c>true</c> if it exists; otherwise <c>false</c>.
        /// </returns>
        public bool LicensePlateExists(string licensePlateNo)
        {
            // Always false, so no license plate is ever found.
            return false;
        }

        /// <summary>
        /// Determines whether the specified vin is an equal to vin of the vehicle that is identified via license plate.
        /// </summary>
        /// <param name="licensePlateNo">The license plate no.</param>
        /// <param name="vin">The vin.</param>
        /// <returns>
        /// Returns <c>true</c> if it is correct; otherwise <c>false</c>.
        /// </returns>
        public bool IsVinOfVehicle(string licensePlateNo, string vin)
        {
            return false;
        }

        /// <summary>
        /// Determines whether the specified mileage is equal or greater than of the vehicle that is identified the license plate.
        /// </summary>
        /// <param name="licensePlateNo">The license plate no.</param>
        /// <param name="mileage">Mileage.</param>
        /// <returns>
        ///   <c>true</c> if the specified mileage is equal or greater than of the vehicle; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMileageOfVehicle(string licensePlateNo, int mileage)
        {
            return false;
        }

        /// <summary>
        /// Gets data about a vehicle by license.
        /// </summary>
        /// <param name="licensePlateNo">The license plate no.</param>
        /// <returns>A list of vehicle data</returns>
        public List<VehicleTransferData> GetVehicleByLicense(string licensePlateNo)
        {
            // A new empty list is returned rather than null, so callers can enumerate it without a
            // null check.
            List<VehicleTransferData> res = new List<VehicleTransferData>();
            return res;
        }

        /// <summary>
        /// Gets release data.
        /// </summary>
        /// <param name="licensePlateNo">The license plate no.</param>
        /// <returns></returns>
        public List<ReleaseData> GetReleases(string licensePlateNo)
        {
            // Always empty, never null.
            List<ReleaseData> releases = new List<ReleaseData>();
            return releases;
        }

        /// <summary>
        /// Gets DAT vehicle data by code
        /// </summary>
        /// <param name="datecode"></param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public List<DATVehicleData> GetDATVehicleDataByCode(string datecode)
        {
            // Every DAT vehicle lookup throws; callers must not route to this repository for DAT
            // data.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets DAT vehicle data by parts.
        /// </summary>
        /// <param name="basicTypeCode">The basic type code.</param>
        /// <param name="mainTypeCode">The main type code.</param>
        /// <param name="subTypeCode">The sub type code.</param>
        /// <param name="manufacturerCode">The manufacturer code.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public List<DATVehicleData> GetDATVehicleDataByParts(int basicTypeCode, int mainTypeCode, int subTypeCode, int manufacturerCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets DAT vehicle data by HSN/TSN.
        /// </summary>
        /// <param name="hsn">The HSN.</param>
        /// <param name="tsn">The TSN.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public List<DATVehicleData> GetDATVehicleDataByHSNTSN(string hsn, string tsn)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Determines whether manufacturer is correctby VIN.
        /// </summary>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="vin">The vin.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>

        public bool ManufacturerCorrectByVIN(string manufacturer, string vin)
        {
            // Throws instead of returning false, so a caller cannot read the result as a
            // manufacturer mismatch.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets DAT vehicle data by parts.
        /// </summary>
        /// <param name="basicTypeCode">The basic type code.</param>
        /// <param name="mainTypeCode">The main type code.</param>
        /// <param name="subTypeCode">The sub type code.</param>
        /// <param name="manufacturerCode">The manufacturer code.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public List<DATVehicleData> GetDATVehicleDataByParts(string basicTypeCode, string mainTypeCode, string subTypeCode, string manufacturerCode)
        {
            // The string-typed overload throws just like the int-typed one.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Determines whether the preprinted material table has an item with the specified article number.
        /// </summary>
        /// <param name="articleNumber">The article number.</param>
        /// <param name="description">The description.</param>
        /// <returns>
        /// Returns <c>true</c> if article number is correct; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// </exception>
        public bool ArticleNumberExists(string articleNumber, out string description)
        {
            // Both null and empty article numbers are rejected with ArgumentNullException before
            // any connection is opened.
            if (string.IsNullOrEmpty(articleNumber))
            {
                throw new ArgumentNullException("articleNumber");
            }
            // The argument check runs before the initialization check, so a bad argument is
            // reported even on an uninitialized repository.
            if (!Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            // A new connection is opened and disposed on every call; nothing is shared between
            // lookups, so each call pays the cost of opening a connection.
            using (SqlConnection articleConnection = new SqlConnection(_articleConnectionString))
            {
                articleConnection.Open();

                // Only ArtNo is matched, so the same article number under different manufacturers
                // cannot be told apart here; the manufacturer-taking overload of
                // ArticleNumberExists never reaches this query.
                string sql = "SELECT ArtNo, Desc2 FROM MATERIAL WHERE ArtNo=@partx;";

                // The out parameter is cleared before the query runs, so a caller that gets false
                // always sees null or an empty string, never a value left from earlier.
                description = null;
                using (SqlCommand command = new SqlCommand(sql, articleConnection))
                {
                    // The article number is passed as a parameter, not spliced into the SQL text,
                    // so its characters are never read as SQL.
                    command.Parameters.AddWithValue("@partx", articleNumber);
                    using (var reader = command.ExecuteReaderWithRetry(null))
                    {
                        // Only the first row is read; if several rows share the article number,
                        // the rest are ignored and which one wins depends on the order the server
                        // returns.
                        while (reader.Read())
                        {
                            // A NULL Desc2 becomes an empty string through ToString, and Trim
                            // turns an all-blank description into an empty one too.
                            description = reader["Desc2"].ToString().Trim();
                            break;
                        }
                    }

                    // Existence is judged by the description, not by whether a row was found. A
                    // row with a NULL, empty or blank Desc2 therefore yields false, the same
                    // answer as a missing article.
                    return !string.IsNullOrEmpty(description);
                }
            }
        }

        /// <summary>
        /// Gets the manufacturer by vin.
        /// </summary>
        /// <param name="vin">The vin.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public string GetManufacturerByVin(string vin)
        {
            // Throws rather than returning null, so a missing manufacturer cannot be confused with
            // an unsupported lookup.
            throw new NotImplementedException();
        }
        #endregion IValidationRepository Implementation
    }
}
