/*
 * Stores plugin assemblies in a database, reads them back, finds the types in them that implement
 * a given interface, and creates instances of those types. Each data operation opens its own unit
 * of work from the base class, gets an IAssemblyRepository from it, and disposes it at the end of
 * a using block. Failures are logged with the shared static logger and rethrown to the caller.
 * Type discovery goes through GetTypes, which reads every stored assembly record via
 * GetAllAssemblyObjects, asks AssemblyManager for the matching types, and merges in any extra
 * loaded assemblies. GetTypeNames and GetProgrammabilityTypes reshape that list, while
 * LoadArchiveLink and GetInterfaceObject create instances by reflection.
 */
using valreza.AF.Common.Assemblies;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using valreza.AF.Data.UnitOfWork;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// \ingroup Services
    /// \class AssemblyService
    /// Implements AssemblyManager Service interface functionality
    /// </summary>
    public class AssemblyService : ServiceBase.ServiceBase, IAssemblyService
    {
        /// <summary>
        /// One logger shared by all instances, since it is static; every catch block in the class
        /// writes to it before rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (AssemblyService));

        /// <summary>
        /// Inserts an existing LearningAssembly object
        /// </summary>
        /// <param name="learningAssembly">LearningAssembly object</param>
        /// <param name="data">Dll in Bytes</param>
        public void InsertAssembly(LearningAssembly learningAssembly, byte[] data)
        {
            // The entity and both of its name properties must be present. The exception parameter
            // names refer to the properties, not to method parameters. An empty byte array passes,
            // because only null is rejected.
            if (learningAssembly == null)
                throw new ArgumentNullException("learningAssembly");
            if (string.IsNullOrEmpty(learningAssembly.FullName))
                throw new ArgumentNullException("fullName");
            if (string.IsNullOrEmpty(learningAssembly.Name))
                throw new ArgumentNullException("name");
            if (data == null)
                throw new ArgumentNullException("data");
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    // Duplicates are detected by FullName alone, so two files with the same Name
                    // but different full names are both accepted. A repeated FullName stops the
                    // insert with InvalidOperationException, which is then logged and rethrown.
                    if (assemplyRepository.AssemblyExists(learningAssembly.FullName))
                        throw new InvalidOperationException("Assembly bereits vorhanden");
                    assemplyRepository.Insert(learningAssembly, data);
                }
            }
            catch (Exception ex)
            {
                // This log-and-rethrow pattern repeats in every method. The bare throw keeps the
                // original stack trace, so callers see the repository or reflection error itself,
                // not a wrapper.
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts an existing LearningAssembly object
        /// </summary>
        /// <param name="fullName">Fullname of Assembly</param>
        /// <param name="name">FileName of Assemble</param>
        /// <param name="data">Dll in Byte</param>
        /// <returns>the created Learning assembly</returns>
        public LearningAssembly InsertAssembly(string fullName, string name, byte[] data)
        {
            if (string.IsNullOrEmpty(fullName))
                throw new ArgumentNullException("fullName");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (data == null)
                throw new ArgumentNullException("data");
            // The arguments are checked above as well as in the overload, so a bad argument fails
            // before any entity is created. The new object carries only FullName and Name.
            LearningAssembly learningAssembly = new LearningAssembly()
            {
                FullName = fullName,
                Name = name
            };
            // Delegates to the entity overload, which repeats the checks and the duplicate test.
            // The returned object is the same instance that was handed to the repository.
            InsertAssembly(learningAssembly, data);
            return learningAssembly;
        }

        /// <summary>
        /// Updates an existing LearningAssembly object
        /// </summary>
        /// <param name="fullName">Fullname of Assembly</param>
        /// <param name="name">FileName of Assemble</param>
        /// <param name="data">Dll in Byte</param>
        public void UpdateAssembly(string fullName, string name, byte[] data)
        {
            if (string.IsNullOrEmpty(fullName))
                throw new ArgumentNullException("fullName");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (data == null)
                throw new ArgumentNullException("data");
            try
            {
                // Name and data are passed to the repository together with fullName and committed
                // in one unit of work, unlike the insert path. Nothing here checks that the
                // assembly already exists.
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    assemplyRepository.Update(fullName, name, data);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads all LearningAssemblies from DB 
        /// </summary>
        public void LoadAssemblies()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    assemplyRepository.LoadAllAssemblies();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        ///  Gets LearningAssemblies 
        /// </summary>
        public List<LearningAssembly> GetAllAssemblyObjects()
        {
            // Declared outside the try so that the list assigned inside the using block can be
            // returned after the unit of work is disposed.
            List<LearningAssembly> learningAssemblyList;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    learningAssemblyList = assemplyRepository.GetAll();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return learningAssemblyList;
        }
        /// <summary>
        /// Add Assembly from File path an save to DB
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>the added learning assembly</returns>
        public LearningAssembly AddAssemblyFromFile(string filePath)
        {
            // Created before the argument check, but it is only filled and returned when the file
            // is read, loaded and stored without error.
            LearningAssembly learningAssembly = new LearningAssembly();

            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");

            try
            {
                // The raw file bytes are what gets stored, so the database holds an exact copy of
                // the file on disk.
                byte[] byteArray = File.ReadAllBytes(filePath);
                // Loading the assembly is needed only to read its FullName. A file that is not a
                // valid assembly throws here, which is logged and rethrown before anything is
                // written. No duplicate check is made on this path.
                Assembly assembly = Assembly.LoadFrom(filePath);
                learningAssembly.FullName = assembly.FullName;
                // Name is the file name without its extension, for example
                // "plugins/Archive.Link.dll" becomes "Archive.Link".
                learningAssembly.Name = Path.GetFileNameWithoutExtension(filePath);
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    assemplyRepository.Insert(learningAssembly, byteArray);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return learningAssembly;
        }

        public void DeleteArchive(int assemblyId)
        {
            // Ids of zero or below are rejected before any unit of work is opened; the exception
            // type used is ArgumentNullException.
            if (assemblyId <= 0)
                throw new ArgumentNullException("asemblyId");

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    assemplyRepository.DeleteById(assemblyId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns LearningAssembly by Id
        /// </summary>
        /// <param name="id">LearningAssembly Id</param>
        /// <returns>LearningAssembly </returns>
        public LearningAssembly GetAssembly(int id)
        {
            try
            {
                LearningAssembly learningAssembly;
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    learningAssembly = assemplyRepository.GetById(id);
                    uow.Commit();
                }
                return learningAssembly;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the archive link by the profile's used archive link assembly.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>IArchiveConnection.</returns>
        public IArchiveConnection LoadArchiveLink(Profile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            try
            {
                //Assembly laden, die in der Archiv Eigenschaft referenziert ist
                if (profile.ArchiveLinkAssemblyId <= 0)
                {
                    // A profile without a positive ArchiveLinkAssemblyId cannot resolve a
                    // connection. The dedicated exception lets callers tell this case apart from a
                    // missing class.
                    throw new ArchiveLinNotDefinedException("Es ist keine ArchivLink Schnittstelle für dieses Profil ausgewählt.");
                }
                // The assembly record is fetched in its own unit of work through GetAssembly. Its
                // FullName is the only value used to find the implementing types.
                var learningAssembly = GetAssembly(profile.ArchiveLinkAssemblyId);
                var typeList = AssemblyManager.GetAllInterfaceTypes(typeof(IArchiveConnection),
                                                                      learningAssembly.FullName);
                //Erste ArchiveLink Schnittstelle holen und instanziieren
                if (typeList == null || typeList.Count == 0)
                {
                    throw new ArchiveLinkMissingException("In der Archivlink Dll sind keine ArchivLink klassen definiert.");
                }
                // Only the first type found is used, so when the assembly holds several
                // implementations, the choice depends on the order AssemblyManager returns.
                // Activator needs a public parameterless constructor on that type.
                IArchiveConnection archiveConnection = (IArchiveConnection)Activator.CreateInstance(typeList[0]);
                return archiveConnection;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets an object of the given qualified assemblyname
        /// </summary>
        /// <typeparam name="T">The destination type or interface</typeparam>
        /// <param name="assemblyQualifiedName">The full qualified name of the object (namespace.object, assemblystring)</param>
        /// <returns>T (object of the given qualifiedname)</returns>
        public T GetInterfaceObject<T>(string assemblyQualifiedName)
        {
            try
            {
                if (string.IsNullOrEmpty(assemblyQualifiedName))
                    throw new ArgumentNullException("assemblyQualifiedName");
                // Two specific assembly-qualified names are rewritten to other type names before
                // lookup. Any other input passes through unchanged, so callers holding one of the
                // old names still get an object.
                if (assemblyQualifiedName == "valreza.CustomSettings.WinForms.CustomSettingListControl, valreza.CustomSettings.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
                {
                    assemblyQualifiedName = "valreza.Learning.WinForms.CustomSettings.CustomSettingListControl, valreza.Learning.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
                }
                if (assemblyQualifiedName == "valreza.Learning.WinForms.DocumentMonitor.DocumentMonitorAdminControl, valreza.Learning.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
                {
                    assemblyQualifiedName = "valreza.Learning.WinForms.DocumentMonitor.DocumentMonitorAdminSettingsControl, valreza.Learning.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
                }
                // Type.GetType returns null, not an exception, when the name cannot be resolved.
                // That null is turned into a TypeLoadException below so that the catch can handle
                // it.
                var type = Type.GetType(assemblyQualifiedName);

                if (null == type)
                {
                    throw new TypeLoadException("Typ '" + assemblyQualifiedName + "' konnte nicht erstellt werden");
                }
                // The cast throws InvalidCastException if the resolved type does not implement T.
                // That falls into the general catch, where the full exception is logged.
                T obj = (T)Activator.CreateInstance(type);
                return obj;
            }
            catch (TypeLoadException ex)
            {
                // An unresolvable name logs only its message, not the stack trace, and is then
                // rethrown.
                _log.Error(ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the type names, identified by the given <paramref name="type"/>
        /// </summary>
        /// <param name="type">The type.</param>
        /// <type version="1.0.0.14" date="23.05.2018">Created</type>
        /// <type version="4.6.0.0" date="11.06.2018">Authentified and corrected version for customer test reason</type>
        /// <returns>List{System.String}.</returns>
        /// <exception cref="T:System.ArgumentNullException"></exception>
        /// <exception cref="T:System.Exception"></exception>
        public List<string> GetTypeNames(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            try
            {
                var names = new List<string>();
                // GetTypes is called without extra assemblies, so only types found through the
                // stored database records are named here.
                var exportables = GetTypes(type);
                foreach (var exportType in exportables)
                {
                    // The assembly-qualified names produced here are the form GetInterfaceObject
                    // resolves with Type.GetType, so the two methods can be used as a pair.
                    names.Add(exportType.AssemblyQualifiedName);
                }
                return names;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<Type> GetTypes(Type type, List<Assembly> assembl = null)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            try
            {
                var types = new List<Type>();
                //Read all Assemblies from Database
                var assemblies = GetAllAssemblyObjects();
                //Load Assemblys of DB
                foreach (var learningAssembly in assemblies)
                {
                    try
                    {
                        // An assembly whose types cannot be resolved is logged and skipped, so one
                        // broken record does not hide types from the others. An empty database
                        // yields an empty list.
                        var typeList = AssemblyManager.GetAllInterfaceTypes(type, learningAssembly.FullName);
                        if (typeList != null)
                        {
                            types.AddRange(typeList);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                //Load Assemblies of List
                if (assembl != null)
                {
                    // The caller's already-loaded assemblies are searched the same way, and each
                    // failure is again logged without aborting the loop.
                    foreach (var assembly in assembl)
                    {
                        try
                        {
                            var typeList = AssemblyManager.GetAllInterfaceTypes(type, assembly);
                            if (typeList != null)
                            {
                                types.AddRange(typeList);
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                }

                // Distinct removes a type that was found both through a database record and
                // through the extra list. Type objects for the same runtime type are one instance,
                // so reference equality is enough.
                return types.Distinct().ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public List<ProgrammabilityType> GetProgrammabilityTypes(Type type, List<Assembly> assembl = null)
        {
            if (type == null) throw new ArgumentNullException("type");

            try
            {
                List<Type> typeList = GetTypes(type, assembl);

                // Each discovered type is wrapped in its own ProgrammabilityType, in the order
                // GetTypes returned them.
                List<ProgrammabilityType> programmabilityTypes = typeList.Select(item => new ProgrammabilityType { Type = item }).ToList();

                return programmabilityTypes;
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
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IAssemblyRepository assemplyRepository = RepositoryFactory.Get<IAssemblyRepository>(uow);
                    var assemblyCount = assemplyRepository.GetAssemblyCount();
                    uow.Commit();
                    // The count is returned from inside the using block; the unit of work is still
                    // committed first and disposed afterwards.
                    return assemblyCount;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public void LoadAssemblies(List<string> assemblies)
        {
            // A null or empty list is a no-op rather than an error.
            if (assemblies == null || assemblies.Count == 0)
                return;
            var loaderTool = new AssemblyLoaderTool();
            foreach (var a in assemblies)
            {
                try
                {
                    if (a.IndexOf(",") > -1)
                    {
                        //Full assembly name
                        Assembly assembly = loaderTool.LoadAssembly(a.Substring(0, a.IndexOf(",")));
                    }
                    else
                    {
                        // The loaded assembly is not kept; the call is made only for the side
                        // effect of loading it.
                        Assembly assembly = loaderTool.LoadAssembly(a);
                    }
                }
                catch (BadImageFormatException bf)
                {
                    // BadImageFormatException, such as a DLL built for the other bitness, and any
                    // other error are logged as warnings only. The loop then continues with the
                    // next name, and nothing is rethrown.
                    _log.Warn(@"Datei hat nicht das richtige Format 32/64 Bit", bf);
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }
        }
    }
}
