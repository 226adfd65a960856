using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Maps ValidityState members to translated display names.
    /// </summary>
    public static class ValidityStateExtensions
    {
        public static string GetDisplayName(this ValidityState validityState)
        {
            // The enum member name is the lookup key, so renaming a member changes which
            // translation is found. GetName gives one member of a value that several names share,
            // where Mono's ToString lists them all.
            var name = System.Enum.GetName(typeof(ValidityState), validityState) ?? validityState.ToString();
            var type = typeof(ValidityState);

            return DisplayNameAttributeHelper.GetTranslatedName(type, name);
        }
    }
}
