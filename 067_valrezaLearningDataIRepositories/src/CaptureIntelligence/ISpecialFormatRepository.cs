using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of SpecialFormatRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ISpecialFormatRepository : IRepository, IDisposable
    {
        void Insert(SpecialFormat format);
        void Update(SpecialFormat format);
        void Delete(SpecialFormat format);
        SpecialFormat Get(int formatId);
        List<SpecialFormat> GetAll();
    }
}
