/*
 * Extension methods for master-data records. Two of them replace null text fields of a client or
 * supplier with empty strings, changing the passed object in place. The other two build a new
 * supplier number or validation whose listed properties are assigned from the source. The null
 * correction returns nothing, so callers keep using the same instance. The clones return a
 * separate object, so later assignments to its properties leave the source unchanged.
 */
namespace valreza.Data.MasterData
{
    public static class MasterdataExtensions
    {
		/// <summary>
		/// Each field is checked on its own. A client whose Name is null but whose City is set gets
		/// only Name changed to an empty string. Values that are not null, including whitespace,
		/// are left as they are. A null client throws at the first property access.
		/// </summary>
		public static void CorrectNulls(this Client client)
        {
            if (client.ClientId == null)
            {
                client.ClientId = "";
            }
            if (client.City == null)
            {
                client.City = "";
            }
            if (client.Country == null)
            {
                client.Country = "";
            }
            if (client.Name == null)
            {
                client.Name = "";
            }
            if (client.Street == null)
            {
                client.Street = "";
            }
            if (client.Zip == null)
            {
                client.Zip = "";
            }
        }

        /// <summary>
        /// Applies the same per-field rule as the client version to the supplier's reference, bank,
        /// tax, contact, web and address fields.
        /// </summary>
        public static void CorrectNulls(this Supplier supplier)
        {
            if (supplier.SupplierRefId == null)
            {
                supplier.SupplierRefId = "";
            }
            if (supplier.AccountNo1 == null)
            {
                supplier.AccountNo1 = "";
            }
            if (supplier.BankCode1 == null)
            {
                supplier.BankCode1 = "";
            }
            if (supplier.City == null)
            {
                supplier.City = "";
            }
            if (supplier.Country == null)
            {
                supplier.Country = "";
            }
            if (supplier.EMail == null)
            {
                supplier.EMail = "";
            }
            if (supplier.Fax == null)
            {
                supplier.Fax = "";
            }
            if (supplier.Name == null)
            {
                supplier.Name = "";
            }
            if (supplier.Phone == null)
            {
                supplier.Phone = "";
            }
            if (supplier.Street == null)
            {
                supplier.Street = "";
            }
            if (supplier.TaxNo == null)
            {
                supplier.TaxNo = "";
            }
            if (supplier.VatId == null)
            {
                supplier.VatId = "";
            }
            if (supplier.Website == null)
            {
                supplier.Website = "";
            }
            if (supplier.Zip == null)
            {
                supplier.Zip = "";
            }
        }

        public static SupplierNumber Clone(this SupplierNumber number)
        {
            // Assigns three properties into a fresh instance. Any other properties of the source
            // are not carried over and keep the new object's defaults.
            SupplierNumber result = new SupplierNumber();
            result.SupplierId = number.SupplierId;
            result.SupplierRefId = number.SupplierRefId;
            result.ClientId = number.ClientId;
            return result;
        }

        public static Validation Clone(this Validation validation)
        {
            // Assigns the supplier reference, field name, type and value into a new validation, so
            // changing the copy's properties does not touch the original.
            Validation result = new Validation();
            result.SupplierRefId = validation.SupplierRefId;
            result.Fieldname = validation.Fieldname;
            result.Type = validation.Type;
            result.Value = validation.Value;
            return result;
        }
    }
}
