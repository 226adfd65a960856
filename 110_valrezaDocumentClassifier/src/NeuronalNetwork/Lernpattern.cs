using System;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    /// <summary>
    /// Ein Lernmuster das aus 2 Teilen besteht.
    /// 1. Aus den Features. Das ist das eigentliche Lernmuster
    /// 2. Aus der dazugehoerigen DocType-Klasse.
    /// </summary>
    [Serializable()]
    public class Lernpattern
    {
        /// <summary>
        /// Das Lernmuster
        /// </summary>
        public string[] Features;
        /// <summary>
        /// Der Name des DocTypes. Die Identifizierung des Dokumentes ist der Inhalt der Variablen
        /// </summary>
        public string DocType;


        /// <summary>
        /// Erzeugt ein Lernpattern. Bestehend aus Features und DocType mit welchem dieses Lernpattern identifiziert werden soll.
        /// Es wird sichergestellt, dass innerhalb des DocTypes kein ";" vorhanden ist. 
        /// Waere z.B. ein DocType namens "Informatik;Physik", wird das ";" mit einem "_" ersetzt, da spaeter damit auch das
        /// Lernpaket im csv-Format abgespeichert werden kann.
        /// </summary>
        /// <param name="features">Das Pattern, welches die DocType-Klasse identifiziert</param>
        /// <param name="docType">Der Name der DocType-Klasse</param>
        public Lernpattern(string[] features, string docType)
        {
            // ";" is replaced so the DocType can later be stored in a ";"-separated csv file. A
            // null docType throws NullReferenceException here. Features are stored by reference,
            // not copied.
            docType = docType.Replace(';', '_');
            Features = features;
            DocType = docType;
        }

    } //Ende class Lernpattern



} //Ende namespace
