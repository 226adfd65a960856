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
        ScriptDatabase = ScriptDB,
        // used by the recognition engine (106): the master data of a script in SQL Server Compact
        SqlCe = Masterdata
    }
}
