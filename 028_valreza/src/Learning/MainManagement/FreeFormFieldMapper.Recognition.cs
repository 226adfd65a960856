/*
 * Maps the user-defined names of invoice fields to freeform field names for each profile, and
 * picks the script field name that a recognition result uses for a field. InitializeMapping must
 * run before the name lookups. It fills a fixed table of labels, then narrows that table for each
 * active profile to the fields the profile uses. The two lookup methods read those per-profile
 * tables, one forward and one in reverse. GetScriptFieldName works separately, on a mapping
 * container loaded from an embedded resource on first use and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.MainManagement
{
    public class FreeFormFieldMapper : IFreeFormFieldMapper
    {
        /// <summary>
        /// Static and shared by all instances; stays null until the first GetScriptFieldName call
        /// loads it.
        /// </summary>
        private static FreeformMappingContainer _freeformFieldMappings;

        /// <summary>
        /// Keyed by profile id; each value holds only the entries from _completeMappingDict that
        /// apply to that profile's relevant fields.
        /// </summary>
        private readonly Dictionary<int, Dictionary<string, string>> _profilesMappingDicts = new Dictionary<int, Dictionary<string, string>>();
        /// <summary>
        /// Several labels can share one freeform name, for example both "Endbetrag" and
        /// "Bruttobetrag" map to "Gross", so lookups by value can match more than one key.
        /// </summary>
        private readonly Dictionary<string, string> _completeMappingDict = new Dictionary<string, string>();

        public void InitializeMapping()
        {
            // Clearing both dictionaries lets this method run again without Add throwing on keys
            // that already exist.
            _completeMappingDict.Clear();
            
            _completeMappingDict.Add("Rechnungsnummer", "InvoiceNo");
            _completeMappingDict.Add("Rechnungsdatum", "InvoiceDate");
            _completeMappingDict.Add("Endbetrag", "Gross");
            _completeMappingDict.Add("Bruttobetrag", "Gross");
            _completeMappingDict.Add("Nettobetrag", "NetCash");
            _completeMappingDict.Add("Nettobetrag 2", "NetCash2");
            _completeMappingDict.Add("Umsatzsteuer", "VAT");
            _completeMappingDict.Add("Umsatzsteuer 2", "VAT2");
            _completeMappingDict.Add("Zusatzkosten 1", "AddCost1");
            _completeMappingDict.Add("Zusatzkosten 2", "AddCost2");
            _completeMappingDict.Add("Bestellnummer", "PONumber");
            _completeMappingDict.Add("Referenz", "InvoiceNo");
            _completeMappingDict.Add("Bescheiddatum", "InvoiceDate");
            _completeMappingDict.Add("Kreditorennummer", "SupplierRefId");
            _completeMappingDict.Add("KV-Name", "RecCompany");
            _completeMappingDict.Add("KV-PLZ", "RecZipCode");
            _completeMappingDict.Add("KV-Strasse", "RecStreet");
            _completeMappingDict.Add("KV-Wohnort", "RecCity");

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            fieldService.InitCache(false);

            _profilesMappingDicts.Clear();
            var pList = profileService.GetAllActiveProfiles();
            foreach (Profile p in pList)
            {
                _profilesMappingDicts.Add(p.Id, new Dictionary<string, string>());
                profileService.InitializeProfile(p);
                // Needs _completeMappingDict to be filled first, because GetFreeFormMappingDict
                // looks up each field against it.
                _profilesMappingDicts[p.Id] = GetFreeFormMappingDict(p);
            }
        }

        private Dictionary<string, string> GetFreeFormMappingDict(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            var ret = new Dictionary<string, string>();

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            // Fields with no table entry are left out. Add throws if two relevant fields resolve
            // to the same key.
            IList<int> ids = profileService.GetRelevantFieldIdsForProfile(profile);
            foreach (int fieldId in ids)
            {
                Field field = fieldService.GetField(fieldId);

                // The Name match takes priority. A field named "Referenz" with internal name
                // "Rechnungsnummer" is stored under "Referenz" and maps to "InvoiceNo".
                if (_completeMappingDict.ContainsKey(field.Name))
                {
                    ret.Add(field.Name, _completeMappingDict[field.Name]);
                }
                else if (!string.IsNullOrEmpty(field.InternalName) && _completeMappingDict.ContainsKey(field.InternalName))
                {
                    ret.Add(field.InternalName, _completeMappingDict[field.InternalName]);
                }
                else if (_completeMappingDict.ContainsKey(field.Name))
                {
                    ret.Add(field.Name, _completeMappingDict[field.Name]);
                }
            }

            return ret;
        }

        public string GetFreeFormFieldNameByUserDefiniedName(string fieldName, Profile p)
        {
            // Throws KeyNotFoundException if the profile was not active when InitializeMapping
            // last ran. Names without a mapping come back unchanged.
            if (_profilesMappingDicts[p.Id].ContainsKey(fieldName))
            {
                return _profilesMappingDicts[p.Id][fieldName];
            }
            else return fieldName;
        }
        
        /// <summary>
        /// With error set to true, any call to this method fails to compile.
        /// </summary>
        [Obsolete("Not Supported since Version 4.0", true)]
        private string GetFreeFormFieldNameByFieldType(string fieldType)
        {
            throw new NotSupportedException("Not Supported since Version 4.0");
        }


        public string GetUserDefinedNameByFreeFormName(string freeFormName, Profile profile)
        {
            // Returns the key of the first matching entry the enumeration yields. If a profile has
            // both "Endbetrag" and "Bruttobetrag", either may come back for "Gross".
            foreach (var x in _profilesMappingDicts[profile.Id])
            {
                if (x.Value == freeFormName)
                {
                    string key = x.Key;
                    return key;
                }
            }
            return freeFormName;
        }

        public string GetScriptFieldName(Field field, ref List<string> keywordNames, RecognitionResultSetBase ffResults, Profile profile)
        {
            if (_freeformFieldMappings == null)
            {
                _freeformFieldMappings = new FreeformMappingContainer();
                _freeformFieldMappings.Initialize(valreza.Learning.Properties.Resources.FieldMapping);
            }

            // Returns before keywordNames is touched, so the caller's list stays as it was.
            if (ffResults == null) return null;

            //by InternalName
            if (!string.IsNullOrEmpty(field.InternalName) && field.InternalName != "Custom")
            {
                FreeformFieldMapping byInternalName = _freeformFieldMappings.FreeformFieldMappings.FirstOrDefault(c => c.InternalName == field.InternalName);

                string ret = GetScriptName(out keywordNames, ffResults, byInternalName);
                if (!string.IsNullOrEmpty(ret)) return ret;
            }

            //by FieldName (UserdefindeName
            if (!string.IsNullOrEmpty(field.Name))
            {
                FreeformFieldMapping byName = _freeformFieldMappings.FreeformFieldMappings.FirstOrDefault(c => c.FieldName == field.Name);

                string ret = GetScriptName(out keywordNames, ffResults, byName);
                if (!string.IsNullOrEmpty(ret)) return ret;
            }
            return null;
        }

        /// <summary>
        /// Prefers the first script name that actually appears in ffResults.Fields. If none
        /// appears, it falls back to the first listed name, which is null when the list is empty.
        /// </summary>
        private static string GetScriptName(out List<string> keywordNames, RecognitionResultSetBase ffResults, FreeformFieldMapping byInternalName)
        {
            keywordNames = new List<string>();
            if (byInternalName != null)
            {
                // The mapping's keywords are assigned even when no script name is found in the
                // results.
                keywordNames = byInternalName.Keywords;
                if (byInternalName.ScriptNames != null)
                {
                    foreach (string scriptname in byInternalName.ScriptNames)
                    {
                        if (ffResults != null && ffResults.Fields != null && ffResults.Fields.ContainsKey(scriptname))
                            return scriptname;
                    }

                    return byInternalName.ScriptNames.FirstOrDefault();
                }
            }
            return null;
        }
    }
}
