/*
 * Declares the settings that an address connection needs: switches that choose how addresses are
 * reached, a connection string, the name of the contact table and of each column read from it, and
 * the settings for numbers that are created automatically. Every member can be read and written,
 * except DatabaseIsReadonly, which can only be read.
 */
namespace valreza.CaptureThis.Common.Addresses
{
    /// <summary>
    /// interface for address connect model
    /// </summary>
    public interface IAddressConnectionConfiguration
    {
        bool UseWithoutConnection { get; set; }

        bool Active { get; set; }

        bool UseValrezaConnection { get; set; }

        bool UseInternalConnection { get; set; }

        /// <summary>
        /// Has only a getter, so callers cannot set it through this interface; the implementing
        /// class decides its value.
        /// </summary>
        bool DatabaseIsReadonly { get; }

        string ConnectionString { get; set; }

        string ContactTableName { get; set; }

        string ContactNumberColumn { get; set; }

        string ContactNumber2Column { get; set; }

        string ContactNameColumn { get; set; }

        string PoBoxColumn { get; set; }

        string StreetColumn { get; set; }

        string HouseNumberColumn { get; set; }

        string PhoneColumn { get; set; }

        string FaxColumn { get; set; }

        string BankCodeColumn { get; set; }

        /// <summary>
        /// The numbered properties, from 2 to 5, let up to five bank codes, account numbers, IBANs
        /// and BICs each be mapped to a column of their own.
        /// </summary>
        string BankCode2Column { get; set; }

        string BankCode3Column { get; set; }

        string BankCode4Column { get; set; }

        string BankCode5Column { get; set; }

        string AccountNoColumn { get; set; }

        string AccountNo2Column { get; set; }

        string AccountNo3Column { get; set; }

        string AccountNo4Column { get; set; }

        string AccountNo5Column { get; set; }

        string VatIdColumn { get; set; }

        string TaxNoColumn { get; set; }

        string CityColumn { get; set; }

        string ZipColumn { get; set; }

        string SupplierNameColumn2 { get; set; }

        string EmailColumn { get; set; }

        string IbanColumn { get; set; }

        string Iban2Column { get; set; }

        string Iban3Column { get; set; }

        string Iban4Column { get; set; }

        string Iban5Column { get; set; }

        string BicColumn { get; set; }

        string Bic2Column { get; set; }

        string Bic3Column { get; set; }

        string Bic4Column { get; set; }

        string Bic5Column { get; set; }

        string CompanyOrganizationalUnit2Column { get; set; }

        bool AutomaticlyCreateSupplierNumber { get; set; }

        bool FillCreateSupplierFromFreeform { get; set; }

        bool UseFreeformCorrection { get; set; }

        string CountryColumn { get; set; }

        /// <summary>
        /// These three settings are plain ints, and the interface sets no rule on their range or on
        /// the order of start and end.
        /// </summary>
        int AutoCreatedSupplierNumberLength { get; set; }

        int AutoSupplierStart { get; set; }

        int AutoSupplierEnd { get; set; }

        AccessRights AccessRights { get; set; }
    }
}
