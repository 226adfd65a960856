/*
 * Builds a file path from a config pattern and a value dictionary: the config, minus the input's
 * extension, is split on the PossibleSeparators it contains; each "{Name}" piece becomes its value
 * prefixed by the config character before that piece's first occurrence, and other pieces are
 * copied without separators. The input's folder and extension are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;

namespace valreza.Learning.Core.Services.FileNameDataConverter
{
    public class DataToFileNameWriter : FileNameDataConverterBase, IDataToFileNameWriter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataToFileNameWriter));
        public string WriteToFileName(string fileName, string config, Dictionary<string, string> data)
        {
            var dirName = Path.GetDirectoryName(fileName) ?? "";
            var fileExtension = Path.GetExtension(fileName) ?? "";
            if (fileExtension.Length > 0)
                config = config.Replace(fileExtension, "");
            var result = "";
            var allowedSeparators = GetAllowedSeparators(config, PossibleSeparators);
            var split = config.Split(allowedSeparators);
            for (var i = 0; i < split.Length; i++)
            {
                try
                {
                    var c = split[i];
                    if (c.StartsWith("{") && c.EndsWith("}"))
                    {
                        //field
                        var substring = c.Replace("{", "").Replace("}", "");
                        // At config position 0 there is no preceding character and '-' is written;
                        // config "{A}_{B}" with A "x", B "y" and input "in\old.pdf" gives
                        // "in\-x_y.pdf".
                        var separatorChar = config.IndexOf(c) - 1;
                        var predecessor = '-';
                        if (separatorChar >= 0)
                        {
                            predecessor = config[separatorChar];
                        }

                        // A name missing from data throws KeyNotFoundException, which is logged
                        // and rethrown.
                        var replacement = data[substring]; //here is the magic
                        result += predecessor + replacement;
                    }
                    else
                    {
                        result += c;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }

            return Path.Combine(dirName, result + fileExtension);
        }
    }
}
