/*
 * Checks three parts of the learning tool's UI against faked services: the overview helper that
 * fills in rule values a rule lacks, the training list control that must dispose its old entries
 * on reload, and the client right check boxes of the user administration control. The constructor
 * binds the translation and exception-handler fakes and puts a profile, an admin login and client
 * 1 into the shared WorkingObject session, and Dispose clears them again. Each test binds the
 * service fakes it needs, drives the control, and ends by asserting that no exception reached the
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Training;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTool.UI;
using valreza.LearningTool.UI.UserAdministration;
using valreza.Translation.Service;
using Xunit;

namespace valreza.LearningTool.Tests
{
    /// <summary>The rule overview's missing values, the reload of the training list and the client rights of the user administration.</summary>
    public class RuleOverviewTrainingListAndClientRightsTests : IDisposable
    {
        /// <summary>
        /// Collects every exception the code under test passes to the exception handler, so a
        /// failure the UI reports that way still fails the test.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public RuleOverviewTrainingListAndClientRightsTests()
        {
            // Translate is answered with its last string argument, so texts come out untranslated
            // and assertions can compare against plain strings.
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // Every exception argument of any handler call is recorded, and null is returned.
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
            // WorkingObject.Instance is shared by all tests, and parallel runs are off for the
            // assembly, so setting it here and clearing it in Dispose keeps each test from seeing
            // another test's session.
            var session = WorkingObject.Instance;
            session.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
            session.Login = new Login(new User { Name = "admin", Permissions = new List<Permissions> { Permissions.Admin } });
            session.SelectedClientIds = new List<int> { 1 };
        }

        public void Dispose()
        {
            // Sets the three session values back to null so that no later test inherits this
            // class's profile, login or client selection.
            var session = WorkingObject.Instance;
            session.ChosenProfile = null;
            session.Login = null;
            session.SelectedClientIds = null;
        }

        [Fact]
        public void RuleOverviewReadsTheMissingValuesAndSkipsARuleWhoseLearningFieldIsGone()
        {
            // GetLearningField finds only rule 2 (field 5, file 10) and answers null for any other
            // id. GetMissingFieldValue echoes its first three arguments joined by slashes, so the
            // expected text shows which field, file and keyword were passed.
            Fake<ILearningFieldService>.Bind((m, a) =>
                m == "GetLearningField" ? ((int)a[0] == 2 ? new LearningField(2) { FieldId = 5, FileId = 10 } : null)
                : m == "GetMissingFieldValue" ? $"{a[0]}/{a[1]}/{a[2]}" : null);
            // Rule 3 comes first and has no learning field, while rule 2 has one; both start with
            // an empty value.
            var data = new StatisticOverviewData { FieldId = 5 };
            data.RuleDatas.Add(new OverviewRuleData("Beleg", "", 3));
            data.RuleDatas.Add(new OverviewRuleData("Rechnung Nr.", "", 2));

            UI.ToolControls.OverviewControlsNew.OverviewHelper.FillEmptyLeaningFields(data);

            // Rule 3 keeps its empty value because its learning field is null. Rule 2 gets
            // 5/10/Rechnung Nr.: field 5 and file 10 from its learning field, and the keyword from
            // its rule data.
            Assert.Equal(new[] { "", "5/10/Rechnung Nr." }, data.RuleDatas.Select(r => r.Fieldvalue));
        }

        [Fact]
        public void ReloadingTheTrainingListDisposesEveryEntryItShowed()
        {
            // Builds an inbasket sender of client 1 and profile 7, matching the session, with the
            // given number and count of files not yet exported.
            StatisticMonitorResult Sender(string number, int open) =>
                new StatisticMonitorResult(AddressType.Inbasket) { Number = number, Name = "Sender " + number, FileCountNotExported = open, ClientId = 1, ProfileId = 7 };
            var senders = new List<StatisticMonitorResult> { Sender("4711", 2), Sender("0815", 9), Sender("4712", 5) };
            // The list's rows come from GetVisibleSuppliersWithoutQs, and the training user
            // settings load as a new default object.
            Fake<ISupplierStatisticService>.Bind((m, a) => m == "GetVisibleSuppliersWithoutQs" ? senders : null);
            Fake<ITrainingUserSettingsService>.Bind((m, a) => m == "Load" ? new TrainingUserSettings() : null);

            using (var form = new Form())
            using (var list = new TrainingListControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(list);
                form.Show();
                var entries = Ui.Find<Panel>(list, "pElements").Controls;
                // Pumps the message loop in 20 ms steps until the entry panel holds three controls
                // or 20 seconds pass. On a timeout it simply returns, and the assertions that
                // follow fail.
                void PumpUntilShown()
                {
                    var end = DateTime.Now.AddSeconds(20);
                    while (entries.Count < 3 && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
                }
                list.Initialize();
                list.Refresh();
                PumpUntilShown();
                // Copied to a list because entries is the panel's live collection, which the
                // second refresh changes.
                var shown = entries.Cast<Control>().ToList();
                Assert.Equal(3, shown.Count);

                // A second refresh loads the same three senders again and replaces the entries.
                list.Refresh();
                PumpUntilShown();

                // Every control from the first load must be disposed, not merely removed from the
                // panel.
                Assert.All(shown, entry => Assert.True(entry.IsDisposed));
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void ChosenClientOfAUserAndOfAGroupShowsTheirStoredTrainAndCompleteRights()
        {
            // Builds the rights on client 3 with the given permissions.
            ClientPermission Rights(params Permissions[] permissions) => new ClientPermission { ClientId = 3, Permissions = permissions.ToList() };
            var anna = new User { Id = 1, Name = "anna" };
            // Anna may train and complete client 3, while the group may only complete it, so the
            // group's train check box must stay clear.
            anna.GrantUserPermission(Rights(Permissions.Learn, Permissions.Completion));
            var group = new UserGroup { Id = 4, Name = "Buchhaltung" };
            group.GrantGroupClientPermission(Rights(Permissions.Completion), true);
            // Property reads reach the proxy as get_Groups and get_Users. Each is answered with a
            // container fake that returns null, or a value type's default, for every call.
            Fake<IEntityCache>.Bind((m, a) => m == "get_Groups" ? (object)Fake<IEntityCacheContainer<UserGroup>>.Bind((x, y) => null)
                : m == "get_Users" ? Fake<IEntityCacheContainer<User>>.Bind((x, y) => null) : null);
            Fake<IClientService>.Bind((m, a) => m == "GetClientsByProfile" ? new List<Client> { new Client { Id = 3, Name = "Nord" } } : null);
            // The list calls answer with anna, and the single loads answer with anna.Clone(); the
            // group service below does the same with the group.
            Fake<IUserLoginService>.Bind((m, a) => m == "GetAllUsers" ? new List<User> { anna } : m == "GetUser" || m == "GetUserFromDB" ? anna.Clone() : null);
            Fake<IGroupLoginService>.Bind((m, a) => m == "GetAllGroups" ? new List<UserGroup> { group } : m == "GetGroup" || m == "GetGroupFromDB" ? group.Clone() : null);

            using (var form = new Form())
            using (var control = new UserAdministrationControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(control);
                form.Show();
                control.Initialize(WorkingObject.Instance);

                // Selecting the only client in each list makes the control show that client's
                // stored rights.
                Ui.Find<ListBox>(control, "lstClientsOfUser").SelectedIndex = 0;
                Ui.Find<ListBox>(control, "lstClientsOfGroup").SelectedIndex = 0;

                // Learn is expected on the train check box and Completion on the complete check
                // box.
                Assert.True(Ui.Find<CheckBox>(control, "chkUserCanTrainClient").Checked);
                Assert.True(Ui.Find<CheckBox>(control, "chkUserCanCompleteClient").Checked);
                Assert.False(Ui.Find<CheckBox>(control, "chkGroupCanTrainClient").Checked);
                Assert.True(Ui.Find<CheckBox>(control, "chkGroupCanCompleteClient").Checked);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }
    }
}
