/*
 * Finds the database connection string, decrypts its password and hands the result to the
 * IoC-resolved IDBConnectionFactory and to NHibernateHelper. The command line's LearningDB value
 * wins when it is not blank; otherwise the DataBases default is used.
 */
using System;
using System.Data.SqlClient;
using System.Management;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Security;
using valreza.AF.Common.Tools;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using Ninject;

namespace valreza.CaptureThis.Common
{
    public static class IDBConnectionFactoryInitializer
    {
        public static string Setup()
        {
            var connectionString = GetConnectionString();
            var connectionFactory = IoC_Kernel.Kernel.Instance.Get<IDBConnectionFactory>();
            // The factory and NHibernateHelper both receive the same decrypted string, so both
            // point at the same database.
            connectionFactory.Setup(connectionString);

            NHibernateHelper.ConnectionString = connectionString;

            return connectionString;
        }

        public static string GetConnectionString()
        {
            string[] args = Environment.GetCommandLineArgs();

            var parser = new LearningArgumentParser(args);

            string connectionString = GetCaptureThisDatabaseConnectionString(parser);

            return connectionString;
        }

        public static string GetCaptureThisDatabaseConnectionString(LearningArgumentParser parser)
        {
            string connectionString;
            if (parser != null && !String.IsNullOrWhiteSpace(parser.LearningDB))
            {
                connectionString = parser.LearningDB;
            }
            else
            {
                connectionString = DataBases.GetConnectionString();
            }

            connectionString = DecryptConnectionString(connectionString);
            
            // The string is printed only in an interactive session, and then with the password
            // replaced.
            if(Environment.UserInteractive)
                Console.WriteLine("use ConnectionString: '{0}'", ConnectionStringPasswordReplace.ReplacePassword(connectionString));

            return connectionString;
        }

        /// <summary>
        /// Only the Password part is decrypted. SqlConnectionStringBuilder then rebuilds the whole
        /// string, so keyword spelling and order may differ from the input, and a malformed string
        /// throws ArgumentException.
        /// </summary>
        public static string DecryptConnectionString(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            var password = builder.Password;
            builder.Password = new SqlEncryption().DecryptPasswordForSql(password);
            connectionString = builder.ConnectionString;
            return connectionString;
        }
    }
}
