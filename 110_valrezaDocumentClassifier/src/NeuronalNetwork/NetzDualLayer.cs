using System;
using System.Collections;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
    /// <summary>
    /// Konstruktion eines neuronalen Netzes. 
    /// !!! Wichtig !!!
    /// Es wird hierbei nur ein 2-schichtiges Netz konstruiert. Das bedeutet, dass
    /// das neuronale Netz nur eine Ausgabe- und Eingabefunktion besitzt.
    /// !!! Wichtig !!!
    /// </summary>
    [Serializable()]
    public class NetzDualLayer   
    {
        #region Variables
        /// <summary>
        /// Das konstruierte neuronale Netz bestehend aus Eingabeneuronen und Ausgabeneuronen.
        /// Die Ausgabeneuronen muessen immer nach den Eingabeneuronen kommen.
        /// </summary>
        public Neuron[] Neuronen;
        /// <summary>
        /// Die Identifizierung der Features in der Netzstruktur.
        /// </summary>
        public FeatureIdentifier idf;
        /// <summary>
        /// Die Identifizierung der DocTypen in der Netzstruktur.
        /// </summary>
        public DocTypeIdentifier idd;
        /// <summary>
        /// true = Nur Hauptkategorien unter "_" koennen identifiziert werden
        /// false = Hauptkategorien koenne genauer unterschieden werden
        /// </summary>
        public bool JustMainDocTypes = false;
        /// <summary>
        /// Anzahl der Eingabeneuronen
        /// </summary>
        public int Eingabeneuronen;
        /// <summary>
        /// Anzahl der Ausgabeneuronen
        /// </summary>
        public int Ausgabeneuronen;
        /// <summary>
        /// Anzahl der Gesamtneuronen. Eingabeneuronen + Ausgabeneuronen
        /// </summary>
        public int Gesamtneuronen;
        /// <summary>
        /// Die Gewichtsmatrix des Netzes zur Feature- und DocType-Identifizierung.
        /// </summary>
        public Gewichtsmatrix Matrix;
        /// <summary>
        /// Die Lernrate des Netzes zur Gewichtsveraenderung bei Nichtidentifizierung, d.h
        /// Feature ist gesetzt, DocType kann aber nicht identifiziert werden
        /// </summary>
        public double Lernrate = 0.7;
        /// <summary>
        /// Die Toleranzwahrnehmung des Netzes.
        /// Landet der Gewichtswert zwischen +Toleranz und -Toleranz, so gilt das trainierte Lernpattern als "unerlernt".
        /// </summary>
        public double Toleranz = 0.1;

        #endregion

        #region Constructors/Destructors
        /// <summary>
        /// Konstruktor zur Erzeugung eines neuronalen Netz auf Basis eines zwei-schichtigen Aufbaus.
        /// Beachten, dass hierbei die Vorwissensbildung schon voraus gesetzt wird. Die gewuenschten 
        /// Features und DocTypes werden einem string-Array uebergeben. Das Wissen des neuralen Netzes 
        /// kann erst dann auftreten, wenn das Netz schon konstruiert wurde.
        /// !!! Wichtig !!!
        /// Die Kosntruktion eines zwei-schichtigen neurolanen Netzes ist immer die gleiche, einzige
        /// Unterschied ist in der Initialisierung der Gewichtsmatrix bzw. in der Art der Gewichtsmatrix.
        /// Folgende Zeile unterscheidet beide Objekte:
        /// Matrix = new Gewichtsmatrix(Eingabeneuronen, Ausgabeneuronen);
        /// 
        /// !!! Wichtig !!!
        /// </summary>
        /// <param name="Features">Array der Vorbildung, welches Features erkannt werden sollen</param>
        /// <param name="DocTypes">Array der Vorbildung, welche DocTypes erkannt werden sollen</param>
        /// <param name="aktivierungsFunktion">
        /// Wieviele Aktivierungen sollen am Ende (Vor dem Ausgabewert!) vorhanden sein
        /// STEP = Eingabe gibt das 1:1 Ausgabe (wird 100% nicht verwendet)
        /// SIGN = Aktivierung wird in das Interval [-1;1] gestaucht
        /// SIGMOID - Aktivierung wird in das Intervall [0;1] gestaucht
        /// TANH = Aktivierung wird in das Intervall {-1;1} gestaucht
        /// </param>
        /// <param name="art">Definierung, ob es sich um ein zweischichtiges Netz handelt. Hierbei spielt
        /// es keine Rolle welchen Wert dieser Parameter hat, da sowieso kein Unterschied in der Funktion 
        /// vorhanden ist.
        /// </param>
        public NetzDualLayer(string[] Features, string[] DocTypes, Neuron.AktivierungsFunktion aktivierungsFunktion, Gewichtsmatrix.Netzart art)
        {

            // The caller's array is changed in place. Duplicate checking runs after normalisation,
            // so "A;B" and "A_B" count as the same DocType and throw.
            DocTypes = NormalizeDocTypes(DocTypes);

            // Raised exception if features are multiply added
            System.Collections.Generic.List<string> AnzahlFeatures = new System.Collections.Generic.List<string>();
            // List.Contains makes this check quadratic in the number of features.
            foreach (string f in Features)
            {
                if (!AnzahlFeatures.Contains(f))
                {
                    AnzahlFeatures.Add(f);
                }
                else
                    throw new Exception("Feature " + f + " soll doppelt geadded werden");
            }

            //Raised exception if doctypes are multiply added
            AnzahlFeatures.Clear();
            foreach (string f in DocTypes)
            {
                if (!AnzahlFeatures.Contains(f))
                {
                    AnzahlFeatures.Add(f);
                }
                else
                    throw new Exception("Doctype " + f + " soll doppelt geadded werden");
            }



            // Global neuron layout: features occupy 0..Eingabeneuronen-1 and DocTypes follow. The
            // matrix indexer depends on that offset. Example: 3 features and 2 DocTypes give
            // DocType neurons 3 and 4.
            Eingabeneuronen = Features.Length; //Anzahl der Eingabeneuronen
            Ausgabeneuronen = DocTypes.Length; //Anzahl der Ausgabeneuronen
            Gesamtneuronen = Eingabeneuronen + Ausgabeneuronen; //Anzahl der gesamt Neuronen
            Neuronen = new Neuron[Gesamtneuronen]; //Neuron-Array

            /// <summary>
            /// Initialisierung der FeatureIdentifier- und Doctype-Struktur zur besseren Identifizierung
            /// der Neuronen im "Neuron-Array". Die DocTypen muessen unterhalb der Features liegen.
            /// Gibt man als Index jetzt "Feature1" bekommt man Feature "1", auch wenn es das erste Feature ist.
            /// Programmintern bekommt man aber als Index die 0, da im neuronalen Netz ja auf die Neuronen-Array-Struktur
            /// zugriffen wird.
            /// </summary>
            idf = new FeatureIdentifier(); //Definierung der FeatureIdentifier-Struktur
            idd = new DocTypeIdentifier(); //Definierung der DocType-Struktur

            for (int i = 0; i < Features.Length; i++) //Features festlegen und Identifikationsindex erzeugen
            {
                Neuronen[i] = new Neuron(Features[i], aktivierungsFunktion);
                idf.addFeature(Features[i], i);
            }

            for (int i = Eingabeneuronen; i < Gesamtneuronen; i++) // DocTypes festlegen und Identifikationsindex erzeugen
            {
                Neuronen[i] = new Neuron(DocTypes[i - Eingabeneuronen], aktivierungsFunktion);
                // idd stores the global neuron index, not 0-based within DocTypes. It can
                // therefore be passed directly as j to the Matrix indexer.
                idd.addDocType(DocTypes[i - Eingabeneuronen], i);
            }

            // Weights start at 0 until InitializeFF2 is called. With all weights at 0, every
            // output starts from the same input.
            Matrix = new Gewichtsmatrix(Eingabeneuronen, Ausgabeneuronen); //Die Matrix-Struktur wird festgelegt.
        }

        /// <summary>
        /// Wenn Sonderzeichen im Doctype auftreten, dann wird dieser ersetzt.
        /// Hintergrund ist, dass die Netze auch in csv-Datei abgelegt werden.
        /// </summary>
        /// <param name="DocTypes">Die Doctypen der Lernpattern</param>
        /// <returns>Doctypen, ohne Sonderzeichen (Trennzeichen)</returns>
        public String[] NormalizeDocTypes(String[] DocTypes)
        {
            for (int i = 0; i < DocTypes.Length; i++)
            {
                DocTypes[i] = DocTypes[i].Replace(';', '_');
            }
            return DocTypes;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Hierbei wird die Ausgabe des neuralen Netzes abgefragt. Je nach der aktuell gesetzten Aktivierungsfunktionen
        /// wird an einem bestimmten Zeitpunkt die Ausgabe errechnet. Diese beinhaltet den zu detektierenden DocType.
        /// </summary>
        /// <param name="Features">Das Array mit den gesetzten und nicht gesetzten Features</param>
        private void KalkuliereAusgabe(string[] Features)
        {
            // Input outputs must be set before the sums are built. Output inputs are reset each
            // time because they accumulate with +=.
            SetAktivierung(Features);
            for (int j = Eingabeneuronen; j < Gesamtneuronen; j++)
            {
                Neuronen[j].Input = 0;
            }

            for (int i = 0; i < Eingabeneuronen; i++)
            {
                // Inactive features are skipped. Inputs are only 0 or 1, so this saves work
                // without changing the sums.
                if (Neuronen[i].Output != 0)
                {
                    for (int j = Eingabeneuronen; j < Gesamtneuronen; j++)
                    {
                        Neuronen[j].Input += Neuronen[i].Output * Matrix[i, j];
                    }
                }
            }
            // Activation and output functions run only after all sums are complete. Calling them
            // inside the accumulation loop would act on partial sums.
            for (int j = Eingabeneuronen; j < Gesamtneuronen; j++)
            {
                Neuronen[j].Aktivierungsfunktion();
                Neuronen[j].Outputfunktion();
            }
        }

        /// <summary>
        /// Berechnet, welchen DocType der uebergebene Feature-Vektor haben koennte.
        /// </summary>
        /// <param name="Features">Das Array mit gesetzten und nicht gesetzten Features</param>
        /// <returns>Den erkannten DocType</returns>
        public string berechneDocType(string[] Features)
        {
            KalkuliereAusgabe(Features);

            // With no DocType neurons this index is out of range. On ties, the first and therefore
            // lowest-indexed DocType wins because the comparison is strict.
            double max = Neuronen[Eingabeneuronen].Output;
            int maxIndex = Eingabeneuronen;
            for (int j = Eingabeneuronen; j < Gesamtneuronen; j++)
            {
                if (max < Neuronen[j].Output)
                {
                    max = Neuronen[j].Output;
                    maxIndex = j;
                }

            }

            return Neuronen[maxIndex].Name;
        }

        /// <summary>
        /// Diese Funktion sollte zur festlegung der Gewichtsmatrix nicht verwendet werden.
        /// Jedoch ist es aber manchmal sehr hilfreich, da die Initialisierung der Gewichtsmatrix
        /// manchmal sehr komplex ist.
        /// Mit SetWeight kann das Wissen direkt Gewichstmatrix hinzu gefuegt werden. Unklar ist hierbei 
        /// aber die Richtigkeit der Gewichtung.
        /// </summary>
        /// <param name="DocType">Das Doctype, an welcher gewichtet wird.</param>
        /// <param name="Feature">Der Feature, welcher identifiziert wird.</param>
        /// <param name="Probability">Dessen Wahrscheinlichkeit.</param>
        public void SetGewicht(string DocType, string Feature, double Probability)
        {
            DocType = DocType.Replace(';', '_');
            // FeatureNeuron and DocTypeNeuron both return global indices, matching the indexer's
            // expectation that j starts at Eingabeneuronen.
            Matrix[idf.FeatureNeuron(Feature), idd.DocTypeNeuron(DocType)] = Probability;
        }

        /// <summary>
        /// Veraendert die Neuronen des Eingabevektors. Legt fest, welche Aktivierung der einzelne Feature annehmen darf.
        /// </summary>
        /// <param name="Features">Das Array der gesetzten und nicht gesetzten Features</param>
        private void SetAktivierung(string[] Features)
        {
            for (int i = 0; i < Eingabeneuronen; i++)
            {
                Neuronen[i].Output = 0;
            }

            // Features unknown to the net are ignored rather than rejected. Repeated features
            // simply set 1 again.
            for (int i = 0; i < Features.Length; i++)
            {
                if(idf.ContainsFeature(Features[i]))
                    Neuronen[idf.FeatureNeuron(Features[i])].Output = 1;
            }
        }
        
        /// <summary>
        /// INitialisiert die Gewichtsmatrix auf Basis einer 2-Schichtigen Struktur (zweidimensionales Feld)
        /// mit Zufallswerten in jeder Gewichtsposition. Es sind jedoch auch div. Initialisierungsvoraussetzungen
        /// vorhanden, d.h. bei Setzen des Wertes auf 0 wird gewaehrleistet, dass ein Feature keinen Einfluss auf 
        /// den DocType hat. Nimmt ein Gewicht den Wert 0,5 an wird der Einfluss bei 50% sein.
        /// </summary>
        public void InitializeFF2()
        {
            // A new Random is created per call and seeded from the clock, so two calls made in
            // quick succession can produce identical matrices. Values lie in [0, 1).
            Random rand = new Random();
            for (int i = 0; i < Eingabeneuronen; i++)
            {

                for (int j = Eingabeneuronen; j < Gesamtneuronen; j++)
                {
                    Matrix[i, j] = rand.NextDouble();
                }
            }
        }

        /// <summary>
        /// Siehe: InitializeFF2()
        /// </summary>
        /// <param name="Value">Der Initialisierungswert aller Gewichtspositionen</param>
        public void InitializeFF2(double Value)
        {
            for (int i = 0; i < Eingabeneuronen; i++)
            {
                for (int j = Eingabeneuronen; j < Gesamtneuronen; j++)
                {
                    Matrix[i, j] = Value;
                }
            }
        }

        /// <summary>
        /// Das Lernpattern, welches aus dem Feature, einer Menge und dem korrespondierenden DocType besteht, wird
        /// dem Netz aufgedrueckt, die Features werden dazu mit den gewuenschten doctype gelernt. 
        /// Das Verhalten dieser Funktion haengt von den Variablen Toleranz und Lernrate ab. Z.B.:
        /// Unstimmigkeit am i-ten Gewicht: Toleranz: 0.1
        /// bei der i-ten Gewichtsposition wird ein Wert von 0.09 erreicht. Die Gewichtsposition gilt somit als
        /// erlernt.
        /// </summary>
        /// <param name="Features">Das Array der gesetzten und nicht gesetzten Features</param>
        /// <param name="DocType">Der dazu gehoerende DocType</param>
        /// <returns>1 = Lernpattern wurde komplett erkannt (ausgelesener Lerndung und DocType stimmen ueberein)
        /// 0 = Lernpattern wurde komplett um ein bißchen gelernt</returns>
        public int LearnPattern(string[] Features, string DocType)
        {
            // With JustMainDocTypes set, only the part before the first "_" is compared. Example:
            // "Rechnung_Inland" becomes "Rechnung". This only matches if the net was built with
            // the main types as its output names.
            DocType = DocType.Replace(';', '_');
            if (JustMainDocTypes)
            {
                String[] doctype = DocType.Split('_');
                if (doctype.Length > 1)
                {
                    DocType = doctype[0];
                }
            }
            // The return value is ignored. The call is made for its side effect of refreshing
            // every output neuron's Aktivierung.
            berechneDocType(Features);

            double[] UnstimmigkeitAusgabe = new double[Ausgabeneuronen];

            int UnstimmigkeitGewichte;

            for (int i = 0; i < Ausgabeneuronen; i++)
            {
                if (Neuronen[Eingabeneuronen + i].Name == DocType)
                {
                    // The target is 1 for the desired DocType and 0 for all others. The error is
                    // target minus Aktivierung.
                    UnstimmigkeitAusgabe[i] = 1 - Neuronen[Eingabeneuronen + i].Aktivierung;
                }
                else
                {
                    UnstimmigkeitAusgabe[i] = (0 - Neuronen[Eingabeneuronen + i].Aktivierung);
                }

            }

            UnstimmigkeitGewichte = 0;
            foreach (double a in UnstimmigkeitAusgabe)
            {
                if (Math.Abs(a) < Toleranz)
                    UnstimmigkeitGewichte++;
            }

            // Success requires every output to be within Toleranz, not just the argmax to be
            // right.
            if (UnstimmigkeitGewichte == UnstimmigkeitAusgabe.Length)
                return 1; //Es handelt sich um einen DocType, der von diesen Netz erkannt werden kann und zum 
            //entsprechenden Docueent zugehoert

            for (int i = 0; i < Eingabeneuronen; i++)
            {
                for (int j = Eingabeneuronen; j < Gesamtneuronen; j++)
                {
                    // Outputs already within tolerance are left alone. The delta rule dw =
                    // Lernrate * error * input changes only rows of active features, since
                    // inactive ones have Output 0. Example: Lernrate 0.7, error 0.4, active input
                    // gives +0.28.
                    if (Math.Abs(UnstimmigkeitAusgabe[j - Eingabeneuronen]) > Toleranz)
                    {
                        Matrix[i, j] += (Lernrate * UnstimmigkeitAusgabe[j - Eingabeneuronen] * Neuronen[i].Output);
                    }
                }
            }

            return 0; //Es nicht das gewuenschte Doc-Type, aber ein Bißchen gelernt

        }

        /// <summary>
        /// Siehe: LearnPattern(string[], string)
        /// </summary>
        /// <param name="pattern">Das Lernpattern aus Features und DocType</param>
        /// <returns>1 = Lernpattern wurde komplett erkannt, 0 = Lernpattern wurde ein bißchen gelernt</returns>
        public int LearnPattern(Lernpattern pattern)
        {
            string[] features = pattern.Features;
            string docType = pattern.DocType;
            // Repeats the replacement that the overload below performs anyway.
            docType = docType.Replace(';', '_');
            return LearnPattern(features, docType);
        }

        /// <summary>
        /// Hiermit wird das Ergebnis zur Erkennung des DocTypes getestet. Die Berechnung findet auf Basis 
        /// mehrerer Lernpattern statt. Die mittlere Zeit wird im Testergebnis zurueck gegeben. Die Berechnungszeit dauert beim ersten Male
        /// relativ lange. Die Dauer verringert sich jedoch ab dem 2.-3. Pattern signifikant, wenn dasselbe DocType (Lernpattern)
        /// erkannt werden sollte.
        /// </summary>
        /// <param name="Testpaket">Ein Lernpaket mit diesen Pattern, welches abgetestet werden soll</param>
        /// <param name="MittlereOcrZeit">Die mittlere OCR-Zeit, die zur Kalkulationszeit addiert wird</param>
        /// <returns>Testergebnis mit Erkennungsrate und mittlerer Zeit in ms, die zur Kalkulation der DocTypen angefallen ist.</returns>
        public Testergebnis DocTypeTestMulti(Lernpaket Testpaket, long MittlereOcrZeit)
        {
            int richtigeDocTypeZahl = 0; //Gesetzte Features

            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

            Lernpattern tempPattern;
            string docTypeIdent;
            IDictionaryEnumerator Enumerator = Testpaket.Speicher.GetEnumerator();

            System.Diagnostics.Stopwatch multiTime = new System.Diagnostics.Stopwatch();

            multiTime.Start();
            while (Enumerator.MoveNext())
            {
                tempPattern = (Lernpattern)Enumerator.Value;

                sw.Start();
                docTypeIdent = berechneDocType(tempPattern.Features);
                sw.Stop();

                // The raw pattern DocType is compared with no JustMainDocTypes shortening, so
                // subtype labels never match a net that only knows main types.
                if (docTypeIdent == tempPattern.DocType)
                {
                    richtigeDocTypeZahl++;
                }
            }
            multiTime.Stop();

            // An empty package gives NaN for the rate and throws DivideByZeroException on the
            // integer time average. Milliseconds are integer-divided, so fast calls average to 0.
            Testergebnis testergebnis = new Testergebnis((double)richtigeDocTypeZahl / (double)Testpaket.Speicher.Count * 100,
                                                            richtigeDocTypeZahl, (sw.ElapsedMilliseconds / Testpaket.Speicher.Count) + MittlereOcrZeit, "Mehrere Dokumente");
            testergebnis.MultiTime = multiTime.ElapsedMilliseconds;
            return testergebnis;
        }


        /// <summary>
        /// Tests a single pattern. The result carries 100 or 0 as the rate and the recognised
        /// DocType in place of a description.
        /// </summary>
        public Testergebnis DocTypeTestSingle(Lernpattern Testpattern, long OcrZeit)
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

            sw.Start();
            string docTypeIdent = berechneDocType(Testpattern.Features);
            sw.Stop();

            double isDocType = 0;
            if (docTypeIdent == Testpattern.DocType)
                isDocType = 1;

            Testergebnis testergebnis = new Testergebnis(isDocType * 100, isDocType, sw.ElapsedMilliseconds + OcrZeit, docTypeIdent);
            return testergebnis;
        }

        /// <summary>
        /// Hilfsfunktion welche wiederholt LernPattern aufruft. Entweder das LearnPattern 
        /// detektiert das Dokument selber oder findet als Detektionsversuch statt.
        /// Je nachdem ob ersteres eingetreten ist, kann die Methode ihr Ende bereits vor Iterationsende nehmen.
        /// Auf Basis des eingegebenen Parameter (iterationen) kann die Methode als als Endlosschleife missbraucht
        /// werden, indem in der Variabler (iterationen) ein sehr hoher Wert angegeben wird. Dann darf man aber nicht
        /// auf Erfolg hoffen.
        /// </summary>
        /// <param name="NeueLernrate">Evtl. aendert sich die Lernrate ja noch mal. D.h. evtl. z.B. eine exponentiell fallende Lernrate</param>
        /// <param name="Toleranzgrenze">Toleranzgrenze, ab welcher ein Pattern nicht als gelernt gilt</param>
        /// <param name="Paket">Mehrere Lernpattern, welchen das Netz lernen soll</param>
        /// <param name="Iterationen">Die maximale Iteration</param>
        /// <returns>Wenn das Lernpaket komplett erkannt wird, dann wird "Pakethoehe" (= Gesamtanzahl der gelernten Dokumente) retourniert</returns>
        public int LearnMultiPattern(double NeueLernrate, double Toleranzgrenze, Lernpaket Paket, int Iterationen)
        {
            if (Iterationen < 1)
                throw new Exception("Es koennen nicht 0 Iterationen trainiert werden");
            // Fewer than 3 patterns make Length / 3 equal to 0, which would leave the one-third
            // split orders below without a split.
            if (Paket.Speicher.Count < 3)
                throw new Exception("Es werden mindestestens 3 Lernpattern im Lernpaket fuer ein LearnMultiPattern benoetigt!");
            OnLearningStarted(Paket.Speicher.Count);
            System.Diagnostics.Stopwatch learningWatch = new System.Diagnostics.Stopwatch();
            learningWatch.Start();
            int[] Reihenfolge = new int[Paket.Speicher.Count];
            Lernpattern[] Patterns = new Lernpattern[Paket.Speicher.Count];
            IDictionaryEnumerator Enumerator = Paket.Speicher.GetEnumerator();

            int i = 0; //Zaehlvariable
            int LearnedStatus = 0;
            Hashtable GelerntePattern = new Hashtable();
            Random zufall = new Random();
            // These settings stay in place on the net after training ends.
            Lernrate = NeueLernrate;
            Toleranz = Toleranzgrenze;

            // First pass in enumeration order. Patterns[] is filled here and indexed later through
            // Reihenfolge.
            while (Enumerator.MoveNext()) //Paket wird abgearbeitet
            {

                Patterns[i] = (Lernpattern)Enumerator.Value; //Pattern wird ausendrung nach noetiger Verarbeitung gelernt
                LearnedStatus += LearnPattern(Patterns[i]);
                i++;
            }

            // Returning early here skips OnLearningCompleted, and the other early returns below
            // also skip it. Only the path that runs out of iterations raises it.
            if (LearnedStatus == Paket.Speicher.Count) //Falls Netz endet ohne selber lernintensiv geworden zu sein
            {
                return LearnedStatus;
            }

            int testCounter = 1;

            int iterationCounter = 1;
            int temp = 0;
            bool nextStep = false;
            System.Diagnostics.Stopwatch iterationWatch = new System.Diagnostics.Stopwatch();
            // The first pass counts as iteration 1, so at most Iterationen - 1 further passes
            // follow.
            while (iterationCounter < Iterationen) //Anzahl der maximalen Iteration in Abhaengigkeit zur Iterationsanzahl
            {
                iterationWatch.Reset();
                iterationWatch.Start();
                // A new random permutation is drawn every six passes by rejection sampling.
                // Drawing the last slots takes ever more tries as the permutation fills up.
                if (testCounter == 1)
                {
                    GelerntePattern.Clear();
                    for (int c = 0; c < Reihenfolge.Length; c++)
                    {
                        while (!nextStep)
                        {
                            temp = zufall.Next(0, Reihenfolge.Length);
                            if (!GelerntePattern.ContainsKey(temp))
                            {
                                GelerntePattern.Add(temp, temp);
                                Reihenfolge[c] = temp;
                                nextStep = true;
                            }
                        }
                        nextStep = false;
                    }
                }

                if (testCounter == 1)
                {
                    LearnedStatus = 0;
                    for (int c = 0; c < Reihenfolge.Length; c++)
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    if (LearnedStatus == Reihenfolge.Length)
                        return LearnedStatus;
                }

                // Passes 2 to 6 revisit the same permutation in different orders: reversed,
                // rotated at one third and at two thirds, and each rotation reversed. This changes
                // the sequence of updates.
                if (testCounter == 2)
                {
                    LearnedStatus = 0;
                    for (int c = Reihenfolge.Length - 1; c >= 0; c--)
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    if (LearnedStatus == Reihenfolge.Length)
                        return LearnedStatus;
                }

                if (testCounter == 3)
                {
                    LearnedStatus = 0;

                    for (int c = Reihenfolge.Length / 3; c < Reihenfolge.Length; c++) //Unterer Bereich zuerst lernen
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    for (int c = 0; c < Reihenfolge.Length / 3; c++) //Oberer Bereich
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    if (LearnedStatus == Reihenfolge.Length)
                        return LearnedStatus;
                }

                if (testCounter == 4)
                {
                    LearnedStatus = 0;

                    // The start index Length/3 is included here, and the second loop stops above
                    // it, so each pattern is learned once per pass. Example: Length 7 gives 2,1,0
                    // then 6,5,4,3.
                    for (int c = (int)Reihenfolge.Length / 3; c >= 0; c--) //Unterer Bereich zuerst lernen
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    for (int c = Reihenfolge.Length - 1; c > Reihenfolge.Length / 3; c--) //Oberer Bereich
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    if (LearnedStatus == Reihenfolge.Length)
                        return LearnedStatus;
                }

                if (testCounter == 5)
                {
                    LearnedStatus = 0;
                    for (int c = ((int)(Reihenfolge.Length / 3)) * 2; c < Reihenfolge.Length; c++) // Bis zum oberen Viertel
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }

                    for (int c = 0; c < ((int)(Reihenfolge.Length / 3)) * 2; c++) //Until bis unteres 1/4.
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    if (LearnedStatus == Reihenfolge.Length)
                        return LearnedStatus;
                }

                if (testCounter == 6)
                {
                    LearnedStatus = 0;

                    // Like pass 4, but split at 2*(Length/3). Example: Length 7 gives 4..0 then
                    // 6,5.
                    for (int c = ((int)(Reihenfolge.Length / 3)) * 2; c >= 0; c--) //Bis zum ersten Drittel
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    for (int c = Reihenfolge.Length - 1; c > (((int)(Reihenfolge.Length / 3)) * 2); c--) //Bis zum ersten 2/3 Tel
                    {
                        LearnedStatus += LearnPattern(Patterns[Reihenfolge[c]]);
                    }
                    if (LearnedStatus == Reihenfolge.Length)
                    {
                        return LearnedStatus;
                    }
                }

                // Resets the cycle so the next iteration draws a new permutation.
                if (testCounter == 6)
                    testCounter = 0;
                testCounter++;
                iterationCounter++;

                // The reported number has already been incremented, so the first report is 2.
                OnIterationCompleted(iterationCounter, iterationWatch.ElapsedMilliseconds);
            }
            iterationWatch.Stop();

            OnLearningCompleted(Paket.Speicher.Count, learningWatch.ElapsedMilliseconds);
            // Number of patterns within tolerance in the last pass. It is below
            // Paket.Speicher.Count when training did not converge.
            return LearnedStatus;
        }

        #region EventHandlersAndArgs
        /// <summary>
        /// Event handler.
        /// </summary>
        public event LearningStartedEventHandler LearningStarted;
        /// <summary>
        /// Invokes the LearningStarted event.
        /// </summary>
        private void OnLearningStarted(int count)
        {
            if (LearningStarted != null)
            {
                LearningStarted(this, new LearningStartedEventArgs(count));
            }
        }
        /// <summary>
        /// Event handler.
        /// </summary>
        public event LearningCompletedEventHandler LearningCompleted;
        /// <summary>
        /// Invokes the LearningCompleted event.
        /// </summary>
        private void OnLearningCompleted(int count, long l)
        {
            if (LearningCompleted != null)
            {
                LearningCompleted(this, new LearningCompletedEventArgs(count, l));
            }
        }
        /// <summary>
        /// Event handler.
        /// </summary>
        public event IterationCompletedEventHandler IterationCompleted;
        /// <summary>
        /// Invokes the IterationCompleted event.
        /// </summary>
        private void OnIterationCompleted(int iteration, long l)
        {
            if (IterationCompleted != null)
            {
                IterationCompleted(this, new IterationCompletedEventArgs(iteration, l));
            }
        }
        #endregion

        #endregion

    }

    #region EventArgsClasses
    /// <summary>
    /// Provide arguments for the LearningStarted event.
    /// </summary>
    public class LearningStartedEventArgs : EventArgs
    {
        private int documentCount;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LearningStartedEventArgs(int documentCount)
        {
            this.documentCount = documentCount;
        }
        public int DocumentCount
        {
            get { return documentCount; }
            set { documentCount = value; }
        }
    }
    /// <summary>
    /// Provide arguments for the LearningCompleted event.
    /// </summary>
    public class LearningCompletedEventArgs : EventArgs
    {
        private int documentCount;
        private long elapsedMilliseconds;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LearningCompletedEventArgs(int documentCount, long elapsedMilliseconds)
        {
            this.documentCount = documentCount;
            this.elapsedMilliseconds = elapsedMilliseconds;
        }
        public int DocumentCount
        {
            get { return documentCount; }
            set { documentCount = value; }
        }
        public long ElapsedMilliseconds
        {
            get { return elapsedMilliseconds; }
            set { elapsedMilliseconds = value; }
        }
    }
    /// <summary>
    /// Provide arguments for the IterationCompleted event.
    /// </summary>
    public class IterationCompletedEventArgs : EventArgs
    {
        private int iteration;
        private long elapsedMilliseconds;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IterationCompletedEventArgs(int iteration, long elapsedMilliseconds)
        {
            this.iteration = iteration;
            this.elapsedMilliseconds = elapsedMilliseconds;
        }
        public int Iteration
        {
            get { return iteration; }
            set { iteration = value; }
        }
        public long ElapsedMilliseconds
        {
            get { return elapsedMilliseconds; }
            set { elapsedMilliseconds = value; }
        }

    }
    #endregion
} //Ende Namespace
