/*
 * Serializable settings for one input field: an Id, whether address data is shown, and the column
 * settings.
 */
using System;

namespace valreza.CaptureThis.Common.Completion
{
    [Serializable]
    public class CompletionInputFieldWithAddressExtensionSettings
    {
        public string Id;
        public bool ShowAddressData;
        public AddressDataDisplayColumnSettings AddressDataDisplayColumnSettings;

        public CompletionInputFieldWithAddressExtensionSettings()
        {
            // Until Id is set, every instance uses "NotSet", so calling Update with several unset
            // instances keeps only the last one.
            Id = "NotSet";
            ShowAddressData = false;
            AddressDataDisplayColumnSettings = new AddressDataDisplayColumnSettings();
        }
    }
}
