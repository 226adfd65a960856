namespace valreza.Global
{
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;

	using System;

	// Info nach Wikipedia
	//
	// Die Kölner Phonetik (auch genauer Kölner Verfahren) ist ein Algorithmus zur phonetischen Codierung von Wörtern. 
	// Er basiert auf einem Verfahren, das 1969 unter dem Titel Die Kölner Phonetik erstmals vom Kölner Phonetiker Hans Joachim Postel veröffentlicht wurde. 
	// Durch ihn wird es im deutschsprachigen Raum auch das Postelsche Verfahren genannt. 
	// Dabei ordnet er einfach Laute aus dem Deutschen bzw. fremdsprachige Buchstabengruppen einem vereinfachten Lautmuster (entsprechend einer IPA-Reduktion), 
	// bzw. natürlich einem Code zu. 
	//
	// Die Kölner Phonetik analysiert Wörter nach dem Prinzip, dass einzelne Buchstaben oder Buchstabengruppen klanggleich sind, wenn sie den gleichen Laut wie-
	// dergeben. Der gleiche Laut wird dabei mit den gleichen Ziffern codiert. Durch diese Transformation zu einer numerischen Wortrepräsentation wird die Aus-
	// sprachenähnlichkeit von Wörtern schneller berechenbar.
	//
	// Da die Kölner Phonetik eigentlich nur zur Bestimmung von Wörtern gedacht ist, bei denen es in der Aussprache zu Homophonen kommt, ist es z.B. nicht
	// möglich, die Wörter »Maier«, »Mayer«, »Meier«, »Meir« und »Mayr« voneinander zu unterscheiden. Abgesehen von diesem recht unwahrscheinlichen Fall
	// eignet sie sich jedoch gut zur Namenssuche, zumal Namensvarianten in einzelnen Fällen Berücksichtigung finden. 

	public class Soundex
	{
		public Soundex()
		{
		}

		public bool Compare(string Str1, string Str2, ref int Dif)
		{
			// Both sides use the default length of 4 without the census rules, so this is true
			// exactly when the two 4-character Soundex codes match.
			return SoundEx(Str1, 0, 0) == SoundEx(Str2, 0, 0);
		}

		private int Minimum(int a, int b, int c)
		{
			int Min = a;
			if (b < Min) Min = b;
			if (c < Min) Min = c;
			return Min;
		}

		/// <summary>
		/// Levenshtein distance: the fewest single-character inserts, deletes or substitutions that
		/// turn s into t. For example, "kitten" to "sitting" gives 3.
		/// </summary>
		public int CompareStrLD(string s, string t)
		{
			int CompareStrLD = 0;
			int[,] m = new int[1, 1];

			int n = Strings.Len(s);
			int k = Strings.Len(t);

			// If either string is empty, the result is the length of the other string.
			CompareStrLD = n + k;
			if (n != 0 && k != 0)
			{
				// m[i, j] holds the distance between the first i characters of s and the first j
				// characters of t. Row 0 and column 0 are the cost of building from an empty
				// prefix.
				m = new int[(n + 1), (k + 1)];

				for (int i = 0; i <= n; i++)
				{
					m[i, 0] = i;
				}

				for (int j = 0; j <= k; j++)
				{
					m[0, j] = j;
				}

				checked
				{
					for (int i = 1; i <= n; i++)
					{
						// Strings.Mid is 1-based, which is why the loops run from 1 to n.
						string s_i = Strings.Mid(s, i, 1);
						for (int j = 1; j <= k; j++)
						{
							string t_J = Strings.Mid(t, j, 1);
							int cost;
							// This compare is case-sensitive, so "A" and "a" cost 1.
							if (s_i == t_J)
							{
								cost = 0;
							}
							else
							{
								cost = 1;
							}
							// The three terms are delete, insert and substitute or keep. m[n, k]
							// ends up holding the full distance.
							m[i, j] = Minimum(m[(i - 1), j] + 1, m[i, (j - 1)] + 1, m[(i - 1), (j - 1)] + cost);
						}
					}
				}
				CompareStrLD = m[n, k];
				m = null;
			}
			return CompareStrLD;
		}

		/// <summary>
		/// Returns null for empty input, or for input that has no letters A to Z after
		/// upper-casing. Otherwise it returns the first letter followed by codes, padded with zeros
		/// to LengthWord. For example, "Robert" gives "R163".
		/// </summary>
		public string SoundEx(string WordString, int LengthOption, int CensusOption)
		{
			string tmpWord;
			string FC = null;
			string TestString = null;
			string TestString2 = null;
			string FCRem;	// remembers first character
			int i;
			int LengthWord = 0;
	
			FCRem = null;

			// Census mode always forces 4. Any other length is clamped to the range 4 to 10, and 0
			// also means 4.
			if (CensusOption > 0) { LengthOption = 4; }		// the US census date specifies fixed length, so alter length accordingly.
			if (LengthOption > 0) { LengthWord = LengthOption; }
			if (LengthWord > 10) { LengthWord = 10; }
			if (LengthWord < 4) { LengthWord = 4; }

			//standard soundex will code strings of all lengths, including single & double characters.

			if (Strings.Len(WordString) < 1)
			{
				return null;
			}

			tmpWord = Strings.UCase(WordString);

			//check individual characters - if not alpha, replace with spaces
			checked
			{
				for (i = 1; i <= Strings.Len(tmpWord); i++)
				{
					FC = Strings.Mid(tmpWord, i, 1);
					// Strings.Replace changes every copy of the character at once, but the length
					// stays the same, so the index in the loop still lines up.
					if (LikeOperator.LikeString(FC, "[A-Z]", CompareMethod.Binary) == false)
					{
						// Spaces stay in place until after duplicates are removed, so equal codes
						// in separate words are not merged.
						tmpWord = Strings.Replace(tmpWord, FC, " ", 1, -1, CompareMethod.Binary);
					}
				}
			}

			tmpWord = Strings.Trim(tmpWord);			//strip out whitespace
			if (Strings.Len(tmpWord) < 1)
			{
				return null;
			}

			//standard rewriting rules

			if (CensusOption < 1)		// census option doesn't rewite - empirical result.
			{
				FC = Strings.Mid(tmpWord, 1, 1);
				TestString = Strings.Mid(tmpWord, 2, 1);		//ps & pf = s & f onlt if not census option

				if ((FC == "P" && TestString == "S"))
				{
					tmpWord = Strings.Replace(tmpWord, "PS", "S", 1, 1, CompareMethod.Binary);
				}
				if ((FC == "P" && TestString == "F"))
				{
					tmpWord = Strings.Replace(tmpWord, "PF", "F", 1, 1, CompareMethod.Binary);
				}

				// Examples I used to test the function:
				//    Gough Goff Cough Rough Tough Knight Night Sough Dough
				//    Niel Neal Mab Phonograph Photograph Tschaikowsky Czaikowsky 

				//  rewritten strings using a / as seperators - omitting / gives non-census style soundex (ie. also consistent coding)
				tmpWord = Strings.Replace(tmpWord, "DG", "_G", 1, -1, CompareMethod.Binary);
				// The underscores hold a character's place, so the letter on the other side of it
				// is not joined with a new neighbor during the later replacements. They are all
				// removed together below.
				tmpWord = Strings.Replace(tmpWord, "GH", "_H", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "KN", "_N", 1, -1, CompareMethod.Binary);	//as second-letter coding table used for p-k, p becomes 1
				tmpWord = Strings.Replace(tmpWord, "GN", "_N", 1, -1, CompareMethod.Binary);	//k and g both -> 2, so gn_n -> _n, kn_n -> _n,  //see soundex table.
				tmpWord = Strings.Replace(tmpWord, "MB", "M_", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "PH", "F_", 1, -1, CompareMethod.Binary);	// v.similar Pf -> Ff if treated this way (if used)
				tmpWord = Strings.Replace(tmpWord, "TCH", "_CH", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "MPS", "M_S", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "MPT", "M_T", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "MPZ", "M_Z", 1, -1, CompareMethod.Binary);
			}

			// The underscores must be gone before the first letter is read, or it could be "_".
			tmpWord = Strings.Replace(tmpWord, "_", "", 1, -1, CompareMethod.Binary);

			// The first letter is remembered after the rewrites, so "Knight" keeps "N" and "Psych"
			// keeps "S". It later takes the place of the first code.
			FCRem = Strings.Mid(tmpWord, 1, 1);
			if (FCRem == "H" | FCRem == "W")
			{
				TestString = Strings.Mid(tmpWord, 2);
				// A leading H or W becomes "-". That leaves no code that could merge with the
				// letter after it, and it keeps a placeholder for position 1.
				tmpWord = "-" + TestString;
			}

			if (CensusOption == 1)
			{
				// In census mode, H and W become "." and are removed before duplicates are
				// removed. Codes on both sides of them then merge, for example "Ashcraft" gives
				// A261. Without census mode, they become ";" like vowels and keep the codes apart.
				tmpWord = Strings.Replace(tmpWord, "H", ".", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "W", ".", 1, -1, CompareMethod.Binary);
			}

				// rewrite for Soundex rules
				tmpWord = Strings.Replace(tmpWord, "A", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "E", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "I", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "O", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "U", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "Y", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "H", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "W", ";", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "B", "1", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "P", "1", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "F", "1", 1, -1, CompareMethod.Binary);	// no ph=1
				tmpWord = Strings.Replace(tmpWord, "V", "1", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "C", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "S", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "G", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "J", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "K", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "Q", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "X", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "Z", "2", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "D", "3", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "T", "3", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "L", "4", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "M", "5", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "N", "5", 1, -1, CompareMethod.Binary);
				tmpWord = Strings.Replace(tmpWord, "R", "6", 1, -1, CompareMethod.Binary);

				if (CensusOption == 1)
				{
					tmpWord = Strings.Replace(tmpWord, ".", "", 1, -1, CompareMethod.Binary);
				}

				FC = "";
				TestString = "";
				TestString2 = "";

				checked
				{
					// A character is kept only when it differs from the next one, so each run
					// shrinks to its last copy. Mid past the end gives "", so the last character
					// is always kept.
					for (i = 1; i <= Strings.Len(tmpWord); i++)
					{
						FC = Strings.Mid(tmpWord, i, 1);
						TestString = Strings.Mid(tmpWord, (i + 1), 1);
						if (FC != TestString)
						{
							TestString2 = TestString2 + FC;
						}
					}
				}

				tmpWord = TestString2;

				if (Strings.Len(tmpWord) < 1)
				{
					return null;
				}

				// strip whitespace
				tmpWord = Strings.Replace(tmpWord, " ", "", 1, -1, CompareMethod.Binary);

				// The first character is a code, ";" or "-". It stands for the initial letter and
				// is dropped by the Mid(…, 2) below.
				FC = Strings.Mid(tmpWord, 1, 1);

				tmpWord = Strings.Replace(tmpWord, ";", "", 1, -1, CompareMethod.Binary);

				// If the word starts with a vowel, the ";" is put back so it is the character that
				// gets dropped, and not the first real digit.
				if (FC == ";")
				{
					tmpWord = FC + tmpWord;
				}
				
				checked
				{
					FC = "";
					// This adds LengthWord + 1 zeros, enough padding even after the first
					// character is cut off.
					for (i = 0; i <= LengthWord; i++)
					{
						FC = FC + "0";
					}
				}

				tmpWord = tmpWord + FC;
				tmpWord = Strings.Mid(tmpWord, 2);
				tmpWord = FCRem + tmpWord;

				// Example: "Robert" becomes "6;1;63", then "6163". After padding and cutting,
				// "163000…" with R in front gives "R163".
				tmpWord = Strings.Mid(tmpWord, 1, LengthWord);

			return tmpWord;
		}

		/// <summary>
		/// Cologne phonetics. Returns null for null, blank, or input that yields no code. Otherwise
		/// it returns a string of digits.
		/// </summary>
		public string Koelner_Phonetic(string SoundexStr)
		{
			string KoelnerPhon;
			string Ergebnis = null;
			int i;

			string Soundex;

			string Kette = null;
			string Code;

			//Wenn String leer, dann leeren String zurückgeben
			if (SoundexStr == null || SoundexStr.Trim().Length == 0)
			{
				return null;
			}
			//Ansonsten den String säubern:
			//1)die Zeichenkette in Kleinbuchstaben wandeln
			SoundexStr = SoundexStr.Trim().ToLower();
			//2)Grapheme ph in einfaches f wandeln:
			SoundexStr = SoundexStr.Replace("ph", "f");
			//3)Diakritische Zeichen vereinfachen (Umlaute etc. aufschreiben wie im Deutschen Alphabet vorgesehen als
			SoundexStr = SoundexStr.Replace("ü", "u");
			SoundexStr = SoundexStr.Replace("ä", "a");
			SoundexStr = SoundexStr.Replace("ö", "o");
			SoundexStr = SoundexStr.Replace("ß", "ss");
			//4)am Begin und am Ende der Zeichenkette noch je ein Zeichen anhängen
			SoundexStr = "#" + SoundexStr + "#";

			//Die Konvertierungsfunktionen verarbeiten immer nur eine Zeichenkette der Länge 3;
			//Aus diesem Grund wird gleich am Anfang der Funktion die entsprechende Teilzeichenkette Kette gewählt.

			// jetzt wird bereits das Wort umgewandelt 

			checked
			{
				// Each window codes only its middle character. The first window uses the rules for
				// the start of a word.
				for (i = 1; i <= SoundexStr.Length - 2; i++)
				{
					Kette = Strings.Mid(SoundexStr, i, 3);

					if (i == 1)
					{
						Code = Conv_Ersten(Kette);
					}
					else
					{
						Code = Conv_Rest(Kette);
					}

					// Ergebnis starts as null. In C#, null + string gives the string.
					Ergebnis = Ergebnis + Code;
				}
			}

			Ergebnis = Ergebnis.Replace("-", ""); //Platzhalter für H entfernen

			// falls Ergebnis leer ist, dann auch die Rückgabe leer belassen!!!
			if (Ergebnis == "")
			{
				return null;
			}

			//Doppelte Zeichen (0) entfernen

			if (Ergebnis.Substring(0, 1) == "0") // es kann (darf) nur die erste Stelle sein (wegen vor O->H - auch nur an erster Stelle)
			{
				// A "0" is kept only as the first character, so a vowel at the start shows up
				// while all other vowel codes disappear. Example: "0607" stays "067".
				Ergebnis = "0" + Ergebnis.Replace("0", "");
			}
			else
			{
				Ergebnis = Ergebnis.Replace("0", "");
			}

			//Und Duplikate entfernen:
			Soundex = Ergebnis.Substring(0, 1);

			checked
			{
				// Repeated codes next to each other are cut down to one. This happens after the
				// zeros are removed, so codes that were separated by vowels can also merge.
				for (i = 2; i <= Strings.Len(Ergebnis); i++)
				{
					if (Strings.Mid(Ergebnis, i, 1) != Strings.Right(Soundex, 1))
					{
						Soundex = Soundex + Strings.Mid(Ergebnis, i, 1);
					}
				}
			}

			KoelnerPhon = Soundex;

			return KoelnerPhon;
		}

		/// <summary>
		/// Kette is the window from Koelner_Phonetic. Position 2 is the first letter of the word.
		/// </summary>
		private string Conv_Ersten(string Kette)
		{
			string Conv_Ersten;//--> Konvertierung vom 1. Buchstaben (wird funktioniern da der String immer mit zwei Hash-Chars am Beginn/Ende aufgefüllt wird)

			// jjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj

			//Ungeachtet der möglicherweise vorhandenen Konsonanten am Wortanfang wird bei einem Vokal am Wortanfang immer die Codierung '0' gewählt
			if (Strings.Mid(Kette, 2, 1) == "a")
			{
				Conv_Ersten = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "e")
			{
				Conv_Ersten = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "i")
			{
				Conv_Ersten = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "j")
			{
				Conv_Ersten = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "y")
			{
				Conv_Ersten = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "o")
			{
				Conv_Ersten = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "u")
			{
				Conv_Ersten = "0";
			}

			// jjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj

			//Zwei-Buchstaben-Kombinationen abfragen 

			else if (Strings.Mid(Kette, 2, 2) == "ca")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "ch")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "ck")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cl")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "co")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cq")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cr")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cu")
			{
				Conv_Ersten = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cx")
			{
				Conv_Ersten = "4";
			}

			// jjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj
			// Ein-Buchstaben-Kombinationen am Beginn überprüfen:

			else if (Strings.Mid(Kette, 2, 1) == "c")
			{
				Conv_Ersten = "8";
			}
			else
			{
				// Any other first letter follows the general rules.
				string argKette = Kette;
				Conv_Ersten = Conv_Rest(argKette);
			}
			return Conv_Ersten;
		}

		/// <summary>
		/// Position 2 is the current letter, position 1 the one before it, and position 3 the one
		/// after. The order of the checks matters: the pair rules must come before the
		/// single-letter rules for the same letter.
		/// </summary>
		private string Conv_Rest(string Kette)
		{
			string Conv_Rest;//--> Konvertierung von jedem andern, als dem 1. Buchstaben

			//Auch in der Funktion Conv_Rest kann wieder der String auf der zweiten Stelle geprüft werden,
			//da auch diese Funktion so angelegt ist, dass immer die Hash-Chars am Beginn und am Ende der Zeichenkette angehängt sind.

			// jjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj

			//Zwei-Buchstaben-Kombinationen zuerst
			if (Strings.Mid(Kette, 2, 2) == "rn")
			{
				Conv_Rest = "6";
			}
			else if (Strings.Mid(Kette, 2, 2) == "ds")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 2) == "dc")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 2) == "dz")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 2) == "ts")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 2) == "tc")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 2) == "tz")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 1) == "d")
			{
				Conv_Rest = "2";
			}
			else if (Strings.Mid(Kette, 2, 1) == "t")
			{
				Conv_Rest = "2";
			}

			//Vorher C,K,Q eingfügt, danach jeweils die Det. C --> 4 ,  X-Current --> 8
			else if (Strings.Mid(Kette, 1, 2) == "cx")
			{
				Conv_Rest = "8"; // CX --> K ändern
			}
			else if (Strings.Mid(Kette, 1, 2) == "kx")
			{
				Conv_Rest = "8";
			}

			//QX auf kx ändern mit 8
			else if (Strings.Mid(Kette, 1, 2) == "qx")
			{
				Conv_Rest = "8";
			}

			//alleine X schwer ändern
			else if (Strings.Mid(Kette, 2, 1) == "x")
			{
				// A single x gives two digits, so the result can be longer than the input.
				Conv_Rest = "48";
			}

			//SC SZ auf CX ändern mit 8

			else if (Strings.Mid(Kette, 1, 2) == "sc")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 1, 2) == "sz")
			{
				Conv_Rest = "8";
			}

			//auf Patterns matchen: C der 2. Stelle davor folgt A,O oder U
			else if (Strings.Mid(Kette, 2, 2) == "ca")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "co")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cu")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "ch")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "ck")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cx")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 2) == "cq")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 1) == "c")
			{
				Conv_Rest = "8";
			}

			// jjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj
			//1-Buchst werden sie eh in ein soundex umgewandelt oder vorher entfernt
			else if (Strings.Mid(Kette, 2, 1) == "a")
			{
				Conv_Rest = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "e")
			{
				Conv_Rest = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "i")
			{
				Conv_Rest = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "l")
			{
				Conv_Rest = "0";
			} //für l
			else if (Strings.Mid(Kette, 2, 1) == "j")
			{
				Conv_Rest = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "y")
			{
				Conv_Rest = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "o")
			{
				Conv_Rest = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "u")
			{
				Conv_Rest = "0";
			}
			else if (Strings.Mid(Kette, 2, 1) == "h")
			{
				// "-" is removed before zeros and duplicates are handled, so h adds nothing.
				Conv_Rest = "-";
			}

			// jjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj

			else if (Strings.Mid(Kette, 2, 1) == "r")
			{
				Conv_Rest = "7";
			}
			else if (Strings.Mid(Kette, 2, 1) == "m")
			{
				Conv_Rest = "6";
			}
			else if (Strings.Mid(Kette, 2, 1) == "n")
			{
				Conv_Rest = "6";
			}
			else if (Strings.Mid(Kette, 2, 1) == "s")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 1) == "z")
			{
				Conv_Rest = "8";
			}
			else if (Strings.Mid(Kette, 2, 1) == "b")
			{
				Conv_Rest = "1";
			}
			else if (Strings.Mid(Kette, 2, 1) == "p")
			{
				Conv_Rest = "1";
			}
			else if (Strings.Mid(Kette, 2, 1) == "f")
			{
				Conv_Rest = "3";
			}
			else if (Strings.Mid(Kette, 2, 1) == "v")
			{
				Conv_Rest = "3";
			}
			else if (Strings.Mid(Kette, 2, 1) == "w")
			{
				Conv_Rest = "3";
			}
			else if (Strings.Mid(Kette, 2, 1) == "g")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 1) == "k")
			{
				Conv_Rest = "4";
			}
			else if (Strings.Mid(Kette, 2, 1) == "q")
			{
				Conv_Rest = "4";
			}
			else
			{
				// Characters not covered above, such as digits or other accented letters, give "?"
				// and are kept in the result.
				Conv_Rest = "?"; //Möglichkeit für das Debugging
			}
			return Conv_Rest;
		}
	}
}
