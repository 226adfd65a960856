using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Workflow.Core;

namespace valreza.CaptureIntelligence.Services.CustomSettings.Conditions
{
    /// <summary>
    /// Base of the "invoice data complete" conditions: sender, doctype, invoice number, invoice
    /// date and the amounts (gross, net, tax) must be recognised; the subclasses set the flags.
    /// </summary>
    public abstract class InvoiceDataCompleteFromTrainingBase : DarkProcessingBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(InvoiceDataCompleteFromTrainingBase));

        /// <summary>
        /// When set, gross, net and tax only need to be filled, not add up.
        /// </summary>
        protected bool IgnoreNetAndTaxCheck { get; set; }

        /// <summary>
        /// Every check runs, so each failing reason is logged; the results are combined with AND.
        /// </summary>
        public override bool CheckCondition(DocumentContainer container, CustomSettingCondition settings, InternalCustomSettingsResult internalResult)
        {
            try
            {
                DocumentContainer = container;

                var result = ValidateDoctype(out Doctype doctype, out ValidityContainer _);
                if (!ValidateSender())
                {
                    WriteLog("Fehler in der Absender Validierung", "Error");
                    result = false;
                }
                if (!ValidateDocumentNumber("InvoiceNumber"))
                {
                    WriteLog("Fehler in der Rechnungsnummern Validierung", "Error");
                    result = false;
                }
                if (!CheckDocumentDate("InvoiceDate"))
                {
                    WriteLog("Fehler in der Rechnungsdatums Validierung", "Error");
                    result = false;
                }
                if (!ValidateAmounts(doctype))
                {
                    WriteLog("Fehler in der Betragsvalidierung", "Error");
                    result = false;
                }

                WriteLog(result ? "Die Rechnungsdaten sind komplett." : "Dokument konnte nicht vollständig validiert werden, da nicht alle Bedingungen erfüllt sind.", result ? "Success" : "Error");
                return result;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Gross, net and tax must be filled; unless IgnoreNetAndTaxCheck is set, net plus tax
        /// must give the gross amount.
        /// </summary>
        protected virtual bool ValidateAmounts(Doctype recognizedDoctype)
        {
            var checkSource = !IgnoreRecognitionSource;
            if (!IsAnyTextFilled(AmountsMustBeSafe, checkSource, "Gross"))
                return false;
            if (!IsAnyTextFilled(AmountsMustBeSafe, checkSource, "NetTotal", "Net", "Net2", "Net3"))
                return false;
            if (IgnoreNetAndTaxCheck)
                return true;
            if (!IsAnyTextFilled(AmountsMustBeSafe, checkSource, "VatTotal", "VAT", "VAT2", "VAT3"))
                return false;

            var gross = GetFieldValue("Gross");
            var net = GetFieldValue("NetTotal") ?? Sum("Net", "Net2", "Net3");
            var vat = GetFieldValue("VatTotal") ?? Sum("VAT", "VAT2", "VAT3");
            return gross.HasValue && net.HasValue && vat.HasValue && Math.Abs(gross.Value - (net.Value + vat.Value)) < 0.01m;
        }

        private decimal? Sum(params string[] internalNames)
        {
            decimal? sum = null;
            foreach (var name in internalNames)
            {
                var value = GetFieldValue(name);
                if (value.HasValue)
                    sum = (sum ?? 0) + value.Value;
            }
            return sum;
        }
    }
}
