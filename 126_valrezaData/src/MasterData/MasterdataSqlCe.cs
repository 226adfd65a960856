/*
 * Reads and writes supplier, client, supplier-number and validation rows in a per-application SQL
 * Server Compact file through the LINQ to SQL context Valreza_Invoice_masterdata. Every method
 * builds its connection string with CreateConnectionString from a base path and an application
 * name. Each method except CreateDatabase opens its own context in a using block and disposes it
 * before returning, so no state is shared between calls. AddSupplierWithNumber turns container
 * objects into entities and hands them to AddSupplier, which upserts all three tables in one
 * SubmitChanges. AddInvoiceNumberMask likewise builds a Validation and passes it to AddValidation,
 * which upserts by field name, supplier reference and type.
 */
#region Using

using System;
using System.Data;
using System.Linq;
using valreza.AF.Common.Extensions;
using System.Data.Linq;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using System.IO;

#endregion

namespace valreza.Data.MasterData
{
    #region MasterdataSqlCe

    /// <summary>
    /// class to enable easy access to Masterdata with linq2sql
    /// </summary>
    public static class MasterdataSqlCe
    {

        /// <summary>
        /// create new database connection from path
        /// </summary>
        /// <param name="path">filepath to database</param>
        /// <returns>linq2sql datacontext</returns>
        public static Valreza_Invoice_masterdata CreateDatabase(string path, string application)
        {
            // Unlike the other methods, this context is not disposed here; it is returned, so the
            // caller owns it and must dispose it.
            Valreza_Invoice_masterdata context = new Valreza_Invoice_masterdata(CreateConnectionString(path, application));
            // Creating only when missing makes the call repeatable: an existing file is opened as
            // it is and CreateDatabase is not called on it.
            if (!context.DatabaseExists())
            {
                context.CreateDatabase();
            }
            return context;
        }

        /// <summary>
        /// create connectionstring for given path
        /// </summary>
        /// <param name="path">path to sdf</param>
        /// <returns>connectionstring</returns>
        public static string CreateConnectionString(string path, string application)
        {
            // The file name is built from both arguments: path C:\app and application invoice give
            // C:\app\database\valreza_invoice_masterdata.sdf as the data source.
            return "Data Source=" + path + @"\database\valreza_" + application + "_masterdata.sdf; Password='<database-password>'";
        }



        /// <summary>
        /// get suppliernumber for given reference id
        /// </summary>
        /// <param name="supplierRefId">reference id of supplier</param>
        /// <param name="clientId">client id</param>
        /// <returns>SupplierNumber-ValueObject</returns>
        public static SupplierNumber GetSupplierNumberByRefId(string supplierRefId, string clientId, string scriptPath,string application)
        {
            using (Valreza_Invoice_masterdata masterdata = new Valreza_Invoice_masterdata(CreateConnectionString(scriptPath,application)))
            {
                // SingleOrDefault returns null when no row matches the client and reference pair,
                // and throws InvalidOperationException if more than one does, so the pair is
                // expected to be unique.
                return masterdata.SupplierNumbers.SingleOrDefault(c => c.ClientId == clientId && c.SupplierRefId == supplierRefId);
            }
        }


        /// <summary>
        /// get suppliernumber for given supplier id
        /// </summary>
        /// <param name="supplierId">supplier id</param>
        /// <param name="clientId">client id</param>
        /// <returns>SupplierNumber-ValueObject</returns>
        public static SupplierNumber GetSupplierNumber(string supplierId, string clientId, string scriptPath, string application)
        {
            using (Valreza_Invoice_masterdata masterdata = new Valreza_Invoice_masterdata(CreateConnectionString(scriptPath,application)))
            {
                // Same lookup as GetSupplierNumberByRefId but keyed on the client's SupplierId
                // column; null when absent, an exception when duplicated.
                return masterdata.SupplierNumbers.SingleOrDefault(c => c.ClientId == clientId && c.SupplierId == supplierId);
            }
        }


        /// <summary>
        /// add supplier (if not existing) with "filled" number filled
        /// </summary>
        /// <param name="supplier">supplier valueObject</param>
        /// <param name="client">client valueObject</param>
        /// <param name="number">supplierNumber valueObject</param>
        /// <param name="scriptPath">path to script</param>
        /// <param name="application">name of application</param>
        public static void AddSupplier(Supplier supplier, Client client, SupplierNumber number, string scriptPath, string application)
        {
            using (Valreza_Invoice_masterdata masterdata = new Valreza_Invoice_masterdata(CreateConnectionString(scriptPath, application)))
            {
                //supplier
                Supplier TempSupplier = null;
                // A null supplier leaves the Suppliers table untouched; a null client below does
                // the same for Clients.
                if (supplier != null)
                {
                    // Upsert by SupplierRefId: an existing row is loaded and overwritten,
                    // otherwise a new row carrying that reference is queued for insert. The Count
                    // and then Single pair issues two queries, and Single throws if the reference
                    // appears twice.
                    if (masterdata.Suppliers.Where(c => c.SupplierRefId == supplier.SupplierRefId).Count() > 0)
                    {
                        TempSupplier = masterdata.Suppliers.Single(c => c.SupplierRefId == supplier.SupplierRefId);
                    }
                    else
                    {
                        TempSupplier = new Supplier();
                        TempSupplier.SupplierRefId = supplier.SupplierRefId;
                        masterdata.Suppliers.InsertOnSubmit(TempSupplier);
                    }
                    // Every listed field is copied unconditionally, so null or empty values on the
                    // input replace stored values rather than leaving them as they were.
                    TempSupplier.City = supplier.City;
                    TempSupplier.Country = supplier.Country;
                    TempSupplier.EMail = supplier.EMail;
                    TempSupplier.Fax = supplier.Fax;
                    TempSupplier.Name = supplier.Name;
                    TempSupplier.Phone = supplier.Phone;
                    TempSupplier.Street = supplier.Street;
                    TempSupplier.TaxNo = supplier.TaxNo;
                    TempSupplier.VatId = supplier.VatId;
                    TempSupplier.Website = supplier.Website;
                    TempSupplier.Zip = supplier.Zip;
                    TempSupplier.BankCode1 = supplier.BankCode1;
                    TempSupplier.AccountNo1 = supplier.AccountNo1;
                }
                //client
                Client TempClient = null;
                if (client != null)
                {
                    // Clients are upserted by ClientId in the same way as suppliers: load and
                    // overwrite, or queue a new row.
                    if (masterdata.Clients.Where(c => c.ClientId == client.ClientId).Count() > 0)
                    {
                        TempClient = masterdata.Clients.Single(c => c.ClientId == client.ClientId);
                    }
                    else
                    {
                        TempClient = new Client();
                        TempClient.ClientId = client.ClientId;
                        masterdata.Clients.InsertOnSubmit(TempClient);
                    }
                    TempClient.City = client.City;
                    TempClient.Country = client.Country;
                    TempClient.Name = client.Name;
                    TempClient.Street = client.Street;
                    TempClient.Zip = client.Zip;
                }
                // The number row is written only when a client was also given. Its key is the pair
                // SupplierId and ClientId taken from number, while the reference comes from the
                // supplier argument, not from number.SupplierRefId.
                if (number != null && client != null)
                {
                    SupplierNumber TempNumber = null;
                    if (masterdata.SupplierNumbers.Where(c => c.SupplierId == number.SupplierId && c.ClientId == number.ClientId).Count() == 0)
                    {
                        TempNumber = new SupplierNumber();
                        TempNumber.ClientId = number.ClientId;
                        TempNumber.SupplierRefId = supplier.SupplierRefId;
                        TempNumber.SupplierId = number.SupplierId;
                        masterdata.SupplierNumbers.InsertOnSubmit(TempNumber);
                    }
                    else
                    {
                        TempNumber = masterdata.SupplierNumbers.Single(c => c.SupplierId == number.SupplierId && c.ClientId == number.ClientId);
                        // An existing number row keeps its key pair and only gets pointed at the
                        // supplier's current reference.
                        TempNumber.SupplierRefId = supplier.SupplierRefId;
                    }
                }
                // All inserts and updates queued in the three sections above are written by this
                // single submit.
                masterdata.SubmitChanges();
            }
        }


        /// <summary>
        /// add supplier (internal) with generated suppliernumber
        /// </summary>
        /// <param name="supplierData">suppliergeneric-object</param>
        /// <param name="clientData">clientgeneric-object</param>
        /// <param name="scriptPath">path to script</param>
        /// <param name="application">name of application</param>
        public static void AddSupplierWithNumber(TopSupplierDataContainerInternal supplierData, ClientDataContainerInternal clientData, string scriptPath, string application)
        {
            //init
            if (string.IsNullOrEmpty(supplierData.SupplierId))
            {
                // Both ids are required before any database access; supplierData comes from the
                // caller and may be changed below.
                throw new DataException("SupplierId not set");
            }
            if (string.IsNullOrEmpty(clientData.ClientId))
            {
                throw new DataException("ClientId not set");
            }
            //error testing
            if (String.IsNullOrEmpty(scriptPath))
            {
                throw new ArgumentException("Scriptpath");
            }
            // The directory check applies to scriptPath itself, not to the database subfolder that
            // CreateConnectionString appends.
            if (!Directory.Exists(scriptPath))
            {
                throw new DirectoryNotFoundException(scriptPath);
            }
            SupplierNumber number = null;


            //find supplier
            if (string.IsNullOrEmpty(supplierData.SupplierRefId))
            {
                using (Valreza_Invoice_masterdata masterdata = new Valreza_Invoice_masterdata(CreateConnectionString(scriptPath, application)))
                {
                    if (masterdata.SupplierNumbers.Where(c => c.SupplierId == supplierData.SupplierId && c.ClientId == clientData.ClientId).Count() > 0)
                    {
                        number = masterdata.SupplierNumbers.Single(c => c.SupplierId == supplierData.SupplierId && c.ClientId == clientData.ClientId);
                        supplierData.SupplierRefId = number.SupplierRefId;
                    }
                    else
                    {
                        supplierData.SupplierRefId = Guid.NewGuid().ToString();
                    }
                }
            }

            //construct other objects
            Supplier supplier = new Supplier();
            supplier.City = supplierData.City;
            supplier.Country = supplierData.Country;
            supplier.EMail = supplierData.Email;
            supplier.Fax = supplierData.Fax;
            supplier.Name = supplierData.Name;
            supplier.Phone = supplierData.Phone;
            supplier.Street = supplierData.Street;
            supplier.SupplierRefId = supplierData.SupplierRefId;
            supplier.TaxNo = supplierData.TaxNo;
            supplier.VatId = supplierData.VatId;
            supplier.Website = supplierData.Website;
            supplier.Zip = supplierData.Zip;
            supplier.BankCode1 = supplierData.BankCode;
            supplier.AccountNo1 = supplierData.AccountNo;
            

            Client client = new Client();
            client.City = clientData.City;
            client.ClientId = clientData.ClientId;
            client.Country = clientData.Country;
            client.Name = clientData.Name;
            client.Street = clientData.Street;
            client.Zip = clientData.Zip;

            // Any number found above is replaced. Only the key pair and the reference are passed
            // on, and AddSupplier decides between insert and update.
            number = new SupplierNumber();
            number.ClientId = client.ClientId;
            number.SupplierRefId = supplier.SupplierRefId;
            number.SupplierId = supplierData.SupplierId;

            //process
            AddSupplier(supplier, client, number, scriptPath, application);
        }

        /// <summary>
        /// add mask-validation (regex)
        /// </summary>
        /// <param name="validation">validation-object</param>
        /// <param name="scriptPath">path to script</param>
        public static void AddValidation(Validation validation, string scriptPath, string application)
        {
            //error testing
            if (String.IsNullOrEmpty(scriptPath))
            {
                throw new ArgumentException("Scriptpath");
            }
            if (!Directory.Exists(scriptPath))
            {
                throw new DirectoryNotFoundException(scriptPath);
            }
            using (Valreza_Invoice_masterdata context = new Valreza_Invoice_masterdata(CreateConnectionString(scriptPath, application)))
            {
                // Rows are matched on field name, supplier reference and type; on a match only
                // Value is updated.
                Validation temp = context.Validations.FirstOrDefault(c => c.Fieldname == validation.Fieldname
                                                                        && c.SupplierRefId == validation.SupplierRefId
                                                                        && c.Type == validation.Type);

                if (temp != null)
                {
                    temp.Value = validation.Value;
                }
                else
                {
                    // With no match, the caller's own object is inserted, so that instance becomes
                    // attached to this context.
                    context.Validations.InsertOnSubmit(validation);
                }
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Stores the regex form of a sample invoice number as the InvoiceNo validation for one
        /// supplier; the scriptPath checks happen later in AddValidation.
        /// </summary>
        public static void AddInvoiceNumberMask(string invoiceNumber, string supplierRefId, string scriptPath, string application)
        {
            //mask checkings
            if (string.IsNullOrEmpty(invoiceNumber))
            {
                throw new ArgumentException("Invoicenumber");
            }
            if (string.IsNullOrEmpty(supplierRefId))
            {
                throw new ArgumentException("SupplierId");
            }
            //construct object
            Validation validation = new Validation();
            validation.SupplierRefId = supplierRefId;
            validation.Fieldname = "InvoiceNo";
            validation.Type = 1;//1=regex
            // ToRegex comes from valreza.AF.Common.Extensions; whatever it returns is stored
            // verbatim as the validation value.
            validation.Value = invoiceNumber.ToRegex();
            AddValidation(validation, scriptPath,application);
        }

        /// <summary>
        /// checks if supplier with given id exists
        /// </summary>
        internal static bool SupplierIdExist(string supplierId, string scriptPath, string application)
        {
            // The value is compared with the SupplierRefId column of Suppliers; the result is true
            // when at least one row matches.
            using (Valreza_Invoice_masterdata masterdata = new Valreza_Invoice_masterdata(CreateConnectionString(scriptPath, application)))
            {
                if (masterdata.Suppliers.Where(c => c.SupplierRefId == supplierId).Count() > 0)
                {
                    return true;
                }
            }
            return false;
        }

       
    }
    #endregion

}
