namespace valreza.BarcodeRecognition {
    using System;

    /// <summary>
    /// Barcode-Types, die die neue Lib DTKBarcodelib nutzt
    /// </summary>
    [Flags]
    public enum BarcodeType {

        /// <summary>
        /// Barcodeart Code25
        /// </summary>
        Code25 = 1,

        /// <summary>
        /// Barcodeart Code39
        /// </summary>
        Code39 = 2,

        /// <summary>
        /// Barcodeart Code128
        /// </summary>
        Code128 = 4,

        /// <summary>
        /// Barcodeart Ean8
        /// </summary>
        Ean8 = 8,

        /// <summary>
        /// Barcodeart Ean13
        /// </summary>
        Ean13 = 16,

        /// <summary>
        /// Barcodeart Upca
        /// </summary>
        Upca = 32,

        /// <summary>
        /// Barcodeart Upce
        /// </summary>
        Upce = 64,

        /// <summary>
        /// Barcodeart Codabar
        /// </summary>
        Codabar = 128,

        /// <summary>
        /// New types must use the next free power of two, here 512, to stay combinable.
        /// </summary>
        Pdf417= 256
    }
}
