/*
 * Handler signature and event data carrying the SplitThisProfileSettings value handed to the
 * constructor, exposed unchanged through Profile.
 */
namespace valreza.BarcodeRecognizer
{
    public delegate void ProfileSavedEventHandler(object sender, ProfileSavedEventArgs e);

    public class ProfileSavedEventArgs : System.EventArgs
    {
        public ProfileSavedEventArgs(valreza.BarcodeRecognition.NewProfile.SplitThisProfileSettings profile)
        {
            Profile = profile;
        }

        public valreza.BarcodeRecognition.NewProfile.SplitThisProfileSettings Profile { get; private set; }
    }
}
