/*
 * Runs the client email, client, email trust, completion field behaviour and non-query
 * repositories against a fresh learning database per test, created with just the tables each test
 * needs. The reads that check the results go through the same unit of work as the writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using valreza.AF.Data.Tests;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Data.Repositories.Addresses.Clients;
using valreza.Learning.Data.Repositories.Completion;
using valreza.Learning.Data.Repositories.Email;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using Xunit;

namespace valreza.Learning.Data.Repositories.Tests
{
    /// <summary>Repositories on the SQL Server Compact stand-in, as in SqlRepositoriesTests.</summary>
    public class ClientEmailAndStatementRepositoriesTests
    {
        /// <summary>
        /// Uses the unit of work's own connection, so the query sees rows written in its still-open
        /// transaction. The cast expects a UnitOfWorkBase.
        /// </summary>
        private static object Scalar(IUnitOfWork uow, string sql)
        {
            using (var command = sql.GetCommand(((UnitOfWorkBase)uow).Connection))
                return command.ExecuteScalar();
        }

        [Fact]
        public void EmailConfigurationsAndSuppliersOfEveryClientAreFound()
        {
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE ClientEmailConfigurations (Id INTEGER PRIMARY KEY AUTOINCREMENT, ClientId INT, Data BLOB)",
                "CREATE TABLE AddressMappings (ClientId INT, SupplierId INT)", "INSERT INTO AddressMappings VALUES (7, 3)"))
            {
                var emails = new ClientEmailRepository(uow);
                emails.Save(new List<IEmailConfiguration> { new SqlRepositoriesTests.MailboxConfiguration { Name = "A" } }, 7);
                // Saved for another client (8 instead of 7). List returns the configurations of
                // all clients, hence two.
                emails.Save(new List<IEmailConfiguration> { new SqlRepositoriesTests.MailboxConfiguration { Name = "B" } }, 8);
                Assert.Equal(2, emails.List().Count);

                var clients = new ClientRepository(uow);
                // The mapping row pairs client 7 with supplier 3, so the call takes the supplier
                // first and the client second, and only client 7 answers true.
                Assert.True(clients.IsSupplierAttachedToClient(3, 7));
                Assert.False(clients.IsSupplierAttachedToClient(3, 8));
            }
        }

        [Fact]
        public void AddressesLandOnTheListTheyAreAddedTo()
        {
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE EmailFilter (Local NVARCHAR(64), Domain NVARCHAR(64), Tld NVARCHAR(16), IsWhitelisted BIT, IsBlacklisted BIT)"))
            {
                var repository = new EmailTrustRepository(uow);
                repository.AddAddressToWhitelist(new EmailAddress { Local = "rechnung", Domain = "example", Tld = "org" });
                repository.AddAddressToBlacklist(new EmailAddress { Local = "spam", Domain = "example", Tld = "org" });

                // Each add sets its own flag and leaves the other at 0, and these queries require
                // exactly that combination.
                Assert.Equal("rechnung", Scalar(uow, "SELECT Local FROM EmailFilter WHERE IsWhitelisted=1 AND IsBlacklisted=0"));
                Assert.Equal("spam", Scalar(uow, "SELECT Local FROM EmailFilter WHERE IsBlacklisted=1 AND IsWhitelisted=0"));
            }
        }

        [Fact]
        public void BehaviourOfAHeadFieldWithoutTableIsDeleted()
        {
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE CompletionFieldBehaviourSettings (Id INTEGER PRIMARY KEY AUTOINCREMENT, FieldId INT, TableId INT, Data BLOB, LastChangeOn DATETIME)"))
            {
                var repository = new CompletionFieldBehaviorRepository(uow);
                repository.InsertSettingContainer(new DoctypeDisplaySettingContainer { FieldId = 5 });

                // No table id is given (null), and the single row inserted for field 5 is the one
                // row deleted.
                Assert.Equal(1, repository.DeleteSettingContainer(5, null));
            }
        }

        [Fact]
        public void StatementTextKeepsTheLettersGoInsideWordsAndValues()
        {
            using (var uow = SqlRepositoriesTests.NewLearningDatabase("CREATE TABLE Suppliers (Name NVARCHAR(50))"))
            {
                // The statement ends with a line holding only GO. The GO at the start of the value
                // GOLDBACH must stay part of the text, as the read below checks.
                new DatabaseNonQueryRepository(uow).ExecuteNonQueryWithRetry("INSERT INTO Suppliers (Name) VALUES ('GOLDBACH')\nGO");

                Assert.Equal("GOLDBACH", Scalar(uow, "SELECT Name FROM Suppliers"));
            }
        }
    }
}
