/*
 * Answers validation lookups from one SQL Server database: it runs live queries for a
 * manufacturer's part table, that table's active flag and part prices, and returns fixed results
 * for every other lookup. Initialize must succeed first: each querying method checks its
 * arguments, then throws InvalidOperationException while Initialized is false.
 * GetManufacturerPartTable resolves a manufacturer description to a table name. PartTableIsActive
 * checks that name against a validity table, and FillPartPrices reads prices from it into the
 * caller's containers. Each query opens its own connection and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.Data;
using valreza.Validation.IRepositories;

namespace valreza.Validation.Repositories
{
    public class PrototypeRepositoryForExpertise : ValidationRepositoryBase, IValidationRepository
    {
        #region members

        // db
        private string _connectionString;

        #endregion
        #region properties

        /// <summary>
        /// initalized state
        /// </summary>
        public bool Initialized
        {
            // Only Initialize changes this, through the private setter.
            get;
            private set;
        }
        #endregion

        #region methods

        public void Initialize(string connectionString)
        {
            // Reset before validation, so a failed call leaves the instance marked not ready even
            // if an earlier connection string is still stored.
            Initialized = false;

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }

            _connectionString = connectionString;

            Initialized = true;
        }

        public string GetManufacturerPartTable(string manufacturer)
        {
            string result = null;
            // Blank input is rejected before the initialization check, so an uninitialized
            // instance still throws ArgumentNullException for a blank manufacturer.
            if (string.IsNullOrWhiteSpace(manufacturer)) { throw new ArgumentNullException("manufacturer"); }
            if (!Initialized) { throw new InvalidOperationException("CallInitializeFirst"); }

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();

                // Joins the lookup table to Manufacturers on the manufacturer key and filters by
                // description text, so the caller passes a description, not a key. DISTINCT
                // collapses repeated table names, but several different names can still come back.
                string selectCommandText = "SELECT DISTINCT PartTableName FROM ManuLookup a INNER JOIN Manufacturers b ON a.refHINR=b.HINR WHERE b.Description=@manx;";
                using (var command = new SqlCommand(selectCommandText, connection))
                {
                    command.Parameters.AddWithValue("@manx", manufacturer);

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        // Keeps the first non-NULL name and stops. With no ORDER BY, the database
                        // decides which of several names comes first, and no rows or only NULL
                        // names leave null.
                        while (reader.Read())
                        {
                            var partTableNameAsObject = reader["PartTableName"];
                            if (partTableNameAsObject != null && (!(partTableNameAsObject is DBNull)))
                            {
                                result = (string)partTableNameAsObject;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        public bool PartTableIsActive(string partTable)
        {
            bool isActive = false;
            if (string.IsNullOrWhiteSpace(partTable)) { throw new ArgumentNullException("partTable"); }
            if (!Initialized) { throw new InvalidOperationException("CallInitializeFirst"); }

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();

                // Maps Valid=1 to 1 and anything else, including NULL, to 0 for each row whose
                // table name matches.
                string selectCommandText = "SELECT Active= CASE WHEN Valid=1 THEN 1 ELSE 0 END FROM Preisdatum WHERE Tabellenname=@tablex";
                using (var command = new SqlCommand(selectCommandText, connection))
                {
                    command.Parameters.AddWithValue("@tablex", partTable);
                    // The scalar is the first column of the first row, so only the first matching
                    // row counts. No row gives null, and the method returns false.
                    var isActiveAsObject = command.ExecuteScalarWithRetry();
                    if (isActiveAsObject != null && (!(isActiveAsObject is DBNull)))
                    {
                        // The integer 1 converts to true and 0 to false.
                        isActive = Convert.ToBoolean(isActiveAsObject);
                    }
                }
            }
            return isActive;
        }

        public void FillPartPrices(List<UPECalculationPartContainer> partData, string partTable)
        {
            if (partData == null || partData.Count == 0) { throw new ArgumentNullException("partData"); }
            if (!Initialized) { throw new InvalidOperationException("CallInitializeFirst"); }

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    // The table name is validated and concatenated; the part numbers become @partN
                    // parameters. A rejected name throws before any parameter exists.
                    var selectCommandText = "SELECT PartNumber, PartPrice FROM " + CheckedTableName(partTable) + " WHERE PartNumber IN " + BuildPartConstraint(partData, command);
                    command.CommandText = selectCommandText;
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var partPriceAsObject = reader["PartPrice"];
                            if (partPriceAsObject != null && (!(partPriceAsObject is DBNull)))
                            {
                                // PartPrice must come back as text for this cast to succeed.
                                var partPriceString = (string)partPriceAsObject;

                                if (!string.IsNullOrWhiteSpace(partPriceString))
                                {
                                    decimal partPriceAsDecimal;
                                    // Parsing follows the current culture and allows currency
                                    // symbols and group separators. Prices that fail to parse are
                                    // ignored, and those containers keep their previous value.
                                    bool parseOk = decimal.TryParse(partPriceString, NumberStyles.Currency, CultureInfo.CurrentCulture, out partPriceAsDecimal);
                                    if (parseOk)
                                    {
                                        partPriceAsObject = reader["PartNumber"];
                                        if (partPriceAsObject != null && (!(partPriceAsObject is DBNull)))
                                        {
                                            var partNumber = (string)partPriceAsObject;

                                            if (!string.IsNullOrWhiteSpace(partNumber))
                                            {
                                                // Case-insensitive match, so "ab12" in the table
                                                // prices a container holding "AB12". Every container
                                                // with that number is updated.
                                                var partContainer = partData.Where(v => string.Equals(v.PartNumber, partNumber, StringComparison.OrdinalIgnoreCase)).ToList();
                                                foreach (var container in partContainer)
                                                {
                                                    container.PartPriceFromDatabase = partPriceAsDecimal;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static string CheckedTableName(string partTable)
        {
            // Rejects null, empty and any name containing characters other than word characters,
            // dots or brackets, e.g. a space or semicolon.
            if (partTable == null || !Regex.IsMatch(partTable, @"^[\w\.\[\]]+$"))
            {
                throw new ArgumentException("InvalidPartTable", "partTable");
            }
            return partTable;
        }

        private string BuildPartConstraint(IEnumerable<UPECalculationPartContainer> partData, SqlCommand command)
        {
            // Duplicate part numbers share one parameter; the comparison here is case-sensitive.
            var parts = partData.Select(v => v.PartNumber).Distinct();
            var partString = "(";
            var index = 0;
            foreach (var part in parts)
            {
                var parameterName = "@part" + index;
                // Null part numbers are bound as empty strings.
                command.Parameters.AddWithValue(parameterName, (object)part ?? string.Empty);
                index++;
                partString = partString + parameterName;
                partString += ",";
            }
            // remove last comma
            partString = partString.Substring(0, partString.Length - 1);

            // The trailing comma was cut just above, which needs at least one part; FillPartPrices
            // guarantees one by rejecting an empty list.
            partString += ")";

            return partString;
        }

        /// <summary>
        /// Sets description to null and returns false without querying.
        /// </summary>
        public bool ArticleNumberExists(string articleNumber, out string description)
        {
            description = null;
            return false;
        }

        /// <summary>
        /// Answers false for every manufacturer and article.
        /// </summary>
        public bool ArticleNumberExists(string manufacturer, string articleNumber)
        {
            return false;
        }

        public bool ArticleNumberExistsInParts(string manufacturer, string articleNumber)
        {
            return false;
        }

        public bool ArticleNumberExistsInWork(string manufacturer, string articleNumber)
        {
            return false;
        }

        /// <summary>
        /// Both booking-code lookups return null, not an empty string.
        /// </summary>
        public string GetSafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            return null;
        }

        public string GetUnsafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            return null;
        }

        /// <summary>
        /// The vehicle checks below answer false for any plate, VIN or mileage.
        /// </summary>
        public bool LicensePlateExists(string licensePlateNo)
        {
            return false;
        }

        public bool IsVinOfVehicle(string licensePlateNo, string vin)
        {
            return false;
        }

        public bool IsMileageOfVehicle(string licensePlateNo, int mileage)
        {
            return false;
        }

        /// <summary>
        /// Returns a new empty list, not null, so callers can iterate without a null check; the
        /// release and vehicle-data lookups below do the same.
        /// </summary>
        public List<VehicleTransferData> GetVehicleByLicense(string licensePlateNo)
        {
            return new List<VehicleTransferData>();
        }

        /// <summary>
        /// Null here means neither true nor false is reported for any code.
        /// </summary>
        public bool? IsWorkBookingCode(string manufacturer, string bookingCode)
        {
            return null;
        }

        /// <summary>
        /// No tax rate is known for any booking code.
        /// </summary>
        public decimal? GetTaxRateByBookingCode(string bookingCode)
        {
            return null;
        }

        public List<ReleaseData> GetReleases(string licensePlateNo)
        {
            return new List<ReleaseData>();
        }

        public List<DATVehicleData> GetDATVehicleDataByCode(string datecode)
        {
            return new List<DATVehicleData>();
        }

        
        public List<DATVehicleData> GetDATVehicleDataByParts(int basicTypeCode, int mainTypeCode, int subTypeCode, int manufacturerCode)
        {
            return new List<DATVehicleData>();
        }

        public List<DATVehicleData> GetDATVehicleDataByHSNTSN(string hsn, string tsn)
        {
            return new List<DATVehicleData>();
        }

        /// <summary>
        /// Answers false for every manufacturer and VIN pair.
        /// </summary>
        public bool ManufacturerCorrectByVIN(string manufacturer, string vin)
        {
            return false;
        }



        #endregion
    }
}
