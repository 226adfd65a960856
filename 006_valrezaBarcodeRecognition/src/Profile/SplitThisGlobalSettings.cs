/*
 * A settings subclass that adds nothing; its get-only IsValid is never assigned, so it stays
 * false.
 */
using valreza.BarcodeRecognition.Profiles;

namespace valreza.BarcodeRecognition.Profile
{
    public class SplitThisGlobalSettings : SplitThisAbstractSettings
    {
        public override bool IsValid { get; }
        public SplitThisGlobalSettings() {
        }
    }
}
