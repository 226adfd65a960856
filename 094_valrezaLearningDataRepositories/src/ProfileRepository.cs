/*
 * Reads and writes profiles and their doctype links in the Profiles and ProfileDoctypes tables.
 * Each profile is persisted as a serialized object in the Data column, while Id, Name,
 * DisplayName, Description, IsActive and LastChangeOn are kept in their own columns. Every load
 * goes through the private GetProfile(IDataReader), which deserializes the blob and then
 * overwrites it with those column values. Deleting a profile only sets IsDeleted, so some queries
 * filter on that flag and others do not. Inserts return new ids either through an Oracle output
 * parameter or through SELECT scope_identity(), depending on what GetOracleOutputParameter
 * returns. Every failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;

using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Data.Repositories
{
    public class ProfileRepository : RepositoryBase, IProfileRepository
    {
        /// <summary>
        /// One static logger is shared by all instances; the catch blocks log here and rethrow with
        /// "throw;".
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ProfileRepository));

        public ProfileRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #region Profil Methoden

        /// <summary>
        /// Returns every row, soft-deleted profiles included; use LoadActiveProfiles to leave out
        /// rows with IsDeleted=1.
        /// </summary>
        public IList<Profile> LoadProfiles()
        {
            var listProfile = new List<Profile>();

            var sqlCommand = "SELECT * FROM Profiles WITH (NOLOCK);";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            var profile = GetProfile(dataReader);
                            listProfile.Add(profile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return listProfile;
        }

        public IList<Profile> LoadActiveProfiles()
        {
            var listProfile = new List<Profile>();

            // IsDeleted=0 leaves out profiles removed by DeleteProfile, but inactive profiles
            // (IsActive false) are still returned.
            var sqlCommand = "SELECT * FROM Profiles WITH (NOLOCK) WHERE IsDeleted=0;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            var profile = GetProfile(dataReader);
                            listProfile.Add(profile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return listProfile;
        }

        public Profile GetProfile(int profileId)
        {
            // This overload opens the connection itself and closes it in the finally block, so the
            // connection is closed when the method returns, whether it succeeds or fails.
            DBConnection.Open();

            var sqlCommand = "SELECT * FROM Profiles WITH (NOLOCK) WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                IDbDataParameter param;
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    param = Database.GetDbParameter("id", profileId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        // Only the first row is used; the method returns from inside the loop, so
                        // a second row with the same id would be ignored.
                        while (dataReader.Read())
                        {
                            return GetProfile(dataReader);
                        }
                        // Reached only when no row matches; the generic Exception is caught just
                        // below, logged, and rethrown to the caller.
                        throw new Exception("Ein profil mit der id " + profileId + " existiert nicht.");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
                // Runs after the return in the read loop as well, so the connection is closed even
                // on the success path.
                DBConnection.Close();
            }
        }

        public void InsertProfile(Profile profile)
        {
            // IsDeleted is written as a literal 0, so a new profile is never created as deleted.
            // The trailing scope_identity select returns the new Id on the non-Oracle path.
            var sqlCommand =
                "INSERT INTO Profiles(Name,DisplayName,Data,Description,LastChangeOn,IsDeleted,IsActive) VALUES (@name,@displayName,@data,@description,@lastChangeOn,0,@isActive);SELECT scope_identity();";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                object param2;
                IDbDataParameter param;
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // An empty or null Name is stored as database NULL rather than as an empty
                    // string; DisplayName and Description follow the same rule.
                    param2 = !string.IsNullOrEmpty(profile.Name) ? (object)profile.Name : DBNull.Value;
                    param = Database.GetDbParameter("name", param2, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param2 = !string.IsNullOrEmpty(profile.DisplayName) ? (object)profile.DisplayName : DBNull.Value;
                    param = Database.GetDbParameter("displayName", param2, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("data", profile.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(param);

                    param2 = !string.IsNullOrEmpty(profile.Comment) ? (object)profile.Comment : DBNull.Value;
                    param = Database.GetDbParameter("description", param2, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("isActive", profile.IsActive, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // The timestamp is written back onto the caller's object before binding, so
                    // after the call profile.LastChangeOn matches the stored value.
                    profile.LastChangeOn = DateTime.Now;
                    param = Database.GetDbParameter("lastChangeOn", profile.LastChangeOn, DBConnection.Connection);
                    command.Parameters.Add(param);

                    var id = -1;

                    // A non-null output parameter selects the Oracle path: the statement runs as a
                    // non-query and the id is read from the parameter. Otherwise the scalar from
                    // scope_identity is converted with Convert.ToInt32.
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        command.Parameters.Add(param);
                        command.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }

                    // The caller's profile gets the database-assigned id; it stays -1 only if
                    // neither branch assigns it.
                    profile.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void UpdateProfile(Profile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            // Rejects unsaved profiles, since an id of 0 or below can never match a row in the
            // WHERE Id=@id clause. Note that the exception type is ArgumentNullException.
            if (profile.Id <= 0)
            {
                throw new ArgumentNullException("id");
            }
            // If developer executing software in the learning tool and profile contains no settings -> do not save profile!
            if (DebugTools.IsDeveloperPC() && ApplicationExecutableHelper.IsLearningTool)
            {
                // This check and the "system" check below run only when both developer-machine and
                // learning-tool conditions hold; on other machines they are skipped.
                if (profile.WorkflowConfig.StationSettings.Count < 1)
                {
                    throw new InvalidDataException("Keine StationSettings vorhanden");
                }
                // Looks up the station keyed "system" and refuses to save if its Settings
                // collection is empty.
                if (profile.WorkflowConfig.StationSettings["system"].Settings.Count == 0)
                {
                    throw new InvalidDataException("Keine StationSettings für STATION_SYSTEM vorhanden");
                }
            }

            // Applies in every environment: a profile with zero CustomSettings is never written.
            if (profile.CustomSettings.Count < 1)
            {
                throw new InvalidDataException("CustomSettings sind leer");
            }

            // Logs the display name and the OS user before anything is written, so this entry
            // appears even if the update later fails.
            _log.InfoFormat($"Profile {profile.DisplayName} wird aktualisiert von {Environment.UserName}");

            // Overwrites every stored column, including the serialized Data blob, from the object;
            // IsDeleted is not touched, so updating a soft-deleted profile leaves it deleted.
            var sqlCommand =
                "UPDATE Profiles SET Data=@data,Description=@description,Name=@name,DisplayName=@displayName,LastChangeOn=@lastChangeOn,IsActive=@isActive WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                IDbDataParameter param;
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // Parameters are matched by name, so they are added in a different order than
                    // the placeholders appear in the SQL.
                    param = Database.GetDbParameter("id", profile.Id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    object param2 = !string.IsNullOrEmpty(profile.Name) ? (object)profile.Name : DBNull.Value;
                    param = Database.GetDbParameter("name", param2, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param2 = !string.IsNullOrEmpty(profile.DisplayName) ? (object)profile.DisplayName : DBNull.Value;
                    param = Database.GetDbParameter("displayName", param2, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("data", profile.ToByteArray(), DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("isActive", profile.IsActive, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param2 = !string.IsNullOrEmpty(profile.Comment) ? (object)profile.Comment : DBNull.Value;
                    param = Database.GetDbParameter("description", param2, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // As in InsertProfile, the new timestamp is written back onto the caller's
                    // object before it is bound.
                    profile.LastChangeOn = DateTime.Now;
                    param = Database.GetDbParameter("lastChangeOn", profile.LastChangeOn, DBConnection.Connection);
                    command.Parameters.Add(param);

                    _log.InfoFormat("Updated Profile on {0} by {1} from {2}", profile.LastChangeOn,
                        EnvironmentTools.FullUserName, EnvironmentTools.MachineName);

                    // The Id is not checked against existing rows, so an id with no row updates
                    // nothing and raises no error here.
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void DeleteProfile(Profile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException(nameof(profile));
            }
            if (profile.Id <= 0)
            {
                throw new ArgumentNullException("id");
            }

            // Soft delete: the row stays in the table. LoadProfiles, GetProfile(int) and
            // GetIdByName can still find it, while LoadActiveProfiles, GetAllProfileNames and
            // GetProfile(string) skip it.
            var sqlCommand = "UPDATE Profiles SET IsDeleted=1 WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("id", profile.Id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public IList<string> GetAllProfileNames()
        {
            var listStr = new List<string>();
            var sqlCommand = "SELECT Name FROM Profiles WITH (NOLOCK) WHERE IsDeleted=0;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            // TrimEnd strips trailing padding, for example "Invoice   " becomes
                            // "Invoice", which matches the trimming applied to Name in
                            // GetProfile(IDataReader).
                            listStr.Add(dataReader["Name"].ToString().TrimEnd());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return listStr;
        }

        public bool LastChangeOnChangedForProfileId(DateTime lastChangeOn, int profileId)
        {
            // Delegates to the base-class check and passes the table name "Profiles" together with
            // the id and the timestamp the caller last saw.
            var result = LastChangeOnForEntityChanged("Profiles", profileId, lastChangeOn);
            return result;
        }

        /// <summary>
        /// Load Profile from DB by Name
        /// </summary>
        /// <param name="profileName">Search by name</param>
        public Profile GetProfile(string profileName)
        {
            DBConnection.Open();

            // Unlike GetIdByName, this lookup excludes soft-deleted rows, so a deleted profile's
            // name leads to the not-found exception.
            var sqlCommand = "SELECT * FROM Profiles WITH (NOLOCK) WHERE Name=@profname AND IsDeleted=0;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                IDbDataParameter param;
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    param = Database.GetDbParameter("profname", profileName, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            // The first active row with this name wins; if several share the name,
                            // the rest are ignored.
                            return GetProfile(dataReader);
                        }
                        throw new Exception("Ein Profil mit dem Namen '" + profileName
                                            + "' existiert nicht. Wurde dies umbenannt?");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
                DBConnection.Close();
            }
        }

        private Profile GetProfile(IDataReader dataReader)
        {
            if (dataReader == null)
            {
                throw new ArgumentNullException(nameof(dataReader));
            }

            // Every column below is read through this extender rather than the raw reader.
            var sqlReaderExtender = new IDataReaderExtender(dataReader, true);

            // The Data column holds the serialized profile, which is deserialized and cast to
            // Profile; the column values below then overwrite its fields.
            var profile = (Profile)sqlReaderExtender["Data"].ToObject();
            profile.Id = int.Parse(sqlReaderExtender["Id"].ToString());
            profile.Name = sqlReaderExtender["Name"].ToString().Trim();

            var displayName = sqlReaderExtender["DisplayName"].ToString().Trim();
            // A blank DisplayName column keeps whatever display name the deserialized object
            // already carried.
            if (!string.IsNullOrWhiteSpace(displayName))
            {
                profile.DisplayName = displayName;
            }
            // A NULL or DBNull description becomes null; otherwise trailing whitespace is removed.
            profile.Comment = sqlReaderExtender["Description"] == null || sqlReaderExtender["Description"] is DBNull
                ? null
                : sqlReaderExtender["Description"].ToString().TrimEnd();
            var isActiveDbValue = sqlReaderExtender["IsActive"];
            // A missing or NULL IsActive counts as active. Otherwise the value's text is parsed,
            // so a stored value whose string is "False" yields false.
            profile.IsActive = isActiveDbValue == null || isActiveDbValue == DBNull.Value ||
                               Convert.ToBoolean(isActiveDbValue.ToString());

            var lastChangeObject = sqlReaderExtender["LastChangeOn"];
            // DateTime.MinValue is passed as the fallback for LastChangeOn.
            profile.LastChangeOn = DateTimeConverter.ToDateTime(lastChangeObject, DateTime.MinValue, false);

            return profile;
        }

        public int GetProfileIdByArchiveId(string archiveId)
        {
            // Reads RecognitionResults rather than Profiles, and takes the ProfileId from the
            // first matching row.
            var sqlCommand = "SELECT ProfileId FROM RecognitionResults WITH (NOLOCK) WHERE ArchiveId=@archiveId;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("archiveId", archiveId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            return int.Parse(dataReader["ProfileId"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // -1 signals that no row matched this archive id.
            return -1;
        }

        public int GetIdByName(string profileName)
        {
            // There is no IsDeleted filter, so a soft-deleted profile's id is still returned; -1
            // is returned when no name matches.
            var sqlCommand = "SELECT Id FROM Profiles WITH (NOLOCK) WHERE Name=@profname";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("profname", profileName, DBConnection.Connection);
                    command.Parameters.Add(param);

                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        while (dataReader.Read())
                        {
                            // Only the first matching row is read; the id is parsed from its text
                            // form.
                            return int.Parse(dataReader["Id"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return -1;
        }

        #endregion

        #region Profil Methoden

        #region DoctypesOnProfiles

        public List<DoctypeOnProfile> GetAllDoctypesOnProfiles()
        {
            // On success this is always replaced by the list from GetProfileDoctypes, which is
            // empty when the table is empty. Failures rethrow, so null is never returned.
            List<DoctypeOnProfile> listDocTypeOnProfile = null;

            var sqlCommand = "SELECT * FROM ProfileDoctypes WITH (NOLOCK);";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    using (var dataReader = (IDataReader)command.ExecuteReaderWithRetry())
                    {
                        listDocTypeOnProfile = GetProfileDoctypes(dataReader);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            return listDocTypeOnProfile;
        }

        private List<DoctypeOnProfile> GetProfileDoctypes(IDataReader reader)
        {
            var docTypeOnProfileList = new List<DoctypeOnProfile>();

            // Reads the reader to its end; the caller's using block disposes the reader
            // afterwards.
            while (reader.Read())
            {
                var doctypeOnProfile = CreateDoctypeOnProfileFromReader(reader);
                docTypeOnProfileList.Add(doctypeOnProfile);
            }

            return docTypeOnProfileList;
        }

        private DoctypeOnProfile CreateDoctypeOnProfileFromReader(IDataReader reader)
        {
            var doctypeOnProfile = new DoctypeOnProfile();
            // Each column goes through ToString and then int.Parse, so a NULL value here would
            // fail to parse.
            doctypeOnProfile.Id = int.Parse(reader["Id"].ToString());
            doctypeOnProfile.ProfileId = int.Parse(reader["ProfileId"].ToString());
            doctypeOnProfile.DoctypeId = int.Parse(reader["DoctypeId"].ToString());

            return doctypeOnProfile;
        }

        public void DeleteDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile)
        {
            if (doctypeOnProfile == null)
            {
                throw new ArgumentNullException(nameof(doctypeOnProfile));
            }
            if (doctypeOnProfile.Id <= 0)
            {
                throw new ArgumentNullException("id");
            }

            // A hard delete, unlike DeleteProfile's soft delete: the link row is removed from the
            // table.
            var sqlCommand = "DELETE FROM ProfileDoctypes WHERE Id=@id;";
            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);

            try
            {
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    var param = Database.GetDbParameter("id", doctypeOnProfile.Id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void InsertDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile)
        {
            if (doctypeOnProfile == null)
            {
                throw new ArgumentNullException(nameof(doctypeOnProfile));
            }

            var sqlCommand =
                "INSERT INTO ProfileDoctypes (ProfileId,DoctypeId) VALUES (@profileId,@doctypeid);SELECT scope_identity();";
            // Only zero is rejected; negative ProfileId or DoctypeId values pass these checks, and
            // the validation runs before any database work.
            if (doctypeOnProfile.ProfileId == 0)
            {
                throw new ArgumentException("Die Feld Id darf nicht 0 sein.");
            }
            if (doctypeOnProfile.DoctypeId == 0)
            {
                throw new ArgumentException("Die Dokumenttyp Id darf nicht 0 sein.");
            }

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                IDbDataParameter param = null;
                var id = -1;
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    param = Database.GetDbParameter("profileId", doctypeOnProfile.ProfileId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("doctypeid", doctypeOnProfile.DoctypeId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // Id retrieval matches InsertProfile: the Oracle output parameter if one is
                    // returned, otherwise the scope_identity scalar; the result is then written
                    // back to doctypeOnProfile.Id.
                    param = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (param != null)
                    {
                        command.Parameters.Add(param);
                        command.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(param.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(command.ExecuteScalarWithRetry());
                    }

                    doctypeOnProfile.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void UpdateDoctypeOnProfile(DoctypeOnProfile doctypeOnProfile)
        {
            var sqlCommand = "UPDATE ProfileDoctypes SET ProfileId=@profileId,DoctypeId=@doctypeid WHERE Id=@id;";

            // The same zero checks as in InsertDoctypeOnProfile guard both foreign-key fields
            // before the row is rewritten.
            if (doctypeOnProfile.ProfileId == 0)
            {
                throw new ArgumentException("Die Feld Id darf nicht 0 sein.");
            }
            if (doctypeOnProfile.DoctypeId == 0)
            {
                throw new ArgumentException("Die Dokumenttyp Id darf nicht 0 sein.");
            }

            sqlCommand = Database.AdjustSqlCommandForOracle(sqlCommand, DBConnection.Connection);
            try
            {
                IDbDataParameter param = null;
                var id = -1;
                using (var command = Statics.GetCommand(sqlCommand, DBConnection))
                {
                    // The row to change is picked by Id, and both link columns are replaced
                    // together.
                    param = Database.GetDbParameter("id", doctypeOnProfile.Id, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("profileId", doctypeOnProfile.ProfileId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    param = Database.GetDbParameter("doctypeid", doctypeOnProfile.DoctypeId, DBConnection.Connection);
                    command.Parameters.Add(param);

                    // An Id with no row updates nothing and raises no error.
                    command.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #endregion

        #endregion
    }
}
