using System;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public enum FuzzyImprovementType
    {
        /// <summary>
        /// Implicit values; Custom is 0 and the default.
        /// </summary>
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
        SupplierId
    }
}
