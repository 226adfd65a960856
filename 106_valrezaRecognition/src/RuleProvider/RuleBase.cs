using System;
using System.Linq;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.ValbeNor.Recognition.RuleProvider;

namespace valreza.Recognition.RuleProvider
{
	/// <summary>
	/// Base for writing rules
	/// </summary>
	[Serializable]
	public abstract class RuleBase : RecognitionObjectBase, IRuleProvider
	{
		/// <summary>
		/// Check if prerecognized fields are still valid
		/// </summary>
        [SerializeToScript()]
        public bool CheckPreRecognized
        {
            get { return checkPreRecognized; }
            set { checkPreRecognized = value; }
        }
        private bool checkPreRecognized = false;

        /// <summary>
        /// Returns a recognition result from an array, searches for the fieldname in predefined list, then prerecognized if there is still nothing, the current results.
        /// </summary>
        /// <param name="resArray">Recognition resultset.</param>
        /// <param name="fields">Fieldnames.</param>
        /// <returns>Recognition result.</returns>
        public RecognitionResult GetRecognitionResult(RecognitionResult[] resArray, string[] fields)
        {
            // Each field name in turn can overwrite res, so with several names a later match
            // replaces an earlier one.
            RecognitionResult res = null;

            if (fields != null)
            {
                // Lookup order per name is the passed results, then pre-recognized sets, then page
                // results, each later source overriding the earlier one.
                foreach (string s in fields)
                {
                    //Aus dem Ergebnisarray holen
                    if( resArray.Where(c => c.FieldName == s).Count() != 0 )
                        res = resArray.First(c => c.FieldName == s);

                    //Aus den PreReconizedResults holen
                    if (PreReconizedResults != null && PreReconizedResults.Count > 0)
                    {
                        foreach (RecognitionResult[] rs in PreReconizedResults)
                        {
                            if (rs.Where(c => c.FieldName == s).Any())
                            {
                                res = rs.Where(c => c.FieldName == s).ElementAt(0);
                                break;
                            }
                        }

                        // Breaking leaves the fields loop as soon as a match exists after the
                        // pre-recognized search, including one found only in resArray.
                        if (res != null)
                            break;
                    }

                    //Nichts gefunden? Aus den Results holen
                    if (res == null && Results != null && Results.PageResults != null && Results.PageResults.ContainsKey(Page))
                    {
                        if (Results.PageResults[Page].ContainsKey(s))
                        {
                            res = Results.PageResults[Page][s];
                        }
                    }
                }
            }

            return res;
        }
		/// <summary>
		/// Returns a recognition result from an array, searches for the fieldname in predefined list, then prerecognized if there is still nothing, the current results.
		/// </summary>
		/// <param name="resArray">Recognition resultset.</param>
		/// <param name="field">Array name.</param>
		/// <param name="index">Array index.</param>
		/// <returns>Recognition result.</returns>
		public RecognitionResult GetMultiRecognitionResult(RecognitionResult[] resArray, string field, int index)
		{
			RecognitionResult res = null;

			if (field != null)
			{
				//Aus dem Ergebnisarray holen
				if (resArray.Where(c => c.ArrayName == field && (index == -1 || c.ArrayIndex == index)).Count() != 0)
					res = resArray.First(c => c.ArrayName == field && (index == -1 || c.ArrayIndex == index));

				//Aus den PreReconizedResults holen
				if (PreReconizedResults != null && PreReconizedResults.Count > 0)
				{
					foreach (RecognitionResult[] rs in PreReconizedResults)
					{
						if (rs.Where(c => c.ArrayName == field && c.ArrayIndex == index).Any())
						{
							res = rs.Where(c => c.ArrayName == field && c.ArrayIndex == index).ElementAt(0);
							break;
						}
					}
				}
				
				//Nichts gefunden? Aus den Results holen
				if (res == null && Results != null)
				{
					// Called only when neither source matched, passing the same index and the
					// current page.
					res = Results.GetMultiResult(field, index, Page);
				}
			}			

			return res;
		}

        /// <summary>
        /// Returns a recognition result from an array, searches for the fieldname in predefined list, then prerecognized if there is still nothing, the current results.
        /// </summary>
        /// <param name="resArray">Recognition resultset.</param>
        /// <param name="field">Fieldname.</param>
        /// <returns>Recognition result.</returns>
        public RecognitionResult GetRecognitionResult(RecognitionResult[] resArray, string field)
        {
            RecognitionResult res = null;

            if (field != null)
            {
                //Aus dem Ergebnisarray holen
                if (resArray.Where(c => c.FieldName == field).Count() != 0)
                    res = resArray.First(c => c.FieldName == field);

                //Aus den PreReconizedResults holen
                if (PreReconizedResults != null && PreReconizedResults.Count > 0)
                {
                    foreach (RecognitionResult[] rs in PreReconizedResults)
                    {
                        if (rs.Where(c => c.FieldName == field).Any())
                        {
                            res = rs.Where(c => c.FieldName == field).ElementAt(0);
                            break;
                        }
                    }
                }
                
                //Nichts gefunden? Aus den Results holen
                if (res == null && Results != null)
                {
                    // Fallback is used only when neither resArray nor the pre-recognized sets
                    // contain the field.
                    res = Results.GetResult(field,Page);
                }
            }

            return res;
        }

		/// <summary>
		/// Gibt true zurück, wenn die Regel scheitert.
		/// Da es auch Regeln geben kann, die einen möglichen Datensatz ablehnen, ermittelt die Methode
		/// auch RuleType.DirectHit 
		/// </summary>
		/// <returns></returns>
		public bool ReturnFailed()
		{
			if (Testmode) AddDetail("Combination rejected");

			//War es eine Regel, die einen Datensatz ablehnen soll?
			if (ruleTypes == RuleTypes.DirectHit)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Gibt true zurück, wenn die Regel erfolgreich ist.
		/// Da es auch Regeln geben kann, die einen möglichen Datensatz ablehnen, ermittelt die Methode
		/// auch RuleType.DirectHit 
		/// </summary>
		/// <returns></returns>
		public bool ReturnSucceed()
		{
			if (Testmode) AddDetail("Combination succeed");

			if (ruleTypes == RuleTypes.DirectHit)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		private RuleTypes ruleTypes;


		#region Validate
		/// <summary>
		/// Non-Implemented Validate-Method to make it values accessiable
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		public virtual bool Validate(params OcrItem[] items)
		{
			if (ruleTypes == RuleTypes.DirectHit)
			{
				return false;
			}
			else
			{
				return true;
			}			
		}

		/// <summary>
		/// Non-Implemented Validate-Method to make it values accessiable
		/// </summary>
		/// <param name="results"></param>
		/// <returns></returns>
		public virtual bool Validate(RecognitionResult[] results)
		{
			if (ruleTypes == RuleTypes.DirectHit)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		#endregion

		/// <summary>
		/// Get or sets the rule type.
		/// </summary>
		[SerializeToScript()]
		[System.ComponentModel.Browsable(true)]
		public RuleTypes RuleType
		{
			get { return ruleTypes; }
			set { ruleTypes = value; }
		}

		/// <summary>
		/// Return a string that represents the name of this rule. Should be a replacement for the class name
		/// </summary>
		/// <returns>Display name of the rule</returns>
		public override string ToString()
		{
			return "Rule";
		}
	}
}
