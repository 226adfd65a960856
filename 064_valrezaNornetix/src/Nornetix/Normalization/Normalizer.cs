/*
 * NormalizeInvoiceNumber builds a set of lookup variants of one invoice number. It starts from the
 * input and its upper- and lower-case forms, then adds three derived rounds, each applied to every
 * entry so far. Duplicates are removed before the list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;

namespace Nornetix.Normalization
{
    public static class Normalizer
    {
        public static List<string> NormalizeInvoiceNumber(string input)
        {
            var list = new List<string>();
            list.Add(input);
            list.Add(input.ToUpper());
            list.Add(input.ToLower());
            // The count is taken before each loop so that entries added inside it are not
            // processed again in the same round. The list grows 3, 6, 12, 24 before Distinct, and
            // a null input throws at ToUpper.
            int countInitialList = list.Count;
            for (int i = 0; i < countInitialList; i++)
            {
                var tempString = list[i].RemoveSpecialChars(true);
                list.Add(tempString.Replace(" ", ""));
            }
            countInitialList = list.Count;
            for (int i = 0; i < countInitialList; i++)
            {
                list.Add(list[i].RemoveNonNumberChars().Replace(" ", ""));
            }

            countInitialList = list.Count;
            for (int i = 0; i < countInitialList; i++)
            {
                // TrimStart turns "007" into "7", and "000" into an empty string, which is kept in
                // the result.
                list.Add(list[i].TrimStart('0'));
            }

            return list.Distinct().ToList();
        }
    }
}
