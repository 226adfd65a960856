/*
 * Reads per-doctype checking rules out of a profile's CustomSettings string dictionary. It builds
 * a DTSettings holding an ECA flag, allowed doctypes and numbered FSettings groups. Each key is a
 * prefix plus the doctype, and the field groups also add a running counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.Core.Services.Classification
{
    public class DTSettings
    {
        public string TargetDoctype { get; set; }
        public List<FSettings> FieldSettings { get; set; }
        public List<string> AllowedDoctypes { get; set; }
        public bool CheckEca { get; set; }
        /// <summary>
        /// For doctype "Invoice" this reads ECA_Invoice into CheckEca and AD_Invoice (e.g. "A;B")
        /// into AllowedDoctypes. It then reads FS_Invoice1, FS_Invoice2 and so on, each with an
        /// optional FSC_ key of the same suffix.
        /// </summary>
        public static DTSettings ParseFromSettings(string doctype, Profile profile)
        {
            DTSettings settings = new DTSettings();
            settings.TargetDoctype = doctype;
            string ecaKey = "ECA_" + doctype;
            // A missing key means false. bool.Parse accepts only "true" or "false"
            // (case-insensitive) and throws FormatException for anything else.
            settings.CheckEca = profile.CustomSettings.ContainsKey(ecaKey) ? bool.Parse(profile.CustomSettings[ecaKey]) : false;
            string allowedDTKey = "AD_" + doctype;
            // Split keeps empty entries, so "A;;B" yields three items, one of them "". A missing
            // key yields an empty list rather than null.
            settings.AllowedDoctypes = profile.CustomSettings.ContainsKey(allowedDTKey) ? profile.CustomSettings[allowedDTKey].Split(';').ToList() : new List<string>();
            int fdCounter = 1;
            settings.FieldSettings = new List<FSettings>();
            // The counter starts at 1 and stops at the first missing number, so keys FS_X1, FS_X2
            // and FS_X4 produce two groups and FS_X4 is ignored.
            while (profile.CustomSettings.ContainsKey("FS_" + doctype + fdCounter.ToString()))
            {

                FSettings fs = new FSettings();
                string[] fieldNames = profile.CustomSettings["FS_" + doctype + fdCounter.ToString()].Split(';');
                fs.FieldsToCheck = fieldNames.ToList();
                // Without an FSC_ key, MinFieldCount stays 0. A non-numeric value makes int.Parse
                // throw.
                if (profile.CustomSettings.ContainsKey("FSC_" + doctype + fdCounter.ToString()))
                {
                    fs.MinFieldCount = int.Parse(profile.CustomSettings["FSC_" + doctype + fdCounter.ToString()]);
                }
                fdCounter++;
                settings.FieldSettings.Add(fs);
            }

            return settings;
        }

    }
    public class FSettings
    {
        public List<string> FieldsToCheck { get; set; }
        public int MinFieldCount { get; set; }
    }
}
