using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of BaseFormatRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IBaseFormatRepository : IRepository, IDisposable
    {
        void Insert(Format format);
        void Delete(Format format);
        void DeleteUnusedFormats();
        void Update(Format format);
        Format GetFormat(int formatId);
        List<Format> GetFormats();
    }
}
