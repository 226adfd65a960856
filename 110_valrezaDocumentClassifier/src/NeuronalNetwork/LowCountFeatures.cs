using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    /// <summary>
    /// Eine Hilfsklasse, welche die Features aufnimmt, die einen bestimmten Schwellenwert nicht erreichen.
    /// </summary>
    [Serializable()]
    public class LowCountFeatures
    {

        /// <summary>
        /// Liste, in der die Features gespeichert werden, die den Schwellwert nicht erreichen
        /// Die Liste beinhaltet FeatureCounter, welche die einzelnen Features aufnimmt.
        /// </summary>
        private List<FeatureCounter> features;

        /// <summary>
        /// Der Schwellwert, der erreicht werden muss, damit ein Feature ein Neuron erzeugt.
        /// </summary>
        private int minCount;

        /// <summary>
        /// Gibt den aktuellen Schwellwert wieder.
        /// </summary>
        public int MinimumCount
        {
            get { return minCount; }
        }

        /// <summary>
        /// Initialisert die Liste und setzt den anfaenglichen Schwellwert.
        /// Nachdem initialisieren des Netzes erzeugt der vorhandene Schwellenwert anfaenglich ein Overhead,
        /// so dass evtl. erst Nachtraeglich eine Feature-Menge unterhalb des Schwellenwertes gebracht werden kann.
        /// </summary>
        /// <param name="minCount">Der anfaengliche Schwellwert</param>
        public LowCountFeatures(int minCount)
        {
            this.features = new List<FeatureCounter>();
            this.minCount = minCount;
        }

        /// <summary>
        /// Jederzeit kann gefragt werden, ob ein Feature innerhalb dieser Feature-Menge ist.
        /// </summary>
        /// <param name="feature">Das Feature, dessen Status abgefragt werden soll</param>
        /// <returns>true = Dieses Feature ist immer noch in der Menge der Features mit nicht hinreichender
        ///          Anzahl um ein Neuron zu erzeugen
        /// false = Dieses Feature hat den Schwellwert, diese Menge zu verlassen, schon ueberschritten</returns>
        public bool ContainsFeature(string feature)
        {
            // Linear search that keeps going after a match. The cost grows with the number of
            // low-count features.
            bool containsFeature = false;
            foreach (FeatureCounter fcVariable in features)
            {
                if (fcVariable.Feature == feature)
                    containsFeature = true;
            }
            return containsFeature;
        }

        /// <summary>
        /// Veraendert den Schwellwert zur Erzeugung der Neuronen.
        /// </summary>
        /// <param name="minCount">Der neue Schwellwert</param>
        /// <returns>Bei einem neuen Schwellwert der kleiner als der Alte ist, sind auch Features schon enthalten, dessen
        /// Feature-Count groesser oder gleich des neuen Schwellwertes ist. Diese werden dann in einer Liste zurueckgegeben
        /// und entfernt.</returns>
        public List<FeatureCounter> SetMinimumCount(int minCount)
        {
            List<FeatureCounter> newNeurons = new List<FeatureCounter>();

            // Only a lower threshold can release features. Raising it never moves features back
            // into the list, including ones that were released earlier.
            if (minCount < this.minCount)
            {
                this.minCount = minCount;
                List<FeatureCounter> toRemove = new List<FeatureCounter>();

                foreach (FeatureCounter fc in features)
                {
                    // Compares against the new threshold; this.minCount has already been set on
                    // the line above.
                    if (fc.Count >= minCount)
                    {
                        newNeurons.Add(fc);
                        toRemove.Add(fc);
                    }
                }
                // Removal happens in a second pass because removing inside the foreach would
                // invalidate the enumerator.
                foreach (FeatureCounter tr in toRemove)
                {
                    features.Remove(tr);
                }
            }
            else
            {
                this.minCount = minCount;
            }
            return newNeurons;
        }

        /// <summary>
        /// Fuegt ein neues Feature zur zu beobachtenden Feature-Menge hinzu.
        /// </summary>
        /// <param name="feature">Das neue Feature</param>
        /// <param name="count">Der aktuelle Featurezaehler</param>
        /// <param name="doctype">Der DocType-Zaehler zu diesem Count</param>
        /// <returns>true = Feature wurde erfolgreich hinzugefuegt
        /// false = Feature hatte schon den Schwellwert erreicht und wurde somit nicht hinzugefuegt</returns>
        public bool AddNewFeature(string feature, int count, string doctype)
        {
            // A feature whose count has already reached the threshold is rejected so that it
            // becomes a neuron instead. Duplicates are not checked, so the same feature can be
            // added twice.
            if (count >= MinimumCount)
                return false;
            else
            {
                features.Add(new FeatureCounter(feature, count, doctype));
                return true;
            }
        }

        /// <summary>
        /// Erhoeht den Featurezaehler zu diesem Feature.
        /// </summary>
        /// <param name="feature">Das Feature, dessen Zaehler erhoeht werden soll</param>
        /// <param name="doctype">Der DocType-Zaehler zu diesem Count</param>
        /// <returns>Der FeatureCounter, dessen Feature den Schwellenwert jetzt erreicht hat und fuer den ein neues
        /// Neuron erzeugt werden soll. null, wenn der Schwellenwert noch nicht erreicht wurde.</returns>
        public FeatureCounter AddFeature(string feature, string doctype)
        {
            FeatureCounter fcTemp = null;
            bool addnew = false;

            // Every entry with the same feature is incremented. If duplicates exist, only the last
            // one to cross the threshold is returned and removed.
            foreach (FeatureCounter fc in features)
            {
                if (fc.Feature == feature)
                {
                    addnew = true;
                    if (fc.IncreaseFeatureCount(doctype) >= minCount)
                        fcTemp = fc;
                }


            }

            if (fcTemp != null)
                features.Remove(fcTemp);
            if (!addnew)
            {
                // With a threshold of 1 or less, a first sighting is already enough, so a counter
                // is returned without storing it in the list.
                if (minCount <= 1)
                {
                    //Ein Count von 1 muss aber nicht direkt bedeuten, dass ein Schwellwert >= 2 vorhanden ist. 
                    //Es reicht wenn der Feature in dieser Feature-Liste vorhanden ist. Will man verschiedene
                    //Werte haben, dann muss ein Add-Funktion mit einer neuen Feature beaufschlagt werden.
                    return new FeatureCounter(feature, 1, doctype);
                }
                else
                {
                    features.Add(new FeatureCounter(feature, 1, doctype));
                    return null;
                }
            }
            else
                return fcTemp;
        }
    } //Ende Class

} //Ende Namespace
