namespace valreza.CaptureThis.Common.Profiles
{
    /// <summary>
    /// Namen der Standardprofile in Großbuchstaben (verglichen mit dem Profilnamen in ToUpper()).
    /// </summary>
    public static class ProfileNameConstants
    {
        public const string BUCHHALTUNG = "BUCHHALTUNG";
        public const string POSTVERTEILER = "POSTVERTEILER";
        // used by the recognition engine (106)
        public const string ZAHLUNGSAVIS = "ZAHLUNGSAVIS";
        // used by the version updater (046)
        public const string DRASANOR = "DRASANOR";
    }
}
