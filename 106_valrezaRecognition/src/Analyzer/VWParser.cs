/*
 * Finds a row of column labels inside a configured region of one OCR page and reads the values
 * from a line below it. Analyze collects label words in the region, requires at least three label
 * kinds on one row, then passes each of the next two page lines to CheckLine. CheckLine splits the
 * line text into a 17-character identifier, an optional type code to its left and two dates to its
 * right, and adds three or four text results only when both dates are present. ChooseRegion stores
 * the region at 300 DPI and CreateRegion scales it back to the page.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.Analyzer
{
	[Serializable()]
	public class VWParser : AnalyzerBase, IChooseRegion
	{
		/// <summary>
		/// Two digits, a dot or comma, two digits, a dot or comma, two digits; the separators may
		/// differ, so "12.03,15" matches.
		/// </summary>
		private String dateRegex = @"\d{2}(\.|,)\d{2}(\.|,)\d{2}";
		/// <summary>
		/// Label patterns are matched case-insensitively against word text with all spaces removed;
		/// the (i|l) group accepts either letter in "ident".
		/// </summary>
		private String label_FahrgestellRegex = @"^fahrzeug(-|\/)(i|l)dent(\.|-)?nr\.?$";
		private String label_ErstzulassungRegex = @"^(zulassungstag|auslieferungsdatum)$";
		private String label_AnnahmeRegex = @"^annahmetag$";
		private String label_kmStand = @"^km-stand$";
		private String label_typ = @"^Typ/Model(l|t)$";
		private String label_kfzKz = "^Amtl.Kennzeichen$";
		/// <summary>
		/// Names of the result fields filled by CheckLine; the type code goes to a fixed field
		/// named Typ instead.
		/// </summary>
		private String fahrgestellFeld = "Fahrgestellnummer";
		private String annahmetagFeld = "Annahmedatum";
		private String zulassungsdatumFeld = "Erstzulassung";

		public override string ToString()
		{
			return "VW Parser";
		}

		[SerializeToScript()]
		[ShowConfiguration(toolTip: "", title: "Choose the region on the viewer", Control = "Region")]
		public System.Drawing.Rectangle Region { get => region; set => region = value; }

		[ShowConfiguration(typeof(StringConfiguration), toolTip: "", title: "Der Regex für das Label Fahrgestellnummer")]
		[SerializeToScript()]
		public string Label_FahrgestellRegex { get => label_FahrgestellRegex; set => label_FahrgestellRegex = value; }
		[ShowConfiguration(typeof(StringConfiguration), toolTip: "", title: "Der Regex für das Label Zulassungstag")]
		[SerializeToScript()]
		public string Label_ErstzulassungRegex { get => label_ErstzulassungRegex; set => label_ErstzulassungRegex = value; }
		[ShowConfiguration(typeof(StringConfiguration), toolTip: "", title: "Der Regex für das Label Annahmetag")]
		[SerializeToScript()]
		public string Label_AnnahmeRegex { get => label_AnnahmeRegex; set => label_AnnahmeRegex = value; }
		[ShowConfiguration(typeof(StringConfiguration), toolTip: "", title: "Der Regex für das Label Kilometerstand")]
		[SerializeToScript()]
		public string Label_kmStand { get => label_kmStand; set => label_kmStand = value; }
		[ShowConfiguration(typeof(StringConfiguration), toolTip: "", title: "Der Regex für das Label Kilometerstand")]
		[SerializeToScript()]
		public string Label_typ { get => label_typ; set => label_typ = value; }
		[ShowConfiguration(typeof(StringConfiguration), toolTip: "", title: "Der Regex für das Label Kilometerstand")]
		[SerializeToScript()]
		public string Label_kfzKz
		{
			get
			{
				return label_kfzKz;
			}
			set
			{
				label_kfzKz = value;
			}
		}


		[SerializeToScript]
		[ShowConfiguration(typeof(FieldnameConfiguration), toolTip: "", title: "Fahrgestellnummer Feld:")]
		[Configurable(valreza.Recognition.Attributes.ConfigurationType.Fieldname)]
		public string FahrgestellFeld { get => fahrgestellFeld; set => fahrgestellFeld = value; }
		[SerializeToScript]
		[ShowConfiguration(typeof(FieldnameConfiguration), toolTip: "", title: "Annahmedatum Feld:")]
		[Configurable(valreza.Recognition.Attributes.ConfigurationType.Fieldname)]
		public string AnnahmetagFeld { get => annahmetagFeld; set => annahmetagFeld = value; }
		[SerializeToScript]
		[ShowConfiguration(typeof(FieldnameConfiguration), toolTip: "", title: "Erstzulassung Feld:")]
		[Configurable(valreza.Recognition.Attributes.ConfigurationType.Fieldname)]
		public string ZulassungsdatumFeld { get => zulassungsdatumFeld; set => zulassungsdatumFeld = value; }

		/// <summary>
		/// Held at 300 DPI; stays empty until ChooseRegion or the Region setter assigns it.
		/// </summary>
		private Rectangle region = Rectangle.Empty;

		/// <summary>
		/// Scales the stored 300-DPI region to the horizontal DPI of the current page, using Page
		/// as a 1-based index into OcrPages.
		/// </summary>
		public Rectangle CreateRegion()
		{
			var ergRect = region.ConvertRectangle(300, 300,
				ocrResults.OcrPages[this.Page - 1].DpiX);

			if (this.Testmode)
				this.AddDetail("Region erstellt", ergRect, null);

			return ergRect;
		}

		public override bool Analyze()
		{
			try
			{
				OcrItem fahrgestellItem = null;
				OcrItem annahmeItem = null;
				OcrItem erstzulassungItem = null;
				OcrItem kmStandItem = null;
				OcrItem typItem = null;

				OcrItem[] items = ocrResults.GetPage(Page).GetItemsAtRectangle(CreateRegion(), AF.Common.PageOcr.WordType.Word);

				if (items != null)
				{
					int labels = 0;
					var labelList = new List<OcrItem>();
					// Each label kind keeps its first matching word; one word matching several
					// patterns is counted and listed once per pattern.
					foreach (var ocrItem in items)
					{
						if ((annahmeItem == null) && (Regex.IsMatch(ocrItem.Text.Replace(" ", ""), label_AnnahmeRegex, RegexOptions.IgnoreCase)))
						{
							annahmeItem = ocrItem;
							labels++;
							labelList.Add(ocrItem);
							if (Testmode)
								AddDetail("Anhametag item gefunden", ocrItem);
						}
						if ((fahrgestellItem == null) && (Regex.IsMatch(ocrItem.Text.Replace(" ", ""), label_FahrgestellRegex, RegexOptions.IgnoreCase)))
						{
							fahrgestellItem = ocrItem;
							labelList.Add(ocrItem);
							labels++;
							if (Testmode)
								AddDetail("Fahrgestell Nummer Label gefunden", ocrItem);
						}
						if ((erstzulassungItem == null) && (Regex.IsMatch(ocrItem.Text.Replace(" ", ""), label_ErstzulassungRegex, RegexOptions.IgnoreCase)))
						{
							erstzulassungItem = ocrItem;
							labelList.Add(ocrItem);
							labels++;
							if (Testmode)
								AddDetail("Ertzulassungs Label gefunden", ocrItem);
						}
						if ((kmStandItem == null) && (Regex.IsMatch(ocrItem.Text.Replace(" ", ""), label_kmStand, RegexOptions.IgnoreCase)))
						{
							kmStandItem = ocrItem;
							labelList.Add(ocrItem);
							labels++;
							if (Testmode)
								AddDetail("KM Stand Label gefunden", ocrItem);
						}
						if ((typItem == null) && (Regex.IsMatch(ocrItem.Text.Replace(" ", ""), label_typ, RegexOptions.IgnoreCase)))
						{
							typItem = ocrItem;
							labelList.Add(ocrItem);
							labels++;
							if (Testmode)
								AddDetail("Typ Label gefunden", ocrItem);
						}
					}

					// Needs at least three label kinds, and the label words must either pass
					// CheckOnLine(30) or all share one line number, so they form one header row.
					if ((labels > 2) && (labelList.CheckOnLine(30) || (labelList.Select(c=>c.Line).Distinct().Count() == 1)))
					{
						var start = labelList.Max(c => c.Line) + 1;
						for (int i = start; i < start + 2; i++)
						{
							var line = ocrResults.GetPage(Page).GetLine(i);
							if (line != null)
							{
								if (CheckLine(line))
									return true;
							}
						}
					}					
				}
			}
			catch (Exception ex)
			{
				// After any exception the method falls through and returns false.
				HandleException(ex);
			}
			return false;
		}

		private bool CheckLine(OcrLine line)
		{
			var text = line.ToString();
			String fahrgesellText = null;
			String erstZulassungText = null;
			String annahmeText = null;
			String typ = null; 

			// One of five three-character prefixes followed by 14 uppercase letters or digits, 17
			// characters in all; the match is case-sensitive.
			var okRegex = new Regex(@"(WVW|WAU|WVG|TRU|TMB)[A-Z0-9]{14}");
			var match = okRegex.Match(text);
			if (match.Success)
			{
				// Only text left of the identifier is searched for a type code: a digit, a letter,
				// then four letters or digits, e.g. "3C2ABC".
				var leftMatch = text.Substring(0, match.Index);
				var leftRegex = new Regex(@"[0-9][A-Z][A-Z0-9]{4}");
				var m = leftRegex.Match(leftMatch);
				if (m.Success)
				{
					typ = m.Value;
				}
				
				fahrgesellText = match.Value;
				// Cutting the text after each found value makes the first date the one after the
				// identifier and the second the one after the first date.
				text = text.Substring(text.IndexOf(fahrgesellText) + fahrgesellText.Length);
				// For "3C2ABC WVWZZZ3CZWE123456 12,03,15 04.05.19" the first date is 12,03,15
				// (Erstzulassung) and the second 04.05.19 (Annahmedatum).
				var m1 = Regex.Match(text, dateRegex);
				if (m1.Success)
				{
					erstZulassungText = m1.Value;
					text = text.Substring(text.IndexOf(erstZulassungText) + erstZulassungText.Length);
					var m2 = Regex.Match(text, dateRegex);
					if (m2.Success)
					{
						Debug.WriteLine(_results.FileName);
						annahmeText = m2.Value;
						// Results are added only here, once both dates are found; commas become
						// dots, so 12,03,15 is stored as 12.03.15, while the OCR item is extracted
						// with the unchanged text.
						_results.AddResult(CreateRecognitionResult(annahmeText.Replace(",", "."), annahmetagFeld, RecognitionType.Text, line.ExtractItem(annahmeText)), false);
						_results.AddResult(CreateRecognitionResult(erstZulassungText.Replace(",", "."), zulassungsdatumFeld, RecognitionType.Text, line.ExtractItem(erstZulassungText)), false);
						CreateRecognitionResult(line, fahrgestellFeld, fahrgesellText);
						if(!String.IsNullOrEmpty(typ))
						{
							CreateRecognitionResult(line, "Typ", typ);
						}
						return true;
					}					
				}
			}

			return false;
		}

		/// <summary>
		/// Adds a text result whose value is the given text and whose OCR item is the part of the
		/// line extracted for that text.
		/// </summary>
		private void CreateRecognitionResult(OcrLine line, String fieldName, String text )
		{
			var result = CreateRecognitionResult(text, fieldName, RecognitionType.Text, line.ExtractItem(text));
			_results.AddResult(result, false);
		}

		/// <summary>
		/// Converts the rectangle drawn on the viewer from the viewer's DPI to 300 DPI, the scale
		/// CreateRegion expects.
		/// </summary>
		public void ChooseRegion(Rectangle region, float dpiX, float dpiY)
		{
			this.region = region.ConvertRectangle(dpiX, dpiY, 300);
		}
	}
}
