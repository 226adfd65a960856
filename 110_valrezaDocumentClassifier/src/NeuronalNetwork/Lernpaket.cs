using System;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    /// <summary>
    /// Speicherung mehrer Lernpattern
    /// </summary>
    [Serializable()]
    public class Lernpaket
    {
        /// <summary>
        /// Hashtable zum Speichern der Lernpattern
        /// </summary>
        public System.Collections.Hashtable Speicher;
        /// <summary>
        /// Dient zur Nummerierung der Lernpattern
        /// Ist auch indirekt die Anzahl der Pattern, da jedesmal, wenn ein pattern zum Paket dazu
        /// gegeben wird, der Wert um 1 erhoeht wird.
        /// </summary>
        private int innerCounter;

        public Lernpaket()
        {
            Speicher = new System.Collections.Hashtable();
        }

        /// <summary>
        /// Fuegt der vorhandenen Hashtable einen neuen Eintrag vom Typ Lernpattern zu
        /// </summary>
        /// <param name="pattern">Das Lernpattern, welches dem Paket zugefuegt werden soll</param>
        public void addLernpattern(Lernpattern pattern)
        {
            // The key is the insertion counter, so patterns are numbered 0, 1, 2 and so on.
            // Enumerating the Hashtable does not promise that order.
            Speicher.Add(innerCounter, pattern);
            innerCounter++;
        }

        /// <summary>
        /// Fuegt der vorhandenen Hashtable einen neuen Eintrag mit den gleichen Parametern 
        /// des Lernpatterns zu
        /// </summary>
        /// <param name="features">Das Pattern, welches den DocType identifiziert</param>
        /// <param name="docType">Der DocType</param>
        public void addLernpattern(string[] features, string docType)
        {
            // Lernpattern already performs this replacement; doing it here as well changes
            // nothing.
            docType = docType.Replace(';', '_');
            Lernpattern pattern = new Lernpattern(features, docType);
            Speicher.Add(innerCounter, pattern);
            innerCounter++;
        }

    }
}
