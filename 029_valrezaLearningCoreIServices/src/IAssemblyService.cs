/*
 * Declares management of assemblies stored with their raw bytes: insert, update, delete and fetch
 * the records, load the assemblies, and search them for types of a given kind.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices
{
    public interface IAssemblyService : IService
    {
        void InsertAssembly(LearningAssembly learningAssembly, byte[] data);
        LearningAssembly InsertAssembly(string fullName, string name, byte[] data);
        void UpdateAssembly(string fullName, string name, byte[] data);
        void LoadAssemblies();
        List<LearningAssembly> GetAllAssemblyObjects();
        LearningAssembly AddAssemblyFromFile(string filePath);
        void DeleteArchive(int assemblyId);
        LearningAssembly GetAssembly(int id);
        IArchiveConnection LoadArchiveLink(Profile profile);
        /// <summary>
        /// Creates an object from an assembly-qualified type name and returns it as T.
        /// </summary>
        T GetInterfaceObject<T>(string assemblyQualifiedName);
        List<string> GetTypeNames(System.Type type);
        /// <summary>
        /// The optional assembly list defaults to null, which leaves the choice of assemblies to
        /// search to the implementation.
        /// </summary>
        List<System.Type> GetTypes(System.Type type, List<System.Reflection.Assembly> assembl = null);
        List<ProgrammabilityType> GetProgrammabilityTypes(System.Type type, List<System.Reflection.Assembly> assembl = null);
        int GetAssemblyCount();
        void LoadAssemblies(List<string> assemblies);
    }
}
