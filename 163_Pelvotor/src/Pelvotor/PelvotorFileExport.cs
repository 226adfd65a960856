/*
 * Turns a recognized invoice document into a semicolon-separated CSV file with one line per phone
 * line and its costs. Export stores the target directory and makes sure it exists, copies header
 * fields such as customer name, sender name, invoice number and barcode into instance fields,
 * parses every table named "AccountingTable" into PelvotorMappingRow objects, and finally writes
 * those rows to disk. The sender name picks one of two table layouts. In one layout, consecutive
 * table rows that share a telephone number are merged into one row holding a base fee, a tariff
 * and named services. In the other, each table row becomes its own output row with a base fee
 * derived from discount columns. In the grouping layout, positions with an empty product name are
 * also reported in a separate text file. The steps share state through instance fields, so header
 * values must be loaded before tables are parsed or files named.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using Ninject;

namespace Pelvotor
{
	/// <summary>
	/// Keeps the state of one export in instance fields that each Export call overwrites, so one
	/// instance should run one export at a time.
	/// </summary>
	public class PelvotorFileExport
	{
		/// <summary>
		/// Resolved from the IoC kernel when the instance is created; WriteLog is its only user.
		/// </summary>
		private readonly ILogService _logService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ILogService>();

		private DocumentContainer _document;

		private string _lastProcessedFilename;
		private string _barcode;
		private string _archiveId;
		private Profile _profile;
        private Client _client;
        private const string Ext1 = "KNO_BS";
        /// <summary>
        /// Set from the RecCompany header field; it is the first part of both output file names.
        /// </summary>
        private string _customerName;
        private string _customerName2;
        /// <summary>
        /// Set from the Sendername header field; it selects the parsing layout and is the second
        /// part of both output file names.
        /// </summary>
        private string _senderName;

        private string _customerNumber;
        private string _customerAccount;
        private string _outlineAgreement;
        private string _invoiceNumber;
		private string _invoiceDate;

		/// <summary>
		/// Set by Export before anything else runs; every file this class writes is placed in this
		/// directory.
		/// </summary>
		private string _directoryName;

		/// <summary>
		/// Static, so the static GetNumbers can log through it as well.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(PelvotorFileExport));

		private string _absender2 = "";

		/// <summary>
		/// Classifies a table row by its product column. None means that column has not been seen
		/// yet, Unknown means empty product text, BaseFee means text starting with "Grundgeb", and
		/// ServiceFee covers any other text.
		/// </summary>
		private enum RowType
		{
			None,
			Unknown,
			BaseFee,
			ServiceFee
		}

		/// <summary>
		/// Steps run in a fixed order: directory and argument check, header fields, table parsing,
		/// then file writing. Exceptions from parsing or writing propagate to the caller.
		/// </summary>
		public void Export (string directoryName, Profile profile, DocumentContainer documentContainer)
        {
            _directoryName = directoryName;
			// Runs first so that a null container throws ArgumentNullException before
			// SetGlobalValues dereferences it.
			PreCheck(profile, documentContainer);
			// Must come before parsing, because the sender name selects the parsing branch and the
			// customer and sender names form the output file names.
			SetGlobalValues(documentContainer);
			PelvotorMappingDocument pelvotorMappingDocument = GetDataFromBookingTable(documentContainer);
			ComposeFile(pelvotorMappingDocument);
		}

		private bool addGlobalDataToLastColumns = false;

		/// <summary>
		/// A failure to create the directory is only logged here. It surfaces later, when
		/// ComposeFile fails to create its file in that directory and rethrows.
		/// </summary>
		private void PreCheck(Profile profile, DocumentContainer documentContainer)
		{
			try
			{
				if (!Directory.Exists(_directoryName))
				{
					Directory.CreateDirectory(_directoryName);
				}
			}
			catch (Exception ex)
			{
				_log.Error(_directoryName + " konnte nicht erstellt werden");
				_log.Error(ex);
			}
			
			if (documentContainer == null) throw new ArgumentNullException("documentContainer");
		}

		/// <summary>
		/// Builds mapping rows from every table named AccountingTable. TablePreCheckSuccess throws
		/// when no such table exists.
		/// </summary>
		private PelvotorMappingDocument GetDataFromBookingTable(DocumentContainer documentContainer)
		{
			var pelvotorMappingDocument = new PelvotorMappingDocument();

			if (TablePreCheckSuccess(documentContainer))
            {
                // For any sender name except this one, including a null name when the header field
                // is missing, several consecutive table rows describe one phone line and are
                // merged into one row. For this sender, each table row maps to one output row.
                if (_senderName != "Vodafone")
                {
					
                    // Collects the descriptions of rows with an empty product name across all
                    // tables. Because it is a set, a description that repeats is reported once.
                    HashSet<string> unknownPositions = new HashSet<string>();
                    foreach (var tableEntry in documentContainer.LineItemData)
                    {
                        if (tableEntry.Value.TableName != "AccountingTable") continue;
                        if (tableEntry.Value == null)
                        {
                            continue;
                        }

                        // These values are scoped to one table. They carry from row to row, so a
                        // row that lacks a column keeps the previous row's value, and they start
                        // fresh for the next table.
                        PelvotorMappingRow mappingRow = new PelvotorMappingRow();
                        // Phone number of the group currently being built. It starts empty, so the
                        // first row that has a number always opens a group.
                        string tempTelephoneNumber = string.Empty;
                        string telephoneNumber = string.Empty;
                        string baseFee = string.Empty;
                        string tariffPlan = string.Empty;
                        string multiSimCount = string.Empty;
                        string bindingPeriod = string.Empty;
                        string references = string.Empty;
                        // Name and total-price pairs from the service rows of the current group,
                        // in table order.
                        List<KeyValuePair<string, string>> additionalServices = new List<KeyValuePair<string, string>>();
                        foreach (var tableRow in tableEntry.Value.Rows)
                        {
                            if (tableRow == null)
                            {
                                continue;
                            }


                            // Reset for every table row, and cells are handled in the order they
                            // appear. TotalPrice and Description only count when the product
                            // column came earlier in the same row; before that the type is None
                            // and both are ignored.
                            RowType currentRowType = RowType.None;
                            string currentServiceName = string.Empty;
                            // Remembers how many services existed before this row, so the services
                            // this row adds can be split off if the row starts a new phone number.
                            int servicesBeforeRow = additionalServices.Count;
                            foreach (var row in tableRow)
                            {
                                switch (row.InternalNameOfField)
                                {
                                    case "UserDefined8":  //spalte mit Produktname
                                        if (row.Text.StartsWith("Grundgeb"))
                                        {
                                            currentRowType = RowType.BaseFee;
                                        }
                                        else if (row.Text == "") //eigentlich empty row
                                        {
                                            currentRowType = RowType.Unknown;
                                        }
                                        else
                                        {
                                            currentRowType = RowType.ServiceFee;
                                            currentServiceName = row.Text;
                                        }

                                        break;

                                    case "UserDefined1":    //spalte mit Telephonenummer
                                        // Only digits are kept, so "0171 / 123-45" becomes
                                        // "017112345" and formatting differences do not split a
                                        // group.
                                        telephoneNumber = GetNumbers(row.Text);
                                        break;

                                    case "TotalPrice":      //spalte mit gesamtpreis
                                        // A base-fee price is only held here. It is copied into a
                                        // row when the next group opens. A service price is
                                        // appended, keyed by the service name read from the
                                        // product column.
                                        if (currentRowType is RowType.BaseFee)
                                        {
                                            baseFee = row.Text;
                                        }
                                        else if (currentRowType is RowType.ServiceFee)
                                        {
                                            string sShit = row.Text;
                                            additionalServices.Add(new KeyValuePair<string, string>(currentServiceName, sShit));
                                        }
                                        break;

                                    case "Description":     //Tarifplanname, eigentlich sollten alle spalten die gleiche beschreibung haben
                                        // For a base-fee row, the lines of the description are
                                        // joined with spaces, so "Tarif XL\nPlus" becomes "Tarif
                                        // XL Plus". For an empty-product row, the raw text is kept
                                        // for the missing-positions report.
                                        if (currentRowType == RowType.BaseFee)
                                        {
                                            try
                                            {
                                                List<string> lines = new List<string>();
                                                using (StringReader reader = new StringReader(row.Text))
                                                {
                                                    string line;
                                                    while ((line = reader.ReadLine()) != null)
                                                    {
                                                        lines.Add(line);
                                                    }
                                                }

                                                tariffPlan = string.Join(" ", lines);
                                            }
                                            catch (Exception e)
                                            {
                                                _log.Error("Probleme beim Zuweisen der Servicekosten");
                                                _log.Error(e);
                                            }
                                        }
                                        else if (currentRowType == RowType.Unknown)
                                        {
                                            unknownPositions.Add(row.Text);
                                        }
                                        break;

                                    case "UserDefined9":    //spalte mit Vertragslaufzeit
                                        // A parsable date is rewritten with the current culture's
                                        // short date pattern. Blank text leaves the value empty.
                                        // Unparsable text is logged and also leaves it empty.
                                        if (string.IsNullOrWhiteSpace(row.Text))
                                        {
                                            bindingPeriod = string.Empty;
                                        }
                                        else
                                        {
                                            if (DateTimeOffset.TryParse(row.Text, out DateTimeOffset date))
                                            {
                                                bindingPeriod = date.ToString("d");
                                            }
                                            else
                                            {
                                                _log.Error(row.Text + " konnte nicht als Datum geparst werden.");
                                                bindingPeriod = string.Empty;
                                            }
                                        }

                                        break;

                                    // Kept as raw text and validated only when a new group copies
                                    // it.
                                    case "UserDefined7":    //spalte mit MultiSIM Kartenanzahl
                                        {
                                            multiSimCount = row.Text;
                                            break;
                                        }
                                    case "UserDefined6":  // Spalte mit der MobileCardNumber
                                        {
                                            // Copied into the MobileCardNumber of the next group
                                            // that opens.
                                            references = row.Text;
                                            break;
                                        }
                                }
                            }

                            //eine komplette Zeile, von den versch. spalten der Table, geparst
                            if (telephoneNumber != tempTelephoneNumber) //check if current Line is part of an already mapped ilne
                            {
                                // A changed phone number closes the previous group, unless none
                                // was open. Services added by this row belong to the new number,
                                // so they are cut off first and become the start of the new list.
                                // Example: rows A base, A svc1, B base give A the service svc1 and
                                // start B empty. A group whose number is empty is never stored at
                                // a switch, and its services stay in the list for the next group.
                                if (!string.IsNullOrWhiteSpace(tempTelephoneNumber))
                                {
                                    List<KeyValuePair<string, string>> currentRowServices = additionalServices.GetRange(servicesBeforeRow, additionalServices.Count - servicesBeforeRow);
                                    additionalServices.RemoveRange(servicesBeforeRow, currentRowServices.Count);
                                    try
                                    {
                                        if (additionalServices.Count > 0)
                                        {
                                            AssignAdditionalServices(mappingRow, additionalServices);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        _log.Error("Probleme beim Zuweisen der Servicekosten");
                                        _log.Error(e);
                                    }
                                    pelvotorMappingDocument.PelvotorMappingItems.Add(mappingRow);
                                    // Replaced only after the previous group is stored; services
                                    // of the row that triggered the switch start the new group.
                                    additionalServices = currentRowServices;
                                }
                                // The new group's row takes the values read so far. Base fee,
                                // tariff and binding period are then cleared so they are not
                                // copied into a later group. Phone number, multi-SIM count and
                                // card number persist until they are overwritten.
                                tempTelephoneNumber = telephoneNumber;
                                mappingRow = new PelvotorMappingRow();
                                mappingRow.MobileCardNumber.Value = references;
                                mappingRow.TelephoneNumber.Value = telephoneNumber;
                                mappingRow.BaseFee.Value = baseFee;
                                mappingRow.TariffPlan.Value = tariffPlan;
                                mappingRow.DataVolume.Value = string.Empty;
                                if (!string.IsNullOrWhiteSpace(multiSimCount))
                                {
                                    // A parsable integer is written as it is. Any other text is
                                    // kept behind a German prefix so the bad value shows in the
                                    // CSV, and it is logged with the phone number.
                                    if (int.TryParse(multiSimCount, out int nr))
                                    {
                                        mappingRow.MultiSimCard.Value = multiSimCount;
                                    }
                                    else
                                    {
                                        mappingRow.MultiSimCard.Value = "Keine Zahl erkannt, sondern: " + multiSimCount;
                                        _log.Error("Fehler bei Telefonnummer: " + telephoneNumber);
                                        _log.Error("MultiSIM Menge muss eine Zahl sein. Erkannte Menge: " + multiSimCount);
                                    }
                                }

                                mappingRow.BindingPeriod.Value = bindingPeriod;
                                tariffPlan = string.Empty;
                                baseFee = string.Empty;
                                bindingPeriod = string.Empty;
                            }
                        }
						//last Iteration has to be added jsutaposed
						try
						{
							// After the last row, the open group is still pending, so its services
							// are assigned and it is added here. This also happens when no group
							// was opened in the table, which adds an empty row.
							if (additionalServices.Count > 0)
							{
								AssignAdditionalServices(mappingRow, additionalServices);
							}
						}
						catch (Exception e)
						{
							_log.Error("Probleme beim Zuweisen der Servicekosten");
							_log.Error(e);
						}
						pelvotorMappingDocument.PelvotorMappingItems.Add(mappingRow);
					}
                    // Runs after all tables are parsed. CreateFileWithMissingPositions logs its
                    // errors instead of throwing them, so the CSV is still written.
                    if (unknownPositions.Count>0)
                    {
                        CreateFileWithMissingPositions(unknownPositions);
					}
                }
                else
                {
					// Each table row becomes exactly one output row. This layout has no phone
					// grouping and no missing-positions report.
					foreach (var tableEntry in documentContainer.LineItemData)
					{
						if (tableEntry.Value.TableName != "AccountingTable") continue;
						if (tableEntry.Value == null)
						{
							continue;
						}

						foreach (var tableRow in tableEntry.Value.Rows)
						{
							if (tableRow == null)
							{
								continue;
							}
							PelvotorMappingRow mappingRow = new PelvotorMappingRow();
							string telephoneNumber = string.Empty;
                            string baseFee = string.Empty;
                            string tariffPlan = string.Empty;
                            string discount = string.Empty;
                            string servicePriceVoda = string.Empty;
                            string totalPriceNetBeforeDiscount = string.Empty;
                            string totalPriceNet = string.Empty;

							foreach (var row in tableRow)
							{
								switch (row.InternalNameOfField)
								{
									case "UserDefined8":  //spalte mit Produktname
										Console.WriteLine();
										break;

									case "UserDefined1":    //spalte mit Telephonenummer
										telephoneNumber = GetNumbers(row.Text);
										break;

                                    case "TotalPrice":      //spalte mit Gesamtpreis neu
                                        totalPriceNet = row.Text;
										break;
                                    case "Description":     //Tarifplanname, eigentlich sollten alle spalten die gleiche beschreibung haben
                                        tariffPlan = row.Text;
                                        break;

                                    case "UserDefined9":    //spalte mit Vertragslaufzeit
										// The binding period is not read in this layout; continue
										// here moves on to the next cell.
										continue;

                                    case "AdditionalCharge1":
                                        {
											// A blank first additional charge counts as 0. Any
											// other text is parsed as a decimal in the current
											// culture, and text that does not parse throws out of
											// the whole export.
											if (string.IsNullOrWhiteSpace(row.Text))
											{
												servicePriceVoda = "0";
											}
											else
											{
												servicePriceVoda = Convert.ToDecimal(row.Text).ToString();
											}

											break;
                                        }
									case "AdditionalCharge2":
										{
											Console.WriteLine();
											break;
										}
									case "AdditionalCharge3":
										{
											Console.WriteLine();
											break;
										}
                                    case "AdditionalCharge4":
                                        {
                                            Console.WriteLine();
                                            break;
                                        }
                                    case "TotalPriceNetBeforeDiscount":
                                        {
                                            Console.WriteLine();
                                            totalPriceNetBeforeDiscount = row.Text;
                                            break;
                                        }
                                    case "Discount":
                                        {
                                            discount = row.Text;
                                            break;
                                        }
                                    case "DiscountTotal":
                                        {
                                            Console.WriteLine();
                                            break;
                                        }
                                    case "SenderName":
                                        {
                                            Console.WriteLine();
                                            break;
                                        }
                                    case "ReceiverName":
                                        {
                                            Console.WriteLine();
                                            break;
                                        }
                                }
                            }

							// The base fee is derived from the before-discount total and the
							// discount. The charge goes to Overall, which ComposeFile appends as
							// an extra column when it is set.
							baseFee = CalculateVodafoneBaseFeeWithDiscount(
                                totalPriceNetBeforeDiscount, 
                                servicePriceVoda, 
                                discount, 
                                totalPriceNet);
                            mappingRow.TelephoneNumber.Value = telephoneNumber;
                            mappingRow.BaseFee.Value = baseFee;
                            mappingRow.TariffPlan.Value = tariffPlan;
                            mappingRow.DataVolume.Value = string.Empty;
                            mappingRow.MultiSimCard.Value = string.Empty;
                            mappingRow.BindingPeriod.Value = string.Empty;
                            mappingRow.Overall.Value = servicePriceVoda;

							pelvotorMappingDocument.PelvotorMappingItems.Add(mappingRow);
						}
					}
				}
			}
			else
			{
				throw new OperationCanceledException("Keine Buchungstabelle vorhanden! Diese ist zwingend benötigt");
			}
			return pelvotorMappingDocument;
		}

		/// <summary>
		/// Matches collected services to mapping properties by key, ignoring spaces and case; for
		/// example "Data Pass LG 1" matches a key of "datapasslg1". The cast assumes every
		/// parameterless property of the row is a PelvotorObject. Only the first matching service
		/// per property is used; a later service with the same key does not overwrite it.
		/// </summary>
		private static void AssignAdditionalServices(PelvotorMappingRow mappingRow, List<KeyValuePair<string, string>> additionalServices)
		{
			// Properties whose getter takes parameters, meaning indexers, are excluded, because
			// GetValue without index arguments would fail on them.
			var properties = mappingRow.GetType().GetProperties().Where(p => !p.GetGetMethod().GetParameters().Any());
			foreach (PropertyInfo propertyInfo in properties)
			{
				var ocject = (PelvotorObject)propertyInfo.GetValue(mappingRow);
				foreach (KeyValuePair<string, string> pair in additionalServices)
				{
					if (string.Equals(ocject.Key.Replace(" ", "").ToLower(), pair.Key.Replace(" ", "").ToLower()))
					{
						ocject.Value = pair.Value;
						break;
					}
				}
			}
		}

        /// <summary>
        /// With discount text present, the base fee is the before-discount total plus the discount,
        /// so 30.00 and -5.00 give 25.00. Without discount text, the result is the before-discount
        /// total alone. Blank numbers count as zero, the result is formatted in the current
        /// culture, and parse failures are logged and rethrown.
        /// </summary>
        private string CalculateVodafoneBaseFeeWithDiscount(
            string totalPriceNetBeforeDiscount,
            string servicePriceVoda,
            string discount,
            string totalPriceNet)
        {
            string ret;
            try
            {
                decimal dTotalPriceNetBeforeDiscount = ZeroIfEmpty(totalPriceNetBeforeDiscount);

                if (!string.IsNullOrWhiteSpace(discount))
                {
                    decimal dServicePriceVoda = ZeroIfEmpty(servicePriceVoda);
                    decimal dDiscount = ZeroIfEmpty(discount);
                    decimal dTotalPriceNet = ZeroIfEmpty(totalPriceNet);

                    decimal dCalculateBaseFeeSum = dTotalPriceNetBeforeDiscount + dDiscount;
                    decimal dCalculateBaseFeeWithServiceFee = dCalculateBaseFeeSum + dServicePriceVoda;
                    
                    if (dTotalPriceNet != dCalculateBaseFeeWithServiceFee)
					{
						Console.WriteLine();
					}

                    ret = dCalculateBaseFeeSum.ToString();

				}
                else
                {
					ret =dTotalPriceNetBeforeDiscount.ToString();
				}
			}
            catch (Exception e)
            {
                _log.Error("Problem beim Berechnen des Basispreises");
                _log.Error(e);
                throw;
            }

			return ret;
		}

        /// <summary>
        /// Null or blank text yields 0. Other text goes through Convert.ToDecimal, so whether "1,5"
        /// or "1.5" parses depends on the current culture, and failures are logged and rethrown.
        /// </summary>
        private decimal ZeroIfEmpty(string numberString)
        {
            decimal returnvalue = new decimal();
            try
            {
				if (!string.IsNullOrWhiteSpace(numberString))
				{
                    returnvalue = Convert.ToDecimal(numberString);
				}
                
			}
			catch (Exception e)
			{
				_log.Error("Problem beim Umwandeln eines Strings in Decimal");
				_log.Error(e);
                throw;
			}

            return returnvalue;
        }


        /// <summary>
        /// Returns true or throws. An empty LineItemData and the absence of any table named
        /// AccountingTable each raise an exception, which is logged and rethrown.
        /// </summary>
        private bool TablePreCheckSuccess(DocumentContainer documentContainer)
		{
			try
			{
				if (documentContainer.LineItemData.Count == 0)
				{
					throw new Exception("Keine Tabelle vorhanden. Bitte das Dokument erneut in die Erkennung verschieben.");
				}

				var hasKReditorenuebersichtTable = false;
				var lineItemDataTables = documentContainer.LineItemData
					.Where(delegate(KeyValuePair<int, LineItemDataTable> lineItemDataTable)
					{
						KeyValuePair<int, LineItemDataTable> kvPair = lineItemDataTable;
						return kvPair.Value.TableName == "AccountingTable";
					})
					.Select(lineItemDataTable => new
					{
						lineItemDataTable
					});
				foreach (var item in lineItemDataTables)
				{
					hasKReditorenuebersichtTable = true;
				}

				if (!hasKReditorenuebersichtTable)
				{
					throw new Exception("Keine Buchungs-Tabelle vorhanden. Bitte das Dokument erneut in die Erkennung verschieben.");
				}
			}
			catch (Exception e)
			{
				_log.Error("Probleme beim prüfen des Dokumentcontainers nach Tabellen");
				_log.Error(e);
				throw;
			}


			return true;
		}

        /// <summary>
        /// An empty list of items throws before any file is created. Null name parts become empty
        /// through string concatenation.
        /// </summary>
        private void ComposeFile(PelvotorMappingDocument pelvotorMappingDocument)
        {
            var date = DateTimeOffset.Now.ToString("yyyy-dd-M--HH-mm-ss");
            string name = _customerName + "_" + _senderName + "_" +
                          date +
                          ".csv";
            string invalidChars = new string(Path.GetInvalidFileNameChars()) +
                                  new string(Path.GetInvalidPathChars());
            // Wraps the escaped invalid file-name and path characters in one regex character
            // class, so Replace removes every occurrence of each of them.
            Regex rFileName = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));

            name = rFileName.Replace(name, "");
            string fullFilePath = Path.Combine(_directoryName, name);

            try
            {
                if (pelvotorMappingDocument.PelvotorMappingItems.Count == 0)
                {
                    throw new Exception("Es konnten keine Exportzeilen erstellt werden.");
                }
            }
            catch (Exception e)
            {
                _log.Error("Es konnten keine Exportzeilen erstellt werden.");
                throw;
            }


            // Write errors are logged and rethrown, so the caller does not treat the export as
            // successful when no file exists.
            try
            {
                // File.CreateText replaces an existing file of the same name. The timestamp has
                // one-second resolution, so two exports for the same customer and sender within
                // one second target the same path.
                using (var writer = File.CreateText(fullFilePath))
                {
                    foreach (var item in pelvotorMappingDocument.PelvotorMappingItems)
                    {
                        // Fixed column layout. The first six values interpolate the PelvotorObject
                        // itself rather than its Value, followed by seven empty columns and the
                        // Intern value. Every later service value is preceded by one empty column.
                        // Adding or reordering entries shifts every column after them.
                        string line = $"{item.TelephoneNumber};{item.BaseFee};{item.TariffPlan};{item.DataVolume};{item.MultiSimCard};{item.BindingPeriod};" + 
                            ";;;;;;;" + 
                            $"{item.Intern.Value};" +
                            $";{item.ConnectionForeignNetwork.Value}" +
                            $";;{item.LandLine.Value}" +
                            $";;{item.Sms.Value}" +
                            $";;{item.Mms.Value}" +
                            $";;{item.Data.Value}" +
                            $";;{item.BusinessInternToTelekom.Value}" +
                            $";;{item.ExtraChargeIncomingForeign.Value}" +
                            $";;{item.ForeignMobileLg1.Value}" +
                            $";;{item.ForeignMobileLg2.Value}" +
                            $";;{item.ForeignMobileLg3.Value}" +
                            $";;{item.InboundWorldWideLg1.Value}" +
                            $";;{item.InboundWorldWideLg2.Value}" +
                            $";;{item.InboundWorldWideLg3.Value}" +
                            $";;{item.OutboundWorldWideLg1.Value}" +
                            $";;{item.OutboundWorldWideLg2.Value}" +
                            $";;{item.OutboundWorldWideLg3.Value}" +
                            $";;{item.InboundAllInclusiveWorldWideLg1toLG1.Value}" +
                            $";;{item.InboundAllInclusiveWorldWideLg1toLG2.Value}" +
                            $";;{item.InboundAllInclusiveWorldWideLg1toLg3.Value}" +
                            $";;{item.OutboundAllInclusiveWorldWideLg1toLg1.Value}" +
                            $";;{item.OutboundAllInclusiveWorldWideLg1toLG2.Value}" +
                            $";;{item.OutboundAllInclusiveWorldWideLg1toLG3.Value}" +
                            $";;{item.InboundAllInclusiveLg1.Value}" +
                            $";;{item.InboundAllInclusiveLg2.Value}" +
                            $";;{item.InboundAllInclusiveLg3.Value}" +
                            $";;{item.OutboundAllInclusiveLg1.Value}" +
                            $";;{item.OutboundAllInclusiveLg2.Value}" +
                            $";;{item.OutboundAllInclusiveLg3.Value}" +
                            $";;{item.InboundSmartTravellerLg1.Value}" +
                            $";;{item.InboundSmartTravellerLg2.Value}" +
                            $";;{item.InboundSmartTravellerLg3.Value}" +
                            $";;{item.OutboundSmartTravellerLg1.Value}" +
                            $";;{item.OutboundSmartTravellerLg2.Value}" +
                            $";;{item.OutboundSmartTravellerLg3.Value}" +
                            $";;{item.ForeignMobileEuSun.Value}" +
                            $";;{item.ForeignMobileEuMoon.Value}" +
                            $";;{item.ForeignLandlineLg1.Value}" +
                            $";;{item.ForeignLandlineLg23.Value}" +
                            $";;{item.InboundWorldwirdeLandlineLg1.Value}" +
                            $";;{item.InboundWorldwirdeLandlineLg23.Value}" +
                            $";;{item.OutboundWorldwirdeLandlineLg1.Value}" +
                            $";;{item.OutboundWorldwirdeLandlineLg23.Value}" +
                            $";;{item.OutboundForeignLandlineEuSun.Value}" +
                            $";;{item.OutboundForeignLandlineEuMoon.Value}" +
                            $";;{item.SMSShipsPlanes.Value}" +
                            $";;{item.SMStoForeign.Value}" +
                            $";;{item.SMSformGermanyToLg1.Value}" +
                            $";;{item.SMSformGermanyToLg2.Value}" +
                            $";;{item.SMSformGermanyToLg3.Value}" +
                            $";;{item.SmsSmartTravellerLg1.Value}" +
                            $";;{item.SMSSmartTravellerLg23.Value}" +
                            $";;{item.SMSWOrldWideLg1.Value}" +
                            $";;{item.SMSWOrldWideLg2.Value}" +
                            $";;{item.SMSWOrldWirdeLg23.Value}" +
                            $";;{item.SMSAllInclusiveLg1.Value}" +
                            $";;{item.SMSAllInclusiveLg23.Value}" +
                            $";;{item.DataPassLg1.Value}" +
                            $";;{item.DataPassLg2.Value}" +
                            $";;{item.DataPassLg3.Value}" +
                            $";;{item.SpecialNumber.Value}" +
                            $";;{item.OneOffCosts.Value}";

                        // A line gains one extra column only when Overall has a value, so line
                        // lengths can differ within one file.
                        if (!string.IsNullOrWhiteSpace(item.Overall.Value))
                        {
							line = line + ";;" + item.Overall.Value;
                        }

						writer.WriteLine(line);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Datei konnte nicht erstellt werden");
                _log.Error(e);
                throw;
            }
        }

		

		/// <summary>
		/// A null input makes the LINQ call throw. That is caught and logged, and an empty string
		/// is returned.
		/// </summary>
		private static string GetNumbers(string input)
		{
			string onlyNumbers = "";
			try
			{
				onlyNumbers = new string(input.Where(c => char.IsDigit(c)).ToArray());
			}
			catch (Exception e)
			{
				_log.Error("Nur Nummern aus String extrahieren fehlgeschalgen. Input: " + input);
				_log.Error(e);
			}

			return onlyNumbers;
		}


		/// <summary>
		/// Copies known header fields, matched by exact field name, into instance fields. When a
		/// name occurs twice, the last value wins. A field that is absent keeps its previous value,
		/// which is null on a new instance.
		/// </summary>
		private void SetGlobalValues(DocumentContainer documentContainer)
		{
			var test = from c in documentContainer.FieldCollection.Values select c;
			foreach (var item in test)
			{
				if (item != null)
				{
					if (item.FieldName == "InvoiceDate")
					{
						_invoiceDate = item.Text;
					}
					else if (item.FieldName == "InvoiceNumber")
					{
						_invoiceNumber = item.Text;
					}
					else if (item.FieldName == "BillCompany")
					{
						continue;
					}
					else if (item.FieldName == "RecCompany")
					{
						_customerName = item.Text;
					}
					else if (item.FieldName == "RecCompany2")
					{
						_customerName2 = item.Text;
					}
					else if (item.FieldName == "Sendername")
					{
						_senderName = item.Text;
					}
					else if (item.FieldName == "Barcode")
					{
						_barcode = item.Text;
					}
				}

			}
		}
		/// <summary>
		/// Prefers the external number from the client service, when that service resolves. If the
		/// result is blank, it falls back to the ExternalClientNumber document field. Any exception
		/// is logged and the value reached so far is returned.
		/// </summary>
		private string GetClientExternalNumber()
		{
            string retval = "";
			try
			{
                IClientService clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IClientService>();
                if (clientService != null)
				{
                    _client = clientService.Get(_document.Header.ClientId);
					retval = _client.ExternalNumber;
				}

				if (string.IsNullOrWhiteSpace(retval))
                {
                    DocumentField documentField = _document.GetResultByInternalName("ExternalClientNumber");
					retval = documentField?.Text;
				}

			}
			catch (Exception e)
			{
				_log.Error(e);
			}

            return retval;
		}

		/// <summary>
		/// Writes to the log service only when an archive id is set; otherwise the message is
		/// dropped.
		/// </summary>
		protected void WriteLog(string message, string logtype = "Info")
		{
			if (!string.IsNullOrEmpty(_archiveId))
			{
				_logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Oracle XML Export");
			}
		}

		/// <summary>
		/// Writes a German text report into the export directory: header lines, then each unmatched
		/// position, then instructions. The exception thrown after writing is caught by this same
		/// method and only logged, so the caller carries on. The name follows the CSV pattern with
		/// a .txt extension.
		/// </summary>
		private void CreateFileWithMissingPositions(HashSet<string> unknownPositions)
		{
			StringBuilder sb = new StringBuilder();
			// Multi-line descriptions are split first, so each line is reported on its own and
			// lines repeated across entries appear once.
			unknownPositions = FilterMultipliLinesIneOneString(unknownPositions);
			try
			{
				sb.AppendLine("Rechungsnummer " + _invoiceNumber);
				sb.AppendLine("Kundennummer " + _customerNumber);
				sb.AppendLine("Dateiname " + _barcode);
				sb.AppendLine("Folgende Positionen  konnten keiner Spalte zugeordnet werden:" );
				sb.AppendLine("");
				foreach (var item in unknownPositions)
				{
					sb.AppendLine(item);

				}

				sb.AppendLine("");
				sb.AppendLine("Bitte überarbeiten Sie die Wenn-Dann-Regeln in CaptureThis." );
				sb.AppendLine("Ordnen Sie die fehlenden Produkte den entsprechenden  Spalten zu." );
				sb.AppendLine("Verschieben Sie anschließend das Dokument erneut in die Erkennung.");

				var text = sb.ToString();

				var date = DateTimeOffset.Now.ToString("yyyy-dd-M--HH-mm-ss");
				string name = _customerName + "_" + _senderName + "_" + date + ".txt";
				string fullFilePath = Path.Combine(_directoryName, name);

				using (StreamWriter writer = File.CreateText(fullFilePath))
				{
					writer.Write(text);
				}

				throw new Exception("Unbekannte Postionen festgestellt");
			}

			catch (Exception e)
			{
				_log.Error(e);
			}
		}

		/// <summary>
		/// Splits every entry at CRLF, CR or LF into a new set, so {"A\nB", "B"} becomes {"A",
		/// "B"}. Empty lines between consecutive breaks collapse into a single empty entry.
		/// </summary>
		private HashSet<string> FilterMultipliLinesIneOneString(HashSet<string> unknownPositions)
		{
			var retval = new HashSet<string>();
			try
			{
				foreach (var item in unknownPositions)
				{
					string[] strlist = item.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
					foreach (var line in strlist)
					{
						retval.Add(line);
					}
				}
			}
			catch (Exception e)
			{
				_log.Error("Probleme beim Splitten eines Strings die Steuerzeichen für einen Zeilenumbruch verwenden");
				_log.Error(e);
			}
			return retval;
		}
	}
}
