/*
 * Keeps script folders as zipped blobs in a Scripts table and copies them to a local storage
 * folder when needed. UploadScript zips a folder. It then updates the row that has the same script
 * name, or inserts a new one, and writes the resulting id back onto the Script object.
 * MustUpdateScriptAtClient compares the row's ActDate with a date stored in a "scriptdate" file
 * inside the local folder. UpdateScriptAtClient rebuilds that folder from the blob and writes the
 * date file again. Both build the folder name with GetScriptPath from the connection's short
 * string, profile id and script id. Every SQL string is passed through AdjustSqlCommandForOracle
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading;
using valreza.AF.Common.Converter;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Learning.Data.Repositories
{
    public class ScriptRepository : RepositoryBase, IScriptRepository
    {
        /// <summary>
        /// Name of the file inside each unpacked script folder that holds the binary-serialized
        /// ActDate. UpdateScriptAtClient writes it and MustUpdateScriptAtClient reads it.
        /// </summary>
        private const string _scriptdateFile = "scriptdate";

        private static readonly ILog _log = LogManager.GetLogger(typeof(ScriptRepository));

        public ScriptRepository([Named("LearningDb")] IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Upsert keyed by script name rather than id; the connection is opened here and closed at
        /// the end of the method.
        /// </summary>
        public void UploadScript(string scriptPath, Script scriptObject)
        {
            if (scriptObject == null) throw new ArgumentNullException(nameof(scriptObject));
            DBConnection.Open();
            // The folder is zipped before the lookup, so the same byte array serves both the
            // update and the insert branch.
            var data = scriptPath.ZipFolder();
            int id;
            DateTime actDate;
            // Only the id from this lookup is used; the stored date is overwritten at once with
            // the current time.
            GetScriptIdAndDate(scriptObject.Name, out actDate, out id);
            // Setting ActDate to now makes it later than every client's scriptdate file.
            // MustUpdateScriptAtClient then reports each existing local copy as outdated.
            actDate = DateTime.Now;
            // GetScriptIdAndDate leaves id at -1 when no row has this name, which selects the
            // insert branch.
            if (id > -1)
            {
                scriptObject.Id = id;
                // The Name column is left unchanged, because the row was found by that name.
                var query = @"UPDATE Scripts SET Data=@data, ActDate=@actdate, LastChangeOn=@lastChangeOn WHERE Id=@id;";
                query = query.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var cmd = Statics.GetCommand(query, DBConnection.Connection))
                {
                    var parameter = valreza.Data.Database.GetDbParameter("id", id, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = valreza.Data.Database.GetDbParameter("data", data, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = valreza.Data.Database.GetDbParameter("actdate", actDate, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = valreza.Data.Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    cmd.ExecuteNonQueryWithRetry();
                }
            }
            else
            {
                // The trailing SELECT returns the new identity on connections where no output
                // parameter is supplied.
                var query = @"INSERT INTO Scripts (Name, Data, ActDate, LastChangeOn) VALUES (@name, @data, @actdate, @lastChangeOn); select scope_identity();";
                query = query.AdjustSqlCommandForOracle(DBConnection.Connection);
                using (var cmd = Statics.GetCommand(query, DBConnection.Connection))
                {
                    var parameter = valreza.Data.Database.GetDbParameter("name", scriptObject.Name, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = valreza.Data.Database.GetDbParameter("data", data, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = valreza.Data.Database.GetDbParameter("actdate", actDate, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = valreza.Data.Database.GetDbParameter("lastChangeOn", DateTime.Now, DBConnection.Connection);
                    cmd.Parameters.Add(parameter);
                    parameter = valreza.Data.Database.GetOracleOutputParameter(DBConnection.Connection);
                    // When the helper supplies an output parameter, the new id is read from its
                    // value after execution. Otherwise the scalar result of the trailing SELECT is
                    // used.
                    if (parameter != null)
                    {
                        cmd.Parameters.Add(parameter);
                        cmd.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(parameter.Value);
                    }
                    else
                    {
                        id = Convert.ToInt32(cmd.ExecuteScalarWithRetry());
                    }
                    scriptObject.Id = id;
                }
            }
            DBConnection.Close();
        }

        /// <summary>
        /// Joins the folder from GetScriptPath with the script's Name from the database.
        /// GetScriptName throws when the id has no row.
        /// </summary>
        public string GetScriptFilePath(string storagePath, int scriptId, int profileId)
        {
            var scriptPath = GetScriptPath(storagePath, scriptId, profileId);
            var name = GetScriptName(scriptId);
            var path = Path.Combine(scriptPath, name);
            return path;
        }

        private string GetScriptName(int scriptId)
        {
            var sqlstr = "SELECT Name FROM Scripts WHERE Id = @id";
            sqlstr = sqlstr.AdjustSqlCommandForOracle(DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlstr, DBConnection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", scriptId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    // Returns from inside the first iteration, so the loop never runs more than
                    // once.
                    while (reader.Read())
                    {
                        // Trailing spaces are trimmed, so a stored "abc   " becomes "abc". A
                        // DBNull value turns into an empty string.
                        var name = (reader["Name"]?.ToString() ?? "");
                        return name.TrimEnd();
                    }
                }
            }
            // Reached only when the query returned no rows.
            throw new Exception($"Ein Script mit der Id {scriptId} existiert nicht in der Datenbank");
        }
        /// <summary>
        /// Defaults are id -1 and DateTime.MinValue when nothing matches. If several rows share the
        /// name, the last row read wins.
        /// </summary>
        private void GetScriptIdAndDate(string scriptName, out DateTime dt, out int id)
        {
            dt = DateTime.MinValue;
            id = -1;
            var sqlstr = "SELECT * FROM Scripts WHERE Name = @name";
            sqlstr = sqlstr.AdjustSqlCommandForOracle(DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlstr, DBConnection))
            {
                var param = valreza.Data.Database.GetDbParameter("name", scriptName, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        id = Convert.ToInt32(reader["id"].ToString());
                        dt = Convert.ToDateTime(reader["ActDate"]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when no row has the id. Every existing local date is then
        /// greater than or equal to it, so MustUpdateScriptAtClient answers false.
        /// </summary>
        private DateTime GetScriptDate(int scriptId)
        {
            var dt = DateTime.MinValue;
            var sqlstr = "SELECT * FROM Scripts WHERE Id = @id";
            sqlstr = sqlstr.AdjustSqlCommandForOracle(DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlstr, DBConnection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", scriptId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        dt = Convert.ToDateTime(reader["ActDate"]);
                    }
                }
            }
            _log.Info($"Read {dt} for ScriptId:{scriptId}");
            return dt;
        }

        /// <summary>
        /// Checks run in a fixed order. A negative id throws. A missing folder returns true. A
        /// missing date file returns true. Only after these is the file date compared with the
        /// database date.
        /// </summary>
        public bool MustUpdateScriptAtClient(string scriptStorage, int scriptId, int profileId)
        {
            if (scriptId < 0)
            {
                throw new Exception("Die angegebene ScriptId ist ungültig.");
            }
            var scriptPath = GetScriptPath(scriptStorage, scriptId, profileId);
            if (!Directory.Exists(scriptPath))
            {
                return true;
            }
            var serverDate = GetScriptDate(scriptId);
            var dateFile = Path.Combine(scriptPath, _scriptdateFile);
            if (!File.Exists(dateFile))
            {
                _log.Info(dateFile + " does not exist");
                return true;
            }
            // Only IOException is retried, up to 15 attempts with a 250 ms pause each, about 3.75
            // seconds in all. Any other exception, such as a failed cast, propagates at once.
            for (int i = 0; i < 15; i++)
            {
                try
                {
                    var scriptDate = (DateTime)BinarySerializer.Deserialize(dateFile);
                    // The comparison is strictly less-than, so equal dates count as up to date.
                    if (scriptDate < serverDate)
                    {
                        _log.Info($"Script in {scriptPath} is older than Script im DataBase - Dir:{scriptDate} < DB:{serverDate} ({dateFile})");
                        return true;
                    }
                    _log.Info($"Script in {scriptPath} is newer or equal to Script in DataBase - Dir:{scriptDate} >= DB:{serverDate} ({dateFile})");
                    return false;
                }
                catch (IOException ex)
                {
                    _log.WarnFormat("{0} is blocked! ({1})", dateFile, ex.Message);
                    Thread.Sleep(250);
                }
            }
            // Thrown only after all 15 attempts ended in an IOException.
            throw new OperationCanceledException("Could not check Script Date!");
        }

        /// <summary>
        /// The scriptPath argument is the storage root, not the script folder; GetScriptPath turns
        /// it into the per-script folder. Only the first returned row is processed.
        /// </summary>
        public void UpdateScriptAtClient(string scriptPath, int scriptId, int profileId)
        {
            _log.InfoFormat("UpdateScriptAtClient: {0}", scriptPath);
            var path = GetScriptPath(scriptPath, scriptId, profileId);
            var sqlstr = "SELECT Data, ActDate FROM Scripts WHERE Id = @id";
            sqlstr = sqlstr.AdjustSqlCommandForOracle(DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlstr, DBConnection))
            {
                var param = valreza.Data.Database.GetDbParameter("id", scriptId, DBConnection.Connection);
                cmd.Parameters.Add(param);
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        // The blob is copied out of the reader before the lock is taken; the
                        // reader stays open for ActDate later.
                        var buffer = (byte[])reader["Data"];
                        // diese Lock ist eine globale, die verhindert, dass die Scripte gleichzeitig von mehreren Prozessen
                        //überschrieben werden und in den jeweils anderen Prozessen zu Dateilock-Fehlern führen; Die Lock wird
                        //auch mit computer (Server) gesperrt. (Es kann zwei Fliessbändern gleichzeitig auf zwei Anwendungsservern passieren...)
                        using (var lck = new MutexTaskLock("valreza.UpdateScriptAtClient")) {
                            var hasLock = lck.TrySetLock(60000, 500, true);
                            // If the lock is not obtained, the method returns quietly without
                            // touching the folder. A later MustUpdateScriptAtClient call therefore
                            // still finds it outdated.
                            if (!hasLock) return;
                            try
                            {
                                // A delete failure is only logged. The unzip that follows may then
                                // fail with an "already exists" message, which the handler below
                                // tolerates.
                                if (Directory.Exists(path))
                                {
                                    DirectoryTools.DeleteEmptyFolders(path, true);
                                    Directory.Delete(path, true);
                                    // A one-second pause separates the recursive delete from the
                                    // unzip into the same path.
                                    Thread.Sleep(1000);
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.ErrorFormat("Bereits exisiterendes Skript konnte nicht gelöscht werden: {0} Fehler: {1}", path, ex);
                            }
                            _log.InfoFormat("UnzipScriptToFolder: {0}", path);
                            try
                            {
                                // falls bereits entpackt, oder wenn "BinarySerializer.Serialize" fehlschlägt,
                                // dann wird hier eine Ausnahme geworfen und das Skript müsste "normalerweise" korrekt synchronisiert sein.
                                buffer.UnzipToFolder(path);
                                // The date file is written only after the unzip succeeds. A folder
                                // left without it is reported as needing an update by
                                // MustUpdateScriptAtClient.
                                var dateFile = Path.Combine(path, _scriptdateFile);
                                var scriptDate = Convert.ToDateTime(reader["ActDate"]);
                                _log.Info($"Write {scriptDate} for ScriptId:{scriptId} to {dateFile}");
                                BinarySerializer.Serialize(scriptDate, dateFile);
                                // On a developer machine the file is read back, and a mismatch
                                // with the written date waits for a debugger; elsewhere this block
                                // does nothing.
                                if (DebugTools.IsDeveloperPC())
                                {
                                    var dateTime = (DateTime)BinarySerializer.Deserialize(dateFile);
                                    if (dateTime != scriptDate)
                                    {
                                        DebugCTTools.WaitForDebugger(true);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The decision rests on the message text alone. Every other
                                // exception is rethrown, and the using block still disposes the
                                // lock.
                                if (ex.Message.Contains("already exists"))
                                {
                                    _log.Warn(ex.Message);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        // Exits after the first row, so any further rows with the same id are
                        // ignored.
                        return;
                    }
                    // Reached only when the query returned no rows.
                    throw new Exception("Ein Script mit der id " + scriptId + " existiert nicht auf dem Server.");
                }
            }
        }

        private string GetScriptPath(string scriptStorage, int scriptId, int profileId)
        {
            // Backslashes become underscores before RemoveSpecialChars runs. The result makes the
            // folder name differ for each connection, so scripts from different databases do not
            // share a folder.
            var scriptdns = DBConnection.ShortString.Replace("\\", "_").RemoveSpecialChars();
            // Folder name format is connection, profile and script joined by underscores. For
            // example, profile 3 and script 12 give "<connection>_3_12".
            var scriptFolder = string.Format("{0}_{1}_{2}", scriptdns, profileId, scriptId);
            var path = Path.Combine(scriptStorage, scriptFolder);
            DebugCTTools.WriteLine4Debug("use " + path + " as ScriptPath");
            return path;
        }

        /// <summary>
        /// Loads id, name and last change date for each row but not the Data blob.
        /// </summary>
        public IList<Script> GetAllScripts()
        {
            var scripts = new List<Script>();
            var sqlstr = "SELECT DISTINCT Id, Name, LastChangeOn FROM Scripts;";
            sqlstr = sqlstr.AdjustSqlCommandForOracle(DBConnection.Connection);
            using (var cmd = Statics.GetCommand(sqlstr, DBConnection))
            {
                using (var reader = cmd.ExecuteReaderWithRetry())
                {
                    while (reader.Read())
                    {
                        var script = GetScript(reader);
                        scripts.Add(script);
                    }
                }
            }
            return scripts;
        }

        /// <summary>
        /// Maps one reader row; the name is trimmed the same way as in GetScriptName.
        /// </summary>
        private static Script GetScript(IDataReader reader)
        {
            var script = new Script();
            script.Id = Convert.ToInt32(reader["Id"]);
            script.Name = reader["Name"].ToString().TrimEnd();
            script.LastChangeOn = DateTimeConverter.ToDateTime(reader["LastChangeOn"]).Value;
            return script;
        }

        public void DeleteScript(int scriptId)
        {
            // Ids of zero or below are rejected before any query runs.
            if (scriptId <= 0) throw new ArgumentNullException(nameof(scriptId));
            var sqlstr = "DELETE FROM Scripts WHERE Id=@scriptId;";
            sqlstr = sqlstr.AdjustSqlCommandForOracle(DBConnection.Connection);
            // Only the database row is removed; local folders created by UpdateScriptAtClient stay
            // on disk.
            using (var cmd = Statics.GetCommand(sqlstr, DBConnection))
            {
                var parameter = valreza.Data.Database.GetDbParameter("scriptId", scriptId, DBConnection.Connection);
                cmd.Parameters.Add(parameter);
                cmd.ExecuteNonQueryWithRetry();
            }
        }
    }
}
