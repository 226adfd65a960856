/*
 * Process-wide static state: a name-keyed sorted dictionary of Doctype configurations with a
 * lookup helper, plus several public regex pattern strings.
 */
using System.Collections.Generic;
using valreza.AF.Common;
using System.Xml.Serialization;
using valreza.AF.Common.PageOcr;
using System.Drawing.Imaging;
using System.Xml.Schema;
using valreza.CaptureThis.Common;

namespace valreza.DocumentClassifier.Configuration
{
    public static class Statics
    {
        public static SortedDictionary<string, Doctype> Configurations
        {
            get { return configurations; }
            set { configurations = value; }
        }

        /// <summary>
        /// Returns null for unknown names rather than throwing. A null name makes the
        /// SortedDictionary lookup throw ArgumentNullException.
        /// </summary>
        public static Doctype GetConfiguration(string name)
        {
            if (Configurations.ContainsKey(name))
            {
                return configurations[name];
            }
            return null;
        }

        /// <summary>
        /// The leading "|" adds an empty alternative. Appended to another pattern it contributes
        /// more alternatives, but used alone it matches every input.
        /// </summary>
        public static string WordsRegex = "|anw(a|ä)lt";
        public static string regex = @"number|no\.|nr\.|betrag|value|amount|kosten|wert|summe|nummer|gewicht|n°|name|montant|sume|preis|paiement|bild|betreff|anlage|brutto|netto|mahnung|zahlungserinnerung|angebot|arbeitszeit|(.*material.*)|(.*abtret.*)|(.*kalkulation.*)|(.*abtrit.*)|(.*kenn.*)|(.*fahrzeug.*)|(.*techn.*)|(.*nation.*)|lieferschein|rechnung|(nr|no|n°)(\.|\:|\;|\\|\/|\,|\-|\)|=|>|\*|i|•|\#)?$|.*(tag)$|^pos(ition)?$";
        public static string learningRegex = null;
        /// <summary>
        /// Anchored at both ends, so the whole input must equal one of the alternatives, not merely
        /// contain it.
        /// </summary>
        public static string doctypeRegex = @"^(rechnung|lieferschein|auftrag|kostenvorschlag|kostenvoranschlag|invoice|faktura|facture|delivery note|bill|frachtbrief|bestellung|credit note|gutschrift|gutachten|(.*abtret.*)|(.*kalkulation.*)|(.*abtrit.*)|abtretungserkl.rung|liquidation|statement)$";
        /// <summary>
        /// The ^ anchor binds only to the first parenthesised group. The remaining alternatives
        /// after it match anywhere in the input.
        /// </summary>
        public static string badRegex = @"^(tel|fon|fax|iban|bic|bank|b.z|ust.?id)|telefon|telefax|blz|kto|konto|montag|dienstag|mittwoch|donnerstag|freitag|sa.stag|sonntag";
        /// <summary>
        /// Backing store shared by every caller in the process. Assigning Configurations replaces
        /// the whole dictionary.
        /// </summary>
        private static SortedDictionary<string, Doctype> configurations = new SortedDictionary<string, Doctype>();
    }
}
