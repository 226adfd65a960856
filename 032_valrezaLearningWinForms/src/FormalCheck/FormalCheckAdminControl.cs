using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;

namespace valreza.Learning.WinForms.FormalCheck
{
    /// <summary>
    /// The admin tab of the formal check (the invoice's formal requirements); the profile editor
    /// adds it when the task "Formale Prüfung" is on.
    /// </summary>
    [Programmability("Formale Prüfung Einstellungen")]
    public class FormalCheckAdminControl : CustomSettingsAdminTab
    {
        public FormalCheckAdminControl()
            : base("Formale Prüfung",
                (ProfileCustomSettingConstants.FormalCheckEnabled, "Formale Prüfung durchführen", true))
        {
        }
    }
}
