namespace valreza.AF.Common.CSVImportExport
{
    /// <summary>
    /// Selects which set of CSV default settings applies; None is 0.
    /// </summary>
    public enum DefaultSettingsScope
    {
        None = 0,
        CustomerOrSupplier = 1
      , Account = 2
      , AccountingRecords = 3
      , VATCodes = 4
      , TorderelAsciiAddresses = 5
      , AccountAsciiAddresses = 6
      , AsciiAddressesWithoutNumber = 7
      , AsciiAddressesWithNumber = 8
      // names of the learning services' settings factory (030)
      , Adresses = CustomerOrSupplier
      , Accounts = Account
      , AsciiAddresses = TorderelAsciiAddresses
      , AccountsAscii = AccountAsciiAddresses
      , AsciiWithoutNumber = AsciiAddressesWithoutNumber
      , AsciiWithNumber = AsciiAddressesWithNumber
      , Debitor = CustomerOrSupplier
    }
}
