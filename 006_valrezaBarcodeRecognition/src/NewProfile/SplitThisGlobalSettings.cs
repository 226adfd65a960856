/*
 * Settings type with no members of its own; IsValid has no setter, so it stays false.
 */
namespace valreza.BarcodeRecognition.NewProfile
{
    public class SplitThisGlobalSettings : SplitThisAbstractSettings
    {
        public override bool IsValid { get; }

        // ctor
        public SplitThisGlobalSettings()
        {
        }
    }
}
