/*
 * Finds, by reflection, the OCR normalisation providers, format providers, CI classes and custom
 * setting conditions and actions in two assemblies, creates one instance of each and keeps them in
 * static lists and dictionaries, together with a field-name dictionary for each active profile.
 * Initialize does this once, guarded by a flag, and most public getters call it first; if any step
 * throws, all state is reset and the exception is rethrown, so the next call starts over. For each
 * CI class, InitializeCiObject turns the attributed public methods into CiMethodInfo records.
 * These are stored by name in the class's MethodInfos and also sorted into normalisation and
 * validation lists, which GetCiObjects filters against request settings. Formula-name lookups
 * search the CI classes' MethodInfos, and Reset empties everything and clears the flag.
 */
using valreza.AF.Common.Assemblies;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Exceptions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Translation;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    /// <summary>
    /// Holds all state in static fields, so every caller in the process shares one set of loaded
    /// providers, CI classes and settings.
    /// </summary>
    public static class CiTypeManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CiTypeManager));
        /// <summary>
        /// True from the start of a successful or running Initialize until Reset clears it; it is
        /// what makes later Initialize calls return at once.
        /// </summary>
        private static bool _initialized = false;

        /// <summary>
        /// Replaced with a new list on each full initialisation; the formula lookups below search
        /// the MethodInfos of the objects in it, in discovery order.
        /// </summary>
        private static List<CaptureIntelligenceBase> allCiClasses = new List<CaptureIntelligenceBase>();
        /// <summary>
        /// Collects every CiMethodInfo built by InitializeCiObject, whatever its CiType; only Reset
        /// empties it.
        /// </summary>
        private static readonly List<CiMethodInfo> allMethodInfos = new List<CiMethodInfo>();

        /// <summary>
        /// Maps an active profile's Id to the dictionary that
        /// ICustomSettingService.CreateFieldNameDict returns for it; Initialize assigns it only
        /// once the whole dictionary is built, and Reset sets it to an empty dictionary rather than
        /// null.
        /// </summary>
        public static Dictionary<int, Dictionary<int, string>> FieldNameDictByProfileId;

        /// <summary>
        /// Subsets of the method infos with CiType Normalization and Validation respectively, which
        /// GetCiObjects reads; they are appended to by InitializeCiObject and cleared only by
        /// Reset.
        /// </summary>
        private static readonly List<CiMethodInfo> normalizations = new List<CiMethodInfo>();
        private static readonly List<CiMethodInfo> validations = new List<CiMethodInfo>();

        /// <summary>
        /// Reassigned to a fresh list by Initialize and Reset, so a list a caller got before a
        /// Reset keeps its old providers, unlike the readonly settings lists below, which are
        /// cleared in place.
        /// </summary>
        private static List<IFormatProvider> _formatProviders = new List<IFormatProvider>();
        private static List<IOcrNormalizationProvider> _normalizationProvider = new List<IOcrNormalizationProvider>();

        //User Settings
        private static readonly List<ICustomSettingAction> customSettingActions = new List<ICustomSettingAction>();
        /// <summary>
        /// The readonly lists and dictionaries are handed out as the live instances, so callers see
        /// them emptied by Reset and refilled by the next Initialize.
        /// </summary>
        private static readonly List<ICustomSettingCondition> customSettingConditions = new List<ICustomSettingCondition>();

        //Zugriff über den AssemblyString
        private static readonly Dictionary<string, ICustomSettingAction> customSettingActionsDict = new Dictionary<string, ICustomSettingAction>();

        /// <summary>
        /// Keyed by the condition type's AssemblyQualifiedName, the same string
        /// ListCustomConditionsTypes puts into TypeName.
        /// </summary>
        private static readonly Dictionary<string, ICustomSettingCondition> customSettingConditionsDict = new Dictionary<string, ICustomSettingCondition>();

        /// <summary>
        /// Liste mit allen formaterungen
        /// </summary>
        public static List<IFormatProvider> GetFormatProviders()
        {
            // Triggers the one-time load before returning the shared list instance.
            Initialize();
            return _formatProviders;
        }

        /// <summary>
        /// Ersetzungsmaßnahmen für OCR-Text-Korrekturen
        /// </summary>
        public static List<IOcrNormalizationProvider> GetOcrNormalizationProvides()
        {
            // Same pattern: load once, then return the shared list.
            Initialize();
            return _normalizationProvider;
        }

        /// <summary>
        /// Maps the fixed ids 1 to 5 to method names, for example 3 gives "GLÄTTEN"; any other id,
        /// such as 0, gives an empty string.
        /// </summary>
        public static string RequestMethodName(int id)
        {
            if (id == 1) return "BETRAG";
            else if (id == 2) return "DATUM";
            else if (id == 3) return "GLÄTTEN";
            else if (id == 4) return "GLÄTTENS";
            else if (id == 5) return "GROSSBUCHSTABEN";
            return "";
        }

        /// <summary>
        /// Not called by GetArgumentCount or GetArgumentInfos, so those two see only what an
        /// earlier Initialize has loaded.
        /// </summary>
        public static void Initialize()
        {
            if (!_initialized)
            {
                // The flag is set before any work; if a step below throws, everything is reset
                // so that the next call initialises again.
                _initialized = true;
                try
                {
                // Only the condition collections are cleared here; a retry after Reset starts from
                // the empty state Reset leaves anyway.
                customSettingConditionsDict.Clear();
                customSettingConditions.Clear();

                _normalizationProvider = new List<IOcrNormalizationProvider>();
                // Types are searched in the assembly that contains AmountFormatProvider, as
                // subtypes of OcrNormalizationBase, and each is cast to IOcrNormalizationProvider.
                // Activator.CreateInstance(t) needs a public parameterless constructor, and a
                // failing constructor or cast goes to the catch below.
                var normalizationProvider
                    = AssemblyManager.GetAllInterfaceTypes(typeof(OcrNormalizationBase), typeof(valreza.CaptureIntelligence.Services.FormatProvider.AmountFormatProvider).Assembly.FullName);
                if (normalizationProvider != null)
                {
                    foreach (var t in normalizationProvider)
                    {
                        var n = (IOcrNormalizationProvider)Activator.CreateInstance(t);
                        _normalizationProvider.Add(n);
                    }
                }

                _formatProviders = new List<IFormatProvider>();
                var iFormatProvider
                    = AssemblyManager.GetAllInterfaceTypes(typeof(IFormatProvider), typeof(valreza.CaptureIntelligence.Services.FormatProvider.AmountFormatProvider).Assembly.FullName);
                if (iFormatProvider != null)
                {
                    foreach (var t in iFormatProvider)
                    {
                        var f = (IFormatProvider)Activator.CreateInstance(t);
                        // A provider's Name comes from its attribute when one is present and
                        // otherwise from the type's own name, so an AmountFormatProvider without
                        // an attribute is named "AmountFormatProvider".
                        var attr = f.GetAttribute();
                        if (attr != null)
                            f.Name = attr.Name;
                        else f.Name = t.Name;
                        _formatProviders.Add(f);
                    }
                }

                //Alle Klassen die die abstrakte CiBase-Klasse implementieren
                var baseClasses = AssemblyManager.GetAllInterfaceTypes(typeof(CaptureIntelligenceBase), typeof(valreza.CaptureIntelligence.Services.FormatProvider.AmountFormatProvider).Assembly.FullName);
                // With no CI classes found, the method returns here while staying marked as
                // initialised, so the custom settings and FieldNameDictByProfileId are not loaded
                // until Reset is called.
                if (baseClasses == null || baseClasses.Count == 0)
                {
                    return;
                }
                
                allCiClasses = new List<CaptureIntelligenceBase>();
                foreach (var t in baseClasses)
                {
                    // Passes an argument array holding one null, so each CI class must have a
                    // constructor taking one argument that accepts null.
                    var ciClass = (CaptureIntelligenceBase)Activator.CreateInstance(t, new object[1]);
                    allCiClasses.Add(ciClass);
                }

                //Für alle CiBase-Klassen die Infos speichern
                foreach (var ciObject in allCiClasses)
                {
                    // Must run before the duplicate check below, because that check reads the
                    // MethodInfos filled in here.
                    InitializeCiObject(ciObject);
                }

                //Prüfen, ob die Methodennamen mehrfach auftreten
                var methodNames = new List<string>();
                // Method names must be unique across all CI classes, because GetMethodInfo and the
                // other lookups return the first class that knows a name. Two classes both
                // defining "BETRAG" throw CiFormulaException here, which resets all state.
                foreach (var c in allCiClasses)
                {
                    foreach (var m in c.MethodInfos.Keys)
                    {
                        if (methodNames.Contains(m))
                            throw new CiFormulaException(string.Format("Der Methodenname {0} ist mehr als einmal definiert ", m));
                        methodNames.Add(m);
                    }
                }
                // Conditions and actions are searched in the assembly of CaptureIntelligenceBase,
                // not the provider assembly used above. Dictionary.Add throws if the same
                // assembly-qualified name occurs twice, which also ends in Reset.
                var customConditions = AssemblyManager.GetAllInterfaceTypes(typeof(ICustomSettingCondition), typeof(CaptureIntelligenceBase).Assembly.FullName);
                if (customConditions != null)
                {
                    foreach (var customCondition in customConditions)
                    {
                        var t = (ICustomSettingCondition)Activator.CreateInstance(customCondition);
                        customSettingConditions.Add(t);
                        customSettingConditionsDict.Add(customCondition.AssemblyQualifiedName, t);
                    }
                }
                var customActions = AssemblyManager.GetAllInterfaceTypes(typeof(ICustomSettingAction), typeof(CaptureIntelligenceBase).Assembly.FullName);
                if (customActions != null)
                {
                    foreach (var customAction in customActions)
                    {
                        var t = (ICustomSettingAction)Activator.CreateInstance(customAction);
                        customSettingActions.Add(t);
                        customSettingActionsDict.Add(customAction.AssemblyQualifiedName, t);
                    }
                }

                // Resolves the profile and custom-setting services from the Ninject kernel, so the
                // kernel must already have bindings for both when Initialize first runs.
                var profileService = Ninject.ResolutionExtensions.Get<IProfileService>(Kernel.Instance);
                var profiles = profileService.GetAllActiveProfiles();
                var customSettingService = Ninject.ResolutionExtensions.Get<ICustomSettingService>(Kernel.Instance);
                var dict = new Dictionary<int, Dictionary<int, string>>();
                foreach (var p in profiles)
                {
                    var d = customSettingService.CreateFieldNameDict(p.Id);
                    // Dictionary.Add throws on a repeated profile Id, which again resets
                    // everything.
                    dict.Add(p.Id, d);
                }
                FieldNameDictByProfileId = dict;
                }
                catch
                {
                    // Reset clears the flag set at the top, so the exception reaches the caller
                    // and the next call runs the whole load again.
                    Reset();
                    throw;
                }
            }
        }

        /// <summary>
        /// Fills Text and Tooltip of the condition attribute. It uses the first element of attr,
        /// changing that object itself, or a new empty attribute when attr is null, empty or has a
        /// null first element.
        /// </summary>
        private static CustomSettingConditionAttribute GetTextAttributeForCustomCondition(string assemblyQualifiedName, object[] attr)
        {
            CustomSettingConditionAttribute customSettingConditionAttribute = null;
            if (attr != null && attr.Length > 0 && attr[0] != null)
            {
                customSettingConditionAttribute = (CustomSettingConditionAttribute)attr.ElementAt(0);
            }
            else
            {
                customSettingConditionAttribute = new CustomSettingConditionAttribute("", "",
                               valreza.CaptureThis.Common.CaptureIntelligence.CustomSettingControlType.Empty, "");
            }
            string fieldName = "";
            string tooltipString = valreza.Translation.TranslationKeys.Auf_Dokument_konnte_ein_p0_ausgelesen;
            // The checks run in this order and the first name fragment found wins. Without a
            // match, fieldName stays empty and the default tooltip key is used, so Text becomes
            // just a space followed by the Vorhanden value.
            if (assemblyQualifiedName.Contains("FormalCheckInvoiceNumberExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.Rechnungsnummer;
                tooltipString = valreza.Translation.TranslationKeys.Auf_Dokument_konnte_eine_p0_ausgelesen;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckInvoiceDateExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.Rechnungsdatum;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckTaxRateExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.Steuersatz;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckTaxValueExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.Steuerbetrag;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckGrossTotalExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.Gesamtbetrag;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckServiceDateExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.LeistungsOderZeitraum;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckSenderExists"))
            {
                // The sender, receiver and VAT-id checks share the plural tooltip key; for
                // example, a name containing "FormalCheckSenderExists" gives
                // Name_Anschrift_Unternehmen formatted into Auf_Dokument_konnten_p0_ausgelesen.
                fieldName = valreza.Translation.TranslationKeys.Name_Anschrift_Unternehmen;
                tooltipString = valreza.Translation.TranslationKeys.Auf_Dokument_konnten_p0_ausgelesen;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckReceiverExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.Name_Anschrift_Empfaenger;
                tooltipString = valreza.Translation.TranslationKeys.Auf_Dokument_konnten_p0_ausgelesen;
            }
            else if (assemblyQualifiedName.Contains("FormalCheckVatIdOrTaxNoExists"))
            {
                fieldName = valreza.Translation.TranslationKeys.UmsatzIdOderSteuerNr;
                tooltipString = valreza.Translation.TranslationKeys.Auf_Dokument_konnten_p0_ausgelesen;
            }
            string t = valreza.Translation.TranslationKeys.Vorhanden;
            var text = String.Format("{0} {1}", fieldName, t);
            // The tooltip value is used as a format string whose placeholder {0} receives the
            // field name.
            var tooltip = String.Format(tooltipString, fieldName);

            customSettingConditionAttribute.Text = text;
            customSettingConditionAttribute.Tooltip = tooltip;
            return customSettingConditionAttribute;
        }

        /// <summary>
        /// Infos über die MethodInfos in einem Ci-Objekt
        /// </summary>
        public static void InitializeCiObject(CaptureIntelligenceBase ciObject)
        {
            // GetMethods returns only public methods, including inherited ones, but attributes are
            // read with inherit set to false, so only attributes placed directly on the returned
            // method count.
            MethodInfo[] methodInfos = ciObject.GetType().GetMethods();
            foreach (var mi in methodInfos)
            {
                //hat die Methode das passende Attribut
                var mainMethodAttribute = mi.GetCustomAttributes(typeof(CiMainMethodAttribute), false);

                // Methods without CiMainMethodAttribute are skipped entirely and never become
                // formulas.
                if (mainMethodAttribute.Any())
                {
                    var descriptionAttribute = mi.GetCustomAttributes(typeof(CiDescriptionAttribute), false);
                    var ciCategories = mi.GetCustomAttributes(typeof(CiCategoryAttribute), false);

                    var attrs = mi.GetCustomAttributes(typeof(CiArgumentAttribute), false);
                    var validityAttributes = mi.GetCustomAttributes(typeof(CiMethodValidityAttribute), false);
                    var controlAttributes = mi.GetCustomAttributes(typeof(CiControlAttribute), false);

                    var ciMethodInfo = new CiMethodInfo();
                    ciMethodInfo.ShortFormulaName = mi.Name;
                    ciMethodInfo.FormulaName = "";
                    ciMethodInfo.ReturnType = mi.ReturnType;
                    ciMethodInfo.ClassType = ciObject.GetType();

                    // Only the first main-method attribute's CiType is used when several are
                    // present; the same first-element rule applies to the control, validity and
                    // description attributes below.
                    ciMethodInfo.CiType = (mainMethodAttribute[0] as CiMainMethodAttribute).CiType;

                    if (controlAttributes.Any())
                    {
                        ciMethodInfo.ControlName = (controlAttributes[0] as CiControlAttribute).ControlAssemblieQualifiedName;
                    }

                    //Ist die Validität vorhanden?
                    object validityA;
                    if (validityAttributes.Any())
                    {
                        validityA = validityAttributes.ElementAt(0);
                        if (validityA != null)
                            ciMethodInfo.Validity = (validityA as CiMethodValidityAttribute).Validity;
                    }

                    object description;
                    if (descriptionAttribute.Any())
                    {
                        description = descriptionAttribute.ElementAt(0);
                        if (description != null)
                            ciMethodInfo.Description = (description as CiDescriptionAttribute).Description;
                    }

                    // One CiArgumentInfo is added for each parameter, in declaration order,
                    // whether or not an argument attribute describes it.
                    var parameterInfos = mi.GetParameters();

                    foreach (var ps in parameterInfos)
                    {
                        var ci = new CiArgumentInfo();
                        ci.ArgumentName = ps.Name;
                        ci.ArgumentType = ps.ParameterType;

                        if (attrs.Any())
                        {
                            //Die korrekte Attribut zur Parameter finden
                            var attr = attrs.FirstOrDefault(c =>
                            {
                                var m = c as CiArgumentAttribute;
                                if (m != null && m.PropertyName == ps.Name)
                                    return true;
                                return false;
                            }
                            );
                            if (attr != null)
                            {
                                var a = attr as CiArgumentAttribute;
                                if (a != null)
                                {
                                    ci.Description = a.Description;
                                    ci.ShortDescription = a.PropertyShortDescription;
                                    ci.Mandatory = a.Mandatory;
                                    ci.Validity = a.Validity;
                                    ci.DefaultValue = a.DefaultValue;
                                }
                            }
                        }

                        ciMethodInfo.ArgumentInfos.Add(ci);
                    }
                    // Dictionary.Add throws if this class already has a method of the same name,
                    // for example two overloads that both carry the main-method attribute.
                    ciObject.MethodInfos.Add(ciMethodInfo.ShortFormulaName, ciMethodInfo);

                    // CategoryCheck methods, and any other type not listed, go only into
                    // allMethodInfos and the class's MethodInfos, not into the normalisation or
                    // validation lists.
                    switch (ciMethodInfo.CiType)
                    {
                        case CiType.Normalization:
                            normalizations.Add(ciMethodInfo);
                            break;

                        case CiType.Validation:
                            validations.Add(ciMethodInfo);
                            break;

                        case CiType.CategoryCheck:
                            break;
                    }
                    allMethodInfos.Add(ciMethodInfo);
                }
            }
        }

        /// <summary>
        /// Holt für die Methode die Anzahl an Argumenten
        /// </summary>
        public static int GetArgumentCount(string formula)
        {
            // Takes the first CI class whose MethodInfos contains the exact name; lookups are
            // case-sensitive by default and throw CiFormulaException for unknown names.
            var obj = allCiClasses.FirstOrDefault(c => c.MethodInfos.ContainsKey(formula));
            if (obj == null)
                throw new CiFormulaException("Die Formel mit dem Namen " + formula + " existiert nicht.");

            // ArgumentCount is a property of CiMethodInfo and is returned as it computes it.
            return obj.MethodInfos[formula].ArgumentCount;
        }

        /// <summary>
        /// Holt die Infos zu den Argumenten einer Methode
        /// </summary>
        public static List<CiArgumentInfo> GetArgumentInfos(string formula)
        {
            var obj = allCiClasses.FirstOrDefault(c => c.MethodInfos.ContainsKey(formula));
            if (obj == null)
                throw new CiFormulaException("Die Formel mit dem Namen " + formula + " existiert nicht.");

            // Returns the stored list itself, so changes made by the caller affect the shared
            // method info.
            return obj.MethodInfos[formula].ArgumentInfos;
        }

        /// <summary>
        /// Holt die Infos zu einer Methode
        /// </summary>
        public static CiMethodInfo GetMethodInfo(string formula)
        {
            Initialize();
            var obj = allCiClasses.FirstOrDefault(c => c.MethodInfos.ContainsKey(formula));
            if (obj == null)
                throw new CiFormulaException("Die Formel mit dem Namen " + formula + " existiert nicht.");

            return obj.MethodInfos[formula];
        }

        /// <summary>
        /// Alle Formelnamen als String
        /// </summary>
        public static string GetCiFormulaString()
        {
            // Loads the CI classes if needed, then joins every method name across all classes with
            // "|".
            Initialize();
            var allMethodNameWithArguments = new List<string>();
            foreach (var obj in allCiClasses)
            {
                foreach (var mi in obj.MethodInfos)
                {
                    allMethodNameWithArguments.Add(mi.Value.ShortFormulaName);
                }
            }

            string formulaNames = "";
            // Names are sorted longest first, so a name that is a prefix of another comes after
            // it: "DATUM" and "BETRAG" give "BETRAG|DATUM". OrderByDescending is stable, so names
            // of equal length keep class and dictionary order, and with no methods the result is
            // "".
            foreach (var t in allMethodNameWithArguments.OrderByDescending(c => c.Length))
            {
                if (!string.IsNullOrEmpty(formulaNames)) formulaNames += "|";
                formulaNames += t; 
            }

            return formulaNames;
        }

        /// <summary>
        /// Holt alle Methoden, die einem Typenfilter entsprechen
        /// Unter Beachtung einer Liste von Anforderungen
        /// </summary>
        public static List<CiMethodInfo> GetCiObjects(List<CiMethodRequestSetting> requestSettings, CiType type)
        {
            // Loads the CI classes if needed, then matches the normalisation or validation methods
            // against the request settings.
            Initialize();
            List<CiMethodInfo> retValue;
            switch (type)
            {
                case CiType.Normalization:
                    // Pairs every method with every request setting and keeps the method once for
                    // each setting whose Equals accepts it, so a method matched by two settings
                    // appears twice. Results follow the order of the method list, and an empty
                    // settings list gives an empty result.
                    retValue = normalizations
                        .SelectMany(v => requestSettings, (v, x) => new { v, x })
                        .Where(a => a.x.Equals(a.v))
                        .Select(a => a.v)
                        .ToList();
                    break;

                case CiType.Validation:
                    retValue = validations
                        .SelectMany(v => requestSettings, (v, x) => new { v, x })
                        .Where(a => a.x.Equals(a.v))
                        .Select(a => a.v)
                        .ToList();
                    break;

                // CategoryCheck and any other type return a new empty list rather than throwing.
                default:
                    retValue = new List<CiMethodInfo>();
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// Die Liste an CustomSettings
        /// </summary>
        public static List<ICustomSettingCondition> GetCustomSettingConditions()
        {
            // Returns the live list, not a copy, so Reset empties it under any caller still
            // holding it.
            Initialize();
            return customSettingConditions;
        }

        /// <summary>
        /// Die Liste an CustomSettings
        /// </summary>
        public static List<ICustomSettingAction> GetCustomSettingActions()
        {
            Initialize();
            return customSettingActions;
        }

        /// <summary>
        /// Die Liste an CustomSettings
        /// </summary>
        public static Dictionary<string, ICustomSettingCondition> GetCustomSettingConditionsDict()
        {
            // Keys are assembly-qualified type names, so a lookup must use exactly the string that
            // Type.AssemblyQualifiedName produces.
            Initialize();
            return customSettingConditionsDict;
        }

        /// <summary>
        /// Die Liste an CustomSettings
        /// </summary>
        public static Dictionary<string, ICustomSettingAction> GetCustomSettingActionsDict()
        {
            Initialize();
            return customSettingActionsDict;
        }

        public static void Reset()
        {
            // Returns every field to its empty state and clears the flag last, so the next getter
            // call runs Initialize in full.
            FieldNameDictByProfileId = new Dictionary<int, Dictionary<int, string>>();
            allCiClasses = new List<CaptureIntelligenceBase>();
            allMethodInfos.Clear();
            normalizations.Clear();
            validations.Clear();
            _formatProviders = new List<IFormatProvider>();
            _normalizationProvider = new List<IOcrNormalizationProvider>();
            customSettingActions.Clear();
            customSettingConditions.Clear();
            customSettingActionsDict.Clear();
            customSettingConditionsDict.Clear();
            _initialized = false;
        }

        /// <summary>
        /// Builds one entry per loaded condition, in list order. Id is always -1 here, and TypeName
        /// is the same assembly-qualified name used as the key in customSettingConditionsDict, so
        /// an entry can be matched back to its instance.
        /// </summary>
        private static List<CustomConditionType> ListCustomConditionsTypes()
        {
            // GetCustomSettingConditions below calls Initialize again, but after the first call
            // the flag makes that a no-op.
            Initialize();
            var retValue = new List<CustomConditionType>();
            var customConditions = GetCustomSettingConditions();
            foreach (var c in customConditions)
            {
                CustomConditionType t = new CustomConditionType()
                {
                    Id = -1,
                    DisplayName = c.DisplayName,
                    TypeName = c.GetType().AssemblyQualifiedName
                };
                retValue.Add(t);
            }
            return retValue;
        }
    }
}
