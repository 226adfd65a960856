/*
 * Checks whether an article number exists in a material table and returns its description.
 * Initialize stores the article connection string and must succeed before ArticleNumberExists.
 * ArticleNumberExists opens a connection per call, reads the first matching row and reports
 * existence through a non-empty description.
 */
using System;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.Data;
using valreza.Validation.IRepositories;

namespace valreza.Validation.Repositories
{
    public class PrototypeRepositoryForPropertyExpert : ValidationRepositoryBase, IValidationRepository 
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PrototypeRepositoryForPropertyExpert));

        private string _articleConnectionString;

        public void Initialize(string articleConnectionString, string bookingCodeConnectionstring)
        {
            // Cleared first, so a call that throws on an empty article connection string leaves
            // the instance uninitialized.
            _intialized = false;

            if (string.IsNullOrEmpty(articleConnectionString))
            {
                throw new ArgumentNullException("articleConnectionString");
            }

            _articleConnectionString = articleConnectionString;

            _intialized = true;
        }

        #region interface implementation

        #region methods

        public override bool ArticleNumberExists(string articleNumber, out string description)
        {
            // Argument checks run before the initialization check.
            if (string.IsNullOrEmpty(articleNumber)) { throw new ArgumentNullException("articleNumber"); }
            if (!Initialized) { throw new InvalidOperationException("CallInitializeFirst"); }

            using (var connection = new SqlConnection(_articleConnectionString))
            {
                connection.Open();

                string selectCommandText = "SELECT ArtNo, Desc2 FROM MATERIAL WHERE ArtNo=@partx;";
                // Set before the query, so every return path, including no rows, hands back null.
                description = null;
                using (var command = new SqlCommand(selectCommandText, connection))
                {
                    command.Parameters.AddWithValue("@partx", articleNumber);

                    var reader = command.ExecuteReaderWithRetry();
                    while (reader.Read())
                    {
                        // Only the first row is read. Desc2 is trimmed, and a NULL value converts
                        // to an empty string.
                        description = reader["Desc2"].ToString().Trim();
                        break;
                    }
                    // Existence means a non-empty trimmed description: an article whose Desc2 is
                    // blank or NULL yields false, e.g. "  " trims to "" and gives false.
                    return !string.IsNullOrEmpty(description);
                }
            }
        }
        #endregion

        #endregion
    }
}
