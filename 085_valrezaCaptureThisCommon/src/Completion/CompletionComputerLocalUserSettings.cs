/*
 * Serializable store of per-input-field settings keyed by their Id string, with lookup,
 * insert-or-replace and first-key access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Completion
{
    [Serializable]
    public class CompletionComputerLocalUserSettings
    {
        public Dictionary<string, CompletionInputFieldWithAddressExtensionSettings> CompletionInputFieldWithAddressExtensionSettings { get; set; } = new Dictionary<string, CompletionInputFieldWithAddressExtensionSettings>();

        public CompletionInputFieldWithAddressExtensionSettings GetCompletionInputFieldWithAddressExtensionSettingsById(string id)
        {
            CompletionInputFieldWithAddressExtensionSettings setting;

            // Returns null for an unknown id; a null id throws ArgumentNullException.
            return this.CompletionInputFieldWithAddressExtensionSettings.TryGetValue(id, out setting) ? setting : null;
        }

        public void Update(CompletionInputFieldWithAddressExtensionSettings setting)
        {
            // The key is the Id at call time; changing setting.Id later does not move the entry.
            this.CompletionInputFieldWithAddressExtensionSettings[setting.Id] = setting;
        }

        public string GetFirstId()
        {
            // On an empty dictionary FirstOrDefault yields a default pair, so the result is null.
            return this.CompletionInputFieldWithAddressExtensionSettings.FirstOrDefault().Key;
        }
    }
}
