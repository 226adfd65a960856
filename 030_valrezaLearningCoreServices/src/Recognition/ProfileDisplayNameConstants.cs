namespace valreza.Learning.Core.Services.Recognition
{
    /// <summary>
    /// Parts of profile display names that switch on a profile's own defaults (as 046's updater names them).
    /// </summary>
    public static class ProfileDisplayNameConstants
    {
        public const string Because_Software = "Because Software";
    }
}
