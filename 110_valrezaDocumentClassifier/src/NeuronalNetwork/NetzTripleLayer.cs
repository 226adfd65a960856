/*
 * Classifies documents from sets of feature strings with a three-layer network whose neurons all
 * live in one array: input neurons for features first, then the hidden layer, then one output
 * neuron per document type. Weights sit in a Gewichtsmatrix addressed by these global neuron
 * indices as [from, to], so every loop below works with index ranges rather than separate layer
 * arrays. KalkuliereAusgabe runs the forward pass, which berechneDocType and the test methods use
 * to pick the output with the largest value. LearnPattern repeats that pass and then corrects the
 * weights from the output error. LearnMultiPattern runs it over a whole package until every
 * pattern is within tolerance or the iteration limit is reached. Events report timings to
 * subscribers.
 */
using System;
using System.Collections;
using System.Diagnostics;

namespace valreza.DocumentClassifier.NeuronalNetwork
{
	/// <summary>
	/// Die Neuronenfamilie NetzTripleLayer (NN3) erbt nicht von ANeuronalesNetz.
	/// </summary>
		
	public class NetzTripleLayer 
	{	
		/// <summary>
		/// Alle Neuronen des Netzes
		/// </summary>
		public Neuron[] Neuronen;
	
		/// <summary>
		/// Die Indizierung der Features
		/// </summary>
		public FeatureIdentifier idf;

		/// <summary>
		/// Die Indizierung der Dokumenttypen
		/// </summary>
		public DocTypeIdentifier idd;

		/// <summary>
		/// Die Anzahl der Eingabeneuronen = Featureneuronen
		/// </summary>
		public int Eingabeneuronen;

		/// <summary>
		/// Die Anzahl der Ausgabeneuronen = Dokumenttypneuronen
		/// </summary>
		public int Ausgabeneuronen;

		/// <summary>
		/// Die Anzahl der Neuronen in der Zwischenschicht
		/// </summary>
		public int Zwischenschichtneuronen;

		/// <summary>
		/// Die Anzahl aller Neuronen
		/// </summary>
		public int Gesamtneuronen;

		/// <summary>
		/// Die Gewichtsmatrix
		/// </summary>
		public Gewichtsmatrix Matrix;

		/// <summary>
		/// Gibt an, ob Shortcuts verwendet werden
		/// </summary>
		public bool Shortcuts;
		
		/// <summary>
		/// Die Lernrate kann verändert werden
		/// </summary>
		public double Lernrate = 0.7;

		/// <summary>
		/// Die Toleranz kann verändert werden
		/// </summary>
		public double Toleranz = 0.1;

		/// <summary>
		/// Baut die Matrix und die Neuronen auf.
		/// </summary>
		/// <param name="Features">Alle im Netz verwendeten Features</param>
		/// <param name="DocTypes">Alle im Netz verwendeten Dokumenttypen</param>
		/// <param name="zwischenschicht">Anzahl der Neuronen in der Zwischenschicht</param>
		/// <param name="art">Gewichtsmatrix vom Typ Presence oder Absence</param>
		/// <param name="aktivierungsFunktion">Die aktive Funktion</param>
		public NetzTripleLayer(string[] Features, string[] DocTypes, int zwischenschicht, Gewichtsmatrix.Netzart art, Neuron.AktivierungsFunktion aktivierungsFunktion, bool shortcuts )
		{			
			// This list only serves the duplicate check: the first repeated feature throws, e.g.
			// {"a","b","a"} fails on the second "a".
			System.Collections.Generic.List<string> DoppeltegeadddeteListe = new System.Collections.Generic.List<string>();
			foreach (string j in Features)
			{
				if (DoppeltegeadddeteListe.Contains(j) == false)
				{					
					DoppeltegeadddeteListe.Add(j);
				}
				else
					throw new System.Exception ("Feature " + j + " soll doppelt geadded werden");				
			}
			// Cleared so that a document type named like a feature is not reported as a duplicate.
			DoppeltegeadddeteListe.Clear();
			foreach(string s in DocTypes)
			{
				if (DoppeltegeadddeteListe.Contains(s) == false)
				{					
					DoppeltegeadddeteListe.Add(s);
				}
				else
					throw new System.Exception ("Doctype " + s + " soll doppelt geadded werden");	
			}
			// Layout example: 3 features, 2 hidden, 2 doc types give Gesamtneuronen 7, with inputs
			// 0..2, hidden 3..4 and outputs 5..6.
			Eingabeneuronen = Features.Length;
			Zwischenschichtneuronen = zwischenschicht;
			Ausgabeneuronen = DocTypes.Length;
			Gesamtneuronen =  Eingabeneuronen + Ausgabeneuronen + Zwischenschichtneuronen;
			Shortcuts = shortcuts;
			Neuronen = new Neuron[Gesamtneuronen];
			idf = new FeatureIdentifier();
			idd = new DocTypeIdentifier();
			// Input neuron i is registered in idf under index i; SetAktivierung later looks
			// neurons up through this mapping.
			for (int i = 0;i < Features.Length;i++)
			{
				Neuronen[i] = new Neuron(Features[i], aktivierungsFunktion);
				idf.addFeature(Features[i],i);
			}
			for (int i = Eingabeneuronen;i < Eingabeneuronen+Zwischenschichtneuronen;i++)
			{
				// Hidden names use the global index, so with 3 features the first hidden neuron is
				// "Zwischenschicht3".
				Neuronen[i] = new Neuron("Zwischenschicht" + i.ToString(), aktivierungsFunktion);
			}
			for (int i = Eingabeneuronen + Zwischenschichtneuronen;i < Gesamtneuronen;i++)
			{
				// The doc type index is the global index minus both lower layers; in the example
				// above, neuron 5 gets DocTypes[0] and is registered in idd under 5.
				Neuronen[i] = new Neuron( DocTypes[i-Eingabeneuronen-Zwischenschichtneuronen], aktivierungsFunktion);
				idd.addDocType(DocTypes[i-Eingabeneuronen-Zwischenschichtneuronen],i);
			}
			// All neurons are created with the same activation function, which LearnPattern relies
			// on when it inspects only neuron 0.
			Matrix = new Gewichtsmatrix(Eingabeneuronen, Zwischenschichtneuronen, Ausgabeneuronen, shortcuts);		
		}

		
		/// <summary>
		/// Die private Methode der Hauptschritt in jedem Lernvorgang!
		/// </summary>
		private void KalkuliereAusgabe(string[] Features)
		{
			Stopwatch sw  = new Stopwatch();
			sw.Start();
			SetAktivierung(Features);

			// Sums are accumulated with +=, so hidden and output inputs must be zeroed first or
			// the previous pattern's sums would carry over.
			for (int i=Eingabeneuronen;i < Gesamtneuronen;i++)
				Neuronen[i].Input = 0;
			
			// Hidden input j becomes the sum of Output(i) * Matrix[i,j] over all input neurons i.
			for (int i=0;i < Eingabeneuronen;i++)
			{
				for (int j=Eingabeneuronen;j < Eingabeneuronen+Zwischenschichtneuronen;j++)
				{
					Neuronen[j].Input += Neuronen[i].Output*Matrix[i,j];
				}
			}
			// Hidden outputs must be computed before the output layer sums below, because those
			// sums read them.
			for (int i=Eingabeneuronen;i < Eingabeneuronen+Zwischenschichtneuronen;i++)
			{
				Neuronen[i].Aktivierungsfunktion();
				Neuronen[i].Outputfunktion();
			}

			// With Shortcuts, inputs also feed output neurons directly through Matrix[input,
			// output], added to the same sums.
			if (Shortcuts)
			{
				for (int i=0;i< Eingabeneuronen;i++)
					for (int j=Eingabeneuronen+Zwischenschichtneuronen;j < Gesamtneuronen;j++)			
						Neuronen[j].Input += Neuronen[i].Output*Matrix[i,j];
			}
			for (int i=Eingabeneuronen;i < Eingabeneuronen+Zwischenschichtneuronen;i++)			
				for (int j=Eingabeneuronen+Zwischenschichtneuronen;j < Gesamtneuronen;j++)			
					Neuronen[j].Input += Neuronen[i].Output*Matrix[i,j];			

			// Output neurons are activated only after both the shortcut and the hidden
			// contributions are in.
			for (int i=Eingabeneuronen+Zwischenschichtneuronen;i < Gesamtneuronen;i++)			
			{
				Neuronen[i].Aktivierungsfunktion();
				Neuronen[i].Outputfunktion();
			}
			
			// The measured time covers one complete forward pass including SetAktivierung.
			sw.Stop();
			OnPatternKalkuliert(sw.ElapsedMilliseconds);			
		}
		

		/// <summary>
		/// Setzt die Aktivierungen der Neuronen anhand der Anfangsfeatures
		/// </summary>
		private void SetAktivierung(string[] Features)
		{			
			// Zunächst alle Outputs auf 0
			for (int i = 0;i < Eingabeneuronen;i++)
				Neuronen[i].Output = 0;
			// Inputs are binary presence flags; unknown features are ignored, and repeats just set
			// the same neuron to 1 again, e.g. {"a","c"} against features a,b,c gives outputs
			// 1,0,1.
			for (int i = 0; i < Features.Length;i++)
			{
				if (idf.ContainsFeature(Features[i]))
					Neuronen[idf.FeatureNeuron(Features[i])].Output = 1;
			}
		}

		/// <summary>
		/// Berechnet zu einem Feature die Klassifizierung
		/// </summary>
		public string berechneDocType(string[] Features)
		{
			// Arg-max over the output neurons; the strict comparison means a tie goes to the
			// lowest index. The winner's Name is the doc type string.
			KalkuliereAusgabe(Features);
			double max = Neuronen[Eingabeneuronen+Zwischenschichtneuronen].Output;
			int Ergebnis = Eingabeneuronen+Zwischenschichtneuronen;
			for (int k = Eingabeneuronen+Zwischenschichtneuronen;k < Gesamtneuronen;k++)
				if (max < Neuronen[k].Output)
				{
					max = Neuronen[k].Output;
					Ergebnis = k;
				}
			return Neuronen[Ergebnis].Name;
		}

		/// <summary>
		/// Zufällige Initialisierung mit Werten im Bereich zwischen 0 und 1
		/// </summary>
		public void InitializeFF2()
		{
			// NextDouble gives values in [0,1). Only the connections the forward pass reads are
			// set; shortcut weights only when Shortcuts is on.
			Random r = new Random();
			for (int i = 0; i < this.Eingabeneuronen;i++)
			{
				for (int j = this.Eingabeneuronen;j < this.Eingabeneuronen+this.Zwischenschichtneuronen;j++)
				{
					this.Matrix[i,j] = r.NextDouble();
				}
			}
			for (int i = this.Eingabeneuronen;i < this.Eingabeneuronen + this.Zwischenschichtneuronen;i++)
			{
				for (int j = this.Eingabeneuronen+this.Zwischenschichtneuronen;j < this.Gesamtneuronen;j++)
				{
					this.Matrix[i,j] = r.NextDouble();
				}
			}
			if (this.Shortcuts)
				for (int i = 0; i < this.Eingabeneuronen;i++)
				{
					for (int j = this.Eingabeneuronen+this.Zwischenschichtneuronen;j < this.Gesamtneuronen;j++)
					{
						this.Matrix[i,j] = r.NextDouble();
					}
				}
		}

		/// <summary>
		/// Same connection ranges as the random variant, but every used weight gets the given
		/// constant.
		/// </summary>
		public void InitializeFF2(double wert)
		{
			for (int i = 0; i < this.Eingabeneuronen;i++)
			{
				for (int j = this.Eingabeneuronen;j < this.Eingabeneuronen+this.Zwischenschichtneuronen;j++)
				{
					this.Matrix[i,j] = wert;
				}
			}
			for (int i = this.Eingabeneuronen;i < this.Eingabeneuronen + this.Zwischenschichtneuronen;i++)
			{
				for (int j = this.Eingabeneuronen+this.Zwischenschichtneuronen;j < this.Gesamtneuronen;j++)
				{
					this.Matrix[i,j] = wert;
				}
			}
			if (this.Shortcuts)
				for (int i = 0; i < this.Eingabeneuronen;i++)
				{
					for (int j = this.Eingabeneuronen+this.Zwischenschichtneuronen;j < this.Gesamtneuronen;j++)
					{
						this.Matrix[i,j] = wert;
					}
				}
		}

		/// <summary>
		///  Ein mehrere Dokumente umfasssender Test, die Test Daten werden im Lernpaket übergeben
		/// </summary>
		public Testergebnis DocTypeTestMulti(Lernpaket Testpaket, long MittlereOcrZeit)
		{
			// sw1 is started and stopped around each classification without reset, so it sums pure
			// classification time; sw2 also covers enumeration.
			int rightGuesses = 0;
			Stopwatch sw1 = new Stopwatch();
			Stopwatch sw2 = new Stopwatch();
			Lernpattern Pattern; 
			string TestID;
			IDictionaryEnumerator enumerator = Testpaket.Speicher.GetEnumerator();
			sw2.Start();
			while(enumerator.MoveNext())
			{	
				Pattern = (Lernpattern)enumerator.Value;
				sw1.Start();
				TestID = berechneDocType(Pattern.Features);
				sw1.Stop();
				if (TestID == Pattern.DocType)
				{
					rightGuesses ++;
				}					
			}
			sw2.Stop();
			// Example: 8 right of 10 gives 80 percent; the average time is sw1 divided by the
			// count in integer milliseconds, plus the given OCR time.
			Testergebnis result = new Testergebnis((double)rightGuesses / (double)Testpaket.Speicher.Count * 100, rightGuesses , sw1.ElapsedMilliseconds / Testpaket.Speicher.Count + MittlereOcrZeit, "Mehrere Dokumente");
			result.MultiTime = sw2.ElapsedMilliseconds;
			return result;
		}

		/// <summary>
		/// Ein einem Seitentyp entsprechender, einfacher Test
		/// </summary>
		public Testergebnis DocTypeTestSingle(Lernpattern Testpattern, long OcrZeit)
		{
			// The single test yields 100 or 0 percent and passes the predicted doc type as the
			// result's label.
			Stopwatch sw  = new Stopwatch();
			sw.Start();
			string triple = berechneDocType(Testpattern.Features);
			sw.Stop();
			double rightGuesses = 0;
			if (triple == Testpattern.DocType)
				rightGuesses = 1;
			Testergebnis result = new Testergebnis(rightGuesses * 100, rightGuesses, sw.ElapsedMilliseconds + OcrZeit, triple);
			return result;
		}

		/// <summary>
		/// Der eine Muster lernende Algorithmus
		/// </summary>
		/// <param name="Features">Die Features als String Array</param>
		/// <param name="DocType">Die Sollausgabe</param>
		public int LearnPattern(string[] Features, string DocType)
		{
			KalkuliereAusgabe(Features);
			int learned = 0; 
			// Fehler is indexed by neuron index minus Eingabeneuronen: hidden errors at 0..Z-1,
			// output errors at Z..Z+A-1.
			double[] Fehler = new double[Zwischenschichtneuronen+Ausgabeneuronen];
			// Error is target minus output, where the target is 1 only for the neuron whose Name
			// equals DocType and 0 for all others.
			if (Neuronen[0].aktivF == Neuron.AktivierungsFunktion.lineare)
			{
				for (int i = Zwischenschichtneuronen+Eingabeneuronen;i < Gesamtneuronen;i++)
				{
					if (DocType == Neuronen[i].Name)
					{
						Fehler[i-Eingabeneuronen] = 1.0 - Neuronen[i].Output;
					}
					else
					{
						Fehler[i-Eingabeneuronen] = 0.0 - Neuronen[i].Output;
					}
				}
			}
			if (Neuronen[0].aktivF == Neuron.AktivierungsFunktion.sigmoide)
			{
				for (int i = Zwischenschichtneuronen+Eingabeneuronen;i < Gesamtneuronen;i++)
					if (DocType == Neuronen[i].Name)
					{
						// Sigmoid case scales the error by Aktivierung*(1-Aktivierung)+0.01; e.g.
						// Aktivierung 0.5 and output 0.5 with target 1 give (0.25+0.01)*0.5 =
						// 0.13.
						Fehler[i-Eingabeneuronen] = (Neuronen[i].Aktivierung*(1-Neuronen[i].Aktivierung)+0.01) * (1.0 - Neuronen[i].Output);
					}
					else
					{
						Fehler[i-Eingabeneuronen] =	(Neuronen[i].Aktivierung*(1-Neuronen[i].Aktivierung)+0.01) * (0.0 - Neuronen[i].Output);
					}
			}
			for (int i = Eingabeneuronen+Zwischenschichtneuronen;i < Gesamtneuronen;i++)
			{
				// With Toleranz 0.1, target 1 and output 0.92 counts, 0.85 does not; if every
				// output counts, the method returns 1 without touching any weight.
				if (Math.Abs((DocType == Neuronen[i].Name ? 1.0 : 0.0) - Neuronen[i].Output) <= this.Toleranz)
					learned ++;
			}
			if (learned == Ausgabeneuronen)
				return 1;
			else
			{
				if (Neuronen[0].aktivF == Neuron.AktivierungsFunktion.lineare)
				{
					// Hidden error is the sum of output errors weighted by hidden-to-output
					// weights, computed before any weight changes so the old weights are used.
					for (int i = 0; i < Zwischenschichtneuronen;i++)
					{
						for (int j = Eingabeneuronen+Zwischenschichtneuronen;j < Gesamtneuronen;j++)
						{
							Fehler[i] += Fehler[j-Eingabeneuronen] * Matrix[Eingabeneuronen+i,j] ;
						}
					}
				}
				if (Neuronen[0].aktivF == Neuron.AktivierungsFunktion.sigmoide)
				{
					for (int i = 0; i < Zwischenschichtneuronen;i++)
					{
						for (int j = Eingabeneuronen+Zwischenschichtneuronen;j < Gesamtneuronen;j++)
						{
							Fehler[i] += Fehler[j-Eingabeneuronen] * Matrix[Eingabeneuronen+i,j];
						}
						// The hidden error gets the same +0.01 derivative factor as the outputs,
						// using the hidden neuron's own Aktivierung.
						Fehler[i] = Fehler[i]*(Neuronen[Eingabeneuronen+i].Aktivierung*(1-Neuronen[Eingabeneuronen+i].Aktivierung)+0.01);
					}
				}
				// Each weight changes by Lernrate * Output(from) * Fehler(to); inputs with output
				// 0 keep their weights. Example: Lernrate 0.7, output 1, error 0.13 adds 0.091.
				for (int i = 0;i < Eingabeneuronen;i++)
				{
					for (int j = Eingabeneuronen;j < Eingabeneuronen+Zwischenschichtneuronen;j++)
					{			
						Matrix[i,j] = Matrix[i,j] + Lernrate * Neuronen[i].Output * Fehler[j-Eingabeneuronen];
					}
				}
				for (int i = Eingabeneuronen;i < Eingabeneuronen+Zwischenschichtneuronen;i++)
				{
					for (int j = Eingabeneuronen+Zwischenschichtneuronen;j < Gesamtneuronen;j++)
					{
						Matrix[i,j] = Matrix[i,j] + Lernrate * Neuronen[i].Output * Fehler[j-Eingabeneuronen];					
					}
				}
				// Shortcut weights are corrected with the output errors, just like
				// hidden-to-output weights.
				if (Shortcuts)
					for (int i = 0;i < Eingabeneuronen;i++)
					{
						for (int j = Eingabeneuronen+Zwischenschichtneuronen;j < Gesamtneuronen;j++)
						{
							Matrix[i,j] = Matrix[i,j] + Lernrate * Neuronen[i].Output * Fehler[j-Eingabeneuronen];
						}
					}
				
				// 0 means the pattern was not yet within tolerance; callers sum these results.
				return 0;
			}
		}
		

		/// <summary>
		/// Der Aufruf einer überladenen Methode, um ein Lernpattern komfortabel zu lernen
		/// </summary>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public int LearnPattern(Lernpattern pattern)
		{
			// Unpacks the pattern so both overloads share one learning path.
			string[] F = pattern.Features;
			string D = pattern.DocType;
			return LearnPattern(F, D);
		}

		/// <summary>
		/// Ein Lernalgorithmus, dem ein ganzes Paket an Lernpattern übergeben wird
		/// </summary>
		public int LearnMultiPattern(double NeueLernrate, double Toleranzgrenze, Lernpaket Paket, int Iterationen)
		{
			// Preconditions: at least one iteration and at least three patterns, otherwise an
			// exception is thrown before any event or weight change.
			if (Iterationen < 1)
				throw new Exception("Es koennen nicht 0 Iterationen trainiert werden");
			if (Paket.Speicher.Count < 3)
				throw new Exception("Es werden mindestestens 3 Lernpattern im Lernpaket fuer ein LearnMultiPattern benoetigt!");

			
			OnLearningStarted(Paket.Speicher.Count);			
			Stopwatch sw = new Stopwatch();
			sw.Start();			
				int[] indices = new int[Paket.Speicher.Count];
				Lernpattern[] array = new Lernpattern[Paket.Speicher.Count];
				IDictionaryEnumerator enumerator = Paket.Speicher.GetEnumerator();
				int i = 0;
				int l = 0;
				System.Collections.Generic.Dictionary<int, int> usedIndices = new System.Collections.Generic.Dictionary<int, int>();
				Random r = new Random();

				// These overwrite the network's settings for all later calls, not just this
				// training run.
				this.Lernrate = NeueLernrate;
				this.Toleranz = Toleranzgrenze;

				// The first pass over the package counts as iteration 1; patterns are learned in
				// enumeration order, and l counts those already within tolerance.
				while(enumerator.MoveNext()) 
				{
					array[i] = (Lernpattern)enumerator.Value;
					indices[i] = i;
					l += LearnPattern(array[i]);
					i ++;
				}

				// Returning here skips OnLearningCompleted, so subscribers only see
				// LearningStarted in this case.
				if (l == Paket.Speicher.Count)
				{
					return l;
				}
				else 
				{
					// k starts at 1 because the first pass is done; Iterationen 5 gives passes
					// k=1..4, five in total.
					int k = 1;
					Stopwatch it = new Stopwatch();
					while(k < Iterationen)
					{
						it.Reset();
						it.Start();
						l = 0;
						for (int z = 0; z < indices.Length;z++)
						{
							l += LearnPattern(array[indices[z]]);
						}
						// A full pass of 1s means no weight changed in it, so training stops with
						// the pattern count.
						if (l == indices.Length)
							return l;
						// Reports the pass number and its own duration, since the iteration
						// stopwatch is reset each pass.
						OnIterationCompleted(k, it.ElapsedMilliseconds);
						k++;
					}
					it.Stop();
					OnLearningCompleted(Paket.Speicher.Count, sw.ElapsedMilliseconds);
					// When the limit is reached, the result is the number of patterns within
					// tolerance in the last pass.
					return l;					
				}			
		}

		public event LearningStartedEventHandlerNN3 LearningStartedNN3;
		/// <summary>
		/// Each On method raises its event only when a handler is attached.
		/// </summary>
		void OnLearningStarted(int count)
		{
			if(LearningStartedNN3 != null)
			{
				LearningStartedNN3(this, new LearningStartedEventArgsNN3(count));
			}
		}


		public event LearningCompletedEventHandlerNN3 LearningCompletedNN3;
		void OnLearningCompleted(int count, long l)
		{
			if (LearningCompletedNN3 != null)
			{
				LearningCompletedNN3(this, new LearningCompletedEventArgsNN3(count, l));
			}
		}

		public event IterationCompletedEventHandlerNN3 IterationCompletedNN3;
		void OnIterationCompleted(int iteration, long l)
		{
			if (IterationCompletedNN3 != null)
			{
				IterationCompletedNN3(this, new IterationCompletedEventArgsNN3(iteration, l));
			}
		}

		public event KalkulierePatternEventHandler KalkulierePattern;
		void OnPatternKalkuliert(long time)
		{
			if (KalkulierePattern != null)
			{
				KalkulierePattern(this, new KalkulierePatternEventArgs(time));
			}
		}


	}
	 

	/// <summary>
	/// Carries the milliseconds of one forward pass.
	/// </summary>
	public class KalkulierePatternEventArgs : EventArgs
	{
		public long Time;
		public KalkulierePatternEventArgs(long time)
		{
			this.Time = time;
		}
	}

	/// <summary>
	/// Carries the number of patterns in the package being trained.
	/// </summary>
	public class LearningStartedEventArgsNN3 : EventArgs
	{
		private int documentCount;

		public LearningStartedEventArgsNN3(int documentCount)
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
	/// Carries the pattern count and the milliseconds since training started.
	/// </summary>
	public class LearningCompletedEventArgsNN3 : EventArgs
	{
		private int documentCount;
		private long elapsedMilliseconds;
		
		public LearningCompletedEventArgsNN3(int documentCount, long elapsedMilliseconds)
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
	/// Carries the pass number k and that pass's milliseconds.
	/// </summary>
	public class IterationCompletedEventArgsNN3 : EventArgs
	{
		private int iteration;
		private long elapsedMilliseconds = 0;

		public IterationCompletedEventArgsNN3(int iteration, long elapsedMilliseconds)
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

}
