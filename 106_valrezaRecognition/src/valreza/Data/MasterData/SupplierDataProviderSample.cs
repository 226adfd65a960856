/*
 * Reads supplier master data and per-supplier validation rules from an SQL Server Compact
 * "invoice" database, with ScriptPath read on every call. GetData maps each Suppliers row to a
 * Sender. The three GetValidation overloads query the Validations table by SupplierRefId,
 * optionally narrowed by Type and Fieldname, and map each row to a ValidationData. Each call opens
 * and disposes its own database and reader before returning a fully built list. String inputs
 * reach the SQL text through EscapeSqlLiteral.
 */
using System;
using System.Collections.Generic;
using valreza.Data.MasterData.Contracts;
using valreza.Data;
using valreza.CaptureThis.Common.Addresses;

namespace valreza.Data.MasterData
{
    /// <summary>
    /// Serialization carries only the ScriptPath value; no database object is held between calls.
    /// </summary>
    [Serializable]
    public class SupplierDataProviderSample : IMasterDataProvider<Sender>
    {
        private string scriptPath;

        public string ScriptPath
        {
            get { return scriptPath; }
            set { scriptPath = value; }
        }

        #region IMasterDataProvider<Sender> Members


        /// <summary>
        /// The whole list is built inside the using blocks, so the returned sequence stays usable
        /// after the connection and reader are disposed. An empty Suppliers table yields an empty
        /// list.
        /// </summary>
        public IEnumerable<Sender> GetData()
        {
            List<Sender> list = new List<Sender>();
            using (var db = DatabaseFactory.CreateDatabase("invoice", this.ScriptPath, DatabaseType.SqlCe, DatabaseProvider.SqlServerCe40))
            using (var reader = db.ExecuteReader("Select * from Suppliers"))
            {


                Sender sender;
                object o = null;


                // One Sender per row, in the order the reader returns them, with no de-duplication
                // by SupplierRefId.
                while (reader.Read())
                {
                    sender = new Sender();

                    o = reader["SupplierRefId"];
                    // A missing value or SQL NULL becomes an empty string rather than null; for
                    // example, a NULL Fax column gives Fax = "". The same rule holds for every
                    // string column below.
                    sender.SupplierRefId = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Name"];
                    sender.Name = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Street"];
                    sender.Street = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Zip"];
                    sender.Zip = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["City"];
                    sender.City = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Country"];
                    sender.Country = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Phone"];
                    sender.Phone = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Fax"];
                    sender.Fax = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["EMail"];
                    sender.Email = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Website"];
                    sender.Website = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["VatId"];
                    sender.VatId = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["TaxNo"];
                    sender.TaxNo = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    // Only the first bank columns, BankCode1 and AccountNo1, are mapped onto the
                    // Sender.
                    o = reader["BankCode1"];
                    sender.BankCode = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["AccountNo1"];
                    sender.AccountNo = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    list.Add(sender);
                }

            }




            return list;


        }

        /// <summary>
        /// Narrowest of the three lookups: rows must match the field name, the type and the
        /// supplier of data. A null data throws when its SupplierRefId is read.
        /// </summary>
        public IEnumerable<ValidationData> GetValidation(Sender data, int type, string fieldName)
        {
            List<ValidationData> list = new List<ValidationData>();
            // type is embedded as quoted text, so 3 becomes Type='3'. A null fieldName or
            // SupplierRefId stays null after escaping and concatenates as empty text, giving ''.
            using (var db = DatabaseFactory.CreateDatabase("invoice", this.ScriptPath, DatabaseType.SqlCe, DatabaseProvider.SqlServerCe40))
            using (var reader = db.ExecuteReader("Select * from Validations where Fieldname ='" + EscapeSqlLiteral(fieldName) + "' and Type='" + type.ToString() + "' and SupplierRefId = '" + EscapeSqlLiteral(data.SupplierRefId) + "'"))
            {


                ValidationData validationData;
                object o = null;


                while (reader.Read())
                {
                    validationData = new ValidationData();



                    o = reader["Fieldname"];
                    validationData.FieldName = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Value"];
                    validationData.Value = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Type"];
                    // The (int) unboxing succeeds only when the column value is a boxed int; SQL
                    // NULL maps to 0.
                    validationData.ValidationType = o != null && o.GetType() != typeof(DBNull) ? (int)o : 0;

                    list.Add(validationData);
                }

            }




            return list;

        }

        /// <summary>
        /// Same mapping as the field-name overload, but returns the rules of the given type for
        /// every field of the supplier.
        /// </summary>
        public IEnumerable<ValidationData> GetValidation(Sender data, int type)
        {
            List<ValidationData> list = new List<ValidationData>();
            using (var db = DatabaseFactory.CreateDatabase("invoice", this.ScriptPath, DatabaseType.SqlCe, DatabaseProvider.SqlServerCe40))
            using (var reader = db.ExecuteReader("Select * from Validations where Type='" + type.ToString() + "' and SupplierRefId = '" + EscapeSqlLiteral(data.SupplierRefId) + "'"))
            {


                ValidationData validationData;
                object o = null;


                while (reader.Read())
                {
                    validationData = new ValidationData();



                    o = reader["Fieldname"];
                    validationData.FieldName = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Value"];
                    validationData.Value = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Type"];
                    validationData.ValidationType = o != null && o.GetType() != typeof(DBNull) ? (int)o : 0;

                    list.Add(validationData);
                }

            }




            return list;
        }

        /// <summary>
        /// Widest lookup: every validation row for the supplier, whatever its field or type.
        /// </summary>
        public IEnumerable<ValidationData> GetValidation(Sender data)
        {
            List<ValidationData> list = new List<ValidationData>();
            using (var db = DatabaseFactory.CreateDatabase("invoice", this.ScriptPath, DatabaseType.SqlCe, DatabaseProvider.SqlServerCe40))
            using (var reader = db.ExecuteReader("Select * from Validations where SupplierRefId = '" + EscapeSqlLiteral(data.SupplierRefId) + "'"))
            {


                ValidationData validationData;
                object o = null;


                while (reader.Read())
                {
                    validationData = new ValidationData();



                    o = reader["Fieldname"];
                    validationData.FieldName = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Value"];
                    validationData.Value = o != null && o.GetType() != typeof(DBNull) ? o.ToString() : "";

                    o = reader["Type"];
                    validationData.ValidationType = o != null && o.GetType() != typeof(DBNull) ? (int)o : 0;

                    list.Add(validationData);
                }

            }




            return list;

        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the surrounding literal; for
        /// example, O'Neil becomes O''Neil. A null value passes through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }




        public event UpdateMasterDataEventHandler<Sender> UpdateSupplierData;

        public event RefreshMasterDataEventHandler RefreshSupplierData;

        #endregion
    }

    /// <summary>
    /// Plain holder for one Validations row. None of the GetValidation readers above sets Id, so it
    /// stays null on their results.
    /// </summary>
    public class ValidationData
    {
        #region Properties

        public string FieldName { get; set; }
        public int ValidationType { get; set; }
        public string Value { get; set; }
        public string Id { get; set; }
        #endregion
    }
}
