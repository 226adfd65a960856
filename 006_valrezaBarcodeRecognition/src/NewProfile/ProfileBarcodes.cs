/*
 * Keeps a profile's per-type barcode settings as a list of SplitThisBarcode entries and relays
 * their change events upward. FillEmptyBarcodes creates one inactive entry per BarcodeType value
 * for a new profile. SetEventhandler wires entries that came from XML deserialization. Either way,
 * each entry's Active, RegEx and DemoBarcode changes reach this class's three events, and
 * OneOrMoreBarcode reports whether any entry is active.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using log4net;
using System.Reflection;

namespace valreza.BarcodeRecognition.NewProfile
{
    /// <summary>
    /// Class to hold all barcodetypes with:
    /// Active -> Barcodetype should be recognise at splitting or not
    /// RegEx -> The regex expression to control the recogniton settings for this barcodetype
    /// DemoBarcode -> Barcode sample with this barcode type to test the regex
    /// </summary>
    public class ProfileBarcodes
    {
        // ctor
        public ProfileBarcodes()
        {
        }

        // Props
        [XmlIgnore]
        public bool OneOrMoreBarcode
        {
            get { return this.CheckIfOneOrMoreBarcodePresent(); }
        }

        public void FillEmptyBarcodes()
        {
            BarcodeType[] barcodeTypes = (BarcodeType[])Enum.GetValues(typeof(BarcodeType));

            foreach (var item in barcodeTypes)
            {
                // Handlers are attached after construction, so the constructor's Active and RegEx
                // assignments raise no events here.
                SplitThisBarcode split = new SplitThisBarcode(item, false, "");
                split.OnActiveStateChanged += SplitThisBarcode_OnActiveStateChanged;
                split.OnRegExChanged += SplitThisBarcode_OnRegExChanged;
                split.OnDemoBarcodeChanged += SplitThisBarcode_OnDemoBarcodeChanged;
                this.SplitThisBarcodes.Add(split);
            }
        }
        /// <summary>
        /// Each call adds another subscription per entry, so calling it on entries that are already
        /// wired makes every relay fire twice.
        /// </summary>
        public void SetEventhandler()
        {
            if (this.SplitThisBarcodes.Count > 0)
            {
                foreach (SplitThisBarcode barcodeType in SplitThisBarcodes)
                {
                    barcodeType.OnActiveStateChanged += SplitThisBarcode_OnActiveStateChanged;
                    barcodeType.OnRegExChanged += SplitThisBarcode_OnRegExChanged;
                    barcodeType.OnDemoBarcodeChanged += SplitThisBarcode_OnDemoBarcodeChanged;
                }
            }
        }

        public event EventHandler OnRegExChanged;
        private void SplitThisBarcode_OnDemoBarcodeChanged(object sender, EventArgs e)
        {
            this.OnDemoBarcodeChanged?.Invoke(sender, EventArgs.Empty);
        }

        public event EventHandler OnDemoBarcodeChanged;
        private void SplitThisBarcode_OnRegExChanged(object sender, EventArgs e)
        {
            this.OnRegExChanged?.Invoke(sender, EventArgs.Empty);
        }

        public event EventHandler OnActiveBarcodesCountChanged;
        /// <summary>
        /// Active changes are relayed with a null sender, while RegEx and DemoBarcode changes keep
        /// the changed entry as sender.
        /// </summary>
        private void SplitThisBarcode_OnActiveStateChanged(object sender, EventArgs e)
        {
            this.CheckIfOneOrMoreBarcodePresent();
            this.OnActiveBarcodesCountChanged?.Invoke(null, EventArgs.Empty);
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Returns true at the first active entry. A null or empty list gives false, and an
        /// exception during the loop is logged and also gives false.
        /// </summary>
        private bool CheckIfOneOrMoreBarcodePresent()
        {
            if (this.SplitThisBarcodes == null) return false;
            try
            {
                foreach (SplitThisBarcode barcodeType in this.SplitThisBarcodes)
                {
                    if (barcodeType.Active) return true;
                }
            }
            catch (Exception exp)
            {
                Log.Error(exp);
            }
            return false;
        }

        /// <summary>
        /// A public field, so XmlSerializer writes and reads the list; OneOrMoreBarcode is
        /// XmlIgnore and only computed.
        /// </summary>
        public List<SplitThisBarcode> SplitThisBarcodes = new List<SplitThisBarcode>();
    }
}
