/*
 * Overrides image-preprocessing values on a passed Settings object in place, but only after a
 * developer-machine check and only for one named workstation; otherwise the object is left
 * unchanged. Both methods set identical values and differ only in the letter case of the machine
 * name they match.
 */
using valreza.AF.Common.Tools;
using Nuance.OmniPage.CSDK.ArgTypes;
using Nuance.OmniPage.CSDK.CAPI;

namespace valreza.OcrRecognition.Nuance
{

    public static class NuanceRecognitionDeveloperHooks
    {
        #region Implementation

        public static void ManipulateSettings1(Settings settings)
        {
            if (!DebugTools.IsDeveloperPC(null))
                return;

            // String switches in C# compare case-sensitively, so each method matches only one
            // exact spelling of the machine name.
            switch (System.Environment.MachineName)
            {
                case "wksdev01":
                    settings.RotationMode = IMG_ROTATE.ROT_AUTO;
                    settings.Despeckle = true;
                    settings.DeskewMode = IMG_DESKEW.DSK_AUTO;
                    settings.Slope = 50;
                    break;
            }
        }

        public static void ManipulateSettings2(Settings settings)
        {
            if (!DebugTools.IsDeveloperPC(null))
                return;

            switch (System.Environment.MachineName)
            {
                case "WKSDEV01":
                    settings.RotationMode = IMG_ROTATE.ROT_AUTO;
                    settings.Despeckle = true;
                    settings.DeskewMode = IMG_DESKEW.DSK_AUTO;
                    settings.Slope = 50;
                    break;
            }
        }

        #endregion
    }
}
