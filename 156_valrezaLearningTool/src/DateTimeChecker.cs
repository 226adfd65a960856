/*
 * Compares the current time with the time saved in config.bin in the app data folder on the
 * previous call. If the saved time is later, the process exits with code 0. Otherwise the file is
 * overwritten with the current time.
 */
using System;
using System.IO;
using valreza.CaptureThis.Common;
using valreza.AF.Common.Tools;
using valreza.AF.Common.Serialization;

namespace valreza.LearningTool
{
    public class DateTimeChecker
    {
        public static void Check()
        {
            string appConfigPath = CaptureThisPathHelper.GetAppDataPath() + @"\config.bin";
            DateTime t = DateTime.Now;

            // Check if config file does exist
            if (File.Exists(appConfigPath))
            {
                object lastDateTime = BinarySerializer.Deserialize<object>(appConfigPath);
                // Check if the date of the current time is greater than the last serialized one.
                if ((DateTime) lastDateTime > t)
                {
                    Environment.Exit(0);
                }
            }

            BinarySerializer.Serialize<object>(t, appConfigPath);
        }
    }
}
