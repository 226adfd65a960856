using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Recognition.RuleProvider;

using valreza.AF.Common.PageOcr;  //In diesem Namespace befindet sich die Klasse OcrItem!
using valreza.AF.Common.Attributes;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.Recognition.Attributes;
using valreza.Recognition.Regions;

namespace valreza.Recognition.RuleProvider
{
	/// <summary>
	/// Checks whether words are around a specified field
	/// </summary>
	[Serializable]
	public class NoWordAround : RuleBase, IShowRegion
	{
		[SerializeToScript()]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.EnumConfiguration), "", "", "The alignment of the field (related to keyword):", 0)]
		public Alignments Alignment
		{
			get { return alignment; }
			set { alignment = value; }
		}
		private Alignments alignment;

		[SerializeToScript()]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.FieldnameConfiguration), "", "Fields", "Please select the keyword field:", 0)]
		[Configurable(ConfigurationType.Fieldname)]
		public string Field
		{
			get { return field; }
			set { field = value; }
		}
		private string field;

		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "Calculate auto tolerance", 0)]
		[SerializeToScript()]
		public bool AutoTolerance
		{
			get { return autoTolerance; }
			set { autoTolerance = value; }
		}
		private bool autoTolerance;
		private int rightHeightMultiplicator = 3;
		[SerializeToScript()]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "Set the height multiplicator for the right region", 1)]
		public int RightHeightMultiplicator
		{
			get { return rightHeightMultiplicator; }
			set { rightHeightMultiplicator = value; }
		}
		private int rightWidthMultiplicator = 4;
		[SerializeToScript()]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "Set the width multiplicator for the right region", 2)]
		public int RightWidthMultiplicator
		{
			get { return rightWidthMultiplicator; }
			set { rightWidthMultiplicator = value; }
		}

		private int leftHeightMultiplicator = 3;
		[SerializeToScript()]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "Set the height multiplicator for the left region", 3)]
		public int LeftHeightMultiplicator
		{
			get { return leftHeightMultiplicator; }
			set { leftHeightMultiplicator = value; }
		}
		private int leftWidthMultiplicator = 4;
		[SerializeToScript()]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "Set the width multiplicator for the left region", 4)]
		public int LeftWidthMultiplicator
		{
			get { return leftWidthMultiplicator; }
			set { leftWidthMultiplicator = value; }
		}

		private int aboveHeightMultiplicator = 2;
		[SerializeToScript()]
		[ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration), "", "", "Set the height multiplicator for the region above", 5)]
		public int AboveHeightMultiplicator
		{
			get { return aboveHeightMultiplicator; }
			set { aboveHeightMultiplicator = value; }
		}

		private string[] ignoreWords;
		[SerializeToScript()]
		public string[] IgnoreWords
		{
			get { return ignoreWords; }
			set { ignoreWords = value; }
		}


		public override string ToString()
		{
			return "Check whether words are around of a specified field";
		}
		
		/// <summary>
		/// With AutoTolerance on, a lone word narrower than the field height is tolerated, e.g. a
		/// field 40 high next to a single item 30 wide; two or more words, or AutoTolerance off,
		/// never pass.
		/// </summary>
		private bool checkTolerance(IEnumerable<OcrItem> items, int height)
		{
			// LOGIC: If Only One word around and AutoTolerance and the width of this word is lower than height return true
			if (autoTolerance)
			{
				if (items.Count() == 1)
				{
					if (items.ElementAt(0).Region.Width < height)
					{
						return true;
					}
				}

				return false;
			}
			else
			{
				return false;
			}
		}


		#region RuleBase Members

		/// <summary>
		/// Checks the regions around the field for words.
		/// </summary>
		/// <param name="results">Recognition results</param>
		/// <returns>Succeeds if no words are found around the field</returns>
		public override bool Validate(RecognitionResult[] results)
		{
			//Ohne Fehler Raus!
			if (string.IsNullOrEmpty(field)) return ReturnFailed();

			//Das RecognitionResult-Objekt holen
			RecognitionResult res = GetRecognitionResult(results, field);

			//Umrechnung Multiplikator auf Bereiche um das Keyword
			Rectangle r , r_box = Rectangle.Empty;
			// point_box stays Point.Empty until the Top or Right block sets it, so the Bottom
			// block probes (0,0), and the Left and All blocks probe whatever point the last
			// earlier block set.
			Point point_box = Point.Empty;

			//Das Ocr-Ergebnis muss vorhanden sein, wenn nicht --> Raus
			if (res == null) return ReturnFailed();

            // Every region below is sized from the field height r.Height, so a taller field
            // searches a proportionally larger area.
            r = res.Region;

            // With no OCR results no region is checked and the rule falls through to
            // ReturnSucceed.
            if (ocrResults != null)
            {
                #region Bottom
                // Alignment is a flag set: each matching block runs in turn, and the first block
                // that finds a word ends the rule with ReturnFailed.
                if ((alignment & Alignments.Bottom) == Alignments.Bottom)
                {
                    //Das Ocr-Item liegt unterhalb des Regions
                    
                    //+----------------+
                    //|                |
                    //|    Field       |
                    //|                |
                    //+----------------+
                    //|    Item        |
                    //+----------------+

                    r_box = new Rectangle(r.X - r.Height * 3, r.Bottom, r.Width + r.Height * 3, r.Height * 3);

                    // Wer mag kann sich das Rechteck in OCR einzeichnen lassen!
                    if (Testmode) AddDetail("Setting bottom alignment region", r_box);

                    // Hier holen wir die Items im Rechteck
                    OcrItem[] items_box = ocrResults.OcrPages[Page - 1].GetItemsIntersect(r_box);

                    // Hier noch die Ausgabe, we diese oder keine gefunden wurden

                    if (Testmode)
                    {
                        if (items_box != null && items_box.Any())
                            AddDetail("Found items around", items_box.ToArray());
                    }

                    OcrItem item_box = ocrResults.OcrPages[Page - 1].GetItemAtPoint(point_box);

                    if (Testmode)
                    {
						AddDetail("Checking point", point_box);

						if (item_box != null)
						{
							AddDetail("Found item at point", item_box);
						}
                    }

                    //Ist hier etwas gefunden worden, ist diese Regel gescheitert
                    if (item_box != null) return ReturnFailed();

					if (items_box != null && items_box.Length > 0)
					{
						//Wenn Items gefunden worden prüfen wir, ob eine Toleranz definiert ist
						if (!(checkTolerance(items_box, r.Height)))
						{
							return ReturnFailed();
						}
					}

				}
				#endregion

				#region Top
				if ((alignment & Alignments.Top) == Alignments.Top)
				{
					// Strip above the field, reaching 2 heights further left and
					// aboveHeightMultiplicator heights up; e.g. height 30 with the default 2 gives
					// a 60-pixel strip ending at r.Top.
					r_box = new Rectangle(r.X - r.Height * 2, r.Top - r.Height * aboveHeightMultiplicator, r.Width + r.Height * 2, r.Height * aboveHeightMultiplicator);
					if (Testmode) AddDetail("Setting top alignment region", r_box);

					// Probe point lies 2 heights left of the field at its vertical centre, not
					// inside the strip above.
					point_box = new Point(r.X - r.Height * 2, r.Top + r.Height / 2);


					OcrItem[] items_box = ocrResults.OcrPages[Page - 1].GetItemsIntersect(r_box);
					// wer mag sich die gezeichneten Rechtecke auch anzeigen lassen
					if (Testmode)
					{
						if (items_box != null && items_box.Any())
							AddDetail("Found items around", items_box.ToArray());

					}
					OcrItem item_box = ocrResults.OcrPages[Page - 1].GetItemAtPoint(point_box);
					if (Testmode)
					{
						AddDetail("Checking point", point_box);

						if (item_box != null)
						{
							AddDetail("Found item at point", item_box);
						}
					}

					// Jo ein Wert existiert, damit is die Rule abgelehnt
					if (item_box != null)
					{
						return ReturnFailed();
					}

					// IgnoreWords is applied only in the Top block; the other directions count
					// every word they find.
					if (items_box != null && ignoreWords != null)
					{
						// Sollen Wörter ignoriert werden? -> Ja! -> Diese entfernen!
						items_box = items_box.Where(c => !c.Text.IsMatch(ignoreWords, RegexOptions.IgnoreCase)).ToArray();
					}

					// The ignore filter runs before the tolerance check, so ignored words do not
					// count towards the single-word tolerance.
					if (items_box != null && items_box.Length > 0)
					{
						if (!(checkTolerance(items_box, r.Height)))
						{
							return ReturnFailed();
						}
					}
				}
				#endregion

				#region Right
				if ((alignment & Alignments.Right) == Alignments.Right)
				{
					//Das Ocr-Item liegt rechts vom Region
					//Das Item muss direkt rechts von vom erkannten Region anfangen, daher X = Region.Right
					//+----------------+-----------+
					//|                |           |
					//|    Field       |   Item    |
					//|                |           |
					//+----------------+-----------+
					r_box = new Rectangle(r.Right, r.Top, r.Height * rightWidthMultiplicator, r.Height * rightHeightMultiplicator);

					// Wer mag kann sich das Rechteck in OCR einzeichnen lassen!
					if (Testmode) AddDetail("Setting right alignment region", r_box);

					//(Der Punkt darf nicht auf dem Wort selbst liegen, sondern dahinter. Daher r.Right + (r.Height * 2))
					point_box = new Point(r.Right + r.Height * 2, r.Top + r.Height / 2);

					//Hier holen wir die Items im Rechteck
					OcrItem[] items_box = ocrResults.OcrPages[Page - 1].GetItemsIntersect(r_box);

					// Hier noch die Ausgabe, wer diese oder keine gefunden wurden
					if (Testmode)
					{
						if (items_box != null && items_box.Any())
							AddDetail("Found items around", items_box.ToArray());

					}
					OcrItem item_box = ocrResults.OcrPages[Page - 1].GetItemAtPoint(point_box);
					if (Testmode)
					{
						AddDetail("Checking point", point_box);

						if (item_box != null)
						{
							AddDetail("Found item at point", item_box);
						}
                    }

                    // Jo ein Wert existiert, damit is die Rule abgelehnt
                    if (item_box != null)
					{
						return ReturnFailed();
					}
					if (items_box != null && items_box.Length > 0)
					{
						if (!(checkTolerance(items_box, r.Height)))
						{
							return ReturnFailed();
						}
					}
				}
				#endregion

				#region Left
				if ((alignment & Alignments.Left) == Alignments.Left)
				{
					//Das Ocr-Item liegt links vom Region
					r_box = new Rectangle(r.X - r.Height * leftWidthMultiplicator, r.Top, r.Height * leftWidthMultiplicator, r.Height * leftHeightMultiplicator);

					// Wer mag kann sich das Rechteck in OCR einzeichnen lassen!
					if (Testmode) AddDetail("Setting left alignment region", r_box);

					//Hier holen wir die Items im Rechteck
					OcrItem[] items_box = ocrResults.OcrPages[Page - 1].GetItemsIntersect(r_box);

					//Items, die nur aus einem Zeichen bestehen, ignorieren wir.
					if (items_box != null)
					{
						// Single-character items are dropped before both the tolerance check and
						// the two-letter check, so stray marks such as punctuation never reject
						// the field.
						items_box = items_box.Where(c => c.Text.Length > 1).ToArray();
					}

					// No new probe point is set here, so this reuses the point left by the Top or
					// Right block, or (0,0) if neither ran.
					OcrItem item_box = ocrResults.OcrPages[Page - 1].GetItemAtPoint(point_box);

					if (Testmode)
					{
						AddDetail("Checking point", point_box);

						if (item_box != null)
						{
							AddDetail("Found item at point", item_box);
						}
					}

					if (item_box != null)
					{
						return ReturnFailed();
					}


					// Nehmen wir an, es wurde ein Wort gefunden ->
					if (items_box != null && items_box.Length > 0)
					{
						// Toleranz verwenden?
						if (!(checkTolerance(items_box, r.Height)))
						{
							return ReturnFailed();
						}
					}

					//Enthält das einzige gefundene Wort zwei Buchstaben, ist die Regel gescheitert
					if (items_box != null && items_box.Count() == 1)
					{
						if (Regex.IsMatch(items_box.ElementAt(0).Text, "[A-Z]{2}", RegexOptions.IgnoreCase))
							return ReturnFailed();
					}
				}
				#endregion

				#region All
				// Alignments.All must contain every bit it tests, so this block only runs when all
				// of those flags are set.
				if ((alignment & Alignments.All) == Alignments.All)
				{
					//   +-------------+--+-----------+-------------+
					//   |             |  |           |             |
					// +-+-------------+--+-----------+-------------+-+
					// | |             |  |           |             | |
					// | +-------------+--------------+-------------+ |
					// | |             |  |           |             | |
					// | |             |  |   Field   |             | |
					// | |             |  |           |             | |
					// | +-------------+--------------+-------------+ |
					// | |             |  |           |             | |
					// +-+-------------+--+-----------+-------------+-+
					//   |             |  |           |             |
					//   +-------------+--+-----------+-------------+
					r_box = new Rectangle(r.X - r.Height * 3, r.Top - r.Height * 3, r.Width + r.Width * 6 + r.Width, r.Height * 6);

					// Wer mag kann sich das Rechteck in OCR einzeichnen lassen!
					if (Testmode) AddDetail("Setting all alignment region", r_box);

					//Hier holen wir die Items im Rechteck
					OcrItem[] items_box = ocrResults.OcrPages[Page - 1].GetItemsIntersect(r_box);


					// Hier noch die Ausgabe, wer diese oder keine gefunden wurden
					if (Testmode)
					{
						if (items_box != null && items_box.Any())
							AddDetail("Found items around", items_box.ToArray());

					}
					OcrItem item_box = ocrResults.OcrPages[Page - 1].GetItemAtPoint(point_box);
					if (Testmode)
					{
						AddDetail("Checking point", point_box);

						if (item_box != null)
						{
							AddDetail("Found item at point", item_box);
						}
					}

					// Jo ein Wert existiert, damit is die Rule abgelehnt
					if (item_box != null)
					{
						return ReturnFailed();
					}
					if (items_box != null && items_box.Length > 0)
					{
						//Wenn Items gefunden worden prüfen wir, ob eine Toleranz definiert ist
						if (!(checkTolerance(items_box, r.Height)))
						{
							if (Testmode)
							{
								if (items_box != null && items_box.Any())
									AddDetail("Found items around", items_box.ToArray());

							}
							return ReturnFailed();
						}
					}
				}
				#endregion

			}


			

			// Reached only when every selected direction found no blocking word; ReturnSucceed
			// still returns false for non-DirectHit rule types.
			return ReturnSucceed();
}
		#endregion


        /// <summary>
        /// Box to the left of an item, 4 heights wide and starting one height above it, with height
        /// scaled by LeftHeightMultiplicator only.
        /// </summary>
        public Rectangle CreateRectangle(OcrItem item)
        {
            return new Rectangle(item.Region.X - (item.Region.Height * 4), item.Region.Top - (item.Region.Height), (item.Region.Height * 4), (item.Region.Height * leftHeightMultiplicator));
        }

    }
}
