/*
 * Configuration of an LDAP datasource: server, port, SSL and certificate switches, auth type,
 * protocol version, bind credentials, and the import rows.
 */
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport.Model
{
    public class LdapDatasourceImportModel : IDatasourceImportModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string ServerName { get; set; }
        public int ServerPort { get; set; }
        public bool UseSSL { get; set; }
        public string AuthType { get; set; }
        public int ProtocolVersion { get; set; }
        public bool TrustAllCertificates { get; set; }
        public string BindDn { get; set; }
        public string BindPassword { get; set; }
        public IList<BaseDatasourceRowImportModel> DatasourceRows { get; set; } = new List<BaseDatasourceRowImportModel>();

        /// <summary>
        /// Links the row to this datasource and appends it. This method takes only LDAP row models.
        /// </summary>
        public void Add(LdapDatasourceRowImportModel row)
        {
            row.DataSource = this;
            DatasourceRows.Add(row);
        }
    }
}
