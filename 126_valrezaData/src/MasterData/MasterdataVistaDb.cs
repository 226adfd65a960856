/*
 * Reads the same master data tables without LINQ to SQL. Each method obtains a Database from
 * DatabaseFactory for the application and path, runs SQL text built by concatenation, and maps
 * reader columns into the entity classes by hand. String arguments pass through EscapeSql before
 * they are placed between single quotes. Every column read follows one rule: a null or DBNull
 * value becomes an empty string, or 0 for the integer Type column. Single-row getters return the
 * first row read, or null when there is none; the list getters return an empty list when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using System.Data.Linq;
using valreza.AF.Common.Extensions;

namespace valreza.Data.MasterData
{
    /// <summary>
    /// Static and stateless; every call opens and disposes its own Database and reader.
    /// </summary>
    public static class MasterdataVistaDb
    {
        /// <summary>
        /// Doubles each single quote, so it's becomes it''s and the quote stays inside the literal.
        /// Null is passed back as null, and string concatenation then turns it into the empty
        /// literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static Validation GetValidation(string supplierRefId, string scriptPath, string application)
        {
            // DatabaseFactory.CreateDatabase takes application first and path second, the reverse
            // of this method's parameter order.
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from Validations where SupplierRefId = '" + EscapeSql(supplierRefId) + "'"))
                {
                    object obj = null;
                    // The loop returns during its first pass, so only the first matching row is
                    // used even if the supplier has several validations. Without ORDER BY, which
                    // row comes first is up to the engine.
                    while (reader.Read())
                    {
                        Validation validation = new Validation();
                        obj = reader["Fieldname"];
                        // The null and DBNull test maps empty database values to an empty string;
                        // the same pattern repeats for every column in this file.
                        validation.Fieldname = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        obj = reader["SupplierRefId"];
                        validation.SupplierRefId = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        obj = reader["Type"];
                        // Type is unboxed with a direct cast, so the column must hold a 32-bit
                        // integer; any other boxed numeric type throws InvalidCastException.
                        validation.Type = ((obj != null && obj.GetType() != typeof(DBNull)) ? (int)obj : 0);
                        obj = reader["Value"];
                        validation.Value = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        return validation;
                    }
                }
                // Reached only when the reader yielded no row.
                return null;
            }
        }

        public static Client GetClient(string clientId, string scriptPath, string application)
        {
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                // Only the first client row with this id is read; a null id becomes the filter
                // ClientId = ''.
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from Clients where ClientId = '" + EscapeSql(clientId) + "'"))
                {
                    object obj = null;
                    while (reader.Read())
                    {
                        Client client = new Client();
                        obj = reader["ClientId"];
                        client.ClientId = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        obj = reader["Name"];
                        client.Name = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        obj = reader["Street"];
                        client.Street = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        obj = reader["Zip"];
                        client.Zip = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        obj = reader["City"];
                        client.City = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        obj = reader["Country"];
                        client.Country = ((obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "");
                        return client;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Inside this namespace the qualified name resolves to the same Supplier type that
        /// GetSupplier uses unqualified.
        /// </summary>
        public static valreza.Data.MasterData.Supplier GetSupplierByRefId(string supplierRefId, string scriptPath, string application)
        {
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                object obj = null;

                // The database is already open at this point; returning inside the using block
                // still disposes it.
                if (String.IsNullOrEmpty(supplierRefId))
                {
                    return null;
                }

                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from Suppliers where SupplierRefId = '" + EscapeSql(supplierRefId) + "'"))
                {
                    // Copies the fourteen mapped columns of the first matching row, from
                    // SupplierRefId to AccountNo1, and returns at once.
                    while (reader.Read())
                    {
                        valreza.Data.MasterData.Supplier supplier = new valreza.Data.MasterData.Supplier();
                        obj = reader["SupplierRefId"];
                        supplier.SupplierRefId = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["Name"];
                        supplier.Name = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["Street"];
                        supplier.Street = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["Zip"];
                        supplier.Zip = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["City"];
                        supplier.City = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["Country"];
                        supplier.Country = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["Phone"];
                        supplier.Phone = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["Fax"];
                        supplier.Fax = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["EMail"];
                        supplier.EMail = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["Website"];
                        supplier.Website = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["VatId"];
                        supplier.VatId = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["TaxNo"];
                        supplier.TaxNo = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["BankCode1"];
                        supplier.BankCode1 = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        obj = reader["AccountNo1"];
                        supplier.AccountNo1 = (obj != null && obj.GetType() != typeof(DBNull))
                                ? obj.ToString()
                                : "";
                        return supplier;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves in two steps: the SupplierNumbers row for the client and supplier id gives a
        /// reference, which then selects the Suppliers row. For example, client C1 and supplier id
        /// 4711 find reference R, and the supplier whose SupplierRefId is R is returned.
        /// </summary>
        public static Supplier GetSupplier(string supplierId, string clientId, string scriptPath, string application)
        {
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                object obj = null;
                // Starts empty so that a missing number row and a row with a DBNull reference both
                // lead to the null return below.
                string supplierRefId = "";
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from SupplierNumbers where ClientId = '" + EscapeSql(clientId) + "' and SupplierId = '" + EscapeSql(supplierId) + "'"))
                {
                    while (reader.Read())
                    {
                        obj = reader["SupplierRefId"];
                        supplierRefId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        // Only the first number row is taken; the break leaves the loop without
                        // reading further rows.
                        break;
                    }
                }
                if (String.IsNullOrEmpty(supplierRefId))
                {
                    return null;
                }
                // The same Database serves the second query; the first reader has already been
                // disposed when its using block ended.
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from Suppliers where SupplierRefId = '" + EscapeSql(supplierRefId) + "'"))
                {
                    while (reader.Read())
                    {
                        Supplier supplier = new Supplier();
                        obj = reader["SupplierRefId"];
                        supplier.SupplierRefId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Name"];
                        supplier.Name = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Street"];
                        supplier.Street = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Zip"];
                        supplier.Zip = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["City"];
                        supplier.City = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Country"];
                        supplier.Country = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Phone"];
                        supplier.Phone = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Fax"];
                        supplier.Fax = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["EMail"];
                        supplier.EMail = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Website"];
                        supplier.Website = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["VatId"];
                        supplier.VatId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["TaxNo"];
                        supplier.TaxNo = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["BankCode1"];
                        supplier.BankCode1 = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["AccountNo1"];
                        supplier.AccountNo1 = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        return supplier;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns every validation of one type across all suppliers. With type 1 this includes the
        /// InvoiceNo masks that MasterdataSqlCe.AddInvoiceNumberMask stores.
        /// </summary>
        public static List<Validation> GetValidations(string scriptPath, string application, int type)
        {
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                List<Validation> validations = new List<Validation>();
                object obj = null;
                // The integer is formatted into a quoted literal, so type 1 produces the filter
                // Type='1'.
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from Validations where Type='" + type.ToString() + "'"))
                {
                    while (reader.Read())
                    {
                        Validation validation = new Validation();
                        obj = reader["Fieldname"];
                        validation.Fieldname = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["SupplierRefId"];
                        validation.SupplierRefId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["Type"];
                        validation.Type = (obj != null && obj.GetType() != typeof(DBNull)) ? (int)obj : 0;
                        obj = reader["Value"];
                        validation.Value = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        validations.Add(validation);
                    }
                }
                // The result is an empty list, not null, when no row has this type.
                return validations;
            }
        }

        /// <summary>
        /// Reads the whole SupplierNumbers table with no filter, producing one object per row.
        /// </summary>
        public static List<SupplierNumber> GetSupplierNumbers(string scriptPath, string application)
        {
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                object obj = null;
                List<SupplierNumber> numbers = new List<SupplierNumber>();
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from SupplierNumbers"))
                {
                    while (reader.Read())
                    {
                        SupplierNumber number = new SupplierNumber();
                        obj = reader["ClientId"];
                        number.ClientId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["SupplierRefId"];
                        number.SupplierRefId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["SupplierId"];
                        number.SupplierId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        numbers.Add(number);
                    }
                }
                return numbers;
            }
        }

        /// <summary>
        /// Reader-based counterpart of MasterdataSqlCe.GetSupplierNumberByRefId: it returns the
        /// first match instead of throwing on duplicates, and null when there is none.
        /// </summary>
        public static SupplierNumber GetSupplierNumberByRefId(string supplierRefId, string clientId, string scriptPath, string application)
        {
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                object obj = null;
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from SupplierNumbers where ClientId = '" + EscapeSql(clientId) + "' and SupplierRefId = '" + EscapeSql(supplierRefId) + "'"))
                {
                    while (reader.Read())
                    {
                        SupplierNumber number = new SupplierNumber();
                        obj = reader["ClientId"];
                        number.ClientId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["SupplierRefId"];
                        number.SupplierRefId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["SupplierId"];
                        number.SupplierId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        return number;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Reader-based counterpart of MasterdataSqlCe.GetSupplierNumber, keyed on ClientId and
        /// SupplierId. The first matching row wins, and the result is null when nothing matches.
        /// </summary>
        public static SupplierNumber GetSupplierNumber(string supplierId, string clientId, string scriptPath, string application)
        {
            using (Database databaseVistaDB = DatabaseFactory.CreateDatabase(application, scriptPath))
            {
                object obj = null;
                using (IDataReader reader = databaseVistaDB.ExecuteReader("Select * from SupplierNumbers where ClientId = '" + EscapeSql(clientId) + "' and SupplierId = '" + EscapeSql(supplierId) + "'"))
                {
                    while (reader.Read())
                    {
                        SupplierNumber number = new SupplierNumber();
                        obj = reader["ClientId"];
                        number.ClientId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["SupplierRefId"];
                        number.SupplierRefId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        obj = reader["SupplierId"];
                        number.SupplierId = (obj != null && obj.GetType() != typeof(DBNull)) ? obj.ToString() : "";
                        return number;
                    }
                }
                return null;
            }
        }
    }
}
