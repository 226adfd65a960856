/*
 * Builds the sender bank-data rule when the profile's sender database validation setting isn't
 * DISABLED; otherwise it returns an empty list. The rule's name is translated, and both its target
 * and its checked field are SenderBankDataFromDbFoundOnDocument. CreateRules keeps the rule only
 * if the document type has that field.
 */
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using TranslationKeys = valreza.Translation.TranslationKeys;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.IServices.Validation
{
    public class BankDataRuleFactory : DocumentValidationRuleFactory
    {
        public BankDataRuleFactory()
        {
            // Priority 2 places this factory after UncategorizedRuleFactory (999) in the
            // descending order CreateRules uses.
            Priority = 2;
            Category = TranslationKeys.Bankdaten;
        }

        public override List<DocumentValidationRule> Create(Profile profile)
        {
            var result = new List<DocumentValidationRule>();

            ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();

            {
                // A missing setting defaults to DISABLED, which yields no rule.
                string senderDBValidationType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.DISABLED);
                if (!senderDBValidationType.Equals(ProfileCustomSettingConstants.DISABLED))
                {
                    string senderBankLookupName = translationService.Translate(TranslationKeys.Rule_Bankdata_Sender);
                    string senderLookupFlagField = "SenderBankDataFromDbFoundOnDocument";
                    // The flag field name must match a doctype field's internal name exactly, or
                    // CreateRules drops the rule.
                    var validationRule = new DocumentValidationRule(senderBankLookupName, senderLookupFlagField, true);
                    validationRule.AddFieldToCheck("SenderBankDataFromDbFoundOnDocument");
                    result.Add(validationRule);
                }
            }

            return result;
        }
    }
}
