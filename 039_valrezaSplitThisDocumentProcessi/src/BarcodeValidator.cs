/*
 * Decides whether recognised barcodes match a profile definition and records the outcome on each
 * barcode. The constructor keeps only the active profile entries. Validate then checks a barcode
 * against them in list order, and ValidateList applies Validate to every barcode in a list. A
 * barcode is Valid as soon as one active entry of the same type accepts its length and pattern,
 * and Invalid when none does.
 */
using valreza.SplitThis.DocumentProcessing.Profile;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace valreza.SplitThis.DocumentProcessing
{
    public class BarcodeValidator
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Filled once by the constructor and only read afterwards; entry order decides which
        /// profile entry is tried first.
        /// </summary>
        private readonly List<ProfileBarcodeSingle> activeProfileBarcodes = new List<ProfileBarcodeSingle>();

        #region Constructor

        //-----------------------------------------------------------------------
        #region public BarcodeValidator(ProfileBarcodesAll profileBarcodesAllSettings)

        public BarcodeValidator(ProfileBarcodesAll profileBarcodesAllSettings)
        {
            // If reading the settings throws, the entries added before the failure stay in use and
            // the validator is still created, so later barcodes are checked against a partial
            // list.
            try
            {
                foreach (var barcode in profileBarcodesAllSettings.SplitThisBarcodes)
                {
                    if (barcode.Active)
                    {
                        activeProfileBarcodes.Add(barcode);
                    }
                }

                // With no active entries, every later Validate call marks the barcode Invalid.
                if (activeProfileBarcodes.Count == 0)
                {
                    _log.Error("Keine aktiven Barcode vorhanden. Kein Dokumment kann erkannt werden!");
                }
            }
            catch (Exception exception)
            {
                _log.Error("Problme beim initialisieren des Barcodecheckers");
                _log.Error(exception);
            }
        }

        #endregion

        #endregion

        #region Validierung

        //-----------------------------------------------------------------------
        #region public void ValidateList(List<ValrezaBarcode> barcodes)

        /// <summary>
        /// Checks if the given barcode can be found in barcodes and sets its state to "Valid" and "Invalid"
        /// </summary>
        /// <param name="barcodes"></param>
        public void ValidateList(List<ValrezaBarcode> barcodes)
        {
            // A null list throws here, because this loop has no exception handling of its own;
            // failures for a single barcode are handled inside Validate.
            foreach (var barcode in barcodes)
            {
                Validate(barcode);
            }
        }
        #endregion

        #region public void Validate(ValrezaBarcode barcode)

        /// <summary>
        /// Checks if the given barcode can be found in the loaded profile barcodes
        /// </summary>
        /// <param name="barcode"></param>
        public void Validate(ValrezaBarcode barcode)
        {
            try
            {
                foreach (var profileBarcode in activeProfileBarcodes)
                {
                    if (barcode.Type == profileBarcode.BarcodeType)
                    {
                        // All three checks run before they are combined, so each one logs even
                        // when an earlier one already failed. Example: MinLength 5, MaxLength 10
                        // and a value of length 8 pass both length checks, and the result then
                        // depends only on the pattern.
                        bool isLengthValidMin = CheckMinLength(profileBarcode.MinLength, barcode.Value.Length);
                        bool isLengthValidMax = CheckMaxLength(profileBarcode.MaxLength, barcode.Value.Length);
                        bool isValidRegex = CheckRegex(profileBarcode.RegEx, barcode.Value);

                        bool isValidDocumentBarcode = isValidRegex && isLengthValidMin && isLengthValidMax;

                        if (isValidDocumentBarcode)
                        {
                            barcode.ValidState = ValrezaBarcodeComponentns.Enum.BarcodeValidState.Valid;
                            // Returns on the first accepting entry, so later entries of the same
                            // type are not consulted.
                            return;
                        }
                    }
                }

                // Reached only when no active entry of the barcode's type accepted it, including
                // when no entry has that type.
                barcode.ValidState = ValrezaBarcodeComponentns.Enum.BarcodeValidState.Invalid;
            }
            catch (Exception exception)
            {
                // A null Value or a pattern that Regex cannot parse ends up here, and ValidState
                // then keeps whatever it held before the call.
                _log.Error(exception);
            }
        }

        #endregion

        //-----------------------------------------------------------------------
        #region private bool CheckMinLength(int minLength, int barcodeLength)

        private bool CheckMinLength(int minLength, int barcodeLength)
        {
            // Inclusive bound: a length equal to minLength passes.
            if (minLength <= barcodeLength)
            {
                _log.Debug("Barcode Mindestlänge OK");
                return true;
            }
            else
            {
                _log.Info("Barcode Mindestlänge nicht OK");
                return false;
            }
        }

        #endregion

        #region private bool CheckMaxLength(int maxLength, int barcodeLength)

        private bool CheckMaxLength(int maxLength, int barcodeLength)
        {
            // Inclusive bound: a length equal to maxLength passes.
            if (maxLength >= barcodeLength)
            {
                _log.Debug("Barcode Maximallänge OK");
                return true;
            }
            else
            {
                _log.Info("Barcode nicht Maximallänge OK");
                return false;
            }
        }

        #endregion

        #region private bool CheckRegex(string regex, string barcodeString)

        private bool CheckRegex(string regex, string barcodeString)
        {
            // A missing or blank pattern accepts every value. Regex.IsMatch succeeds on a match
            // anywhere in the string, so a pattern needs ^ and $ to constrain the whole value.
            if (!string.IsNullOrWhiteSpace(regex))
            {
                if (!Regex.IsMatch(barcodeString, regex))
                {
                    _log.Debug("Barcode " + barcodeString + " stimmt NICHT den RegEx Vorgaben " + regex + " überein");
                    return false;
                }
                else
                {
                    _log.Debug("Barcode " + barcodeString + " stimmt mit den RegEx Vorgaben " + regex + " überein");
                    return true;
                }
            }
            else
            {
                _log.Debug("Kein RegEx zum prüfen des Barcodes vorhanden");
                return true;
            }
        }

        #endregion

        #endregion
    }
}
