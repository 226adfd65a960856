/*
 * Chooses one of up to three supplier address candidates on the current page (results suffixed 1,
 * 2 and 3) and renames that candidate's company, street, zip, city, supplier id and country
 * results to their unsuffixed names. Analyze first stores the joined region of candidate 1 and
 * loads the post-validation state. It then tries candidates whose supplier id is valid and passes
 * PostValidateSupplierId, first requiring a company region and then not. If none qualifies, a
 * scoring loop picks the fullest candidate and adds every nonempty candidate to AddressList. After
 * the rename, ReAssignAddress re-anchors each unsuffixed address field to matching OCR text
 * through checkField.
 */
namespace valreza.Recognition.Analyzer
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	using CaptureThis.Common;
	using CaptureThis.Common.Classification;
	using CaptureThis.Common.Recognition;


	using AF.Common;
	using AF.Common.Extensions;
	using AF.Common.Fuzzy;
	using AF.Common.PageOcr;
	using AF.Common.Recognition;
	using valreza.Recognition.Static;

	/// <summary>
	/// The PickOutBestAddress analyzer ranks the results 
	/// of company, street, city, zip and supplier id
	///	and picks the most valid address.
	/// </summary>
	[Serializable()]
	public class PickOutBestAddress : AnalyzerBase
	{
		/// <summary>
		/// Shared by every checkField call to compare recognized text with OCR text.
		/// </summary>
		private FuzzySearch fuzzy = new FuzzySearch();

		/// <summary>
		/// Post-validation state read by PostValidateSupplierId. FillPostValidationVariables clears
		/// and refills all five fields on each Analyze, so no values carry over from an earlier
		/// run.
		/// </summary>
		private string cityLabel;
		private string zipCodeOverRec;
		private string cityOverRec;
		private bool foundOtherZipCitiesTop = false;
		private bool foundOtherZipCitiesBottom = false;

		#region ToString
		
		/// <summary>
		/// Overridden ToString() function; Returns the name 
		/// of the analyzer in plain text.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "Pick out the most valid Address result";
		}

		#endregion
    
		#region	RemoveSupplier2
    
		/// <summary>
		/// Deletes all six suffix-2 candidate results on the current page, country included. The
		/// fallback in Analyze calls it whenever another candidate was chosen, and two of the
		/// second-pass branches call it as well.
		/// </summary>
		public void RemoveSupplier2()
		{
			this._results.RemoveResult("BillCompany2", Page);
			this._results.RemoveResult("BillStreet2", Page);
			this._results.RemoveResult("BillZipCode2", Page);
			this._results.RemoveResult("BillCity2", Page);
			this._results.RemoveResult("SupplierRefId2", Page);
			this._results.RemoveResult("BillCountry2", Page);
		}
		#endregion
	
		/// <summary>
		/// Must run before any PostValidateSupplierId call, because that method reads the values
		/// loaded here. The city and zip references come from the suffix-1 variables but are
		/// compared against candidates of every suffix. bool.Parse throws unless the stored flag
		/// text is a boolean literal such as True or False.
		/// </summary>
		private void FillPostValidationVariables()
		{
			this.cityLabel = null;
			this.zipCodeOverRec = null;
			this.cityOverRec = null;
			this.foundOtherZipCitiesBottom = false;
			this.foundOtherZipCitiesTop = false;
			if (this.Results.Variables != null)
			{
                if (this.Results.Variables.ContainsKey("BillCity1"))
				{
                   this.cityOverRec = this.Results.Variables["BillCity1"].ToString();
				}
				if (this.Results.Variables.ContainsKey("BillZipCode1"))	
				{
                   this.zipCodeOverRec = this.Results.Variables["BillZipCode1"].ToString();
				}
				if (this.Results.Variables.ContainsKey("foundOtherZipCitiesBottom"))
				{
					this.foundOtherZipCitiesBottom = bool.Parse(this.Results.Variables["foundOtherZipCitiesBottom"].ToString());
				}
				if (this.Results.Variables.ContainsKey("foundOtherZipCitiesTop"))
				{
					this.foundOtherZipCitiesTop = bool.Parse(this.Results.Variables["foundOtherZipCitiesTop"].ToString());
				}
			}

			// Unlike the other values, the city label comes from the OCR of the current page, and
			// it is assigned even when Variables is null.
			this.cityLabel = this._results.GetCityLabel(this.ocrResults.GetPage(this.Page));

		}
		
		/// <summary>
		/// Accepts a supplier id when its own city or zip matches the page city label, the stored
		/// city or the stored zip, in that order. A street exclusion follows, then the id's
		/// validity and security stage, then the absence of other zip/city findings. Some
		/// rejections set supplierId.Valid to false, and the later Valid checks in Analyze see
		/// that, so such a candidate is skipped by later passes that test Valid.
		/// </summary>
		private bool PostValidateSupplierId(RecognitionResult supplierId, string suffix)
		{
			if (supplierId != null)
			{
				RecognitionResult city = this._results.GetResult("BillCity" + suffix, this.Page);
				RecognitionResult zip = this._results.GetResult("BillZipCode" + suffix, this.Page);

				// With no city and no zip for this suffix, nothing can confirm the id, so it is
				// given an Invalid validity from the formatting source.
				if(city == null && zip == null) 
				{
					if (supplierId != null)
					{
						supplierId.Validity = new ValidityContainer(ValidityState.Invalid, ValiditySource.Formatting, MatchingValidity.None, null);
					}
					return false;
				}

				// Compare with CityLabel
				if (!string.IsNullOrEmpty(this.cityLabel) && city != null)
				{
					// City comparisons use threshold 85. Any one of the three location matches
					// below accepts the id at once.
					if (this.cityLabel.IsSimilar(city.Text, 85, FieldType.City))
					{
						return true;	
					}
				}

				// Compare with CityTable
				if (city != null && !string.IsNullOrEmpty(this.cityOverRec))
				{
					if (city.Text.IsSimilar(this.cityOverRec, 85, FieldType.City))
					{
						return true;	
					}
				}

				// Compare with ZipCode Table
				if (zip != null && !string.IsNullOrEmpty(this.zipCodeOverRec))
				{
					// The zip check uses threshold 100 where the city checks use 85, so the zip is
					// held to the strictest setting.
					if (zip.Text.IsSimilar(this.zipCodeOverRec, 100, FieldType.Zip))
					{
						return true;	
					}
				}

				// Check on Street
				IClassificationDocType doctype = this.GetClassificationDoctype();
				// For doc types whose name contains the fixed marker, a street similar to the
				// fixed street text (threshold 90) rejects the id and clears its Valid flag.
				if (doctype != null && doctype.DocType.IndexOf("Dekra") > -1)
				{
					RecognitionResult street = this._results.GetResult("BillStreet" + suffix, this.Page);
					if (street != null)
					{
						if (street.Text.IsSimilar("Beispielweg 7", 90, true))
						{
							supplierId.Valid = false;
							return false;
						}
					}
				}

				// When no location matched, an id that is valid and has a supported security stage
				// is still accepted.
				if(supplierId.Valid)
				{
					if (supplierId.SecurityStageType == SecurityStageType.Supported)
					{
						return true;
					}
				}
				
				// Otherwise the id is accepted only if no other zip/city combinations were flagged
				// at the top or bottom of the page. If either flag is set, it is marked invalid.
				if(!this.foundOtherZipCitiesBottom && !this.foundOtherZipCitiesTop)
				{
					return true;
				}

				supplierId.Valid = false;
				return false;
			}
			return false;
		}
	
		#region Analyze
		
		/// <summary>
		/// Analyze performs the analysis of recognition result values.
		/// </summary>
		/// <returns>Returns true if the analysis was successful, 
		/// otherwise returns false.</returns>
		public override bool Analyze()
		{
			try
			{
            
				RecognitionResult r1l2	= null;
				RecognitionResult r1l1	= null;
				RecognitionResult r1l3	= null;
				RecognitionResult r1l4	= null;
				RecognitionResult r1l5	= null;
				RecognitionResult r1l6	= null;

				// These references are fetched once, so Valid changes made by
				// PostValidateSupplierId in one pass are visible in the next.
				RecognitionResult variableSupplierId1 = this.GetRecognitionResult("SupplierRefId1");
				RecognitionResult variableSupplierId2 = this.GetRecognitionResult("SupplierRefId2");
				RecognitionResult variableSupplierId3 = this.GetRecognitionResult("SupplierRefId3");

				RecognitionResult variableCompanyName1 = this.GetRecognitionResult("BillCompany1");
				RecognitionResult variableCompanyName2 = this.GetRecognitionResult("BillCompany2");
				RecognitionResult variableCompanyName3 = this.GetRecognitionResult("BillCompany3");

                RecognitionResult variableStreet1 = this.GetRecognitionResult("BillStreet1");

                // Joins the regions of candidate 1's street, company, city and zip and stores the
                // result as the SupplierRegion variable, replacing any earlier value, before any
                // renaming.
                if (variableStreet1 != null ||
                    variableCompanyName1 != null)
                {
                    RecognitionResult variableCity1 = this.GetRecognitionResult("BillCity1");

                    RecognitionResult variableZip1 = this.GetRecognitionResult("BillZipCode1");


                    List<System.Drawing.Rectangle> rectangles = new List<System.Drawing.Rectangle>();
                    if (variableStreet1 != null) rectangles.Add(variableStreet1.Region);

                    if (variableCompanyName1 != null) rectangles.Add(variableCompanyName1.Region);

                    if (variableCity1 != null) rectangles.Add(variableCity1.Region);

                    if (variableZip1 != null) rectangles.Add(variableZip1.Region);

                    if (rectangles.Count > 0)
                    {
                        System.Drawing.Rectangle region = rectangles[0].ConnectRectangles(rectangles);

                        if (!this.Results.Variables.ContainsKey("SupplierRegion"))
                        {
                            this.Results.Variables.Add("SupplierRegion", region);
                        }
                        else
                        {
                            this.Results.Variables["SupplierRegion"] = region;
                        }
                    }
                }

				this.FillPostValidationVariables();
			
				// In the first pass, candidates are tried in order 1, 2, 3, and a candidate wins
				// with a valid supplier id, a company result with a non-empty region and a passing
				// post validation. The early returns give true without calling base.Analyze; only
				// the fallback path reaches it.
				if(variableSupplierId1 != null && variableSupplierId1.Valid && variableCompanyName1 != null && variableCompanyName1.Region != System.Drawing.Rectangle.Empty && this.PostValidateSupplierId(variableSupplierId1, "1") == true)
				{
					this._results.RenameResult("BillCompany1", "BillCompany", this.Page);
					this._results.RenameResult("BillStreet1", "BillStreet", this.Page);
					this._results.RenameResult("BillZipCode1", "BillZipCode", this.Page);
					this._results.RenameResult("BillCity1", "BillCity", this.Page);
					this._results.RenameResult("SupplierRefId1", "SupplierRefId", this.Page);
					this._results.RenameResult("BillCountry1", "BillCountry", this.Page);
                    this.ReAssignAddress();
					return true;	
				}

				if(variableSupplierId2 != null && variableSupplierId2.Valid && variableCompanyName2 != null && variableCompanyName2.Region != System.Drawing.Rectangle.Empty && this.PostValidateSupplierId(variableSupplierId2, "2") == true)
				{
					this._results.RenameResult("BillCompany2", "BillCompany", this.Page);
					this._results.RenameResult("BillStreet2", "BillStreet", this.Page);
					this._results.RenameResult("BillZipCode2", "BillZipCode", this.Page);
					this._results.RenameResult("BillCity2", "BillCity", this.Page);
					this._results.RenameResult("SupplierRefId2", "SupplierRefId", this.Page);
					this._results.RenameResult("BillCountry2", "BillCountry", this.Page);
                    this.ReAssignAddress();
					return true;	
				}

				if(variableSupplierId3 != null && variableSupplierId3.Valid && variableCompanyName3 != null && variableCompanyName3.Region != System.Drawing.Rectangle.Empty && this.PostValidateSupplierId(variableSupplierId3, "3") == true)
				{
					this._results.RenameResult("BillCompany3", "BillCompany", this.Page);
					this._results.RenameResult("BillStreet3", "BillStreet", this.Page);
					this._results.RenameResult("BillZipCode3", "BillZipCode", this.Page);
					this._results.RenameResult("BillCity3", "BillCity", this.Page);
					this._results.RenameResult("SupplierRefId3", "SupplierRefId", this.Page);
					this._results.RenameResult("BillCountry3", "BillCountry", this.Page);
                    this.ReAssignAddress();
					return true;	
				}					

				// The second pass drops the company requirement. Choosing candidate 1 or 3 here
				// also deletes the suffix-2 results.
				if(variableSupplierId1 != null && variableSupplierId1.Valid && this.PostValidateSupplierId(variableSupplierId1, "1") == true)
				{
					this._results.RenameResult("BillCompany1", "BillCompany", this.Page);
					this._results.RenameResult("BillStreet1", "BillStreet", this.Page);
					this._results.RenameResult("BillZipCode1", "BillZipCode", this.Page);
					this._results.RenameResult("BillCity1", "BillCity", this.Page);
					this._results.RenameResult("SupplierRefId1", "SupplierRefId", this.Page);
					this._results.RenameResult("BillCountry1", "BillCountry", this.Page);
                    this.ReAssignAddress();
					this.RemoveSupplier2();
					return true;	
				}

				if(variableSupplierId2 != null && variableSupplierId2.Valid && this.PostValidateSupplierId(variableSupplierId2, "2") == true)
				{
					this._results.RenameResult("BillCompany2", "BillCompany", this.Page);
					this._results.RenameResult("BillStreet2", "BillStreet", this.Page);
					this._results.RenameResult("BillZipCode2", "BillZipCode", this.Page);
					this._results.RenameResult("BillCity2", "BillCity", this.Page);
					this._results.RenameResult("SupplierRefId2", "SupplierRefId", this.Page);
					this._results.RenameResult("BillCountry2", "BillCountry", this.Page);
                    this.ReAssignAddress();
					return true;	
				}

				if(variableSupplierId3 != null && variableSupplierId3.Valid && this.PostValidateSupplierId(variableSupplierId3, "3") == true)
				{
					this._results.RenameResult("BillCompany3", "BillCompany", this.Page);
					this._results.RenameResult("BillStreet3", "BillStreet", this.Page);
					this._results.RenameResult("BillZipCode3", "BillZipCode", this.Page);
					this._results.RenameResult("BillCity3", "BillCity", this.Page);
					this._results.RenameResult("SupplierRefId3", "SupplierRefId", this.Page);
					this._results.RenameResult("BillCountry3", "BillCountry", this.Page);
					this.RemoveSupplier2();
                    this.ReAssignAddress();
					return true;	
				}					

				// Fallback scoring. rid starts at 1, so candidate 1 is used when no candidate
				// scores above 0. On a tie the earlier candidate stays, because only a strictly
				// higher score replaces rid.
				int rid = 1;
				int rwert = 0;

                valreza.Recognition.Static.Address address = null;
				for (int aktId=1; aktId<4; aktId++)
				{
                    address = new valreza.Recognition.Static.Address();

					int aktwert = 0;

					r1l1 = this.GetRecognitionResult("BillCompany"	   +aktId);

					// A company result carrying one of these three fixed identifiers selects its
					// candidate at once, before scoring and before it is added to AddressList.
					if (r1l1 != null && (r1l1.Identifier.ToString() == "163cc336-5f0a-475e-841c-a6bd08d0ab7a" 
						||  r1l1.Identifier.ToString() == "2afa3566-84e2-4b24-b536-dfdc0bb80db8" 
						||  r1l1.Identifier.ToString() == "9fa34d12-c536-424e-a7e3-f1ac855cfb35"))
					{
						rid = aktId;
						break;
					}

					r1l2 = this.GetRecognitionResult("BillStreet"      +aktId);
					r1l3 = this.GetRecognitionResult("BillZipCode"     +aktId);
					r1l4 = this.GetRecognitionResult("BillCity"        +aktId);
					r1l5 = this.GetRecognitionResult("SupplierRefId"   +aktId);

					if(r1l1 != null)
					{
						aktwert += 1;
                        address.Company = r1l1.CloneToSmallResult();
                    }
					if(r1l2 != null)
					{
						aktwert += 1;
                        address.Street = r1l2.CloneToSmallResult();
                    }
					if(r1l3 != null)
					{
						aktwert += 1;
                        address.ZipCode = r1l3.CloneToSmallResult();
                    }
					if(r1l4 != null)
					{
						aktwert += 1;
                        address.City = r1l4.CloneToSmallResult();
                    }
                    // Each present company, street, zip and city adds one point. A candidate with
                    // at least one of them is added to AddressList with the page's SalesTaxNo and
                    // TaxNo results, whether or not it is chosen.
                    if (aktwert > 0)
                    {
                        RecognitionResult r1lVatId = this._results.GetResult("SalesTaxNo", this.Page);
                        RecognitionResult r1lTaxNo = this._results.GetResult("TaxNo", this.Page);

                        if (r1lVatId != null)
                        {
                            address.VatId = r1lVatId.CloneToSmallResult();
                        }

                        if (r1lTaxNo != null)
                        {
                            address.TaxNo = r1lTaxNo.CloneToSmallResult();
                        }
                        
                        address.Page = this.Page;

						AddressList.Values.Add(address);
					}

					// A supplier id adds a fifth point and selects the candidate if post
					// validation passes. Valid is not checked first, so this repeats the
					// validation on ids the earlier passes rejected.
					if(r1l5 != null)
					{
						aktwert += 1;
						if(this.PostValidateSupplierId(r1l5, aktId.ToString()) == true)
						{
							rid = aktId;
							break;
						}
					}

					// A score of 5 needs all four address fields plus a supplier id that failed
					// validation. Example: candidate 1 has a company and a street (score 2), and
					// candidate 2 has all four fields and a failing id (score 5), so rid becomes 2
					// and candidate 3 is never examined.
					if(aktwert == 5)
					{
						rid = aktId;
						break;
					}

					if(aktwert > rwert)
					{
						rwert = aktwert;
						rid = aktId;
					}
				}

				// The rename must come first, because ReAssignAddress reads the unsuffixed names.
				this._results.RenameResult("BillCompany" + rid.ToString(), "BillCompany", this.Page);
				this._results.RenameResult("BillStreet" + rid.ToString(), "BillStreet", this.Page);
				this._results.RenameResult("BillZipCode" + rid.ToString(), "BillZipCode", this.Page);
				this._results.RenameResult("BillCity" + rid.ToString(), "BillCity", this.Page);
				this._results.RenameResult("SupplierRefId" + rid.ToString(), "SupplierRefId", this.Page);
				this._results.RenameResult("BillCountry" + rid.ToString(), "BillCountry", this.Page);
                this.ReAssignAddress();

				// Suffix-2 results are discarded unless candidate 2 was chosen.
				if(rid != 2)
				{
					this.RemoveSupplier2();
				}

				return base.Analyze();            
			}
			finally
			{
			}		
		}
		#endregion

        /// <summary>
        /// Runs only when an unsuffixed supplier id exists, that is, after a rename. Each address
        /// field is checked with the field type that governs its matching.
        /// </summary>
        private void ReAssignAddress()
        {
            RecognitionResult resId = this.GetRecognitionResult("SupplierRefId");

            if (resId != null)
            {
                RecognitionResult res = null;

                // company name
                res = GetRecognitionResult("BillCompany");
                checkField(res, "BillCompany", FieldType.FreeNatural);

                // street
                res = GetRecognitionResult("BillStreet");
                checkField(res, "BillStreet", FieldType.Street);

                // zipcode
                res = GetRecognitionResult("BillZipCode");
                checkField(res, "BillZipCode", FieldType.Zip);

                // city
                res = GetRecognitionResult("BillCity");
                checkField(res, "BillCity", FieldType.City);
            }
        }

        /// <summary>
        /// Keeps an address result tied to matching OCR text. It accepts the current linked item;
        /// failing that, it swaps in a same-field candidate 1 to 3 whose linked text matches, or
        /// relinks to the first matching long group on the page. If nothing matches, it clears the
        /// link and region. Results without a linked OCR item are left unchanged.
        /// </summary>
        private void checkField(RecognitionResult recResult, string fieldName, FieldType fieldType)
        {
            // Minimum matching quote passed to the fuzzy search. A returned quote above 0 counts
            // as a match.
            int percent = 60;

            if (recResult != null)
            {
                // Saved so that relinking or swapping results keeps the recognized text and
                // validity.
                bool resOrig_Valid = recResult.Valid;
                string resOrig_Text = recResult.Text;

                if (recResult != null &&
                    !string.IsNullOrEmpty(fieldName) &&
                    recResult.LinkedOcrItem != null)
                {
                    if (recResult.Text == recResult.LinkedOcrItem.Text)
                    {
                        return;
                    }

                    #region check the matching value
                    // Zip codes are never fuzzy-matched; only exact text equality keeps or relinks
                    // them.
                    if (fieldType != FieldType.Zip)
                    {
                        if (fuzzy.GetMatchingQuoteForWordsGeneral(recResult.Text, recResult.LinkedOcrItem.Text, percent, fieldType) > 0)
                        {
                            return;
                        }
                    }
                    #endregion

                    #region search whole resultcase
                    for (int ri = 1; ri < 4; ri++)
                    {
                        RecognitionResult dummy = this._results.GetResult(fieldName + ri.ToString(), this.Page);
                        if (dummy != null && dummy.LinkedOcrItem != null)
                        {
                            if (recResult.Text == dummy.LinkedOcrItem.Text ||
                                (fieldType != FieldType.Zip &&
                                fuzzy.GetMatchingQuoteForWordsGeneral(recResult.Text, dummy.LinkedOcrItem.Text, percent, fieldType) > 0))
                            {
                                // The matching suffixed result replaces the unsuffixed one and
                                // brings its own region and OCR link. The saved text and Valid
                                // flag are restored onto it only when the original was valid.
                                this._results.RemoveResult(fieldName, this.Page);
                                this._results.RenameResult(fieldName + ri.ToString(), fieldName, this.Page);
                                if (resOrig_Valid)
                                {
                                    recResult = this._results.GetResult(fieldName, this.Page);
                                    recResult.Text = resOrig_Text;
                                    recResult.Valid = resOrig_Valid;
                                }
                                return;
                            }
                        }
                    }
                    #endregion

                    #region search whole ocr_result
                    // OcrPages is indexed from 0 while Page is 1-based. The first long group that
                    // matches wins. Within it, an inner item whose text equals the original text,
                    // ignoring case, gives a tighter link than the whole line.
                    foreach (OcrItem line in this.ocrResults.OcrPages[this.Page - 1].LongGroups)
                    {
                        if (recResult.Text == line.Text ||
                            (fieldType != FieldType.Zip &&
                            fuzzy.GetMatchingQuoteForWordsGeneral(recResult.Text, line.Text, percent, fieldType) > 0))
                        {
                            if (line.InnerItems != null)
                            {
                                foreach (OcrItem item in line.InnerItems)
                                {
                                    if (item.Text.ToUpper() == resOrig_Text.ToUpper())
                                    {
                                        recResult.LinkedOcrItem = item;
                                        recResult.Text = resOrig_Text;
                                        recResult.Valid = resOrig_Valid;
                                        return;
                                    }
                                }
                            }
                            recResult.Valid = resOrig_Valid;
                            recResult.LinkedOcrItem = line;
                            recResult.Text = resOrig_Text;
                            return;
                        }
                    }
                    #endregion

                    // fuzzy matching not passed, reset variables           
                    recResult.LinkedOcrItem = null;
                    // With no match anywhere, the region is cleared along with the OCR link, while
                    // the text and the Valid flag keep their values.
                    recResult.Region = Rectangle.Empty;
                }
            }
        }
    }
}
