/*
 * Drives the admin area's WinForms controls and dialogs inside a shown host form, with every
 * service answered by a handler that switches on the called member's name. The tests then check
 * which service calls were made and what the controls show afterwards. The constructor sets
 * translation and exception handling and puts a profile and an admin login on the shared
 * WorkingObject session before each test. Private controls are reached by reflection through
 * Field. Exceptions passed to the exception handler are gathered in _errors, and several tests end
 * by asserting that list is empty, printing the gathered errors as the failure message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Email;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.WinForms.SqlQuery;
using valreza.LearningTool.UI.Admin.Controls.Email;
using valreza.LearningTool.UI.Admin.Controls.Groups;
using valreza.LearningTool.UI.AdminControls;
using valreza.Translation.Service;
using Xunit;

namespace valreza.LearningTool.Tests
{
    /// <summary>The tabs of the admin area (SubForms/AdminControl) and their dialogs.</summary>
    public class AdminTabsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this list only holds errors raised while
        /// the current test runs.
        /// </summary>
        private readonly List<Exception> _errors = new List<Exception>();

        public AdminTabsTests()
        {
            // Returning the last string argument means controls show their default texts, which is
            // why the asserts compare against literal German texts such as "2 Zeilen".
            Fake<ITranslationService>.Bind((m, a) => m == "Translate" ? a.OfType<string>().LastOrDefault() : null);
            // Returning null after recording swallows the exception, so the control keeps running
            // and the test decides by inspecting _errors.
            Fake<IExceptionHandler>.Bind((m, a) => { _errors.AddRange(a.OfType<Exception>()); return null; });
            // The session is a singleton shared by all tests, so each constructor overwrites the
            // profile and login to keep one test's session out of the next.
            var session = WorkingObject.Instance;
            session.ChosenProfile = new Profile { Id = 7, Name = "Eingangsrechnungen" };
            session.Login = new Login(new User { Name = "admin", Permissions = new List<Permissions> { Permissions.Admin } });
        }

        /// <summary>
        /// Walks up the base types until one declares a private instance field of that name,
        /// because GetField with these flags does not find private fields declared in base classes.
        /// If no type declares it, type becomes null and the loop throws NullReferenceException. A
        /// wrong T throws InvalidCastException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            var type = owner.GetType();
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null) type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void EmailFilterPutsATypedSenderOnTheBlacklistSplitIntoLocalPartDomainAndTld()
        {
            // Records every address the control adds. GetAddressBlacklist returns a copy of it, so
            // a reload after the add shows the new entry.
            var blacklist = new List<EmailAddress>();
            Fake<IEmailTrustService>.Bind((m, a) =>
            {
                switch (m)
                {
                    case "GetAddressWhitelist": return new List<EmailAddress> { new EmailAddress { Local = "rechnung", Domain = "lieferant", Tld = "de" } };
                    case "GetAddressBlacklist": return blacklist.ToList();
                    // Validity only requires an '@', so the test exercises the control's own
                    // trimming and splitting rather than address rules.
                    case "IsValidEmailString": return ((string)a[0]).Contains("@");
                    case "AddAddressToBlacklist": blacklist.Add((EmailAddress)a[0]); return null;
                    default: return null;
                }
            });
            using (var form = new Form())
            using (var control = new EmailTrustControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(control);
                // Showing the form creates the handles and runs the control's loading, which is
                // when the lists are filled.
                form.Show();
                Assert.Equal(new[] { "rechnung@lieferant.de" }, Field<ListBox>(control, "lstWhitelist").Items.Cast<EmailAddress>().Select(x => x.Address));

                // The leading and trailing spaces must be trimmed. The expected split is Local
                // "Max.Muster" before the '@', then "spam.example" and "com" at the last dot.
                Field<TextBox>(control, "txtAddress").Text = " Max.Muster@spam.example.com ";
                Field<Button>(control, "btnAddBlacklist").PerformClick();

                var added = Assert.Single(blacklist);
                Assert.Equal(new[] { "Max.Muster", "spam.example", "com" }, new[] { added.Local, added.Domain, added.Tld });
                Assert.Equal(new[] { "Max.Muster@spam.example.com" }, Field<ListBox>(control, "lstBlacklist").Items.Cast<EmailAddress>().Select(x => x.Address));
                // An empty text box shows the input is cleared after a successful add.
                Assert.Equal("", Field<TextBox>(control, "txtAddress").Text);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }

        [Fact]
        public void SqlQueryRunsOnlyTheSelectedStatementAndShowsItsRows()
        {
            var queries = new List<string>();
            Fake<IReportService>.Bind((m, a) =>
            {
                // Every other member of the report service answers null.
                if (m != "GetDataTableFromSqlQuery") return null;
                queries.Add((string)a[0]);
                var table = new DataTable();
                table.Columns.Add("Name");
                table.Rows.Add("admin");
                table.Rows.Add("root");
                return table;
            });
            using (var form = new Form())
            using (var control = new UcSqlQuery { Dock = DockStyle.Fill })
            {
                form.Controls.Add(control);
                form.Show();
                var txtQuery = Field<TextBox>(control, "txtQuery");
                // Two statements on separate lines. Only the second one is selected next, so
                // running the whole text would also send the DELETE.
                txtQuery.Text = "DELETE FROM Users\r\nSELECT Name FROM Users";
                txtQuery.Select(txtQuery.Text.IndexOf("SELECT", StringComparison.Ordinal), "SELECT Name FROM Users".Length);
                Field<Button>(control, "btnExecute").PerformClick();

                // Only the selected text reached the service, and the DELETE line was never sent.
                Assert.Equal(new[] { "SELECT Name FROM Users" }, queries);
                var grid = Field<DataGridView>(control, "gridResult");
                Assert.Equal(new[] { "admin", "root" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));
                // The status label reports the row count of the returned table, two rows here.
                Assert.Equal("2 Zeilen", Field<Label>(control, "lblStatus").Text);
            }
        }

        [Fact]
        public void SyncDoctypesGivesTheTickedDoctypesTheSourcesMissingFieldsAndTablesOnly()
        {
            var invoice = new Doctype { Id = 1, Name = "Rechnung" };
            var credit = new Doctype { Id = 2, Name = "Gutschrift" };
            var other = new Doctype { Id = 3, Name = "Lieferschein" };
            var added = new List<string>();
            Fake<IDoctypeService>.Bind((m, a) =>
            {
                switch (m)
                {
                    case "GetDoctypesForProfile": return new List<Doctype> { invoice, credit, other };
                    // Only the source doctype 1 has fields: 10 with priority 1 and 11 with
                    // priority 2.
                    case "GetDoctypeFields": return (int)a[0] == 1 ? new List<DoctypeField> { new DoctypeField { FieldId = 10, Priority = 1 }, new DoctypeField { FieldId = 11, Priority = 2 } } : new List<DoctypeField>();
                    // Target doctype 2 already has field 10, so only field 11 is missing there.
                    case "GetFieldIdsForDoctype": return (int)a[0] == 2 ? new List<int> { 10 } : new List<int>();
                    // Unlike the other calls, this one receives a Doctype rather than an id. Only
                    // the source has a table, number 5.
                    case "GetTableIdsForDoctype": return ((Doctype)a[0]).Id == 1 ? new List<int> { 5 } : new List<int>();
                    case "AddFieldToDoctype": added.Add($"field {a[0]} -> {a[1]} prio {a[2]}"); return true;
                    case "AddTableToDoctype": added.Add($"table {a[0]} -> {a[1]}"); return null;
                    default: return null;
                }
            });
            using (var form = new frmSyncDoctypes())
            {
                // ShowDialog blocks until the dialog closes, so the choices are made in this
                // callback once the dialog is shown.
                Ui.WhenShown<frmSyncDoctypes>(f =>
                {
                    Field<ComboBox>(f, "cbSource").SelectedItem = invoice;
                    var targets = Field<CheckedListBox>(f, "lstTargets");
                    // Only the credit doctype is ticked. The third doctype must receive nothing.
                    targets.SetItemChecked(targets.Items.IndexOf(credit), true);
                    Field<Button>(f, "btnOk").PerformClick();
                });
                Assert.Equal(DialogResult.OK, form.ShowDialog());
            }
            // Field 11 goes to doctype 2 with its source priority 2, field 10 is skipped because
            // the target already has it, and table 5 is added.
            Assert.Equal(new[] { "field 11 -> 2 prio 2", "table 5 -> 2" }, added);
        }

        [Fact]
        public void QualityTabShowsAndSavesTheDarkProcessingSettingsOfTheChosenProfile()
        {
            // This is the session's own profile object, so the Same assert below shows the control
            // saves into this instance.
            var profile = WorkingObject.Instance.ChosenProfile;
#pragma warning disable CS0618
            // CS0618 is the warning for members marked obsolete. The test still needs to set this
            // property.
            profile.DarkProcessingData = new DarkProcessingData { DarkProcessingEnabled = true, Percentage = 98.5m, ReferenceDocumentsPerRule = 40 };
#pragma warning restore CS0618
            var updated = new List<Profile>();
            Fake<IProfileService>.Bind((m, a) => { if (m == "Update") updated.Add((Profile)a[0]); return null; });
            using (var form = new Form())
            using (var control = new QualityEditingControl())
            {
                form.Controls.Add(control);
                form.Show();
                // Initialize runs after Show and reads the settings from the session's chosen
                // profile.
                control.Initialize(WorkingObject.Instance);
                Assert.True(control.DarkProcessingEnabled);
                Assert.Equal(98.5m, control.Percent);
                // AnzahlFelder shows ReferenceDocumentsPerRule, 40.
                Assert.Equal(40, control.AnzahlFelder);

                control.Percent = 95m;
                control.ClearNoneDarkFields = true;
                Field<Button>(control, "btnSave").PerformClick();

                // Update is called exactly once, with the same profile instance.
                Assert.Same(profile, Assert.Single(updated));
                Assert.Equal(95m, profile.DarkProcessingData.Percentage);
                Assert.True(profile.DarkProcessingData.ClearNonDarkFields);
                // The value the user did not touch survives the save unchanged.
                Assert.Equal(40, profile.DarkProcessingData.ReferenceDocumentsPerRule);
            }
        }
        [Fact]
        public void GroupTabAddsTheUsersTickedInTheMembershipDialogToTheGroupWhenSaved()
        {
            var anna = new User { Id = 1, Name = "anna" };
            var bert = new User { Id = 2, Name = "bert" };
            var group = new UserGroup { Id = 4, Name = "Buchhaltung" };
            // The first user is already a member, so the membership dialog must open with that
            // user ticked.
            group.UnsaveAddRegisteredUser(anna.Id);
            var addedToGroup = new List<string>();
            // Both cache containers answer every call with null.
            Fake<IEntityCache>.Bind((m, a) => m == "get_Groups" ? (object)Fake<IEntityCacheContainer<UserGroup>>.Bind((x, y) => null)
                : m == "get_Users" ? Fake<IEntityCacheContainer<User>>.Bind((x, y) => null) : null);
            Fake<IClientService>.Bind((m, a) => m == "GetClientsByProfile" ? new List<Client>() : null);
            Fake<IUserLoginService>.Bind((m, a) => m == "GetAllUsers" ? new List<User> { anna, bert } : m == "GetUser" ? new[] { anna, bert }.Single(u => u.Id == (int)a[0]) : null);
            Fake<IGroupLoginService>.Bind((m, a) =>
            {
                switch (m)
                {
                    case "GetAllGroups": return new List<UserGroup> { group };
                    // Each call hands out group.Clone() rather than the group object itself.
                    case "GetGroup": case "GetGroupFromDB": return group.Clone();
                    case "AddUserToGroup": addedToGroup.Add(((User)a[0]).Name + " -> " + ((UserGroup)a[1]).Name); return null;
                    default: return null;
                }
            });
            using (var form = new Form())
            using (var control = new GroupAdminControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(control);
                form.Show();
                // Loads the groups the way selecting the tab does.
                control.RefreshDataOnSelectTab();

                Ui.WhenShown<frmGroupMembership>(f =>
                {
                    var users = Field<CheckedListBox>(f, "lstUsers");
                    Assert.Equal(new[] { "anna" }, users.CheckedItems.Cast<User>().Select(u => u.Name));
                    users.SetItemChecked(users.Items.IndexOf(users.Items.Cast<User>().Single(u => u.Id == bert.Id)), true);
                    Field<Button>(f, "btnOk").PerformClick();
                });
                Field<DevExpress.XtraEditors.SimpleButton>(control, "btnAddUserToGroup").PerformClick();
                // Confirming the dialog alone calls no service. Membership is only written when
                // the content management control saves.
                Assert.Empty(addedToGroup);

                var cmc = Field<valreza.AF.Presentation.ContentManagementControl>(control, "contentManagementControlUserGroups");
                Field<Button>(cmc, "btnSave").PerformClick();

                // Only the newly ticked user is added. The existing member is not added again.
                Assert.Equal(new[] { "bert -> Buchhaltung" }, addedToGroup);
                Assert.True(_errors.Count == 0, string.Join("\n", _errors));
            }
        }
        [Fact]
        public void AdminAreaWithoutAValidLicenceShowsOnlyTheLicensingTab()
        {
            // No licence is read here (no database): the licence check of the admin area must refuse, even for a user with every right.
            Fake<IUserLoginService>.Bind((m, a) => m == "HasPermission" ? (object)true : null);
            // An empty version history and a current version entry are enough for the admin area
            // to initialize.
            Fake<valreza.Learning.Core.IServices.Version.IVersionService>.Bind((m, a) => m == "get_History" ? new List<valreza.Learning.Domain.Entities.Version.VersionEntry>()
                : m == "get_ActualVersion" ? new valreza.Learning.Domain.Entities.Version.VersionEntry("LearningTool", "1.0", "", "") : null);
            Fake<IProfileService>.Bind((m, a) => m == "GetAllActiveProfiles" ? new List<Profile> { WorkingObject.Instance.ChosenProfile } : null);
            Fake<IDoctypeService>.Bind((m, a) => m.StartsWith("GetDoctypes") ? new List<Doctype>() : null);
            Fake<valreza.Learning.Core.IServices.HealthMonitor.IHealthMonitorService>.Bind((m, a) => m == "GetStoragePath" ? @"/srv/capture" : null);
            using (var form = new Form())
            using (var admin = new valreza.LearningTool.SubForms.AdminControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(admin);
                form.Show();
                // Initialize runs after the form is shown, as the admin area is used in the
                // program.
                admin.Initialize();

                var pages = Field<DevExpress.XtraTab.XtraTabControl>(admin, "xtraTabControl").TabPages.Cast<DevExpress.XtraTab.XtraTabPage>();
                // PageVisible decides which tabs the user sees. Every page except licensing must
                // be hidden.
                Assert.Equal(new[] { "xtraTabPageLicensing" }, pages.Where(p => p.PageVisible).Select(p => p.Name));
            }
        }
    }
}
