/*
 * Lists three external data source kinds, SQL, CSV and LDAP, valued zero to two.
 */
namespace valreza.Learning.WinForms.CommonDataSync
{
    public enum ExternalDataSourceType
    {
        SqlDataSource,
        CsvDataSource,
        LdapDataSource
    }
}
