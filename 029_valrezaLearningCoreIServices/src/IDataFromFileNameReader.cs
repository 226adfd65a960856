/*
 * Declares extracting key-value pairs from a file name according to a configuration string.
 */
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    public interface IDataFromFileNameReader
    {
        Dictionary<string, string> ReadFromFileName(string fileName, string config);
    }
}
