/*
 * Maps each feature string to an int neuron index. Registering a feature twice is rejected, and
 * looking up an unregistered feature throws, so ContainsFeature lets callers check first and avoid
 * that exception.
 */
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    [Serializable]
    public class FeatureIdentifier
    {
        public Dictionary<String, int> Liste;
        
        public FeatureIdentifier()
        {
            Liste = new Dictionary<string, int>();
        }

        public void addFeature(String Feature, int Neuron)
        {
            // A repeated feature throws rather than overwriting, so its first neuron index is
            // kept.
            if(Liste.ContainsKey(Feature)) throw new System.Exception("Dieses Feature soll doppelt geadded werden: " + Feature);
            Liste.Add(Feature, Neuron);
        }

        public int FeatureNeuron(String Feature)
        {
            if (!Liste.ContainsKey(Feature)) throw new System.Exception("Das Feature " + Feature + "ist keinem Neuron zugewiesen");
            int i;
            Liste.TryGetValue(Feature, out i);
            return i;
        }

        public Boolean ContainsFeature(string Feature)
        {
            if (Liste.ContainsKey(Feature)) return true;
            return false;
        }
     }
}
