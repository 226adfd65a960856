/*
 * Loads keyword definitions, either from a tab-separated UTF-8 text file or from a list of Keyword
 * objects. From them it derives the lookup lists that KeywordAnalyzer queries: normalized texts,
 * soundex codes, substring (like) keywords and LCID keywords, split into positive, negative and
 * combined sets. Normalization removes matches of Statics.SoundexReplacement and upper-cases the
 * text, so queries must normalize item text the same way for exact comparisons to succeed. The
 * list properties return the stored lists themselves, so a caller who modifies them changes what
 * later queries see. Per-line problems in the file are reported through
 * ExceptionHandling.HandleException as warnings with the optional delegate, after which the line
 * gets defaults or is skipped.
 */
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Static;
using valreza.Recognition;
using valreza.Recognition.Exceptions;
using valreza.Recognition.Static;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace valreza.Recognition
{
	/// <summary>
	/// Filename and the three checker strings are only set when loading from a file; loading from a
	/// list leaves them null.
	/// </summary>
	[Serializable]
	public class KeywordContainer
	{

		/// <summary>
		/// Keywords flagged for substring matching; the file loader adds only non-empty normalized
		/// texts to these lists.
		/// </summary>
		private List<string> safeLikeKeywords;

		private List<string> unsafeLikeKeywords;

		private List<string> allLikeKeywords;
		public List<string> SafeLikeKeywords
		{
			get { return safeLikeKeywords; }
			set { safeLikeKeywords = value; }
		}
		public List<string> UnsafeLikeKeywords
		{
			get { return unsafeLikeKeywords; }
			set { unsafeLikeKeywords = value; }
		}
		public List<string> AllLikeKeywords
		{
			get { return allLikeKeywords; }
			set { allLikeKeywords = value; }
		}
		public List<string> AllKeywords
		{
			get { return allKeywords; }
			set { allKeywords = value; }
		}
		public List<string> AllSoundexes
		{
			get { return allSoundexes; }
			set { allSoundexes = value; }
		}
		public List<string> LcidKeywords
		{
			get { return lcidKeywords; }
			set { lcidKeywords = value; }
		}

		/// <summary>
		/// Parsed Keyword objects, one per valid file line in file order; their Text is already
		/// normalized.
		/// </summary>
		private List<Keyword> keyWords;
		public List<Keyword> KeyWords
		{
			get { return keyWords; }
			set { keyWords = value; }
		}

		/// <summary>
		/// readTextfile resets the checker strings to empty, and buildCheckStrings appends to them.
		/// </summary>
		private string likeChecker;

		private string equalChecker;

		private string soundexChecker;

		private string fileName;
		/// <summary>
		/// Prepended to every non-empty line before splitting, so it becomes part of the first
		/// column and therefore of the keyword text and its soundex.
		/// </summary>
		private string prefix;
		private ExceptionDelegate exceptionDelegate = null;

		public string LikeChecker
		{
			get { return likeChecker; }
		}

		public string Filename
		{
			get { return fileName; }
		}

		public string EqualChecker
		{
			get { return equalChecker; }
		}

		public string SoundexChecker
		{
			get { return soundexChecker; }
		}

		public List<string> SafeKeywords
		{
			get { return safeKeywords; }
		}

		public List<string> UnsafeKeywords
		{
			get { return unsafeKeywords; }
		}

		public List<string> UnsafeSoundexStrings
		{
			get { return unsafeSoundexes; }
		}

		public List<string> SafeSoundexStrings
		{
			get { return safeSoundexes; }
		}

		public string Prefix
		{
			get { return prefix; }
			set { prefix = value; }
		}

		#region private Vars
		/// <summary>
		/// These stay null until a constructor loads keywords; passing a null list to the list
		/// constructor leaves them null, and KeywordAnalyzer's constructor then fails when it
		/// copies them.
		/// </summary>
		private List<string> allKeywords = null;
		private List<string> allSoundexes = null;
		private List<string> safeKeywords = null;
		private List<string> safeSoundexes = null;
		private List<string> unsafeSoundexes = null;
		private List<string> unsafeKeywords = null;
		private List<string> lcidKeywords = null;
		#endregion

		public KeywordContainer(string Textfile, string prefix)
		{
			if (string.IsNullOrEmpty(Textfile)) throw new ArgumentException(string.Format(valreza_Recognition.NullOrEmptyException, "Textfile"), "Textfile");
			if (prefix == null) prefix = "";
			this.prefix = prefix;
			readTextfile(Textfile);
		}

		/// <summary>
		/// The delegate is stored before reading because readTextfile passes it to every
		/// HandleException call.
		/// </summary>
		public KeywordContainer(string Textfile, string prefix, ExceptionDelegate handle)
		{
			this.exceptionDelegate = handle;
			if (string.IsNullOrEmpty(Textfile)) throw new ArgumentException(string.Format(valreza_Recognition.NullOrEmptyException, "Textfile"), "Textfile");
			if (prefix == null) prefix = "";
			this.prefix = prefix;
			readTextfile(Textfile);
		}

		/// <summary>
		/// Builds the lists from objects already in memory; no file is read, so Filename stays
		/// null.
		/// </summary>
		public KeywordContainer(List<Keyword> keywords, string prefix, ExceptionDelegate handle)
		{
			this.exceptionDelegate = handle;
			if (prefix == null) prefix = "";
			this.prefix = prefix;
			InitializeKeywords(keywords);
		}

		/// <summary>
		/// Prefix stays null here, which string concatenation treats as empty, and warnings go to
		/// ExceptionHandling with a null delegate.
		/// </summary>
		public KeywordContainer(string Textfile)
		{
			if (string.IsNullOrEmpty(Textfile)) throw new ArgumentException(string.Format(valreza_Recognition.NullOrEmptyException, "Textfile"), "Textfile");
			readTextfile(Textfile);
		}

		private void InitializeKeywords(List<Keyword> keywords)
		{
			keyWords = keywords;
			if (keywords != null)
			{
				// Texts are normalized as in the file loader, but soundexes are taken from each
				// Keyword as given rather than recomputed. Only Positive keywords go to the safe
				// lists and only Negative keywords to the unsafe lists; any other type appears
				// only in the combined lists.
				safeKeywords = keywords.Where(v => v.Keywordtype == KeywordType.Positive).Select(v =>
						Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper()).ToList();
				safeSoundexes = keywords.Where(v => v.Keywordtype == KeywordType.Positive).Select(v =>v.Soundex).ToList();

				unsafeKeywords = keywords.Where(v => v.Keywordtype == KeywordType.Negative).Select(v =>
						Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper()).ToList();
				unsafeSoundexes = keywords.Where(v => v.Keywordtype == KeywordType.Negative).Select(v => v.Soundex).ToList();

				allKeywords = keywords.Select(v => Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper()).ToList();
				allSoundexes = keywords.Select(v => v.Soundex).ToList();

				// The like and LCID lists built here are not filtered for empty strings, unlike
				// those built by the file loader.
				safeLikeKeywords = keywords.Where(v => v.Keywordtype == KeywordType.Positive && v.UseLike).Select(v =>
						Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper()).ToList();
				

				unsafeLikeKeywords = keywords.Where(v => v.Keywordtype == KeywordType.Negative && v.UseLike).Select(v =>
						Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper()).ToList();
				
				allLikeKeywords = keywords.Where(v => v.UseLike).Select(v =>
						Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper()).ToList();
						
				lcidKeywords = keywords.Where(v => v.UseLcid).Select(v => Regex.Replace(v.Text, Statics.SoundexReplacement, "").ToUpper()).ToList();
			}
		}

		/// <summary>
		/// Read a keywordfile in order to build the lists of safe and unsafe keywords.
		/// Each line has to be in the following format:
		/// 
		/// "KeywordText[TAB]LCID[TAB]Keywordtype[optional: [TAB]UseLike[TAB]UseInLcidAnalyze[TAB]KeywordTarget]"
		/// Characters will be stripped in accordance to Statics.SoundexReplacement
		/// </summary>
		/// <param name="Textfile"> Name of the keywordfile</param>
		private void readTextfile(string Textfile)
		{
			// These two checks sit outside the try block, so their exceptions reach the caller
			// directly; any exception after them is caught below.
			if (string.IsNullOrEmpty(Textfile))
				throw new ArgumentException(string.Format(valreza_Recognition.NullOrEmptyException, "Textfile"), "Textfile");

			if(!File.Exists(Textfile))
				throw new FileNotFoundException(string.Format(valreza_Recognition.FileNotFoundException, Textfile), Textfile);
			
			try
			{
				likeChecker = "";
				equalChecker = "";
				soundexChecker = "";
				fileName = Textfile;
				
				using (StreamReader sr = new StreamReader(Textfile, Encoding.UTF8))
				{
					// Every list is recreated before reading, so loading replaces earlier content.
					// If an exception is caught later, the lists keep whatever lines were
					// processed before it.
					safeKeywords = new List<string>();
					safeSoundexes = new List<string>();
					unsafeSoundexes = new List<string>();
					unsafeKeywords = new List<string>();
					allKeywords = new List<string>();
					allSoundexes = new List<string>();
					safeLikeKeywords = new List<string>();
					allLikeKeywords = new List<string>();
					unsafeLikeKeywords = new List<string>();
					lcidKeywords = new List<string>();
					keyWords = new List<Keyword>();					
					string newline;
					// Incremented for valid and invalid lines alike, so it is the 1-based file
					// line number reported in warnings.
					int linecounter = 1;
					while ((newline = sr.ReadLine()) != null)
					{
						if (!String.IsNullOrEmpty(newline))
						{
							// Empty lines stay empty; they split into a single column and are
							// reported as invalid below.
							newline = prefix + newline;
						}
						
						Keyword keyword = new Keyword();
						string[] items = newline.Split(new char[] { '\t' });

						// At least three columns are required: text, LCID and type. For example,
						// with an empty prefix the line ABC, tab, 9, tab, 0, tab, 1 gives LCID 9,
						// a type cast from the integer 0, and a like flag of 1.
						if (items.Length > 2)
						{
							//Soundex
							string soundex = SoundexCreator.ToSoundex(items[0], CultureInfo.CurrentCulture.LCID);
							// The soundex comes from the raw first column, prefix included and
							// before stripping, using the current culture's LCID rather than the
							// LCID column.
							keyword.Soundex = soundex;

							//LCID
							int lcid = 0;
							// An unparsable LCID is reported as a warning and stored as 0; the
							// line is still loaded.
							if (false == int.TryParse(items[1], out lcid))
							{
								Exception HandleEx = new KeywordFileException(string.Format(valreza_Recognition.KeywordFileLcidException, Textfile, linecounter.ToString()), null, ExceptionHandlingDefaultActions.Warning);
								ExceptionHandling.HandleException(HandleEx, "", fileName, exceptionDelegate);
								keyword.LCID = 0;
							}
							else
							{
								keyword.LCID = lcid;
							}

							//Type
							try
							{
								// Any integer is cast without a range check; a non-integer type
								// column is reported and defaults to Negative.
								keyword.Keywordtype = (KeywordType)Convert.ToInt32(items[2]);
							}
							catch
							{
								Exception HandleEx = new KeywordFileException(string.Format(valreza_Recognition.KeywordFileTypeException, Textfile, linecounter.ToString()), null, ExceptionHandlingDefaultActions.Warning);
								ExceptionHandling.HandleException(HandleEx, "", fileName, exceptionDelegate);
								keyword.Keywordtype = KeywordType.Negative;
							}

							keyword.Text = Regex.Replace(items[0], Statics.SoundexReplacement, "").ToUpper();
							string likekeyword = "";

							//read optional columns
							if (items.Length > 3)
							{
								// Only the exact string 1 turns on the like flag (column 4) or the
								// LCID flag (column 5); any other value, including 1 with
								// surrounding spaces, leaves the flag off.
								if (items[3] == "1")
								{
									likekeyword = Regex.Replace(items[0], Statics.SoundexReplacement, "").ToUpper();
								}
								if (items.Length > 4)
									if (items[4] == "1")
									{
										string lcidvalueupper = Regex.Replace(items[0], Statics.SoundexReplacement, "").ToUpper();
										// LCID keywords are collected regardless of type, and an
										// empty normalized text is skipped.
										if ("" != lcidvalueupper) lcidKeywords.Add(lcidvalueupper);
									}
							}

							// Positive keywords go to the safe lists, and every other value,
							// including the Negative fallback and any out-of-range cast, goes to
							// the unsafe lists. Both paths also add to the combined lists, so for
							// a file load the safe and unsafe counts add up to the combined
							// counts.
							if (keyword.Keywordtype == KeywordType.Positive)
							{
								safeKeywords.Add(Regex.Replace(items[0], Statics.SoundexReplacement, "").ToUpper());
								allKeywords.Add(Regex.Replace(items[0], Statics.SoundexReplacement, "").ToUpper());
								safeSoundexes.Add(soundex);
								allSoundexes.Add(soundex);
								if (likekeyword != "")
								{
									safeLikeKeywords.Add(likekeyword);
								}
							}
							else
							{
								unsafeKeywords.Add(Regex.Replace(items[0], Statics.SoundexReplacement, "").ToUpper());
								allKeywords.Add(Regex.Replace(items[0], Statics.SoundexReplacement, "").ToUpper());
								unsafeSoundexes.Add(soundex);
								allSoundexes.Add(soundex);
								if (likekeyword != "")
								{
									unsafeLikeKeywords.Add(likekeyword);
								}
							}
							if (items.Length > 5)
							{
								// The optional sixth column is stored unchanged as the target
								// name, without stripping or upper-casing.
								keyword.Targetname = items[5];
							}
							if (likekeyword != "")
							{
								allLikeKeywords.Add(likekeyword);
							}
							keyWords.Add(keyword);

							linecounter++;
						}
						else
						{//Invalid line details
							// Lines with fewer than three columns, empty ones included, produce a
							// warning and are added to no list.
							Exception HandleEx = new KeywordFileException(string.Format(valreza_Recognition.KeywordFileLineException, Textfile, linecounter.ToString()), null, ExceptionHandlingDefaultActions.Warning);
							ExceptionHandling.HandleException(HandleEx, "", fileName, exceptionDelegate);
							linecounter++;
						}
					}
				}//end using
			}//end try
			catch (Exception ex)
			{
				// Any exception raised while reading is passed to ExceptionHandling; if that call
				// returns, construction completes with partially built lists.
				ExceptionHandling.HandleException(ex, "", fileName, exceptionDelegate);
			}//end catch
		}

		/// <summary>
		/// Builds two strings from the safe keywords: equalChecker concatenates each keyword in
		/// brackets, and likeChecker joins like-patterns on a Text column with or. Single quotes
		/// are removed only in likeChecker. For keywords A and B it appends [A][B] and "[Text] like
		/// '%A%'  or [Text] like '%B%' ". It appends to the existing values, so a second call
		/// repeats every term.
		/// </summary>
		private void buildCheckStrings()
		{
			bool firstset = false;

			if (safeKeywords != null)
			{
				foreach (string s in safeKeywords)
				{
					equalChecker = equalChecker + "[" + s + "]";
					if (false == firstset)
					{
						likeChecker = likeChecker + "[Text] like '%" + s.Replace("'", "") + "%' ";
						firstset = true;
					}
					else
					{
						likeChecker = likeChecker + " or [Text] like '%" + s.Replace("'", "") + "%' ";
					}
				}
			}
		}

		/// <summary>
		/// In this class the delegate is read only while a file is loading, so replacing it
		/// afterwards does not affect what has already been loaded.
		/// </summary>
		public ExceptionDelegate ExeptionDelegate
		{
			get { return exceptionDelegate; }
			set { this.exceptionDelegate = value; }
		}
	}
}
