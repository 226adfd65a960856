/*
 * Lists the kinds of recognized fields and a combinable alignment enum; both are serializable with
 * explicit numbers, so stored values depend on those numbers staying put.
 */
using System;

namespace valreza.AF.Common.Recognition
{
    [Serializable]
    public enum FieldType
    {
        Custom = 0,
        Amount = 1,
        Date = 2,
        Email = 3,
        TelNo = 4,
        BankCode = 5,
        BankAccountNo = 6,
        Street = 7,
        Company = 8,
        City = 9,
        Zip = 10,
        PoNumber = 11,
        Sentence = 12,
        Textblock = 13,
        Number = 14,
        DocumentNumber = 15,
        AnyCharacter = 16,
        Block = 17,
        BlockSubField = 18,
        String = 19,
        // used by the learning fields (028)
        Text = 20,
        GridField = 21,
        Header = 22,
        // used by the recognition engine (106): line item columns and field types of its validators
        AccountNumber = 1400,
        Address = 1401,
        ArticleNumber = 1402,
        BankName = 1403,
        BuyerItemNumber = 1404,
        Character = 1405,
        Decimal = 1406,
        DecimalWithoutZero = 1407,
        Description = 1408,
        DocumentType = 1409,
        DynamicField = 1410,
        FileMakerIdNumber = 1411,
        FreeNatural = 1412,
        Hidden = 1413,
        IBAN = 1414,
        BIC = 1415,
        Identifier = 1416,
        Int = 1417,
        MatchCode = 1418,
        MeasurementOne = 1419,
        Notes = 1420,
        OCR = 1421,
        OnlyNumber = 1422,
        Other = 1423,
        PartyName = 1424,
        Person = 1425,
        Price = 1426,
        Quantity = 1427,
        Rest = 1428,
        SpecialField = 1429,
        VatNumber = 1430,
        Weight = 1431,
        Zip_City = 1432,
    }

    /// <summary>
    /// Each basic position is its own power of two, so positions combine with bitwise or and are
    /// tested with bitwise and.
    /// </summary>
    [Flags]
    [Serializable]
    public enum Alignment
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is true for any value; check it by equality instead.
        /// </summary>
        None = 0,
        Left = 1,
        Right = 2,
        Bottom = 4,
        Top = 8,
        Center = 16,
        Unknown = 32,
        Near = 64,
        Inside = 128,
        /// <summary>
        /// Combined positions: TopLeft is Top | Left, 8 + 1 = 9; TopCenter is 8 + 16 = 24.
        /// </summary>
        TopLeft = Top | Left,
        TopCenter = Top | Center,
        TopRight = Top | Right,
        NotAttached = 256,
        // names of the line item recognition (030)
        Inline = 512,
        // used by the recognition engine (106)
        LeftRight = Left | Right,
    }
}
