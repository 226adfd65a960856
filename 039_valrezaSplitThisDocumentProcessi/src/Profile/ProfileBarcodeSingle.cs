/*
 * Holds one barcode type's settings and keeps DemoRegExMatch current. Setting RegEx or DemoBarcode
 * tests the sample against the pattern again before it raises that property's change event.
 * Changes to Active, RegEx and DemoBarcode are announced through three events. DemoRegExMatch is
 * not serialized; XmlSerializer fills the object through the setters, and those setters compute it
 * again.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;

namespace valreza.SplitThis.DocumentProcessing.Profile
{
    /// <summary>
    /// The settings of one barcode type in a profile: active, length range, pattern and a sample
    /// barcode to try the pattern on.
    /// </summary>
    public class ProfileBarcodeSingle
    {
        /// <summary>
        /// These defaults hold when neither the constructor nor the serialized data sets a length.
        /// Nothing keeps MinLength at or below MaxLength.
        /// </summary>
        private int minLength = 1;
        private int maxLength = 99;
        private bool active;
        private string regEx;
        private string demoBarcode;

        public ValrezaBarcodeType BarcodeType { get; set; }

        public int MinLength
        {
            get { return minLength; }
            set { minLength = value; }
        }

        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }

        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                // Raised on every set, even when the value is unchanged, with null as the sender.
                OnActiveStateChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public event EventHandler OnActiveStateChanged;

        public string RegEx
        {
            get { return regEx; }
            set
            {
                regEx = value;
                // The test runs before the event, so OnRegExChanged handlers already see the new
                // DemoRegExMatch.
                CheckDemoBarcodeWithRegEx();
                OnRegExChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnRegExChanged;

        public string DemoBarcode
        {
            get { return demoBarcode; }
            set
            {
                demoBarcode = value;
                CheckDemoBarcodeWithRegEx();
                OnDemoBarcodeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnDemoBarcodeChanged;

        [XmlIgnore]
        public bool DemoRegExMatch { get; private set; }

        private void CheckDemoBarcodeWithRegEx()
        {
            // A null, empty or whitespace sample leaves DemoRegExMatch at its previous value. A
            // null pattern is passed as an empty one.
            if (!string.IsNullOrWhiteSpace(demoBarcode))
            {
                DemoRegExMatch = Regex.IsMatch(demoBarcode, regEx ?? "");
            }
        }

        public ProfileBarcodeSingle(ValrezaBarcodeType barcodeType, bool active, string regEx)
        {
            BarcodeType = barcodeType;
            Active = active;
            // demoBarcode is still null while RegEx is set, so no test runs. It is then set
            // through the field, which raises no event.
            RegEx = regEx;
            demoBarcode = "";
        }

        /// <summary>
        /// XmlSerializer needs this constructor.
        /// </summary>
        public ProfileBarcodeSingle()
        {
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", BarcodeType, Active, RegEx, demoBarcode);
        }
    }
}
