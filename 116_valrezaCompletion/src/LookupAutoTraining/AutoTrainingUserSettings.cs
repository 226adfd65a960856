/*
 * Holds a user's list of per-profile, per-table decisions about automatic lookup rules, and
 * answers whether rule creation is still enabled for a given client, sender and receiver.
 * IsCreationOfAutoLookupRulesEnabled first applies the entries that have no client, sender or
 * receiver as the profile-wide setting. Only if that left creation enabled does it let the newest
 * exactly matching entry decide. The class is marked serializable so it can be written and read as
 * a whole.
 */
using System;
using System.Collections.Generic;

namespace valreza.Completion.LookupAutoTraining
{
  [Serializable]
  public class AutoTrainingUserSettings
  {
    private List<AutoTrainingUserSettingsEntry> _autoTrainingUserSettingsEntries;

    public List<AutoTrainingUserSettingsEntry> AutoTrainingUserSettingsEntries
    {
      // Creates the list on first access, so callers can add entries even when the field was never
      // set or was assigned null.
      get { return _autoTrainingUserSettingsEntries ?? (_autoTrainingUserSettingsEntries = new List<AutoTrainingUserSettingsEntry>()); }
      set { _autoTrainingUserSettingsEntries = value; }
    }

    public string Username { get; set; }

    public DateTime LastChangeOn { get; set; }

    public bool IsCreationOfAutoLookupRulesEnabled(int profileId, string clientNumber, string senderNumber, string receiverNumber, int tableId)
    {
      // Defaults to enabled: with no matching entry at all, rules may be created.
      var isEnabled = true;
      if (clientNumber == null)
        clientNumber = "";
      if (senderNumber == null)
        senderNumber = "";
      if (receiverNumber == null)
        receiverNumber = "";
      //profile settings
      foreach (var entry in AutoTrainingUserSettingsEntries)
      {
        // The forward loop has no break, so the last profile-wide entry for this profile and table
        // wins.
        if (entry.ProfileId == profileId && entry.TableId == tableId)
          if (string.IsNullOrEmpty(entry.ClientNumber) && string.IsNullOrEmpty(entry.SenderNumber) && string.IsNullOrEmpty(entry.ReceiverNumber))
          {
            isEnabled = !entry.DoNotCreateRulesAndDoNotAskAnymore;
          }
      }
      
      //specific settings of client/supplier (overriding the profile settings) 
      if (isEnabled)
      {
        //reverse order: the most recent decission is relevant!
        for (int i = AutoTrainingUserSettingsEntries.Count - 1; i > -1; i--)
        {
          var entry = AutoTrainingUserSettingsEntries[i];
          if (entry.ProfileId == profileId && entry.TableId == tableId)
          {
            // Null numbers on the stored entry are replaced by "" in place, so this check changes
            // the settings object, and entries then compare the same way as the normalised
            // arguments.
            if (entry.ClientNumber == null)
              entry.ClientNumber = "";
            if (entry.SenderNumber == null)
              entry.SenderNumber = "";
            if (entry.ReceiverNumber == null)
              entry.ReceiverNumber = "";
            // Example: an entry for client "A", sender "", receiver "" with the flag set disables
            // creation for a call with client "A" and a null sender and receiver.
            if (entry.ClientNumber == clientNumber && entry.SenderNumber == senderNumber && entry.ReceiverNumber == receiverNumber)
            {
              isEnabled = !entry.DoNotCreateRulesAndDoNotAskAnymore;
              break;
            }
          }
        }
      }

      return isEnabled;
    }
     
  }
}
