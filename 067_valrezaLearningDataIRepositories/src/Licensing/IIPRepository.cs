using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Licensing
{
    /// <summary>
    /// Contract of IPRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IIPRepository : IRepository, IDisposable
    {
        int Insert(byte[] data);
        void Update(int id, byte[] data);
        void Delete(int id);
        void DeleteAll();
        Dictionary<int, byte[]> GetAllData();
    }
}
