using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// Extension helpers over Profile for product checks, task flags, lookup-table permissions and
    /// typed access to CustomSettings, including per-client keys ("key_clientNo") and command-line
    /// overrides.
    /// </summary>
    public static class ProfileExtension
    {
        /// <summary>
        /// Stripped from a value list's InternalName in IsFieldGlobal, so "Amount_ValueList" is
        /// matched as "Amount" against the global field list.
        /// </summary>
        private const string ValuelistInternalNameSuffix = "_ValueList";

        private static readonly ILog _log = LogManager.GetLogger(typeof(ProfileExtension));

        /// <summary>
        /// Gibt true zurück, wenn für das Profil die Verarbeitung über Postverteiler konfiguriert ist.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static bool IsPostDistributorProduct(this Profile profile)
        {
            if (profile == null)
                return false;

            // ToUpper is culture-sensitive, so the comparison assumes
            // ProfileNameConstants.POSTVERTEILER is stored in upper case.
            var profileName = profile.Name?.ToUpper();

            if (!string.IsNullOrWhiteSpace(profileName)
                && profileName == ProfileNameConstants.POSTVERTEILER)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gibt true zurück, wenn für das Profil die Eingangsart "AufträgeEingeben" aktiv ist. Dabei wird im Profil nach dem angegebenen Klassenname gesucht.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static bool IsPreInputBatchTypeActive(this Profile profile, string importClassName)
        {
            // A null profile counts as inactive. importClassName is matched as a substring, so a
            // short name can match several type names.
            if (profile == null)
                return false;

            // suchen, ob wenigstens ein Typ den angegebenen Namen im Klassennamen enthält.
            if (profile.PreInputBatchTypeNames.Any(ty => ty.Contains(importClassName)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gibt true zurück, wenn für das Profil die angegebene Ausgabenart aktiv 
        /// ist. Dabei wird im Profil nach dem angegebenen Klassenname gesucht.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static bool IsPreExportTypeActive(this Profile profile, string exportClassName)
        {
            // Same rule as IsPreInputBatchTypeActive: a substring match on the configured export
            // type names, and false for a null profile.
            if (profile == null)
                return false;

            // suchen, ob wenigstens ein Typ den angegebenen Namen im Klassennamen enthält.
            if (profile.PreExportFileTypeNames.Any(ty => ty.Contains(exportClassName)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gibt true zurück, wenn für das Profil die Verarbeitung über Buchhaltung 
        /// konfiguriert ist.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static bool IsBookingProduct(this Profile profile)
        {
            if (profile == null)
                return false;

            var profileName = profile.Name?.ToUpper();

            if (!string.IsNullOrWhiteSpace(profileName)
                && profileName == ProfileNameConstants.BUCHHALTUNG)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Liefert ein Flag, ob Profil auf <see cref="ProfileCustomSettingConstants.Task_OnlyDetermineDocumentFields"/> steht.
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static bool IsTaskOnlyDetermineDocumentFieldsActive(this Profile profile)
        {
            // Each Task flag falls back to false when the key is missing, empty or unparsable, so
            // an unconfigured profile has every task off.
            return GetCustomSettingValue(profile, ProfileCustomSettingConstants.Task_OnlyDetermineDocumentFields, false);
        }

        public static bool IsTaskTaggingActive(this Profile profile)
        {
            return GetCustomSettingValue(profile, ProfileCustomSettingConstants.Task_Tagging, false);
        }

        public static bool IsTaskFormalCheckActive(this Profile profile)
        {
            return GetCustomSettingValue(profile, ProfileCustomSettingConstants.Task_FormalCheck, false);
        }
        public static bool IsTaskFactualCheckActive(this Profile profile)
        {
            return GetCustomSettingValue(profile, ProfileCustomSettingConstants.Task_FactualCheck, false);
        }

        public static bool IsTaskMasterDataCreationActive(this Profile profile)
        {
            return GetCustomSettingValue(profile, ProfileCustomSettingConstants.Task_MasterDataCreation, false);
        }

        public static bool IsTaskAccountingActive(this Profile profile)
        {
            return GetCustomSettingValue(profile, ProfileCustomSettingConstants.Task_Accounting, false);
        }

        public static bool IsTaskDistributionActive(this Profile profile)
        {
            return GetCustomSettingValue(profile, ProfileCustomSettingConstants.Task_Distribution, false);
        }

        /// <summary>
        /// Gibt an, ob im Profil für die angegebene <paramref name="lookupTable"/> Nachschlagetabelle solche Regeln verwendet werden dürfen. (Siehe
        /// Eigenschaft <see cref="LookupTable.InternalName"/>).
        /// <para>Ob Regeln für die Nachschlagetabelle verwendet werden dürfen, hängt dabei von der Aufgabe des Profils (siehe Aufgabeneigenschaft "Task_..") 
        /// und von der Internen Namen der Nachschlagetabelle ab.</para>
        /// </summary>
        /// 
        /// <param name="profile">Profil aus welchem die verwendbarkeit der Tabelle ausgelesen wird.</param>
        /// <param name="lookupTable">Nachschlagetabelle aus welcher der "Interne Name" ausgewertet wird.</param>
        /// <param name="show">Wert, on die Nachschlagetabelle in der Nachschlagetabellenauswahlliste angezeigt werden soll/kann.
        /// <para>Tabelle wird angezeigt.</para></param>
        /// <param name="canBeActivated">Wert, ob die Nachschlagetablle über die Checkbox "Nachschlagetabelle aktiv" aktiviert
        /// und deaktiviert werden kann.</param>
        /// <param name="isFixedWithTask">Wert, ob die Nachschlagetablle in jedem Fall aktiviert werden muss.</param>
        public static void AllowLookupTableByTasks(this Profile profile, LookupTable lookupTable, out bool show, out bool canBeActivated, out bool isFixedWithTask)
        {
            // This throws for a null profile, while a null lookupTable only yields all three
            // outputs false.
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            // All outputs are reset first, so every early return and every unmatched internal name
            // reports "hidden, not activatable, not fixed".
            show = false;
            canBeActivated = false;
            isFixedWithTask = false;

            if (lookupTable == null)
            {
                return;
            }

            // Express Einstellung 
            var expressIsActive = IsTaskOnlyDetermineDocumentFieldsActive(profile);

            // Tagging
            var taggingIsActive = IsTaskTaggingActive(profile);

            // Buchen
            var bookingIsActive = IsTaskAccountingActive(profile);

            // Formalprüfung
            var formalCheckIsActive = IsTaskFormalCheckActive(profile);

            // Fachlichprüfung
            var factualCheckIsActive = IsTaskFactualCheckActive(profile);

            // Verteilen (im Client Freigabe genannt)
            var distributionIsActive = IsTaskDistributionActive(profile);

            var masterDataCreationIsActive = IsTaskMasterDataCreationActive(profile);

            string internalName = lookupTable.InternalName;

            // Express mode overrides every other task: only "UserAssignment" is shown and
            // activatable, and isFixedWithTask stays false.
            if (expressIsActive)
            {
                var allowed = internalName == "UserAssignment";

                // bei express-Verarbeitung, ist nur erlaubt Benutzeraufgabe
                canBeActivated = allowed;
                show = allowed;
            }
            else
            {
                // Internal names are compared case-sensitively; an unknown name leaves everything
                // false, so that table is hidden.
                switch (internalName)
                {
                    case "Sender":
                    case "Receiver":
                    case "Doctype":
                    case "TableAndLineCategories":
                        canBeActivated = taggingIsActive;
                        break;

                    case "FormalCheck":
                        canBeActivated = formalCheckIsActive;
                        // Task-bound tables are shown even when their task is off, because show
                        // also becomes true when isFixedWithTask is set. For example, FormalCheck
                        // with formal check disabled gives show=true, canBeActivated=false.
                        isFixedWithTask = true;
                        break;
                    case "FactualCheck":
                        canBeActivated = factualCheckIsActive;
                        isFixedWithTask = true;
                        break;
                    case "AmountSplitting":
                    case "Accounting":
                    case "Export":
                        canBeActivated = bookingIsActive;
                        isFixedWithTask = true;
                        break;

                    case "ApprovalWorkflow":
                        canBeActivated = distributionIsActive;
                        isFixedWithTask = true;
                        break;

                    case "UserAssignment":
                        // expressIsActive is always false in this branch, so only tagging or
                        // distribution decides here.
                        canBeActivated = taggingIsActive || distributionIsActive || expressIsActive;
                        break;

                    case "ProjectSpecific":
                    case "ProjectSpecific2":
                    case "ProjectSpecific3":
                        canBeActivated = taggingIsActive;
                        break;
                }

                // Sichtbarkeit
                if (canBeActivated || isFixedWithTask)
                {
                    show = true;
                }
            }
        }

        /// <summary>
        /// Prüfen, ob zum angegebenen <paramref name="profile"/> zum Aussortieren der Sender bezüglich des 
        /// <paramref name="clientExternalNumber"/> eine Konfiguration vorliegt. Wenn in den Profil-Einstellungen bei einer der
        /// folgenden Konfiguartionen sich die externe Mandantnummer (<paramref name="clientExternalNumber"/>) befindet, dann muss
        /// ein Mandantenwechsel-Dialog aufgerufen werden. Die jeweiligen Parameter Konstanten lauten:
        /// <see cref="Recognition_SenderRecognition_FilterByLocation"/>
        /// <see cref="Jalretor_MasterData_FilterSenderByCollectionAccount"/>
        /// <see cref="Jalretor_MasterData_FilterSenderByPrefix"/>
        /// </summary>
        /// <param name="profile">Profil</param>
        /// <param name="clientExternalNumber">externe Mandantennummer</param>
        /// <returns></returns>
        public static bool FilterSenderByLocation(this Profile profile, string clientExternalNumber)
        {
            // Despite its name, this returns true when the client number appears in any of the
            // three filter settings; the caller then shows the client-switch dialog.
            bool doShow = false;
            if (string.IsNullOrEmpty(clientExternalNumber))
            {
                return doShow;
            }

            // siehe Einstellung Recognition_SenderRecognition_FilterByLocation
            doShow = GetCustomSettingValues(profile, ProfileCustomSettingConstants.Recognition_SenderRecognition_FilterByLocation).Any(x => x.Equals(clientExternalNumber));

            if (!doShow)
            {
                var saveItFromFilterByInvoiceIssuer = GetCustomSettingValues(profile, ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByCollectionAccount).Any(x => x.Equals(clientExternalNumber));
                var saveItFromFilterByPrefix = GetCustomSettingValues(profile, ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByPrefix).Any(x => x.Equals(clientExternalNumber));

                doShow = saveItFromFilterByInvoiceIssuer || saveItFromFilterByPrefix;
            }

            return doShow;
        }

        /// <summary>
        /// Setzt den <paramref name="value"/> für den über den Schlüsselparameter <paramref name="key"/> im <paramref name="profile"/>
        /// übergebenen Wert. Anhand der Klasse des <paramref name="profile"/> wird das Verhalten unterschiedlich sein, weil abhängig davon
        /// entweder nur der Profilwert gesetzt wird, oder auch der damit verbundene Datenbankwert.
        /// <para>Der Wert ist anschließend wie in <see cref="GetCustomSettingValue"/> auch auszulesen.</para>
        /// </summary>
        public static T SetCustomSettingValueForClient<T>(this Profile profile, string key, T value, string externalClientNo)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException(nameof(key), "Der zu setzende ProfileCustomSettingKey darf nicht leer sein!");
            }

            // The client number is appended as "_<no>" unless the key already ends with it. For
            // example, key "X" with client "42" gives "X_42". A null client yields a trailing "_".
            var keySuffixForClient = $"_{externalClientNo}";

            if (!key.EndsWith(keySuffixForClient))
            {
                key = key + keySuffixForClient;
            }

            // The value is stored through its string form and then read back with the German
            // culture, so the return value shows what actually round-trips (for example 1.5 is
            // stored as "1.5" under the current culture and may parse differently).
            profile.CustomSettings[key] = $"{value}";

            return GetCustomSettingValue<T>(profile, key);
        }

        /// <summary>
        /// Setzt den Wert des im <see cref="profile"/> unter Verwendung des Schlüsselparameters <see cref="key"/> angegebenen Wertes.
        /// </summary>
        public static T SetCustomSettingValue<T>(this Profile profile, string key, T value)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException(nameof(key), "Der zu setzende ProfileCustomSettingKey darf nicht leer sein!");
            }

            profile.CustomSettings[key] = $"{value}";

            return GetCustomSettingValue<T>(profile, key);
        }

        /// <summary>
        /// Entfernt den Kustomwert über die im Schlüssel angegebene Bezeichnung aus den Profile-Customsettings.
        /// </summary>
        /// <param name="profile">Profil, welches verwendet wird.</param>
        /// <param name="key">Schlüsselwert, der entfernt werden soll.</param>
        /// <returns>true, wenn erfolgreich entfernt.</returns>
        public static bool RemoveCustomSetting(this Profile profile, string key)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException(nameof(key), "Der zu setzende ProfileCustomSettingKey darf nicht leer sein!");
            }

            // Returns false when the key is absent; no exception is thrown for missing keys.
            return profile.CustomSettings.Remove(key);
        }

        /// <summary>
        /// Prüft, ob es in den Kustomsettings einen Eintrag gibt, der an Index 0 den angegebenen Key-Wert hat.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool ContainsCustomSetting(this Profile profile, string key)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException(nameof(key), "Der zu setzende ProfileCustomSettingKey darf nicht leer sein!");
            }

            return profile.CustomSettings.ContainsKey(key);
        }

        public static bool RenameCustomSetting(this Profile profile, string oldKey, string newKey)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            if (string.IsNullOrWhiteSpace(oldKey))
            {
                throw new ArgumentOutOfRangeException(nameof(oldKey), "Der Alte zu ersetzende ProfileCustomSettingKey darf nicht leer sein!");
            }

            if (string.IsNullOrWhiteSpace(newKey))
            {
                throw new ArgumentOutOfRangeException(nameof(newKey), "Der neu zu setzende ProfileCustomSettingKey darf nicht leer sein!");
            }

            // Renaming never overwrites: it returns false if oldKey is missing or newKey already
            // exists, leaving the settings unchanged.
            if (!profile.CustomSettings.ContainsKey(oldKey))
                return false;

            if (profile.CustomSettings.ContainsKey(newKey))
                return false;

            // The value is copied before the old key is removed, so the value is never lost
            // between the two steps.
            profile.CustomSettings[newKey] = profile.CustomSettings[oldKey];
            return profile.CustomSettings.Remove(oldKey);
        }

        public static string GetCustomSettingText(this Profile profile, string key)
        {
            // Unlike the other getters, an empty key throws even when the profile is null.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentOutOfRangeException(nameof(key), "Der ProfileCustomSettingKey darf nicht leer sein!");
            }

            string val = null;

            // A null profile or null CustomSettings gives null ("not set"), so callers fall back
            // to their defaults instead of failing.
            if (profile == null || profile.CustomSettings == null)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Profile is null!");
            }
            else if (!string.IsNullOrWhiteSpace(key) && profile.CustomSettings.ContainsKey(key))
            {
                val = profile.CustomSettings[key];
            }

            return val;
        }

        /// <summary>
        /// The setting as text; null when it is missing.
        /// </summary>
        public static string GetCustomSettingValue(this Profile profile, string key)
        {
            return GetCustomSettingValue<string>(profile, key);
        }

        /// <summary>
        /// Liest wert des Customfelds aus. Liefert default(T) wenn nicht enthalten oder leer.
        /// Parse Fehler werden bei Debug-Version in einer MessageBox angezeigt, im Release Mode einfach
        /// nur DefaultValue geliefert.
        /// </summary>
        /// <param name="profile">Aus welchem Profil wird die Einstellung ausgelesen?</param>
        /// <param name="key">Kunden-Einstellungsschlüssel</param>
        /// <returns>Kundeneinstellungswert vom entsprechenden Typ.</returns>
        public static T GetCustomSettingValue<T>(this Profile profile, string key)
        {
            // The cast is safe because the overload returns T; a missing or empty setting yields
            // default(T).
            var returnValue = GetCustomSettingValue(profile, key, default(T));

            return (T)returnValue;
        }


        /// <summary>
        /// Gibt einen Encoding-Wert für die angegebene Profil-CustomSetting-Einstellung an. Der angegebene Wert muss Name eines Encoding-Objektes sein.
        /// Siehe: https://docs.microsoft.com/de-de/dotnet/api/system.text.encoding.getencoding
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static System.Text.Encoding GetCustomSettingValue(this Profile profile, string key, Encoding defaultValue)
        {
            // defaultValue must not be null because WebName is read from it. An unknown encoding
            // name from the setting makes Encoding.GetEncoding throw.
            var confValue = GetCustomSettingValue(profile, key, defaultValue.WebName);

            if (!string.IsNullOrWhiteSpace(confValue))
            {
                var encoding = Encoding.GetEncoding(confValue);

                return encoding;
            }

            return defaultValue;
        }

        /// <summary>
        /// Liest wert des Customfelds aus. Liefert DefaultValue wenn nicht enthalten oder leer.
        /// Parse Fehler werden bei Debug-Version in einer MessageBox angezeigt, im Release Mode einfach
        /// nur DefaultValue geliefert.
        /// </summary>
        /// <param name="profile">Aus welchem Profil wird die Einstellung ausgelesen?</param>
        /// <param name="key">Kunden-Einstellungsschlüssel</param>
        /// <param name="defaultValue">Default-Wert wenn nicht enthalten/lesbar</param>
        /// <returns>Kundeneinstellungswert oder defaultValue</returns>
        public static T GetCustomSettingValue<T>(this Profile profile, string key, T defaultValue)
        {
            if (profile == null)
            {
                _log.Warn($"Profile not set for {key} use DefaultValue: {defaultValue}");
            }

            var text = GetCustomSettingText(profile, key);

            if (text == null)
                return defaultValue; // NichtVorhanden

            var type = typeof(T);

            // Enums are matched by name without regard to case and ignoring surrounding
            // whitespace; an unknown name gives defaultValue.
            if (type.IsEnum)
            {
                var enumValue = GetEnumFromString(text, defaultValue);
                return enumValue;
            }

            // An empty string is a valid value only for string and char; for every other type it
            // means "use the default".
            if (type != typeof(string) && type != typeof(char))
            {
                if (text == string.Empty)
                {
                    return defaultValue;
                }
            }

            // Parsing always uses the German culture (LCID 1031), so the stored text must use
            // German number formatting, such as "1,5".
            var retVal = GenericParser.InternalValueParser<T>(text, GetCultureForCustomSettings);

            if (retVal == null)
                return defaultValue;

            return (T)retVal;
        }

        public static TEnum GetEnumFromString<TEnum>(string value, TEnum defaultValue)
        {
            if (String.IsNullOrEmpty(value)) return defaultValue;

            foreach (TEnum item in Enum.GetValues(typeof(TEnum)))
                if (item.ToString().ToLower().Equals(value.Trim().ToLower()))
                    return item;

            return defaultValue;
        }

        /// <summary>
        /// A new CultureInfo is built on each access.
        /// </summary>
        private static System.Globalization.CultureInfo GetCultureForCustomSettings
        {
            get
            {
                return new System.Globalization.CultureInfo(1031);
            }
        }


        /// <summary>
        /// Liest wert des Customfelds aus. Liefert default(T) wenn nicht enthalten oder leer. Wenn nicht enthalten
        /// wird es für das Profil mit dem <see cref="defaultValue"/> gesetzt.
        /// </summary>
        public static T GetCustomSettingAndCreateIfNotSet<T>(this Profile profile, string key, T defaultValue)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));

            var val = GetCustomSettingValue(profile, key, defaultValue);

            // This also catches a stored empty string for string-typed settings, so the default
            // gets written back.
            if (string.IsNullOrWhiteSpace($"{val}"))
            {
                val = defaultValue;
            }

            // The setting is always written, even when it already existed, so the profile is
            // changed as a side effect of reading.
            return SetCustomSettingValue(profile, key, val);
        }

        /// <summary>
        /// Liest wert des Customfelds aus. Gibt es für das Profil einen Wert für <see cref="key"/> mit
        /// dem Mandanten der für <see cref="RecoData.Document.Client"/> definiert ist, so wird dieser 
        /// geliefert, sonst der 'normale'.
        /// </summary>
        public static T GetCustomSettingValueByArgumentOrForClientOrGlobal<T>(this Profile profile, string key, T defaultValue, string clientNumber)
        {
            // A command-line argument with the same key takes precedence over both client-specific
            // and global profile values.
            var args = Environment.GetCommandLineArgs();

            if (args.ArgumentExists(key))
            {
                var val = args.GetValueForArgument(key, defaultValue);

                return val;
            }

            return GetCustomSettingValueForClientOrGlobal(profile, key, defaultValue, clientNumber);
        }

        /// <summary>
        /// Liest wert des Customfelds aus. Wenn <paramref name="key"/> im <paramref name="profile"/> angegeben
        /// ist, <see cref="key"/> ist ein Multicheckbox-Wert, welcher man mit dem Parameter auch übersteuern kann,
        /// dann benutze diese Option, ansonsten aus dem <paramref name="profile"/>.
        /// </summary>
        public static T GetCustomSettingValueByArgumentOrProfile<T>(this Profile profile, string key, T defaultValue)
        {
            var args = Environment.GetCommandLineArgs();

            if (args.ArgumentExists(key))
            {
                var val = args.GetValueForArgument(key, defaultValue);

                return val;
            }

            return GetCustomSettingValue(profile, key, defaultValue);
        }

        public static T GetCustomSettingValueForClient<T>(this Profile profile, string key, T defaultValue, string clientNumber)
        {
            var specialKey = $"{key}_{clientNumber}";

            return GetCustomSettingValue(profile, specialKey, defaultValue);
        }

        private static bool ContainsCustomSettingKeyForClient(this Profile profile, string key, string clientNumber)
        {
            if (profile == null)
                return false;

            if (string.IsNullOrWhiteSpace(clientNumber))
                return false;

            var specialKey = $"{key}_{clientNumber}";

            return profile.CustomSettings.ContainsKey(specialKey);
        }

        /// <summary>
        /// Liest wert des Customfelds aus. Gibt es für das Profil einen Wert für <see cref="key"/> mit
        /// dem Mandanten der für <see cref="RecoData.Document.Client"/> definiert ist, so wird dieser 
        /// geliefert, sonst der 'normale'.
        /// </summary>
        public static T GetCustomSettingValueForClientOrGlobal<T>(this Profile profile, string key, T defaultValue, string clientNumber)
        {
            var returnValue = defaultValue;

            // The client-specific key "key_clientNo" is used only when it exists; otherwise the
            // global key is read. A client key that exists but is empty still wins and yields the
            // default.
            if (!string.IsNullOrWhiteSpace(clientNumber) && ContainsCustomSettingKeyForClient(profile, key, clientNumber))
            {
                returnValue = GetCustomSettingValueForClient(profile, key, defaultValue, clientNumber);
            }
            else
            {
                returnValue = GetCustomSettingValue(profile, key, defaultValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Like <see cref="GetCustomSettingValueForClientOrGlobal{T}(Profile, string, T, string)"/> with default(T) as the default value.
        /// </summary>
        public static T GetCustomSettingValueForClientOrGlobal<T>(this Profile profile, string key, string clientNumber)
        {
            return GetCustomSettingValueForClientOrGlobal(profile, key, default(T), clientNumber);
        }

        /// <summary>
        /// Gibt einen Encoding-Wert für die angegebene Profil-CustomSetting-Einstellung unter Berücksichtigung der kundenbezogenen Bezeichnungen (_Kundennr) an.
        /// Der angegebene Wert muss Name eines Encoding-Objektes sein.
        /// Siehe: https://docs.microsoft.com/de-de/dotnet/api/system.text.encoding.getencoding
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static Encoding GetCustomSettingValueForClientOrGlobal(this Profile profile, string key, Encoding defaultValue, string clientNumber)
        {
            if (!string.IsNullOrWhiteSpace(clientNumber) && ContainsCustomSettingKeyForClient(profile, key, clientNumber))
            {
                key = key + "_" + clientNumber;
            }

            var confValue = GetCustomSettingValue(profile, key, defaultValue.WebName);

            if (!string.IsNullOrWhiteSpace(confValue))
            {
                var encoding = Encoding.GetEncoding(confValue);

                return encoding;
            }

            return defaultValue;
        }

        public static string[] GetCustomSettingValuesForClientOrGlobal(this Profile profile, string key, string clientNumber, params string[] defaultValues)
        {
            var retVal = GetCustomSettingValuesForClient(profile, key, clientNumber, defaultValues);

            // Equals is a reference comparison here; it is true when the client lookup handed back
            // the defaultValues array itself, which means nothing was found for the client.
            if (retVal == null || retVal.Equals(defaultValues) || retVal.Length == 0)
            {
                retVal = GetCustomSettingValues(profile, key, defaultValues);
            }

            return retVal;
        }

        public static string[] GetCustomSettingValuesForClient(this Profile profile, string key, string clientNumber, params string[] defaultValues)
        {
            var specialKey = $"{key}_{clientNumber}";
            return GetCustomSettingValues(profile, specialKey, defaultValues);

        }

        /// <summary>
        /// Liest wert des Customfelds aus. Liefert DefaultValue wenn nicht enthalten oder leer.
        /// Parse Fehler werden bei Debug-Version in einer MessageBox angezeigt, im Release Mode einfach
        /// nur DefaultValue geliefert.
        /// </summary>
        public static string[] GetCustomSettingValues(this Profile profile, string key, params string[] defaultValues)
        {
            var returnValText = GetCustomSettingText(profile, key);

            var internalValue = GenericParser.InternalValueParser<string>(returnValText);

            // Missing, empty and whitespace values all return defaultValues as the same array
            // instance that was passed in, which the client-or-global fallback relies on.
            if (string.IsNullOrWhiteSpace(internalValue))
            {
                if (Environment.UserInteractive && DebugTools.IsDeveloperPC() && defaultValues.Length > 0)
                {
                    var defValues = string.Join(",", defaultValues);
                    if (!string.IsNullOrWhiteSpace(defValues))
                    {
                        var message = $"Value for Key: {key} is empty. Use DefaultValues:{defValues}";
                        // On developer machines the same message is not printed twice in a row.
                        if (ConsoleTools.LastMessage != message)
                        {
                            ConsoleTools.WriteLine(message, true);
                        }
                    }
                }
                return defaultValues;
            }

            // Entries are split on List_Separator, then blanks are dropped and the rest trimmed.
            // For example, " a; ;b " gives ["a","b"], assuming ";" is the separator.
            var arrayOfStrings = internalValue.Split(ProfileCustomSettingConstants.List_Separator, StringSplitOptions.RemoveEmptyEntries);

            List<string> temp = new List<string>();

            foreach (var item in arrayOfStrings)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    temp.Add(item.Trim());
                }
            }

            return temp.ToArray();
        }

        /// <summary>
        /// Setzt den Wert den im CustomSetting-Wert unter dem <see cref="key"/> angegebene Wert, wobei die Werte mit dem Trennzeichen abgelegt werden.
        /// Das Setzen ist profilabhängig und kann ggfs. auch in der Datenbank auf entsprechende Profile angewendet werden.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="key"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public static string[] SetCustomSettingValues(this Profile profile, string key, IEnumerable<string> values)
        {
            // The values are joined with a literal ";". Reading them back splits on
            // List_Separator, so the round trip only holds while those match.
            SetCustomSettingValue(profile, key, string.Join(";", values));
            return GetCustomSettingValues(profile, key);
        }

        /// <summary>
        /// Liefert <c>true</c> wenn das Feld <paramref name="field"/> im <paramref name="profile"/>
        /// als global angekreuzt wurde. (i.e. im Customfeld "MasterData_GLOBAL_FIELDS" enthalten)
        /// </summary>
        public static bool IsFieldGlobal(this Profile profile, Field field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));

            // The profile is not null-checked here; a null profile gives an empty list of global
            // fields, so only the field check can throw.
            var fields = profile.GetCustomSettingValues(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS);

            var isGlobal = fields.Contains(field.InternalName, StringComparer.OrdinalIgnoreCase);

            //
            // Wenn Feld ein Valuelist-Feld im Projekt dann prüfen, ob
            // man das Valuelist-Feld im Profil als global gesetzt hat.
            // Dann wird das eine der GIs in der GI-Liste entsprechen.
            //
            if (!isGlobal)
            {
                // Only the field's first value list is considered.
                var fieldValueList = field.ValueLists.FirstOrDefault();

                if (fieldValueList != null)
                {
                    var fieldName = fieldValueList.InternalName.Replace(ValuelistInternalNameSuffix, string.Empty);

                    isGlobal = fields.Contains(fieldName, StringComparer.OrdinalIgnoreCase);
                }
            }

            return isGlobal;
        }

        /// <summary>
        /// Gibt true zurück, wenn das Profil zum Fahrzeugprodukt gehört, also keines der Assistentenprodukte
        /// (Buchhaltung, Postverteiler) ist, die GetTranslatedAssistentType unterscheidet.
        /// </summary>
        public static bool IsVehicleProfile(this Profile profile)
        {
            return profile != null && !IsBookingProduct(profile) && !IsPostDistributorProduct(profile);
        }

        public static string GetTranslatedAssistentType(this Profile profile, ITranslationService translationService)
        {
            if (IsBookingProduct(profile))
            {
                return translationService.Translate(TranslationKeys.Buchhalter);
            }

            if (IsPostDistributorProduct(profile))
            {
                return translationService.Translate(TranslationKeys.Postverteiler);
            }

            return string.Empty;
        }

        /// <summary>
        /// Prüft ob die Einstellung <see cref="ProfileCustomSettingConstants.SHOW_DEVELOPER_FEATURES"/> gesetzt.
        /// Ist der Einstellungswert <see langword="false"/>, dann liefert <see langword="false"/>.
        /// Ist der Wert <see langword="true"/>, dann prüft die Methode ob der aktuelle User der Root-User ist.
        /// </summary>
        /// <param name="profile"></param>
        public static bool DeveloperFeaturesAreEnabledAndUserIsVALREZA(this Profile profile)
        {
            // Both conditions must hold. When the setting is missing, it defaults to whether the
            // machine is a developer PC.
            var isCADOUser = CurrentUserHelper.IsCurrentUserRoot;
            var showDeveloperFeaturesIsEnabled = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SHOW_DEVELOPER_FEATURES, DebugTools.IsDeveloperPC());

            return showDeveloperFeaturesIsEnabled && isCADOUser;
        }

        /// <summary>
        /// Liefert Wert, ob bei Export eines Zugferdformats der Export eines menschenlesbaren Formates mit erzeugt werden soll.
        /// Ist Einstellung <see cref="Export_FileExport_ExportZugferdHumanReadableRepresentation"/> noch gesetzt, in einer der ungültigen Versionen z.b. "True", dann benutze diese
        /// Einstellung, ansonsten benutze <see cref="ProfileCustomSettingConstants.Export_FileExport_ExportHumanReadableRepresentationForZugferd"/>, liefert sonst den Default-Wert.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        [Obsolete("Muss in Version 5.00.13 entfernt/angepasst werden!")]
        public static bool GetBoolForHumanReadableRepresentationForZugferdFromOldSettings(this Profile profile, bool defaultValue)
        {
            bool? forXRechnungPdfCompatible = null;

            // The old key takes precedence over the new one whenever it holds any non-blank text;
            // text that is not a bool reads as false.
            if (!string.IsNullOrWhiteSpace(profile.GetCustomSettingText(key: "Export_FileExport_ExportZugferdHumanReadableRepresentation")))
            {
                forXRechnungPdfCompatible = profile.GetCustomSettingValue(key: "Export_FileExport_ExportZugferdHumanReadableRepresentation", defaultValue: false);
            }

            if (forXRechnungPdfCompatible.HasValue)
            {
                return forXRechnungPdfCompatible.Value;
            }

            return profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_ExportHumanReadableRepresentationForZugferd, defaultValue);
        }

        /// <summary>
        /// Liefert Wert, ob eine der alten Einstellungen <see cref="Export_FileExport_ExportZugferdHumanReadableRepresentation"/> oder <see cref="Export_FileExport_ExportXrechnungPdf"/> gesetzt ist. Ist dies der Fall, dann
        /// wird die neue Einstellung <see cref="ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation"/> ersetzt. Geben beide alten Werte <see langword="true"/>, dann muss der Wert ausgeliefert werden.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        [Obsolete("Muss in Version 5.00.13 entfernt/angepasst werden!")]
        public static bool GetCombinedBoolForCheckBoxHumanReadableRepresentationFromOldSettings(this Profile profile, bool defaultValue)
        {
            bool? forZugferd = null;

            if (!string.IsNullOrWhiteSpace(profile.GetCustomSettingText(key: "Export_FileExport_ExportZugferdHumanReadableRepresentation")))
            {
                forZugferd = profile.GetCustomSettingValue(key: "Export_FileExport_ExportZugferdHumanReadableRepresentation", defaultValue: false);
            }

            bool? forXRechnungPdfCompatible = null;

            if (!string.IsNullOrWhiteSpace(profile.GetCustomSettingText(key: "Export_FileExport_ExportXrechnungPdf")))
            {
                forXRechnungPdfCompatible = profile.GetCustomSettingValue(key: "Export_FileExport_ExportXrechnungPdf", defaultValue: false);
            }

            // When both old keys are set, they are ORed; the new setting is read only if neither
            // old key is present.
            if (forZugferd.HasValue && forXRechnungPdfCompatible.HasValue)
            {
                return forZugferd.Value || forXRechnungPdfCompatible.Value;
            }
            else if (forZugferd.HasValue)
            {
                return forZugferd.Value;
            }
            else if (forXRechnungPdfCompatible.HasValue)
            {
                return forXRechnungPdfCompatible.Value;
            }

            return profile.GetCustomSettingValue(ProfileCustomSettingConstants.Export_FileExport_HumanReadableRepresentation, defaultValue);
        }
    }
}
