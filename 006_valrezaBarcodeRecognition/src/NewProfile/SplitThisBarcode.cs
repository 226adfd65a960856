/*
 * Settings for one barcode type: whether it is active, a regex and a sample barcode tested against
 * it, plus a length range clamped at 1 and 99. Setting RegEx or DemoBarcode re-tests the sample
 * and stores the outcome in DemoRegExMatch before raising the matching event, so subscribers read
 * the new result. Setting Active raises its event with a null sender.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace valreza.BarcodeRecognition.NewProfile
{
    public class SplitThisBarcode
    {
        // Private Fields
        private int minLength;
        private int maxLength;
        private bool active;
        private string regEx;
        private string demoBarcode;

        // Props
        public int MinLength
        {
            get { return minLength; }
            set
            {
                minLength = GetProperMinBarcodeLength(value);
            }
        }
        public int MaxLength
        {
            get { return maxLength; }
            set
            {
                maxLength = GetProperMaxBarcodeLength(value);
            }
        }

        private static bool BarcodeLengthRangeCheck(int value)
        {
            var result = (value <= 99) && (value >= 1);
            return result;
        }

        /// <summary>
        /// 0 becomes 1 and values above 99 become 99. A smaller maximum also pulls the minimum
        /// down, e.g. min 10 and MaxLength = 5 leave both at 5.
        /// </summary>
        public int GetProperMaxBarcodeLength(int input)
        {
            if (input == 0) return 1;
            if (input > 99) return 99;
            if (input < minLength) minLength = input;
            return input;
        }

        /// <summary>
        /// Mirrors the maximum rule: with max 0, the field default, setting MinLength = 5 raises
        /// max to 5 as well.
        /// </summary>
        public int GetProperMinBarcodeLength(int input)
        {
            if (input == 0) return 1;
            if (input > 99) return 99;
            if (input > maxLength) maxLength = input;
            return input;
        }

        // Properties
        public BarcodeType BarcodeType { get; set; }
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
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
                this.CheckDemoBarcodeWithRegEx();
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
                this.CheckDemoBarcodeWithRegEx();
                OnDemoBarcodeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnDemoBarcodeChanged;
        private void CheckDemoBarcodeWithRegEx()
        {
            // A blank sample leaves DemoRegExMatch at its previous value; otherwise e.g. pattern
            // ^\d{5}$ with sample 12345 gives true.
            if (!string.IsNullOrWhiteSpace(demoBarcode))
            {
                Regex regex = new Regex(regEx);
                Match match = regex.Match(demoBarcode);
                DemoRegExMatch = match.Success;
            }
        }

        [XmlIgnore]
        public bool DemoRegExMatch { get; private set; }

        // ctor
        public SplitThisBarcode(BarcodeType barcodeType, bool active, string regEx)
        {
            BarcodeType = barcodeType;
            Active = active;
            RegEx = regEx;
            // Set through the field, so no DemoBarcode check or event runs; RegEx was assigned
            // while the sample was still null, so its check was skipped too.
            demoBarcode = "";
        }

        /// <summary>
        /// Used by XmlSerializer, which then sets each stored property through its setter.
        /// </summary>
        public SplitThisBarcode()
        {
        }

        // Methods
        public override string ToString()
        {
            return String.Format("{0},{1},{2},{3}", BarcodeType, Active, RegEx, demoBarcode);
        }
    }
}
