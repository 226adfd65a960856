/*
 * Builds the formal tax-law validation rules, one for each invoice attribute that is checked. Each
 * rule gets a display name translated through the ITranslationService resolved from the Ninject
 * kernel. It also gets a result name of the form TAX_LAW_…_OK and a list of candidate field
 * internal names joined by a logical operator. The profile argument is not read, so every profile
 * receives the same eight rules in the same order.
 */
using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.IServices.Validation;

public class UstG14RuleFactory : DocumentValidationRuleFactory
{
    /// <summary>
    /// Priority and Category are set on the base type; Category holds the Formal translation key
    /// itself, not translated text.
    /// </summary>
    public UstG14RuleFactory()
    {
        Priority = 1;
        Category = TranslationKeys.Formal;
    }

    public override List<DocumentValidationRule> Create(Profile profile)
    {
        // Capacity 10 is only a sizing hint; eight rules are added below.
        var result = new List<DocumentValidationRule>(10);

        var translationService = Kernel.Instance.Get<ITranslationService>();

        var name = string.Empty;

        name = translationService.Translate(TranslationKeys.Steuersatz);
        var rule = new DocumentValidationRule(name, "TAX_LAW_TAXRATE_OK");
        // Ten candidate tax rate fields are listed and joined with Or, unlike the address rules
        // further down, which use And.
        rule.AddFieldToCheck("SteuerSatzUstg14")
            .AddFieldToCheck("Net3")
            .AddFieldToCheck("TaxRate")
            .AddFieldToCheck("TaxRate1")
            .AddFieldToCheck("TaxRate2")
            .AddFieldToCheck("TaxRate3")
            .AddFieldToCheck("TaxRateKey")
            .AddFieldToCheck("TaxRateKey1")
            .AddFieldToCheck("TaxRateKey2")
            .AddFieldToCheck("TaxRateKey3")
            .LogicalFieldOperator(LogicalOperator.Or);
        result.Add(rule);

        name = translationService.Translate(TranslationKeys.Steuerbetrag);
        rule = new DocumentValidationRule(name, "TAX_LAW_VAT_VALUE_OK");
        rule.AddFieldToCheck("SteuerBetragUstg14")
            .AddFieldToCheck("VAT")
            .AddFieldToCheck("VAT2")
            .AddFieldToCheck("13b_Suchfeld")
            .AddFieldToCheck("VAT3")
            .AddFieldToCheck("VatTotal")
            .LogicalFieldOperator(LogicalOperator.Or);

        result.Add(rule);


        name = translationService.Translate(TranslationKeys.Gesamtbetrag);
        rule = new DocumentValidationRule(name, "TAX_LAW_TOTAL_AMOUNT_OK");
        rule.AddFieldToCheck("Gross")
            .LogicalFieldOperator(LogicalOperator.Or);

        result.Add(rule);

        name = translationService.Translate(TranslationKeys.LeistungsOderZeitraum);
        rule = new DocumentValidationRule(name, "TAX_LAW_SERVICEDATE_OK");
        // No operator is set for the single ServiceDate field, so this rule keeps whatever default
        // DocumentValidationRule applies.
        rule.AddFieldToCheck("ServiceDate");

        result.Add(rule);

        name = translationService.Translate(TranslationKeys.Rechnungsnummer);
        rule = new DocumentValidationRule(name, "TAX_LAW_INVOICENO_OK");
        rule.AddFieldToCheck("InvoiceNumber")
            .LogicalFieldOperator(LogicalOperator.Or);

        result.Add(rule);

        name = translationService.Translate(TranslationKeys.Rechnungsdatum);
        rule = new DocumentValidationRule(name, "TAX_LAW_INVOICEDATE_OK");
        rule.AddFieldToCheck("InvoiceDate")
            .LogicalFieldOperator(LogicalOperator.Or);

        result.Add(rule);

        name = translationService.Translate(TranslationKeys.UmsatzIdOderSteuerNr);
        // The only rule created with the extra false argument; SalesTaxNo and TaxNo are joined
        // with Or.
        rule = new DocumentValidationRule(name, "TAX_LAW_VAT_OR_TAXNO_OK", false);
        rule.AddFieldToCheck("SalesTaxNo")
            .AddFieldToCheck("TaxNo")
            .LogicalFieldOperator(LogicalOperator.Or);
        result.Add(rule);

        name = translationService.Translate(TranslationKeys.Name_Anschrift_Unternehmen);

        rule = new DocumentValidationRule(name, "TAX_LAW_SENDER_OK");
        // The sender and receiver address rules join their four fields with And rather than Or.
        rule.AddFieldToCheck("BillCompany")
            .AddFieldToCheck("BillStreet")
            .AddFieldToCheck("BillCity")
            .AddFieldToCheck("BillZipCode")
            .LogicalFieldOperator(LogicalOperator.And);
        result.Add(rule);

        name = translationService.Translate(TranslationKeys.Name_Anschrift_Empfaenger);

        rule = new DocumentValidationRule(name, "TAX_LAW_RECEIVER_OK");
        rule.AddFieldToCheck("ReceiverCompany")
            .AddFieldToCheck("ReceiverStreet")
            .AddFieldToCheck("ReceiverZip")
            .AddFieldToCheck("ReceiverCity")
            .LogicalFieldOperator(LogicalOperator.And);
        result.Add(rule);

        // Rules come back in the order added: tax rate, tax amount, total, service date, invoice
        // number, invoice date, VAT id or tax number, sender, receiver.
        return result;
    }
}
