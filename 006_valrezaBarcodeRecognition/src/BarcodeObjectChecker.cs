/*
 * Keeps the profile's active barcode definitions and checks a barcode reported by the DTK reader
 * library against them. A barcode passes when some active definition has the same type, once the
 * internal BarcodeType is mapped to DTK's BarcodeTypeEnum, and the barcode's text length lies
 * within that definition's minimum and maximum and matches its regular expression if one is set.
 * Definitions are tried in profile order, and checking stops at the first one that accepts. Each
 * check writes its outcome to the log4net debug log.
 */
using System;
using System.Collections.Generic;
using valreza.BarcodeRecognition.Profile;
using DTKBarReaderLib;
using log4net;

namespace valreza.BarcodeRecognition
{
    public class BarcodeObjectChecker
    {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Filled once in the constructor and in profile order, so later changes to a definition's
        /// Active flag are not seen by this instance.
        /// </summary>
        private readonly List<SplitThisBarcode> activeProfileBarcodes = new List<SplitThisBarcode>();
        
        public BarcodeObjectChecker(ProfileBarcodes profileBarcodes)
        {
            foreach (SplitThisBarcode profileBarcode in profileBarcodes.SplitThisBarcodes)
            {
                if (profileBarcode.Active)
                {
                    activeProfileBarcodes.Add(profileBarcode);
                }
            }

            // An empty list only produces an error log entry; Validate then finds nothing to
            // compare against and always returns false.
            if (activeProfileBarcodes.Count == 0)
            {
                _log.Error("Keine aktiven Barcode vorhanden. Kein Dokumment kann erkannt werden!");
            }
        }

        /// <summary>
        /// Example: an active Code39 definition with MinLength 5, MaxLength 10 and RegEx ^\d+$
        /// accepts a Code39 barcode "12345678" (length 8, all digits), while a Code128 barcode with
        /// the same text skips that definition because the types differ.
        /// </summary>
        public bool Validate(Barcode barcode)
        {
            var validated = false;
            
            foreach (SplitThisBarcode profileBarcode in activeProfileBarcodes)
            {
                // The mapping runs for every active definition until one accepts, so an active
                // definition whose type is not in the mapping throws ArgumentOutOfRangeException
                // out of Validate.
                var dtkBarcodeTypeEnum = ConvertBarcodeFromInternalToDTK(profileBarcode.BarcodeType);

                if (barcode.Type == dtkBarcodeTypeEnum)
                {
                    var lengthOk = CheckMinLength(profileBarcode.MinLength, barcode.BarcodeString.Length);
                    var maxLengthOk = CheckMaxLength(profileBarcode.MaxLength, barcode.BarcodeString.Length);
                    var regexOk = CheckRegex(profileBarcode.RegEx, barcode.BarcodeString);
                    var isEan13 = IsValidEan13(barcode);

                    // The flag is overwritten on each definition with a matching type, but the
                    // loop breaks as soon as it is true, so the result is true exactly when some
                    // definition accepts.
                    validated = regexOk && lengthOk && maxLengthOk;
                    if (validated)
                    {
                        break;
                    }
                }
            }
            return validated;
        }

        private bool IsValidEan13(Barcode barcode)
        {
            if (barcode.Type == BarcodeTypeEnum.BarCode_EAN_13 && !string.IsNullOrEmpty(barcode.BarcodeString))
            {
                if (barcode.BarcodeString[0] == 0)
                {
                    _log.WarnFormat("Ean13 Barcode '{0}' könnte Upca sein.", barcode.BarcodeString);
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The bound is inclusive: a minimum of 5 accepts a 5-character barcode.
        /// </summary>
        private bool CheckMinLength(int minLength, int barcodeLength)
        {
            if (minLength <= barcodeLength)
            {
                _log.Debug("Barcode Mindestlänge OK");
                return true;
            }

            _log.Debug("Barcode Mindestlänge nicht OK");
            return false;
        }

        /// <summary>
        /// The bound is inclusive as well, so equal min and max values demand exactly that length.
        /// </summary>
        private bool CheckMaxLength(int maxLength, int barcodeLength)
        {
            if (maxLength >= barcodeLength)
            {
                _log.Debug("Barcode Maximallänge OK");
                return true;
            }

            _log.Debug("Barcode nicht Maximallänge OK");
            return false;
        }

        /// <summary>
        /// A null, empty or whitespace-only pattern accepts every barcode. Regex.IsMatch succeeds
        /// on a match anywhere in the text unless the pattern is anchored, and a malformed pattern
        /// throws ArgumentException.
        /// </summary>
        private bool CheckRegex(string regex, string barcodeString)
        {
            if (!string.IsNullOrWhiteSpace(regex))
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(barcodeString, regex))
                {
                    _log.Debug("Barcode stimmt nicht den RegEx Vorgaben überein");
                    return false;
                }

                _log.Debug("Barcode stimmt mit den RegEx Vorgaben überein");
                return true;
            }

            _log.Debug("Kein RegEx zum prüfen des Barcodes vorhanden");
            return true;
        }

        /// <summary>
        /// Translates the profile's barcode type to the reader library's enum; any type without a
        /// case here throws ArgumentOutOfRangeException.
        /// </summary>
        private BarcodeTypeEnum ConvertBarcodeFromInternalToDTK(BarcodeType barcodeType)
        {
            switch (barcodeType)
            {
                case BarcodeType.Codabar:
                    return BarcodeTypeEnum.BarCode_Codabar;
                case BarcodeType.Code25:
                    return BarcodeTypeEnum.BarCode_Code25;
                case BarcodeType.Code39:
                    return BarcodeTypeEnum.BarCode_Code39;
                case BarcodeType.Code128:
                    return BarcodeTypeEnum.BarCode_Code128;
                case BarcodeType.Ean8:
                    return BarcodeTypeEnum.BarCode_EAN_8;
                case BarcodeType.Ean13:
                    return BarcodeTypeEnum.BarCode_EAN_13;
                case BarcodeType.Upca:
                    return BarcodeTypeEnum.BarCode_UPCA;
                case BarcodeType.Upce:
                    return BarcodeTypeEnum.BarCode_UPCE;
                case BarcodeType.Pdf417:
                    return BarcodeTypeEnum.BarCode_PDF_417;
                default:
                    throw new ArgumentOutOfRangeException(nameof(barcodeType), barcodeType, null);
            }
        }
    }
}
