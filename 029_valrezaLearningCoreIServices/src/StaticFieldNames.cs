/*
 * Collects string constants that name recognition fields, with the Field_ prefix, and data
 * columns, with the Data_ prefix. Because these are const, each value is copied into every
 * assembly that uses it at compile time, so a changed value takes effect only after those
 * dependents are rebuilt. Some values are shared between constants, so lookups through those
 * constants land on the same name.
 */
using JetBrains.Annotations;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices
{
    public static class StaticFieldNames
    {
        public const string Field_LabelBrut = "GrossLabel";
        public const string Field_LabelNet = "NetLabel";
        public const string Field_LabelVat = "VATLabel";
        public const string Field_TotalAmount = "Gross";
        public const string Field_NetAmount = "NetCash";
        public const string Field_VatAmount = "VAT";
        public const string Field_TaxRate = "TaxRate";
        public const string Field_Currency = "Currency";
        public const string Field_Discount = "Discount";
        public const string Field_AddCost = "AddCost";
        public const string Field_InvoiceDate = "InvoiceDate";
        public const string Field_InvoiceNo = "InvoiceNo";

        /// <summary>
        /// Column name constants; several differ from the matching field names, such as TaxNumber
        /// here against TaxNo for Field_TaxNo.
        /// </summary>
        public const string Data_VatIdColumnName = "Vatid";
        public const string Data_PhoneColumnName = "Phone";
        public const string Data_PhoneFuzzyColumnName = "PhoneFuzzy";
        public const string Data_FaxColumnName = "Fax";
        public const string Data_FaxFuzzyColumnName = "FaxFuzzy";
        public const string Data_BankCodeColumnName = "BankCode";
        public const string Data_AccountNoColumnName = "AccountNo";
        public const string Field_LabelAccountNo = "AccountNoLabel";

        public const string Data_TaxNoColumnName = "TaxNumber";
        public const string Data_WebsiteColumnName = "Website";
        public const string Data_EMailColumnName = "EMail";

        /// <summary>
        /// Three numbered bill address blocks follow. In each block the supplier ref id drops the
        /// Bill prefix, giving SupplierRefId1 through SupplierRefId3.
        /// </summary>
        public const string Field_BillCompany1 = "BillCompany1";
        public const string Field_BillZipCode1 = "BillZipCode1";
        public const string Field_BillCity1 = "BillCity1";
        public const string Field_BillStreet1 = "BillStreet1";
        public const string Field_BillSupplierRefId1 = "SupplierRefId1";
        public const string Field_BillCountry1 = "BillCountry1";

        public const string Field_BillCompany2 = "BillCompany2";
        public const string Field_BillZipCode2 = "BillZipCode2";
        public const string Field_BillCity2 = "BillCity2";
        public const string Field_BillStreet2 = "BillStreet2";
        public const string Field_BillSupplierRefId2 = "SupplierRefId2";
        public const string Field_BillCountry2 = "BillCountry2";

        public const string Field_BillCompany3 = "BillCompany3";
        public const string Field_BillZipCode3 = "BillZipCode3";
        public const string Field_BillCity3 = "BillCity3";
        public const string Field_BillStreet3 = "BillStreet3";
        public const string Field_BillSupplierRefId3 = "SupplierRefId3";
        public const string Field_BillCountry3 = "BillCountry3";

        /// <summary>
        /// Field_BillSupplierId and Field_BillSupplierRefId both hold SupplierRefId, so code using
        /// either constant addresses the same field.
        /// </summary>
        public const string Field_BillSupplierId = "SupplierRefId";
        public const string Field_BillCompany = "BillCompany";
        public const string Field_BillZipCode = "BillZipCode";
        public const string Field_BillCity = "BillCity";
        public const string Field_BillStreet = "BillStreet";
        public const string Field_BillSupplierRefId = "SupplierRefId";
        public const string Field_BillCountry = "BillCountry";

        public const string Field_ClientId = "ClientId";

        /// <summary>
        /// Recipient fields allow up to four company lines, numbered from the second onward, but
        /// only one zip code, city, street and country.
        /// </summary>
        public const string Field_RecCompany = "RecCompany";
        public const string Field_RecCompany2 = "RecCompany2";
        public const string Field_RecCompany3 = "RecCompany3";
        public const string Field_RecCompany4 = "RecCompany4";
        public const string Field_RecZipCode = "RecZipCode";
        public const string Field_RecCity = "RecCity";
        public const string Field_RecStreet = "RecStreet";
        public const string Field_RecCountry = "RecCountry";

        /// <summary>
        /// The prefix field names start with a lowercase f, unlike BillPhoneNo and BillFaxNo.
        /// </summary>
        public const string Field_BillPhone = "BillPhoneNo";
        public const string Field_BillPhonePrefix = "fBillPhoneNoPrefix";

        public const string Field_BillFax = "BillFaxNo";
        public const string Field_BillFaxPrefix = "fBillFaxNoPrefix";

        /// <summary>
        /// The VAT id field is named SalesTaxNo, while its column constant above is Vatid.
        /// </summary>
        public const string Field_VatId = "SalesTaxNo";

        public const string Field_BillEMail = "BilleMail";
        /// <summary>
        /// Field_Website, Field_AccountNo and Field_BankCode share their values with the Data_
        /// column constants, so field and column names coincide for these three.
        /// </summary>
        public const string Field_Website = "Website";
        public const string Field_TaxNo = "TaxNo";

        public const string Field_AccountNo = "AccountNo";
        public const string Field_BankCode = "BankCode";

        /// <summary>
        /// Numbered account and bank code pairs run from 1 to 3, beside the unnumbered pair above.
        /// </summary>
        public const string Field_AccountNo1 = "AccountNo1";
        public const string Field_BankCode1 = "BankCode1";
        public const string Field_AccountNo2 = "AccountNo2";
        public const string Field_BankCode2 = "BankCode2";
        public const string Field_AccountNo3 = "AccountNo3";
        public const string Field_BankCode3 = "BankCode3";
    }
}
