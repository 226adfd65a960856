/*
 * Queries a vehicle, model and glass-article lookup database on SQL Server for registration codes,
 * VIN prefixes, models, reference models and article numbers. Initialize must run first, because
 * every query opens its own connection from the connection string it reads from the profile. All
 * queries go through Read<T>, which runs parameterized SQL and maps each row with a delegate.
 * ReadArticles then regroups the article rows into one object per article.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using valreza.Learning.Domain.Entities.Profiles;

namespace Garsatix
{
    /// <summary>
    /// Reads the vehicle and glass catalogue of the Garsatix lookup database (SQL Server, tables in
    /// Scripts/Garsatix_tables.sql). The profile holds its connection string under
    /// Garsatix_ConnectionString; without it the repository cannot be initialised for that profile.
    /// </summary>
    public class Repository
    {
        public const string ConnectionStringSetting = "Garsatix_ConnectionString";

        private const string ModelColumns = "m.ModelNumber, m.Manufacturer, m.TypeDescription";
        private const string ArticleSelect = "SELECT a.ArticleId, a.ModelNumber, a.Manufacturer, n.NumberType, n.ArticleNumber " +
                                             "FROM GarsatixArticle a INNER JOIN GarsatixArticleNumber n ON n.ArticleId = a.ArticleId ";
        private string _connectionString;

        public void Initialize(Profile profile)
        {
            // An unset setting comes back as the empty string and then throws below, as does a
            // value of only whitespace.
            _connectionString = profile.GetCustomSettingValue(ConnectionStringSetting, string.Empty);
            if (string.IsNullOrWhiteSpace(_connectionString))
            {
                throw new InvalidOperationException(ConnectionStringSetting + " ist im Profil nicht gesetzt");
            }
        }

        public VotingConfig CreateDefaultVotingConfig()
        {
            return VotingConfig.GetDefaultConfig(_connectionString);
        }

        /// <summary>Manufacturer names of the glass catalogue (key) and the name read on invoices (value).</summary>
        public Dictionary<string, string> GetGarsatixLookup()
        {
            return ReadPairs("SELECT GlasManufacturer, Manufacturer FROM GarsatixManufacturerLookup");
        }

        /// <summary>Patterns of the VIN's world manufacturer identifier (key) and their manufacturer (value).</summary>
        public Dictionary<string, string> GetFinManufacturers()
        {
            return ReadPairs("SELECT WmiPattern, Manufacturer FROM GarsatixFinManufacturer");
        }

        /// <summary>The stored VIN elements that begin the given characters 4 to 10 of a VIN.</summary>
        public List<string> GetMatchingVinElement(string vin, string manufacturer)
        {
            // The LIKE is reversed: each stored VinElement is the pattern, so stored prefixes of
            // the given text match. With @vin 'ABCDEFG', a stored 'ABC' matches and 'ABX' does
            // not. A null manufacturer becomes DBNull, and '= NULL' matches no row.
            return Read("SELECT DISTINCT VinElement FROM GarsatixVehicle WHERE @vin LIKE VinElement + '%' AND Manufacturer = @manufacturer",
                r => r.GetString(0), Parameter("@vin", vin), Parameter("@manufacturer", manufacturer));
        }

        public List<string> GetMatchingVinElementNoManuRec(string vin, string manufacturer)
        {
            // The same prefix match as above, but across all manufacturers.
            return Read("SELECT DISTINCT VinElement FROM GarsatixVehicle WHERE @vin LIKE VinElement + '%'",
                r => r.GetString(0), Parameter("@vin", vin));
        }

        /// <summary>
        /// The GetHsnTsn wrappers below differ only in which conditions they pass; each passes null
        /// for the conditions its name leaves out.
        /// </summary>
        public List<KBAData> GetHsnTsnByRegDateAndVinAndManufacturerNew(DateTime regDate, string manufacturer, List<string> vinElements)
        {
            return GetHsnTsn(regDate, manufacturer, vinElements);
        }

        public List<KBAData> GetHsnTsnByRegDateAndManufacturerNew(DateTime regDate, string manufacturer)
        {
            return GetHsnTsn(regDate, manufacturer, null);
        }

        public List<KBAData> GetHsnTsnByRegDateAndVinNew(DateTime regDate, List<string> vinElements)
        {
            return GetHsnTsn(regDate, null, vinElements);
        }

        public List<KBAData> GetHsnTsnByVinNew(List<string> vinElements)
        {
            return GetHsnTsn(null, null, vinElements);
        }

        public List<KBAData> GetHsnTsnByVinAndManufacturerNew(List<string> vinElements, string manufacturer)
        {
            return GetHsnTsn(null, manufacturer, vinElements);
        }

        public List<KBAData> GetHsnTsnByManufacturerNew(string manufacturer)
        {
            return GetHsnTsn(null, manufacturer, null);
        }

        public List<string> GetReferenceModels(string modelNumber)
        {
            return Read("SELECT ReferenceModelNumber FROM GarsatixReferenceModel WHERE ModelNumber = @model",
                r => r.GetString(0), Parameter("@model", modelNumber));
        }

        public List<GarsatixModelInfo> GetRefModelInfosByModel(string modelNumber)
        {
            // Returns the model rows of the reference models, not the row of modelNumber itself.
            return Read("SELECT " + ModelColumns + " FROM GarsatixReferenceModel r INNER JOIN GarsatixModel m ON m.ModelNumber = r.ReferenceModelNumber WHERE r.ModelNumber = @model",
                ReadModel, Parameter("@model", modelNumber));
        }

        /// <summary>The models of one registration code, given as HSN followed by TSN.</summary>
        public List<GarsatixModelInfo> GetModelInfosByKba(string kba)
        {
            // HSN and TSN are concatenated with no separator before the comparison, so @kba must
            // be the two codes run together; for example '1234' and 'ABC' become '1234ABC'.
            return Read("SELECT " + ModelColumns + " FROM GarsatixModelKba k INNER JOIN GarsatixModel m ON m.ModelNumber = k.ModelNumber WHERE k.Hsn + k.Tsn = @kba",
                ReadModel, Parameter("@kba", kba));
        }

        public List<ArticleNumberInfo> GetArticleInfosByManu(string manufacturer)
        {
            return ReadArticles(ArticleSelect + "WHERE a.Manufacturer = @manufacturer ORDER BY a.ArticleId", Parameter("@manufacturer", manufacturer));
        }

        public List<ArticleNumberInfo> GetArticleInfosByArticleStart(string articleStart)
        {
            // The subquery picks articles that have any number starting with the prefix. The outer
            // query still returns all of their numbers, so each result carries its complete number
            // set.
            return ReadArticles(ArticleSelect + "WHERE a.ArticleId IN (SELECT ArticleId FROM GarsatixArticleNumber WHERE ArticleNumber LIKE @start + '%') ORDER BY a.ArticleId",
                Parameter("@start", articleStart));
        }

        /// <summary>Registration codes of the vehicles that match every condition given (null leaves one out).</summary>
        private List<KBAData> GetHsnTsn(DateTime? regDate, string manufacturer, List<string> vinElements)
        {
            // '1 = 1' lets every optional condition start with AND. With no conditions at all,
            // every distinct code pair in the table is returned.
            var sql = "SELECT DISTINCT Hsn, Tsn FROM GarsatixVehicle WHERE 1 = 1";
            var parameters = new List<SqlParameter>();
            if (regDate.HasValue)
            {
                // A row applies when the date falls within its registration range; a NULL end
                // means the range is open.
                sql += " AND RegistrationFrom <= @regDate AND (RegistrationTo IS NULL OR RegistrationTo >= @regDate)";
                parameters.Add(Parameter("@regDate", regDate.Value));
            }
            if (manufacturer != null)
            {
                sql += " AND Manufacturer = @manufacturer";
                parameters.Add(Parameter("@manufacturer", manufacturer));
            }
            if (vinElements != null)
            {
                // Each element gets its own parameter: two elements give 'VinElement IN (@vin0,
                // @vin1)', with @vin0 and @vin1 bound in the same order.
                sql += " AND VinElement IN (" + string.Join(", ", vinElements.Select((v, i) => "@vin" + i)) + ")";
                parameters.AddRange(vinElements.Select((v, i) => Parameter("@vin" + i, v)));
            }
            return Read(sql, r => new KBAData { Hsn = r.GetString(0), Tsn = r.GetString(1) }, parameters.ToArray());
        }

        /// <summary>
        /// The column order follows ModelColumns. A NULL manufacturer stays null, while a NULL type
        /// description becomes empty.
        /// </summary>
        private static GarsatixModelInfo ReadModel(SqlDataReader reader)
        {
            return new GarsatixModelInfo
            {
                ModelNumber = reader.GetString(0),
                Manufacturer = reader.IsDBNull(1) ? null : reader.GetString(1),
                TypeDescription = reader.IsDBNull(2) ? string.Empty : reader.GetString(2)
            };
        }

        /// <summary>One article a row group: its numbers come one a row, keyed by their type.</summary>
        private List<ArticleNumberInfo> ReadArticles(string sql, params SqlParameter[] parameters)
        {
            var articles = new List<ArticleNumberInfo>();
            var lastId = -1;
            foreach (var row in Read(sql, r => new { Id = r.GetInt32(0), Model = r.GetString(1), Manufacturer = r.GetString(2), Type = r.GetString(3), Number = r.GetString(4) }, parameters))
            {
                // Grouping relies on the ORDER BY ArticleId in the callers' SQL, because the rows
                // of one article must be adjacent. For example, ids 5, 5, 7 give two articles, the
                // first with two numbers.
                if (row.Id != lastId)
                {
                    articles.Add(new ArticleNumberInfo { ModelNumber = row.Model, Manufacturer = row.Manufacturer });
                    lastId = row.Id;
                }
                // A second number of the same type within one article replaces the first; the
                // article id itself is not kept on the result.
                articles.Last().ArticleNumbers[row.Type] = new ArticleNumberPair(row.Type, row.Number);
            }
            return articles;
        }

        private Dictionary<string, string> ReadPairs(string sql)
        {
            var pairs = new Dictionary<string, string>();
            foreach (var pair in Read(sql, r => new KeyValuePair<string, string>(r.GetString(0), r.GetString(1))))
            {
                // The indexer is used rather than Add, so a repeated key keeps the last row's
                // value instead of throwing.
                pairs[pair.Key] = pair.Value;
            }
            return pairs;
        }

        private static SqlParameter Parameter(string name, object value)
        {
            // Null is sent as DBNull because SqlClient does not send a parameter whose value is
            // null.
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Every call opens and disposes its own connection, command and reader, and collects all
        /// rows before returning, so callers get a complete list and nothing stays open.
        /// </summary>
        private List<T> Read<T>(string sql, Func<SqlDataReader, T> map, params SqlParameter[] parameters)
        {
            var result = new List<T>();
            using (var connection = new SqlConnection(_connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                // Fresh parameters are created for every query, because a SqlParameter can belong
                // to only one command's collection.
                command.Parameters.AddRange(parameters);
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(map(reader));
                    }
                }
            }
            return result;
        }
    }
}
