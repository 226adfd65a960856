/*
 * Disposable repository contract for LearningAssembly records paired with raw byte data, keyed by
 * full name or integer id; besides insert, update, delete, listing and counting, LoadAssembly
 * hands back a reflection Assembly by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using valreza.CaptureThis.Common.Assemblies;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories {
    public interface IAssemblyRepository : IRepository, IDisposable {
        bool AssemblyExists(string fullName);
        void Update(string fullName, string name, byte[] data);
        void Insert(LearningAssembly assembly, byte[] data);
        void LoadAllAssemblies();
        LearningAssembly GetById(int id);
        void DeleteById(int assemblyId);
        List<LearningAssembly> GetAll();
        int GetAssemblyCount();
        Assembly LoadAssembly(string name);
    }
}
