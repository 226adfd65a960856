/*
 * Keeps assembly binaries in the Assemblies table and loads assemblies into the current AppDomain.
 * The repository methods check whether an assembly exists, insert one and read back its new
 * identity, update by name, delete, list and count rows. LoadAllAssemblies reads the stored names,
 * hooks AppDomain.AssemblyResolve and hands each name to AssemblyLoaderTool. That tool probes the
 * current directory, the application base directory and the app-data Assemblies folder in turn.
 * Loading always works from files on disk; the stored Data bytes are never read on this path. The
 * resolve handler goes through the same loader, so dependencies the runtime asks for later are
 * searched in the same folders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;
using valreza.Data;

namespace valreza.Learning.Data.Repositories
{
    public class AssemblyRepository : RepositoryBase, IAssemblyRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AssemblyRepository));

        public AssemblyRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// A blank name throws; otherwise the result is true when at least one row has exactly this
        /// FullName.
        /// </summary>
        public bool AssemblyExists(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
                throw new ArgumentNullException("fullName");

            try
            {
                string command = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM Assemblies WHERE FullName=@fullname;", DBConnection.Connection);
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    var name = Database.GetDbParameter("fullname", string.IsNullOrEmpty(fullName) ? DBNull.Value : (object)fullName, DBConnection.Connection);
                    dbCommand.Parameters.Add(name);

                    // ExecuteScalar returns the COUNT as a provider-specific numeric type, so
                    // Convert.ToInt32 normalises it before the comparison.
                    int count = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());
                    if (count > 0)
                        return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return false;
        }

        /// <summary>
        /// Matches rows by AssemblyName and overwrites both Data and FullName on every matching
        /// row. Nothing is returned, so a name with no row passes silently.
        /// </summary>
        public void Update(string fullName, string name, byte[] data)
        {
            if (string.IsNullOrEmpty(fullName))
                throw new ArgumentNullException("fullName");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (data == null)
                throw new ArgumentNullException("data");

            try
            {
                string command = "UPDATE Assemblies SET Data=@data, FullName=@fullName WHERE AssemblyName=@name;";
                command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    var param = Database.GetDbParameter("name", name, DBConnection.Connection);
                    dbCommand.Parameters.Add(param) ;

                    param = Database.GetDbParameter("fullName", fullName, DBConnection.Connection);
                    dbCommand.Parameters.Add(param);

                    param = Database.GetDbParameter("data", data, DBConnection.Connection);
                    dbCommand.Parameters.Add(param );
                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void Insert(LearningAssembly assembly, byte[] data)
        {
            if (assembly == null)
                throw new System.ArgumentNullException("assembly");
            if (string.IsNullOrEmpty(assembly.FullName))
                throw new ArgumentNullException("fullName");
            if (string.IsNullOrEmpty(assembly.Name))
                throw new ArgumentNullException("name");
            if (data == null)
                throw new ArgumentNullException("data");

            try
            {
                // The batch inserts the row and then selects scope_identity(), which yields the
                // identity created in the same scope. On non-Oracle providers that value becomes
                // the scalar result.
                string command = Database.AdjustSqlCommandForOracle("INSERT INTO Assemblies (AssemblyName,Data,FullName) VALUES (@name,@data,@fullname);SELECT scope_identity();", DBConnection.Connection); ;
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    var name = Database.GetDbParameter("name", assembly.Name, DBConnection.Connection);
                    dbCommand.Parameters.Add(name);

                    name = Database.GetDbParameter("data", data, DBConnection.Connection);
                    dbCommand.Parameters.Add(name);

                    name =  Database.GetDbParameter("fullname", assembly.FullName, DBConnection.Connection );
                    dbCommand.Parameters.Add(name);

                    int id = 0;
                    // A non-null output parameter signals an Oracle connection. The new id then
                    // comes from the output parameter after ExecuteNonQuery; otherwise
                    // ExecuteScalar returns the selected identity.
                    var outParm = Database.GetOracleOutputParameter(DBConnection.Connection);
                    if (outParm != null) // It's Oracle, this parameter has to be added to the command
                    {
                        dbCommand.Parameters.Add(outParm);
                        dbCommand.ExecuteNonQueryWithRetry();
                        id = Convert.ToInt32(outParm.Value);
                    }
                    else // Other DB vendors
                        id = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());  

                    // The caller's object is changed in place: after success it carries the
                    // database id.
                    assembly.Id = id;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Has no try/catch, so errors from the query or from loading reach the caller without
        /// being logged here.
        /// </summary>
        public void LoadAllAssemblies()
        {                             
            string command = Database.AdjustSqlCommandForOracle("SELECT * FROM Assemblies;", DBConnection.Connection); ;
            
            var appdataPath = CaptureThisPathHelper.GetAppDataPath();
            var assembliesDataPath = Path.Combine(appdataPath, @"Assemblies\");

            using (var dbCommand = Statics.GetCommand(command, DBConnection))
            using (var reader = dbCommand.ExecuteReaderWithRetry())
            {
                var list = new List<string>();

                while (reader.Read())
                {
                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                    // TrimEnd with an empty array trims trailing whitespace, such as padding from
                    // fixed-width columns. Example: "Foo   " becomes "Foo" and then "Foo.dll".
                    // This check is case-sensitive.
                    var name = reader["AssemblyName"].ToString().TrimEnd(new char[] { });
                    if (!name.EndsWith(".dll"))
                        name = name + ".dll";

                    // Names are only collected inside the reader loop; loading starts after all
                    // rows have been read.
                    list.Add(name);
                }

                // now load them with our custom loader
                var loader = new AssemblyLoaderTool();
                foreach (var item in list)
                {                 
                    loader.LoadAssembly(item);
                }
            }                                  
        }

        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly resolvedAssembly = null;
            if (args.Name.IndexOf(",")>-1)
            {
                resolvedAssembly = LoadAssembly(args.Name.Substring(0, args.Name.IndexOf(",")));
            }
            else
            {
                resolvedAssembly = LoadAssembly(args.Name);
            }
            return resolvedAssembly;
        }

        /// <summary>
        /// Expects Id, FullName and AssemblyName columns. An Id that cannot be parsed leaves 0, and
        /// trailing whitespace is trimmed from both names.
        /// </summary>
        private LearningAssembly CreateFromReader(IDataReader reader)
        {
            LearningAssembly assembly = new LearningAssembly();

            int id = 0;
            int.TryParse(reader["Id"].ToString(), out id);

            string fullName = reader["FullName"].ToString().TrimEnd(new char[] { }); ;
            string name = reader["AssemblyName"].ToString().TrimEnd(new char[] { });
            assembly.FullName = fullName;
            assembly.Name = name;
            assembly.Id = id;
           
            return assembly;
        }

        private List<LearningAssembly> GetAssemblies(IDataReader reader)
        {
            List<LearningAssembly> list = new List<LearningAssembly>();
            while (reader.Read())
            {
                var assem = CreateFromReader(reader);
                list.Add(assem);
            }

            return list;
        }

        /// <summary>
        /// Reads at most one row: the first row is returned, and null comes back when the reader is
        /// empty.
        /// </summary>
        private LearningAssembly GetAssembly(IDataReader reader)
        {
            while (reader.Read())
            {
                var assem = CreateFromReader(reader);
                return assem;
               
            }

            return null;
        }

        /// <summary>
        /// Returns null when no row has this id. It has no catch block, so errors pass straight
        /// through to the caller.
        /// </summary>
        public LearningAssembly GetById(int id)
        {
            string command = Database.AdjustSqlCommandForOracle("SELECT * FROM Assemblies where Id=@id;", DBConnection.Connection);
            using (var dbCommand = Statics.GetCommand(command, DBConnection))
            {
                var param = Database.GetDbParameter("id", id, DBConnection.Connection);
                dbCommand.Parameters.Add(param);

                using (var reader = dbCommand.ExecuteReaderWithRetry())
                {
                    return GetAssembly(reader);
                }
            }
        }

        public void DeleteById(int assemblyId)
        {
            // Any id of zero or below is rejected before the database is contacted.
            if (!(assemblyId > 0))
                throw new System.ArgumentNullException("assemblyId");

            try
            {
                string command = $"DELETE FROM Assemblies WHERE Id=@assemblyId;";
                command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    var param = Database.GetDbParameter("assemblyId", assemblyId, DBConnection.Connection);
                    dbCommand.Parameters.Add(param );

                    dbCommand.ExecuteNonQueryWithRetry();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<LearningAssembly> GetAll()
        {
            try
            {
                // Only Id, AssemblyName and FullName are selected, so listing never pulls the
                // binary Data column.
                string command = $"SELECT Id,AssemblyName,FullName FROM Assemblies;";
                command = Database.AdjustSqlCommandForOracle(command, DBConnection.Connection);

                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                using(var reader =  dbCommand.ExecuteReaderWithRetry())
                {
                    return GetAssemblies(reader);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public int GetAssemblyCount()
        {

            try
            {
                string command = Database.AdjustSqlCommandForOracle("SELECT COUNT(*) FROM Assemblies;", DBConnection.Connection);
                using (var dbCommand = Statics.GetCommand(command, DBConnection))
                {
                    var count = Convert.ToInt32(dbCommand.ExecuteScalarWithRetry());
                    return count;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Creates a new loader for each call; the loader keeps no state between calls.
        /// </summary>
        public Assembly LoadAssembly(string name)
        {
            return new AssemblyLoaderTool().LoadAssembly(name);
        }
    }

    /// <summary>
    /// Resolves an assembly name to a file path and loads it with Assembly.LoadFrom, returning null
    /// instead of throwing when nothing usable is found.
    /// </summary>
    public class AssemblyLoaderTool
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AssemblyLoaderTool));

        public Assembly LoadAssembly(string name)
        {
            Assembly asm = null;

            string assemblyName = name;
            // The extension check is case-insensitive: "Foo" becomes "Foo.dll", while "Foo.DLL" is
            // left as it is.
            if (!assemblyName.ToLower().EndsWith(".dll"))
            {
                assemblyName += ".dll";
            }

            // Path 1
            if (null == asm)
            {
                // The process's current working directory is probed first and can differ from the
                // application base directory checked next.
                var path = Environment.CurrentDirectory;
                asm = Load(Path.Combine(path, assemblyName));
            }

            // Path 2
            if (null == asm)
            {
                var path = System.AppDomain.CurrentDomain.BaseDirectory;
                asm = Load(Path.Combine(path, assemblyName));
            }

            // Path 3
            if (null == asm)
            {
                var appdataPath = CaptureThisPathHelper.GetAppDataPath();
                // The folder path is built by adding a backslash on both sides of Assemblies
                // before the file name is combined.
                var assembliesDataPath = appdataPath + @"\Assemblies\";

                asm = Load(Path.Combine(assembliesDataPath, assemblyName));
            }

            return asm;
        }

        /// <summary>
        /// Returns null when the file is missing or loading throws. A BadImageFormatException means
        /// the file is not a loadable image for this process, for example because it was built for
        /// a different bitness. That case is logged as fatal, but it still ends in null.
        /// </summary>
        private Assembly Load(string fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    var asm = Assembly.LoadFrom(fileName);
                    return asm;
                }
                catch (BadImageFormatException bfe)
                {
                    _log.Fatal("Datei hat nicht das richtige Format 32/64 Bit", bfe);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return null;
        }
    }
}
