/*
 * Holds script settings in two property bags; every property carries SerializeToScript and both
 * classes are marked Serializable. ProfileScriptSetting, visible only inside its assembly, repeats
 * a subset of ScriptSetting's properties with the same names and types. ScriptSetting adds field
 * lists for saving and loading, a DBConnection, a test set name, QA flags and an argument query.
 * Neither class sets defaults, so lists and arrays stay null and flags stay false until assigned.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Attributes;
using valreza.Data;

namespace valreza.BatchSettings
{
    /// <summary>
    /// Each property here also appears on ScriptSetting with the same name and type; the save,
    /// load, connection, test set and QA settings are left out.
    /// </summary>
    [Serializable]
    internal class ProfileScriptSetting
    {
        [SerializeToScript]
        public string ScriptPath { get; set; }

        [SerializeToScript]
        public bool UseDatabase { get; set; }

        [SerializeToScript]
        public string Server { get; set; }

        [SerializeToScript]
        public string Catalog { get; set; }

        [SerializeToScript]
        public string User { get; set; }

        [SerializeToScript]
        public string Password { get; set; }

        [SerializeToScript]
        public bool IntegratedSecurity { get; set; }

        [SerializeToScript]
        public string FuzzyDbFile { get; set; }

        [SerializeToScript]
        public string[] ConfigurationFiles { get; set; }

        [SerializeToScript]
        public List<string> StatisticQuery { get; set; }

        [SerializeToScript]
        public List<string> StatFields { get; set; }

        [SerializeToScript]
        public bool ShowFuzzyInStat { get; set; }
    }

    [Serializable]
    public class ScriptSetting
    {
        [SerializeToScript]
        public string ScriptPath { get; set; }

        /// <summary>
        /// SaveOnce and SaveAlways are separate flags, and nothing here prevents both from being
        /// true.
        /// </summary>
        [SerializeToScript]
        public bool SaveOnce { get; set; }

        [SerializeToScript]
        public bool SaveAlways { get; set; }

        [SerializeToScript]
        public List<string> SaveFields { get; set; }

        [SerializeToScript]
        public List<string> LoadFields { get; set; }

        /// <summary>
        /// This is the only property that passes arguments (null and true) to SerializeToScript,
        /// and the only one whose type is an object rather than text, a flag or a list.
        /// </summary>
        [SerializeToScript(null, true)]
        public DBConnection Connection { get; set; }

        [SerializeToScript]
        public string Testset { get; set; }

        [SerializeToScript]
        public bool LineItemQA { get; set; }

        [SerializeToScript]
        public bool FieldQA { get; set; }

        [SerializeToScript]
        public bool UseDatabase { get; set; }

        [SerializeToScript]
        public string Server { get; set; }

        [SerializeToScript]
        public string Catalog { get; set; }

        [SerializeToScript]
        public string User { get; set; }

        [SerializeToScript]
        public string Password { get; set; }

        [SerializeToScript]
        public bool IntegratedSecurity { get; set; }

        [SerializeToScript]
        public string FuzzyDbFile { get; set; }

        [SerializeToScript]
        public string ArgumentQuery { get; set; }

        [SerializeToScript]
        public string[] ConfigurationFiles { get; set; }

        [SerializeToScript]
        public List<string> StatisticQuery { get; set; }

        [SerializeToScript]
        public List<string> StatFields { get; set; }

        [SerializeToScript]
        public bool ShowFuzzyInStat { get; set; }
    }
}
