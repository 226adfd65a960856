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
        SQLServer = MsSql
    }
}
