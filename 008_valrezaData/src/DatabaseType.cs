namespace valreza.Data
{
    /// <summary>
    /// What a database file made by DatabaseFactory holds; it decides the file name and the creation script.
    /// </summary>
    public enum DatabaseType
    {
        Generic,
        Logging,
        Masterdata,
        ScriptDB,
        ScriptDatabase = ScriptDB
    }
}
