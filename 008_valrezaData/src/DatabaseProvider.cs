namespace valreza.Data
{
    /// <summary>
    /// The engines DatabaseFactory can connect to. valreza_Database_Engine is the name the script database
    /// uses for the embedded VistaDB engine; SqlServer is the name the connection controls use for MsSql.
    /// </summary>
    public enum DatabaseProvider
    {
        SqlCompactEdition,
        VistaDB,
        MsSql,
        Oracle,
        Odbc,
        valreza_Database_Engine = VistaDB,
        SqlServer = MsSql,
        // used by the QA (037)
        SQLServer = MsSql,
        // used by the recognition engine (106): the script master data in SQL Server Compact (all versions), Access and SQLite
        SqlServerCeDotNet35 = SqlCompactEdition,
        SqlServerCe40 = SqlCompactEdition,
        MicrosoftSqlCe = SqlCompactEdition,
        MsAccess = 5,
        SqlLite = 6
    }
}
