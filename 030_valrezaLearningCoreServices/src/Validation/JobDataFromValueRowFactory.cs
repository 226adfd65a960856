/*
 * Builds job header, job position and job reference objects from a recognised value row by reading
 * named columns and copying them into typed properties. All three factory methods have the same
 * shape: a null row gives null, and otherwise a new object is built around the row and then filled
 * field by field. The filling runs inside one try block, so a failure on any column is logged
 * through the shared static logger. The partly filled object is still returned, and every later
 * property keeps what the constructor set. Apart from that logger the methods share no state and
 * can be called in any order.
 */
using System;

using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Validation.FactualCheck;

namespace valreza.Learning.Core.Services.Validation {
    /// <summary>
    /// A stateless factory; all data produced by a call lives in the object that call returns.
    /// </summary>
    public class JobDataFromValueRowFactory : IJobDataFromValueRowFactory {
        /// <summary>
        /// Maps one job header row. The row is passed to the JobData constructor before any column
        /// is read, so the result stays tied to its source even if reading fails.
        /// </summary>
        public JobData CreateJobDataFromValueRow(IValueRow valueRow) {
            // A null row gives null rather than an empty JobData, so callers must check the
            // result.
            if (valueRow != null) {
                JobData resultJobData = new JobData(valueRow);
                try {
                    // Column names are passed as literal strings, so renaming a row column needs
                    // the same change here.
                    resultJobData.JobNumber = valueRow.TryGetRowData<string>("Auftragsnummer");
                    resultJobData.MainJobNumber1 = valueRow.TryGetRowData<string>("Hauptauftragsnummer 1");
                    resultJobData.MainJobNumber2 = valueRow.TryGetRowData<string>("Hauptauftragsnummer 2");
                    resultJobData.MainJobNumber3 = valueRow.TryGetRowData<string>("Hauptauftragsnummer 3");
                    // Two column names are given for the client number, the same pair the position
                    // method uses, so header and positions read the client from the same columns.
                    resultJobData.MandantNo = valueRow.TryGetRowData<string>("CompanyOrganizationalUnit3", "Mandant");
                    resultJobData.SenderNumber = valueRow.TryGetRowData<string>("Absender");
                    resultJobData.SenderNumber2 = valueRow.TryGetRowData<string>("Absender2");
                    resultJobData.CurrencyCode = valueRow.TryGetRowData<string>("WKZ");
                    resultJobData.TotalAmountNet = valueRow.TryGetRowData<decimal?>("Gesamt Netto");
                    resultJobData.NetTotalWeight = valueRow.TryGetRowData<decimal?>("Gesamtgewicht Netto");
                    // The lock note is read as text and converted by BooleanConverter, not by the
                    // nullable parser that the order factory uses.
                    resultJobData.IsLocked = BooleanConverter.ToBoolean(valueRow.TryGetRowData<string>("Sperrvermerk"));
                    resultJobData.LeistungVon = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Start)");
                    resultJobData.LeistungBis = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Ende)");
                    resultJobData.CommercialTerm = valueRow.TryGetRowData<string>("Handelsklausel");
                    // Workflow users are read with several column names each; only step 1 also
                    // lists the generic contact person column.
                    resultJobData.WorkflowStep1User = valueRow.TryGetRowData<string>(
                        "Workflowschritt 1 Benutzer", "Workflowschritt 1 Benutzer", "Ansprechpartner1", "Ansprechpartner");
                    resultJobData.WorkflowStep2User = valueRow.TryGetRowData<string>(
                        "Workflowschritt 2 Benutzer", "Workflowschritt 2 Benutzer", "Ansprechpartner2");
                    resultJobData.WorkflowStep3User = valueRow.TryGetRowData<string>(
                        "Workflowschritt 3 Benutzer", "Workflowschritt 3 Benutzer", "Ansprechpartner3");
                }
                catch (Exception ex) {
                    // Any exception ends the mapping early and is only logged, so the caller gets
                    // a partly filled object and no error signal.
                    _log.Error(ex);
                }

                return resultJobData;
            }

            return null;
        }

        /// <summary>
        /// Maps one job position row with the same null handling and try-and-log shape as the
        /// header method; most columns here are also given a second, English-style name.
        /// </summary>
        public JobPositionData CreateJobPositionDataFromValueRow(IValueRow valueRow) {
            if (valueRow != null) {
                JobPositionData resultJobPositionData = new JobPositionData(valueRow);
                try {
                    resultJobPositionData.JobPositionId = valueRow.TryGetRowData<string>("Eindeutige Auftragspositionsnummer");
                    resultJobPositionData.JobPositionNumber = valueRow.TryGetRowData<string>("Auftragspositionsnummer", "Positionsnummer");
                    resultJobPositionData.JobNumber = valueRow.TryGetRowData<string>("Auftragsnummer", "JobNumber");
                    resultJobPositionData.MandantNo = valueRow.TryGetRowData<string>("CompanyOrganizationalUnit3", "Mandant");
                    resultJobPositionData.SenderNumber = valueRow.TryGetRowData<string>("Absender", "SupplierRefId");
                    resultJobPositionData.SenderNumber2 = valueRow.TryGetRowData<string>("Absender2", "SenderNumber2");
                    resultJobPositionData.Servicecode = valueRow.TryGetRowData<string>("Leistungscode");
                    resultJobPositionData.Servicedescription = valueRow.TryGetRowData<string>("Leistungsbezeichnung");
                    resultJobPositionData.Quantity = valueRow.TryGetRowData<decimal?>("Menge", "Quantity");
                    resultJobPositionData.CurrencyCode = valueRow.TryGetRowData<string>("WKZ", "CurrencyUnit");
                    resultJobPositionData.UnitPrice = valueRow.TryGetRowData<decimal?>("Einzelpreis Netto");
                    resultJobPositionData.TotalPriceNet = valueRow.TryGetRowData<decimal?>("Gesamtpreis Netto");
                    resultJobPositionData.TotalAmountGross = valueRow.TryGetRowData<decimal?>("Gesamtpreis Brutto");
                    // Gross falls back to net when it is missing or zero, so gross null and net
                    // 120.50 gives gross 120.50. Net must therefore be read before this check.
                    if (resultJobPositionData.TotalAmountGross == null || resultJobPositionData.TotalAmountGross == 0) {
                        resultJobPositionData.TotalAmountGross = resultJobPositionData.TotalPriceNet;
                    }

                    resultJobPositionData.IsLocked = BooleanConverter.ToBoolean(valueRow.TryGetRowData<string>("Sperrvermerk"));
                    resultJobPositionData.LeistungVon = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Start)");
                    resultJobPositionData.LeistungBis = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Ende)");
                    resultJobPositionData.TaxRateKey = valueRow.TryGetRowData<string>("Steuerschlüssel", "TaxRateKey");
                    resultJobPositionData.PostingAccount = valueRow.TryGetRowData<string>("Sachkonto", "PostingAccount");
                    resultJobPositionData.CostCentre = valueRow.TryGetRowData<string>("Kostenstelle", "CostCentre");
                    resultJobPositionData.CostObject = valueRow.TryGetRowData<string>("Kostentraeger", "CostObject");
                    resultJobPositionData.Project = valueRow.TryGetRowData<string>("Projekt", "Project");
                    resultJobPositionData.PostingText = valueRow.TryGetRowData<string>("Buchungstext", "PostingText");
                    // Accounting attributes and user-defined fields are turned into empty strings
                    // when absent, so after a complete mapping they are never null, while the
                    // other text fields may stay null.
                    resultJobPositionData.AccountingAttribute1 = valueRow.TryGetRowData<string>("AccountingAttribute1") ?? "";
                    resultJobPositionData.AccountingAttribute2 = valueRow.TryGetRowData<string>("AccountingAttribute2") ?? "";
                    resultJobPositionData.AccountingAttribute3 = valueRow.TryGetRowData<string>("AccountingAttribute3") ?? "";
                    // The user-defined column names for slots 1 to 5 come from
                    // InternalNameValueListColumnMapper instead of being written out here.
                    resultJobPositionData.UserDefined1 = valueRow.TryGetRowData<string>(
                                                             InternalNameValueListColumnMapper.GetBenutzerdefiniert(
                                                                 1)) ?? "";
                    resultJobPositionData.UserDefined2 = valueRow.TryGetRowData<string>(
                                                             InternalNameValueListColumnMapper.GetBenutzerdefiniert(
                                                                 2)) ?? "";
                    resultJobPositionData.UserDefined3 = valueRow.TryGetRowData<string>(
                                                             InternalNameValueListColumnMapper.GetBenutzerdefiniert(
                                                                 3)) ?? "";
                    resultJobPositionData.UserDefined4 = valueRow.TryGetRowData<string>(
                                                             InternalNameValueListColumnMapper.GetBenutzerdefiniert(
                                                                 4)) ?? "";
                    resultJobPositionData.UserDefined5 = valueRow.TryGetRowData<string>(
                                                             InternalNameValueListColumnMapper.GetBenutzerdefiniert(
                                                                 5)) ?? "";
                }
                catch (Exception ex) {
                    _log.Error(ex);
                }

                return resultJobPositionData;
            }

            return null;
        }

        /// <summary>
        /// Builds reference data for a job. Unlike the other two methods, it reads the client
        /// number from the Mandant column alone.
        /// </summary>
        public JobReferenceData CreateJobReferenceData(IValueRow valueRow) {
            if (valueRow != null) {
                JobReferenceData resultData = new JobReferenceData(valueRow);
                try {
                    resultData.Transporthilfsmittelnummer = valueRow.TryGetRowData<string>("Transporthilfsmittelnummer");
                    resultData.JobNumber = valueRow.TryGetRowData<string>("Auftragsnummer");
                    resultData.MandantNo = valueRow.TryGetRowData<string>("Mandant");
                    resultData.SenderNumber = valueRow.TryGetRowData<string>("Absender");
                    resultData.SenderNumber2 = valueRow.TryGetRowData<string>("Absender2");
                    resultData.LeistungVon = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Start)");
                    resultData.LeistungBis = valueRow.TryGetRowData<DateTime?>("Leistungsdatum (Ende)");
                    resultData.KonnosementsnummerIntern = valueRow.TryGetRowData<string>("Konnosementsnummer Intern");
                    // The row is stored in ValueRow only after all the columns are read, so if an
                    // earlier read throws, this assignment is skipped.
                    resultData.ValueRow = valueRow;
                }
                catch (Exception ex) {
                    _log.Error(ex);
                }

                return resultData;
            }

            return null;
        }
        /// <summary>
        /// Shared by all three methods; being static and readonly, it is created once for the type.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(JobDataFromValueRowFactory));
    }
}
