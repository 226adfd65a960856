/*
 * One serializable decision record: for a profile and a table, and optionally a client, sender and
 * receiver, whether rule creation is turned off.
 */
using System;

namespace valreza.Completion.LookupAutoTraining
{
  [Serializable]
  public class AutoTrainingUserSettingsEntry
  {
    public int ProfileId { get; set; }
    public string SenderNumber { get; set; }
    public string ReceiverNumber { get; set; }
    public string ClientNumber { get; set; }
    public bool DoNotCreateRulesAndDoNotAskAnymore { get; set; }
    public int TableId { get; set; }
  }
}
