using System;

namespace valreza.AF.Common.Recognition
{
    /// <summary>
    /// Serialized by number, so existing values must stay unchanged.
    /// </summary>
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
        String = 19
    }

    /// <summary>
    /// Values are powers of two so they can be combined, for example Left | Top gives 9.
    /// </summary>
    [Flags]
    [Serializable]
    public enum Alignment
    {
        None = 0,
        Left = 1,
        Right = 2,
        Bottom = 4,
        Top = 8,
        Center = 16,
        Unknown = 32,
        Near = 64,
        Inside = 128,
        TopLeft = Top | Left,
        TopCenter = Top | Center,
        TopRight = Top | Right,
        NotAttached = 256,
        // names of the line item recognition (030)
        Inline = 512,
        AlignNone = None,
        AlignLeft = Left,
        Centered = Center,
        Invalid = Unknown
    }
}
