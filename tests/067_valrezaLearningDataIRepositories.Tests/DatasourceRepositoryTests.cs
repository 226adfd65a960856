/*
 * Tests the learning data-source repository against throwaway SQL CE files. Each database is a new
 * .sdf file in the temp folder, built by creating tables and inserting rows, and is then read
 * through DatasourceRepository inside a transaction unit of work. LDAP sources are read with their
 * search rows and field mappings, with the string columns AuthType and SearchScope parsed into
 * enum values. SQL sources are read with their difference-sync settings.
 */
using System;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using valreza.AF.Data.Tests;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.IRepositories;
using Xunit;

namespace valreza.Learning.Data.IRepositories.Tests
{
    public class DatasourceRepositoryTests
    {
        /// <summary>A learning database holding one LDAP source with one search row and two field mappings.</summary>
        private static SqlCeDBConnection NewDatabase(string searchScope)
        {
            var factory = new SqlCeDBConnection();
            // A random file name gives each call a fresh database.
            factory.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = factory.Create())
            {
                connection.Open();
                // Tables come before rows. The row's SearchScope comes from the @searchScope
                // parameter, and mapping 3 points at row 8, which does not exist, so only two
                // mappings belong to row 7.
                foreach (var sql in new[]
                {
                    "CREATE TABLE LdapDatasources (Id INT, Title NVARCHAR(100), ServerName NVARCHAR(100), ServerPort INT, UseSSL BIT, AuthType NVARCHAR(20), ProtocolVersion INT, TrustAllCertificates BIT, BindDn NVARCHAR(100), BindPassword NVARCHAR(100))",
                    "CREATE TABLE LdapDatasourceRows (Id INT, ObjectId NVARCHAR(40), LdapDatasourceId INT, FieldName NVARCHAR(100), IsActive BIT, BaseDn NVARCHAR(100), LdapFilter NVARCHAR(100), SearchScope NVARCHAR(20))",
                    "CREATE TABLE LdapFieldMappingConfigurations (Id INT, LdapDatasourceRowId INT, FieldName NVARCHAR(100), Value NVARCHAR(100))",
                    "INSERT INTO LdapDatasources VALUES (4, 'Verzeichnis', 'ldap.local', 636, 1, 'Negotiate', 3, 0, 'cn=reader', 'pw')",
                    "INSERT INTO LdapDatasourceRows VALUES (7, NULL, 4, 'Employees', 1, 'ou=staff', '(objectClass=person)', @searchScope)",
                    "INSERT INTO LdapFieldMappingConfigurations VALUES (1, 7, 'Name', 'cn')",
                    "INSERT INTO LdapFieldMappingConfigurations VALUES (2, 7, 'Mail', 'mail')",
                    "INSERT INTO LdapFieldMappingConfigurations VALUES (3, 8, 'Other', 'x')",
                })
                {
                    using (var command = sql.GetCommand(connection))
                    {
                        // Every statement gets the searchScope parameter, though only the row
                        // insert uses it.
                        command.Parameters.Add(Database.GetDbParameter("searchScope", searchScope, connection.Connection));
                        command.ExecuteNonQuery();
                    }
                }
            }
            // The connection used for setup is disposed here; the factory is returned so that the
            // unit of work can open its own connection.
            return factory;
        }

        [Fact]
        public void LdapSourceIsReadWithItsSearchRowsAndTheirFieldMappings()
        {
            // "Subtree" is a valid SearchScope name.
            using (var uow = new UnitOfWorkFactory(NewDatabase("Subtree")).Create(UnitOfWorkType.Transaction).Begin())
            {
                IDatasourceRepository repository = new DatasourceRepository(uow);

                var source = repository.GetAllLdapDatasources().Single();

                Assert.Equal("ldap.local", source.ServerName);
                // The stored string "Negotiate" comes back as AuthType.Negotiate.
                Assert.Equal(AuthType.Negotiate, source.AuthType);
                var row = source.LdapDatasourceRows.Single();
                Assert.Equal("Employees", row.FieldName);
                Assert.Equal(SearchScope.Subtree, row.SearchScope);
                // Only the two mappings of row 7 are attached, in the order they were inserted.
                Assert.Equal(new[] { "Name=cn", "Mail=mail" }, row.LdapFieldMappingConfigurations.Select(m => m.FieldName + "=" + m.Value));
            }
        }

        [Fact]
        public void UnknownSearchScopeFailsTheWholeSourceAndNonPositiveIdsAreRefused()
        {
            // "Everything" is not a SearchScope name, so reading source 4 throws ArgumentException
            // for the whole source.
            using (var uow = new UnitOfWorkFactory(NewDatabase("Everything")).Create(UnitOfWorkType.Transaction).Begin())
            {
                IDatasourceRepository repository = new DatasourceRepository(uow);

                Assert.Throws<ArgumentException>(() => repository.GetLdapDatasource(4));
                // Id 0 is refused with ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => repository.DeleteLdapDatasource(0));
            }
        }

        [Fact]
        public void SqlSourceIsReadWithItsDifferenceSyncSettings()
        {
            var factory = new SqlCeDBConnection();
            factory.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = factory.Create())
            {
                connection.Open();
                // SqlDatasourceRows stays empty but must exist for the read to work; no parameter
                // is needed here.
                foreach (var sql in new[]
                {
                    "CREATE TABLE SqlDatasources (Id INT, Title NVARCHAR(100), ConnectionString NVARCHAR(200), TablePrefix NVARCHAR(20), TableSuffix NVARCHAR(20), CommandTimeoutInSeconds INT, EnableDifferenceSync BIT, DifferenceSyncOffsetInMinutes INT, DifferenceSyncAdjustmentInMinutes INT)",
                    "CREATE TABLE SqlDatasourceRows (Id INT, SqlDatasourceId INT)",
                    "INSERT INTO SqlDatasources VALUES (5, 'ERP', 'Data Source=erp', 'dbo.', '', 60, 1, 10, 15)",
                })
                {
                    using (var command = sql.GetCommand(connection)) command.ExecuteNonQuery();
                }
            }

            using (var uow = new UnitOfWorkFactory(factory).Create(UnitOfWorkType.Transaction).Begin())
            {
                IDatasourceRepository repository = new DatasourceRepository(uow);

                var source = repository.GetSqlDatasource(5);

                // 10 and 15 are the last two values of the insert.
                Assert.Equal(10, source.DifferenceSyncOffsetInMinutes);
                Assert.Equal(15, source.DifferenceSyncAdjustmentInMinutes);
            }
        }
    }
}
