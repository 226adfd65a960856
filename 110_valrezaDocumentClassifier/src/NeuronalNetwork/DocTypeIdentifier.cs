/*
 * Maps each document type name to an int neuron index and looks the index up again, throwing for a
 * name that was never added.
 */
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    [Serializable]
    public class DocTypeIdentifier
    {
        public Dictionary<String, int> Liste;

        public DocTypeIdentifier()
        {
            Liste = new Dictionary<string, int>();
        }

        public void addDocType(String DocType, int Neuron)
        {
            // Registering a name twice throws instead of overwriting, so each type keeps its first
            // neuron index.
            if(Liste.ContainsKey(DocType)) throw new System.Exception("Dieser DocType soll doppelt geadded werden: " + DocType);
            Liste.Add(DocType, Neuron);
        }
        
        public int DocTypeNeuron(String DocType)
        {
            if (!Liste.ContainsKey(DocType)) throw new System.Exception("Der DocType " + DocType + "ist keinem Neuron zugewiesen");
            int i;
            Liste.TryGetValue(DocType, out i);
            return i;
        }
    }
}
