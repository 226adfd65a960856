/*
 * Writes a transaction container as a plain-text report, either into a file in a given directory
 * or into a string. Both public methods reject a null container and then hand a TextWriter to
 * WriteToStream, so the file and the string get the same text. WriteToStream gets the translation
 * service and the field service from the IoC kernel on each call. It writes these sections in
 * order: general data, header fields, validations, four workflow steps and posting lines. Labels
 * are either translations or the display names of field definitions looked up by internal name.
 */
using System;
using System.IO;
using System.Text;
using Ninject;
using valreza.AF.Common;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Learning.Data.Cache;
using valreza.Translation.Service;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    /// <summary>
    /// Dummy-Klasse, die Exporte als .dia3-Datei bzw. als Text ausgibt
    /// </summary>
    public class Dia3DummyFileExporter
	{
        /// <summary>
        /// The file is named after the container's barcode plus ".dia3" and placed in
        /// directoryName. A StreamWriter opened on a path creates the file or overwrites an
        /// existing file of the same name.
        /// </summary>
        public void ExportAsJalretorFileDummy(string directoryName, Profile profile, JalretorTransactionContainer jalretorTransactionContainer)
        {
            if (jalretorTransactionContainer == null)
            {
                // The check runs before the path is built or a writer is opened, so a null
                // container never leaves an empty file behind.
                throw new ArgumentNullException("jalretorTransactionContainer");
            }

            var fileFullName = Path.Combine(directoryName, jalretorTransactionContainer.Barcode + ".dia3");

            // Disposing the writer flushes its buffered text and closes the file, also when
            // WriteToStream throws. In that case the file keeps whatever was written up to the
            // failure.
            using (var sw = new StreamWriter(fileFullName))
            {
                WriteToStream(profile, jalretorTransactionContainer, sw);
            }
        }

        /// <summary>
        /// Produces the same report as ExportAsJalretorFileDummy, but in memory.
        /// </summary>
        public string ExportAsJalretorStringDummy(Profile profile, JalretorTransactionContainer jalretorTransactionContainer)
        {
            if (jalretorTransactionContainer == null)
            {
                throw new ArgumentNullException("jalretorTransactionContainer");
            }

            var sb = new StringBuilder();
            // Disposing the StringWriter does not clear the StringBuilder, so sb still holds the
            // full report when it is read after the using block.
            using (var sw = new StringWriter(sb))
            {
                WriteToStream(profile, jalretorTransactionContainer, sw);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fills the writer with the report sections in a fixed order. Only the four workflow
        /// TimeLimit lookups are checked for null. Every other label reads DisplayName straight
        /// from the lookup result, so those field definitions must exist in the field service.
        /// </summary>
        private void WriteToStream(Profile profile, JalretorTransactionContainer jalretorTransactionContainer, TextWriter sw)
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            
            #region Kopfdaten

            // The general block holds archive id, company and barcode, then Ref and then Origin,
            // each followed by a blank line.
            sw.WriteLine(translationService.Translate(TranslationKeys.Allgemein) + ": ");
            sw.WriteLine("ArchiveId: {0}", jalretorTransactionContainer.ArchiveId);
            sw.WriteLine(translationService.Translate(TranslationKeys.Firma) + "/Mandant: {0}", jalretorTransactionContainer.CompanyId);
            sw.WriteLine("Barcode: {0}", jalretorTransactionContainer.Barcode);
            sw.WriteLine();

            sw.WriteLine("Geschaeftskennzeichen|Ref: {0}", jalretorTransactionContainer.Ref);
            sw.WriteLine();

            sw.WriteLine("Herkunft|Origin: {0}", jalretorTransactionContainer.Origin);
            sw.WriteLine();

            sw.WriteLine("#Kopfdaten: ");
            // Each header label is the display name of the field definition, and each value is
            // written with its default string form through the {0} placeholder.
            var field = fieldService.GetFieldByInternalName("TransactionType");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.BelegArt);

            field = fieldService.GetFieldByInternalName("CurrencyUnit");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.Currency);

            field = fieldService.GetFieldByInternalName("InvoiceNumber");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.Belegnummer);

            field = fieldService.GetFieldByInternalName("InvoiceDate");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.Belegdatum);

            field = fieldService.GetFieldByInternalName("AccountingPeriod");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.Buchungsperiode);

            // The ten additional fields are written only when they are not null, empty or
            // whitespace. A blank field leaves no line at all rather than an empty value. Their
            // labels are the fixed property names, not translated display names.
            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField1))
            {
                sw.WriteLine("OIDataAdditionalField1: {0}", jalretorTransactionContainer.OIDataAdditionalField1);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField2))
            {
                sw.WriteLine("OIDataAdditionalField2: {0}", jalretorTransactionContainer.OIDataAdditionalField2);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField3))
            {
                sw.WriteLine("OIDataAdditionalField3: {0}", jalretorTransactionContainer.OIDataAdditionalField3);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField4))
            {
                sw.WriteLine("OIDataAdditionalField4: {0}", jalretorTransactionContainer.OIDataAdditionalField4);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField5))
            {
                sw.WriteLine("OIDataAdditionalField5: {0}", jalretorTransactionContainer.OIDataAdditionalField5);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField6))
            {
                sw.WriteLine("OIDataAdditionalField6: {0}", jalretorTransactionContainer.OIDataAdditionalField6);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField7))
            {
                sw.WriteLine("OIDataAdditionalField7: {0}", jalretorTransactionContainer.OIDataAdditionalField7);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField8))
            {
                sw.WriteLine("OIDataAdditionalField8: {0}", jalretorTransactionContainer.OIDataAdditionalField8);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField9))
            {
                sw.WriteLine("OIDataAdditionalField9: {0}", jalretorTransactionContainer.OIDataAdditionalField9);
            }

            if (!string.IsNullOrWhiteSpace(jalretorTransactionContainer.OIDataAdditionalField10))
            {
                sw.WriteLine("OIDataAdditionalField10: {0}", jalretorTransactionContainer.OIDataAdditionalField10);
            }
            // This blank line closes the header block whether or not any additional fields were
            // written.
            sw.WriteLine();
            #endregion

            #region Validierungen

            // The validation block writes a status line and a text line for each check, in this
            // order: formal check, order-number check, delivery check. The order and delivery
            // status lines use ":" without a following space.
            string translation = translationService.Translate(TranslationKeys.Validierung);
            sw.WriteLine(translation + ": ");

            field = fieldService.GetFieldByInternalName("FormalCheckStatus");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.FormalCheckSuccessful);
            field = fieldService.GetFieldByInternalName("FormalCheckText");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.FormalCheckText);

            field = fieldService.GetFieldByInternalName("OrderCheckStatus");
            sw.WriteLine(field.DisplayName + ":{0}", jalretorTransactionContainer.OrderNoCheckSuccessful);
            field = fieldService.GetFieldByInternalName("OrderCheckText");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.OrderNoCheckText);

            field = fieldService.GetFieldByInternalName("DeliveryCheckStatus");
            sw.WriteLine(field.DisplayName + ":{0}", jalretorTransactionContainer.DeliveryCheckSuccessful);
            field = fieldService.GetFieldByInternalName("DeliveryCheckText");
            sw.WriteLine(field.DisplayName + ": {0}", jalretorTransactionContainer.DeliveryCheckText);
            sw.WriteLine();

            #endregion

            #region Workflow

            sw.WriteLine("#Workflow: ");

            // The same pattern repeats for workflow steps 1 to 4: user, comment and state are
            // always written. The deadline line appears only when the profile's field service
            // knows the matching TimeLimit field.
            var step1 = jalretorTransactionContainer.WorkflowSteps.GetOrCreate(1);
            field = fieldService.GetFieldByInternalName("WorkflowStep1User");
            sw.WriteLine(field.DisplayName + ": {0}", step1.User);

            field = fieldService.GetFieldByInternalName("WorkflowStep1Comment");
            sw.WriteLine(field.DisplayName + ": {0}", step1.Comment);

            field = fieldService.GetFieldByInternalName("WorkflowStep1State");
            sw.WriteLine(field.DisplayName + ": {0}", step1.State);

            field = fieldService.GetFieldByInternalName("WorkflowStep1TimeLimit");
            // When WorkflowStep1TimeLimit has no field definition, the deadline line for step 1 is
            // skipped instead of failing.
            if (field != null)
                sw.WriteLine(field.DisplayName + ": {0}", step1.Deadline);

            var step2 = jalretorTransactionContainer.WorkflowSteps.GetOrCreate(2);
            field = fieldService.GetFieldByInternalName("WorkflowStep2User");
            sw.WriteLine(field.DisplayName + ": {0}", step2.User);
            field = fieldService.GetFieldByInternalName("WorkflowStep2Comment");
            sw.WriteLine(field.DisplayName + ": {0}", step2.Comment);

            field = fieldService.GetFieldByInternalName("WorkflowStep2State");
            sw.WriteLine(field.DisplayName + ": {0}", step2.State);

            field = fieldService.GetFieldByInternalName("WorkflowStep2TimeLimit");
            if (field != null)
                sw.WriteLine(field.DisplayName + ": {0}", step2.Deadline);

            var step3 = jalretorTransactionContainer.WorkflowSteps.GetOrCreate(3);
            field = fieldService.GetFieldByInternalName("WorkflowStep3User");
            sw.WriteLine(field.DisplayName + ": {0}", step3.User);
            field = fieldService.GetFieldByInternalName("WorkflowStep3Comment");
            sw.WriteLine(field.DisplayName + ": {0}", step3.Comment);

            field = fieldService.GetFieldByInternalName("WorkflowStep3State");
            sw.WriteLine(field.DisplayName + ": {0}", step3.State);

            field = fieldService.GetFieldByInternalName("WorkflowStep3TimeLimit");
            if (field != null)
                sw.WriteLine(field.DisplayName + ": {0}", step3.Deadline);

            var step4 = jalretorTransactionContainer.WorkflowSteps.GetOrCreate(4);
            field = fieldService.GetFieldByInternalName("WorkflowStep4User");
            sw.WriteLine(field.DisplayName + ": {0}", step4.User);
            field = fieldService.GetFieldByInternalName("WorkflowStep4Comment");
            sw.WriteLine(field.DisplayName + ": {0}", step4.Comment);

            field = fieldService.GetFieldByInternalName("WorkflowStep4State");
            sw.WriteLine(field.DisplayName + ": {0}", step4.State);

            field = fieldService.GetFieldByInternalName("WorkflowStep4TimeLimit");
            if (field != null)
                sw.WriteLine(field.DisplayName + ": {0}", step4.Deadline);
            sw.WriteLine();
            #endregion

            #region Buchungssätze

            // The posting header is the translated heading prefixed with "#", matching the
            // "#Kopfdaten" and "#Workflow" markers above.
            string translation1 = translationService.Translate(TranslationKeys.Buchungssaetze);
            sw.WriteLine("#" + translation1 + ": ");

            // Account, cost centre and posting-text column titles come from field display names,
            // while tax code, amount and debit/credit come from translation keys.
            var KontoColumn = fieldService.GetFieldByInternalName("PostingAccount").DisplayName;

            var SteuerCodeColumn = translationService.Translate(TranslationKeys.SteuerCode);

            var BetragColumn = translationService.Translate(TranslationKeys.Betrag);

            var SollHabenColumn = translationService.Translate(TranslationKeys.SollHaben);

            var KostenstelleColumn = fieldService.GetFieldByInternalName("CostCentre").DisplayName;

            var BuchungstextColumn = fieldService.GetFieldByInternalName("PostingText").DisplayName;

            // The header uses extra spaces after the amount and debit/credit titles to line up
            // roughly with the padded row columns below.
            var resultHeader = string.Format("{0} |{1}|{2}   |{3}   |{4}|{5}",
                KontoColumn, SteuerCodeColumn, BetragColumn, SollHabenColumn, KostenstelleColumn, BuchungstextColumn);

            sw.WriteLine(resultHeader);

            // Each posting in Kontierungen becomes one or more rows in the same column layout. In
            // the row format, {0,6} right-aligns the account in six characters, so account "4400"
            // is written as "  4400". Longer values are not cut off and push the later columns to
            // the right.
            foreach (var value in jalretorTransactionContainer.Kontierungen)
            {
                // A SachkontoBuchung writes one row per cost-accounting entry, repeating the
                // account and posting text and taking tax code, amount, debit/credit and cost
                // centre from the entry. With no entries, that posting writes no row at all.
                if (value is SachkontoBuchung)
                {
                    SachkontoBuchung sachkontoBuchung = value as SachkontoBuchung;
                    foreach (var kos in sachkontoBuchung.Kostenrechnungsdaten)
                    {
                        sw.WriteLine("{0,6}|{1,10}|{2,9}|{3,6}|{4,12}|{5}",
                            value.Konto, kos.SteuerCode, AdjustAmount(kos.Amount), kos.CreditOrDebit, kos.CostCentreNo, value.Buchungstext);
                    }
                }
                else
                {
                    // Any other posting writes one row from its own tax code, amount and
                    // debit/credit. Its cost-centre column is filled with twelve spaces so the
                    // posting text stays in the last column.
                    sw.WriteLine("{0,6}|{1,10}|{2,9}|{3,6}|            |{4}",
                        value.Konto, value.SteuerCode, AdjustAmount(value.Amount), value.CreditOrDebit, value.Buchungstext);
                }
            }

            #endregion
        }


        /// <summary>
        /// A null amount is written as "0.00". Otherwise the "0.00" format gives two decimal
        /// places, so 1234.5 becomes "1234.50" with no group separator. The decimal separator
        /// follows the current culture, so a German culture writes "1234,50".
        /// </summary>
        private string AdjustAmount(decimal? amount)
        {
            if (amount.HasValue)
                return amount.Value.ToString("0.00");
            return "0.00";
        }
    }
}
