/*
 * Stores named normalization containers in the Normalizations table, keeping each container's list
 * of steps as a single serialised value in the Steps column. Create and Update turn the steps into
 * that value with NormalizationContainerDeSerializer, and the private Read(IDataReader) turns it
 * back; GetAll and Read(int) both map rows through it. Create gets the new Id from an output
 * parameter when Database.GetOracleOutputParameter returns one, and from scope_identity()
 * otherwise. Each SQL text is passed through Database.AdjustSqlCommandForOracle and run on the
 * unit of work's connection, and errors are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition.Normalization;

namespace valreza.Learning.Data.Repositories
{
    public class NormalizationRepository : RepositoryBase, INormalizationRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NormalizationRepository));

        public NormalizationRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

        /// <summary>
        /// Holds no resources of its own; each method disposes its command and reader in using
        /// blocks.
        /// </summary>
        public void Dispose() { }
        
        public List<NormalizationContainer> GetAll()
        {
            var normalisations = new List<NormalizationContainer>();

            var query = "SELECT * FROM Normalizations";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection.Connection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Rows are mapped one at a time while the reader is open; an empty table
                        // gives an empty list.
                        while (reader.Read())
                        {
                            NormalizationContainer normalisation = Read(reader);
                            normalisations.Add(normalisation);
                        }
                    }
                }

                return normalisations;
            }
            catch(Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public int Create(NormalizationContainer normalisationContainer)
        {
            if (normalisationContainer == null)
                throw new ArgumentNullException(nameof(normalisationContainer));

            // Both branches below assign ret, so -1 survives only if an exception occurs, and the
            // rethrow then means it is never returned.
            int ret = -1;
            
            // SELECT scope_identity() returns the identity value created by this insert in the
            // same scope, so inserts by other sessions do not change the Id that comes back.
            var query = "INSERT INTO Normalizations (Name, Steps) VALUES (@name, @steps);SELECT scope_identity();";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            var normSer = new NormalizationContainerDeSerializer();
            // Serialisation runs before the try block, so an error here is neither logged by this
            // method nor handled like a database error.
            var normalisationSteps = normSer.SerialiseNormalisationSteps(normalisationContainer.Steps);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection.Connection))
                {
                    cmd.Parameters.Clear();

                    var p = Database.GetDbParameter("name", normalisationContainer.Name, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("steps", normalisationSteps, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetOracleOutputParameter(DBConnection.Connection);
                    // A non-null output parameter means the Id comes back through that parameter,
                    // and its Value is read only after the command has run.
                    if (p != null)
                    {
                        cmd.Parameters.Add(p);
                        cmd.ExecuteNonQueryWithRetry();

                        ret = Convert.ToInt32(p.Value);
                    }
                    else
                    {
                        // Otherwise the scalar from the trailing SELECT is converted;
                        // scope_identity() yields a decimal, so 42m becomes 42.
                        ret = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }

                    // The passed container is updated in place, so the caller's object carries the
                    // new Id as well as the return value.
                    normalisationContainer.Id = ret;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ret;
        }

        public NormalizationContainer Read(int normalisationContainerId)
        {
            // Only values below -1 are rejected; -1 and 0 pass the check and return null unless a
            // row with that Id exists.
            if (normalisationContainerId < -1)
                throw new ArgumentOutOfRangeException(nameof(normalisationContainerId));
            
            var query = "SELECT * FROM Normalizations WHERE Id=@id";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                using (var cmd = Statics.GetCommand(query, DBConnection.Connection))
                {
                    var p = Database.GetDbParameter("id", normalisationContainerId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Returns on the first row, and the using blocks dispose the reader and
                        // command on the way out; with no row, control falls through to return
                        // null.
                        while (reader.Read())
                        {
                            return Read(reader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return null;
        }

        private NormalizationContainer Read(IDataReader reader)
        {
            // Id goes through its text form; a NULL column becomes an empty string, which
            // int.Parse rejects with a FormatException.
            var id = int.Parse(reader["Id"].ToString());
            var name = reader["Name"].ToString();
            var steps = reader["Steps"].ToString();

            var normalisation = new NormalizationContainer();
            normalisation.Id = id;
            normalisation.Name = name;
            // TestValue is not stored in the table, so every loaded container starts with an empty
            // one.
            normalisation.TestValue = "";
            
            // A container with Id -1 keeps whatever Steps the NormalizationContainer constructor
            // gives it, and its stored text is not deserialised.
            if (normalisation.Id != -1)
            {
                var normSer = new NormalizationContainerDeSerializer();
                normalisation.Steps = normSer.DeserialiseNormalisationSteps(steps);
            }

            return normalisation;
        }

        public bool Update(NormalizationContainer normalisationContainer)
        {
            if (normalisationContainer == null)
                throw new ArgumentNullException(nameof(normalisationContainer));
            
            bool ret;

            // LastChangeOn comes from the local clock at call time through DateTime.Now, not from
            // the container.
            var query = "UPDATE Normalizations Set Name=@name, Steps=@steps, LastChangeOn = @LastChangeOnx WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                var normSer = new NormalizationContainerDeSerializer();
                var normalisationSteps = normSer.SerialiseNormalisationSteps(normalisationContainer.Steps);

                using (var cmd = Statics.GetCommand(query, DBConnection.Connection))
                {
                    var p = Database.GetDbParameter("id", normalisationContainer.Id, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("name", normalisationContainer.Name, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("Steps", normalisationSteps, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetDbParameter("LastChangeOnx", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    // True only when exactly one row changed; an Id with no row gives false rather
                    // than an exception.
                    ret = cmd.ExecuteNonQueryWithRetry() == 1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ret;
        }

        public bool Delete(int normalizationContainerId)
        {
            // Ids of 0 or below are rejected before any database work, which is a stricter bound
            // than the one Read uses.
            if (normalizationContainerId <= 0)
                throw new ArgumentOutOfRangeException(nameof(normalizationContainerId));

            var ret = false;
            var query = "DELETE FROM Normalizations WHERE Id=@id;";
            query = Database.AdjustSqlCommandForOracle(query, DBConnection.Connection);

            try
            {
                DbParameter p;
                using (var cmd = Statics.GetCommand(query, DBConnection.Connection))
                {
                    p = Database.GetDbParameter("id", normalizationContainerId, DBConnection.Connection);
                    cmd.Parameters.Add(p);

                    p = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (p != null)
                    {
                        cmd.Parameters.Add(p);
                    }

                    // Any count above -1 gives true, so deleting an Id that has no row, a count of
                    // 0, still returns true.
                    ret = cmd.ExecuteNonQueryWithRetry() > -1;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return ret;
        }
    }
}
