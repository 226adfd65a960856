/*
 * Supplies the standard-template variant of the web service export; it differs from the base only
 * by a fixed configuration file list.
 */
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Nornetix.Export.NscaleWebServiceExportV2
{
    [Programmability("Nscale WebService Export für Standard CIM-Template", 999999)]
    public class NscaleWebServiceStandardExport : NscaleWebServiceExportBase
    {
        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>The log.</value>
        private static readonly ILog _log = LogManager.GetLogger(typeof(NscaleWebServiceStandardExport));

         /// <summary>
         /// Ignores the profile and returns one relative CSV path, without checking that the file
         /// exists.
         /// </summary>
         protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            var list = new List<string>();
            list.Add("ExportConfigurationFiles\\Standard_CIM_Template.csv");
            return list;
        }
    }
}
