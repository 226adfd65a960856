/*
 * Tests whether every bit of bitToCheck is also set in a DataToSync value; checking None or
 * Unknown always yields true.
 */
namespace valreza.Learning.Domain.ValueObjects.CommonDataExchange
{
    public static class DataToSyncExtension
    {
        public static bool IsBitSet(this DataToSync dataToSync, DataToSync bitToCheck)
        {
            bool bitIsSet = false;
            if ((dataToSync & bitToCheck) == bitToCheck)
            {
                bitIsSet = true;
            }
            return bitIsSet;
        }
    }   
}
