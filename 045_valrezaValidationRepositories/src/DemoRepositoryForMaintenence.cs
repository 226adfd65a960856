/*
 * Serves part prices and manufacturer lookups from one SQL Server database, and gives fixed
 * answers for the lookups that have no query. Initialize stores the connection string and must
 * succeed before FillPartPrices, which checks the flag. The table name from
 * GetManufacturerPartTable can be passed to FillPartPrices. FillPartPrices validates that name,
 * builds a parameterized IN list of part numbers, and writes each parsed price back into every
 * matching container. GetManufacturerByVin opens its own connection and resolves a VIN to a single
 * manufacturer name.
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
    public class DemoRepositoryForMaintenence : ValidationRepositoryBase, IValidationRepository
    {
        /// <summary>
        /// Set true only after Initialize has stored a non-empty connection string; FillPartPrices
        /// refuses to run while it is false.
        /// </summary>
        private bool _initialized = false;
        private bool _canCheckDeliveryNoteNumber = false;
        private bool _canCheckOrderNo = false;
        private string _connectionString = null;

        public bool Initialized { get { return _initialized; } }
        public bool CanCheckDeliveryNoteNumber { get { return _canCheckDeliveryNoteNumber; } }
        public bool CanCheckOrderNo { get { return _canCheckOrderNo; } }

        public void Initialize(string connectionString)
        {
            // Cleared first, so a call that throws on an empty string leaves the repository
            // reported as uninitialized, even after an earlier call succeeded.
            _initialized = false;

            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }

            _connectionString = connectionString;

            _initialized = true;
        }

        public string GetManufacturerPartTable(string manufacturer)
        {
            // Case-sensitive match: only exactly "BMW" maps to a table. "bmw" or any other name
            // gets an empty string, which CheckedTableName would reject in FillPartPrices because
            // its pattern needs at least one character.
            if (manufacturer == "BMW")
            {
                return "Parts_BMW";
            }
            return string.Empty;
        }

        public bool PartTableIsActive(string partTable)
        {
            // Reports every table as active, including an empty or unknown name.
            return true;
        }

        public void FillPartPrices(List<UPECalculationPartContainer> partData, string partTable)
        {
            if (partData == null || partData.Count == 0)
            {
                throw new ArgumentNullException("partData");
            }

            if (!Initialized)
            {
                throw new InvalidOperationException("CallInitializeFirst");
            }

            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    // CheckedTableName runs before BuildPartConstraint in this concatenation, so a
                    // rejected table name throws before any parameter is added. Only the table
                    // name is spliced into the SQL; part numbers travel as parameters.
                    var selectCommandText = "SELECT PartNumber, PartPrice FROM " + CheckedTableName(partTable) + " WHERE PartNumber IN " + BuildPartConstraint(partData, command);
                    command.CommandText = selectCommandText;
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var partPriceAsObject = reader["PartPrice"];
                            if (partPriceAsObject != null && (!(partPriceAsObject is DBNull)))
                            {
                                // The cast assumes PartPrice is stored as text; any other column
                                // type throws InvalidCastException here.
                                var partPriceString = (string)partPriceAsObject;
                                if (!string.IsNullOrWhiteSpace(partPriceString))
                                {
                                    decimal partPriceAsDecimal;
                                    // Currency style under the current culture accepts symbols and
                                    // group separators, e.g. "1.234,50 €" under a German culture
                                    // gives 1234.50. Rows whose text does not parse are skipped,
                                    // which leaves those containers' prices unchanged.
                                    bool parseOk = decimal.TryParse(partPriceString, NumberStyles.Currency, CultureInfo.CurrentCulture, out partPriceAsDecimal);
                                    if (parseOk)
                                    {
                                        partPriceAsObject = reader["PartNumber"];
                                        if (partPriceAsObject != null && (!(partPriceAsObject is DBNull)))
                                        {
                                            var partNumber = (string)partPriceAsObject;
                                            if (!string.IsNullOrWhiteSpace(partNumber))
                                            {
                                                // Matching ignores case, and every container with
                                                // that part number gets the price, so duplicates in
                                                // partData all receive it. If the table holds the
                                                // same number twice, the row read last wins.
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
            // Allows one or more word characters, dots and square brackets. For example,
            // "dbo.[Parts_BMW]" passes, while "Parts BMW", an empty string or null throws.
            if (partTable == null || !Regex.IsMatch(partTable, @"^[\w\.\[\]]+$"))
            {
                throw new ArgumentException("InvalidPartTable", "partTable");
            }
            return partTable;
        }

        private string BuildPartConstraint(IEnumerable<UPECalculationPartContainer> partData, SqlCommand command)
        {
            // Distinct uses the default case-sensitive comparison, so "A1","A1","B2" yields two
            // parameters and the fragment "(@part0,@part1)".
            var parts = partData.Select(v => v.PartNumber).Distinct();
            var partString = "(";
            var index = 0;
            foreach (var part in parts)
            {
                var parameterName = "@part" + index;
                // A null part number is sent as an empty string.
                command.Parameters.AddWithValue(parameterName, (object)part ?? string.Empty);
                index++;
                partString = partString + parameterName;
                partString += ",";
            }
            // remove last comma
            partString = partString.Substring(0, partString.Length - 1);

            // The Substring above drops the trailing comma. With zero parts it would cut the
            // opening parenthesis instead, but FillPartPrices rejects an empty list.
            partString += ")";

            return partString;
        }

        public bool ArticleNumberExistsInParts(string manufacturer, string articleNumber)
        {
            // Answers false without querying.
            return false;
        }

        public bool ArticleNumberExistsInWork(string manufacturer, string articleNumber)
        {
            return false;
        }

        /// <summary>
        /// Returns an empty string rather than null.
        /// </summary>
        public string GetSafeBookingCodeByManufacturer(string manufacturer, string articleNumber)
        {
            return string.Empty;
        }

        /// <summary>
        /// vin must be non-null and at least two characters long, or Substring throws. A row
        /// matches either the full VIN or a key made of just its first two characters.
        /// </summary>
        public string GetManufacturerByVin(string vin)
        {
            var manufacturerNames = new List<string>();
            using (var connection = new SqlConnection(_connectionString))
            {
                connection.Open();
                using (var command = new SqlCommand("select Manufacturer from ManufacturerByVin where vin = @vin1 or vin = @vin2", connection))
                {
                    command.Parameters.Add(new SqlParameter() { ParameterName = "vin1", Value = vin });
                    command.Parameters.Add(new SqlParameter() { ParameterName = "vin2", Value = vin.Substring(0, 2) });
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            manufacturerNames.Add(reader[0].ToString());
                        }
                    }
                }
                // A name is returned only when all matching rows agree. For example, rows "BMW"
                // and "BMW" return "BMW", while no rows, or "BMW" and "bmw", give null.
                if (manufacturerNames.Distinct().Count() == 1)
                {
                    return manufacturerNames.FirstOrDefault();
                }
            }
            return null;
        }
    }
}
