/*
 * Holds a profile's barcode entries and relays their change events through three events of its
 * own, so a listener subscribes once instead of once per entry. SetEventhandler wires the entries;
 * the subscriptions are not serialized, so it has to run after the list is filled or read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using valreza.SplitThis.DocumentProcessing.ValrezaBarcodeComponentns.Enum;

namespace valreza.SplitThis.DocumentProcessing.Profile
{
    /// <summary>
    /// The barcode types of a profile. It passes on the changes of the barcodes it holds.
    /// </summary>
    public class ProfileBarcodesAll
    {
        public List<ProfileBarcodeSingle> SplitThisBarcodes = new List<ProfileBarcodeSingle>();

        /// <summary>
        /// True when at least one entry is Active. It is derived, so it is not serialized.
        /// </summary>
        [XmlIgnore]
        public bool OneOrMoreBarcode => SplitThisBarcodes != null && SplitThisBarcodes.Any(x => x.Active);

        public event EventHandler OnActiveBarcodesCountChanged;
        public event EventHandler OnRegExChanged;
        public event EventHandler OnDemoBarcodeChanged;

        /// <summary>
        /// Adds one inactive entry for each supported barcode type.
        /// </summary>
        public void FillEmptyBarcodes()
        {
            // Adds to the list without clearing it. Every enum value except Unsupported gets an
            // inactive entry with an empty pattern.
            foreach (ValrezaBarcodeType item in Enum.GetValues(typeof(ValrezaBarcodeType)))
            {
                if (item != ValrezaBarcodeType.Unsupported)
                {
                    SplitThisBarcodes.Add(new ProfileBarcodeSingle(item, false, ""));
                }
            }
            SetEventhandler();
        }

        public void SetEventhandler()
        {
            foreach (var barcode in SplitThisBarcodes)
            {
                // Each call subscribes again, so an entry wired twice raises each relayed event
                // twice. Active changes are relayed with a null sender; pattern and sample changes
                // keep the entry as the sender.
                barcode.OnActiveStateChanged += (s, e) => OnActiveBarcodesCountChanged?.Invoke(null, EventArgs.Empty);
                barcode.OnRegExChanged += (s, e) => OnRegExChanged?.Invoke(s, EventArgs.Empty);
                barcode.OnDemoBarcodeChanged += (s, e) => OnDemoBarcodeChanged?.Invoke(s, EventArgs.Empty);
            }
        }
    }
}
