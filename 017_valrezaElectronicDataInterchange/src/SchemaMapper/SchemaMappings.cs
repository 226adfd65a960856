using System;
using System.IO;
using valreza.CaptureThis.Common.Enums;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace valreza.ElectronicDataInterchange.SchemaMapper
{
    /// <summary>
    /// The mapping JSON files (written by the mapping creator tool) in the folder "SchemaMappings"
    /// of the program folder: one file per XML syntax, chosen by the file type version.
    /// </summary>
    public class SchemaMappings
    {
        public static string MappingFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchemaMappings");

        /// <summary>
        /// Returns null for a version that no mapping file serves.
        /// </summary>
        public CaptureThisToEdiMapping GetMapping(FileTypeVersion fileTypeVersion)
        {
            // ZUGFeRD names share their value with the Zugferd spelling, so either may be printed.
            string name = fileTypeVersion.ToString();
            string fileName = name.StartsWith("UBL_") ? "UBL.json"
                : name.StartsWith("CII_") || name.StartsWith("ZUGFeRD_2_", StringComparison.OrdinalIgnoreCase) ? "CII.json"
                : null;
            string path = fileName == null ? null : Path.Combine(MappingFolder, fileName);
            if (path == null || !File.Exists(path))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<CaptureThisToEdiMapping>(File.ReadAllText(path));
        }
    }
}
