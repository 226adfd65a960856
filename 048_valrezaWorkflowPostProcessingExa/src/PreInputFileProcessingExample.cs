/*
 * Before an input file is processed, copies its companion .welvorio_comp file into the folder
 * named by the ExportLocation setting of the profile's "export" station. Attachments get no
 * action. If no export station exists, or the location is empty or not an existing directory, an
 * error is logged instead of copying. Any exception from the settings lookup or the copy is caught
 * and logged, so it never reaches the caller.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Workflow.PostProcessing.Example
{
    [Programmability("Welvorio Datei bis zum Export kopieren!", 999999)]
    public class PreInputFileProcessingExample : IPreInputFileProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PreInputFileProcessingExample));
        public void Process(string fileName, Profile profile, object documentContainer, bool isAttatchment = false)
        {
            // Only the main input file has a companion copied, and an attachment returns without
            // doing anything.
            if (isAttatchment)
            {
            }
            else
            {

                try
                {
                    string exportLocation = null;
                    if (profile.WorkflowConfig.StationSettings.ContainsKey("export"))
                        exportLocation = profile.WorkflowConfig.StationSettings["export"].Settings["ExportLocation"];
                    if (!string.IsNullOrEmpty(exportLocation) && System.IO.Directory.Exists(exportLocation))
                    {
                        // The companion must sit beside the input with the same base name, e.g.
                        // C:\in\a.tif needs C:\in\a.welvorio_comp.
                        var compFile = System.IO.Path.GetFileNameWithoutExtension(fileName) + ".welvorio_comp";
                        var compFileFrom = System.IO.Path.GetDirectoryName(fileName);
                        var completeSrc = System.IO.Path.Combine(compFileFrom, compFile);
                        var completeDst = System.IO.Path.Combine(exportLocation, compFile);
                        // With overwrite set to true, an existing companion at the destination is
                        // replaced. A missing source file throws, and that error is only logged by
                        // the catch below.
                        System.IO.File.Copy(completeSrc, completeDst, true);
                    }
                    else
                    {
                        _log.ErrorFormat("WF - Export {0} wurde nicht gefunden!", exportLocation);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);

                }
            }
        }
    }
}
