namespace valreza.Workflow.Core.Stations
{
    /// <summary>
    /// Keys of a station's profile configuration (ProfileConfigs) that the stations read.
    /// </summary>
    public static class SharedAutoStationAsAService_Keys
    {
        public const string ManagerDbConnectionString = "ManagerDbConnectionString";
    }
}
