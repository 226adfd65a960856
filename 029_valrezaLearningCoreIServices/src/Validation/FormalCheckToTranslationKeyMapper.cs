/*
 * Maps the internal names of formal-check result fields to the translation keys of the invoice
 * attributes they report on. Two naming families share the table: FormalCheck…ExistsStatus and
 * …ExistsText, and TAX_LAW_…_OK and …_TEXT. Every status or OK name has a text sibling that points
 * to the same key, so the 36 entries cover nine attributes. The TAX_LAW_…_OK names match the
 * result names UstG14RuleFactory gives its rules. Each maps to the same translation key that
 * factory translates for that rule's display name.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.IServices.Validation;

public class FormalCheckToTranslationKeyMapper
{
    /// <summary>
    /// Built once per process and shared by all instances. Keys use the default case-sensitive
    /// comparer, so "TAX_LAW_TAXRATE_OK" and "FormalCheckTaxRateExistsText" both resolve to
    /// Steuersatz, but "tax_law_taxrate_ok" matches nothing. A duplicate key would make the
    /// initializer throw when the type is first used.
    /// </summary>
    private static readonly Dictionary<string, string> _formalCheckFieldsInternalNames =
        new()
        {
            {
                "FormalCheckSenderExistsStatus"
                ,
                Translation.TranslationKeys.Name_Anschrift_Unternehmen
            },
            {"FormalCheckSenderExistsText", Translation.TranslationKeys.Name_Anschrift_Unternehmen},
            {
                "FormalCheckReceiverExistsStatus"
                ,
                Translation.TranslationKeys.Name_Anschrift_Empfaenger
            },
            {"FormalCheckReceiverExistsText", Translation.TranslationKeys.Name_Anschrift_Empfaenger},
            {"FormalCheckInvoiceNumberExistsStatus", Translation.TranslationKeys.Rechnungsnummer},
            {"FormalCheckInvoiceNumberExistsText", Translation.TranslationKeys.Rechnungsnummer},
            {"FormalCheckInvoiceDateExistsStatus", Translation.TranslationKeys.Rechnungsdatum},
            {"FormalCheckInvoiceDateExistsText", Translation.TranslationKeys.Rechnungsdatum},
            {"FormalCheckGrossTotalExistsStatus", Translation.TranslationKeys.Gesamtbetrag},
            {"FormalCheckGrossTotalExistsText", Translation.TranslationKeys.Gesamtbetrag},
            {"FormalCheckServiceDateExistsStatus", Translation.TranslationKeys.LeistungsOderZeitraum},
            {"FormalCheckServiceDateExistsText", Translation.TranslationKeys.LeistungsOderZeitraum},
            {"FormalCheckTaxRateExistsStatus", Translation.TranslationKeys.Steuersatz},
            {"FormalCheckTaxRateExistsText", Translation.TranslationKeys.Steuersatz},
            {"FormalCheckTaxValueExistsStatus", Translation.TranslationKeys.Steuerbetrag},
            {"FormalCheckTaxValueExistsText", Translation.TranslationKeys.Steuerbetrag},
            {"FormalCheckVatIdOrTaxNoExistsStatus", Translation.TranslationKeys.UmsatzIdOderSteuerNr},
            {"FormalCheckVatIdOrTaxNoExistsText", Translation.TranslationKeys.UmsatzIdOderSteuerNr},
            {"TAX_LAW_SENDER_OK", Translation.TranslationKeys.Name_Anschrift_Unternehmen},
            {"TAX_LAW_SENDER_TEXT", Translation.TranslationKeys.Name_Anschrift_Unternehmen},
            {"TAX_LAW_RECEIVER_OK", Translation.TranslationKeys.Name_Anschrift_Empfaenger},
            {"TAX_LAW_RECEIVER_TEXT", Translation.TranslationKeys.Name_Anschrift_Empfaenger},
            {"TAX_LAW_INVOICENO_OK", Translation.TranslationKeys.Rechnungsnummer},
            {"TAX_LAW_INVOICENO_TEXT", Translation.TranslationKeys.Rechnungsnummer},
            {"TAX_LAW_INVOICEDATE_OK", Translation.TranslationKeys.Rechnungsdatum},
            {"TAX_LAW_INVOICEDATE_TEXT", Translation.TranslationKeys.Rechnungsdatum},
            {"TAX_LAW_TOTAL_AMOUNT_OK", Translation.TranslationKeys.Gesamtbetrag},
            {"TAX_LAW_TOTAL_AMOUNT_TEXT", Translation.TranslationKeys.Gesamtbetrag},
            {"TAX_LAW_SERVICEDATE_OK", Translation.TranslationKeys.LeistungsOderZeitraum},
            {"TAX_LAW_SERVICEDATE_TEXT", Translation.TranslationKeys.LeistungsOderZeitraum},
            {"TAX_LAW_TAXRATE_OK", Translation.TranslationKeys.Steuersatz},
            {"TAX_LAW_TAXRATE_TEXT", Translation.TranslationKeys.Steuersatz},
            {"TAX_LAW_VAT_VALUE_OK", Translation.TranslationKeys.Steuerbetrag},
            {"TAX_LAW_VAT_VALUE_TEXT", Translation.TranslationKeys.Steuerbetrag},
            {"TAX_LAW_VAT_OR_TAXNO_OK", Translation.TranslationKeys.UmsatzIdOderSteuerNr},
            {"TAX_LAW_VAT_OR_TAXNO_TEXT", Translation.TranslationKeys.UmsatzIdOderSteuerNr}
        };

    /// <summary>
    /// Returns the shared static dictionary itself, not a copy, so an entry that one caller adds or
    /// removes changes the mapping for every later caller.
    /// </summary>
    public Dictionary<string, string> GetMapping()
    {
        return _formalCheckFieldsInternalNames;
    }
}
