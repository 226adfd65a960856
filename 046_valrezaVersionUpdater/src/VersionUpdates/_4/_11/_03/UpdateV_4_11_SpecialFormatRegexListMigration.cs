/*
 * Gives every special format a regex list, runs a SQL script, then aligns the internal names of
 * special formats and their regex lists with the special-format field types they belong to. The
 * first loop creates and links missing lists, so the script runs only after every format it found
 * has a list id. The field-type cache is then initialised and each assigned format is saved again
 * through the same special-format service.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates._4._11._03
{
    [Version(4, 11, 3)]
    [VersionDescription("Migriere Sonderformat Regexlisten")]
    public class UpdateV_4_11_SpecialFormatRegexListMigration : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_SpecialFormatRegexListMigration));
        public override string Module => "CaptureThis.Core";

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            var regexListSvc = serviceFactory.Get<IRegexListService>();
            var specialFormats = serviceFactory.Get<ISpecialFormatService>();
            var specialFormatList = specialFormats.GetAllSpecialFormats();

            // A format counts as lacking a list if either the list object is null or its id is 0,
            // so a format with a list object but id 0 also gets a new list.
            foreach (var sf in specialFormatList.Where(sf => sf.RegexList == null || sf.RegexListId == 0))
            {
                RegexList regexList = new RegexList
                {
                    Name = "Regexes",
                    InternalName = sf.InternalName,
                    LastChangeOn = DateTime.Now,
                    Revision = 0
                };
                regexListSvc.InsertRegexList(regexList);

                sf.RegexList = regexList;
                // The id is read after the insert, so the format stores whatever id
                // InsertRegexList left on the list object.
                sf.RegexListId = regexList.Id;
                specialFormats.UpdateSpecialFormat(sf);
            }

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_03_UpdateSpecialFormats_FK, runSilent: false);

            var fieldtypes = serviceFactory.Get<IFieldTypeService>();
            fieldtypes.InitCache(true);
            var specialFormatFieldtypes = fieldtypes.GetFieldtypes().OfType<SpecialFormatFieldType>().ToList();
            foreach (var sfFieldtype in specialFormatFieldtypes)
            {
                foreach (var sfeAssignedSpecialFormat in sfFieldtype.AssignedSpecialFormats)
                {
                    // The field type's internal name overwrites the format's and is copied to its
                    // regex list, so all three end up sharing one internal name.
                    sfeAssignedSpecialFormat.InternalName = sfFieldtype.InternalName;
                    sfeAssignedSpecialFormat.RegexList.Name = "Regexes";
                    sfeAssignedSpecialFormat.RegexList.InternalName = sfeAssignedSpecialFormat.InternalName;
                    specialFormats.UpdateSpecialFormat(sfeAssignedSpecialFormat);
                }
            }

            // Success is reported whenever execution reaches this point, since no step's outcome
            // is checked.
            return new StandardVersionUpdateResult
            {
                Success = true,
            };
        }
    }
}
