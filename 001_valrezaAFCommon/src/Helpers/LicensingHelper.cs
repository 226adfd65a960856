namespace valreza.AF.Common.Helpers
{
    /// <summary>
    /// Lizenzierung aus Sicht dieses Basis-Teils. Die Ausnahmen für benannte Rechner liegen in
    /// valreza.Learning.Core.Services.Licensing.LicensingHelper, das von hier aus nicht erreichbar
    /// ist; hier bleibt die Lizenzierung immer in Kraft.
    /// </summary>
    public static class LicensingHelper
    {
        public static bool UseLicensing()
        {
            return true;
        }
    }
}
