// Stand-in for the DTK barcode reader library (DTKBarReaderLib): the barcode, its type and a reader
// for a page image. The barcodes are read with ZXing.Net.
using System.Collections.Generic;
using System.Drawing;
using ZXing;

namespace DTKBarReaderLib
{
    public enum BarcodeTypeEnum
    {
        BarCode_Unknown,
        BarCode_Codabar,
        BarCode_Code25,
        BarCode_Code39,
        BarCode_Code128,
        BarCode_EAN_8,
        BarCode_EAN_13,
        BarCode_UPCA,
        BarCode_UPCE,
        BarCode_PDF_417
    }

    public class Barcode
    {
        public BarcodeTypeEnum Type { get; set; }
        public string BarcodeString { get; set; }
    }

    public class BarcodeReader
    {
        private static readonly Dictionary<BarcodeFormat, BarcodeTypeEnum> Types = new Dictionary<BarcodeFormat, BarcodeTypeEnum>
        {
            { BarcodeFormat.CODABAR, BarcodeTypeEnum.BarCode_Codabar }, { BarcodeFormat.ITF, BarcodeTypeEnum.BarCode_Code25 },
            { BarcodeFormat.CODE_39, BarcodeTypeEnum.BarCode_Code39 }, { BarcodeFormat.CODE_128, BarcodeTypeEnum.BarCode_Code128 },
            { BarcodeFormat.EAN_8, BarcodeTypeEnum.BarCode_EAN_8 }, { BarcodeFormat.EAN_13, BarcodeTypeEnum.BarCode_EAN_13 },
            { BarcodeFormat.UPC_A, BarcodeTypeEnum.BarCode_UPCA }, { BarcodeFormat.UPC_E, BarcodeTypeEnum.BarCode_UPCE },
            { BarcodeFormat.PDF_417, BarcodeTypeEnum.BarCode_PDF_417 }
        };

        /// <summary>All barcodes found on one page image.</summary>
        public Barcode[] ReadFromBitmap(Bitmap bitmap)
        {
            var reader = new ZXing.BarcodeReader { AutoRotate = true, Options = { TryHarder = true, PossibleFormats = new List<BarcodeFormat>(Types.Keys) } };
            var barcodes = new List<Barcode>();
            foreach (var result in reader.DecodeMultiple(bitmap) ?? new Result[0])
                barcodes.Add(new Barcode { Type = Types[result.BarcodeFormat], BarcodeString = result.Text });
            return barcodes.ToArray();
        }
    }
}
