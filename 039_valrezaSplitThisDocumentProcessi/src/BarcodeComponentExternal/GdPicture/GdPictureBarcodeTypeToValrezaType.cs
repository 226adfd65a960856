/*
 * Maps a GdPicture 1D barcode type to ValrezaBarcodeType by its enum name. The name must begin
 * with Barcode1DReader; that prefix is stripped and the rest is matched against a fixed set of
 * names, so Barcode1DReaderCode39 becomes Code39. A name without the prefix, or with an unlisted
 * remainder, gives Unsupported.
 */
using System;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;
using GdPicture14;
using log4net;

namespace valreza.SplitThis.DocumentProcessing.BarcodeComponentExternal.GdPicture
{
    public static class GdPictureBarcodeTypeToValrezaType
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static ValrezaBarcodeType Transform(Barcode1DReaderType input)
        {
            string text = input.ToString();

            try
            {
                //Barcode1DReaderCode39 --> Code39
                if (!text.StartsWith("Barcode1DReader"))
                {
                    // A name without the prefix is logged as a warning and returned as Unsupported
                    // before any matching.
                    Log.Warn($"{input} starte nicht mit {"Barcode1DReader"}. BarcodeType kann nicht erkannt werden");
                    return ValrezaBarcodeType.Unsupported;
                }
                
                text = text.Replace("Barcode1DReader", "");
            }
            catch (Exception e)
            {
                // If the string handling throws, text keeps the full enum name, which matches no
                // case below, so the result is Unsupported.
                Log.Error(e);
            }

            switch (text)
            {
                case "EAN13":
                    return ValrezaBarcodeType.Ean13;
                case "Interleaved2of5":
                    // GdPicture's Interleaved2of5 is reported as Code25.
                    return ValrezaBarcodeType.Code25;
                case "UPCA":
                    return ValrezaBarcodeType.Upca;
                case "UPCE":
                    return ValrezaBarcodeType.Upce;
                case "Code39":
                    return ValrezaBarcodeType.Code39;
                case "Code128":
                    return ValrezaBarcodeType.Code128;
                case "EAN8":
                    return ValrezaBarcodeType.Ean8;
                case "Codebar":
                    return ValrezaBarcodeType.Codebar;
                default:
                    return ValrezaBarcodeType.Unsupported;
            }
        }

    }
}
