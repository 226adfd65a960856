/*
 * Reads value mapping entries, either all of them, from a CSV file or per context, and maps an
 * input value. GetMappedValue takes the entries as an argument, so one loaded list can serve many
 * lookups.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.ValueMapping;

namespace valreza.Learning.Core.IServices;

public interface IValueMappingService : IService
{
    string GetMappingFile(string context);

    List<ValueMappingEntry> GetAll();
    List<ValueMappingEntry> GetAllFromCSVFile(string fileName);

    List<ValueMappingEntry> GetAllForContext(string context);
    List<ValueMappingEntry> GetAllForContext(string mappingFile, string context);

    string GetMappedValue(IList<ValueMappingEntry> valueMappingEntries, string context, string inputValue);
}
