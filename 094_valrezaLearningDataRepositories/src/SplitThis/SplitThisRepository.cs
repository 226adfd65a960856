/*
 * Reads and writes rows of the SplitThisFieldSettings and SplitThisProfiles tables through the
 * connection held by the unit of work. Every method builds its SQL text, passes it through
 * AdjustSqlCommandForOracle, creates a command from DBConnection, adds parameters with
 * GetDbParameter and runs it with the retry helpers; any exception is logged and rethrown
 * unchanged. Inserts read the new key either from an Oracle output parameter, when one is
 * returned, or from scope_identity through ExecuteScalar, and write it back to the passed object.
 * Rows become objects through CreateSettingFromReader and GetProfile, and the shared parameter
 * builders serve both Insert and Update, so their parameter names must match the SQL text of both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using valreza.AF.Common;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories.SplitThis;
using valreza.SplitThis.Configuration;
using ILog = valreza.AF.Common.Logging.ILog;

namespace valreza.Learning.Data.Repositories.SplitThis
{
    /// <summary>
    /// Repository for split field settings and split profiles; it keeps no instance state of its
    /// own and reaches the database only through the DBConnection member, which is not declared in
    /// this class.
    /// </summary>
    public class SplitThisRepository : RepositoryBase, ISplitThisRepository
    {
        /// <summary>
        /// One logger shared by all instances; every catch block in this class writes the exception
        /// here before rethrowing it.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SplitThisRepository));

        /// <summary>
        /// The unit of work goes straight to RepositoryBase, which provides the DBConnection used
        /// by every method below.
        /// </summary>
        public SplitThisRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork) { }
        
        #region Field Settings Related Methods
        /// <summary>
        /// Ermittelt ein <see cref="SplitThisFieldSetting"/> anhand der ID.
        /// </summary>
        /// <param name="id">Primary key of the data row.</param>
        /// <returns>Ermittelte <see cref="SplitThisFieldSetting"/>.</returns>
        public SplitThisFieldSetting GetById(int id)
        {
            // ReSharper disable once StringLiteralTypo
            var sct = @"Select * From SplitThisFieldSettings where Id = @idx;";
            // Adjusted before the command is created, so that the provider-specific text is what
            // gets executed; the placeholder @idx must still match the name "idx" given to
            // GetDbParameter below.
            sct = valreza.Data.Database.AdjustSqlCommandForOracle(sct, DBConnection.Connection);
            try
            {
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    // The parameter name is passed without the @ prefix, and the connection is
                    // passed along, as for every parameter in this class.
                    var param = valreza.Data.Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // GetSetting maps only the first row and returns null when there is none,
                        // so an unknown id yields null here rather than an exception.
                        return GetSetting(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace, so callers see the real failure
                // after it has been logged.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Ermittelt ein <see cref="SplitThisFieldSetting"/> anhand der Feld ID.
        /// </summary>
        /// <param name="id">Id of the field.</param>
        /// <returns>Ermittelte <see cref="SplitThisFieldSetting"/>.</returns>
        public SplitThisFieldSetting GetByFieldId(int id)
        {
            // ReSharper disable once StringLiteralTypo
            var sct = @"Select * From SplitThisFieldSettings where FieldId = @idx;";
            // Same flow as GetById but filtered on FieldId; if several rows share a FieldId, only
            // the first row the reader returns is mapped, and the query has no ORDER BY to fix
            // which one that is.
            sct = valreza.Data.Database.AdjustSqlCommandForOracle(sct, DBConnection.Connection);
            try
            {
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    var param = valreza.Data.Database.GetDbParameter("idx", id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        return GetSetting(reader);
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
        /// Erstellt eine neue Spalte in <see cref="SplitThisFieldSetting"/> und gibt die ID der neuen Spalte zurück.
        /// </summary>
        /// <param name="fieldSetting">Spalte für erstellt wird.</param>
        public void Insert(SplitThisFieldSetting fieldSetting)
        {
            // A null setting is rejected before any SQL is built; the exception names the
            // parameter "field".
            if (fieldSetting == null)
                throw new ArgumentNullException("field");

            // Starts at -1 but is overwritten in both branches below, so -1 never reaches
            // fieldSetting.Id on success.
            var id = -1;

            // The batch ends with SELECT scope_Identity() so the new key comes back in the same
            // round trip; the @...x names must match exactly the names that AddParams adds.
            var sct = "INSERT INTO SplitThisFieldSettings" +
                      "(" +
                      "FieldId," +
                      "UseForExport," +
                      "TextChangedEventTypeName," +
                      "FieldValidity," +
                      "LastChangeOn," +
                      "Mandatory," +
                      "WriteToPageNode," +
                      "WriteToDocNode," +
                      "WriteToNextDocument," +
                      "ViewIndex) " +
                      "VALUES (@FieldIdx," +
                      "@UseForExportx," +
                      "@TextChangedEventTypeNamex," +
                      "@FieldValidityx," +
                      "@lastChangeOn," +
                      "@mandatoryx," +
                      "@writeToPageNode," +
                      "@writeToDocNode," +
                      "@writeToNextDocument," +
                      "@viewIndex);SELECT scope_Identity();";
            // For an Oracle connection the adjusted text is expected to work with the output
            // parameter requested below instead of the trailing SELECT.
            sct = valreza.Data.Database.AdjustSqlCommandForOracle(sct, DBConnection.Connection);
            try
            {
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    AddParams(fieldSetting, cmd);
                    // A non-null result means the key arrives in that parameter after
                    // ExecuteNonQuery; otherwise the scalar returned by the SELECT at the end of
                    // the batch is converted to int.
                    var returnParameter = valreza.Data.Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (returnParameter != null)
                    {
                        cmd.Parameters.Add(returnParameter);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(returnParameter.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    // The key is written back only after the command succeeded; on an exception
                    // fieldSetting.Id keeps its old value.
                    fieldSetting.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Adds the ten column parameters shared by Insert and Update; Update adds the idx
        /// parameter afterwards, so this method must not add one itself.
        /// </summary>
        private void AddParams(SplitThisFieldSetting fieldSetting, IDbCommand cmd)
        {
            // value is reused as scratch storage for each column in turn and boxed as object so it
            // can also carry Convert.DBNull.
            object value = fieldSetting.FieldId;
            var param = valreza.Data.Database.GetDbParameter("FieldIdx", value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            value = fieldSetting.UseForExport;
            param = valreza.Data.Database.GetDbParameter("UseForExportx", value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // Null and empty strings are both stored as DB NULL, and CreateSettingFromReader reads
            // NULL back as null, so an empty name does not survive a round trip.
            value = !string.IsNullOrEmpty(fieldSetting.TextChangedEventTypeName) ? fieldSetting.TextChangedEventTypeName : Convert.DBNull;
            param = valreza.Data.Database.GetDbParameter("TextChangedEventTypeNamex", value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            value = fieldSetting.FieldValidity;
            // The enum is stored as text; for example FieldValidity.None is written as "None", and
            // CreateSettingFromReader turns it back with Enum.Parse.
            param = valreza.Data.Database.GetDbParameter("FieldValidityx", value.ToString(), DBConnection.Connection);
            cmd.Parameters.Add(param);

            // LastChangeOn is always the local time of this call; any value already set in
            // fieldSetting.LastChangeOn is ignored on insert and update.
            param = valreza.Data.Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = valreza.Data.Database.GetDbParameter("mandatoryx", fieldSetting.Mandatory, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = valreza.Data.Database.GetDbParameter("writeToPageNode", fieldSetting.WriteToPageNode, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = valreza.Data.Database.GetDbParameter("writeToDocNode", fieldSetting.WriteToDocNode, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = valreza.Data.Database.GetDbParameter("writeToNextDocument", fieldSetting.WriteToNextDocument, DBConnection.Connection);
            cmd.Parameters.Add(param);

            param = valreza.Data.Database.GetDbParameter("viewIndex", fieldSetting.ViewIndex, DBConnection.Connection);
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// Aktualisiert eine Spalte <see cref="SplitThisFieldSetting"/>.
        /// </summary>
        /// <param name="fieldSetting">Die zu aktualisierende Spalte.</param>
        public void Update(SplitThisFieldSetting fieldSetting)
        {
            // Same null guard as Insert, again naming the parameter "field".
            if (fieldSetting == null)
                throw new ArgumentNullException("field");

            var id = -1;

            var sct = "UPDATE SplitThisFieldSettings SET " +
                      "FieldId=@FieldIdx," +
                      "UseForExport=@UseForExportx," +
                      "TextChangedEventTypeName=@TextChangedEventTypeNamex," +
                      "FieldValidity=@FieldValidityx," +
                      "LastChangeOn=@lastChangeOn," +
                      "Mandatory=@mandatoryx," +
                      "WriteToPageNode=@writeToPageNode," +
                      "WriteToDocNode=@writeToDocNode," +
                      "WriteToNextDocument=@writeToNextDocument," +
                      "ViewIndex=@viewIndex " +
                      "where Id=@idx";
            sct = valreza.Data.Database.AdjustSqlCommandForOracle(sct, DBConnection.Connection);
            try
            {
                // AddParams runs first and the idx key is added last; the WHERE clause uses @idx,
                // so a wrong Id updates no row and raises no error here.
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    AddParams(fieldSetting, cmd);
                    var param = valreza.Data.Database.GetDbParameter("idx", fieldSetting.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        // ReSharper disable once UnusedMember.Local
        // ReSharper disable once UnusedMethodReturnValue.Local
        private List<SplitThisFieldSetting> GetSettings(IDataReader reader)
        {
            // Collects one setting per row; an empty result gives an empty list, never null.
            var items = new List<SplitThisFieldSetting>();
            while (reader.Read())
            {
                var setting = CreateSettingFromReader(reader);
                items.Add(setting);
            }
            return items;
        }

        private SplitThisFieldSetting GetSetting(IDataReader reader)
        {
            // The return inside the loop makes this act as a single if: the first row is mapped,
            // any further rows are left unread, and no row gives null.
            while (reader.Read())
            {
                var setting = CreateSettingFromReader(reader);
                return setting;
            }
            return null;
        }

        private SplitThisFieldSetting CreateSettingFromReader(IDataReader reader)
        {
            var setting = new SplitThisFieldSetting();

            // Id is parsed from its string form; a NULL Id becomes an empty string and int.Parse
            // throws a FormatException.
            setting.Id = int.Parse(reader["Id"].ToString());

            var valueRaw = reader["FieldId"];
            // A NULL FieldId becomes -1, so callers can tell a missing field id from a real one.
            setting.FieldId = valueRaw != null && valueRaw != DBNull.Value ? Convert.ToInt32(valueRaw.ToString()) : -1;
            // The converter returns a nullable date; if it yields no value, .Value throws an
            // InvalidOperationException and the row cannot be mapped.
            setting.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;

            valueRaw = reader["TextChangedEventTypeName"];
            // Trailing whitespace is trimmed, so "Name  " is read back as "Name"; NULL stays null.
            setting.TextChangedEventTypeName = valueRaw != null && valueRaw != DBNull.Value ? valueRaw.ToString().TrimEnd() : null;
            valueRaw = reader["UseForExport"]; // bit
            // For every bit column a NULL value reads as false; otherwise the string form of the
            // value goes through Convert.ToBoolean.
            setting.UseForExport = (valueRaw != null && valueRaw != DBNull.Value && Convert.ToBoolean(valueRaw.ToString()));
           
            valueRaw = reader["FieldValidity"];
            // NULL maps to FieldValidity.None; a stored name that is not a member of the enum
            // makes Enum.Parse throw.
            setting.FieldValidity = valueRaw != null && valueRaw != DBNull.Value ? (FieldValidity)Enum.Parse(typeof(FieldValidity), valueRaw.ToString()) : FieldValidity.None;

            valueRaw = reader["Mandatory"]; // bit
            setting.Mandatory = valueRaw != null && valueRaw != DBNull.Value && Convert.ToBoolean(valueRaw.ToString());
            valueRaw = reader["WriteToPageNode"]; // bit
            setting.WriteToPageNode = valueRaw != null && valueRaw != DBNull.Value && Convert.ToBoolean(valueRaw.ToString());
            valueRaw = reader["WriteToNextDocument"]; // bit
            setting.WriteToNextDocument = valueRaw != null && valueRaw != DBNull.Value && Convert.ToBoolean(valueRaw.ToString());
            valueRaw = reader["WriteToDocNode"]; // bit
            setting.WriteToDocNode = valueRaw != null && valueRaw != DBNull.Value && Convert.ToBoolean(valueRaw.ToString());
            valueRaw = reader["ViewIndex"];
            // A NULL ViewIndex falls back to 100 rather than 0.
            setting.ViewIndex = valueRaw != null && valueRaw != DBNull.Value ? Convert.ToInt32(valueRaw.ToString()) : 100;
            
            return setting;
        }
        #endregion

        #region SplitThisProfile related stuff
        /// <summary>
        /// Ermittelt einen Splitprofil anhand einer, als Parameter gegebenen, <see cref="SplitThisProfile"/>.
        /// </summary>
        /// <param name="profileId">ID des Profils.</param>
        /// <returns>Das gefundene Splitprofil.</returns>
        public SplitThisProfile GetProfileById(int profileId)
        {
            // Unlike most methods here, this one opens the connection explicitly before building
            // its command.
            DBConnection.OpenConnection();
            var cmdText = $"SELECT * FROM SplitThisProfiles WHERE Id=@id;";
            cmdText = valreza.Data.Database.AdjustSqlCommandForOracle(cmdText, DBConnection.Connection);
            try
            {
                DbParameter paramType;
                using (var cmd = cmdText.GetCommand(DBConnection))
                {
                    paramType = valreza.Data.Database.GetDbParameter("id", profileId, DBConnection.Connection);
                    cmd.Parameters.Add(paramType);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // Only the first matching row is mapped and returned; falling out of the
                        // loop means there was no row at all.
                        while (reader.Read())
                        {
                            return GetProfile(reader);
                        }
                        // A missing profile raises an exception with a German message, which the
                        // catch below logs and rethrows, so callers never receive null here.
                        throw new Exception($"Ein profil mit der id {profileId} existiert nicht.");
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
        /// Persistiert eine Profil in der Datenbank.
        /// </summary>
        /// <param name="profile">Das zu persistierende Profil.</param>
        public void Insert(SplitThisProfile profile)
        {
            // Profiles are inserted without a null check; a null profile fails with a
            // NullReferenceException inside AddProfileParams, which is then logged and rethrown.
            const string sqlCommandText = "INSERT INTO SplitThisProfiles(Name,Data,Description,LastChangeOn,CreateExportFile) VALUES (@name,@data,@description,@lastChangeOn,@CreateExportFilex);SELECT scope_identity();";
            var sct = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
            try
            {
                // Both variables go to AddProfileParams by ref and hold the last value and
                // parameter it built; param is then reused for the output parameter.
                object value = null;
                DbParameter param = null;
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    AddProfileParams(profile, ref value, ref param, cmd);
                    var id = -1;
                    // Same key strategy as the field setting insert: an output parameter when one
                    // is returned, otherwise the scalar from scope_identity.
                    param = valreza.Data.Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(param.Value);
                    }
                    else
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());

                    // Set the id to the newly persisted splitprofile
                    profile.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Fügt dem Command <paramref name="cmd"/> alle <see cref="SplitThisProfile"/>-Parameter hinzu.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="value"></param>
        /// <param name="param"></param>
        /// <param name="cmd"></param>
        private void AddProfileParams(SplitThisProfile profile, ref object value, ref DbParameter param, IDbCommand cmd)
        {
            // Receives its scratch variables by ref from the caller and adds five parameters; an
            // empty or null name is stored as DB NULL.
            value = !string.IsNullOrEmpty(profile.Name) ? profile.Name : Convert.DBNull;
            param = valreza.Data.Database.GetDbParameter("name", value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // The whole profile object is serialized into the Data column; GetProfile rebuilds it
            // from this blob and then overwrites some properties from the plain columns.
            value = profile.ToByteArray();
            param = valreza.Data.Database.GetDbParameter("data", value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // Comment goes to the Description column, with empty or null text stored as DB NULL.
            value = !string.IsNullOrEmpty(profile.Comment) ? profile.Comment : Convert.DBNull;
            param = valreza.Data.Database.GetDbParameter("description", value, DBConnection.Connection);
            cmd.Parameters.Add(param);

            // As with field settings, LastChangeOn is always the local time of this call.
            param = valreza.Data.Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
            cmd.Parameters.Add(param);
            
            param = valreza.Data.Database.GetDbParameter("CreateExportFilex", profile.CreateExportFile, DBConnection.Connection);
            cmd.Parameters.Add(param);
        }

        /// <summary>
        /// Updated die Daten eines <see cref="SplitThisProfile"/>s in der Datenbank.
        /// </summary>
        /// <param name="profile"></param>
        public void Update(SplitThisProfile profile)
        {
            // Both guards throw ArgumentNullException, including the one for an Id of zero or
            // less, so an unsaved profile is rejected before any SQL is built.
            if (profile == null)
                throw new ArgumentNullException("profile");
            if (profile.Id <= 0)
                throw new ArgumentNullException("id");

            const string sqlCommandText = "UPDATE SplitThisProfiles SET Data=@data,Description=@description,Name=@Name,LastChangeOn=@lastChangeOn WHERE Id=@id;";
            var sct = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                object value = null;
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    // Here the id parameter is added before the profile parameters, the reverse of
                    // the order used by the field setting Update.
                    param = valreza.Data.Database.GetDbParameter("id", profile.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    AddProfileParams(profile, ref value, ref param, cmd);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Ermittelt alle <see cref="SplitThisProfile"/>s.
        /// </summary>
        /// <returns>Eine Liste aller Splitprofile.</returns>
        public List<SplitThisProfile> GetProfiles()
        {
            // The list is created up front, so an empty table yields an empty list; on any error
            // the exception is rethrown and no partial list is returned.
            var profiles = new List<SplitThisProfile>();
            const string sqlCommandText = "SELECT * FROM SplitThisProfiles;";
            var sct = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
            try
            {
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        while (reader.Read())
                        {
                            var data = GetProfile(reader);
                            profiles.Add(data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return profiles;
        }

        /// <summary>
        /// Ermittelt ein <see cref="SplitThisProfile"/> anhand sein Namens.
        /// </summary>
        /// <param name="name">Name des gesuchtenen Splitprofils.</param>
        /// <returns>Das gefundene Splitprofil.</returns>
        public SplitThisProfile GetProfileByName(string name)
        {
            // Opens the connection explicitly, as GetProfileById does, before the name lookup.
            DBConnection.OpenConnection();
            const string sqlCommandText = "SELECT * FROM SplitThisProfiles WHERE Name=@namex;";
            var sct = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
            try
            {
                DbParameter paramType;
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    paramType = valreza.Data.Database.GetDbParameter("namex", name, DBConnection.Connection);
                    cmd.Parameters.Add(paramType);
                    using (var reader = cmd.ExecuteReaderWithRetry())
                    {
                        // If several profiles share the name, only the first row returned is
                        // mapped; no row leads to the exception below.
                        while (reader.Read())
                        {
                            return GetProfile(reader);
                        }
                        throw new Exception($"Ein profil mit dem namen {name} existiert nicht.");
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
        /// Erstellt ein <see cref="SplitThisProfile"/> aufgrund eines <see cref="IDataReader"/>.
        /// </summary>
        /// <param name="reader">Der Reader mit den benötigten Daten.</param>
        /// <returns>Das erstellte <see cref="SplitThisProfile"/>.</returns>
        private SplitThisProfile GetProfile(IDataReader reader)
        {
            // Guards only the reader itself; missing columns or NULL values in Name or Id still
            // fail further down.
            if (reader == null)
                throw new ArgumentNullException("reader");

            // The profile comes from the serialized Data blob; the cast throws an
            // InvalidCastException if the blob holds another type.
            var profile = (SplitThisProfile)reader["Data"].ToObject();
            // The columns override what the blob holds, so Name, Id, Comment and LastChangeOn
            // always reflect the row, not the serialized object; Name loses trailing spaces only.
            profile.Name = reader["Name"].ToString().TrimEnd(' ');
            profile.Id = int.Parse(reader["Id"].ToString());
            // Both null and DBNull in Description become a null Comment; otherwise trailing
            // whitespace is trimmed.
            profile.Comment = reader["Description"] == null || reader["Description"] is DBNull ? null : reader["Description"].ToString().TrimEnd();
            profile.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;
            return profile;
        }

        /// <summary>
        /// Löscht ein Splitprofil.
        /// </summary>
        /// <param name="profile">Das zu löschende Profil.</param>
        public void Delete(SplitThisProfile profile)
        {
            // Deletes by Id only; the affected row count is not checked, so deleting an Id that
            // does not exist returns normally.
            const string sqlCommandText = "DELETE FROM SplitThisProfiles WHERE Id=@idx;";
            var sct = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    // profile is dereferenced here inside the try, so a null profile is logged and
                    // rethrown as a NullReferenceException.
                    param = valreza.Data.Database.GetDbParameter("idx", profile.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Löscht ein Feld-Einstellung.
        /// </summary>
        /// <param name="fieldSetting">Die Einstellung welche zu löschende ist..</param>
        public void Delete(SplitThisFieldSetting fieldSetting)
        {
            // Same pattern for field settings: the row is deleted by Id, and a missing row raises
            // no error.
            const string sqlCommandText = "DELETE FROM SplitThisFieldSettings WHERE Id=@idx;";
            var sct = valreza.Data.Database.AdjustSqlCommandForOracle(sqlCommandText, DBConnection.Connection);
            try
            {
                DbParameter param = null;
                using (var cmd = sct.GetCommand(DBConnection))
                {
                    param = valreza.Data.Database.GetDbParameter("idx", fieldSetting.Id, DBConnection.Connection);
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }
        #endregion
    }
}
