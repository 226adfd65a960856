/*
 * Inserts, updates, deletes and finds SpecialFormat entries by integer id or internal name, and
 * lists either all formats or only their internal names.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.Core.IServices
{
    public interface ISpecialFormatService : IService
    {
        void InsertSpecialFormat(SpecialFormat format);
        void UpdateSpecialFormat(SpecialFormat format);
        void DeleteSpecialFormat(SpecialFormat format);
        SpecialFormat GetSpecialFormat(int formatId);
        SpecialFormat GetSpecialFormatByInternalName(string internalName); 
        List<SpecialFormat> GetAllSpecialFormats();
        List<string> GetAllInternalNames();
    }
}
