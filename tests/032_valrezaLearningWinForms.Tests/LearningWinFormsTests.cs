/*
 * Windows Forms tests for the learning tool's dialogs and controls. Each test fakes the services a
 * control asks the kernel for and drives the real control through its named child controls and
 * button clicks. It then checks what reached the faked service or the model. ServiceFake<T> turns
 * every call on a service interface into one delegate call with the method name and arguments, and
 * binds that proxy in the shared kernel. The constructor rebinds translation before each test, and
 * parallelization is off for the assembly because all tests share Kernel.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common.Assemblies;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.ExternalDataImport;
using valreza.ImportExport.RemoteObjectRepository;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.CaptureIntelligence.Services.ODBC;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.WinForms.CaptureIntelligence.ODBC;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.WinForms.CommonDataSync;
using valreza.Learning.WinForms.CommonDataSync.Models;
using valreza.Learning.WinForms.Lookups.ValueControls;
using valreza.Learning.WinForms.ProfileCustomSettings;
using valreza.Learning.WinForms.Sql;
using valreza.LearningTool;
using valreza.Translation.Service;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Learning.WinForms.Tests
{
    // Answers the calls of a service interface through one delegate (the services live in 030 and the database).
    internal class ServiceFake<T> : RealProxy
    {
        /// <summary>
        /// Receives the called method's name and its arguments and returns the result. Calls are
        /// told apart by name only, so overloads share one answer.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        /// <summary>
        /// A RealProxy over typeof(T); a transparent proxy can only be made for interface or
        /// MarshalByRefObject types.
        /// </summary>
        private ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The declared return type decides whether a null answer can be handed back as it is.
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A value-type return cannot carry null, so a null answer becomes the type's default,
            // such as false or 0. Void methods keep null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // Hands back the result with no out arguments, passing the call context through.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        /// <summary>
        /// Binds a new proxy as the kernel's constant for T, replacing any earlier binding. Without
        /// a delegate, every call answers null or the default value.
        /// </summary>
        public static void Bind(Func<string, object[], object> answer = null) =>
            Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer ?? ((m, a) => null)).GetTransparentProxy());
    }

    public class LearningWinFormsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this binding is renewed before every test,
        /// replacing whatever the previous test rebound.
        /// </summary>
        public LearningWinFormsTests()
        {
            // Texts are shown untranslated: the default text, else the key.
            ServiceFake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
        }

        [Fact]
        public void ChooseTypeListsTheProgrammabilityTypesOfTheAssembly()
        {
            // The assembly service's reflection over the given assemblies (its database of plug-in assemblies is empty here).
            ServiceFake<IAssemblyService>.Bind((m, a) => m == "GetProgrammabilityTypes"
                ? ((List<Assembly>)a[1]).SelectMany(assembly => AssemblyManager.GetAllInterfaceTypes((Type)a[0], assembly))
                    .Select(type => new ProgrammabilityType { Type = type }).ToList()
                : null);
            // The fake answers GetProgrammabilityTypes by reflecting over the passed assemblies
            // (a[1]) for types of the passed interface (a[0]).
            var wanted = typeof(StandardDatabaseExportV4).AssemblyQualifiedName;

            // Initialize gets the preselected type names, the plug-in interface and the assemblies
            // to search. The string type is preselected only to be dropped.
            using (var form = new frmChooseType())
            {
                form.Initialize(new List<string> { typeof(string).AssemblyQualifiedName, wanted }, typeof(IPreExportFileProcessing),
                    new List<Assembly> { typeof(StandardExportV1).Assembly });

                // Only a listed plug-in type can stay chosen; a type that is no plug-in of the interface is dropped.
                Assert.Equal(new[] { wanted }, form.SelectedFullTypeNames);
                // The description shown comes from the chosen type itself; the fake only wraps the
                // type.
                Assert.Equal("Standard Database Export für Buchhalter (V4)", form.SelectedProgrammabilityTypes.Single().Description);
            }
        }

        [Fact]
        public void BinaryConfigToAppDataSerializerKeepsTheSettingsOfAContext()
        {
            // The context decides the file name: its spaces are dropped and '.bin' is appended, as
            // the cleanup below shows.
            const string context = "H53 Dokumentpfade Test";
            try
            {
                BinaryConfigToAppDataSerializer<List<string>>.Save(context, new List<string> { @"C:\Belege", @"D:\Scan" });

                Assert.Equal(new[] { @"C:\Belege", @"D:\Scan" }, BinaryConfigToAppDataSerializer<List<string>>.Load(context));
                // A context that was never saved loads as null instead of throwing.
                Assert.Null(BinaryConfigToAppDataSerializer<List<string>>.Load(context + " unbekannt"));
            }
            finally
            {
                // Removes the settings file even when an assertion failed, so later runs start
                // without it.
                File.Delete(Path.Combine(valreza.CaptureThis.Common.CaptureThisPathHelper.GetAppDataPath(), "H53DokumentpfadeTest.bin"));
            }
        }

        [Fact]
        public void CsvDataSourceDialogTestsTheRowsOfTheSourceFile()
        {
            // A unique folder for each run, removed in the finally block.
            var folder = Path.Combine(Path.GetTempPath(), "H53Csv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // A header plus two rows, where the second row's last column is empty. Code page 1252
            // stores the umlaut as a single byte.
            File.WriteAllLines(Path.Combine(folder, "Kunden.csv"), new[] { "Nummer;Name;Ort", "4711;Muster GmbH;Köln", "4712;Beispiel AG;" }, System.Text.Encoding.GetEncoding(1252));
            // The same progress service instance goes to the kernel and to the data loader.
            var progress = new ExternalDataImportProgressService();
            Kernel.Instance.Rebind<IExternalDataImportProgressService>().ToConstant(progress);
            // The loader gets null for its first and third arguments and a new remote object
            // repository factory.
            Kernel.Instance.Rebind<IDataLoader>().ToConstant(new DataLoader(null, new RemoteObjectRepositoryFactory(), null, progress));
            // The datasource and company organization services answer every call with null or a
            // default value.
            ServiceFake<IDatasourceService>.Bind();
            ServiceFake<ICompanyOrganizationvalreZaService>.Bind();
            // GetField returns a named field; every other field call answers null.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetField" ? new Field { Name = "Organisationsebene" } : null);
            // Points the import at the test folder; the single row reads the Kunden source into
            // the Kunden table.
            var model = new CsvDatasourceConfigModel { Title = "Kunden", ImportPath = folder, MappingFileExtension = "" };
            model.DatasourceRows.Add(new CsvDatasourceRowConfigModel { SourceName = "Kunden", ImportTable = "Kunden" });

            try
            {
                using (var dialog = new CsvExternalDataSourceConfig(model))
                {
                    // Showing creates the controls and makes the button selectable; PerformClick
                    // does nothing on a button that cannot be selected.
                    dialog.Show();
                    dialog.Controls.Find("btnTestImport", true).OfType<Button>().Single().PerformClick();
                    dialog.Close();
                }

                var result = model.DatasourceRows[0].TestResult;
                // Trace: both data rows are counted. Name is filled in both rows and Ort only in
                // the first, giving 2 and 1.
                Assert.Equal(2, result.RowsCount);
                Assert.Equal(2, result.TestDetails["Name"]);
                Assert.Equal(1, result.TestDetails["Ort"]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DataSourceDialogsShowTheGridAboveTheButtonBar()
        {
            // The dialogs need an import progress service, so a real one is bound.
            Kernel.Instance.Rebind<IExternalDataImportProgressService>().ToConstant(new ExternalDataImportProgressService());
            ServiceFake<IDatasourceService>.Bind();
            ServiceFake<ICompanyOrganizationvalreZaService>.Bind();
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetField" ? new Field { Name = "Organisationsebene" } : null);

            // All three kinds of data-source dialog must follow the same layout rule.
            foreach (var dialog in new Form[] { new CsvExternalDataSourceConfig(new CsvDatasourceConfigModel()), new LdapExternalDataSourceConfig(new LdapDatasourceConfigModel()), new SqlExternalDataSourceConfig(new SqlDatasourceConfigModel()) })
                using (dialog)
                {
                    // Showing lays out the controls before their positions are compared.
                    dialog.Show();
                    // The grid ends where the button bar begins, so its last rows are not hidden under the bar.
                    Assert.Equal(dialog.Controls.Find("panButtonsBottom", true).Single().Top, dialog.Controls.Find("panGrid", true).Single().Bottom);
                    dialog.Close();
                }
        }

        [Fact]
        public void FactualCheckAdminTabStoresItsSettingsInTheProfile()
        {
            Profile updated = null;
            // The fake keeps the profile passed to Update; every other call answers null.
            ServiceFake<IProfileService>.Bind((m, a) => { if (m == "Update") updated = (Profile)a[0]; return null; });
            var profile = new Profile();
            // Orders are switched off explicitly, while the general factual-check setting is left
            // unset.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, false);

            // The profile editor of 156 keeps the tab by its type name; the admin host creates it from there.
            var type = Type.GetType("valreza.Learning.WinForms.Email.FactualCheckAdminControl, valreza.Learning.WinForms", true);
            using (var form = new Form())
            using (var tab = (IAdminTab)Activator.CreateInstance(type))
            {
                // The tab sits on a shown form before Initialize, so its child controls exist when
                // the profile is loaded.
                form.Controls.Add((Control)tab);
                form.Show();
                tab.Initialize(profile);
                var settings = ((Control)tab).Controls.Find("chk" + ProfileCustomSettingConstants.FactualCheckOrdersEnabled, true).OfType<CustomSettingCheckBoxControl>().Single();
                Assert.False(settings.Value);
                // FactualCheckEnabled was never set, yet its box is checked, so an unset value
                // reads as true here.
                Assert.True(((Control)tab).Controls.Find("chk" + ProfileCustomSettingConstants.FactualCheckEnabled, true).OfType<CustomSettingCheckBoxControl>().Single().Value);

                // Checking the box and clicking save must write the value into the profile and
                // pass the profile to Update.
                settings.Value = true;
                ((Button)((Control)tab).Controls.Find("btnSave", true).Single()).PerformClick();
            }

            // Same instance: the tab saves the profile it was given.
            Assert.Same(profile, updated);
            Assert.True(profile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, false));
        }

        [Fact]
        public void RuleEditorPicksTheValueControlOfTheCondition()
        {
            // GetField echoes the asked id (a[0]) with a fixed name.
            ServiceFake<IFieldService>.Bind((m, a) => m == "GetField" ? new Field { Id = (int)a[0], Name = "Rechnungsnummer" } : null);

            // A list operator gets the multi-line box, one value a line.
            var listCondition = new RuleCondition { FieldId = 7, CheckType = CheckType.ListOROperator };
            // No output mapping is passed, because a condition is being edited.
            var listControl = Assert.IsType<MultiLineTextboxControl>(ValueControlCreator.Create(ConditionType.FieldWithCheckType, listCondition, null, 1));
            Assert.True(listControl.UseMultiSelectMode);
            ValueChangedEventArgs changed = null;
            listControl.ValueChanged += (sender, e) => changed = e;
            // SetValue with the last flag true raises ValueChanged, which carries the text as set,
            // line break included.
            listControl.SetValue("RE-1\nRE-2", CheckType.ListOROperator, true);
            Assert.Equal("RE-1\nRE-2", changed.Text);

            // A custom check asks for its expected result and turns the condition into a custom check.
            var customCondition = new RuleCondition { CheckValue = bool.TrueString, CheckType = CheckType.Equal };
            var customControl = Assert.IsType<CustomCheckComboBoxControl>(ValueControlCreator.Create(ConditionType.CustomCheck, customCondition, null, 1));
            // Create changes the passed condition itself from Equal to Custom.
            Assert.Equal(CheckType.Custom, customCondition.CheckType);
            // The expected-result combo shows the condition's stored value.
            Assert.Equal(bool.TrueString, customControl.Controls.Find("cboCheckResult", true).Single().Text);
        }

        [Fact]
        public void RuleEditorGivesAnOutputMappingWithoutFieldTheTextBox()
        {
            // Every field call answers null.
            ServiceFake<IFieldService>.Bind();

            // With no condition and an output mapping that has no field, the creator still returns
            // a text box.
            Assert.IsType<MultiLineTextboxControl>(ValueControlCreator.Create(ConditionType.None, null, new OutputMapping(), 1));
        }

        [Fact]
        public void FormalCheckHeaderOffersTheCheckWhenItsCaptionIsTranslated()
        {
            // Only the Formale_Pruefung key gets a translation; every other text comes back as its
            // last string argument.
            ServiceFake<ITranslationService>.Bind((m, a) => a.OfType<string>().FirstOrDefault() == valreza.Translation.TranslationKeys.Formale_Pruefung ? "Formale Prüfung" : a.OfType<string>().LastOrDefault());

            using (var header = new valreza.Learning.WinForms.CaptureIntelligence.Rules.RuleEngineCategoryResultHeader(valreza.Translation.TranslationKeys.Formale_Pruefung))
            {
                // The caption shows the translated text.
                Assert.Equal("Formale Prüfung", header.Controls.Find("lblCategory", true).Single().Text);
                var check = header.Controls.Find("btnCheck", true).Single();
                Assert.True(check.Enabled);
                // The button caption comes back as its key, because the fake returns the last
                // string argument.
                Assert.Equal(valreza.Translation.TranslationKeys.Pruefen, check.Text);
            }
        }

        [Fact]
        public void DataSourceSettingsSurviveOpeningAndSavingAgain()
        {
            // Entity to model and back again; the difference-sync minutes must survive both
            // conversions.
            var sql = DatasourceMapper.Convert(DatasourceMapper.Convert(new valreza.Learning.Domain.Entities.ExternalDataImport.Entities.SqlDatasource { EnableDifferenceSync = true, DifferenceSyncAdjustmentInMinutes = 15 }));
            Assert.Equal(15, sql.DifferenceSyncAdjustmentInMinutes);

            var ldap = new valreza.Learning.Domain.Entities.ExternalDataImport.Entities.LdapDatasource();
            // An inactive LDAP row must stay inactive after the round trip.
            ldap.LdapDatasourceRows.Add(new valreza.Learning.Domain.Entities.ExternalDataImport.Entities.LdapDatasourceRow { FieldName = "FIRMAORGANISATIONSEBENE3", IsActive = false });
            Assert.False(DatasourceMapper.Convert(DatasourceMapper.Convert(ldap)).LdapDatasourceRows.Single().IsActive);
        }

        [Fact]
        public void ConnectionStringEditorBuildsTheConnectionStringFromTheEntries()
        {
            using (var editor = new FrmSqlConnectionStringEdit("Data Source=127.0.0.1,1;Initial Catalog=Learning;User ID=sa;Password=geheim"))
            {
                // The editor parses the passed connection string into its controls.
                Assert.Equal("Learning", editor.Controls.Find("cboInitialCatalog", true).Single().Text);

                // Changes only the catalog and the user id.
                editor.Controls.Find("cboInitialCatalog", true).Single().Text = "Learning2";
                editor.Controls.Find("txtUserId", true).Single().Text = "valreza";

                // Parsing ConnectionString back shows the changed entries replaced and the
                // untouched data source and password kept.
                var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(editor.ConnectionString);
                Assert.Equal("127.0.0.1,1", builder.DataSource);
                Assert.Equal("Learning2", builder.InitialCatalog);
                Assert.Equal("valreza", builder.UserID);
                Assert.Equal("geheim", builder.Password);
            }
        }

        [Fact]
        public void OdbcSettingsAreCreatedAndSavedThroughTheService()
        {
            var stored = new List<ODBCSetting>();
            ODBCSetting updated = null;
            ServiceFake<IODBCSettingService>.Bind((m, a) =>
            {
                // GetAll hands out clones, so the control edits copies and the stored list changes
                // only through Insert.
                if (m == "GetAll") return stored.Select(setting => (ODBCSetting)setting.Clone()).ToList();
                // Insert numbers the settings from 1 in the order they are inserted, so the first
                // setting gets Id 1.
                if (m == "Insert") { ((ODBCSetting)a[0]).Id = stored.Count + 1; stored.Add((ODBCSetting)a[0]); }
                // Update only records its argument.
                if (m == "Update") updated = (ODBCSetting)a[0];
                return null;
            });

            using (var form = new Form())
            {
                var control = new ODBCSettingsControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                ((Button)control.Controls.Find("btnNew", true).Single()).PerformClick();
                // After the new button, the list holds the inserted setting; selecting it loads it
                // for editing.
                var list = (ListBox)control.Controls.Find("odbcSettingsListBox", true).Single();
                list.SelectedIndex = 0;
                control.Controls.Find("connectionStringTextBox", true).Single().Text = "DSN=ERP;UID=valreza";
                ((Button)control.Controls.Find("btnSave", true).Single()).PerformClick();
            }

            // The stored setting keeps the connection string it was created with, because the edit
            // went to a clone.
            Assert.Equal("Undefined", stored.Single().ConnectionString);
            Assert.Equal("DSN=ERP;UID=valreza", updated.ConnectionString);
            // The clone carries the id given at insert.
            Assert.Equal(1, updated.Id);
        }

        [Fact]
        public void DocumentMonitorAdminTabShowsTheSettingsOfTheProfile()
        {
            var profile = new Profile();
            // A display name for custom info field 1, set under its custom setting key.
            profile.SetCustomSettingValue("DOCUMENTMONITOR_DISPLAYNAME_FOR_CUSTOMINFOFIELD1", "Kostenstelle");

            using (var tab = new valreza.Learning.WinForms.DocumentMonitor.DocumentMonitorAdminControl())
            {
                // Initialize loads the profile's settings into the controls without the tab being
                // shown.
                tab.Initialize(profile);

                Assert.Equal("Kostenstelle", ((CustomSettingTextControl)tab.Controls.Find("customInfoField1CustomSettingTextControl", true).Single()).Value);
                // The tab reports itself as initialized once Initialize has run.
                Assert.Equal(valreza.CaptureThis.Common.InitializationState.Initialized, tab.InitializationState);
            }
        }

        [Fact]
        public void CustomSettingConditionControlWritesTheValueIntoTheSetting()
        {
            ServiceFake<IFieldService>.Bind();
            var setting = new CustomSetting();
            var condition = new CustomSettingCondition();
            var check = new valreza.CaptureIntelligence.Services.CustomSettings.Conditions.SenderBankDataCheck();

            using (var form = new Form())
            {
                var control = new valreza.Learning.WinForms.CustomSettings.ConditionSettingControl();
                form.Controls.Add(control);
                form.Show();
                // Ties the control to the setting, a profile with Id 1, the condition and the
                // check.
                control.Initialize(setting, new Profile { Id = 1 }, condition, check);

                // The check declares a text value ("String"), so the control offers a text box.
                var valueControl = Assert.IsType<TextboxControl>(control.ValueControl);
                ((Control)valueControl).Controls.Find("txtValue", true).Single().Text = "DE-Bank";
            }

            // Typing into the box writes the text into the condition without any save click.
            Assert.Equal("DE-Bank", condition.CheckValue);
            // The condition has been added to the setting's conditions.
            Assert.Contains(condition, setting.Conditions);
            // The condition records the check by its assembly-qualified type name.
            Assert.Equal(typeof(valreza.CaptureIntelligence.Services.CustomSettings.Conditions.SenderBankDataCheck).AssemblyQualifiedName, condition.TypeName);
        }

        [Fact]
        public void DoctypeSynonymEditorStoresTheEditedSynonyms()
        {
            DoctypeSynonym stored = null;
            // The fake offers one doctype, id 3, with the stored synonym Faktura, and records what
            // UpdateDoctypeSynonym receives.
            ServiceFake<IDoctypeService>.Bind((m, a) =>
            {
                if (m == "GetDoctypesForProfile") return new List<Doctype> { new Doctype { Id = 3, Name = "Rechnung" } };
                if (m == "GetDoctypeSynonym") return new DoctypeSynonym(1, 3, "Faktura");
                if (m == "UpdateDoctypeSynonym") stored = (DoctypeSynonym)a[0];
                return null;
            });
            var profile = new Profile();
            // The profile holds doctype 3, so the editor has a doctype to load synonyms for.
            profile.AddDoctypeId(3);

            using (var editor = new valreza.Learning.WinForms.Import.DoctypeSynonymsEditingForm())
            {
                editor.Show();
                // The editor is shown before Initialize, so its controls exist when the synonym is
                // loaded.
                editor.Initialize(profile);
                var synonyms = editor.Controls.Find("txtSynonyms", true).Single();
                Assert.Equal("Faktura", synonyms.Text.Trim());

                // An edit typed back to the stored text leaves nothing to save.
                synonyms.Text = "Faktura\r\nEntwurf";
                // Typed back to the stored text before saving.
                synonyms.Text = "Faktura";
                ((Button)editor.Controls.Find("btnSave", true).Single()).PerformClick();
                // Null here means UpdateDoctypeSynonym was not called.
                Assert.Null(stored);

                // One synonym a line; blank and repeated lines are dropped.
                synonyms.Text = "Faktura\r\n\r\nRechnung\r\nFaktura";
                ((Button)editor.Controls.Find("btnSave", true).Single()).PerformClick();
            }

            // The save goes to doctype 3.
            Assert.Equal(3, stored.DoctypeId);
            // Trace: the lines Faktura, blank, Rechnung, Faktura become 'Faktura;Rechnung',
            // keeping first occurrences in order, joined by ';'.
            Assert.Equal("Faktura;Rechnung", stored.Synonyms);
        }
    }
}
