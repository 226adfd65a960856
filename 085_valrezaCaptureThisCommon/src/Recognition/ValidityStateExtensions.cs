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
            // translation is found.
            var name = validityState.ToString();
            var type = typeof(ValidityState);

            return DisplayNameAttributeHelper.GetTranslatedName(type, name);
        }
    }
}
