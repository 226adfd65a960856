 /*
  * Searches every subset of a list by brute force, using each integer from 0 to 2^n − 1 as a
  * bitmask that picks elements, and returns the first subset a caller-supplied predicate accepts.
  */
 using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;


namespace valreza.Learning.Core.Services.ERP
{
    public class AllPossibilitiesChecker
    {
        public IList<T> Test<T>(IList<T> allAvailableData, TestLogic<T> checkLogik)
        {

            // With 3 items the counter is 8, and mask i = 5 (binary 101) yields elements 0 and 2
            // in list order.
            var counter = GetPossibilitiesByCountOfValues(allAvailableData.Count);
            var possibilities = new List<List<T>>();
            for (int i = 0; i < counter; i++)
            {
                var testData = new List<T>();
                for (int j = 0; j < allAvailableData.Count; j++)
                {
                    if (IsBitSet(i, j))
                    {
                        var entity = allAvailableData[j];
                        testData.Add(entity);
                    }
                }
                if (checkLogik(testData))
                    possibilities.Add(testData);
            }
            // Mask 0, the empty list, is tested first; if no subset passes, an empty list is
            // returned, not null.
            return possibilities.FirstOrDefault() ?? new List<T>();
        }

        public static int GetPossibilitiesByCountOfValues(int count)
        {
            int output = 1;

            for (int i = 0; i < count; i++)
            {
                output *= 2;
            }
            return output;
        }

        public static bool IsBitSet<T>(T t, int pos) where T : struct, IConvertible
        {
            long val = t.ToInt64(CultureInfo.CurrentCulture);
            return (val & (1 << pos)) != 0;
        }

        public delegate bool TestLogic<T>(IList<T> data);
    }
}
