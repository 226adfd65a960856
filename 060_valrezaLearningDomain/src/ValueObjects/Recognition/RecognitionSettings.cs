/*
 * Holds the recognition switches and page limits for a run, filled from a Profile's properties and
 * custom settings by Initialize. Initialize runs through the Profile constructor, or can be called
 * later on an instance built with the empty constructor. Each custom setting lookup passes its own
 * default: false for most flags, -1 for the page counts.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class RecognitionSettings
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionSettings));

        /// <summary>
        /// -1 is used both as the initial value and as the lookup default in Initialize.
        /// </summary>
        public int CountOfTopPagesTosUse { get; set; } = -1;
        public int CountOfBottomPagesTosUse { get; set; } = -1;
        /// <summary>
        /// Leaves every flag false and both page counts at -1 until Initialize is called.
        /// </summary>
        public RecognitionSettings()
        {

        }
        public RecognitionSettings(Profile profile)
        {
            Initialize(profile);
        }
        /// <summary>
        /// Throws ArgumentNullException for a null profile before any property is changed.
        /// </summary>
        public void Initialize(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            UseNonCompleteLineItems = profile.GetCustomSettingValue(ProfileCustomSettingConstants.LineItems_UseNonCompleteRows, false);
            DisableMultiPageRowRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.LineItems_DisableMultiPageRowRecognition, false);
            RecognizeSupplierByVariant = profile.RecognizeSupplierByVariant;
            // Set to true regardless of the profile.
            EnableSupplierFromFreeFormRecognition = true;
            EnableFreeFormRecognition = profile.EnableFreeFormRecognition;
            EnableDmsRecognition = profile.EnableDmsRecognition;
            // Disabling learning through the custom setting overrides the profile's supplier
            // learning flag, and that conflict is logged as an error.
            bool disableLerning = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DisableLearningRecognition, false);
            EnableSupplierLearningRecognition = profile.EnableSupplierLearningRecognition && !disableLerning;
            if (disableLerning && profile.EnableSupplierLearningRecognition)
            {
                _log.Error("Please check DisableLearningRecognition=true");
            }
            // Learning disabled while free-form recognition is also off is logged as fatal, but no
            // setting changes and nothing is thrown.
            if (disableLerning && !profile.EnableFreeFormRecognition)
            {
                _log.Fatal("Please check DisableLearningRecognition=true");
            }
            UseAnonymization = profile.GetCustomSettingValue("UseAnonymization", false);
            CountOfTopPagesTosUse = profile.GetCustomSettingValue(ProfileCustomSettingConstants.REC_CountOfTopPagesToUse, -1);
            CountOfBottomPagesTosUse = profile.GetCustomSettingValue(ProfileCustomSettingConstants.REC_CountOfBottomPagesToUse, -1);            
            // Unlike the other flags, this lookup defaults to true, so line item free-form
            // recognition stays disabled unless the profile sets the value.
            DisableLineItemFreeFormRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.REC_Disable_LineItem_FF, true); 
        }
        
        public bool DisableLineItemFreeFormRecognition { get; set; }

        public bool UseNonCompleteLineItems { get; set; }
        public bool EnableSupplierLearningRecognition { get; set; }
        public bool EnableDmsRecognition { get; set; }             
        public bool EnableFreeFormRecognition { get; set; }
        public bool DisableMultiPageRowRecognition { get; set; }
        public bool RecognizeSupplierByVariant { get; set; }
        public bool EnableSupplierFromFreeFormRecognition { get; set; }
        public bool UseAnonymization { get; set; }



    }
}
