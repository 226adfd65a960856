/*
 * Holds one named text value of an address record together with four state flags. The name and
 * value start as empty strings, and all flags start false.
 */
using System;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    public class AddressDataField
    {
        /// <summary>
        /// BankImproveresult.Compare compares this value with == against expected values, so any
        /// difference in whitespace or case counts as a mismatch.
        /// </summary>
        private string value = "";
        private string name = "";
        private bool valid = false;
        /// <summary>
        /// EmptyRegion, RemoveField and CreateField are plain flags with no logic here; their
        /// effect depends on the code that reads them.
        /// </summary>
        private bool emptyRegion = false;
        private bool removeField = false;
        private bool createField = false;

        public string Value {
            set
            {
                this.value = value;
            }
            get
            {
                return value;
            }
        }
        public string Name
        {
            set
            {
                name = value;
            }
            get
            {
                return name;
            }
        }
        public bool Valid
        {
            set
            {
                valid = value;
            }
            get
            {
                return valid;
            }
        }
        public bool EmptyRegion
        {
            set
            {
                emptyRegion = value;
            }
            get
            {
                return emptyRegion;
            }
        }
        public bool RemoveField
        {
            set
            {
                removeField = value;
            }
            get
            {
                return removeField;
            }
        }
        public bool CreateField
        {
            set
            {
                createField = value;
            }
            get
            {
                return createField;
            }
        }
    }
}
