using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Recognition.PostValidation
{
    /// <summary>
    /// A SIR service for all registered post validation rules.
    /// </summary>
    public class StandardPostValidation : PostValidationBase, ICloneable
    {
		#region Fields

		private string[] fields;
		private string name;
		private Object[] postValidationRules;

		#endregion

		#region Property

		/// <summary>
		/// Gets the name of the rule, or a prompt to specify one
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (String.IsNullOrEmpty(name))
			{
				return "Specify name";
			}
			else
			{
				return name;
			}
		}

		/// <summary>
		/// Property: Fields
		/// </summary>
		[SerializeToScript]
		[valreza.Recognition.Attributes.Configurable(valreza.Recognition.Attributes.ConfigurationType.Fieldname)]
		public string[] Fields
		{
			get { return fields; }
			set { fields = value; }
		}
	
		/// <summary>
		/// Property: Rule name - determines for which type of rule this is
		/// </summary>
		[SerializeToScript]
		[valreza.AF.Common.ShowConfiguration(typeof(StringConfiguration), "", "", "The name of the rule:", 0)]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Property: Post validation rules
		/// </summary>
		[SerializeToScript]
		public Object[] PostValidationRules
		{
			get { return postValidationRules; }
			set { postValidationRules = value; }
		}
		#endregion

		/// <summary>
		/// For each incoming input field result, checks if it was defined in
		/// the Field list property. If so, grab the actual RecognitionResult object
		/// from the results and add it to the list to validate.
		/// The list of recognition result objects from all fields to validate will
		/// be passed to the post validate rules.
		/// 
		/// After the validation services have processed all rules, if it is still
		/// valid, it means all fields passed the validation and should mark all fields
		/// as valid.
		/// </summary>
		public override void Validate()
		{
			try
			{
				// Results are gathered in the order of Fields, so rules receive them in that
				// order; a name listed twice yields its result twice.
				List<RecognitionResult> recognitionResults = new List<RecognitionResult>();
				// loop through all fields and validate only those that are
				// defined in the Fields property.
				if (fields != null)
				{
					foreach (string field in fields)
					{
						RecognitionResult result = this.Results.GetResult(field);
						if (result != null)
						{
							recognitionResults.Add(result);
						}
						else
						{
							// a field has no result, so nothing is validated.
							return;
						}
					}
				}
				// With no rules, nothing is marked valid, even when every field has a result.
				if (postValidationRules != null)
				{
					bool isValid = true;
					foreach (object pvrule in postValidationRules)
					{
						// Entries that are not PostValidationRuleBase are skipped and count as
						// passing.
						if (pvrule is PostValidationRuleBase)
						{
							(pvrule as PostValidationRuleBase).PreSetRecognitionObjects(this);
							// The first failing rule stops the loop, so later rules are not run;
							// all rules are still released in the finally block.
							if (!(pvrule as PostValidationRuleBase).Validate(recognitionResults))
							{
								isValid = false;
								break;
							}
						}
					}
					// Fields are only ever set valid here, never invalid: a failed check leaves
					// each result's earlier state unchanged.
					foreach (RecognitionResult result in recognitionResults)
					{
						if (isValid)
						{
							result.Valid = true;
							result.RuleValid = true;
						}
					}
				}
			}
			catch (Exception e)
			{
				// Errors are handled without rethrowing, so a throwing rule leaves the fields
				// unmarked and the caller continues.
				this.HandleException(e);
			}
			finally
			{
				// Runs even after an early return or an exception, so every rule that may have
				// been prepared gets released.
				if (postValidationRules != null)
				{
					foreach (object pvrule in postValidationRules)
					{
						if (pvrule is PostValidationRuleBase)
						{
							(pvrule as PostValidationRuleBase).PostSetRecognitionObjects(this);
						}
					}
				}
			}
		}
		#region CloneAbility

		
		public object Clone()
		{
			StandardPostValidation retValue = new StandardPostValidation();
			retValue.Name = this.Name;
			if (this.Fields != null)
				retValue.Fields = this.Fields.ToList().ToArray();
			if (this.postValidationRules != null)
			{
				retValue.postValidationRules = new Object[this.postValidationRules.Length];
				int nIndex = 0;
				foreach (object o in this.postValidationRules)
				{
					// Every entry must implement IPostValidationRule, otherwise the cast throws;
					// unlike Validate, unknown entries are not skipped here.
					retValue.postValidationRules[nIndex] = ((IPostValidationRule)o).Clone();
					nIndex++;
				}

			}

			return retValue;
		}

		#endregion CloneAbility
    }
}
