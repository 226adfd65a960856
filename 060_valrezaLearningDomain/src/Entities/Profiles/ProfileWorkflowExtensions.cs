/*
 * Reads and writes the input, export and backup locations stored as string settings of a profile's
 * workflow stations. The input and backup paths both live under the "input" station, and the
 * export path lives under "export".
 */
namespace valreza.Learning.Domain.Entities.Profiles
{
    public static class ProfileWorkflowExtensions
    {
        /// <summary>
        /// Adds the key when absent and otherwise overwrites it, so repeated calls keep a single
        /// entry. The "input" station itself is only looked up, never created.
        /// </summary>
        public static void SetInputPath(this Profile profile, string text)
        {
            if (!profile.WorkflowConfig.StationSettings["input"].Settings.ContainsKey("InputLocation"))
                profile.WorkflowConfig.StationSettings["input"].Settings.Add("InputLocation", text);
            else
                profile.WorkflowConfig.StationSettings["input"].Settings["InputLocation"] = text;
        }

        /// <summary>
        /// Indexes the setting directly with no default, so it relies on an earlier SetInputPath or
        /// on configuration that already holds the key.
        /// </summary>
        public static string GetInputPath(this Profile profile)
        {
            return profile.WorkflowConfig.StationSettings["input"].Settings["InputLocation"];
        }

        public static void SetExportPath(this Profile profile, string text)
        {
            if (!profile.WorkflowConfig.StationSettings["export"].Settings.ContainsKey("ExportLocation"))
                profile.WorkflowConfig.StationSettings["export"].Settings.Add("ExportLocation", text);
            else
                profile.WorkflowConfig.StationSettings["export"].Settings["ExportLocation"] = text;
        }

        public static string GetExportPath(this Profile profile)
        {
            return profile.WorkflowConfig.StationSettings["export"].Settings["ExportLocation"];
        }

        /// <summary>
        /// Stored under the "input" station next to InputLocation, not under a station of its own.
        /// </summary>
        public static void SetBackupPath(this Profile profile, string text)
        {
            if (!profile.WorkflowConfig.StationSettings["input"].Settings.ContainsKey("BackupLocation"))
                profile.WorkflowConfig.StationSettings["input"].Settings.Add("BackupLocation", text);
            else
                profile.WorkflowConfig.StationSettings["input"].Settings["BackupLocation"] = text;
        }

        public static string GetBackupPath(this Profile profile)
        {
            return profile.WorkflowConfig.StationSettings["input"].Settings["BackupLocation"];
        }
    }
}
