/*
 * Pairs a candidate value with its match percentage, which starts at 0. BankImproveresult.Compare
 * sets it to 100 on an exact match or to a comparer's quote.
 */
using System;

namespace valreza.Recognition.ImproveAndNormalize
{
    [Serializable]
    class AddressImproveResult
    {
        private string dataValue = "";

        private int percent=0;

        public int Percent
        {
            set
            {
                percent = value;
            }
            get
            {
                return percent;
            }
        }

        public string DataValue
        {
            set
            {
                dataValue = value;
            }
            get
            {
                return dataValue;
            }
        }
    }
}
