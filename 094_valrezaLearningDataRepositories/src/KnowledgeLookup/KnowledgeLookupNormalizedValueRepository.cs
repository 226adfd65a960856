/*
 * Runs lookups against numbered value-list tables. Public methods build SQL that names a table
 * such as Value_{id} or Value_{id}_NormalizedValues from integer ids. The private helpers pass
 * that text through AdjustSqlCommandForOracle, bind parameters, execute it and map the result.
 * Existence checks read one BIT scalar and treat anything that is not a bool as false; value
 * searches collect the first column of each row as strings. Each helper logs and rethrows database
 * exceptions.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.Data;
using valreza.Learning.Data.IRepositories.KnowledgeLookup;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace valreza.Learning.Data.Repositories.KnowledgeLookup
{
    public class KnowledgeLookupNormalizedValueRepository : RepositoryBase, IKnowledgeLookupRepository
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(KnowledgeLookupNormalizedValueRepository));

        public KnowledgeLookupNormalizedValueRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Checks whether one value exists in one column: it binds value and columnIdx to the
        /// adjusted SQL and returns true only when the scalar is a bool true. A query that returns
        /// no row gives a null scalar, which is not a bool, so the result is false.
        /// </summary>
        private bool CheckKnowledgeLookupDatabase(string commandText, string value, int columnIdx)
        {
            commandText = Database.AdjustSqlCommandForOracle(commandText, this.DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(commandText, this.DBConnection))
                {
                    var parameter = Database.GetDbParameter("value", value, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("columnIdx", columnIdx, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    var resultScalar = command.ExecuteScalar();

                    if (resultScalar is bool)
                    {
                        return (bool)resultScalar;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        private bool CheckKnowledgeLookupDatabase(string commandText, string value, List<string> possibleCountries = null)
        {
            commandText = Database.AdjustSqlCommandForOracle(commandText, this.DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(commandText, this.DBConnection))
                {
                    var parameter = Database.GetDbParameter("value", value, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    if (!possibleCountries.IsNullOrZero())
                    {
                        var  possibleCountriesParam = possibleCountries.Select((x, i) => "@possibleCountries" + i).ToArray();

                        // Formatting runs on the text after AdjustSqlCommandForOracle, so the
                        // placeholder must survive that step, and string.Format also reads any
                        // other braces in the SQL.
                        command.CommandText = string.Format(commandText, string.Join(",", possibleCountriesParam));

                        for (int i = 0; i < possibleCountries.Count; i++)
                        {
                            // Each parameter uses the same index as its placeholder name, so
                            // @possibleCountries{i} is bound to possibleCountries[i].
                            command.Parameters.Add(new SqlParameter("@possibleCountries" + i, possibleCountries[i]));
                        }
                    }

                    var resultScalar = command.ExecuteScalar();

                    if (resultScalar is bool)
                    {
                        return (bool)resultScalar;
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs the query with a single value parameter and returns the first-column strings of all
        /// rows. The list is read in full inside the using blocks, so the reader and command are
        /// disposed before the caller gets it.
        /// </summary>
        private List<string> GetKnowledgeLookupValues(string commandText, string value)
        {
            commandText = Database.AdjustSqlCommandForOracle(commandText, this.DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(commandText, this.DBConnection))
                {
                    var parameter = Database.GetDbParameter("value", value, this.DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    using (var reader = command.ExecuteReader())
                    {
                        return GetValuesFromReader(reader);
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads only column 0, and a non-string value there makes the cast throw. An empty result
        /// set gives an empty list, not null.
        /// </summary>
        private List<string> GetValuesFromReader(IDataReader reader)
        {
            var result = new List<string>();

            while (reader.Read())
            {
                // Rows whose first column is NULL are skipped, because DBNull cannot be cast
                // to string.
                if (!reader.IsDBNull(0))
                    result.Add((string)reader.GetValue(0));
            }

            return result;
        }

        public bool IsKnownZipCode(string value)
        {
            return false;
        }

        /// <summary>
        /// The table name is built from the integer list id; for example valueListId 12 queries
        /// Value_12_NormalizedValues. TOP 1 with CAST(1 AS BIT) returns one true row if any entry
        /// matches and no row otherwise, which the helper maps to false.
        /// </summary>
        public bool IsKnownOrganizationvalreZaValue(string value, int valueListId, int valueListColumnId)
        {
            var commandText = $@"SELECT TOP 1 CAST(1 AS BIT) Result FROM Value_{valueListId}_NormalizedValues WITH (NOLOCK) WHERE NormalizedValue = @value AND ColumnIdx = @ColumnIdx";
            var result = this.CheckKnowledgeLookupDatabase(commandText, value, valueListColumnId);

            return result;
        }

        /// <summary>
        /// Same query as the normalized-value check, but value is compared with the SoundExValue
        /// column, so it must already be in the form stored there.
        /// </summary>
        public bool IsKnownOrganizationvalreZaValueBySoundEx(string value, int valueListId, int valueListColumnId)
        {
            var commandText = $@"SELECT TOP 1 CAST(1 AS BIT) Result FROM Value_{valueListId}_NormalizedValues WITH (NOLOCK) WHERE SoundExValue = @value AND ColumnIdx = @ColumnIdx";
            var result = this.CheckKnowledgeLookupDatabase(commandText, value, valueListColumnId);

            return result;
        }

        /// <summary>
        /// Dispatches on length: "DE" goes to the alpha-2 check, "DEU" to the alpha-3 check, and
        /// any other length, including an empty string, returns false. A null value throws on
        /// Length.
        /// </summary>
        public bool IsKnownCountryCode(string value)
        {
            if (value.Length == 2)
                return IsKnownCountryCodeAlpha2(value);

            if (value.Length == 3)
                return IsKnownCountryCodeAlpha3(value);

            return false;
        }

        public bool IsKnownCountryCodeAlpha2(string value)
        {
            return false;
        }

        public bool IsKnownCountryCodeAlpha3(string value)
        {
            return false;
        }

        public bool IsKnownCountryName(string value)
        {
            return false;
        }

        public bool IsKnownCity(string value, List<string> possibleCountries)
        {
            return false;
        }

        public bool IsKnownCompany(string company)
        {
            return false;
        }

        /// <summary>
        /// Lowering the input makes the check case-insensitive, so "Herr" and "FRAU" match. ToLower
        /// uses the current culture.
        /// </summary>
        public bool IsKnownSalutation(string salutation)
        {
            // This is a match against whole entries of the list. For
            // example "err" or "ma" return false, and so does an empty string. A null salutation
            // throws.
            return "herr|frau|sir|madame|firma|eheleute|familie".Split('|').Contains(salutation.ToLower());
        }

        public bool IsKnownFirstname(string value)
        {
            return false;
        }

        public bool IsKnownSurname(string value)
        {
            return false;
        }

        public bool IsKnownStreet(string street)
        {
            return false;
        }

        public bool IsKnownVatId(string vatId)
        {
            return false;
        }

        public bool IsKnownTaxNo(string taxNo)
        {
            return false;
        }

        public bool IsKnownIban(string iban)
        {
            return false;
        }

        public bool IsKnownBankAccount(string bankAccount)
        {
            return false;
        }

        public bool IsKnownBankCode(string bankCode)
        {
            return false;
        }

        public bool IsKnownDescription(string value)
        {
            return false;
        }

        public bool IsKnownTitle(string value)
        {
            return false;
        }

        public bool IsKnownDepartment(string value)
        {
            return false;
        }

        public List<string> GetCityByZipCode(string value)
        {
            return new List<string>();
        }

        public List<string> GetCountryByZipCode(string value)
        {
            return new List<string>();
        }

        public List<string> GetValueByCopmanyOrganizationsLevelSearchValue(int valueListColumnIndexResult, int valueListId, int valueListColumnIndexSearch, string value)
        {
            var commandText = $@"SELECT DISTINCT Result=Value{valueListColumnIndexResult} FROM Value_{valueListId} WITH (NOLOCK) WHERE Value{valueListColumnIndexSearch} = @value";
            var result = this.GetKnowledgeLookupValues(commandText, value);

            return result;
        }


        public bool IsKnownUnidentifiedContent(string value)
        {
            return false;
        }
    }
}
