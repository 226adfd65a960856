/*
 * Holds the dark processing settings, an enable flag, a percentage, a reference document count per
 * rule and two behaviour flags, and is marked obsolete. WriteDataTo is the one copy routine: Clone
 * creates a fresh instance and fills it through it, so a new field must be added there to survive
 * cloning, and to CompareTo to count in equality.
 */
using valreza.Data;
using System;

namespace valreza.CaptureThis.Common.Profiles
{
    [Serializable()]
    [Obsolete("Alt nicht verwendet!?")]
    public class DarkProcessingData : ICloneable
    {
        private bool clearNonDarkFields;

        #region standard implementation
        public bool DarkProcessingEnabled
        {
            get { return darkProcessingEnabled; }
            set { darkProcessingEnabled = value; }
        }


        public decimal Percentage
        {
            get { return percentage; }
            set { percentage = value; }
        }


        public int ReferenceDocumentsPerRule
        {
            get { return referenceDocumentsPerRule; }
            set { referenceDocumentsPerRule = value; }
        }

        public bool DarkInCompletion
        {
            get { return darkInCompletion; }
            set { darkInCompletion = value; }
        }

        public bool ClearNonDarkFields
        {
            get { return clearNonDarkFields; }
            set { clearNonDarkFields = value; }
        }

        /// <summary>
        /// Overwrites all five fields of target in place; a null target throws
        /// NullReferenceException.
        /// </summary>
        public void WriteDataTo(DarkProcessingData target)
        {
            target.clearNonDarkFields = this.clearNonDarkFields; ;
            target.darkInCompletion = this.darkInCompletion;
            target.darkProcessingEnabled = this.darkProcessingEnabled;
            target.percentage = this.percentage;
            target.referenceDocumentsPerRule = this.referenceDocumentsPerRule;
        }

        #region explicit implementation
        public object Clone()
        {
            DarkProcessingData c = new DarkProcessingData();
            WriteDataTo(c);
            return c;
        }

	    /// <summary>
	    /// Checks the same five fields as WriteDataTo; percentage is compared as a decimal by
	    /// value, so 100m and 100.00m match.
	    /// </summary>
	    public bool CompareTo(DarkProcessingData toCheck)
	    {
		    if(toCheck == null)
			    return false;
            if(clearNonDarkFields != toCheck.clearNonDarkFields)
                return false;
            if (toCheck.darkInCompletion != darkInCompletion)
                return false;
            if (toCheck.darkProcessingEnabled != darkProcessingEnabled)
                return false;
            if (toCheck.percentage != percentage)
                return false;
            if (toCheck.referenceDocumentsPerRule != referenceDocumentsPerRule)
                return false;
		    return true;
	    }

        #endregion


        #endregion//standard implementation

        /// <summary>
        /// Defaults for a new instance: disabled, percentage 100 and 100 reference documents per
        /// rule; Clone overwrites them all through WriteDataTo.
        /// </summary>
        private bool darkProcessingEnabled = false;
        private decimal percentage = 100m;
        private int referenceDocumentsPerRule = 100;
        private bool darkInCompletion = false;

        public DarkProcessingData()
        {
        }
    }
}
