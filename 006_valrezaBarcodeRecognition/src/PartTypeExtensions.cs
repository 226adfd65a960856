using System;
using valreza.Recognition;

namespace valreza.BarcodeRecognition
{
    public static class PartTypeExtensions
    {
        /// <summary>
        /// True for the part types that need an extra value: free text, or a character count for
        /// the first or last X characters of the barcode.
        /// </summary>
        public static bool NeedsConfig(this PartType item)
        {
            if (item == PartType.Freitext)
                return true;
            else if (item == PartType.ErsteXZeichenVomBarcode)
                return true;
            else if (item == PartType.LetzteXZeichenVomBarcode)
                return true;
            else
                return false;
        }
    }


    [Serializable]
    public class PartTypeValuePair
    {
        private PartType partType;
        private string value;

        public PartTypeValuePair()
        {
        }

        /// <summary>
        /// This constructor keeps the value only for the types that need config and ignores it for
        /// every other type. The Value setter stores it without that check.
        /// </summary>
        public PartTypeValuePair(PartType partType, string value)
        {
            this.partType = partType;
            if (this.partType.NeedsConfig())
                this.value = value;
        }

        [SerializeToScript]
        public PartType PartType
        {
            get { return partType ; }
            set { partType = value; }
        }

        [SerializeToScript]
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
