/*
 * Persists and loads recognition fingerprints and their link rows (variant, doctype, supplier and
 * field links) with hand-written, parameterized SQL over the connection held by the shared unit of
 * work. Each method writes SQL Server-style text, passes it through
 * Database.AdjustSqlCommandForOracle, builds a command with Statics.GetCommand on DBConnection,
 * binds values from Database.GetDbParameter and runs it with one of the retrying execute
 * extensions. Read methods hand their reader to private helpers: a CreateXFromReader maps the
 * current row, a plural GetXs collects all rows, and a singular GetX returns the first row or
 * null. Inserts read the new identity back and store it on the passed object. Most write methods
 * log failures to the class-wide logger and rethrow, while several readers let exceptions pass
 * without logging.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Fingerprints;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using Common = valreza.CaptureThis.Common;
using Domain = valreza.Learning.Domain.Entities.Recognition;
using Logging = valreza.AF.Common.Logging;

namespace valreza.Learning.Data.Repositories.Fingerprints
{
    /// <summary>
    /// Every public method creates, uses and disposes its own command within the call, and no query
    /// results are kept in fields, so each read reflects the database at that moment. The WITH
    /// (NOLOCK) hints on most SELECTs let SQL Server return rows that other transactions have not
    /// yet committed.
    /// </summary>
    public class FingerprintRepository : RepositoryBase, IFingerprintRepository
    {
        /// <summary>
        /// One static logger serves all instances. The catch blocks log the exception here and then
        /// use a bare throw, so the caller still receives the original exception with its stack
        /// trace.
        /// </summary>
        private static readonly Logging.ILog _log = Logging.LogManager.GetLogger(typeof(FingerprintRepository));

        /// <summary>
        /// The unit of work is only handed on to RepositoryBase. DBConnection, used by every method
        /// below, is not declared in this class and therefore comes from that base.
        /// </summary>
        public FingerprintRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Adds a row to Fingerprints and writes the generated key back into fingerprint.Id.
        /// LastChangeOn is always the local time of the call, not a value taken from the object,
        /// and Data holds the bytes from ToByteArray. A null fingerprint throws
        /// ArgumentNullException before any SQL is built.
        /// </summary>
        public void InsertFingerprint(IFingerprint fingerprint)
        {
            if (fingerprint == null)
                throw new ArgumentNullException(nameof(fingerprint));

            // The INSERT and the SELECT run as one batch, so scope_identity() returns the identity
            // that this INSERT created in the same scope and not one from another session.
            string sql = "INSERT INTO Fingerprints(Name, Data, Active, ProfileId, Deleted, LastChangeOn)" +
                "VALUES (@name,@data,@active,@profileid,@deleted,@lastChangeOn);" +
                "SELECT scope_identity();";

            // The text uses SQL Server syntax (named @ placeholders, scope_identity()). As with
            // every statement in this class, it goes through AdjustSqlCommandForOracle together
            // with the live connection before the command is created.
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                object valueForEmptyFingerprint;

                int id = 0;
                // Disposing the command at the end of the using block does not close DBConnection;
                // the connection outlives this call.
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    valueForEmptyFingerprint = !string.IsNullOrEmpty(fingerprint.Name) ? (object)fingerprint.Name : DBNull.Value;
                    // An empty or null Name is stored as DBNull, so the column holds NULL rather
                    // than an empty string. For example, Name "" is stored as NULL and Name
                    // "Invoice" as "Invoice". CreateFingerprintFromReader maps that NULL back to a
                    // null Name.
                    var parameter = Database.GetDbParameter("name", valueForEmptyFingerprint, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("data", fingerprint.ToByteArray(), DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    // Convert.ToInt32 turns the bool into 1 or 0, the values the readers test with
                    // Active=1 and Active=0.
                    var active = Convert.ToInt32(fingerprint.Active);
                    parameter = Database.GetDbParameter("active", active, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("deleted", fingerprint.Deleted, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("profileid", fingerprint.ProfileId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    // The timestamp is bound once, when the parameter is created, so any retry
                    // inside ExecuteNonQueryWithRetry reuses the same value.
                    parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    // create oracle output parameter and execute NonQueryWithRetry
                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    // A non-null result from GetOracleOutputParameter selects the output-parameter
                    // path: the statement runs without a result set and the id is read from the
                    // parameter afterwards. A null result selects the scalar path, which reads the
                    // value returned by the trailing SELECT scope_identity().
                    if (parameter != null)
                    {
                        cmd.Parameters.Add(parameter);
                        cmd.ExecuteNonQueryWithRetry();
                        // parameter.Value is read only after execution, because the output value
                        // exists only once the statement has run.
                        id = Convert.ToInt32(parameter.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    // The id is assigned only after execution succeeds. If any earlier step
                    // throws, fingerprint.Id keeps the value it had before the call.
                    fingerprint.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Overwrites every stored column of the row whose Id is fingerprint.Id, including Deleted,
        /// and restamps LastChangeOn with the current local time. The result of the execution is
        /// not checked, so a positive id that matches no row is not reported here.
        /// </summary>
        public void UpdateFingerprint(IFingerprint fingerprint)
        {
            if (fingerprint == null)
                throw new ArgumentNullException(nameof(fingerprint));

            // An id of zero or below is reported as ArgumentNullException, the same type used for
            // a null argument. Callers handling this case must catch that type or its base,
            // ArgumentException.
            if (fingerprint.Id <= 0)
                throw new ArgumentNullException("id");

            string sql = "UPDATE Fingerprints SET Name=@name,Data=@data,Active=@active,ProfileId=@profileid,LastChangeOn=@lastChangeOn, Deleted=@deleted WHERE Id=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                System.Data.Common.DbParameter parameter = null;
                object valueForEmptyFingerprint;

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    parameter = Database.GetDbParameter("id", fingerprint.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // Follows the same empty-to-NULL rule as InsertFingerprint, so clearing Name
                    // through this method stores NULL in the column.
                    valueForEmptyFingerprint = !string.IsNullOrEmpty(fingerprint.Name) ? (object)fingerprint.Name : DBNull.Value;
                    parameter = Database.GetDbParameter("name", valueForEmptyFingerprint, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("data", fingerprint.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // The bool is stored as 1 or 0 so that the Active=1 filters in the readers
                    // keep matching.
                    parameter = Database.GetDbParameter("active", Convert.ToInt32(fingerprint.Active), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("profileid", fingerprint.ProfileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("deleted", fingerprint.Deleted, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes the row itself instead of setting its Deleted flag. Link rows in
        /// VariantFingerprints and DoctypeFingerprints are left alone here;
        /// DeleteVariantFingerprintsByFingerprintId and DeleteDoctypeFingerprintsByFingerprintId
        /// remove those.
        /// </summary>
        public void DeleteFingerprint(IFingerprint fingerprint)
        {
            if (fingerprint == null)
                throw new ArgumentNullException(nameof(fingerprint));

            if (fingerprint.Id <= 0)
                throw new ArgumentNullException("id");

            string sql = "DELETE FROM Fingerprints WHERE Id=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", fingerprint.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Finds the live row by Name through GetFingerprintId and updates only Data, Active and
        /// ProfileId on it; Name, Deleted and LastChangeOn keep their stored values. There is no
        /// null check, so a null fingerprint fails on the first Name access. The method has no
        /// try/catch, so failures are not logged here.
        /// </summary>
        public void UpdateFingerprintByName(IFingerprint fingerprint)
        {
            // The connection is opened explicitly before the lookup, so the SELECT in
            // GetFingerprintId and the UPDATE below run on the same open connection.
            DBConnection.OpenConnection();

            int fingerprintId = GetFingerprintId(fingerprint.Name);
            // -1 is the not-found value of GetFingerprintId. Rows whose Deleted is not 0 are not
            // found, so a name that exists only on a soft-deleted row also ends up in this branch.
            if (fingerprintId == -1)
            {
                // A plain Exception that includes the searched name is thrown, not an argument
                // exception, so callers cannot tell it apart by type.
                throw new Exception("Für den Namen " + fingerprint.Name + " ist kein Eintrag in der Datenbank vorhanden");
            }

            string sql = Database.AdjustSqlCommandForOracle("UPDATE Fingerprints SET Data=@data,Active=@active,ProfileId=@profid WHERE Id=@id;", DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
            {
                // create Parameters
                var parameter = Database.GetDbParameter("data", fingerprint.ToByteArray(), DBConnection.Connection);
                command.Parameters.Add(parameter);

                parameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(parameter);

                parameter = Database.GetDbParameter("active", fingerprint.Active, DBConnection.Connection);
                command.Parameters.Add(parameter);

                parameter = Database.GetDbParameter("profid", fingerprint.ProfileId, DBConnection.Connection);
                command.Parameters.Add(parameter);

                // execute
                command.ExecuteNonQueryWithRetry();
            }
            // Dispose is reached only after the update has run. An exception from the lookup or
            // from the update leaves the method before this line.
            DBConnection.Dispose();
        }

        public void AddSubtypeFingerprint(IFingerprint fingerprint, Doctype doctype)
        {
        }

        public int GetFingerprintId(string name)
        {
            int id;

            string sql = Database.AdjustSqlCommandForOracle("SELECT Id FROM Fingerprints WITH (NOLOCK) WHERE Name=@name AND Deleted = 0;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("name", name, DBConnection.Connection);
                command.Parameters.Add(parameter);
                object scalarValue = command.ExecuteScalarWithRetry();
                if (scalarValue == null || scalarValue == DBNull.Value)
                {
                    // not found
                    return -1;
                }
                // Convert.ToInt32 accepts whichever integer type the provider returns for the Id
                // column.
                id = Convert.ToInt32(scalarValue);
            }

            return id;
        }

        /// <summary>
        /// Returns active, non-deleted fingerprints whose Data is present. Rows with NULL Data are
        /// filtered out by the query, so a dummy entry can appear only when ToObject returns null
        /// for stored bytes.
        /// </summary>
        public List<IFingerprint> GetFingerprintsIgnoreNull()
        {
            List<IFingerprint> fingerprints;

            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Fingerprints WITH (NOLOCK) WHERE Data is not null AND Active=1 AND Deleted = 0;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    fingerprints = GetFingerprints(reader);
                }
            }

            return fingerprints;
        }

        /// <summary>
        /// Returns the same as GetFingerprintsIgnoreNull, but whether Active is set does not
        /// matter; only NULL Data and deleted rows are excluded.
        /// </summary>
        public List<IFingerprint> GetAllFingerprintsIgnoreNull()
        {
            List<IFingerprint> fingerprints;

            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Fingerprints WITH (NOLOCK) WHERE Data is not null AND Deleted = 0;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    fingerprints = GetFingerprints(reader);
                }
            }

            return fingerprints;
        }

        /// <summary>
        /// Returns active, non-deleted rows, including those with NULL Data.
        /// CreateFingerprintFromReader turns such rows into dummies with IsDummy set, which keep
        /// the row's Id and Name.
        /// </summary>
        public List<IFingerprint> GetFingerprints()
        {
            List<IFingerprint> fingerprints;

            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Fingerprints WITH (NOLOCK) WHERE Active=1 AND Deleted = 0;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    fingerprints = GetFingerprints(reader);
                }
            }

            return fingerprints;
        }

        /// <summary>
        /// Returns every non-deleted row, active or not, including dummies for NULL Data.
        /// </summary>
        public List<IFingerprint> GetAllFingerprints()
        {
            List<IFingerprint> fingerprints;

            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Fingerprints WITH (NOLOCK) WHERE Deleted = 0;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    fingerprints = GetFingerprints(reader);
                }
            }

            return fingerprints;
        }

        /// <summary>
        /// Returns the non-deleted fingerprint with this id, or null when none matches. A
        /// soft-deleted id also gives null, as does any id of zero or below, since no check rejects
        /// it first.
        /// </summary>
        public IFingerprint GetFingerprint(int id)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM Fingerprints WITH (NOLOCK) WHERE Id=@id AND Deleted = 0;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", id, DBConnection.Connection);
                command.Parameters.Add(parameter);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetFingerprint(reader);
                }
            }
        }

        /// <summary>
        /// Gets a IFingerprint from IDataReader
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private IFingerprint CreateFingerprintFromReader(IDataReader reader)
        {
            IFingerprint fingerprint = null;
            // The Data column holds the serialized fingerprint, and ToObject turns it back into an
            // object. A missing value produces a new Fingerprint flagged IsDummy, so callers still
            // get an entry that carries the row's other columns.
            object data = reader["Data"];
            if (data == null || data.ToObject() == null)
            {
                fingerprint = new Fingerprint();
                fingerprint.IsDummy = true;
            }
            else
            {
                // The cast expects the stored object to implement IFingerprint. Anything else
                // throws InvalidCastException and ends the whole read, because GetFingerprints
                // does not catch errors per row.
                fingerprint = (IFingerprint)data.ToObject();
            }

            // Initialize runs before the columns are copied, so anything it sets on Id, Name,
            // Active, ProfileId, ReleaseId or LastChangeOn is overwritten by the row values below.
            fingerprint.Initialize();

            object val = reader["Id"];
            // A NULL Id is mapped to -1, the same not-found value that GetFingerprintId uses.
            fingerprint.Id = (val != null && val != DBNull.Value) ? Convert.ToInt32(val) : -1;

            val = reader["Name"];
            // TrimEnd strips trailing whitespace, so a stored "Invoice   " comes back as
            // "Invoice". NULL stays null and is not turned into an empty string.
            fingerprint.Name = (val != null && val != DBNull.Value) ? val.ToString().TrimEnd() : null;

            val = reader["Active"];
            // The && chain reads a NULL Active as false. Any other value goes through
            // Convert.ToBoolean, so 1 gives true and 0 gives false.
            fingerprint.Active = (val != null && val != DBNull.Value && Convert.ToBoolean(val));

            val = reader["ProfileId"];
            // A NULL ProfileId, which NullProfileId writes, comes back as -1 and not as 0.
            fingerprint.ProfileId = (val != null && val != DBNull.Value) ? Convert.ToInt32(val) : -1;

            val = reader["ReleaseId"];
            // The query must return a ReleaseId column, which the SELECT * queries feeding this
            // method do. NULL maps to -1, as for ProfileId.
            fingerprint.ReleaseId = (val != null && val != DBNull.Value) ? Convert.ToInt32(val) : -1;

            fingerprint.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"], DateTime.MinValue, false);
            return fingerprint;
        }
        /// <summary>
        /// Maps every remaining row in reader order. An empty result gives an empty list, never
        /// null. An exception from any row stops the loop and is not caught here.
        /// </summary>
        private List<IFingerprint> GetFingerprints(IDataReader reader)
        {
            List<IFingerprint> fingerprints = new List<IFingerprint>();

            while (reader.Read())
            {
                IFingerprint fingerprint = CreateFingerprintFromReader(reader);
                fingerprints.Add(fingerprint);
            }

            return fingerprints;
        }

        /// <summary>
        /// Although written as a loop, this returns after the first row. Later rows are never read,
        /// and a reader with no rows gives null.
        /// </summary>
        private IFingerprint GetFingerprint(IDataReader reader)
        {
            while (reader.Read())
            {
                IFingerprint fingerprint = CreateFingerprintFromReader(reader);
                return fingerprint;
            }

            return null;
        }

        /// <summary>
        /// Columns are read by name, so the different column orders in the SELECTs that feed this
        /// method do not matter. Each value is parsed from its string form; a NULL column arrives
        /// as DBNull, whose string is empty, and int.Parse then throws FormatException.
        /// </summary>
        private VariantFingerprint CreateVariantFingerprintFromReader(IDataReader reader)
        {
            VariantFingerprint fingerprint = new VariantFingerprint();

            fingerprint.Id = int.Parse(reader["Id"].ToString());
            fingerprint.FingerprintId = int.Parse(reader["FingerprintId"].ToString());
            fingerprint.SupplierId = int.Parse(reader["SupplierId"].ToString());

            return fingerprint;
        }
        /// <summary>
        /// Collects one VariantFingerprint per row, giving an empty list for no rows. A row that
        /// fails to parse stops the whole read.
        /// </summary>
        private List<VariantFingerprint> GetVariantFingerprints(IDataReader reader)
        {
            List<VariantFingerprint> fingerprints = new List<VariantFingerprint>();

            while (reader.Read())
            {
                VariantFingerprint fingerprint = CreateVariantFingerprintFromReader(reader);
                fingerprints.Add(fingerprint);
            }

            return fingerprints;
        }

        /// <summary>
        /// Maps only the first row and returns null when the reader is empty. GetVfpForFingerprint
        /// relies on this when a fingerprint has no variant row.
        /// </summary>
        private VariantFingerprint GetVariantFingerprint(IDataReader reader)
        {
            while (reader.Read())
            {
                VariantFingerprint fingerprint = CreateVariantFingerprintFromReader(reader);
                return fingerprint;
            }

            return null;
        }

        /// <summary>
        /// Returns the first row's mapping, or null when the reader is empty.
        /// </summary>
        private DoctypeFingerprint GetDoctypeFingerprint(IDataReader reader)
        {
            while (reader.Read())
            {
                DoctypeFingerprint fingerprint = CreateDoctypeFingerprintFromReader(reader);
                return fingerprint;
            }

            return null;
        }

        /// <summary>
        /// Reads only the three key columns. DoctypeFingerprints rows carry no Id of their own in
        /// this mapping, and NULL in any of the three throws FormatException through int.Parse.
        /// </summary>
        private DoctypeFingerprint CreateDoctypeFingerprintFromReader(IDataReader reader)
        {
            DoctypeFingerprint fingerprint = new DoctypeFingerprint();

            fingerprint.FingerprintId = int.Parse(reader["FingerprintId"].ToString());
            fingerprint.DoctypeId = int.Parse(reader["DoctypeId"].ToString());
            fingerprint.VariantId = int.Parse(reader["VariantId"].ToString());

            return fingerprint;
        }
        /// <summary>
        /// Collects one DoctypeFingerprint per row in reader order, giving an empty list when the
        /// query matches nothing.
        /// </summary>
        private List<DoctypeFingerprint> GetDoctypeFingerprints(IDataReader reader)
        {
            List<DoctypeFingerprint> fingerprints = new List<DoctypeFingerprint>();

            while (reader.Read())
            {
                DoctypeFingerprint fingerprint = CreateDoctypeFingerprintFromReader(reader);
                fingerprints.Add(fingerprint);
            }

            return fingerprints;
        }

        public void LinkField(Fingerprint fingerprint, int fieldId, string exportName, bool mandatory)
        {
        }

        /// <summary>
        /// Removes every FingerprintFields row for the field, whichever fingerprint it belongs to.
        /// A fieldId of zero or less is rejected before any SQL is built.
        /// </summary>
        public void UnlinkField(int fieldId)
        {
            if (fieldId <= 0)
                throw new ArgumentNullException("fieldId");

            try
            {
                string sql = "DELETE FROM FingerprintFields WHERE FieldId=@fieldid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("fieldid", fieldId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes by the variant row's own Id. A null argument throws NullReferenceException on
        /// the Id access inside the try, so it is logged and rethrown rather than reported as an
        /// argument exception.
        /// </summary>
        public void DeleteVariantFingerprint(VariantFingerprint variantFingerprint)
        {
            string sql = "DELETE FROM VariantFingerprints WHERE Id=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", variantFingerprint.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteVariantFingerprints(int supplierId)
        {
            string sql = "DELETE FROM VariantFingerprints WHERE SupplierId=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        public void DeleteVariantFingerprintsByFingerprintId(int fingerprintId)
        {
            string sql = "DELETE FROM VariantFingerprints WHERE FingerprintId=@id;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        public void InsertFingerprint(int supplierId, int fingerprintId)
        {
            string sql = "INSERT INTO SupplierFingerprints(FingerprintId,SupplierId)" +
                            "VALUES (@fpid,@supid);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {

                System.Data.Common.DbParameter parameter = null;
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    parameter = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("supid", supplierId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the Id of a VariantFingerprints row for the fingerprint, or -1 when there is
        /// none. A non-positive fingerprintId is rejected before the query.
        /// </summary>
        public int GetVariantFingerprintId(int fingerprintId)
        {
            if (fingerprintId <= 0)
                throw new ArgumentNullException("fingerprintId");

            try
            {
                string sql = "SELECT Id FROM VariantFingerprints WHERE FingerprintId=@fpid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    object result = command.ExecuteScalarWithRetry();
                    // Both null and DBNull map to -1, so an empty result and a NULL Id look the
                    // same to callers.
                    return (result != null && result != DBNull.Value) ? Convert.ToInt32(result) : -1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds a doctype link row. Unlike the fingerprint and variant inserts, no identity is read
        /// back; rows here are addressed by the three ids together, as DeleteDoctypeFingerprint
        /// does.
        /// </summary>
        public void InsertDoctypeFingerprint(int fingerprintId, int doctypeId, int variantId)
        {
            string sql = "INSERT INTO DoctypeFingerprints(FingerprintId,DoctypeId,VariantId)" +
                            "VALUES (@fpid,@dtid,@vid);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {

                System.Data.Common.DbParameter parameter = null;
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    parameter = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("dtid", doctypeId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("vid", variantId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    // execute
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        public void DeleteDoctypeFingerprint(int fingerprintId, int doctypeId, int variantId)
        {
            string sql = "DELETE FROM DoctypeFingerprints WHERE DoctypeId=@id AND FingerprintId=@fpid AND VariantId=@vid;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", doctypeId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("vid", variantId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        public void DeleteDoctypeFingerprintsByFingerprintId(int fingerprintId)
        {
            string sql = "DELETE FROM DoctypeFingerprints WHERE FingerprintId=@vid;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("vid", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs the same query and the same mapping as GetVariantFingerprintId: it returns the Id
        /// of a variant row for the fingerprint, or -1, and rejects non-positive ids first.
        /// </summary>
        public int GetVariantFPId(int fingerprintId)
        {
            if (fingerprintId <= 0)
                throw new ArgumentNullException("fingerprintId");

            try
            {
                string sql = "SELECT Id FROM VariantFingerprints WHERE FingerprintId=@fpid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("fpid", fingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    object result = command.ExecuteScalarWithRetry();
                    return (result != null && result != DBNull.Value) ? Convert.ToInt32(result) : -1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Removes every doctype link that belongs to the variant, for all doctypes and
        /// fingerprints.
        /// </summary>
        public void DeleteDoctypeFingerprintsByVariantId(int variantId)
        {
            string sql = "DELETE FROM DoctypeFingerprints WHERE VariantId=@vid;";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("vid", variantId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Uses the same two-path identity read-back as InsertFingerprint, and the new Id is stored
        /// on variantFingerprint only after execution succeeds. FingerprintId and SupplierId are
        /// bound without any range check, and a null argument fails inside the try and is logged.
        /// </summary>
        public void InsertVariantFingerprint(VariantFingerprint variantFingerprint)
        {
            string sql = "INSERT INTO VariantFingerprints(FingerprintId,SupplierId)" +
                            "VALUES (@fpid,@supid);" +
                            "SELECT scope_identity();";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {

                System.Data.Common.DbParameter parameter = null;
                int id = 0;
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    parameter = Database.GetDbParameter("fpid", variantFingerprint.FingerprintId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("supid", variantFingerprint.SupplierId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    // create oracle output parameter and execute NonQueryWithRetry
                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (parameter != null)
                    {
                        cmd.Parameters.Add(parameter);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(parameter.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    variantFingerprint.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// The inner join keeps only variants whose fingerprint row exists and has Active=1.
        /// Deleted is not tested, so a soft-deleted fingerprint that is still active contributes
        /// its variants.
        /// </summary>
        public List<VariantFingerprint> GetAllActiveVariantFingerprints()
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT vfp.Id,vfp.FingerprintId,vfp.SupplierId FROM VariantFingerprints vfp WITH (NOLOCK) " +
                                                            "INNER JOIN Fingerprints fp WITH (NOLOCK) ON fp.Id=vfp.FingerprintId WHERE fp.Active=1;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetVariantFingerprints(reader);
                }
            }
        }
        /// <summary>
        /// Returns every variant row, including those whose fingerprint is inactive or whose
        /// Fingerprints row no longer exists.
        /// </summary>
        public List<VariantFingerprint> GetAllVariantFingerprints()
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM VariantFingerprints WITH (NOLOCK);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetVariantFingerprints(reader);
                }
            }
        }

        /// <summary>
        /// Returns full VariantFingerprint objects for a supplier. The inner join drops variant
        /// rows that point to no Fingerprints row, but unlike GetActiveVariantFingerprints it does
        /// not test Active.
        /// </summary>
        public List<VariantFingerprint> GetVariantFingerprintIds(int supplierId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT vfp.FingerprintId,vfp.Id,vfp.SupplierId FROM VariantFingerprints vfp WITH (NOLOCK) " +
                                                            "INNER JOIN Fingerprints fp WITH (NOLOCK) ON fp.Id=vfp.FingerprintId WHERE vfp.SupplierId=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetVariantFingerprints(reader);
                }
            }
        }
        /// <summary>
        /// Returns the supplier's variant rows whose fingerprint exists and is active, the
        /// narrowest of the per-supplier variant queries.
        /// </summary>
        public List<VariantFingerprint> GetActiveVariantFingerprints(int supplierId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT vfp.FingerprintId,vfp.Id,vfp.SupplierId FROM VariantFingerprints vfp WITH (NOLOCK) " +
                                                            "INNER JOIN Fingerprints fp WITH (NOLOCK) ON fp.Id=vfp.FingerprintId WHERE vfp.SupplierId=@id AND fp.Active=1;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetVariantFingerprints(reader);
                }
            }
        }
        /// <summary>
        /// Reads the variant table alone without a join, so rows whose fingerprint has been
        /// physically deleted are still returned, unlike in GetVariantFingerprintIds.
        /// </summary>
        public List<VariantFingerprint> GetAllVariantFingerprintIds(int supplierId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM VariantFingerprints WITH (NOLOCK) WHERE SupplierId=@id", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetVariantFingerprints(reader);
                }
            }
        }

        /// <summary>
        /// Returns doctype links whose fingerprint exists and is active. The joined Fingerprints
        /// columns are only used for filtering and are not mapped.
        /// </summary>
        public List<DoctypeFingerprint> GetDoctypeFingerprints()
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT dfp.FingerprintId,dfp.DoctypeId,dfp.VariantId FROM DoctypeFingerprints dfp WITH (NOLOCK) " +
                                                            "INNER JOIN Fingerprints fp WITH (NOLOCK) ON fp.Id=dfp.FingerprintId WHERE fp.Active=1;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetDoctypeFingerprints(reader);
                }
            }
        }

        /// <summary>
        /// Returns every doctype link row, whatever the state of its fingerprint.
        /// </summary>
        public List<DoctypeFingerprint> GetAllDoctypeFingerprints()
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM DoctypeFingerprints WITH (NOLOCK);", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetDoctypeFingerprints(reader);
                }
            }
        }

        /// <summary>
        /// Returns the variant's doctype links, limited to active fingerprints. The unqualified
        /// VariantId in the WHERE clause refers to the DoctypeFingerprints column.
        /// </summary>
        public List<DoctypeFingerprint> GetDoctypeFingerprints(int variantId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT dfp.DoctypeId,dfp.FingerprintId,dfp.VariantId FROM DoctypeFingerprints dfp WITH (NOLOCK) " +
                                                            "INNER JOIN Fingerprints fp WITH (NOLOCK) ON fp.Id=dfp.FingerprintId WHERE VariantId=@id AND fp.Active=1;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", variantId, DBConnection.Connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetDoctypeFingerprints(reader);
                }
            }
        }

        /// <summary>
        /// Returns all doctype links of the variant, with no join and so no check on the
        /// fingerprint.
        /// </summary>
        public List<DoctypeFingerprint> GetAllDoctypeFingerprints(int variantId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM DoctypeFingerprints WITH (NOLOCK) WHERE VariantId=@id", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", variantId, DBConnection.Connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetDoctypeFingerprints(reader);
                }
            }
        }

        /// <summary>
        /// Detaches every fingerprint from the profile by setting ProfileId to NULL instead of
        /// deleting rows. Readers then report ProfileId -1 for them, and profile-based queries such
        /// as GetFingerprintIdsForSupplier no longer find them.
        /// </summary>
        public void NullProfileId(int profileId)
        {
            if (profileId <= 0)
                throw new ArgumentNullException("profileId");

            try
            {
                string sql = "UPDATE Fingerprints SET ProfileId=NULL WHERE ProfileId=@profid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Collects the FingerprintId of each variant row for the supplier whose fingerprint
        /// belongs to the profile and is active. Both ids must be positive. Duplicates are kept, so
        /// a fingerprint linked twice to the supplier appears twice in the list.
        /// </summary>
        public List<int> GetFingerprintIdsForSupplier(int supplierId, int profileId)
        {
            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");

            if (profileId <= 0)
                throw new ArgumentNullException("profileId");

            try
            {
                List<int> fingerprintIds = new List<int>();

                string sql = "SELECT vfp.FingerprintId FROM VariantFingerprints vfp WITH (NOLOCK) INNER JOIN Fingerprints fp WITH (NOLOCK) " +
                             "ON vfp.FingerprintId=fp.Id WHERE vfp.SupplierId=@supId AND fp.ProfileId=@profid AND fp.Active=1;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("supId", supplierId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // The equality join cannot match a NULL FingerprintId, so the
                            // conversion always has a value to work on.
                            fingerprintIds.Add(Convert.ToInt32(reader["FingerprintId"]));
                        }
                    }
                }
                return fingerprintIds;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Has the same result shape as GetFingerprintIdsForSupplier but without the Active filter
        /// and without NOLOCK hints. The comma join with the equality in WHERE acts as an inner
        /// join.
        /// </summary>
        public List<int> GetAllFingerprintIdsForSupplier(int supplierId, int profileId)
        {
            if (supplierId <= 0)
                throw new ArgumentNullException("supplierId");

            if (profileId <= 0)
                throw new ArgumentNullException("profileId");

            try
            {
                List<int> fingerprintIds = new List<int>();

                string sql = "SELECT vfp.FingerprintId FROM VariantFingerprints vfp, Fingerprints fp WHERE vfp.SupplierId=@supId AND fp.ProfileId=@profid AND " +
                             "vfp.FingerprintId=fp.Id;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("supId", supplierId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("profid", profileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            fingerprintIds.Add(Convert.ToInt32(reader["FingerprintId"]));
                        }
                    }
                }
                return fingerprintIds;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Maps a SupplierFingerprints Id to the FingerprintId it shares with a VariantFingerprints
        /// row. A supplier fingerprint without a matching variant row yields no rows, and the
        /// method then returns 0.
        /// </summary>
        public int GetFingerprintIdForSupplierFingerprintId(int supplierFingerprintId)
        {
            if (supplierFingerprintId <= 0)
                throw new ArgumentNullException("supplierId");

            try
            {
                string sql = "SELECT sfp.Id, vfp.FingerprintId, sfp.Active FROM SupplierFingerprints sfp " +
                                "INNER JOIN VariantFingerprints vfp ON sfp.FingerprintId = vfp.FingerprintId " +
                                 "WHERE sfp.Id = @supplierFingerprintId;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("supplierFingerprintId", supplierFingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            int fingerprintId = Convert.ToInt32(reader["FingerprintId"]);
                            // An id below 1 triggers the DebugCTTools call with a message, but the
                            // value is still returned unchanged.
                            if (fingerprintId < 1)
                            {
                                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("FingerprintId is smaller than 1");
                            }
                            return fingerprintId;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return 0;
        }

        /// <summary>
        /// Returns inactive fingerprints, which ReleaseFingerprints later switches to Active=1.
        /// Deleted is not tested, so soft-deleted inactive rows are included. The row loop does
        /// what GetFingerprints(reader) does, written inline inside the logging try.
        /// </summary>
        public List<IFingerprint> GetNotReleasedFingerprints()
        {
            try
            {
                List<IFingerprint> fingerprints = new List<IFingerprint>();

                string sql = "SELECT * FROM Fingerprints WITH (NOLOCK) WHERE Active=0;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {

                    // execute
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            IFingerprint fingerprint = CreateFingerprintFromReader(reader);
                            fingerprints.Add(fingerprint);
                        }
                    }
                }
                return fingerprints;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Marks the given fingerprints active and stamps them with releaseId in one UPDATE. Only
        /// each item's Id is used; the objects themselves are not updated, so their in-memory
        /// Active and ReleaseId keep their old values.
        /// </summary>
        public void ReleaseFingerprints(List<IFingerprint> fingerprints, int releaseId)
        {
            // An empty list is rejected as well as null, because the WHERE clause below needs at
            // least the term for @id1.
            if (fingerprints == null || fingerprints.Count <= 0)
                throw new ArgumentNullException("fingerprints");

            if (releaseId <= 0)
                throw new ArgumentNullException("releaseId");

            try
            {
                string sql = "UPDATE Fingerprints SET Active=1, ReleaseId=@relid WHERE Id=@id1";
                // Each extra item adds one OR term. For three fingerprints the text becomes
                // "...WHERE Id=@id1 OR Id=@id2 OR Id=@id3;", and the loop below binds id1, id2 and
                // id3 to the Ids of items 0, 1 and 2. The number of terms and the number of
                // parameters must stay equal.
                for (int i = 2; i <= fingerprints.Count; ++i)
                {
                    sql += " OR Id=@id" + i;
                }
                sql += ";";

                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // Parameter names start at 1 while the list starts at 0, hence the i - 1
                    // index.
                    for (int i = 1; i <= fingerprints.Count; ++i)
                    {
                        parameter = Database.GetDbParameter("id" + i, fingerprints[i - 1].Id, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Physically deletes every Fingerprints row released under releaseId, whatever its Active
        /// or Deleted flags. SupplierFingerprints rows of the same release are removed separately
        /// by DeleteSupplierFingerprintsByReleaseId.
        /// </summary>
        public void DeleteFingerprintsByRelease(int releaseId)
        {
            if (releaseId <= 0)
                throw new ArgumentNullException("releaseId");

            try
            {
                string sql = "DELETE FROM Fingerprints WHERE ReleaseId=@relid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every fingerprint stamped with this release, including soft-deleted ones,
        /// because Deleted is not tested here.
        /// </summary>
        public List<IFingerprint> GetFingerprintsForRelease(int releaseId)
        {
            if (releaseId <= 0)
                throw new ArgumentNullException("releaseId");

            try
            {
                List<IFingerprint> fingerprints;

                string sql = "SELECT * FROM Fingerprints WITH (NOLOCK) WHERE ReleaseId=@relid;";
                sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("relid", releaseId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        fingerprints = GetFingerprints(reader);
                    }
                }

                return fingerprints;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets a SupplierFingerprint from IDataReader
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private SupplierFingerprint GetSupplierFingerprint(IDataReader reader)
        {
            // Only the first row is mapped; further rows are ignored and an empty reader yields
            // null. Unlike the plural helper, a mapping exception is not caught here and reaches
            // the caller.
            while (reader.Read())
            {
                SupplierFingerprint fingerprint = CreateSupplierFingerprintFromReader(reader);
                return fingerprint;
            }

            return null;
        }
        /// <summary>
        /// Reads the full SupplierFingerprints row by column name, so any query feeding it must
        /// return all eight columns: Id, ProfileId, Data, Active, ReleaseId, FileId, LastChangeOn
        /// and FingerprintId. NULL checks appear in two spellings, != DBNull.Value and GetType() !=
        /// typeof(DBNull), which behave the same.
        /// </summary>
        private SupplierFingerprint CreateSupplierFingerprintFromReader(IDataReader reader)
        {
            SupplierFingerprint fingerprint = new SupplierFingerprint();

            fingerprint.Id = int.Parse(reader["Id"].ToString());

            object data = null;
            data = reader["ProfileId"];
            // A NULL ProfileId keeps the object's default.
            if (data != null && data != DBNull.Value)
                fingerprint.ProfileId = int.Parse(reader["ProfileId"].ToString());

            data = reader["Data"];
            // Data is cast to the concrete Fingerprint type. An object of another type makes the
            // cast throw InvalidCastException, which GetSupplierFingerprints logs while skipping
            // the row.
            fingerprint.Data = (Fingerprint)data.ToObject();

            data = reader["Active"];
            // A NULL Active leaves the object's default in place instead of forcing false.
            if (data != null && data.GetType() != typeof(DBNull))
                fingerprint.Active = Convert.ToBoolean(data);

            data = reader["ReleaseId"];
            if (data != null && data.GetType() != typeof(DBNull))
                fingerprint.ReleaseId = int.Parse(reader["ReleaseId"].ToString());

            data = reader["FileId"];
            // FileId has no NULL check: a NULL gives an empty string, and int.Parse then throws
            // FormatException.
            fingerprint.FileId = int.Parse(data.ToString());

            // The direct cast needs a non-NULL datetime value; DBNull throws InvalidCastException.
            fingerprint.LastChangeOn = (DateTime)reader["LastChangeOn"];

            data = reader["FingerprintId"];
            // Only a missing value, not DBNull, skips the parse.
            if (data != null)
            {
                fingerprint.FingerprintId = int.Parse(reader["FingerprintId"].ToString());
            }
            return fingerprint;
        }
        /// <summary>
        /// Each row is mapped inside its own try, so a bad row is logged and skipped while the loop
        /// goes on. The returned list can therefore be shorter than the number of rows the query
        /// produced.
        /// </summary>
        private List<SupplierFingerprint> GetSupplierFingerprints(IDataReader reader)
        {
            List<SupplierFingerprint> fingerprints = new List<SupplierFingerprint>();

            while (reader.Read())
            {
                SupplierFingerprint fingerprint = null;
                try
                {
                    fingerprint = CreateSupplierFingerprintFromReader(reader);
                    fingerprints.Add(fingerprint);
                }
                catch (Exception exception)
                {
                    // fingerprint is assigned only after CreateSupplierFingerprintFromReader
                    // returns, so a mapping failure is logged through the plain branch. The branch
                    // with the Id is reached only when the Add itself throws.
                    if (fingerprint != null)
                    {
                        _log.Error($"Error at SupplierFingerprintId:{fingerprint.Id}: {exception}");
                    }
                    else
                    {
                        _log.Error(exception);
                    }
                }
            }

            return fingerprints;
        }

        /// <summary>
        /// Returns active supplier fingerprints of every profile and release. Rows that fail to map
        /// are left out.
        /// </summary>
        public List<SupplierFingerprint> GetSupplierFingerprints()
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM SupplierFingerprints WITH (NOLOCK) WHERE Active=1;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetSupplierFingerprints(reader);
                }
            }
        }
        /// <summary>
        /// Returns every supplier fingerprint, active or not, under the same skip-on-error mapping.
        /// </summary>
        public List<SupplierFingerprint> GetAllSupplierFingerprints()
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM SupplierFingerprints WITH (NOLOCK);", DBConnection.Connection);

            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetSupplierFingerprints(reader);
                }
            }
        }

        public List<SupplierFingerprint> GetAllSupplierFingerprintsForProfileAndClient(int profileId, int clientId)
        {
            // Keeps only active supplier fingerprints of the profile whose linked supplier is not
            // flagged Deleted = 1 and has a NULL ParentSendergroupId. A fingerprint linked to
            // several qualifying suppliers is returned once per link.
            string sql = "SELECT f.Id, f.ProfileId, f.Data, f.Active, f.ReleaseId, f.FileId, f.FingerprintId, f.LastChangeOn " +
                "FROM SupplierFingerprints f WITH (NOLOCK) JOIN VariantFingerprints vfp WITH (NOLOCK) on vfp.FingerprintId = f.FingerprintId JOIN Suppliers s WITH (NOLOCK) ON vfp.SupplierId = s.Id " +
                $"WHERE f.ProfileId=@profileId AND s.Deleted <> 1 AND f.Active = 1 AND s.ParentSendergroupId IS NULL";

            // For clientId 7 the filter keeps suppliers of client 7 as well as suppliers with no
            // client. For -1 no client filter is added.
            if (clientId > 0) sql += $" AND (s.ClientId=@clientId OR s.ClientId IS NULL)";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    var parameter = Database.GetDbParameter("profileId", profileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // For clientId 7 both the filter and the @clientId parameter are present; for
                    // -1 neither is.
                    if (clientId != -1)
                    {
                        parameter = Database.GetDbParameter("clientId", clientId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        var suppliers = GetSupplierFingerprints(reader);
                        return suppliers;
                    }
                }
            }
            catch (SqlException e)
            {
                // Only a SqlException whose message contains "Timeout" is retried: it is logged,
                // the thread sleeps 500 ms and the method calls itself with the same arguments,
                // repeating until a call succeeds or fails in another way. Any other SqlException,
                // and every non-SQL exception, propagates without being logged here.
                if (e.Message.Contains("Timeout"))
                {
                    _log.Error(e);
                    Thread.Sleep(500);
                    var suppliers = GetAllSupplierFingerprintsForProfileAndClient(profileId, clientId);
                    return suppliers;
                }
                throw;
            }
        }

        /// <summary>
        /// Reaches the supplier's fingerprints through its variant rows by FingerprintId and keeps
        /// only rows with Active=1. A fingerprint that matches several variant rows of the supplier
        /// appears once per match.
        /// </summary>
        public List<SupplierFingerprint> GetSupplierFingerprintsForSupplier(int supplierId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT sfp.* FROM SupplierFingerprints sfp WITH (NOLOCK) " +
                                                             "JOIN VariantFingerprints vfp WITH (NOLOCK) on vfp.FingerprintId = sfp.FingerprintId WHERE " +
                                                             " vfp.SupplierId=@id and Active=1;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetSupplierFingerprints(reader);
                }
            }
        }
        /// <summary>
        /// Same join as GetSupplierFingerprintsForSupplier, but with no Active filter, so inactive
        /// supplier fingerprints are included.
        /// </summary>
        public List<SupplierFingerprint> GetAllSupplierFingerprintsForSupplier(int supplierId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT sfp.* FROM SupplierFingerprints sfp WITH (NOLOCK) INNER JOIN VariantFingerprints vfp WITH (NOLOCK) on " +
                                                            "vfp.FingerprintId = sfp.FingerprintId WHERE  vfp.SupplierId=@id;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                // CommandTimeout counts seconds, so this query may run for up to 300 seconds. No
                // other command in this class sets its own timeout.
                command.CommandTimeout = 300;
                var parameter = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                command.Parameters.Add(parameter);
                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetSupplierFingerprints(reader);
                }
            }
        }

        /// <summary>
        /// Adds a SupplierFingerprints row and writes the new identity into fingerprint.Id, using
        /// the same output-parameter or scope_identity() read-back as InsertFingerprint for
        /// IFingerprint.
        /// </summary>
        public void InsertFingerprint(SupplierFingerprint fingerprint)
        {
            if (fingerprint == null)
                throw new ArgumentNullException(nameof(fingerprint));

            string sql = "INSERT INTO SupplierFingerprints(Data,Active,ReleaseId,FileId,FingerprintId,ProfileId,LastChangeOn)" +
                         "VALUES (@data,@active,@relidx,@fileidx,@fingerprintIdx,@profileidx,@datex);" +
                         "SELECT scope_identity();";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                System.Data.Common.DbParameter parameter = null;
                // LastChangeOn is written to the object before the command is built. The caller's
                // object and the stored row therefore carry the same timestamp, and the object
                // keeps it even if the insert fails.
                fingerprint.LastChangeOn = DateTime.Now;

                int id = 0;
                using (IDbCommand cmd = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    parameter = Database.GetDbParameter("data", fingerprint.Data.ToByteArray(), DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("active", Convert.ToInt32(fingerprint.Active), DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("fileidx", fingerprint.FileId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("fingerprintIdx", fingerprint.FingerprintId, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("datex", fingerprint.LastChangeOn, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);

                    // Non-positive ReleaseId and ProfileId are stored as NULL. For example,
                    // ReleaseId 0 becomes NULL, and on reading CreateSupplierFingerprintFromReader
                    // then leaves the object's default.
                    if (fingerprint.ReleaseId > 0)
                    {
                        parameter = Database.GetDbParameter("relidx", fingerprint.ReleaseId, DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("relidx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                    }

                    if (fingerprint.ProfileId > 0)
                    {
                        parameter = Database.GetDbParameter("profileidx", fingerprint.ProfileId, DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("profileidx", DBNull.Value, DBConnection.Connection);
                        cmd.Parameters.Add(parameter);
                    }

                    // create oracle output parameter and execute NonQueryWithRetry
                    parameter = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (parameter != null)
                    {
                        cmd.Parameters.Add(parameter);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(parameter.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    fingerprint.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Rewrites every column of the row with this Id and stamps LastChangeOn on the object
        /// first, as the insert does. Non-positive ReleaseId and ProfileId become NULL in the same
        /// way.
        /// </summary>
        public void UpdateSupplierFingerprint(SupplierFingerprint fingerprint)
        {
            if (fingerprint == null)
                throw new ArgumentNullException(nameof(fingerprint));

            if (fingerprint.Id <= 0)
                throw new ArgumentNullException("id");

            string sql = "UPDATE SupplierFingerprints SET Data=@data,Active=@active,ProfileId=@profileidx,ReleaseId=@releaseidx,FileId=@fileidx,FingerprintId=@fingerprintIdx,LastChangeOn=@datex WHERE Id=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                fingerprint.LastChangeOn = DateTime.Now;

                object data = null;

                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", fingerprint.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("data", fingerprint.Data.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("active", Convert.ToInt32(fingerprint.Active), DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("fileidx", fingerprint.FileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("fingerprintIdx", fingerprint.FingerprintId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    parameter = Database.GetDbParameter("datex", fingerprint.LastChangeOn, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    if (fingerprint.ReleaseId > 0)
                    {
                        parameter = Database.GetDbParameter("releaseidx", fingerprint.ReleaseId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("releaseidx", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    if (fingerprint.ProfileId > 0)
                    {
                        parameter = Database.GetDbParameter("profileidx", fingerprint.ProfileId, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }
                    else
                    {
                        parameter = Database.GetDbParameter("profileidx", DBNull.Value, DBConnection.Connection);
                        command.Parameters.Add(parameter);
                    }

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Physically removes one supplier fingerprint by its Id after rejecting a null argument or
        /// a non-positive Id.
        /// </summary>
        public void DeleteSupplierFingerprint(SupplierFingerprint fingerprint)
        {
            if (fingerprint == null)
                throw new ArgumentNullException(nameof(fingerprint));

            if (fingerprint.Id <= 0)
                throw new ArgumentNullException("id");

            string sql = "DELETE FROM SupplierFingerprints WHERE Id=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", fingerprint.Id, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Deletes every supplier fingerprint whose FingerprintId appears in any of the supplier's
        /// variant rows. The match is by FingerprintId only, so rows with that FingerprintId are
        /// removed even if they were stored under another supplier's variant link.
        /// </summary>
        public void DeleteSupplierFingerprintsBySupplierId(int supplierId)
        {
            string sql = "DELETE FROM SupplierFingerprints WHERE FingerprintId in (select FingerprintId from variantFingerprints where SupplierId = @id);";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", supplierId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Removes every supplier fingerprint of the profile. Fingerprints rows of that profile are
        /// detached separately by NullProfileId.
        /// </summary>
        public void DeleteSupplierFingerprintsByProfileId(int profileId)
        {
            string sql = "DELETE FROM SupplierFingerprints WHERE ProfileId=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", profileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Returns the result of ExecuteNonQueryWithRetry, which the other delete methods discard,
        /// so callers can see how many rows the file had.
        /// </summary>
        public int DeleteSupplierFingerprintsForFileId(int fileId)
        {
            string sql = "DELETE FROM SupplierFingerprints WHERE FileId=@fileId;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("fileId", fileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    return command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Removes all supplier fingerprints from the suppierfingerprint table which are in release with given id.
        /// </summary>
        /// <param name="releaseId"></param>
        public void DeleteSupplierFingerprintsByReleaseId(int releaseId)
        {
            string sql = "DELETE FROM SupplierFingerprints WHERE ReleaseId=@id;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("id", releaseId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the first variant row for the fingerprint, or null when it has no variant. The
        /// explicit column list matches exactly what CreateVariantFingerprintFromReader reads.
        /// </summary>
        public VariantFingerprint GetVfpForFingerprint(int fingerprintId)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT Id,FingerprintId,SupplierId FROM VariantFingerprints WITH (NOLOCK) WHERE FingerprintId=@id;", DBConnection.Connection);

            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("id", fingerprintId, DBConnection.Connection);
                command.Parameters.Add(parameter);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetVariantFingerprint(reader);
                }
            }
        }

        public IFingerprint GetScalingFingerprintForSupplier(int supplierId)
        {
            return null;
        }

        /// <summary>
        /// Number of supplier fingerprints stored for the file. The scalar is converted, so any
        /// numeric type returned by COUNT(*) is accepted.
        /// </summary>
        public int GetCountOfSupplierFingerprintsForFile(int fileId)
        {
            string sql = "SELECT Count(*) FROM SupplierFingerprints WITH (NOLOCK) WHERE FileId=@fileidx;";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);
            try
            {
                using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
                {
                    // create Parameters
                    var parameter = Database.GetDbParameter("fileidx", fileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    // execute
                    return Convert.ToInt32(command.ExecuteScalarWithRetry());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// MAX over an empty table yields NULL, which is returned as DateTime.MinValue. The direct
        /// cast needs the provider to return a DateTime for the aggregate.
        /// </summary>
        public DateTime GetNewestUpdateTimeForFingerprints()
        {
            string sql = "SELECT MAX(LastChangeOn) FROM SupplierFingerprints WITH (NOLOCK);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
            {
                object data = command.ExecuteScalarWithRetry();
                if (data != null && data.GetType() != typeof(DBNull))
                {
                    return (DateTime)data;
                }

                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Total row count of SupplierFingerprints, 0 when the scalar is missing. The scalar is
        /// converted as for the per-file count.
        /// </summary>
        public int GetSuppierFingerprintCount()
        {
            string sql = "SELECT Count(*) FROM SupplierFingerprints WITH (NOLOCK);";
            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            using (IDbCommand command = Statics.GetCommand(sql, DBConnection))
            {
                object data = command.ExecuteScalarWithRetry();
                if (data != null && data.GetType() != typeof(DBNull))
                {
                    return Convert.ToInt32(data);
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns the supplier fingerprint with this Id whatever its Active flag, or null when
        /// there is none. A mapping failure is thrown and is not skipped.
        /// </summary>
        public SupplierFingerprint GetSupplierFingerprint(int id)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT * FROM SupplierFingerprints WITH (NOLOCK) WHERE Id=@idx;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("idx", id, DBConnection.Connection);
                command.Parameters.Add(parameter);

                using (var reader = command.ExecuteReaderWithRetry())
                {
                    return GetSupplierFingerprint(reader);
                }
            }
        }

        /// <summary>
        /// Returns the SupplierId of the first variant row for the fingerprint, or -1. reader[0] is
        /// unboxed directly, so SupplierId must come back as a 32-bit integer; any other type, NULL
        /// included, throws InvalidCastException.
        /// </summary>
        public int GetSupplierIdByFingerprintId(int fingerprintIdInVariantFingerprintsTable)
        {
            string sql = Database.AdjustSqlCommandForOracle("SELECT SupplierId FROM VariantFingerprints WITH (NOLOCK) WHERE FingerprintId = @fpId;", DBConnection.Connection);
            using (var command = Statics.GetCommand(sql, DBConnection))
            {
                var parameter = Database.GetDbParameter("fpId", fingerprintIdInVariantFingerprintsTable, DBConnection.Connection);
                command.Parameters.Add(parameter);

                using (IDataReader reader = command.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        return (int)reader[0];
                    }
                }
            }

            return -1; //No Supplier which was learned with this fp
        }

        /// <summary>
        /// Returns only the first supplier fingerprint stored for the file, or null when there is
        /// none. The explicit column list supplies exactly the eight columns
        /// CreateSupplierFingerprintFromReader reads. Timeouts are retried in the same repeating
        /// way as in GetAllSupplierFingerprintsForProfileAndClient.
        /// </summary>
        public SupplierFingerprint GetAllSupplierFingerprintForFile(int fileId)
        {
            string sql = "SELECT f.Id, f.ProfileId, f.Data, f.Active, f.ReleaseId, f.FileId, f.FingerprintId, f.LastChangeOn " +
                "FROM SupplierFingerprints f WITH (NOLOCK) " +
                "WHERE f.FileId = @fileIdx";

            sql = Database.AdjustSqlCommandForOracle(sql, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sql, DBConnection))
                {
                    var parameter = Database.GetDbParameter("fileIdx", fileId, DBConnection.Connection);
                    command.Parameters.Add(parameter);

                    using (var reader = command.ExecuteReaderWithRetry())
                    {
                        var fingerPrint = GetSupplierFingerprint(reader);
                        return fingerPrint;
                    }
                }
            }
            catch (SqlException e)
            {
                if (e.Message.Contains("Timeout"))
                {
                    _log.Error(e);
                    Thread.Sleep(500);
                    var fingerPrint = GetAllSupplierFingerprintForFile(fileId);
                    return fingerPrint;
                }
                throw;
            }
        }
    }
}
