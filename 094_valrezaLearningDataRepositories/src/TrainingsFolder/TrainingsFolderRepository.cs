/*
 * Persists training folder records whose filter settings are kept as XML text in a single column.
 * Insert and Update share GetInsertOrUpdateParameters, which serializes the folder's
 * CaptureThisConfig with XmlSerializer and turns an empty name into a database null. Insert then
 * writes the generated key back onto the entity. The read methods run a query and hand the open
 * reader to GetTrainingsFolder or GetTrainingsFolders, which build entities through
 * FillTrainingsFolder and Deserialize, reversing the XML step. Every command goes through
 * Database.AdjustSqlCommandForOracle and Statics.GetCommand, and each public method logs a failure
 * before rethrowing it.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml.Serialization;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.TrainingsFolder;
using valreza.Learning.Domain.ValueObjects.TrainingsFolder;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.TrainingsFolder;
using valreza.SplitThis.Configuration;
using CaptureThisConfig = valreza.Learning.Domain.ValueObjects.TrainingsFolder.CaptureThisConfig;

#endregion

namespace valreza.Learning.Data.Repositories.TrainingsFolder
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class TrainingsFolderRepository : RepositoryBase, ITrainingsFolderRepository
    {
        #region Constructors

               /// <summary>
               /// Only hands the unit of work to RepositoryBase; no state of its own is set here.
               /// </summary>
               public TrainingsFolderRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Static logger shared by all instances; catch blocks log here and rethrow with throw; to
        /// keep the original stack trace.
        /// </summary>
        private static readonly ILog _log =
            LogManager.GetLogger(typeof(TrainingsFolderRepository));

        public void Insert(valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder config)
        {
            if (config == null) throw new ArgumentNullException("config");

            // The Type column is bound through @typex, the same name the shared parameter helper
            // uses for both insert and update.
            const string sqlstr =
                "INSERT INTO TrainingsFolder (Name,XmlConfig,Type) VALUES (@Name,@XmlConfig,@typex);" +
                "SELECT scope_Identity();";

            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);
            try
            {
                int id = 0;
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    var fields = GetInsertOrUpdateParameters(config);

                    foreach (DbParameter pr in fields)
                    {
                        cmd.Parameters.Add(pr);
                    }

                    // With a non-null output parameter the key is read from its Value after a
                    // non-query; otherwise it is the scalar result of scope_Identity(), a decimal
                    // converted to int.
                    var outParam = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outParam != null)
                    {
                        cmd.Parameters.Add(outParam);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(outParam.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    // The entity is changed only after the key has been read, so on failure its Id
                    // keeps its previous value.
                    config.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Update(valreza.Learning.Domain.Entities.TrainingsFolder.TrainingsFolder config)
        {
            if (config == null) throw new ArgumentNullException("config");

            // A row is matched only by Id, and all three other columns are overwritten from the
            // entity; an Id that matches no row updates nothing and raises no error here.
            const string sqlstr =
           "UPDATE TrainingsFolder SET Name=@Name,XmlConfig=@XmlConfig,Type=@typex WHERE Id=@idx;";

            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);
            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    var fields = GetInsertOrUpdateParameters(config);

                    foreach (DbParameter pr in fields)
                    {
                        cmd.Parameters.Add(pr);
                    }

                    // The key needs its own parameter because the shared helper builds only the
                    // column values, not the WHERE value.
                    DbParameter idField = Database.GetDbParameter("idx", config.Id, DBConnection.Connection);
                    cmd.Parameters.Add(idField);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

        }

        private IEnumerable<DbParameter> GetInsertOrUpdateParameters(Domain.Entities.TrainingsFolder.TrainingsFolder config)
        {
            var fields = new List<DbParameter>();

            // A null or empty name is stored as a database null, never as an empty string.
            object value = !string.IsNullOrEmpty(config.Name) ? config.Name : Convert.DBNull;
            DbParameter field = Database.GetDbParameter("Name", value, DBConnection.Connection);
            fields.Add(field);
            
            //serialize the trainings folder

            var serializer = new XmlSerializer(typeof(CaptureThisConfig));

            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, config.XmlFilter);
                // Rewinds the stream after writing; without this, ReadToEnd would start at the end
                // and return an empty string.
                ms.Position = 0;


                using (StreamReader reader = new StreamReader(ms))
                {
                    // value is reused here: from now on it holds the XML text, while the name
                    // already sits in its own parameter.
                    value = reader.ReadToEnd();
                }
            }

            //Save the Serialized settings at the XmlConfig
            field = Database.GetDbParameter("XmlConfig", value, DBConnection.Connection);
            fields.Add(field);

            //fill in the type
            field = Database.GetDbParameter("typex", config.Type, DBConnection.Connection);
            fields.Add(field);

            return fields;
        }

        /// <summary>
        /// Reads every remaining row; an empty result gives an empty list, never null.
        /// </summary>
        private List<Domain.Entities.TrainingsFolder.TrainingsFolder> GetTrainingsFolders(IDataReader reader)
        {
            var ret = new List<Domain.Entities.TrainingsFolder.TrainingsFolder>();
            while (reader.Read())
            {
                var trainingsFolder = new Domain.Entities.TrainingsFolder.TrainingsFolder();
                FillTrainingsFolder(reader, trainingsFolder);
                ret.Add(trainingsFolder);
            }
            return ret;
        }

        private Domain.Entities.TrainingsFolder.TrainingsFolder GetTrainingsFolder(IDataReader reader)
        {
            // The loop body runs at most once: the first row is mapped and returned, further rows
            // are ignored, and no row at all gives null.
            while (reader.Read())
            {
                var trainingsFolder = new Domain.Entities.TrainingsFolder.TrainingsFolder();
                FillTrainingsFolder(reader, trainingsFolder);
                return trainingsFolder;
            }
            return null;
        }

        private void FillTrainingsFolder(IDataReader reader, Domain.Entities.TrainingsFolder.TrainingsFolder  ret)
        {
            // The extended reader supplies the GetFromReader calls used below.
            reader = reader.MakeExtended();

            // Id is read as text and parsed, so the column value must print as an integer or
            // int.Parse throws.
            int id = int.Parse(reader["Id"].ToString());
            ret.Id = id;

            string xmlconfig = reader.GetFromReader<string>( "XmlConfig");

            // Turns the XML column back into a CaptureThisConfig, reversing the serialization in
            // GetInsertOrUpdateParameters.
            ret.XmlFilter = Deserialize(xmlconfig);
            ret.Name = reader.GetFromReader<string>("Name");
            ret.Type  = reader.GetFromReader<string>("Type");
        }

        private CaptureThisConfig Deserialize(string s)
        {
            var serializer = new XmlSerializer(typeof (CaptureThisConfig));

            using (TextReader reader = new StringReader(s))
            {
                // The cast holds because the serializer was created for CaptureThisConfig; XML it
                // cannot read makes Deserialize throw an InvalidOperationException.
                return (CaptureThisConfig)serializer.Deserialize(reader);
            }

        }


        #endregion


        /// <summary>
        /// Returns null when no row has this Id.
        /// </summary>
        public Domain.Entities.TrainingsFolder.TrainingsFolder GetById(int id)
        {
            const string sqlstr = "Select * from TrainingsFolder where Id = @idx;";
            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    DbParameter field = Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(field);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetTrainingsFolder(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw; 
            }
        }
        
        /// <summary>
        /// If several rows share the name, only the first one read is returned; null is returned
        /// when none match.
        /// </summary>
        public Domain.Entities.TrainingsFolder.TrainingsFolder GetByName(string name)
        {
            const string sqlstr = "Select * from TrainingsFolder where Name = @namex;";
            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    DbParameter field = Database.GetDbParameter("namex", name, DBConnection.Connection);
                    cmd.Parameters.Add(field);

                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetTrainingsFolder(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Every row is fully mapped, including XML deserialization, so one unreadable XmlConfig
        /// makes the whole call throw.
        /// </summary>
        public List<Domain.Entities.TrainingsFolder.TrainingsFolder> GetAll()
        {
            const string sqlstr = "Select * from TrainingsFolder;";
            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);

            try
            {
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetTrainingsFolders(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<string> GetDmsNames()
        {
            // Only the Name column is selected and the type filter is a literal in the SQL, so the
            // command needs no parameter.
            const string sqlstr = "Select Name from TrainingsFolder where type = 'DMS';";
            var sqlString = Database.AdjustSqlCommandForOracle(sqlstr, DBConnection.Connection);

            try
            {

                var ret = new List<string>();
                using (IDbCommand cmd = Statics.GetCommand(sqlString, DBConnection))
                {
                    using (IDataReader reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            // Reads column 0 by position, which is Name because it is the only
                            // column selected.
                            ret.Add(reader[0].ToString());
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

    }
}
