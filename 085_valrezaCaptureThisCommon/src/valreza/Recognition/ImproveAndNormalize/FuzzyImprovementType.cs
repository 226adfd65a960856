/*
 * Kinds of value a fuzzy improvement works on, 0–14 by position and 15–23 given explicitly;
 * HouseNumber is an alias of HouseNum (6), while SupId (23) is a separate value from SupplierId
 * (14).
 */
using System;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public enum FuzzyImprovementType
    {
        Custom,
        Email,
        TelNo,
        BankCode,
        BankAccountNo,
        Street,
        HouseNum,
        Company,
        City,
        Zip,
        FaxNo,
        Website,
        VatId,
        TaxNo,
        SupplierId,
        // used by the learning services (030)
        Accountno = 15,
        CompanyNumber = 16,
        ExactValue = 17,
        Integer = 18,
        InvoiceAdress = 19,
        OrderNo = 20,
        Phone = 21,
        String = 22,
        SupId = 23,
        // used by the recognition engine (106), core classes
        HouseNumber = HouseNum
    }
}
