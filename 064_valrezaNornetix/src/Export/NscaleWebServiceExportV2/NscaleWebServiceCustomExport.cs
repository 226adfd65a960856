/*
 * Supplies the CSV export configuration list for the custom-template variant of the web service
 * export. A value already assigned to ConfigFiles wins. Otherwise the profile's custom setting is
 * read, and if it yields no entries a default CSV path is used when that file exists. A non-empty
 * result stays in ConfigFiles and is returned on later calls, even for another profile.
 */
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Nornetix.Export.NscaleWebServiceExportV2
{
    [Programmability("Nscale WebService Export für Custom CIM-Template", 999999)]
    public class NscaleWebServiceCustomExport : NscaleWebServiceExportBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NscaleWebServiceCustomExport));

        public string[] ConfigFiles { set; get; }

        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            //GET the Config from the profile from a custom Setting for the customer to configure more than 1 file.
            if (ConfigFiles != null && ConfigFiles.Length > 0)
                return ConfigFiles;
            
            if (profile == null) throw new System.ArgumentNullException(nameof(profile));
            ConfigFiles = profile.GetCustomSettingValues(ProfileCustomSettingConstants.NornetixWebService_CUSTOM_EXPORT_CONFIG_FILES, new string[] { });
            if (ConfigFiles.Length == 0)
            {
                var files = new List<string>();
                // Relative path, so File.Exists resolves it against the process's current working
                // directory. If the file is absent, ConfigFiles stays an empty array and the base
                // class logs an error.
                string DefaultCustomConfigFileName = "ExportConfigurationFiles\\Custom_CIM_Template.csv";
                if (System.IO.File.Exists(DefaultCustomConfigFileName))
                {
                    files.Add(DefaultCustomConfigFileName);

                    ConfigFiles = files.ToArray();
                    
                }
             }
            
            return ConfigFiles;
        }
    }
}
