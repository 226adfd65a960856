/*
 * Holds the profile's barcode settings, one entry per barcode type, and relays their change
 * events. Regex and demo-barcode changes are forwarded with the original sender, while
 * active-state changes raise OnActiveBarcodesCountChanged. Handlers are attached either when
 * FillEmptyBarcodes creates the entries or, for a list filled by deserialization, by a later
 * SetEventhandler call.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Reflection;
using log4net;

namespace valreza.BarcodeRecognition.Profile
{
    public class ProfileBarcodes
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A public field, so XmlSerializer writes and reads it; event subscriptions are not
        /// serialized with it.
        /// </summary>
        public List<SplitThisBarcode> SplitThisBarcodes = new List<SplitThisBarcode>();

        public event EventHandler OnActiveBarcodesCountChanged;
        [XmlIgnore]
        public bool OneOrMoreBarcode
        {
            // Computed on each read by scanning the list; XmlIgnore keeps it out of the saved
            // profile.
            get { return CheckIfOneOrMoreBarcodePresent(); }
        }

        /// <summary>
        /// Appends one inactive entry with an empty pattern for each BarcodeType value. It does not
        /// clear existing entries, so calling it on a filled list adds duplicates.
        /// </summary>
        public void FillEmptyBarcodes()
        {
            foreach (BarcodeType barcodeType in Enum.GetValues(typeof(BarcodeType)))
            {
                SplitThisBarcode barcode = new SplitThisBarcode(barcodeType, false, "");
                barcode.OnActiveStateChanged += SplitThisBarcode_OnActiveStateChanged;
                barcode.OnRegExChanged += SplitThisBarcode_OnRegExChanged;
                barcode.OnDemoBarcodeChanged += SplitThisBarcode_OnDemoBarcodeChanged;
                SplitThisBarcodes.Add(barcode);
            }
        }

        /// <summary>
        /// Each call adds the handlers again, so calling it twice makes every forwarded event fire
        /// twice.
        /// </summary>
        public void SetEventhandler()
        {
            if (SplitThisBarcodes.Count > 0)
            {
                foreach (var splitThisBarcode in SplitThisBarcodes)
                {
                    splitThisBarcode.OnActiveStateChanged += SplitThisBarcode_OnActiveStateChanged;
                    splitThisBarcode.OnRegExChanged += SplitThisBarcode_OnRegExChanged;
                    splitThisBarcode.OnDemoBarcodeChanged += SplitThisBarcode_OnDemoBarcodeChanged;
                }
            }
        }

        public event EventHandler OnRegExChanged;

        private void SplitThisBarcode_OnDemoBarcodeChanged(object sender, EventArgs e)
        {
            if (OnDemoBarcodeChanged != null)
                OnDemoBarcodeChanged(sender, new EventArgs());
        }

        public event EventHandler OnDemoBarcodeChanged;

        private void SplitThisBarcode_OnRegExChanged(object sender, EventArgs e)
        {
            if (OnRegExChanged != null)
                OnRegExChanged(sender, new EventArgs());
        }

        private void SplitThisBarcode_OnActiveStateChanged(object sender, EventArgs e)
        {
            CheckIfOneOrMoreBarcodePresent();
            // The count event carries a null sender and no data, so the new state has to be read
            // from OneOrMoreBarcode.
            if (OnActiveBarcodesCountChanged != null)
                OnActiveBarcodesCountChanged(null, new EventArgs());
        }

        /// <summary>
        /// Returns true as soon as one entry is active. A null list, or an exception during the
        /// scan, yields false.
        /// </summary>
        private bool CheckIfOneOrMoreBarcodePresent()
        {
	        if (SplitThisBarcodes == null)
	        {
		        return false;
	        }
	        try
            {
                foreach (var splitThisBarcode in SplitThisBarcodes)
                {
                    if (splitThisBarcode.Active)
                    {
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex);
            }
	        return false;
        }
    }
}
