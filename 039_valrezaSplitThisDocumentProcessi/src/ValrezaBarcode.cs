/*
 * Carries one recognised barcode: its type, decoded text and the one-based page it was read from.
 * Type, Value and PageNumber are fixed at construction, while ValidState stays writable so
 * BarcodeValidator can record its verdict later.
 */
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;

namespace valreza.SplitThis.DocumentProcessing
{
    public class ValrezaBarcode
    {
        #region Properties

        //-----------------------------------------------------------------------
        #region public Enum.ValrezaBarcodeType Type

        public ValrezaBarcodeComponentns.Enum.ValrezaBarcodeType Type
        {
            get;
            private set;
        }

        #endregion

        #region public string Value

        public string Value
        {
            get;
            private set;
        }

        #endregion

        #region public int PageNumber

        /// <summary>
        /// PageNumber is one-based, and PageIndex derives the zero-based index from it, so page 3
        /// gives index 2 and a PageNumber of 0 gives -1.
        /// </summary>
        public int PageNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// PageIndex = PageNumber - 1 
        /// </summary>
        public int PageIndex => PageNumber - 1;

        #endregion

        #region public Enum.BarcodeValidState ValidState

        /// <summary>
        /// Holds the enum's default value until a validator assigns Valid or Invalid.
        /// </summary>
        public BarcodeValidState ValidState
        {
            get;
            set;
        }

        #endregion

        #endregion

        #region Constructor
        //-----------------------------------------------------------------------
        #region public ValrezaBarcode(Enum.ValrezaBarcodeType type, string value, int pageNumber)

        public ValrezaBarcode(ValrezaBarcodeType type, string value, int pageNumber)
        {
            this.Type = type;
            this.Value = value;
            PageNumber = pageNumber;
        }

        public override string ToString()
        {
            // Example: a barcode on page 3 prints "Seitenzahl:3 Seitenindex:2" after its type and
            // value.
            return $"{Type} {Value} Seitenzahl:{PageNumber} Seitenindex:{PageIndex}";
        }

        #endregion

        #endregion
    }
}
