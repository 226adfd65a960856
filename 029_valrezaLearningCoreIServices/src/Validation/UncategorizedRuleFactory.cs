/*
 * Builds the receiver VAT-id lookup rule when the profile's receiver VAT-id validation setting
 * isn't DISABLED; otherwise it returns an empty list. The rule's name is translated, and both its
 * target and its checked field are ReceiverVatIdFromDbFoundOnDocument. CreateRules files it under
 * the Weitere category.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using TranslationKeys = valreza.Translation.TranslationKeys;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Profiles;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.IServices.Validation
{
    public class UncategorizedRuleFactory : DocumentValidationRuleFactory
    {
        public UncategorizedRuleFactory()
        {
            // Priority 999 is the highest set by the two factories shown here, so CreateRules runs
            // this one before the bank-data factory.
            Priority = 999;
            Category = TranslationKeys.Weitere;
        }

        public override List<DocumentValidationRule> Create(Profile profile)
        {
            var result = new List<DocumentValidationRule>();

            ITranslationService translationService = Kernel.Instance.Get<ITranslationService>();

            {
                // A missing setting defaults to DISABLED, which yields no rule.
                // RuleCheckHelper.CreateRules checks the same setting before adding this factory.
                string receiverVatIdLookupValidationType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECEIVER_DATABASE_VALIDATION_TYPE_VATID, ProfileCustomSettingConstants.DISABLED);
                if (!receiverVatIdLookupValidationType.Equals(ProfileCustomSettingConstants.DISABLED))
                {
                    string receiverVatIdLookupName = translationService.Translate(TranslationKeys.Rule_Uncategorized_ReceiverVatId_Name);
                    string receiverVatIdLookupFlagField = "ReceiverVatIdFromDbFoundOnDocument";
                    // The flag field name must match a doctype field's internal name exactly, or
                    // CreateRules drops the rule.
                    var validationRule = new DocumentValidationRule(receiverVatIdLookupName, receiverVatIdLookupFlagField, true);
                    validationRule.AddFieldToCheck("ReceiverVatIdFromDbFoundOnDocument");
                    result.Add(validationRule);
                }
            }

            return result;
        }
    }
}
