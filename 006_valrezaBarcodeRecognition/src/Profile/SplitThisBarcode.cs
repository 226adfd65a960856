/*
 * Holds one barcode pattern of a profile: a BarcodeType flag, an active flag, a regex, a demo
 * barcode and a length range. Setting RegEx or DemoBarcode re-tests the demo barcode against the
 * regex and stores the outcome in DemoRegExMatch. Only then does it raise the matching change
 * event, so handlers read the updated flag. The length setters clamp their input and may move the
 * opposite bound. XmlSerializer rebuilds instances through the parameterless constructor and these
 * same setters.
 */
namespace valreza.BarcodeRecognition.Profile {
    using log4net;
    using System;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    /// <summary>
    /// Repräsentiert einen einzelnen, möglichen Barcode-Typen.
    /// </summary>
    public class SplitThisBarcode {
        #region Static Fields

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Fields

        private bool active;

        private int minLength = 1;
        private int maxLength = 99;

        private string regEx;

        private string demoBarcode;

        #endregion

        #region Public Properties

        /// <summary>
        /// Holt oder setzt die Mindestlänge für dieses Barcode-Muster.
        /// </summary>
        public int MinLength
        {
            get => minLength;
            set
            {
                // The helper may raise maxLength as a side effect: with maxLength 20, setting 30
                // stores 30 in both bounds.
                minLength = GetProperMinBarcodeLength(value);
            }
        }

        /// <summary>
        /// Holt oder setzt die Maximallänge für dieses Barcode-Muster.
        /// </summary>
        public int MaxLength
        {
            get => maxLength;
            set
            {
                maxLength = GetProperMaxBarcodeLength(value);
            }
        }

        /// <summary>
        /// Das tatsächliche BarcodeType eines Barcodes (als Flag) auf das
        /// entsprechende BarcodeType-Struct gemappt
        /// </summary>
        public BarcodeType BarcodeType { get; set; }

        /// <summary>
        /// Holt oder setzt den Aktiv-Status
        /// </summary>
        public bool Active
        {
            get => active;
            set
            {
                active = value;
                // Raised with a null sender, so handlers cannot tell from the sender which barcode
                // changed.
                OnActiveStateChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public event EventHandler OnActiveStateChanged;

        /// <summary>
        /// Holt oder setzt das Regex-Muster
        /// </summary>
        public string RegEx
        {
            get => regEx;
            set
            {
                regEx = value;
                // The check runs before the event, so OnRegExChanged handlers already see the new
                // DemoRegExMatch.
                CheckDemoBarcodeWithRegEx();
                OnRegExChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public event EventHandler OnRegExChanged;

        /// <summary>
        /// Holt oder setzt das Demo Barcode, welches zu Testzwecken dient.
        /// </summary>
        public string DemoBarcode
        {
            get => demoBarcode;
            set
            {
                demoBarcode = value;
                CheckDemoBarcodeWithRegEx();
                OnDemoBarcodeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnDemoBarcodeChanged;

        /// <summary>
        /// DemoRegExMatch keeps its previous value when either string is null or whitespace, or
        /// when the pattern does not compile. Regex.Match succeeds on a match anywhere in the text
        /// unless the pattern is anchored: pattern \d{8} matches demo A12345678B.
        /// </summary>
        private void CheckDemoBarcodeWithRegEx()
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(demoBarcode) && !String.IsNullOrWhiteSpace(regEx))
                {
                    var regex = new Regex(regEx);
                    var match = regex.Match(demoBarcode);
                    DemoRegExMatch = match.Success;
                }
            }
            catch (Exception ex)
            {
                // An invalid pattern throws from the Regex constructor, but it is only logged, so
                // setting a bad RegEx never fails.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Derived from RegEx and DemoBarcode, so it is not written to XML and is recomputed when
        /// those properties are set during deserialization.
        /// </summary>
        [XmlIgnore]
        public bool DemoRegExMatch { get; private set; }

        #endregion

        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ <see cref="SplitThisBarcode"/>.
        /// </summary>
        public SplitThisBarcode(BarcodeType barcodeType, bool active, string regEx) {
            // The regex check inside RegEx finds demoBarcode still null, so DemoRegExMatch stays
            // false.
            BarcodeType = barcodeType;
            Active = active;
            RegEx = regEx;
            // Assigned to the field directly, so no match check and no OnDemoBarcodeChanged event
            // happen here.
            demoBarcode = "";
        }

        /// <summary>
        /// MinLength and MaxLength are not part of this comma-joined text, and a null RegEx prints
        /// as empty.
        /// </summary>
        public override string ToString() {
            return $"{BarcodeType},{Active},{RegEx},{demoBarcode}";
        }
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; the fields keep their declared
        /// defaults: inactive, range 1 to 99.
        /// </summary>
        public SplitThisBarcode() {

        }

        private static bool BarcodeLengthRangeCheck(int value) {
            var result = value <= 99;
            if (result)
            {
                if (value < 1)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the value to store as maxLength. 0 becomes 1 and anything above 99 becomes 99.
        /// Otherwise the input is kept, and if it is below minLength, minLength is lowered to it:
        /// with minLength 10, input 5 leaves both bounds at 5.
        /// </summary>
        public int GetProperMaxBarcodeLength(int input) {
            if (input == 0) {
                return 1;
            }
            if (input > 99) {
                return 99;
            }
            if (input < minLength) {
                minLength = input;
            }
            return input;
        }

        /// <summary>
        /// Mirror of the max helper: 0 becomes 1, above 99 becomes 99, and an input above maxLength
        /// raises maxLength to it before being returned.
        /// </summary>
        public int GetProperMinBarcodeLength(int input) {
            if (input == 0) {
                return 1;
            }
            if (input > 99) {
                return 99;
            }
            if (input > maxLength) {
                maxLength = input;
            }
            return input;
        }
    }
}
