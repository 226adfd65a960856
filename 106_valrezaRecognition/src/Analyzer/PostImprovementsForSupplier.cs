/*
 * Runs as one analyzer step that repairs the supplier address fields BillCompany, BillStreet,
 * BillZipCode and BillCity already recognized on the current page. Analyze resets the isVehicle
 * flag and then calls six helpers in a fixed order: a single-line sender search, removal of
 * doubtful address fields, a scan of a special cover-page layout, a company search on the street
 * line, case and umlaut repair, and trailing-character cleanup of the company. The helpers share
 * the page's result set through GetRecognitionResult, RemoveRecognitionResult and Results, so each
 * later step sees what earlier ones added or removed.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Validation;
using valreza.BankAccount.Verification;
using valreza.Recognition.Recognition.LineItems;
using valreza.Recognition.Configuration;
using valreza.Learning;

namespace valreza.Recognition.Analyzer
{
	[Serializable]
	public class PostImprovementsForSupplier : AnalyzerBase
	{
		#region Fields (1)

		/// <summary>
		/// Set at the start of each Analyze call before any helper runs; KickoutBadZipCity and
		/// ParseDeckblattzurKalkulation return at once while it is false.
		/// </summary>
		private bool isVehicle = false;

		#endregion Fields


		#region Methods (1)

		// Public Methods (1) 
		public override string ToString()
		{
			return "Post corrections for supplier";
		}


		#endregion Methods


		/// <summary>
		/// Order matters: FindCompanyOnLine and ParseDeckblattzurKalkulation act only when no
		/// BillCompany exists, so they fill gaps left by FindSingleLineSender and by the removals
		/// in KickoutBadZipCity. CorrectCompany runs last so it also trims companies added by the
		/// earlier steps. The method always returns true.
		/// </summary>
		public override bool Analyze()
		{
			isVehicle = false;

			// A keyword hit on "Hesteller" from the keyword analyzer switches on the vehicle-only
			// steps.
			if (KeywordAnalyzer != null && KeywordAnalyzer.ContainsKey("Hesteller")) {
				isVehicle = true;
			}

			// A matching machine name also forces vehicle mode, whatever the keyword result.
			if (System.Environment.MachineName == "DEVBOX.example")
				isVehicle = true;

			FindSingleLineSender();

			KickoutBadZipCity();

			ParseDeckblattzurKalkulation();

			FindCompanyOnLine();

			CorrectCaseAndUmlaut();

			CorrectCompany();

			return true;
		}

		/// <summary>
		/// Adds a BillCompany only when none exists, RecCompany exists, and street, zip code and
		/// city sit on one OCR line in that left-to-right order; the company is then taken from the
		/// same line, to the left of the street.
		/// </summary>
		private void FindCompanyOnLine() {

			if (GetRecognitionResult("BillCompany") != null)
				return;

			var billCity = GetRecognitionResult("BillCity");
			var billZipCode = GetRecognitionResult("BillZipCode");
			var billStreet = GetRecognitionResult("BillStreet");
			var recCompany = GetRecognitionResult("RecCompany");

			if (recCompany == null)
				return;

			if (billCity == null || billZipCode == null || billStreet == null)
				return;

			if (!(billCity.Line == billZipCode.Line && billZipCode.Line == billStreet.Line)) {
				return;
			}

			// Example: street at Left 300, zip at 900 and city at 1000 passes; any other order
			// returns without a result.
			if (!(billStreet.Region.Left < billZipCode.Region.Left && billZipCode.Region.Left < billCity.Region.Left)) {
				return;
			}
			var line = OcrResults.GetPage(Page).GetLine(billStreet.Line);
			if (line == null || line.InnerShortGroups == null || !line.InnerShortGroups.Any()) {
				return;
			}
			// Groups are sorted widest first, so among those ending before the street's left edge
			// and whose left edge IsSimilar to RecCompany's left edge (with RecCompany's height as
			// tolerance), the widest one wins.
			var item = line.InnerShortGroups.OrderByDescending((OcrItem c) => c.Region.Width)
				.Where((OcrItem c) => c.Region.Right < billStreet.Region.Left && c.Region.Left.IsSimilar(recCompany.Region.Left, recCompany.Region.Height))
				.FirstOrDefault();

			if (item == null) {
				return;
			}

			RecognitionResult r = new RecognitionResult();
			r.Page = Page;
			r.ItemName = "BillCompany";
			r.LinkedOcrItem = item;
			r.Text = item.Text;
			r.Region = item.Region;
			r.Identifier = Identifier;
			// No existing result needs removing, because this path only runs when BillCompany is
			// missing.
			Results.AddResult(r, false);
		}

		/// <summary>
		/// Strips trailing dashes, bullets, punctuation and spaces from BillCompany, then shortens
		/// a trailing "GmbH Fachbetrieb" to "GmbH". Example: "Muster GmbH Fachbetrieb.;" becomes
		/// "Muster GmbH Fachbetrieb" and then "Muster GmbH".
		/// </summary>
		private void CorrectCompany() {

			RecognitionResult billCompany = GetRecognitionResult("BillCompany");

			if (billCompany == null) {

				return;
			}
			var text = billCompany.Text.TrimEnd('—', '•', '-', ':', ',', '.', '\\', '#', '\'', ';', ' ', '·');

			if (text.EndsWith("GmbH Fachbetrieb")) {
				text = text.Replace("GmbH Fachbetrieb", "GmbH");
			}

			billCompany.Text = text;
		}

		/// <summary>
		/// Keyword pattern for workshop-style company lines. It is matched case-insensitively to
		/// accept a line as a company, or removed with Regex.Replace to test whether any other text
		/// remains.
		/// </summary>
		private string wsRegex = @"(autohaus)|(karosserie)|(fachbetrieb)|(meisterbetrieb)|(werkstatt)|(lack)|(gmbh)|(autodienst)|(partner)|(kfz-meisterbetrieb)|(autolackiererei)|(lackiererei)|(fa\. )|(automabil)|(automobilzentrum)|(zentrum)|(auto)|(kfz)";
		/// <summary>
		/// Lines matching this pattern are rejected as company candidates even when wsRegex
		/// matches.
		/// </summary>
		private string wsBadRegex = @"(Werkstattrechnung)|(Doku.Typ)|(Lackiermaterial)|(Lackierung)";

		/// <summary>
		/// On a page that SimpleDmsChecker classifies as a Deckblatt zur Kalkulation, takes the
		/// company from the lines between an exact "ERSTELLER" line and an exact
		/// "VERSICHERUNGSNEHMER" line, compared after upper-casing and trimming. It runs only in
		/// vehicle mode.
		/// </summary>
		private void ParseDeckblattzurKalkulation()
		{

			if (GetRecognitionResult("BillCompany") != null)
				return;

			if (!isVehicle)
				return;

			var res = OcrResults.GetPage(Page);
			if (res != null && res.OcrLines != null && res.OcrLines.Any())
			{
				if (SimpleDmsChecker.IsDeckblattZurKalkulation(res))
				{
					var erstellerLine = res.OcrLines.FirstOrDefault(c=>c!=null&&c.Text!=null&&c.Text.ToUpper().Trim() == "ERSTELLER");

					var versicherungsnehmerLine = res.OcrLines.FirstOrDefault(c => c != null && c.Text != null && c.Text.ToUpper().Trim() == "VERSICHERUNGSNEHMER");


					if (erstellerLine == null || versicherungsnehmerLine == null)
						return;

					var lastIndex = versicherungsnehmerLine.LineIndex;

					var streetResult = GetRecognitionResult("BillStreet");
					if (streetResult!=null && streetResult.Line > erstellerLine.LineIndex && versicherungsnehmerLine.LineIndex > streetResult.Line) {
						lastIndex = streetResult.Line;
					}

					foreach (var ocrLine in res.OcrLines)
					{
						if (ocrLine.LineIndex > erstellerLine.LineIndex && ocrLine.LineIndex < lastIndex)
						{
							// The line right after ERSTELLER is a candidate even without a keyword
							// hit; other lines need a wsRegex match. The first candidate in
							// OcrLines order that avoids wsBadRegex becomes BillCompany, and the
							// method stops.
							if (Regex.IsMatch(ocrLine.Text, wsRegex, RegexOptions.IgnoreCase) || ocrLine.LineIndex == erstellerLine.LineIndex + 1)
							{
								if (!Regex.IsMatch(ocrLine.Text, wsBadRegex, RegexOptions.IgnoreCase))
								{
									RecognitionResult rec = new RecognitionResult();
									rec.Page = Page;
									rec.ItemName = "BillCompany";
									rec.Text = ocrLine.Text;
									rec.Region = ocrLine.Region;
									rec.Identifier = Identifier;
									Results.AddResult(rec, false);
									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs the per-field repair on city, zip code and street; a missing field is skipped.
		/// </summary>
		private void CorrectCaseAndUmlaut()
		{
			CorrectCaseAndUmlaut(GetRecognitionResult("BillCity"));
			CorrectCaseAndUmlaut(GetRecognitionResult("BillZipCode"));
			CorrectCaseAndUmlaut(GetRecognitionResult("BillStreet"));
		}

		private void CorrectCaseAndUmlaut(RecognitionResult recognitionResult)
		{
			if (recognitionResult == null)
				return;

			if (!String.IsNullOrEmpty(recognitionResult.Text))
			{
				// Umlauts are restored only when the restored lowercase text equals the linked OCR
				// item's lowercase text, so the change is backed by what was actually read.
				if (recognitionResult.LinkedOcrItem != null && recognitionResult.Text.ToLower().RestoreUmlaut()==recognitionResult.LinkedOcrItem.Text.ToLower()) {
					recognitionResult.Text = recognitionResult.Text.RestoreUmlaut();
				}
				// Case correction runs on every non-empty text, whether or not umlauts were
				// restored.
				var guessedString = Extensions.CorrectCase(recognitionResult.Text, true);
				recognitionResult.Text = guessedString;
			}
		}

		/// <summary>
		/// Vehicle-only removals. A four-character zip code removes city and zip code. A city or
		/// zip code near a label line also removes street and company, and street and company are
		/// each tested themselves. Finally, a page reported as a KontrollBlatt loses all four
		/// address fields.
		/// </summary>
		private void KickoutBadZipCity() {

			if (!isVehicle) {
				return;
			}

			// The results are fetched before any removal, so the later checks still test these
			// references after RemoveRecognitionResult has dropped the fields by name.
			var city = GetRecognitionResult("BillCity");
			var zipCode = GetRecognitionResult("BillZipCode");
			var street = GetRecognitionResult("BillStreet");
			var company = GetRecognitionResult("BillCompany");

			if (zipCode != null && zipCode.Text.Length == 4) {
				RemoveRecognitionResult("BillCity");
				RemoveRecognitionResult("BillZipCode");
			}

			if (KickoutByBadWord(city)) {
				RemoveRecognitionResult("BillStreet");
				RemoveRecognitionResult("BillCompany");
			}
			if (KickoutByBadWord(zipCode)) {
				RemoveRecognitionResult("BillStreet");
				RemoveRecognitionResult("BillCompany");
			}
			KickoutByBadWord(street);
			KickoutByBadWord(company);

			SinglePageResultReader ocrResults = OcrResults.GetPage(Page);

			if (ocrResults != null) {
				bool hasContent = false;
				if (SimpleDmsChecker.IsKontrollBlatt(ocrResults, out hasContent)) {
					RemoveRecognitionResult("BillCity");
					RemoveRecognitionResult("BillZipCode");
					RemoveRecognitionResult("BillStreet");
					RemoveRecognitionResult("BillCompany");
				}
			}
		}

		private bool KickoutByBadWord(RecognitionResult result) {
			if (result == null)
				return false;
			var ocrResults = OcrResults.GetPage(Page);
			if (ocrResults == null || ocrResults.OcrLines == null)
				return false;
			foreach (var line in ocrResults.OcrLines) {
				if (String.IsNullOrEmpty(line.Text))
					continue;
				if (line.Region.Bottom > result.Region.Bottom && line.LineIndex > result.Line)
					continue;

				if (line.LineIndex < result.Line - 3)
					continue;

				if (!result.Region.Top.IsSimilar(line.Region.Top, result.Region.Height * 4))
					continue;

				if (Regex.IsMatch(line.Text, "(kunde)|(halter)|(rep-firma)|(VERSICHERUNGSNEHMER)", RegexOptions.IgnoreCase))
				{
					RemoveRecognitionResult(result.ItemName);
					return true;
				}
			}
			return false;
		}

/// <summary>
/// Works only when BillCompany is missing or the OCR plugin is QuickPdfLibraryPlugin. A company
/// already on the address line with street, zip and city in order is kept. Otherwise two passes
/// over the OCR lines try to set BillCompany, and the method returns at the first success.
/// </summary>
private void FindSingleLineSender()
		{

			var bad = false;
			if (GetRecognitionResult("BillCompany") == null)
			{
				bad = true;
			}

			if (OcrResults.OcrPlugin.GetType() == typeof(valreza.AF.Common.PageOcr.QuickPdfLibrary.QuickPdfLibraryPlugin))
			{
				bad = true;
			}

			if (!bad)
				return;

			var res = OcrResults.GetPage(Page);

			if (res == null || res.OcrLines == null)
				return;

			var streetResult = GetRecognitionResult("BillStreet");
			var companyResult = GetRecognitionResult("BillCompany");

			// The empty branch keeps a company that already shares the address line.
			if (companyResult != null && AllCompanyFieldsOnLIne(companyResult))
			{
				
			}
			else {
                // Deckblatt zur Kalkulation pages are left to ParseDeckblattzurKalkulation.
                if (SimpleDmsChecker.IsDeckblattZurKalkulation(res))
                {
                    return;
                }

				foreach (var ocrLine in res.OcrLines)
				{
                    if (ocrLine.InnerItems == null)
                        continue;

					// Lines with more than seven items or containing a colon are skipped in both
					// passes.
					if (ocrLine.InnerItems.Count > 7)
						continue;

					if (ocrLine.Text.Contains(":"))
						continue;

					if (companyResult != null)
					{
						// A line that holds the existing company text plus exactly one keyword
						// word replaces the company with the whole line. Example: company "Meier"
						// on the line "Meier Autohaus" leaves the rest "Autohaus", which matches
						// and has no space.
						if (ocrLine.Text.Contains(companyResult.Text))
						{
							var rest = ocrLine.Text.Replace(companyResult.Text, "").Trim();

							if (Regex.IsMatch(rest, wsRegex, RegexOptions.IgnoreCase))
							{
								if (!rest.Contains(" "))
								{
									if (!Regex.IsMatch(ocrLine.Text, wsBadRegex, RegexOptions.IgnoreCase))
									{
										RecognitionResult rec = new RecognitionResult();
										rec.Page = Page;
										rec.ItemName = "BillCompany";
										rec.Text = ocrLine.Text;
										rec.Region = ocrLine.Region;
										rec.Identifier = Identifier;
										Results.RemoveResult(rec.ItemName, Page);
										Results.AddResult(rec, false);
										return;
									}
								}
							}
						}
					}

					if (ocrLine.LineIndex == 1 || ocrLine.LineIndex == 2)
					{

						if (ocrLine.InnerItems.Count < 3 && ocrLine.Region.Width > res.ImageWidth / 2)
						{
							if (!ocrLine.Text.ToLower().Contains("lease") && !ocrLine.Text.ToLower().Contains("euroga"))
							{
								if (CheckLineForValidName(ocrLine))
									return;
							}
						}
					}

					// Lines starting in the left fifth of the image are skipped, unless they sit
					// directly above BillStreet.
					if (ocrLine.Region.Left < res.ImageWidth * (decimal)0.2)
					{
						if (streetResult == null || ocrLine.LineIndex != streetResult.Line - 1)
						{
							continue;
						}
					}

					if (ocrLine.LineIndex== 1 || ocrLine.LineIndex == 2)
					{
						if (CheckLineForValidName(ocrLine))
							return;
					}
					else if (streetResult != null && ocrLine.LineIndex == streetResult.Line - 1 && ocrLine.LineIndex < 5)
					{
						// A line directly above BillStreet within the first five lines becomes the
						// company when it matches wsRegex, still has text after every keyword is
						// removed, and avoids wsBadRegex.
						if (Regex.IsMatch(ocrLine.Text, wsRegex, RegexOptions.IgnoreCase))
						{
							var check = Regex.Replace(ocrLine.Text, wsRegex, "", RegexOptions.IgnoreCase).Trim();
							if (!String.IsNullOrEmpty(check))
							{
								if (!Regex.IsMatch(ocrLine.Text, wsBadRegex, RegexOptions.IgnoreCase))
								{
									RecognitionResult rec = new RecognitionResult();
									rec.Page = Page;
									rec.ItemName = "BillCompany";
									rec.Text = ocrLine.Text;
									rec.Region = ocrLine.Region;
									rec.Identifier = Identifier;
									Results.RemoveResult(rec.ItemName, Page);
									Results.AddResult(rec, false);
									return;
								}
							}
						}
					}
				}

				foreach (var ocrLine in res.OcrLines)
				{
					if (ocrLine.InnerItems == null)
						continue;

					if (ocrLine.InnerItems.Count > 7)
						continue;

					if (ocrLine.Text.Contains(":"))
						continue;
					
					if (ocrLine.LineIndex == 1 || ocrLine.LineIndex == 2)
					{
						if (!ocrLine.Text.ToLower().Contains("lease") && !ocrLine.Text.ToLower().Contains("euroga"))
						{
							if (CheckLineForValidName(ocrLine,false))
								return;
						}
					}
				}
			}
			
		}

		/// <summary>
		/// Accepts the line as BillCompany in one of three ways, tried in order. First, a keyword
		/// match that avoids wsBadRegex, with leftover text required when checkEmptyness is true.
		/// Second, two or three words that are all known first or last names. Third, a single word
		/// that is a known last name and is found in the BilleMail result. Each success replaces
		/// the page's BillCompany and returns true.
		/// </summary>
		private bool CheckLineForValidName(OcrLine ocrLine, bool checkEmptyness = true) {
			if (Regex.IsMatch(ocrLine.Text, wsRegex, RegexOptions.IgnoreCase))
			{
				var check = Regex.Replace(ocrLine.Text, wsRegex, "", RegexOptions.IgnoreCase).Trim();
				if (!checkEmptyness || !string.IsNullOrEmpty(check))
				{
					if (!Regex.IsMatch(ocrLine.Text, wsBadRegex, RegexOptions.IgnoreCase))
					{
						RecognitionResult rec = new RecognitionResult();
						rec.Page = Page;
						rec.ItemName = "BillCompany";
						rec.Text = ocrLine.Text;
						rec.Region = ocrLine.Region;
						rec.Identifier = Identifier;
						Results.RemoveResult(rec.ItemName, Page);
						RemoveRecognitionResult("BillCompany");
						Results.AddResult(rec, false);
						return true;
					}
				}
			}

			var words = ocrLine.Text.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 1 && words.Length < 4)
			{
				// Example: "Anna Schmidt" passes if each word is a known first or last name; a
				// line of four or more words never reaches this test.
				valreza.Recognition.Names.NameValidator.Initialize(Scriptpath);

				if (words.All((c) => { return valreza.Recognition.Names.NameValidator.IsFirstName(c) || valreza.Recognition.Names.NameValidator.IsLastName(c); }))
				{
					RecognitionResult rec = new RecognitionResult();
					rec.Page = Page;
					rec.ItemName = "BillCompany";
					rec.Text = ocrLine.Text;
					rec.Region = ocrLine.Region;
					rec.Identifier = Identifier;
					Results.RemoveResult(rec.ItemName, Page);
					Results.AddResult(rec, false);
					return true;
				}
			}
			if (words.Length == 1) {
				valreza.Recognition.Names.NameValidator.Initialize(Scriptpath);
				var emailResult = GetRecognitionResult("BilleMail");
				// The e-mail check is a case-insensitive substring test of the single word.
				if (emailResult != null && emailResult.Text.ToLower().Contains(words.ElementAt(0).ToLower())) {
					if (words.All((c) => {  return valreza.Recognition.Names.NameValidator.IsLastName(c); })) {
						RecognitionResult rec = new RecognitionResult();
						rec.Page = Page;
						rec.ItemName = "BillCompany";
						rec.Text = ocrLine.Text;
						rec.Region = ocrLine.Region;
						rec.Identifier = Identifier;
						Results.RemoveResult(rec.ItemName, Page);
						Results.AddResult(rec, false);
						return true;
					}
				}
			}

			return false; 
		}

		/// <summary>
		/// True only when RecCompany exists, street, zip code and city share one line in
		/// left-to-right order, and billCompany is on that same line.
		/// </summary>
		private bool AllCompanyFieldsOnLIne(RecognitionResult billCompany )
		{
			var billCity = GetRecognitionResult("BillCity");
			var billZipCode = GetRecognitionResult("BillZipCode");
			var billStreet = GetRecognitionResult("BillStreet");
			var recCompany = GetRecognitionResult("RecCompany");

			if (recCompany == null)
				return false;

			if (billCity == null || billZipCode == null || billStreet == null)
				return false;

			
			if (!(billCity.Line == billZipCode.Line && billZipCode.Line == billStreet.Line) )
			{
				return false;
			}

			if (billStreet.Region.Left < billZipCode.Region.Left && billZipCode.Region.Left < billCity.Region.Left)
			{
				if (billCompany.Line == billStreet.Line)
					return true;
			}
			return false;
		}
	}
}
