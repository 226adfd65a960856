/*
 * Tests the data layer against throwaway SQL Server Compact files and a local port where nothing
 * listens. NewSqlCeFactory gives each test its own database with an Items table. ItemRepository
 * writes to that table through whatever connection its unit of work holds. CountItems reads the
 * result back over a fresh connection, so a count shows what actually reached the file after the
 * unit ended. The NHibernate and unreachable-server tests need no server: they only check
 * configuration, that failures surface as SqlException, and that the password is masked. A test
 * that sets the static UnitOfWorkFactory.DisableTransactions must reset it, because every test
 * shares it.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NHibernate;
using NHibernate.Engine;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using Xunit;

namespace valreza.AF.Data.Tests
{
    public class UnitOfWorkTests
    {
        [Fact]
        public void PasswordIsMaskedInConnectionString()
        {
            // The mask keeps the length: "geheim" has six characters, so six asterisks replace it;
            // with a space inside, "ge heim" gives seven.
            Assert.Equal("Server=db;User Id=sa;Password=******;", ConnectionStringPasswordReplace.ReplacePassword("Server=db;User Id=sa;Password=geheim;"));
            // A string without a Password key comes back unchanged.
            Assert.Equal("Server=db", ConnectionStringPasswordReplace.ReplacePassword("Server=db"));
            Assert.Equal("Server=db;Password=*******;", ConnectionStringPasswordReplace.ReplacePassword("Server=db;Password=ge heim;"));
        }

        /// <summary>A port of this machine that was free a moment ago: nothing answers there.</summary>
        private static string ClosedServerConnectionString()
        {
            // Port 0 lets the system pick a free port; stopping the listener right away leaves
            // that port closed, so a connect attempt is refused instead of reaching a database.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Connect Timeout=3 keeps the failing tests short; the password is the one the masking
            // test later looks for in the error message.
            return "Data Source=127.0.0.1," + port + ";Initial Catalog=valreza;User Id=sa;Password=geheim;Connect Timeout=3";
        }

        private static SqlCeDBConnection NewSqlCeFactory()
        {
            var factory = new SqlCeDBConnection();
            // A random file name in the temp folder gives every call a new, empty database, so the
            // counts of one test never include rows of another.
            factory.Setup("Data Source=" + Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sdf"));
            using (var connection = factory.Create())
            {
                connection.Open();
                using (var command = "CREATE TABLE Items (Name NVARCHAR(100))".GetCommand(connection))
                    command.ExecuteNonQuery();
            }
            return factory;
        }

        /// <summary>
        /// Opens its own connection, apart from any unit of work, so it sees only what was written
        /// and not rolled back. The unboxing cast requires ExecuteScalar to return a boxed long.
        /// </summary>
        private static long CountItems(IDBConnectionFactory factory)
        {
            using (var connection = factory.Create())
            {
                connection.Open();
                using (var command = "select count(*) from Items".GetCommand(connection))
                    return (long)command.ExecuteScalar();
            }
        }

        public class ItemRepository : RepositoryBase
        {
            public ItemRepository(IUnitOfWork unitOfWork) : base(unitOfWork) { }

            public void Add(string name)
            {
                using (var command = "insert into Items (Name) values (@name)".GetCommand(DBConnection))
                {
                    // The parameter is built for the provider of the underlying connection, so the
                    // same repository code runs against SQL CE here.
                    command.Parameters.Add(Database.GetDbParameter("name", name, DBConnection.Connection));
                    command.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void UnitOfWorkWithoutTransactionWritesAtOnceAndReleasesItsConnection()
        {
            var factory = NewSqlCeFactory();
            var repositoryFactory = new RepositoryFactory();
            // Transactions are only used when DisableTransactions is explicitly false.
            var uow = new UnitOfWorkFactory(factory).Create(UnitOfWorkType.Transaction).Begin();
            Assert.IsType<UnitOfWorkWithoutTransaction>(uow);
            repositoryFactory.Get<ItemRepository>(uow).Add("a");
            // Kept before Dispose so the test can check afterwards that disposing closed it.
            var connection = ((UnitOfWorkBase)uow).Connection;
            uow.Dispose();

            // Without a transaction there is nothing to undo: WasRolledBack is set on disposal,
            // yet the row written before stays, as the count of one shows.
            Assert.True(uow.WasRolledBack);
            Assert.False(connection.IsOpen);
            Assert.Equal(1L, CountItems(factory));
            // A disposed unit no longer hands out repositories.
            Assert.Throws<ArgumentException>(() => repositoryFactory.Get<ItemRepository>(uow));
            // A web unit of work has no database connection to write through.
            Assert.Throws<NotSupportedException>(() => repositoryFactory.Get<ItemRepository>(new UnitOfWorkForWeb()).Add("b"));
        }

        [Fact]
        public void UnitOfWorkWithTransactionCommitsOrRollsBackItsWrite()
        {
            var factory = NewSqlCeFactory();
            var repositoryFactory = new RepositoryFactory();
            // The finally block puts this static flag back to null, so tests running later still
            // get units without a transaction.
            UnitOfWorkFactory.DisableTransactions = false;
            try
            {
                using (var uow = new UnitOfWorkFactory(factory).Create(UnitOfWorkType.Transaction).Begin())
                {
                    repositoryFactory.Get<ItemRepository>(uow).Add("committed");
                    // Only this write is committed; the count of 1 afterwards proves that the
                    // second unit's write was undone.
                    uow.Commit();
                }
                // Not committed: disposing the unit rolls the write back.
                using (var uow = new UnitOfWorkFactory(factory).Create(UnitOfWorkType.Transaction).Begin())
                {
                    repositoryFactory.Get<ItemRepository>(uow).Add("rolled back");
                }
            }
            finally
            {
                UnitOfWorkFactory.DisableTransactions = null;
            }
            Assert.Equal(1L, CountItems(factory));
        }

        [Fact]
        public void LastChangeOnForEntityChangedSeesAnEditSavedByAnotherUser()
        {
            var factory = NewSqlCeFactory();
            using (var uow = new UnitOfWorkFactory(factory).Create().Begin())
            {
                var repository = new RepositoryFactory().Get<ItemRepository>(uow);
                // Table and row are created through the repository's own connection inside the
                // open unit, so LastChangeOnForEntityChanged reads them on that connection.
                using (var command = "CREATE TABLE Profiles (Id INT, LastChangeOn DATETIME)".GetCommand(repository.DBConnection))
                    command.ExecuteNonQuery();
                using (var command = "insert into Profiles (Id, LastChangeOn) values (1, @d)".GetCommand(repository.DBConnection))
                {
                    command.Parameters.Add(Database.GetDbParameter("d", new DateTime(2024, 5, 2), repository.DBConnection.Connection));
                    command.ExecuteNonQuery();
                }

                // The stored timestamp is one day later than the one passed, so the entity counts
                // as changed; passing the stored value itself gives false.
                Assert.True(repository.LastChangeOnForEntityChanged("Profiles", 1, new DateTime(2024, 5, 1)));
                Assert.False(repository.LastChangeOnForEntityChanged("Profiles", 1, new DateTime(2024, 5, 2)));
            }
        }

        [Fact]
        public void NHibernateSessionFactoryIsConfiguredFromAppConfigAndFailsOnlyAtTheServer()
        {
            // A static setting; the session factory built from it and the app configuration
            // contacts the server only when a query runs.
            NHibernateHelper.ConnectionString = ClosedServerConnectionString();
            // The script is only written, nothing is sent to the server.
            Assert.NotNull(NHibernateHelper.SchemaExport());
            using (var session = NHibernateHelper.OpenSession())
            {
                Assert.Equal(FlushMode.Commit, session.FlushMode);
                Assert.IsType<global::NHibernate.Dialect.MsSql2008Dialect>(((ISessionFactoryImplementor)session.SessionFactory).Dialect);
                var ex = Record.Exception(() => session.CreateSQLQuery("select 1").List());
                // The SqlException may arrive directly or wrapped as the inner exception, so both
                // are accepted.
                Assert.IsType<SqlException>(ex as SqlException ?? ex?.InnerException);
            }
        }

        [Fact]
        public void UnreachableServerFailsWithMaskedPassword()
        {
            var factory = new DBConnectionFactory().Setup(ClosedServerConnectionString());
            // The connection is already tried while the unit of work is created. The failure comes
            // as OperationCanceledException carrying the connection string, with the password
            // replaced by asterisks.
            var ex = Assert.Throws<OperationCanceledException>(() => new UnitOfWorkFactory(factory).Create());
            Assert.DoesNotContain("geheim", ex.Message);
            Assert.Contains("Password=******", ex.Message);
        }
    }
}
