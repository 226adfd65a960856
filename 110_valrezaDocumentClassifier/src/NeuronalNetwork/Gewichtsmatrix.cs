using System;
using System.IO;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    /// <summary>
    /// Die Gewichtsmatrix ist eine Datenstruktur, in die der Datenstrom einer Neuronalen Netz zu den Gewichten gespeichert wird.
    /// Aus diesem Grund ist die Matrix eine verdichtete Matrixdarstellung fuer ein Neuronalen Netz welches sich aus mehreren 
    /// Neuronen konstruiert.
    /// </summary>
    [Serializable()]
    public class Gewichtsmatrix
    {

        #region Variables
        /// <summary>
        /// Die verdichte Darstellung einer Gewichtsmatrix
        /// </summary>
        private double[,] Gewichte;
        /// <summary>
        /// Die Anzahl der Zeilen, welches gleichbedeutend mit den Eingabegewichten ist
        /// </summary>
        private int Zeilen;
        /// <summary>
        /// Die Anzahl der Spalten, welches gleichbedeutend mit den Ausgabegewichten ist
        /// </summary>
        private int Spalten;
        /// <summary>
        /// Definierte die Art der Matrix. Erlaubtes Mittel fuer einen Datenzugriff.
        /// </summary>
        private Netzart Art;
        /// <summary>
        /// Wird nur benoetigt, falls ein drei- oder mehrschichtiges Netz erzeugt wird
        /// </summary>
        private int Zwischenschicht;
        /// <summary>
        /// Die Matrix steht fuer die Darstellung der Verbindungen zwischen Zwischenschicht und Ausgabe dar, wenn eine 
        /// Zwischenschicht im neuronalen Netz vorhanden ist.
        /// </summary>
        private double[,] ZwischenAusgabe;
        /// <summary>
        /// Falls das System Shortcut-Verbindungen verwendet, wird hier eine weiter Darstellung einer Gewichtsmatrix initialisiert,
        /// die die Anzahl der Shortcut-Verbindungen aufnimmt.
        /// </summary>
        private double[,] ShortcutVerbindungen;
        /// <summary>
        /// Wenn es einen Shortcut im neuronalen Netz gibt, dann wird dieser Schalter benoetigt um die Funktion
        /// GetValue richtig interpretieren zu koennen.
        /// true = Das Netz hat Shortcut-Verbindungen zwischen den Ausgabe- und Eingabeneuronen
        /// false = Es gibt keine Direktverbindung zwischen den Eingabe- und Ausgabeneuronen
        /// </summary>
        private bool Shortcuts;
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Erzeugt eine Gewichtsmatrix fuer ein zweischichtiges neuronales Netz.
        /// </summary>
        /// <param name="Eingabe">Anzahl der Eingabeneuronen</param>
        /// <param name="Ausgabe">Anzahl der Ausgabeneuronen</param>
        public Gewichtsmatrix(int Eingabe, int Ausgabe)
        {
            // Zeilen also serves as the offset of the first output neuron in the global neuron
            // numbering used by the indexer.
            Zeilen = Eingabe;
            Spalten = Ausgabe;
            Gewichte = new double[Eingabe, Ausgabe];

            // The array already starts zeroed in .NET. This loop only makes that starting state
            // explicit.
            for (int i = 0; i < Eingabe; i++)
                for (int j = 0; j < Ausgabe; j++)
                    Gewichte[i, j] = 0;

            Art = Netzart.zweischichtig;
            Zwischenschicht = 0;
        }

        /// <summary>
        /// Erzeugt eine Gewichtsmatrix fuer ein dreischichtiges neuronales Netz mit der Moeglichkeit
        /// Shortcut verwenden zu koennnen.
        /// </summary>
        /// <param name="eingabe">Anzahl der Eingabeneuronen</param>
        /// <param name="zwischen">Anzahl der Neuronen der Zwischenschicht</param>
        /// <param name="ausgabe">Anzahl der Ausgabeneuronen</param>
        /// <param name="shortcuts">Gibt an ob Shortcut vorhanden ist. true = Ja, false = Nein</param>
        public Gewichtsmatrix(int eingabe, int zwischen, int ausgabe, bool shortcuts)
        {
            // Global neuron numbering for this layout: inputs 0..Zeilen-1, hidden neurons
            // Zeilen..Zeilen+Zwischenschicht-1, then outputs. The indexer subtracts these offsets
            // to reach the three arrays.
            Zwischenschicht = zwischen;
            Zeilen = eingabe;
            Spalten = ausgabe;
            Gewichte = new double[eingabe, zwischen];
            ZwischenAusgabe = new double[zwischen, ausgabe];

            // ShortcutVerbindungen stays null when there are no shortcuts. The indexer reaches it
            // only in the Shortcuts branch.
            if (shortcuts)
                ShortcutVerbindungen = new double[eingabe, ausgabe];

            Shortcuts = shortcuts;
            Art = Netzart.dreischichtig;
        }
        #endregion

        #region Properties

        /// <summary>
        /// In sprachen, die diese Funktionalitaet anbieten kann man den eckigen Klammern entnehmen,
        /// dass es sich um eine Matrix handelt.
        /// 
        /// Zur Bestimmung des i-ten Eingabeneurons mit dem j-ten Ausgabeneuron muss demenstpechend auf das i-te
        /// und j-te Neuron der Aktivierung zugegriffen werden. Dabei muss aber bei der zweischichtigen Variante
        /// das offset-Muster der Anzahl der Eingabeneuronen dazu addiert werden um an das j-te Neuron der Aktivierung
        /// heran zu kommen.
        /// </summary>
        /// <param name="i">Das i-te Eingabeneuron</param>
        /// <param name="j">Das j-te Ausgabeneuron</param>
        /// <returns>Der aktuelle Gewichtswert</returns>
        public double this[int i, int j]
        {
            get
            {
                if (Art == Netzart.zweischichtig)
                {
                    // Two-layer access expects j as a global neuron index whose output neurons
                    // start at Zeilen, so j - Zeilen maps it onto the column. Example: with 5
                    // inputs, Matrix[2, 7] reads Gewichte[2, 2]. Passing j below Zeilen gives a
                    // negative column and throws IndexOutOfRangeException.
                    return Gewichte[i, j - Zeilen];
                }
                else
                    if (Art == Netzart.dreischichtig && Shortcuts)
                {
                    // Input-to-hidden block. Example: with Zeilen 4 and Zwischenschicht 3, [1, 5]
                    // reads Gewichte[1, 1].
                    if (i >= 0 && i < Zeilen && j >= Zeilen && j < (Zeilen + Zwischenschicht))
                    {
                        return Gewichte[i, j - Zeilen];
                    }
                    else
                        if (i >= Zeilen && i < (Zeilen + Zwischenschicht)
                                        && j >= (Zeilen + Zwischenschicht)
                                        && j < Zeilen + Zwischenschicht + Spalten)
                    {
                        // Hidden-to-output block. With Zeilen 4 and Zwischenschicht 3, [5, 8]
                        // reads ZwischenAusgabe[1, 1].
                        return ZwischenAusgabe[i - Zeilen, j - (Zeilen + Zwischenschicht)];
                    }
                    else
                        if (i >= 0 && i < Zeilen && j >= (Zeilen + Zwischenschicht) && j < (Zeilen + Zwischenschicht + Spalten))
                    {
                        // Direct input-to-output block, which exists only when shortcuts are
                        // enabled.
                        return ShortcutVerbindungen[i, j - (Zeilen + Zwischenschicht)];
                    }
                    else
                    {
                        // Pairs outside every block have no connection, so the getter yields
                        // weight 0 instead of throwing.
                        return 0;
                    }
                }
                else
                        if (Art == Netzart.dreischichtig && !Shortcuts)
                {
                    if (i >= 0 && i < Zeilen && j >= Zeilen && j < (Zeilen + Zwischenschicht))
                    {
                        return Gewichte[i, j - Zeilen];
                    }
                    else
                        if (i >= Zeilen && i < (Zeilen + Zwischenschicht)
                                        && j >= (Zeilen + Zwischenschicht)
                                        && j < Zeilen + Zwischenschicht + Spalten)
                    {
                        return ZwischenAusgabe[i - Zeilen, j - (Zeilen + Zwischenschicht)];
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (Art == Netzart.zweischichtig)
                {
                    Gewichte[i, j - Zeilen] = value;

                }
                else
                        if (Art == Netzart.dreischichtig && Shortcuts)
                {
                    // In the three-layer setter, an input row with a column outside both target
                    // blocks is silently ignored. Only a row outside inputs and hidden neurons
                    // throws.
                    if (i >= 0 && i < Zeilen)
                    {
                        if (j >= Zeilen && j < (Zeilen + Zwischenschicht))
                        {
                            Gewichte[i, j - Zeilen] = value;
                        }
                        else
                            if (j >= Zeilen + Zwischenschicht && j < Zeilen + Zwischenschicht + Spalten)
                        {
                            ShortcutVerbindungen[i, j - (Zeilen + Zwischenschicht)] = value;
                        }
                    }
                    else
                            if (i >= Zeilen && i < (Zeilen + Zwischenschicht))
                    {
                        // A hidden row whose column is not an output neuron is ignored without
                        // error.
                        if (j >= (Zeilen + Zwischenschicht) && j < Zeilen + Zwischenschicht + Spalten)
                        {
                            ZwischenAusgabe[i - Zeilen, j - (Zeilen + Zwischenschicht)] = value;
                        }
                    }
                    else
                    {
                        throw new Exception("Falscher Zugriff auf die Matrix");
                    }
                }
                else
                            if (Art == Netzart.dreischichtig && !Shortcuts)
                {
                    if (i >= 0 && i < Zeilen)
                    {
                        if (j >= Zeilen && j < (Zeilen + Zwischenschicht))
                        {
                            Gewichte[i, j - Zeilen] = value;
                        }
                    }
                    else
                                if (i >= Zeilen && i < (Zeilen + Zwischenschicht))
                    {
                        if (j >= (Zeilen + Zwischenschicht) && j < Zeilen + Zwischenschicht + Spalten)
                        {
                            ZwischenAusgabe[i - Zeilen, j - (Zeilen + Zwischenschicht)] = value;
                        }
                    }
                    else
                    {
                        throw new Exception("Falscher Zugriff auf die Matrix");
                    }
                }
                else
                {
                    throw new Exception("Die Matrix wird falsch verwendet. Es wurde kein Typ definiert");
                }
            }

        } //Ende this

        #endregion
        #region Functions

        /// <summary>
        /// Writes one text line per input neuron with weights separated by ";". Only the two-layer
        /// layout writes anything; for three layers the file is created empty. The writer is not
        /// closed if a write throws.
        /// </summary>
        public void printMatrixToFile(string path)
        {
            StreamWriter objStreamWriter = new StreamWriter(path);

            if(Art == Netzart.zweischichtig) 
            {
                for (int i = 0; i < Zeilen; i++)
                {
                    for (int j = 0; j < Spalten; j++)
                    {
                        // ToString uses the current culture, so the decimal separator in the file
                        // depends on the machine settings.
                        objStreamWriter.Write(Gewichte[i, j].ToString() + ";");
                    }
                    objStreamWriter.Write("\n");
                }

            }
            objStreamWriter.Close();
        }

        #endregion
        #region Enumerations
        public enum Netzart
        {
            zweischichtig,
            dreischichtig
        }

        #endregion

    } //Ende class
} //Ende namespace
