/*
 * Looks up the supplier, project or Mandant linked to the order number held in the
 * "BestellnummerAX" field. Each method reads that field's text and passes it to
 * GetColumnValuesFromValueList with "PurchNum", the list named in _valueListName and the wanted
 * column. It returns the resulting value only when all returned entries agree, and an empty string
 * otherwise. The Mandant lookup adds a fallback that uses the "Debitor" field when the entries
 * disagree.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.Services;

namespace Drasanor
{
    public class AXManager : ProgrammabilityHelper
    {
        private string _valueListName = "BestellnummerAX";
        public string GetSuppliersFromAx()
        {
            var value = GetFieldValue("BestellnummerAX");
            if (value != null && !String.IsNullOrEmpty(value.ToString()))
            {
                var values = GetColumnValuesFromValueList(value.ToString(), "PurchNum", _valueListName, "Supplier");

                // All entries must be equal: ["A","A"] returns "A", while ["A","B"] or an empty
                // result falls through to the empty string.
                if (values != null && values.Count > 0 && values.Distinct().Count() == 1)
                {
                    return values.ElementAt(0).ToString();
                }
            }
            return string.Empty;
        }

        public string GetProjectFromAx()
        {
            var value = GetFieldValue("BestellnummerAX");
            if (value != null && !String.IsNullOrEmpty(value.ToString()))
            {
                var values = GetColumnValuesFromValueList(value.ToString(), "PurchNum", _valueListName, "Project");

                if (values != null && values.Count > 0 && values.Distinct().Count() == 1)
                {
                    return values.ElementAt(0).ToString();
                }
            }
            return string.Empty;
        }

        internal string GetMandantFromAX()
        {
            var value = GetFieldValue("BestellnummerAX");
            if (value != null && !String.IsNullOrEmpty(value.ToString()))
            {
                var values = GetColumnValuesFromValueList(value.ToString(), "PurchNum", _valueListName, "Mandant");
                // Debitor is read before the check but is used only by the fallback below.
                var debitorValue = GetFieldValue("Debitor");
                if (values != null && values.Count > 0 && values.Distinct().Count() == 1)
                {
                    return values.ElementAt(0).ToString();
                }
                // Wenn mehrere Mandanten vorhanden sind, wird der Mandant genommen, der übereinstimmt. 
                // Bedingung: Debitor muss gesetzt sein
                if (values != null && values.Count > 1 && debitorValue != null && debitorValue.ToString() != "")
                {
                    // Each entry is cast to string. For ["10","20"] with Debitor "20" this returns
                    // "20", and with Debitor "30" it ends with the empty string.
                    foreach (string s in values)
                    {
                        if (s == debitorValue.ToString()) {
                            return debitorValue.ToString();
                        }
                    }
                }
            }
            return string.Empty;
        }
    }
}
