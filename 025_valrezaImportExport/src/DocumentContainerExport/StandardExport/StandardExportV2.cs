using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Messages.Tokens;
using valreza.CaptureThis.FormatProvider.Export;
using valreza.ImportExport.Core.Services.FormatProvider;
using valreza.Learning.Core.Global;
using valreza.Learning.Core.IServices.FormatProviderLib;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.SettingsLogic;
using valreza.Learning.Core.ObjectModel.Services.Workflow.Defs;
using valreza.Learning.Data.CachedView;
using valreza.Learning.Domain.Entities.Base;
using valreza.Learning.Domain.Entities.Documents;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Settings;
using valreza.Learning.Domain.View.Settings.Tenant;
using valreza.Learning.Domain.View.SFC.Letter.Analysis;
using valreza.Learning.Shared.Language;
using Iesi.Collections.Generic;
using Ninject;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    /// <summary>
    /// Registered under this display name with the value 999999; the attribute is what makes this
    /// exporter selectable, so renaming the label changes what users see in the profile.
    /// </summary>
    [Programmability("Standard CSV Export für Buchhalter (V2)", 999999)]
    public class StandardExportV2 : StandardCSVExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Returns the two mapping files for booking data and position data. The profile is
        /// ignored, so every profile gets the same V2 mapping; paths are relative to the export
        /// configuration folder.
        /// </summary>
        protected override ICollection<string> GetConfigFiles(Profile profile)
        {
            return new List<string>
                {
                    @"ExportConfigurationFiles\StandardExport_BuchungsdatenV2.csv",
                    @"ExportConfigurationFiles\StandardExport_PositionsdatenV2.csv"
                };
        }
    }
}
