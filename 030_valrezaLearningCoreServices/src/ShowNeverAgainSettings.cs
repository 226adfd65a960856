using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// One user's info messages that are not to be shown again; stored per user as a binary file
    /// by ShowInfoNeverAgainService.
    /// </summary>
    [Serializable]
    public class ShowNeverAgainSettings
    {
        public string Username { get; set; }
        public DateTime LastChangeOn { get; set; }
        public List<ShowNeverAgainSettingEntry> Entries { get; set; } = new List<ShowNeverAgainSettingEntry>();

        public bool ShowNeverAgain(string identifier, string userName)
        {
            return Username == userName && Entries.Any(entry => entry.Identifier == identifier);
        }
    }

    [Serializable]
    public class ShowNeverAgainSettingEntry
    {
        public string Identifier { get; set; }
    }
}
