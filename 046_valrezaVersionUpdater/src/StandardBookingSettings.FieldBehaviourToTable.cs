/*
 * Derives display settings for table fields from the display settings of head fields, for the
 * doctypes of one profile, in two passes over the same lists in memory. Services are resolved from
 * the kernel, the head and table setting containers and the line-item tables are each loaded once,
 * and every container that is created or extended is passed to InsertOrUpdate on the completion
 * field behavior service. The first pass walks each doctype of the profile and each of its fields
 * that is also a column of one of that doctype's tables, and copies the doctype's head setting
 * into the table container. The second pass gives each column of a global table a global-doctype
 * setting if it still lacks one. Because the first pass runs first, a head-derived global setting
 * written there is kept, and the second pass skips that container.
 */
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Entities;
using System.Windows.Forms;
using Ninject;
using valreza.VersionUpdater.Standard;

namespace valreza.VersionUpdater
{
    public partial class StandardBookingSettings : StandardSettingsBase
    {
        /// <summary>
        /// Containers are matched by the pair of table id and field id. A setting that already
        /// exists for the target doctype id is never overwritten here: the code skips that pair
        /// instead of calling Set.
        /// </summary>
        protected void CopyFieldBehaviourToTable(Profile profile)
        {
            // The services are taken from the global kernel on each call, not injected into the
            // class.
            var completionFieldBehaviorService = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            var doctypeService = Kernel.Instance.Get<IDoctypeService>();
            var profileService = Kernel.Instance.Get<IProfileService>();
            var lineItemService = Kernel.Instance.Get<ILineItemService>();

            // Both lists are searched in memory. New table containers are appended to the table
            // list, so later lookups in this method find them without reloading.
            var completionFieldBehaviorsHead = completionFieldBehaviorService.GetAllSettingContainersForHeadFields();
            var completionFieldBehaviorsTable = completionFieldBehaviorService.GetAllSettingContainersForTableFields();

            var tables = lineItemService.GetTables();

            foreach (var doctypeId in profile.DoctypeIds)
            {
                var fields = doctypeService.GetFieldsForDoctype(doctypeId);
                var tablesOnDoctype = doctypeService.GetDoctypeTables(doctypeId);

                foreach (var fieldOnDoctype in fields)
                {
                    // Only fields that have a head container are copied. A field without one, or
                    // whose head container has no setting for this doctype, adds nothing to any
                    // table.
                    var existingCompletionFieldBehaviourOnDoctype =
                        completionFieldBehaviorsHead.FirstOrDefault(container => container.FieldId == fieldOnDoctype.Id);

                    if (existingCompletionFieldBehaviourOnDoctype is null)
                        continue;

                    var settingForDoctype =
                        existingCompletionFieldBehaviourOnDoctype.DoctypeSettings.FirstOrDefault(setting => setting.DoctypeId == doctypeId);

                    if (settingForDoctype is null)
                        continue;

                    foreach (var tableOnDoctype in tablesOnDoctype)
                    {
                        // Doctype tables are matched to the loaded line-item tables by id. The
                        // pair is skipped if the table is not in the loaded list or has no column
                        // for this field's id, so only fields that are both head fields and table
                        // columns get copied.
                        var table = tables.FirstOrDefault(x => x.Id == tableOnDoctype.TableId);

                        if (table?.GetColumn(fieldOnDoctype.Id) is null)
                            continue;

                        // Settings on a global table are stored under Doctype.GlobalDoctypeId, not
                        // the current doctype. For example, if doctypes 7 and 8 share one global
                        // table, doctype 7 writes the global setting from its own head setting.
                        // Doctype 8 then finds that setting and skips, so the first doctype
                        // processed decides the global value.
                        var isGlobal = InternalNameTableMapper.IsGlobal(table.InternalName);

                        var doctypeIdForTable = doctypeId;
                        if (isGlobal)
                            doctypeIdForTable = Doctype.GlobalDoctypeId;

                        var completionFieldBehaviorOnTable =
                            completionFieldBehaviorsTable.FirstOrDefault(container =>
                                container.TableId == tableOnDoctype.TableId &&
                                container.FieldId == fieldOnDoctype.Id);

                        if (completionFieldBehaviorOnTable == null)
                        {
                            // No container exists yet for this table and field, so one is created.
                            // It holds a default setting keyed by doctypeIdForTable, with the
                            // doctype's head setting as its basis.
                            completionFieldBehaviorOnTable =
                                new DoctypeDisplaySettingContainer
                                {
                                    FieldId = fieldOnDoctype.Id,
                                    TableId = tableOnDoctype.TableId
                                };
                            var doctypeBehaviour =
                                DoctypeDisplaySettingFactory.CreateDefaultDoctypeDisplaySetting(doctypeIdForTable,
                                    fieldOnDoctype,
                                    tableOnDoctype.TableId,
                                    settingForDoctype);

                            completionFieldBehaviorOnTable.Set(doctypeBehaviour);

                            completionFieldBehaviorService.InsertOrUpdate(completionFieldBehaviorOnTable);
                            // Adding the new container to the local list lets later doctypes and
                            // the second pass find it, so they do not create a second container
                            // for the same table and field.
                            completionFieldBehaviorsTable.Add(completionFieldBehaviorOnTable);
                        }
                        else
                        {
                            // The container already exists. If it already has a setting for the
                            // target doctype id, which may be the global id, this pair is done.
                            var existingDoctypeInOtherContainer =
                                completionFieldBehaviorOnTable?.DoctypeSettings.FirstOrDefault(setting =>
                                    setting.DoctypeId == doctypeIdForTable);

                            if (existingDoctypeInOtherContainer is not null)
                                continue;

                            var doctypeBehaviour =
                                DoctypeDisplaySettingFactory.CreateDefaultDoctypeDisplaySetting(doctypeIdForTable,
                                    fieldOnDoctype,
                                    tableOnDoctype.TableId,
                                    settingForDoctype);

                            completionFieldBehaviorOnTable.Set(doctypeBehaviour);

                            completionFieldBehaviorService.InsertOrUpdate(completionFieldBehaviorOnTable);
                        }
                    }
                }
            }

            // In the second pass, only tables whose internal name is mapped as global are handled,
            // and every one of their columns is checked for a global setting.
            foreach (var lineItemTable in tables)
            {
                var isGlobal = InternalNameTableMapper.IsGlobal(lineItemTable.InternalName);

                if (!isGlobal)
                    continue;

                var columns = lineItemTable.GetColumns();

                foreach (var field in columns)
                {
                    var completionFieldBehaviorOnTableContainer =
                        completionFieldBehaviorsTable.FirstOrDefault(container =>
                            container.TableId == lineItemTable.Id &&
                            container.FieldId == field.Id);

                    if (completionFieldBehaviorOnTableContainer == null)
                    {
                        completionFieldBehaviorOnTableContainer =
                            new DoctypeDisplaySettingContainer
                            {
                                FieldId = field.Id,
                                TableId = lineItemTable.Id
                            };

                        // The basis is the first setting of the field's head container, whatever
                        // doctype it belongs to. If there is no head container, or it has no
                        // settings, the factory overload without a basis setting is used.
                        DoctypeDisplaySettingContainer completionFieldBehaviorsHeadForThisTableContainer =
                            completionFieldBehaviorsHead.FirstOrDefault(container => container.FieldId == field.Id);

                        DoctypeDisplaySetting doctypeBehaviour;
                        if (completionFieldBehaviorsHeadForThisTableContainer != null &&
                            completionFieldBehaviorsHeadForThisTableContainer.DoctypeSettings.Any())
                        {
                            var settingForGlobal =
                                completionFieldBehaviorsHeadForThisTableContainer.DoctypeSettings.First();

                            doctypeBehaviour =
                                DoctypeDisplaySettingFactory.CreateDefaultDoctypeDisplaySetting(Doctype.GlobalDoctypeId,
                                    field,
                                    lineItemTable.Id,
                                    settingForGlobal);
                        }
                        else
                        {
                            doctypeBehaviour =
                                DoctypeDisplaySettingFactory.CreateDefaultDoctypeDisplaySetting(Doctype.GlobalDoctypeId,
                                    field,
                                    lineItemTable.Id);
                        }

                        completionFieldBehaviorOnTableContainer.Set(doctypeBehaviour);

                        completionFieldBehaviorService.InsertOrUpdate(completionFieldBehaviorOnTableContainer);
                        completionFieldBehaviorsTable.Add(completionFieldBehaviorOnTableContainer);
                    }
                    else
                    {
                        // A container that already holds a global setting, for example one written
                        // in the first pass, is left unchanged.
                        var existingDoctypeInOtherContainer =
                            completionFieldBehaviorOnTableContainer?.DoctypeSettings.FirstOrDefault(setting =>
                                setting.DoctypeId == Doctype.GlobalDoctypeId);

                        if (existingDoctypeInOtherContainer is not null)
                            continue;

                        var completionFieldBehaviorsHeadForThisTableContainer =
                            completionFieldBehaviorsHead.FirstOrDefault(container => container.FieldId == field.Id);

                        // This uses the same choice of basis as the branch for a new container:
                        // the first head setting if there is one, otherwise the default with no
                        // basis.
                        if (completionFieldBehaviorsHeadForThisTableContainer != null &&
                            completionFieldBehaviorsHeadForThisTableContainer.DoctypeSettings.Any())
                        {
                            var settingForGlobal =
                                completionFieldBehaviorsHeadForThisTableContainer.DoctypeSettings.First();

                            var doctypeBehaviour =
                                DoctypeDisplaySettingFactory.CreateDefaultDoctypeDisplaySetting(Doctype.GlobalDoctypeId,
                                    field,
                                    lineItemTable.Id,
                                    settingForGlobal);

                            completionFieldBehaviorOnTableContainer.Set(doctypeBehaviour);

                            completionFieldBehaviorService.InsertOrUpdate(completionFieldBehaviorOnTableContainer);
                            completionFieldBehaviorsTable.Add(completionFieldBehaviorOnTableContainer);
                        }
                        else
                        {
                            var doctypeBehaviour =
                                DoctypeDisplaySettingFactory.CreateDefaultDoctypeDisplaySetting(Doctype.GlobalDoctypeId,
                                    field,
                                    lineItemTable.Id);

                            completionFieldBehaviorOnTableContainer.Set(doctypeBehaviour);

                            completionFieldBehaviorService.InsertOrUpdate(completionFieldBehaviorOnTableContainer);
                            completionFieldBehaviorsTable.Add(completionFieldBehaviorOnTableContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logger named after the StandardBookingSettings type, shared by all instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(StandardBookingSettings));

        /// <summary>
        /// These static flags start as false and are shared by every instance in the process;
        /// CopyFieldBehaviourToTable does not read them.
        /// </summary>
        private static bool _executed = false;
        static bool _updaterHotfixesExecuted = false;
    }
}
