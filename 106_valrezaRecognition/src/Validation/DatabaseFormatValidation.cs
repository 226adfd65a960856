/*
 * Checks a recognised field against regular-expression formats stored per supplier in a database
 * and, when one fits, marks the field valid and may rewrite its text into the matching form.
 * Validate finds the supplier reference on the OCR pages or in Configuration.SupplierResult and
 * fetches the patterns with ValidateWithDataConnection. If that yields nothing, it falls back to
 * buildQuery and the script data connection, which InitializeDataCon opens once. It then tries
 * each pattern on the field on every page, from strict to lenient, and returns at the first match.
 * A page without the field gets the first pattern stored as a variable instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
using valreza.Core.DataConnection;
using System.Xml.Serialization;
using valreza.Recognition.ScriptDataConnection;
using System.Data;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common;
using valreza.Recognition.Improvements;
using valreza.AF.Common.Attributes;
using valreza.Data;
using valreza.Recognition.Attributes;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;
using valreza.AF.Common.Extensions;
using System.Data.SqlTypes;
using valreza.CaptureThis.Common;

namespace valreza.Recognition.Validation
{
	[Serializable]
	public class DatabaseFormatValidation : ValidationBase
	{


		/// <summary>
		/// Makes the last-resort truncation step in Validate run; it applies only when the supplier
		/// has exactly one pattern.
		/// </summary>
		bool trimToCorrectLenght = false;

		/// <summary>
		/// The field name for looking up the value to validate.
		/// </summary>
		string fieldName;

		/// <summary>
		/// Gets or sets the name of the field.
		/// </summary>
		/// <value>The name of the field.</value>
		[ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The fieldname:", 0)]
		[SerializeToScript]
		[Configurable(ConfigurationType.Fieldname)]
		public string FieldName
		{
			get { return fieldName; }
			set { fieldName = value; }
		}

		/// <summary>
		/// If the value in the captueringarea is too long, try to shorten it until it has the expected lenght (time consuming).
		/// </summary>
		[ShowConfiguration(typeof(BooleanConfiguration), "", "", "Try to trim the field contents to correct lengt:", 0)]
		[SerializeToScript]
		public bool TrimToCorrectLenght
		{
			get { return trimToCorrectLenght; }
			set { trimToCorrectLenght = value; }
		}

		

		/// <summary>
        /// The script data connection used for retrieving the static validation data.
        /// </summary>
		IScriptDataConnection dataCon;

		/// <summary>
		/// Builds the SQL string for retrieving the validation data from the data connection.
		/// </summary>
		/// <param name="contents">
		/// The Supplier ID passed to the SQL string.
		/// </param>
		/// <returns>
		/// The SQL string.
		/// </returns>
        string buildQuery(string contents)
		{
            // Both values go inside quoted literals, so EscapeSqlLiteral doubles their single
            // quotes first; for example O'Neil becomes O''Neil.
            return "select Value from Validations where SupplierRefId ='" + EscapeSqlLiteral(contents) + "' AND Fieldname ='" + EscapeSqlLiteral(fieldName) + "' and Type='1'";
        }

		/// <summary>
		/// Doubles single quotes so a value can be placed inside a SQL string literal.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static string EscapeSqlLiteral(string value)
		{
			// Null passes through unchanged, so concatenation adds nothing for a missing value.
			return value == null ? null : value.Replace("'", "''");
		}


		Guid connectionIdentifier = Guid.Empty;


		/// <summary>
		/// Gets or sets the connection identifier.
		/// </summary>
		/// <value>The connection identifier.</value>
		[ShowConfiguration(typeof(SelectDataConConfiguration), "", "", "Specify the data connection:", 1)]
		[SerializeToScript]
		public Guid ConnectionIdentifier
		{
			get { return connectionIdentifier; }
			set { connectionIdentifier = value; }
		}

		/// <summary>
		/// Set even when GetDataConnection returns null, so the lookup runs at most once for each
		/// instance.
		/// </summary>
		bool initializedDatacCon = false;
		/// <summary>
		/// Initializes the data con.
		/// </summary>
		private void InitializeDataCon()
		{
			if (!initializedDatacCon)
			{
				dataCon = GetDataConnection(connectionIdentifier);
				initializedDatacCon = true;
			}
		}		
		/// <summary>
		/// Samples the validation.
		/// </summary>
		/// <param name="invoiceno">The invoiceno.</param>
		/// <param name="supplierId">The supplier id.</param>
		/// <param name="connection">The connection.</param>
		/// <returns></returns>
		private bool SampleValidation(string invoiceno, string supplierId, System.Data.IDbConnection connection)
		{
			bool returnvalue = false;

			// The supplier id is escaped before being placed inside the quoted literal.
			using (DbCommand cmd = valreza.Data.Statics.GetCommand("Select Regex from Garage_Validations where Garage = '" + EscapeSqlLiteral(supplierId) + "'", connection))
			{

				using (IDataReader dr = cmd.ExecuteReaderWithRetry())
				{

					while (dr.Read())
					{
						// Skips null and DBNull cells so ToString is only applied to real pattern
						// strings.
						if (dr[0] != null && dr[0].GetType() != typeof(System.DBNull))
						{
							if (System.Text.RegularExpressions.Regex.IsMatch(invoiceno, dr[0].ToString()))
							{
								
								// Returns at the first pattern that matches; the remaining rows
								// are not read.
								return true;
							}
						}
					}
				}

			}

			return returnvalue;
		}

		/// <summary>
		/// Gets the query.
		/// </summary>
		/// <param name="supplierId">The supplier id.</param>
		/// <returns></returns>
		private String GetQuery(String supplierId)
		{



			// Configuration.InvoiceNoValidationQuery receives the table name as {0}, the supplier
			// column as {1} and the escaped supplier id as {2}.
			return String.Format(Configuration.InvoiceNoValidationQuery, Configuration.InvoiceNoValidationTableName, Configuration.InvoiceNoValidationSupplierCOlumn, EscapeSqlLiteral(supplierId));
		}


		
		/// <summary>
		/// Validates the with data connection.
		/// </summary>
		/// <param name="supplierId">The supplier id.</param>
		/// <returns></returns>
		private ScriptDataConnection.DataOutput ValidateWithDataConnection(RecognitionResult supplierId)
		{
			// Returns null when no connection is configured or the supplier is missing, and
			// Validate then falls back to the script data connection.
			if (Configuration.InvoiceNoValidationConnection != null && supplierId != null)
			{
				// Opens the shared configured connection when needed; the connection is left open
				// afterwards.
				if (Configuration.InvoiceNoValidationConnection.State != ConnectionState.Open)
					Configuration.InvoiceNoValidationConnection.Open();

				

				ScriptDataConnection.DataOutput parameters = new ScriptDataConnection.DataOutput();
				parameters.QueryResult = new Dictionary<string, string[]>();

				string[] results = null;

				using (DbCommand cmd = valreza.Data.Statics.GetCommand(GetQuery(supplierId.Text), Configuration.InvoiceNoValidationConnection))
				{


					
					List<string> strings = new List<string>();
					using (IDataReader dr = cmd.ExecuteReaderWithRetry())
					{
						while (dr.Read())
						{
							
							if (dr[0] != null && dr[0].GetType() != typeof(System.DBNull))
							{
								string dbString = dr[0].ToString();
                                // Values are trimmed of trailing spaces before the duplicate
                                // check, so "ABC " and "ABC" yield a single pattern; empty cells
                                // are dropped.
                                if (!string.IsNullOrEmpty(dbString))
                                    if (!strings.Contains(dbString.TrimEnd(new char[] { ' ' })))
                                        strings.Add(dbString.TrimEnd(new char[] { ' ' }));
							}
						}
					}
					results = strings.ToArray();
				}

				// An empty result set returns null instead of an unsuccessful output, which also
				// sends Validate to the fallback query.
				if (results != null && results.Length > 0)
				{
					parameters.QueryResult.Add("Value", results);
					parameters.Succeed = true;
					return parameters;
				}
			}
			return null;
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <returns></returns>
		public override ValidationResult Validate()
		{
			try
			{
				// With no field name or no data connections there is nothing to validate, so null
				// is returned without touching any result.
				if (String.IsNullOrEmpty(fieldName))
					return null;

				if (DataConnections == null)
					return null;

                // first search for SupplierRefId on the current ocr page
                RecognitionResult supplierId = GetRecognitionResultCheckEachPage("SupplierRefId");
                // not found? try to load global variables set by the auto assign and try again!
                if (supplierId == null)
                {
                    // The supplier set earlier by auto assignment is used only when no page holds
                    // a SupplierRefId result.
                    supplierId = Configuration.SupplierResult;
                }
                // still nout found? abort.
				if (supplierId == null)
                {
                    return null;
                }

				if (Testmode)
					AddDetail("Checking with SupplierRefId " + supplierId.Text);

				string query = null;

				// .. und dann mal versuchen, die validierung aus dem Datacon zu holen..

				ScriptDataConnection.DataOutput parameters = ValidateWithDataConnection(supplierId);

				if (parameters == null)
				{
					// The fallback query is built only when the configured invoice-number
					// connection produced no patterns.
					query = buildQuery(supplierId.Text);
				}


				

				if (Testmode)
					AddDetail("With query " + query);

				if (null == parameters)
					InitializeDataCon();

				if (Testmode)
					AddDetail("With data connection " + dataCon?.ToString() + " identifier " + connectionIdentifier.ToString());

				if (null == parameters)
				{
					// parameters is read unchecked from here on, so a null return from
					// QueryResults raises an exception that the handlers below catch.
					parameters = (ScriptDataConnection.DataOutput)dataCon.QueryResults(query);

					
				}

				if (Testmode)
				{
					AddDetail("Query result is" + parameters.Succeed.ToString());
				}
				// Pages are numbered from 1, so the loop runs up to and including OcrPages.Count.
				for (int page = 1; page < ocrResults.OcrPages.Count + 1; page++)
				{

					bool validationFound = false;

					RecognitionResult result = _results.GetResult(fieldName, page);

					if (result == null)
					{
						// Every page without the field writes the first pattern under the same
						// key, so a later page overwrites an earlier one.
						if (Results.Variables != null && parameters.Succeed)
						{
							if (!Results.Variables.ContainsKey(fieldName))
								Results.Variables.Add(fieldName, parameters.QueryResult["Value"][0]);
							else
								Results.Variables[fieldName] = parameters.QueryResult["Value"][0];
						}
					}
					else
					{
						// The field starts out invalid, so only a matching pattern below can leave
						// it valid.
						result.Valid = false;

						if (Improvement != null && ImproveAndNormalize)
						{
							(Improvement as IImprove).PreSetRecognitionObjects(this);
							(Improvement as IImprove).Improve(result);
							(base.Improvement as IImprove).PostSetRecognitionObjects(this);
						}




						if (parameters.Succeed)
						{

							foreach (string validationString in parameters.QueryResult["Value"])
							{

								// The pre-corrected text is tried first and matched without
								// ignoring case; on a match it also replaces the field text.
								if (!validationFound && Configuration.InvoiceNoPreCorrection != null)
								{
									string val = Configuration.InvoiceNoPreCorrection.Correct(result.Text);
									if (!String.IsNullOrEmpty(val))
									{
										if (System.Text.RegularExpressions.Regex.IsMatch(val, validationString))
										{
											ValidationResult valResult = new ValidationResult()
											{
												Succeed = true
											};
											result.Valid = true;
											result.Text = val;
											validationFound = true;
											return null;
										}
									}
								}
								//exact match: valid, other string and similar variables
								if (!validationFound && System.Text.RegularExpressions.Regex.IsMatch(result.Text, validationString, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
								{
									ValidationResult valResult = new ValidationResult()
									{
										Succeed = true
									};
									result.Valid = true;
									validationFound = true;
									return null;
								}
								else if (!validationFound && System.Text.RegularExpressions.Regex.IsMatch(result.Text.Replace(" ", ""), validationString, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
								{
									ValidationResult valResult = new ValidationResult()
									{
										Succeed = true
									};
									result.Valid = true;
									result.Text = result.Text.Replace(" ", "");
									validationFound = true;
									return null;
								}
								else if (!validationFound && System.Text.RegularExpressions.Regex.IsMatch(result.Text.TrimEnd(new char[] { 'i', '-', ';', ',', ':', '/', '\\', '1', '*' }),
									validationString,
									System.Text.RegularExpressions.RegexOptions.IgnoreCase)
									&& !System.Text.RegularExpressions.Regex.IsMatch(result.Text, @"^\d{2,40}$"))
								{
									ValidationResult valResult = new ValidationResult()
									{
										Succeed = true
									};
									result.Valid = true;
									result.Text = result.Text.TrimEnd(new char[] { 'i', '-', ';', ',', ':', '/', '\\', '1', '*' });
									validationFound = true;
									return null;
								}
								else if (!validationFound && StaticVariables.FuzzySearch != null &&
									result.Text.Length > 5 && (result.Text.IndexOf('1') > -1 || result.Text.IndexOf('7') > -1))
								{

									//Try to remove 1 if the format mask expects on slash at that position>
									string mask_filled = validationString.CreateStringFromRegex();

									// Positions can only be compared when the sample string built
									// from the pattern has the same length as the text.
									if (mask_filled.Length == result.Text.Length)
									{
										var matches = System.Text.RegularExpressions.Regex.Matches(mask_filled, @"\/");
										foreach (System.Text.RegularExpressions.Match m in matches)
										{
											string candidate = "";
											// For a sample "AB/234" and text "AB1234", index 2
											// holds a 1, so "AB/234" becomes the candidate; the
											// first and last positions are never replaced.
											if (m.Index != 0 && m.Index != result.Text.Length - 1 && (result.Text.Substring(m.Index, 1) == "1" || result.Text.Substring(m.Index, 1) == "7"))
											{
												candidate = result.Text.Substring(0, m.Index) + "/" + result.Text.Substring(m.Index + 1);
												// The word distance of 1 allows exactly one changed
												// character in the accepted candidate.
												if (System.Text.RegularExpressions.Regex.IsMatch(candidate, validationString, System.Text.RegularExpressions.RegexOptions.IgnoreCase) &&
															StaticVariables.FuzzySearch.GetWordDistance(candidate, result.Text) == 1)
												{
													ValidationResult valResult = new ValidationResult()
													{
														Succeed = true
													};
													result.Text = candidate;
													result.Valid = true;
													validationFound = true;
													// Returning here ends the whole validation, so no
													// later page or pattern is tried.
													return null;
												}
											}
										}
									}
								}
								// The steps below run only when the supplier has a single pattern,
								// and they leave the field invalid.
								if (parameters.QueryResult["Value"].Count() == 1)
								{
									if (trimToCorrectLenght && !validationFound)
									{
										string text = result.Text;
										string validationSubstring = validationString.CreateStringFromRegex();
										if (text.Length > validationSubstring.Length)
										{
											// With a sample length of 8, "12345678X" is cut to
											// "12345678" and kept only if it then matches the
											// pattern.
											text = text.Substring(0, validationSubstring.Length);
											if (System.Text.RegularExpressions.Regex.IsMatch(text, validationString, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
												result.Text = text;
										}
									}
									else if (Results.Variables != null)
									{
										// When truncation is off, the single pattern is stored as
										// a variable under the field name.
										if (!Results.Variables.ContainsKey(fieldName))
											Results.Variables.Add(fieldName, validationString);
										else
											Results.Variables[fieldName] = validationString;
									}
								}
							}
						}
					}
				}
			}
			catch (System.ArgumentException)
			{
				// Argument errors end validation quietly, after the improvement's recognition
				// objects have been reset.
				if (Improvement != null)
					(base.Improvement as IImprove).PostSetRecognitionObjects(this);
			}
			catch (Exception ex)
			{
				// Any other exception also resets the improvement's recognition objects before it
				// is rethrown.
				if (Improvement != null)
					(base.Improvement as IImprove).PostSetRecognitionObjects(this);
				throw ex;
			}
			return null;
		}
	}
}
