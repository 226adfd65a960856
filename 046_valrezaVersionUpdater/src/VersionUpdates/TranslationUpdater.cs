/*
 * Refreshes stored display-name translations during a version update. It runs embedded SQL
 * translation scripts, then walks completion display settings, user-defined fields and value-list
 * column headers to fill in or correct their per-language texts. RefreshTranslation is the entry
 * point. It decides, from the session state or by asking the user, whether field and lookup-table
 * names may be reset to defaults, runs the scripts in a fixed order, re-initializes the field
 * cache and only then runs the three in-code passes, which read and write through the passed
 * IFieldService or services resolved from the IoC kernel. Several steps catch and log their own
 * exceptions so that one failure does not stop the rest, while others, such as the main
 * Translation script, let exceptions propagate.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Core.Services.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Domain;
using valreza.Translation.Service;
using valreza.VersionUpdater.Properties;
using Ninject;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace valreza.VersionUpdater.VersionUpdates
{
    public class TranslationUpdater
    {

        /// <summary>
        /// Language identifiers used as LCIDs. De, En and Fr form the language list that the passes
        /// fill, and the same constants tag the default value-list column texts below.
        /// </summary>
        private const int De = 1031;
        private const int En = 2057;
        private const int Fr = 1036;
        private const int PL = 1045;

        private static readonly ILog _log = LogManager.GetLogger(typeof(TranslationUpdater));
        /// <summary>
        /// Set only when a RefreshTranslation run reaches its last step, so a run that throws
        /// earlier leaves it false. Because it is static, it spans every caller in the process.
        /// </summary>
        private static bool _executed = false;

        public static void RefreshTranslation(IFieldService fieldService, ISqlScriptRunner sqlScriptRunner)
        {
            // A repeated call is not blocked: the check only passes a note to the debug helper,
            // and the whole refresh runs again.
            if (_executed)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Es darf nur einen Aufruf auf diese Klasse geben und dieser sollte im letzten Updater stattfinden da ggf. Felder hinzugefügt wurden!");
            }

            bool wantUpdateFieldNames;
            // Empty, development and automated-test databases get the empty-database script and
            // always take the default field names without a prompt. A failure of that script is
            // logged, and the run continues with the defaults still chosen.
            if (UpdaterSession.Instance.IsDatabaseEmpty || UpdaterSession.Instance.IsDevelopmentDatabase || DebugCTTools.IsAutomatedTestServer())
            {
                _log.InfoFormat("Übersetzung für leere Datenbank wird eingespielt!");
                try
                {
                    sqlScriptRunner.RunScriptFile(Resources.Translation4EmptyDB, false, false);
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
                wantUpdateFieldNames = true;
            }
            else
            {
                // When the session is flagged non-interactive or the process is not
                // user-interactive, no one can answer the prompt, so existing display names are
                // kept.
                if (UpdaterSession.Instance.NonInteractive || Environment.UserInteractive == false)
                {
                    wantUpdateFieldNames = false;
                }
                else
                {
                    string message = "Wollen Sie die Standard-Anzeigenamen der Felder und Wenn-Dann-Regeln übernehmen?" + Environment.NewLine + "Achtung: manuell angepassten Anzeigenamen werden dadurch auf den Standard zurückgesetzt.";
                    DebugCTTools.WriteLine4Debug("Wait on Input: " + message);
                    // Only Yes leads to the reset of manually adjusted names; No or any other
                    // dialog result keeps them.
                    DialogResult askDialogResult = MessageBoxAdapter.Show(message, TranslationKeys.Frage, MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    DebugCTTools.WriteLine4Debug(string.Format("DialogResult: {0}", askDialogResult));
                    wantUpdateFieldNames = (askDialogResult == DialogResult.Yes);
                }
            }

            _log.InfoFormat("Standard Anzeigename für Feldtypen, Dokumenttypen, Tabellen werden aktualisiert");
            // Runs on every path and, unlike the other scripts, has no try block. An exception
            // here leaves RefreshTranslation before any later step and before _executed is set.
            sqlScriptRunner.RunScriptFile(Resources.Translation, false, false);

            if (wantUpdateFieldNames)
            {
                // de-Übersetzungen
                _log.InfoFormat("Standard-Anzeigenamen der Felder werden aktualisiert.");
                try
                {
                    // Each optional script has its own try block, so a failure in one is logged
                    // and the next one still runs.
                    sqlScriptRunner.RunScriptFile(Resources.TranslationFields, false, false);
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }

                // de-Übersetzungen
                _log.InfoFormat("Standard-Anzeigenamen der Tabellen werden aktualisiert.");
                try
                {
                    sqlScriptRunner.RunScriptFile(Resources.TranslationLookupTable, false, false);
                    // Lookup-table priorities are sorted only after the lookup-table script
                    // succeeds; if the script throws, this step is skipped.
                    LookupTablePriorizer lp = new LookupTablePriorizer();
                    lp.SortByPrioAndUpdateIfRequired(true);
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
            }
            else
            {
                _log.WarnFormat("Standard-Anzeigenamen der Felder werden nicht aktualisiert.");
            }

            //de-Übersetzungen Feldbezeichnungen Beträge
            if (wantUpdateFieldNames || DateTime.Now < new DateTime(2020, 08, 01))
            {
                // Reached when the user chose the defaults, or regardless of that choice while the
                // current time is before the fixed cutoff in the condition above.
                _log.InfoFormat("Übersetzung für Beträge wird aktualisiert.");
                try
                {
                    sqlScriptRunner.RunScriptFile(Resources.Translation4AmountFields, false, false);
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
            }

            // Called after every SQL script and before the passes below, all of which read fields
            // through fieldService, so they work on the cache as initialized after the scripts
            // ran.
            fieldService.InitCache(true);

            // PL is not part of this list, so the passes only create and translate texts for De,
            // En and Fr.
            int[] availableLCIDs = new[] { (int)De, (int)En, (int)Fr };
            TranslateCompletionDisplayNames(fieldService, availableLCIDs);

            // Errors inside the per-item loops of these passes are logged, but an exception while
            // loading their data propagates and leaves _executed false.
            TranslateUserdefinedFields(fieldService);
            TranslateValueListColumns(fieldService, availableLCIDs);

            _executed = true;
        }


        /// <summary>
        /// Public entry that runs only the completion display-name pass, with the same three
        /// languages RefreshTranslation uses.
        /// </summary>
        public static void TranslateCompletionDisplayNames(IFieldService fieldService)
        {
            int[] availableLCIDs = new[] { (int)De, (int)En, (int)Fr };
            TranslateCompletionDisplayNames(fieldService, availableLCIDs);
        }

        /// <summary>
        /// Walks every doctype display setting container. A container is saved through the
        /// completion service only if at least one of its settings changed, and an exception in one
        /// container is logged without stopping the others.
        /// </summary>
        private static void TranslateCompletionDisplayNames(IFieldService fieldService, int[] availableLCIDs)
        {

            if (Environment.UserInteractive == true)
            {
                System.Console.WriteLine("Update CompletionFieldBehavior Translation ########################");
            }

            ICompletionFieldBehaviorService completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            List<Learning.Domain.Entities.FieldBehaviour.DoctypeDisplaySettingContainer> allContainer = completionFieldBehaviorService.GetAllSettingContainers();

            foreach (Learning.Domain.Entities.FieldBehaviour.DoctypeDisplaySettingContainer container in allContainer)
            {
                try
                {
                    bool settingsChanged = false;

                    foreach (Learning.Domain.ValueObjects.FieldBehaviour.DoctypeDisplaySetting setting in container.DoctypeSettings)
                    {
                        // Settings the user customized are never touched.
                        if (setting.IsCustomizedByUser)
                        {
                            continue;
                        }
                        var fieldChanged = false;
                        if (setting.Field == null)
                        {
                            // Loads the field by id only when the setting has no field object and
                            // a positive id; otherwise the setting is logged and skipped below.
                            if (setting.FieldId > 0)
                            {
                                Field field = fieldService.GetField(setting.FieldId);
                                setting.Field = field;
                            }
                        }

                        if (setting.Field == null)
                        {
                            _log.ErrorFormat("Field not set for {0}", setting);
                            continue;
                        }

                        if (setting.Field.DisplayNameTranslationContainer == null)
                        {
                            // A field without a translation container gets one built from its
                            // current display name for all available languages. The field is saved
                            // at once through fieldService, independent of the container save at
                            // the end.
                            var displayNameTranslationContainer = new Translation.Domain.DisplayNameTranslationContainer();
                            bool hasEnhnachmentForMissingTranslation;
                            displayNameTranslationContainer = displayNameTranslationContainer.InitLanguages(availableLCIDs, out hasEnhnachmentForMissingTranslation, setting.Field.DisplayName);
                            setting.Field.DisplayNameTranslationContainer = displayNameTranslationContainer;
                            fieldService.Update(setting.Field);
                            fieldChanged = true;
                        }

                        if (setting.DisplayNameTranslationContainer == null)
                        {
                            // A setting without its own container gets one built from the field's
                            // display name; this change is stored when the container is updated.
                            var displayNameTranslationContainer = new Translation.Domain.DisplayNameTranslationContainer();
                            bool hasEnhnachmentForMissingTranslation;
                            displayNameTranslationContainer = displayNameTranslationContainer.InitLanguages(availableLCIDs, out hasEnhnachmentForMissingTranslation, setting.Field.DisplayName);
                            setting.DisplayNameTranslationContainer = displayNameTranslationContainer;
                            fieldChanged = true;
                        }

                        // VAT, gross, net and tax-rate-key fields have their containers
                        // re-initialized on every run, even when both already exist.
                        bool updateDisplayName = setting.Field.IsVat() || setting.Field.IsGross() || setting.Field.IsNet() || setting.Field.IsTaxRateKey();
                        if (updateDisplayName)
                        {
                            var languageDisplayNameTranslationContainer = setting.DisplayNameTranslationContainer ?? new Translation.Domain.DisplayNameTranslationContainer();
                            bool hasEnhnachmentForMissingTranslation;
                            languageDisplayNameTranslationContainer = languageDisplayNameTranslationContainer.InitLanguages(availableLCIDs, out hasEnhnachmentForMissingTranslation, setting.Field.DisplayName);

                            // The rebuilt container replaces the setting's container only when
                            // that one was missing or is not equal to it, so an unchanged setting
                            // does not mark the container for saving.
                            bool containerChanged = setting.DisplayNameTranslationContainer == null || !setting.DisplayNameTranslationContainer.Equals(languageDisplayNameTranslationContainer);
                            if (containerChanged)
                            {
                                setting.DisplayNameTranslationContainer = languageDisplayNameTranslationContainer;
                                fieldChanged = true;
                            }

                            if (setting.Field.DisplayNameTranslationContainer == null)
                            {
                                setting.Field.DisplayNameTranslationContainer = languageDisplayNameTranslationContainer.Clone() as DisplayNameTranslationContainer;
                                fieldChanged = true;
                            }

                            bool displayNameTranslationContainerChanged;
                            // The out flag from InitLanguages on the field's own container is the
                            // only change signal here. It marks the setting container for saving;
                            // fieldService.Update is not called in this branch.
                            setting.Field.DisplayNameTranslationContainer.InitLanguages(availableLCIDs, out displayNameTranslationContainerChanged, setting.Field.DisplayName);
                            if (displayNameTranslationContainerChanged)
                            {
                                fieldChanged = true;
                            }
                        }

                        if (fieldChanged)
                        {
                            settingsChanged = true;
                        }

                    }

                    if (settingsChanged)
                    {
                        completionFieldBehaviorService.Update(container);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }
        }



        /// <summary>
        /// For each field's value lists, reads every column header text per language, detects which
        /// language the stored text is in, and replaces it with the translation into the target
        /// language when one exists and differs. Changed value-list descriptions are written back
        /// through IValueListService. With a debugger attached, a tab-separated table of field,
        /// column, text and LCID is collected and logged at the end.
        /// </summary>
        private static void TranslateValueListColumns(IFieldService fieldService, int[] availableLCIDs)
        {
            try
            {
                var sb = new StringBuilder();

                // Header row of the debug table; the rows are added per column after translation.
                if (Debugger.IsAttached)
                {
                    sb.AppendFormat("Field\t");
                    sb.AppendFormat("Column\t");
                    sb.AppendFormat("Text\t");
                    sb.AppendFormat("LCID\t");
                    sb.AppendLine();
                }

                // Built once per run and shared across all fields.
                var translateHelper = CreateAndInitTranslateHelper();

                var fields = fieldService.GetFields();

                foreach (Field field in fields)
                {
                    try
                    {
                        // Declared per field rather than per value list, so after the first change
                        // every later value list of the same field is written back as well.
                        bool languageChanged = false;

                        foreach (Learning.Domain.Entities.Recognition.ValueLists.IValueList valueList in field.ValueLists)
                        {
                            var valueListColumnDescriptions = valueList.ValueListDescription.ValueListColumnDescriptions; //wärend der Iteration nicht manipulieren

                            foreach (var columnDescription in valueListColumnDescriptions)
                            {
                                foreach (int availableLCID in availableLCIDs)
                                {
                                    // Example: if the En slot of a column still holds the German
                                    // text "Schlüssel", the helper is asked which language that
                                    // text belongs to and then for its En text. The default
                                    // entries pair "Schlüssel" (De) with "Key" (En) under the same
                                    // key.
                                    string text = columnDescription.DisplayNameTranslationContainer.GetText(availableLCID);

                                    int textLcid = translateHelper.DetectLCID(text);
                                    // A text whose language cannot be detected is left unchanged
                                    // and only logged.
                                    if (textLcid > 0)
                                    {
                                        string translation = translateHelper.Translate(textLcid, availableLCID, text);
                                        if (!string.IsNullOrWhiteSpace(translation))
                                        {
                                            // Equal texts are skipped, so a column already in the
                                            // right language does not trigger a save.
                                            if (translation != text)
                                            {
                                                columnDescription.DisplayNameTranslationContainer.SetText(availableLCID, translation);
                                                _log.Info($"Übersetzung bei {valueList.Name} für {text} und {availableLCID} durch {translation} ersetzt!");
                                                languageChanged = true;
                                            }
                                        }
                                        else
                                        {
                                            _log.Info($"Keine Übersetzung bei {valueList.Name} für {text} und {availableLCID} vorhanden!");
                                        }
                                    }
                                    else
                                    {
                                        _log.Info($"Keine Übersetzung bei {valueList.Name} für {text} vorhanden! (LCID nicht erkannt)");
                                    }
                                }
                                //Debug

                                if (Debugger.IsAttached)
                                {
                                    foreach (int availableLCID in availableLCIDs)
                                    {
                                        string text = columnDescription.DisplayNameTranslationContainer.GetText(availableLCID);
                                        sb.AppendFormat("{0}\t", field.InternalName);
                                        sb.AppendFormat("{0}\t", columnDescription.ColumnName);
                                        sb.AppendFormat("{0}\t", text);
                                        sb.AppendFormat("{0}\t", availableLCID);
                                        sb.AppendLine();
                                    }
                                }
                            }
                            if (languageChanged)
                            {
                                IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                                valueListService.UpdateValueListDescription(valueList.ValueListDescription, ((Learning.Domain.IEntityBase)valueList).Id);
                            }
                        }

                    }
                    catch (Exception exc)
                    {
                        _log.Error(exc);
                    }
                }

                // Without a debugger the builder is empty, so an empty line is logged.
                var debgugLog = sb.ToString();
                _log.InfoFormat(debgugLog);

            }
            catch (Exception exc)
            {
                // Only failures outside the per-field try block reach here, such as building the
                // translate helper or loading fields. They are written to the console and rethrown
                // to the caller.
                Console.WriteLine(exc);
                throw;
            }
        }

        /// <summary>
        /// Loads all translation texts from the CSV repository and appends the built-in value-list
        /// column defaults before initializing the helper, so the defaults are part of what it
        /// detects and translates.
        /// </summary>
        private static TranslateHelper CreateAndInitTranslateHelper()
        {
            var translationRepository = CsvTranslationRepositoryFactory.CreateCSVTranslationRepository();
            var translationTextContainers = translationRepository.LoadAll();

            DefaultTranslationsForValueListColumns(translationTextContainers);

            var helper = new TranslateHelper();
            helper.Initialize(translationTextContainers);
            return helper;
        }

        /// <summary>
        /// Each entry pairs a language, the text in that language and a shared key; entries with
        /// the same key are translations of each other. For example, key "Key" has De "Schlüssel",
        /// En "Key" and Fr "Clé". Some keys have no Fr entry, and "Währung" and "Currency" appear
        /// under both the "WKZ" and "Currency" keys.
        /// </summary>
        private static void DefaultTranslationsForValueListColumns(List<TranslationTextContainer> translationTextContainers)
        {
            translationTextContainers.Add(new TranslationTextContainer(De, "Schlüssel", "Key"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Key", "Key"));
            translationTextContainers.Add(new TranslationTextContainer(Fr, "Clé", "Key"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Wert", "Value"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Value", "Value"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Beschreibung", "Description"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Description", "Description"));
            translationTextContainers.Add(new TranslationTextContainer(Fr, "Description", "Description"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Suchtexte", "Suchtexte"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Search texts", "Suchtexte"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Synonyme", "Synonyms"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Synonyms", "Synonyms"));
            translationTextContainers.Add(new TranslationTextContainer(Fr, "Synonymes", "Synonyms"));

            // For this key the German text "ExportWert" is registered as En as well, next to
            // "ExportValue".
            translationTextContainers.Add(new TranslationTextContainer(En, "ExportWert", "ExportWert"));
            translationTextContainers.Add(new TranslationTextContainer(En, "ExportValue", "ExportWert"));
            translationTextContainers.Add(new TranslationTextContainer(Fr, "Valeur export", "ExportWert"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Steuerschlüssel", "TaxCode"));
            translationTextContainers.Add(new TranslationTextContainer(En, "TaxCode", "TaxCode"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Kostenart", "CostType"));
            translationTextContainers.Add(new TranslationTextContainer(En, "CostType", "CostType"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Kostenstelle", "CostCenter"));
            translationTextContainers.Add(new TranslationTextContainer(En, "CostCenter", "CostCenter"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Kostenträger", "CostElement"));
            translationTextContainers.Add(new TranslationTextContainer(En, "CostElement", "CostElement"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Währung", "WKZ"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Currency", "WKZ"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Währung", "Currency"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Currency", "Currency"));

            translationTextContainers.Add(new TranslationTextContainer(De, "Absender", "Sender"));
            translationTextContainers.Add(new TranslationTextContainer(En, "Sender", "Sender"));

            //Extraspalten der Debitorenstammdaten
            translationTextContainers.Add(new TranslationTextContainer(De, "Ansprechpartner", "Ansprechpartner"));
            translationTextContainers.Add(new TranslationTextContainer(En, "User", "Ansprechpartner"));
            translationTextContainers.Add(new TranslationTextContainer(Fr, "Personne de contact", "Ansprechpartner"));
        }



        /// <summary>
        /// Gives user-defined fields an English display name. Fields whose Name contains
        /// "Zusatzfeld" and whose En text still contains the German word get "Supplement Field"
        /// plus their number. Each field is saved on its own, and a failure is logged per field.
        /// </summary>
        private static void TranslateUserdefinedFields(IFieldService fieldService)
        {
            var fields = fieldService.GetFields();

            string zusatzfeldDe = "Zusatzfeld";
            string zusatzfeldEn = "Supplement Field";

            IEnumerable<Field> userdefinedFields = fields.Where(x => x.Name.Contains(zusatzfeldDe));

            foreach (Field userdefinedField in userdefinedFields)
            {
                try
                {
                    string displayNameEn = userdefinedField.DisplayNameTranslationContainer.GetText(En);

                    if (displayNameEn.Contains(zusatzfeldDe))
                    {
                        string number = "";
                        // Since the text contains the German word, equal length means it is
                        // exactly "Zusatzfeld", so no number is appended.
                        if (displayNameEn.Length == zusatzfeldDe.Length)
                        {
                            //nur Zusatzfeld angegeben (ohne Zahl)
                        }
                        else
                        {
                            // The number is "10" when the text contains it, otherwise the text's
                            // last character. "Zusatzfeld 3" gives "3" and becomes "Supplement
                            // Field 3"; "Zusatzfeld10" becomes "Supplement Field 10".
                            number = displayNameEn.Contains("10") ? "10" : displayNameEn.Substring(displayNameEn.Length - 1, 1);
                        }

                        displayNameEn = zusatzfeldEn;
                        if (!string.IsNullOrEmpty(number))
                        {
                            displayNameEn = displayNameEn + " " + number;
                        }

                        userdefinedField.DisplayNameTranslationContainer.SetText(En, displayNameEn.Trim());
                        fieldService.Update(userdefinedField);
                    }
                }
                catch (Exception exc)
                {
                    _log.Error(exc);
                }
            }
        }
    }
}
