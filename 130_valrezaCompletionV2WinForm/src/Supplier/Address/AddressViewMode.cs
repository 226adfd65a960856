/*
 * Bit flags that select address view sections, where All combines the five section flags.
 */
using System;

namespace valreza.CompletionV2.WinForm.Supplier.Address;

[Flags]
public enum AddressViewMode
{
    Nothing = 0,
    Address = 1,
    TaxData = 2,
    BankData = 4,
    Web = 8,
    PhoneAndFax = 16,
    /// <summary>
    /// Equals 31, since 1+2+4+8+16.
    /// </summary>
    All = Address | TaxData | BankData | Web | PhoneAndFax,
}
