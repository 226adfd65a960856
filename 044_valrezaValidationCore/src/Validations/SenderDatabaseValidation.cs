/*
 * Checks sender data stored in a database against values recognised on a document and marks the
 * matches as safe by database. Validate first checks tax and VAT IDs through ValidateTaxId and
 * ValidateVatId, then collects every database bank entry (IBAN or bank account) that matches the
 * document, directly or, if the profile allows, crosswise. The outcome is written back into the
 * shared ValidationInputContainer: "True"/"False" flags, a bank data status and text, the matched
 * items and the validity of SenderNo. Each comparison goes through a small helper that rejects
 * null or empty input before running a type-specific exact comparer.
 */
using valreza.Learning.Domain.Validation;
using System.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.AF.Common.Comparer;
using System.Collections.Generic;

namespace valreza.Validation.Core.Validations
{
  public class SenderDatabaseValidation : NonAmountValidationBase
  {
    #region Construction

    public SenderDatabaseValidation ()
    {
      Name = "SenderDatabaseValidation";
    }

    #endregion

    /// <summary>
    /// No precondition is checked, so Validate is always allowed to run.
    /// </summary>
    protected override bool PreValidationCheck (ValidationInputContainer container)
    {
      return true;
    }

    /// <summary>
    /// Runs the full check for its side effects on the container; the boolean result of Validate is
    /// dropped here.
    /// </summary>
    public void ValidateFromCompletion (ValidationInputContainer container)
    {
      Validate(container);
    }

    protected override bool Validate (ValidationInputContainer container)
    {
      var profile = Config.Profile;
      // Both ID checks run before the bank data checks and already set validity on their own
      // fields when they match; their results are used again for the flags and for the SenderNo
      // decision.
      bool taxIdValidation = ValidateTaxId(container);
      bool vatIdValidation = ValidateVatId(container);
      var senderDataValidityList = new List<ValidationInputField<string>>();
      // Cross validation defaults to on when the profile has no value for this setting.
      bool useCrossValidation = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_USE_CROSSVALIDATION, true);
      // Status and text start as the NOK values with WrongByDefault validity, and switch to OK
      // only when at least one bank entry matches.
      string bankDataCheckText = TranslationKeys.BankDataCheckText_BANKDATA_NOK;
      container.BankDataCheckText.Validity = ValidityContainer.WrongByDefault;
      string bankDataCheckStatus = "BANKDATA_NOK";
      container.BankDataCheckStatus.Validity = ValidityContainer.WrongByDefault;
      // A list counts as usable only when it is non-null and has at least one entry; a null or
      // empty list turns off every check that needs it.
      bool senderIbanFromDocumentAreValid = container.IbansFromDocument != null && container.IbansFromDocument.Any();
      bool senderIbanFromDbAreValid = container.SenderIbansFromDatabase != null && container.SenderIbansFromDatabase.Any();
      if (senderIbanFromDocumentAreValid && senderIbanFromDbAreValid)
      {
        // Keeps each database IBAN that matches at least one document IBAN; a database IBAN is
        // added once here even if several document IBANs match it.
        var ibanFromDbFoundOnDocument = container.SenderIbansFromDatabase.Where(ibanFromDb => container.IbansFromDocument.Any(ibanFromDoc => CompareIban(ibanFromDb.Value, ibanFromDoc.Value))).ToList();
        senderDataValidityList.AddRange(ibanFromDbFoundOnDocument);
      }
      bool senderBankAccountFromDoucmentAreValid = container.BankAccountsFromDocument != null && container.BankAccountsFromDocument.Any();
      bool senderBankAccountsFromDbAreValid = container.SenderBankAccountsFromDatabase != null && container.SenderBankAccountsFromDatabase.Any();
      if (senderBankAccountFromDoucmentAreValid && senderBankAccountsFromDbAreValid)
      {
        var bankAccountsFromDbFoundOnDocument = container.SenderBankAccountsFromDatabase.Where(fromDb => container.BankAccountsFromDocument.Any(fromDoc => CompareBankAccount(fromDb.Value, fromDoc.Value))).ToList();
        senderDataValidityList.AddRange(bankAccountsFromDbFoundOnDocument);
      }
      // Cross checks compare database IBANs with document bank accounts and database bank accounts
      // with document IBANs. An entry matched both directly and crosswise is added to the list
      // twice.
      if (useCrossValidation && senderIbanFromDbAreValid && senderBankAccountFromDoucmentAreValid)
      {
        // The comparison uses CompareIban, so the IBAN comparer decides whether a document bank
        // account counts as the same value.
        var ibanFromDbWithBankAccountFromDocument = container.SenderIbansFromDatabase.Where(fromDb => container.BankAccountsFromDocument.Any(fromDoc => CompareIban(fromDb.Value, fromDoc.Value))).ToList();
        senderDataValidityList.AddRange(ibanFromDbWithBankAccountFromDocument);
      }
      if (useCrossValidation && senderBankAccountsFromDbAreValid && senderIbanFromDocumentAreValid)
      {
        var bankAccountFromDbWithIbanFromDocument = container.SenderBankAccountsFromDatabase.Where(fromDb => container.IbansFromDocument.Any(fromDoc => CompareBankAccount(fromDb.Value, fromDoc.Value))).ToList();
        senderDataValidityList.AddRange(bankAccountFromDbWithIbanFromDocument);
      }
      // The flags are stored as the strings "True" and "False", not as booleans.
      container.SenderTaxIdFromDbFoundOnDocument.Value = taxIdValidation ? "True" : "False";
      container.SenderVatIdFromDbFoundOnDocument.Value = vatIdValidation ? "True" : "False";
      container.SenderBankDataFromDbFoundOnDocument.Value = senderDataValidityList.Any() ? "True" : "False";
      if (senderDataValidityList.Any())
      {
        var senderDataValidity = ValidityContainer.SafeByDatabase;
        container.SenderBankDataFromDbFoundOnDocument.Validity = senderDataValidity;
        // Each matched database item is marked SafeByDatabase, gets Database as its recognition
        // source and is appended to SenderBankDataFoundOnDocument, so duplicates in the list stay
        // duplicates there.
        foreach (var item in senderDataValidityList)
        {
          item.Validity = senderDataValidity;
          item.RecognitionSource = RecognitionSource.Database;
          container.SenderBankDataFoundOnDocument.Add(item);
        }
        bankDataCheckStatus = "BANKDATA_OK";
        container.BankDataCheckStatus.Validity = senderDataValidity;
        bankDataCheckText = TranslationKeys.BankDataCheckText_BANKDATA_OK;
        container.BankDataCheckText.Validity = senderDataValidity;
      }
      container.BankDataCheckStatus.Value = bankDataCheckStatus;
      container.BankDataCheckText.Value = bankDataCheckText;
      // The setting defaults to DISABLED, so only an explicit ONLY_IBAN value lets a bank match
      // stand without a matching tax or VAT ID.
      bool ibanValidationOnly = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.DISABLED)
                .Equals(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_ONLY_IBAN);
      // With a SenderNo present, a bank match alone is not enough: for example, an IBAN match with
      // no tax or VAT match and the setting not ONLY_IBAN returns false.
      if (!container.SenderNo.IsEmpty)
      {
        if (senderDataValidityList.Any() && (vatIdValidation || taxIdValidation || ibanValidationOnly))
        {
          container.SenderNo.Validity = ValidityContainer.SafeByDatabase;
          return true;
        }
      }
      else
      {
        // Without a SenderNo, any bank data match is enough to mark SenderNo as safe and return
        // true.
        if (senderDataValidityList.Any())
        {
          container.SenderNo.Validity = ValidityContainer.SafeByDatabase;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Matches any document VAT ID against the sender's database VAT ID or tax ID; a null document
    /// list gives false, and a match marks the VAT flag and the database VAT ID as safe.
    /// </summary>
    private bool ValidateVatId (ValidationInputContainer container)
    {
      var vatIdValidation = container.VatIdsFromDocument != null && (
               container.VatIdsFromDocument.Any(c => CompareVatIds(c.Value, container.SenderVatIdFromDatabase.Value)) ||
               container.VatIdsFromDocument.Any(c => CompareVatIds(c.Value, container.SenderTaxIdFromDatabase.Value))
      );
      if (vatIdValidation)
      {
        container.SenderVatIdFromDbFoundOnDocument.Validity = ValidityContainer.SafeByDatabase;
        container.SenderVatIdFromDatabase.Validity = ValidityContainer.SafeByDatabase;
      }
      return vatIdValidation;
    }

    /// <summary>
    /// Mirrors ValidateVatId for tax IDs, also accepting the database VAT ID as a match, and uses
    /// the tax number comparer.
    /// </summary>
    private bool ValidateTaxId (ValidationInputContainer container)
    {
      var taxIdValidation = container.TaxIdsFromDocument != null && (
               container.TaxIdsFromDocument.Any(c => CompareTaxIds(c.Value, container.SenderTaxIdFromDatabase.Value)) ||
               container.TaxIdsFromDocument.Any(c => CompareTaxIds(c.Value, container.SenderVatIdFromDatabase.Value))
      );
      if (taxIdValidation)
      {
        container.SenderTaxIdFromDbFoundOnDocument.Validity = ValidityContainer.SafeByDatabase;
        container.SenderTaxIdFromDatabase.Validity = ValidityContainer.SafeByDatabase;
      }
      return taxIdValidation;
    }

    /// <summary>
    /// All four comparers share this shape: null or empty on either side gives false, and otherwise
    /// a match means CompareExact returned 0. A new comparer is made on each call.
    /// </summary>
    private bool CompareBankAccount (string referenceWord, string wordFromRecognition)
    {
      if (string.IsNullOrEmpty(referenceWord))
        return false;

      if (string.IsNullOrEmpty(wordFromRecognition))
        return false;

      var comparer = new BankdataComparer();
      bool hasSimilarWord = comparer.CompareExact(referenceWord, wordFromRecognition, true) == 0;
      return hasSimilarWord;
    }
    private bool CompareIban (string referenceWord, string wordFromRecognition)
    {
      if (string.IsNullOrEmpty(referenceWord))
        return false;

      if (string.IsNullOrEmpty(wordFromRecognition))
        return false;

      var comparer = new IbanComparer();
      bool hasSimilarWord = comparer.CompareExact(referenceWord, wordFromRecognition, true) == 0;
      return hasSimilarWord;
    }
    private bool CompareVatIds (string referenceWord, string wordFromRecognition)
    {
      if (string.IsNullOrEmpty(referenceWord))
        return false;

      if (string.IsNullOrEmpty(wordFromRecognition))
        return false;

      var comparer = new VatIdComparer();
      bool hasSimilarWord = comparer.CompareExact(referenceWord, wordFromRecognition, true) == 0;
      return hasSimilarWord;
    }
    private bool CompareTaxIds (string referenceWord, string wordFromRecognition)
    {
      if (string.IsNullOrEmpty(referenceWord))
        return false;

      if (string.IsNullOrEmpty(wordFromRecognition))
        return false;

      var comparer = new TaxNumberComparer();
      bool hasSimilarWord = comparer.CompareExact(referenceWord, wordFromRecognition, true) == 0;
      return hasSimilarWord;
    }

  }
}
